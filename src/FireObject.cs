/*
 * Models a fire in a level that the player puts out with water and that can spread copies of
 * itself. Its stats come from a save file in Load, may then be replaced in LastSetting by table
 * data for the current stage and difficulty, and are copied from a root fire in ReviveFire. Water
 * projectiles entering the trigger pass through OnTriggerEnter, which decides on a critical hit
 * and then calls Damage. Both Damage overloads lower currentHp, shrink the particles, stop or
 * start spreading through the attached FireSpread, and call DestroyFire at zero. DestroyFire pays
 * out rewards, notifies the spread tree and any linked gimmick, and removes the object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FireObject : DeployBaseObject
{
	/// <summary>
	/// Damage multiplies incoming water damage by one of these, chosen by fire size and by hit
	/// kind. STRAIGHT applies to direct hits, meaning any tag other than "WaterSpray", and SPRAY
	/// applies to spray hits. These are static, not const, so a change made at run time affects
	/// every fire.
	/// </summary>
	public static class WaterRatio
	{
		public static float STRAIGHT_TO_SMALL_FIRE 	= 1.2f;
		public static float STRAIGHT_TO_MEDIUM_FIRE	= 1.3f;
		public static float STRAIGHT_TO_LARGE_FIRE	= 1.92f;
		public static float SPRAY_TO_SMALL_FIRE 	= 1.0f;
		public static float SPRAY_TO_MEDIUM_FIRE	= 1.56f;
		public static float SPRAY_TO_LARGE_FIRE		= 1.6f;
	}
	/// <summary>
	/// Selects the WaterRatio multiplier in Damage. For spray hits it also decides whether a
	/// critical is possible: only medium and large fires can take a spray critical.
	/// </summary>
	public enum FIRE_TYPE
	{
		FIRE_SMALL,
		FIRE_MEDIUM,
		FIRE_LARGE
	}
	/// <summary>
	/// The player's equipment critical rate is added to this base. For example, a rate of 0.3 gives
	/// a 1.8x multiplier.
	/// </summary>
	private const float BASE_CRITICAL_DAMAGE = 1.5f;

	/// <summary>
	/// Root of the particle systems that SetParticleScale resizes; GetComponentsInChildren also
	/// includes the root's own system.
	/// </summary>
	public ParticleSystem myParticle;
	/// <summary>
	/// Full hp as loaded or configured. OnAwake, LastSetting, ReviveFire and Load each copy it into
	/// originalHp and currentHp.
	/// </summary>
	public int hp = 100;
    public FireObject.FIRE_TYPE fireType;
    public DropItemManager.DROP_ITEM_INDEX dropItemIndex;

    /// <summary>
    /// Its maxDistance is kept equal to damageDistance wherever damageDistance changes.
    /// </summary>
    private CheckCameraAngle checkCameraAngle;
    private NJGMapItem njgMapItem;
    /// <summary>
    /// Full hp used as the denominator for the particle scale and for the 20% spread cutoff.
    /// </summary>
    private float originalHp = 5.0f;
    /// <summary>
    /// Remaining hp. Damage lowers it, and the fire is destroyed once it reaches 0 or below.
    /// </summary>
    private float currentHp  = 5.0f;
    /// <summary>
    /// Radius within which OnInsightObject hurts the player.
    /// </summary>
    public float damageDistance = 3.5f;
    public float damagePower = 2.0f;
    /// <summary>
    /// Whether this fire may still spread. It is cleared once hp drops below 20%, or after the
    /// first root spread when bSpreadOnce is set.
    /// </summary>
    public bool bSpreadObejct = false;
    public bool bSpreadOnce = true;
    public float spreadDistance = 2.0f;
    /// <summary>
    /// Limit on child spreads checked in AddChildSpreadObject. A value of 0 means no limit.
    /// </summary>
    public int maxSpreadCount = 10;
    public DropItemManager.DROP_COLLECTION_INDEX dropCollectionItem = DropItemManager.DROP_COLLECTION_INDEX.NONE_COLLETION_ITEM;
    public float dropCollectionLifeTime;
    /// <summary>
    /// True for a fire revived by another fire through ReviveFire. Such a fire never starts a root
    /// spread, never drops a collection item, and reports to its parent when destroyed.
    /// </summary>
    private bool bChildSpreadObject = false;
    /// <summary>
    /// Children registered through AddChildSpreadObject. Entries may refer to objects already
    /// destroyed, which is why every loop checks for null.
    /// </summary>
    private List<GameObject> childSpreadObject;
    /// <summary>
    /// Counts every registration, plus each ReviveRootSpreadFire call. It is never decremented, so
    /// the limit applies to total spreads, not to live children.
    /// </summary>
    private int childSpreadCount = 0;
    //particle size change
    private List<float> originalParticleSizeList;
    /// <summary>
    /// While true, Update regrows the particles, Damage leaves the particle scale alone, and
    /// OnInsightObject does not hurt the player.
    /// </summary>
    private bool bReviveFire = false;
    private bool bDestroyed = false;
    /// <summary>
    /// Grows from 0 at reviveSpeed hp per second until it passes currentHp.
    /// </summary>
    private float reviveHp;
    /// <summary>
    /// Hp regrown per second. ReviveRootSpreadFire rescales it to 120 * originalHp / 300, so
    /// regrowing a full fire takes about 2.5 seconds whatever its size.
    /// </summary>
    private float reviveSpeed = 120.0f;
    /// <summary>
    /// The root fire that revived this one. GetRootSpreadObject returns it.
    /// </summary>
    private GameObject parentSpreadObejct;

    /// <summary>
    /// Gimmick found by name in ObjectLinkSetting. It explodes when this fire is put out.
    /// </summary>
    public GameObject LinkGimmickObject;
    /// <summary>
    /// Load registers the fire with DeployManager as a mission object when this is true.
    /// </summary>
    public bool bMissionObject = false;
    /// <summary>
    /// Smoke effects attached through SetLinkSmokeObject. DestroyFire tells each of them to
    /// DestroySmoke.
    /// </summary>
    private List<SmokeEffectObject> smokeEffectObList;

    //exp
    public int exp = 10;
    /// <summary>
    /// Score, coin and exp are paid once in DestroyFire. Coin goes to both UserInfoManager and
    /// GameManager.
    /// </summary>
    public int score = 10;
    public int coin = 8;

    /// <summary>
    /// A single contact timer shared by every gimmick touching this fire. Two burning gimmicks fill
    /// it twice as fast, and the timer is not reset when contact ends.
    /// </summary>
    private float gimmickDamageCurTime;
    /// <summary>
    /// Selects the LastSetting branch. When it is true, the table data is only looked up and
    /// null-checked, so the values read in Load stay in place.
    /// </summary>
    public bool bApplyStatusInfo = false;
    
    /// <summary>
    /// Optional aim point used for the direct-hit angle and for the target mark. When it is null,
    /// this object's own transform is used instead.
    /// </summary>
    public GameObject centerObject;

    /// <summary>
    /// Requires myParticle and a CheckCameraAngle component to be present. It records the start
    /// size of each particle system so SetParticleScale can always scale from the original sizes.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        smokeEffectObList = new List<SmokeEffectObject>();
        originalParticleSizeList = new List<float>();
        // The true argument includes inactive children. It matches the call in SetParticleScale,
        // so index i refers to the same system in both methods.
        ParticleSystem[] particleArray = myParticle.gameObject.GetComponentsInChildren<ParticleSystem>(true);
        foreach(ParticleSystem p in particleArray) {
            originalParticleSizeList.Add(p.startSize);
        }
        originalHp = hp;
        currentHp = hp;

        checkCameraAngle = GetComponent<CheckCameraAngle>();
        checkCameraAngle.maxDistance = damageDistance;
        
        // Adds a FireSpread only if spreading is already enabled in the inspector. Load calls this
        // again after reading the saved flag.
        SpreadObjectSetting();
        
        childSpreadObject = new List<GameObject>();
    }

    /// <summary>
    /// Destroys the linked gimmick only after base setup has completed. DestroyFire nulls the link
    /// before calling Destroy, so a fire put out by water leaves the gimmick to its own
    /// ExplosionObject.
    /// </summary>
    private void OnDestroy() {
        if(bSettingComplete) {
            if(LinkGimmickObject!=null) {
                Destroy(LinkGimmickObject);
            }
        }
    }
    
    // Use this for initialization
    void Start () {
        // Update reads njgMapItem every frame, so the NJGMapItem component must exist on this
        // object.
        njgMapItem = GetComponent<NJGMapItem>();
    }

    /// <summary>
    /// Adds and configures a FireSpread only when spreading is enabled and no FireSpread exists
    /// yet; an existing component keeps its settings. Spreading itself begins later, through
    /// RootSpreadStart in Damage or SpreadStart in the revive methods.
    /// </summary>
    private void SpreadObjectSetting() {
        FireSpread fs = GetComponent<FireSpread>();
        if(bSpreadObejct)
        {
            if(fs==null) {
                gameObject.AddComponent<FireSpread>();
                FireSpread f = GetComponent<FireSpread>();
                f.bOnceSpread = bSpreadOnce;
                f.rayCheckDistance = spreadDistance;
                f.SpreadStop(false);
            }
        }
    }

    /// <summary>
    /// Same as the overload above, plus the interval range. Because of the existence check, the
    /// intervals are applied only to a newly added component.
    /// </summary>
    private void SpreadObjectSetting(float timeMin, float timeMax) {
        FireSpread fs = GetComponent<FireSpread>();
        if(bSpreadObejct)
        {
            if(fs==null) {
                gameObject.AddComponent<FireSpread>();
                FireSpread f = GetComponent<FireSpread>();
                f.bOnceSpread = bSpreadOnce;
                f.rayCheckDistance = spreadDistance;
                f.spreadTimeIntervalMin = timeMin;
                f.spreadTimeIntervalMax = timeMax;
                f.SpreadStop(false);
            }
        }
    }

    // Update is called once per frame
    void Update () {
        // Regrows the fire. For example, with originalHp 100 and reviveSpeed 120, after 0.5
        // seconds reviveHp is 60 and the scale is 0.6. Growth stops once reviveHp passes
        // currentHp, so the final scale can overshoot by one frame's growth.
        if(bReviveFire) {
            reviveHp += Time.deltaTime * reviveSpeed;
            float rate = reviveHp/originalHp;
            SetParticleScale(rate);
            if(reviveHp > currentHp) {
                bReviveFire = false;
            }
        }

        // The map icon is shown at full alpha when the player is on the same floor and at 0.4
        // otherwise. The checks avoid writing the color every frame. The dimmed branch never
        // disables the icon.
        if(GlobalUtil.IsPlayerSameFloor(GameManager.Instance.GetPlayer().GetHeadPosition(), transform.position)) {
            if(!njgMapItem.enabled) {
                njgMapItem.enabled = true;
            }
            if(njgMapItem.color.a != 1.0f) {
                Color color = njgMapItem.color;
                color.a = 1.0f;
                njgMapItem.color =  color;
            }
        }
        else {
            if(njgMapItem.color.a != 0.4f) {
                Color color = njgMapItem.color;
                color.a = 0.4f;
                njgMapItem.color =  color;
            }
        }
    }

    /// <summary>
    /// Contact with a burning gimmick damages the fire, but only after deployment has finished
    /// loading and only for colliders on the Gimmick layer.
    /// </summary>
    private void OnTriggerStay(Collider other) {
        if(!DeployManager.Instance.IsLoadComplete()) {
            return;
        }
        if(other.gameObject.layer != LayerMask.NameToLayer("Gimmick")) {
            return;
        }
        GimmickObject gimmickObject = other.gameObject.GetComponent<GimmickObject>();
        if(gimmickObject!=null && gimmickObject.bFireAttack) {
            gimmickDamageCurTime += Time.deltaTime;
            // Applies fireAttackPower once per 0.25 seconds of contact. Setting the timer to 0
            // discards any time beyond 0.25 seconds.
            if(gimmickDamageCurTime > 0.25f) {
                gimmickDamageCurTime = 0;
                Damage(gimmickObject.fireAttackPower);
            }
        }
    }

    /// <summary>
    /// Runs after base setup. It fetches table data for the current stage, converted for the
    /// sub-stage difficulty. Any other sub-stage value falls to the default branch, which uses
    /// DAMAGED_HOUSE data without conversion.
    /// </summary>
    public override void LastSetting()
    {
        base.LastSetting();
        Debug.Log("lastsetting");
        if(bApplyStatusInfo==false) {
	        FIRE_INFO_DATA data = null;
	        switch(MonoSingleton<SceneDataManager>.instance.GetSubStage()){
	        case (int)stageDiffcult.EASY:
	        	data = MonoSingleton<CSVTextFileManager>.instance.GetFireInfoData(
	                (FMDefines.STAGE_INDEX)MonoSingleton<SceneDataManager>.instance.GetStage(), (int)deployType);
	        	if(data != null) data.ConvertDataForDiffcult((int)stageDiffcult.EASY);
	        	break;
	        case (int)stageDiffcult.NORMAL:
	        	data = MonoSingleton<CSVTextFileManager>.instance.GetFireInfoData(
	                (FMDefines.STAGE_INDEX)MonoSingleton<SceneDataManager>.instance.GetStage(), (int)deployType);
	        	if(data != null) data.ConvertDataForDiffcult((int)stageDiffcult.NORMAL);
	        	break;
	        case (int)stageDiffcult.HARD:
	        	data = MonoSingleton<CSVTextFileManager>.instance.GetFireInfoData(
	                (FMDefines.STAGE_INDEX)MonoSingleton<SceneDataManager>.instance.GetStage(), (int)deployType);
	        	if(data != null) data.ConvertDataForDiffcult((int)stageDiffcult.HARD);
	        	break;
	       	default:
	       		data = MonoSingleton<CSVTextFileManager>.instance.GetFireInfoData(
	                    FMDefines.STAGE_INDEX.DAMAGED_HOUSE, (int)deployType);
	       		break;
	       	}
	        
	        if(data == null) {
	            Debug.LogError("fire info is null");
	            return;
	        }
	        
	        Debug.Log((FMDefines.STAGE_INDEX)MonoSingleton<SceneDataManager>.instance.GetStage());

	        // FREE_STAGE reached the default branch, so its DAMAGED_HOUSE data is converted as
	        // easy here. EASY data receives the same conversion a second time.
	        if(MonoSingleton<SceneDataManager>.instance.GetSubStage()==(int)stageDiffcult.EASY || MonoSingleton<SceneDataManager>.instance.GetSubStage()==(int)stageDiffcult.FREE_STAGE) {// 쉬움
	        	data.ConvertDataForDiffcult((int)stageDiffcult.EASY);		//우선 쉬움으로 강제 선택
	        }

	        // Table values replace the loaded ones and reset the fire to full hp.
	        hp = data.GetHp();
	        originalHp = hp;
	        currentHp = hp;
	        damagePower = data.GetDamage();
	        damageDistance = data.GetDamageDistance();
	        if(checkCameraAngle!=null) {
	            checkCameraAngle.maxDistance = damageDistance;
	        }
	        exp = data.GetExp();
	        coin = data.GetCoin();
	        score = data.GetScore();
        }
        else{//apply status data
        	// In this branch, HARD looks up RUINCITY data instead of the current stage. The result
        	// is only checked for null and no field is assigned.
        	FIRE_INFO_DATA data = null;
	        switch(MonoSingleton<SceneDataManager>.instance.GetSubStage()){
	        case (int)stageDiffcult.EASY:
	        	data = MonoSingleton<CSVTextFileManager>.instance.GetFireInfoData(
	                (FMDefines.STAGE_INDEX)MonoSingleton<SceneDataManager>.instance.GetStage(), (int)deployType);
	        	if(data != null) data.ConvertDataForDiffcult((int)stageDiffcult.EASY);
	        	break;
	        case (int)stageDiffcult.NORMAL:
	        	data = MonoSingleton<CSVTextFileManager>.instance.GetFireInfoData(
	                (FMDefines.STAGE_INDEX)MonoSingleton<SceneDataManager>.instance.GetStage(), (int)deployType);
	        	if(data != null) data.ConvertDataForDiffcult((int)stageDiffcult.NORMAL);
	        	break;
	        case (int)stageDiffcult.HARD:
	        	data = MonoSingleton<CSVTextFileManager>.instance.GetFireInfoData(
	                FMDefines.STAGE_INDEX.RUINCITY, (int)deployType);
	        	if(data != null) data.ConvertDataForDiffcult((int)stageDiffcult.HARD);
	        	break;
	       	default:
	       		data = MonoSingleton<CSVTextFileManager>.instance.GetFireInfoData(
	                    FMDefines.STAGE_INDEX.DAMAGED_HOUSE, (int)deployType);
	       		break;
	       	}
	        
	        if(data == null) {
	            Debug.LogError("fire info is null");
	            return;
	        }
        }
    }

    /// <summary>
    /// Handles water hits: colliders on layer 4, which is Unity's built-in Water layer. Each such
    /// collider must carry a Rigidbody and a WaterMissile component.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        if(!DeployManager.Instance.IsLoadComplete()) {
            return;
        }
        if(other.gameObject.layer != 4) {
            return;
        }
        float myDamage = 1.0f;
        Vector3 dir = other.gameObject.GetComponent<Rigidbody>().velocity;
        // Vector from the water projectile to the fire's aim point. It is compared with the
        // projectile's velocity to decide on a direct-hit critical.
        Vector3 angle = Vector3.zero;
        if(centerObject!=null) {
            angle = centerObject.transform.position - other.transform.position;
        }
        else {
            angle = transform.position - other.transform.position;        
        }
        if(myDamage < 0) {
            myDamage = 0.1f;
        }
        if(fireType!=FireObject.FIRE_TYPE.FIRE_SMALL) {
            myDamage = 1.0f;
        }

        //Critical check
        if(other.tag == "WaterSpray"){
            //raycast check ground
            RaycastHit hit;
            // For spray, casts a ray from the fire toward the player's head against the ground
            // layer. If ground lies between them, the hit is dropped entirely: no damage, no
            // effect and no sound.
            if(Physics.Raycast(transform.position, GameManager.Instance.GetPlayer().GetHeadPosition()-transform.position, out hit,
                                (GameManager.Instance.GetPlayer().GetHeadPosition()-transform.position).magnitude, LayerMaskExtensions.NamesToMask("ground")))
            {
                Debug.Log("ground check return");
                return;
            }
        }

        bool bCritical = false;
        // 20%확률로 critical
        
        MonoSingleton<EffectManager>.instance.PlayEffect(EffectManager.EFFECT_INDEX.FIRE_DEFAULT_DAMAGE, other.ClosestPointOnBounds(transform.position));
        // Spray rolls 0 to 100, and a roll of 20 or less is a critical, but only on medium or
        // large fires. Small fires never take a spray critical.
        if(other.tag == "WaterSpray") {
            float rate = UnityEngine.Random.Range(0.0f, 100.0f);
            if(rate <= 20.0f) {
                switch(fireType)
                {
                    case FireObject.FIRE_TYPE.FIRE_MEDIUM :
                    case FireObject.FIRE_TYPE.FIRE_LARGE :
                        MonoSingleton<EffectManager>.instance.PlayEffect(EffectManager.EFFECT_INDEX.FIRE_CRITICAL_DAMAGE, other.ClosestPointOnBounds(transform.position));
                        myDamage *= (BASE_CRITICAL_DAMAGE + GameManager.Instance.GetPlayer().playerEquip.GetCriticalDamageRate());
                        GameManager.Instance.GetPlayer().CameraShake(0.15f, 0.5f);//cameraShake 카메라흔들림 콘솔
                        MonoSingleton<SoundManager>.instance.PlaySE(SoundManager.SE_SOUND_TYPE.SE_CRITICAL);
                        iTween.ShakePosition(gameObject, iTween.Hash("amount", new Vector3(.2f, .2f, .2f), "time", 0.35f ));
                        bCritical = true;
                        break;
                }
            }            
        }
        else {
            // A direct stream is a critical when its velocity is less than 15 degrees off the line
            // to the aim point. For example, a shot aimed 10 degrees off is a critical and one
            // aimed 20 degrees off is not.
            float angleWithDir = Vector3.Angle(dir, angle);
            float cutLine = 25.0f * (1.0f - angleWithDir / 100.0f);
            if(cutLine < 0) {
                cutLine =0;
            }
            Debug.Log("FireObject OnTriggerEnter cutline=" + cutLine + " angle=" + angleWithDir);
            if(angleWithDir < 15.0f && other.tag != "WaterSpray") {
                MonoSingleton<EffectManager>.instance.PlayEffect(EffectManager.EFFECT_INDEX.FIRE_CRITICAL_DAMAGE, other.ClosestPointOnBounds(transform.position));
                myDamage *= (BASE_CRITICAL_DAMAGE + GameManager.Instance.GetPlayer().playerEquip.GetCriticalDamageRate());
                GameManager.Instance.GetPlayer().CameraShake(0.15f, 0.5f);
                MonoSingleton<SoundManager>.instance.PlaySE(SoundManager.SE_SOUND_TYPE.SE_CRITICAL);
                iTween.ShakePosition(gameObject, iTween.Hash("amount", new Vector3(.2f, .2f, .2f), "time", 0.35f ));
                bCritical = true;
                if(centerObject!=null) {
                    UISpawnManager.Instance.TargetMakrSpawn(centerObject);
                }
                else {
                    UISpawnManager.Instance.TargetMakrSpawn(gameObject);
                }
            }
        }

        // Base damage is the missile's Damage times the critical multiplier. For example, 10
        // damage with a 1.7x critical gives 17. On a large fire hit directly, Damage then scales
        // this by 1.92 to 32.64, which is displayed as "33".
        float sprayDamage = other.GetComponent<WaterMissile>().Damage;
        float lastDamage = sprayDamage * myDamage;
        Damage(lastDamage, (other.tag != "WaterSpray"), other.ClosestPointOnBounds(transform.position), bCritical);

        // Outside tutorial mode, records which water kind the player has used.
        if (!GameManager.Instance.GetPlayer().IsTutorialMode()) {
            if (other.tag != "WaterSpray") {
                MonoSingleton<UserInfoManager>.instance.mIsStraight = true;
            }else {
                MonoSingleton<UserInfoManager>.instance.mIsSpray = true;
            }    
        }
        MonoSingleton<SoundManager>.instance.PlaySE(SoundManager.SE_SOUND_TYPE.SE_FIRE_DAMAGE);
        
    }

    /// <summary>
    /// Scales damage by the WaterRatio for this fire size; bDirect is true for non-spray hits.
    /// Criticals show white text 0.5 above the hit point, other hits show light blue text. The text
    /// is rounded, but hp loses the exact float value.
    /// </summary>
    private void Damage(float damage, bool bDirect, Vector3 hitPoint, bool bCritical) {
        float realDamage = damage;
        switch(fireType)
        {
            case FireObject.FIRE_TYPE.FIRE_SMALL :
                if(bDirect) {
                    realDamage = damage * FireObject.WaterRatio.STRAIGHT_TO_SMALL_FIRE;
                }
                else {
                    realDamage = damage * FireObject.WaterRatio.SPRAY_TO_SMALL_FIRE;
                }
                break;            
            case FireObject.FIRE_TYPE.FIRE_LARGE :
                if(bDirect) {
                    realDamage = damage * FireObject.WaterRatio.STRAIGHT_TO_LARGE_FIRE;
                }
                else {
                    realDamage = damage * FireObject.WaterRatio.SPRAY_TO_LARGE_FIRE;
                }
                break;            
            case FireObject.FIRE_TYPE.FIRE_MEDIUM :
                if(bDirect) {
                    realDamage = damage * FireObject.WaterRatio.STRAIGHT_TO_MEDIUM_FIRE;
                }
                else {
                    realDamage = damage * FireObject.WaterRatio.SPRAY_TO_MEDIUM_FIRE;
                }
                break;
        }
        if(bCritical) {
            hitPoint.y += 0.5f;
            UISpawnManager.Instance.FlowTextSpawnCritical(hitPoint, string.Format("{0:F0}", realDamage), Color.white);
        }
        else {            
            UISpawnManager.Instance.FlowTextSpawn(hitPoint, string.Format("{0:F0}", realDamage), new Color(135/255f, 206/255f, 250/255f));
        }
        
        currentHp -= realDamage;
        // Below 20% of full hp, spreading is stopped and the flag is cleared. This comes before
        // the spread-start check, so a hit that ends below 20% never starts a spread.
        if(currentHp < originalHp * 0.2f && bSpreadObejct) {
            GetComponent<FireSpread>().SpreadStop(false);
            bSpreadObejct = false;
        }
        // Surviving fires shrink in proportion to their hp, with a floor of 0.2. For example, 10
        // of 100 hp gives a scale of 0.2, not 0.1. During a revive, Update controls the scale
        // instead.
        if(currentHp > 0) {
            float rate = currentHp/originalHp;
            if(rate < 0.2f) {
                rate = 0.2f;
            }
            if(!bReviveFire) {
                SetParticleScale(rate);      
            }      
        }
        
        // The first qualifying hit on a root fire starts its spread. With bSpreadOnce set, this
        // happens only once.
        if(bSpreadObejct && !bChildSpreadObject) {
            GetComponent<FireSpread>().RootSpreadStart();
            Debug.Log("=====root spread start===="+gameObject.name);
            if(bSpreadOnce) {
                bSpreadObejct = false;
            }
        }
        if(currentHp <= 0) {
            DestroyFire();
        }
    }
    /// <summary>
    /// Damage path for gimmicks. It applies no WaterRatio and no critical, and shows red text at
    /// the fire's position. The hp, spread and scale steps are the same as in the overload above.
    /// </summary>
    private void Damage(float damage) {
        UISpawnManager.Instance.FlowTextSpawn(transform.position, string.Format("{0:F0}", damage), Color.red);

        currentHp -= damage;
        if(currentHp < originalHp * 0.2f && bSpreadObejct) {
            GetComponent<FireSpread>().SpreadStop(false);
            bSpreadObejct = false;
        }
        if(currentHp > 0) {
            float rate = currentHp/originalHp;
            if(rate < 0.2f) {
                rate = 0.2f;
            }
            if(!bReviveFire) {
                SetParticleScale(rate);
            }
            
        }

        if(bSpreadObejct && !bChildSpreadObject) {
            GetComponent<FireSpread>().RootSpreadStart();
            Debug.Log("=====root spread start===="+gameObject.name);
            if(bSpreadOnce) {
                bSpreadObejct = false;
            }
        }

        if(currentHp <= 0) {
            DestroyFire();
        }
    }

    private void DestroyFire() {
        // Hits in the same frame can all reach 0 hp before Destroy takes effect; only the first
        // puts the fire out.
        if(bDestroyed) {
            return;
        }
        bDestroyed = true;
        // Only root fires drop the collection item. The countdown UI receives the dropped object
        // and its lifetime.
        if(bChildSpreadObject==false && dropCollectionItem != DropItemManager.DROP_COLLECTION_INDEX.NONE_COLLETION_ITEM) {
            GameObject go = DropItemManager.Instance.DropCollectionItem(dropCollectionItem, transform.position, dropCollectionLifeTime);
            UISpawnManager.Instance.CountObject(go, dropCollectionLifeTime);
        }


        // Each non-null entry starts its own spread when this fire goes out.
        foreach(EventFireSpread es in eventFireSpreadList) {
            if(es!=null) {
                es.StartSpread();
            }
        }

        GameManager.Instance.AddScore(score);
        MonoSingleton<UserInfoManager>.instance.AddUserCoin(coin);
        GameManager.Instance.AddCoin(coin);

        // A regular item drop is made as well, at the fire's position.
        DropItemManager.Instance.DropItem(transform.position);

        UISpawnManager.Instance.FlowTextSpawn(transform.position, string.Format("{0} coin", coin), Color.white);

        GameManager.Instance.AddExp(exp);
        MonoSingleton<SoundManager>.instance.PlaySE(SoundManager.SE_SOUND_TYPE.SE_COIN);

            // A child removes itself from its parent's list. A root with a nonzero limit stops
            // spreading on all of its live children; with a limit of 0, the children keep
            // spreading.
            if(bChildSpreadObject && parentSpreadObejct!=null) {
                parentSpreadObejct.GetComponent<FireObject>().RemoveChildSpreadObject(gameObject);
            }
            else if(maxSpreadCount!=0){
                foreach(GameObject go in childSpreadObject) {
                    if(go!=null) {
                        go.GetComponent<FireSpread>().SpreadStop(false);
                    }
                }
            }
            
            // Explodes the linked gimmick and clears the link, so OnDestroy does not also destroy
            // it, then shows the broken-obstacle message.
            if(LinkGimmickObject!=null) {
                GimmickObject gimmickObject = LinkGimmickObject.GetComponent<GimmickObject>();
                if(gimmickObject!=null) {
					gimmickObject.ExplosionObject();
                }
                LinkGimmickObject = null;
                GameManager.Instance.SystemMessage(Localization.instance.Get("obstacles_broken"));
            }

            if(smokeEffectObList.Count!=0) {
                foreach(SmokeEffectObject smokeEffectObject in smokeEffectObList) {
                    smokeEffectObject.DestroySmoke();
                }
            }
            smokeEffectObList.Clear();

            // The fire is removed from DeployManager before the GameObject is destroyed.
            DeployManager.Instance.DeleteObject(this.gameObject);
            Destroy(gameObject);

	}

    /// <summary>
    /// The smoke is destroyed together with this fire in DestroyFire.
    /// </summary>
    public void SetLinkSmokeObject(SmokeEffectObject ob) {
        smokeEffectObList.Add(ob);
    }

    /// <summary>
    /// Turns this fire into a child of rootSpreadObject. It copies the root's full hp, distance,
    /// power and rewards, regrows from 0 at the current reviveSpeed, and starts spreading with the
    /// given interval range.
    /// </summary>
    public void ReviveFire(GameObject rootSpreadObject, bool _onceSpread, float _spreadDistance, float _spreadTimeMin, float _spreadTimeMax, int _maxCount) {
        reviveHp = 0;
        bReviveFire = true;
        bSpreadObejct = true;
        parentSpreadObejct = rootSpreadObject;
        bChildSpreadObject = true;
        bSpreadOnce = _onceSpread;
        spreadDistance = _spreadDistance;
        maxSpreadCount = _maxCount;
        if(rootSpreadObject != null) {
            FireObject rootFire = rootSpreadObject.GetComponent<FireObject>();
            if(rootFire != null) {
                hp = rootFire.hp;
                originalHp= hp;
                currentHp = hp;
                damageDistance = rootFire.damageDistance;
                if(checkCameraAngle!=null) {
                    checkCameraAngle.maxDistance = damageDistance;
                }
                damagePower = rootFire.damagePower;
                coin = rootFire.coin;
                exp = rootFire.exp;
                score = rootFire.score;
            }
        }
        // If a FireSpread already exists on this object, the interval range passed in is not
        // applied.
        SpreadObjectSetting(_spreadTimeMin, _spreadTimeMax);
        GetComponent<FireSpread>().SpreadStart();

        if(parentSpreadObejct!=null) {
            FireObject fo = parentSpreadObejct.GetComponent<FireObject>();
            // Registering with the parent can reach the parent's limit, which immediately stops
            // every child, this one included.
            fo.AddChildSpreadObject(gameObject);

            FireSpread childFs = GetComponent<FireSpread>();
            // The parent's spreadDistance overrides the _spreadDistance value that
            // SpreadObjectSetting applied.
            childFs.rayCheckDistance = fo.spreadDistance;
            Debug.Log("add child regist");            
        }        
    }

    /// <summary>
    /// Restarts this fire as a root. Hp is not reset, so the particles regrow up to whatever
    /// currentHp remains. The revive itself counts toward this fire's own spread limit.
    /// </summary>
    public void ReviveRootSpreadFire(bool _onceSpread, float _spreadDistance, float _spreadTimeMin, float _spreadTimeMax, int _maxCount) {
        Debug.Log("ReviveRootSpreadFire");
        reviveHp = 0;
        bReviveFire = true;
        bSpreadObejct = true;
        childSpreadCount ++;
        spreadDistance = _spreadDistance;
        bSpreadOnce = _onceSpread;
        // The intervals are set directly on the component, so they apply even when a FireSpread
        // already existed.
        SpreadObjectSetting();
        FireSpread fs = GetComponent<FireSpread>();
        fs.spreadTimeIntervalMin = _spreadTimeMin;
        fs.spreadTimeIntervalMax = _spreadTimeMax;
        maxSpreadCount = _maxCount;
        fs.SpreadStart();
        // For example, originalHp 150 gives a speed of 60, and 300 gives 120.
        reviveSpeed = 120 * (originalHp / 300.0f);
        if(checkCameraAngle!=null) {
                checkCameraAngle.maxDistance = damageDistance;
        }
        // With a limit of 1 or less, spreading ends right after it starts.
        if(_maxCount <= 1) {
                GetComponent<FireSpread>().SpreadEnd();
        }
    }

    /// <summary>
    /// Jitters the position in x and y by up to ±0.4 for 0.35 seconds, then restores it. Within
    /// that time the damper stays at 1, because 4p - 3 stays negative until p reaches 0.75.
    /// </summary>
    IEnumerator Shake()
    {
        float elapsed = 0.0f;
        Vector3 originalPos = transform.position;
        while (elapsed < 0.35f) 
        {
            elapsed += Time.deltaTime;          
            float percentComplete = elapsed / 1.0f;         
            
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
            
            float x = UnityEngine.Random.value * 0.2f - 0.1f;
            float y = UnityEngine.Random.value * 0.2f - 0.1f;
            x *= 4.0f * damper;
            y *= 4.0f * damper;
            transform.position = new Vector3(originalPos.x + x, originalPos.y + y, originalPos.z);
            yield return null;            
        }
        transform.position = originalPos;
    }

    /// <summary>
    /// A limit of 0 means unlimited. For example, with maxSpreadCount 3, the third registration
    /// ends this fire's spread and calls SpreadStop(true) on every live child.
    /// </summary>
    public void AddChildSpreadObject(GameObject ob) {
        childSpreadCount ++;
        childSpreadObject.Add(ob);
        if(maxSpreadCount == 0) {
            return;
        }
        if(childSpreadCount >= maxSpreadCount){
            Debug.Log("=========spread stop!=======");
            GetComponent<FireSpread>().SpreadEnd();
            foreach( GameObject go in childSpreadObject) {
                if(go!=null) {
                    go.GetComponent<FireSpread>().SpreadStop(true);
                }
            }
        }
        Debug.Log(string.Format("spread Add : {0}", childSpreadObject.Count));
    }

    /// <summary>
    /// childSpreadCount is not lowered here, so removing a child does not free a spread slot.
    /// </summary>
    public void RemoveChildSpreadObject(GameObject ob) {
        childSpreadObject.Remove(ob);
    }

    public GameObject GetRootSpreadObject() {
        return parentSpreadObejct;
    }

    public bool GetChildSpreadObject() {
        return bChildSpreadObject;
    }

    /// <summary>
    /// Relies on the child systems being in the same order and number as in OnAwake. Scaling from
    /// the stored original sizes means repeated calls do not compound.
    /// </summary>
    private void SetParticleScale(float rate) {
        ParticleSystem[] particles = myParticle.GetComponentsInChildren<ParticleSystem>(true);
        for(int i=0;i<particles.Length;i++) {
            particles[i].startSize = originalParticleSizeList[i] * rate;
        }        
    }    

    /// <summary>
    /// Reads this object's values from the Resources file "&lt;fileName&gt;.bytes", using tags
    /// built from its name. Tags up to spread_distance must exist. The optional tags keep their
    /// current values when absent. Coin is neither saved nor loaded here.
    /// </summary>
    public override bool Load(string fileName) {
        base.Load(fileName);

        ES2Settings settings = new ES2Settings();
        settings.saveLocation = ES2Settings.SaveLocation.Resources;

        using(ES2Reader reader = ES2Reader.Create(string.Format("{0}.bytes", fileName), settings)) {
            hp = reader.Read<int>(MakeTag(gameObject.name, "hp"));
            dropItemIndex = (DropItemManager.DROP_ITEM_INDEX)reader.Read<int>(MakeTag(gameObject.name, "drop_item"));

            damageDistance =reader.Read<float>(MakeTag(gameObject.name, "damage_distance"));
            damagePower = reader.Read<float>(MakeTag(gameObject.name, "damage_power"));
            bSpreadObejct = reader.Read<bool>(MakeTag(gameObject.name, "spread_object"));
            bSpreadOnce = reader.Read<bool>(MakeTag(gameObject.name, "once_spread"));
            maxSpreadCount = reader.Read<int>(MakeTag(gameObject.name, "max_child_spread_count"));
            spreadDistance = reader.Read<float>(MakeTag(gameObject.name, "spread_distance"));
            if(reader.TagExists(MakeTag(gameObject.name, "drop_collection_item"))) {
                dropCollectionItem = (DropItemManager.DROP_COLLECTION_INDEX)reader.Read<int>(MakeTag(gameObject.name, "drop_collection_item"));
            }
            if(reader.TagExists(MakeTag(gameObject.name, "drop_collection_lifetime"))) {
                dropCollectionLifeTime = reader.Read<float>(MakeTag(gameObject.name, "drop_collection_lifetime"));
            }
            if(reader.TagExists(MakeTag(gameObject.name, "mission_object"))) {
                bMissionObject = reader.Read<bool>(MakeTag(gameObject.name, "mission_object"));
            }
            
            if(reader.TagExists(MakeTag(gameObject.name, "score"))) {
                score = reader.Read<int>(MakeTag(gameObject.name, "score"));
            }
            if(reader.TagExists(MakeTag(gameObject.name, "exp"))) {
                exp = reader.Read<int>(MakeTag(gameObject.name, "exp"));
            }
            if(reader.TagExists(MakeTag(gameObject.name, "apply_status"))) {
                bApplyStatusInfo = reader.Read<bool>(MakeTag(gameObject.name, "apply_status"));
            }            
        }
        if(bMissionObject) {
            DeployManager.Instance.AddMissionObject(gameObject);
        }
        if(checkCameraAngle!=null) {
            checkCameraAngle.maxDistance = damageDistance;
        }
        // Loading always resets the fire to full hp.
        originalHp = hp;
        currentHp = hp;

        SpreadObjectSetting();
        return true;
    }

    /// <summary>
    /// GameObject.Find resolves the saved name, so the linked gimmick needs a unique name in the
    /// scene. Once found, the gimmick is given a reference back to this fire.
    /// </summary>
    public override void ObjectLinkSetting(string fileName) {
        base.ObjectLinkSetting(fileName);
        if(MapToolManager.Instance.FileExists(fileName, MakeTag(gameObject.name, "link_gimmick_object"))) {
            string linkGimmickString = ES2.Load<string>(MapToolManager.LoadFilePath(fileName, MakeTag(gameObject.name, "link_gimmick_object")));
            LinkGimmickObject = GameObject.Find(linkGimmickString);
            if(LinkGimmickObject==null) {
                Debug.Log("linkGimmick is Null");
            }
            else {
                if(LinkGimmickObject.GetComponent<GimmickObject>()==null) {
                    return;
                }
                LinkGimmickObject.GetComponent<GimmickObject>().SettingLinkGimmickObject(gameObject);
            }
        }
    }

    /// <summary>
    /// Writes each field under the same tag names that Load reads. The link tag is written only
    /// while a gimmick is linked.
    /// </summary>
    public override bool Save(string fileName) {
        base.Save(fileName);
	ES2.Save(hp, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, "hp")));
	ES2.Save((int)dropItemIndex, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, "drop_item")));
        
        ES2.Save(damageDistance, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, "damage_distance")));
	ES2.Save(damagePower, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, "damage_power")));
	ES2.Save(bSpreadObejct, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, "spread_object")));
        ES2.Save(bSpreadOnce, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, "once_spread")));
        ES2.Save(maxSpreadCount, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, "max_child_spread_count")));
        ES2.Save(spreadDistance, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, "spread_distance")));
        ES2.Save((int)dropCollectionItem, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, "drop_collection_item")));
        ES2.Save(dropCollectionLifeTime, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, "drop_collection_lifetime")));

        ES2.Save(score, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, "score")));
        ES2.Save(exp, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, "exp")));
       
        if(LinkGimmickObject!=null) {
            ES2.Save(LinkGimmickObject.name, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, "link_gimmick_object")));
        }

        ES2.Save(bMissionObject, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, "mission_object")));
        ES2.Save(bApplyStatusInfo, MapToolManager.SaveFilePath(fileName, MakeTag(gameObject.name, "apply_status")));
        return true;
    }

    /// <summary>
    /// The danger radius shrinks with hp, from damageDistance at full hp to 75% of it at 0. For
    /// example, a distance of 4 at half hp gives 3.5. Damage is truncated to an int: at distance 2
    /// with power 2, (1 - 0.5) * 2 * 3 gives 3.
    /// </summary>
    void OnInsightObject()
    {
        Vector3 playerPos = GameManager.Instance.GetPlayer().GetHeadPosition();
        float distanceToPlayer = (playerPos - transform.position).magnitude;

        // The full-hp value here is the int hp, not originalHp.
        float dangerDistance = damageDistance*0.75f + damageDistance*0.25f*(currentHp/hp);
        if(!bReviveFire && distanceToPlayer < dangerDistance) {
            GameManager.Instance.GetPlayer().DecreaseHp((int)((1-distanceToPlayer/damageDistance)*damagePower *3.0f), false);
        }
    }
		private void OnDelete()
		{
		}
    /// <summary>
    /// In the editor, draws a white line to the linked gimmick and a red sphere of radius 1.2
    /// around it.
    /// </summary>
    void OnDrawGizmos() {
        Gizmos.color = Color.white;
        if(LinkGimmickObject!=null) {            
            Gizmos.DrawLine(gameObject.transform.position, LinkGimmickObject.transform.position);
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(LinkGimmickObject.transform.position, 1.2f);
        }
    }  

}
