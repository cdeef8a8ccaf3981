/*
 * A map-placed hazard that, depending on its GIMMICK_TYPE, explodes, flies at the player, drops or
 * breaks apart once OnInsightObject is received after the game has started and deployed objects
 * finished loading. Its settings round-trip through Save and Load under per-object tags, and
 * ObjectLinkSetting must run afterwards to resolve up to two linked child objects by name. Delayed
 * types are only armed in OnInsightObject; Update later turns that into GimmickAction, and
 * OnCollisionEnter then handles player damage and landing. The explosion and break paths call
 * ChildObjectDestroy, which sets off child gimmicks in a chain or deletes plain children.
 */
using UnityEngine;
using System.Collections.Generic;

public class GimmickObject : DeployBaseObject 
{
	public enum EXPLOSION_SOUND_TYPE
	{
		SOUND_1,
		SOUND_2,
		SOUND_3,
	};
	
	/// <summary>
	/// Saved and loaded as its int value, so reordering or inserting members changes what existing
	/// map files mean. OnInsightObject reacts only to EXPLOSION, EXPLOSION_BROKEN,
	/// EXPLOSION_DIRECTION_PLAYER, DROP and DROP_BROKEN, while EXPLOSION_BY_WATER reacts only to
	/// water contact in OnCollisionEnter.
	/// </summary>
	public enum GIMMICK_TYPE
	{
		EXPLOSION, //폭발
		EXPLOSION_BROKEN, //폭발 후 파괴
		EXPLOSION_DIRECTION_PLAYER, //플레이어에게 날라감
		DROP_BROKEN, //떨어져 파괴
		DROP, //떨어져서 데미지
		FIXED,
		INTERIOR,
		EXPLOSION_BY_WATER,
	};
	
	/// <summary>
	/// Set once the object has been released to physics or broken; the trigger paths check it so
	/// each runs once, and Update stops counting once it is true.
	/// </summary>
	bool		bSetRigidBody;

	public float damage = 5;
	public float ExplosionForce = 10.0f;
	public bool bExplosionEffect = true;
	
	public SoundManager.SE_SOUND_TYPE					explosionSoundType = SoundManager.SE_SOUND_TYPE.SE_WOOD_IMPACT;
	public GimmickObject.GIMMICK_TYPE gimmickType;
	public bool	bDamagePlayer = false;
	public bool bFireAttack = false;
	
	//특수 기믹일시 사용 
	public float mass = 1.0f;
	/// <summary>
	/// Seconds between arming in OnInsightObject and GimmickAction; stored under the
	/// drop_delay_time tag.
	/// </summary>
	public float actionDelayTime = 2.0f;
	public float fireAttackPower = 10.0f;
	
	/// <summary>
	/// Handed to CheckCameraAngle as maxDistance in Start, and again in Load when the tag exists.
	/// </summary>
	public float gimmickDistance = 5.0f;
	
	/// <summary>
	/// Seconds accumulated by Update since arming; reset by GimmickAction.
	/// </summary>
	float		curTime = 0.0f;
	
	/// <summary>
	/// Set by OnInsightObject for the delayed types; Update does nothing until it is true.
	/// </summary>
	bool		bAction = false;
	
	/// <summary>
	/// Counts contacts with the ground or Gimmick layers in OnCollisionEnter.
	/// </summary>
	int			groundCollisionCount = 0;
	
	// 연결된 기믹 연결
	public GameObject childObject = null;
	public GameObject childObject2 = null;
	
	/// <summary>
	/// Set by SettingLinkGimmickObject; makes Load keep the type FIXED whatever the file says.
	/// </summary>
	bool		bLinkedGimmick = false;
	
	// 부서진 새로운 기믹이 튀어나와서 사용
	bool		bDamageUsed = false;
	
	/// <summary>
	/// Position taken in Start and after base.Load; OnCollisionEnter measures against it to tell a
	/// real fall from resting contact.
	/// </summary>
	Vector3		originalPos;
	
	// link gimmick은 맵 툴 에서 렌덤으로 하나만 나온다.
	List<GameObject> linkFireObjectList = null;
	
	// Use this for initialization
	void Start () {
		
		// SettingLinkGimmickObject can create and fill the list before Start runs, so it is
		// created only when missing and earlier entries are kept.
		if( linkFireObjectList == null )
		{
			linkFireObjectList = new List<GameObject>();
		}
		
		// Reuses an existing CheckCameraAngle so only one is attached; either way its range
		// follows gimmickDistance.
		if( this.GetComponent<CheckCameraAngle>() == null )
		{
			CheckCameraAngle cca = gameObject.AddComponent<CheckCameraAngle>();
			cca.receiverObject = this.gameObject;
			cca.maxDistance = gimmickDistance;
		}else{
			this.GetComponent<CheckCameraAngle>().maxDistance = gimmickDistance;
		}
		
		isFire = false;
		originalPos = this.transform.position;
	}
	
	public override bool Load( string fileName )
	{
		base.Load(fileName);
		originalPos = this.transform.position;
		
		ES2Settings settings = new ES2Settings();
		settings.saveLocation = ES2Settings.SaveLocation.Resources;
		
		using( ES2Reader reader = ES2Reader.Create( string.Format( "{0}.bytes" , fileName ) ,settings ) )
		{
			gimmickType = (GimmickObject.GIMMICK_TYPE)reader.Read<int>(MakeTag(gameObject.name,"gimmick_type"));
			
			// A gimmick already linked to fire objects stays FIXED regardless of the stored type;
			// this only holds if SettingLinkGimmickObject ran before Load.
			if( bLinkedGimmick == true)
			{
				gimmickType = GimmickObject.GIMMICK_TYPE.FIXED;
			}
			
			ExplosionForce = reader.Read<float>(MakeTag(gameObject.name,"explosion_force"));
			Debug.Log("### name="+gameObject.name+" expforce="+ExplosionForce+" gimmickType="+gimmickType );
			bDamagePlayer = reader.Read<bool>(MakeTag(gameObject.name,"is_damage"));
			damage = reader.Read<float>(MakeTag(gameObject.name,"damage"));
			mass = reader.Read<float>(MakeTag(gameObject.name,"mass"));
			actionDelayTime = reader.Read<float>(MakeTag(gameObject.name,"drop_delay_time"));
			
			// These two types get a Rigidbody at load time, except in map tool mode, so they are
			// under physics before any trigger.
			if( gimmickType == GimmickObject.GIMMICK_TYPE.EXPLOSION_BY_WATER || gimmickType == GimmickObject.GIMMICK_TYPE.INTERIOR)
			{
				if( MapToolManager.Instance.bMapToolMode == false )
				{
					gameObject.AddComponent<Rigidbody>();
					gameObject.GetComponent<Rigidbody>().mass = mass;
				}
			}
			
			// Returning false here leaves the fields above already applied but skips
			// gimmick_distance and the fire settings, which keep their current values.
			if( reader.TagExists(MakeTag(gameObject.name,"is_explosion_effect")) == true )
			{
				bExplosionEffect = reader.Read<bool>(MakeTag(gameObject.name,"is_explosion_effect"));
			}else{
				return false;	
			}
			
			// Same early return: without gimmick_distance, the fire tags below are not read.
			if( reader.TagExists(MakeTag(gameObject.name,"gimmick_distance")) == true )
			{
				gimmickDistance = reader.Read<float>(MakeTag(gameObject.name,"gimmick_distance"));
				
				if( this.GetComponent<CheckCameraAngle>() == null )
				{
					CheckCameraAngle cca = gameObject.AddComponent<CheckCameraAngle>();
					cca.receiverObject = this.gameObject;
					cca.maxDistance = gimmickDistance;
				}else{
					this.GetComponent<CheckCameraAngle>().maxDistance = gimmickDistance;
				}
				
			}else{
				return false;	
			}
			
			// The fire settings are optional; a missing tag keeps the current field value.
			if( reader.TagExists(MakeTag(gameObject.name,"is_fire_attack")) == true)
			{
				bFireAttack = reader.Read<bool>(MakeTag(gameObject.name,"is_fire_attack"));
			}
			if( reader.TagExists(MakeTag(gameObject.name,"fire_attack_power")) == true)
			{
				fireAttackPower = reader.Read<float>(MakeTag(gameObject.name,"fire_attack_power"));
			}
		}
		return true;
	}
	
	public override bool Save( string fileName )
	{
		base.Save(fileName);
		// Writes the same tags Load reads, each under this object's name through
		// MapToolManager.SaveFilePath.
		ES2.Save((int)gimmickType,MapToolManager.SaveFilePath(fileName,MakeTag(gameObject.name,"gimmick_type")));
		ES2.Save(ExplosionForce,MapToolManager.SaveFilePath(fileName,MakeTag(gameObject.name,"explosion_force")));
		ES2.Save( bDamagePlayer,MapToolManager.SaveFilePath(fileName,MakeTag(gameObject.name,"is_damage")));
		ES2.Save( damage,MapToolManager.SaveFilePath(fileName,MakeTag(gameObject.name,"damage")));
		ES2.Save( bExplosionEffect,MapToolManager.SaveFilePath(fileName,MakeTag(gameObject.name,"is_explosion_effect")));
		ES2.Save( mass,MapToolManager.SaveFilePath(fileName,MakeTag(gameObject.name,"mass")));
		ES2.Save( actionDelayTime,MapToolManager.SaveFilePath(fileName,MakeTag(gameObject.name,"drop_delay_time")));
		
		ES2.Save ( bFireAttack,MapToolManager.SaveFilePath(fileName,MakeTag(gameObject.name,"is_fire_attack")));
		ES2.Save ( fireAttackPower,MapToolManager.SaveFilePath(fileName,MakeTag(gameObject.name,"fire_attack_power")));
		
		ES2.Save( gimmickDistance,MapToolManager.SaveFilePath(fileName,MakeTag(gameObject.name,"gimmick_distance")));
		
		// 날라갈 object 저장
		if( childObject != null)
		{
			ES2.Save( childObject.name,MapToolManager.SaveFilePath(fileName,MakeTag(gameObject.name,"child_object")));
		}
		
		if( childObject2 != null)
		{
			ES2.Save( childObject2.name,MapToolManager.SaveFilePath(fileName,MakeTag(gameObject.name,"child_object2")));
		}
		
		return true;
	}
	
	public override void ObjectLinkSetting( string fileName )
	{
		base.ObjectLinkSetting(fileName);
		
		// 날라갈 object 연결
		ES2Settings settings = new ES2Settings();
		settings.saveLocation = ES2Settings.SaveLocation.Resources;
		
		using( ES2Reader reader = ES2Reader.Create( string.Format( "{0}.bytes" , fileName ) ,settings ) )
		{
			// GameObject.Find only sees active objects already in the scene, so the linked objects
			// must be loaded first; a name that is not found leaves the field null.
			if( reader.TagExists(MakeTag(gameObject.name,"child_object")) == true )
			{
				string childObjectName = reader.Read<string>(MakeTag(gameObject.name,"child_object"));
				childObject = GameObject.Find(childObjectName);
			}
			
			if( reader.TagExists(MakeTag(gameObject.name,"child_object2")) == true )
			{
				string childObjectName2 = reader.Read<string>(MakeTag(gameObject.name,"child_object2"));
				childObject2 = GameObject.Find(childObjectName2);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Counting runs only while a delayed type is armed and not yet released. Example: with
		// actionDelayTime 2.0 and 0.5 s frames, curTime goes 0.5, 1.0, 1.5, 2.0, 2.5, and
		// GimmickAction runs on the fifth frame because the test is strictly greater.
		if( bAction == false || bSetRigidBody == true )
		{
			return;	
		}
		
		curTime += Time.deltaTime;
		
		if( curTime > actionDelayTime )
		{
			GimmickAction();
		}
	}
	
	void	GimmickAction()
	{
		// 플레이어 위치에 가까워 지면 날라감
		if( gimmickType == GimmickObject.GIMMICK_TYPE.EXPLOSION_DIRECTION_PLAYER )
		{
			if( bSetRigidBody == false )
			{
				bSetRigidBody = true;
				
				gameObject.AddComponent<Rigidbody>();
				gameObject.GetComponent<Rigidbody>().mass = mass;
				gameObject.layer = LayerMask.NameToLayer("PlayerOnlyBlock");	
				gameObject.tag = "DamageObject";
					
				Vector3 dirVector = GameManager.Instance.GetPlayer().GetHeadPosition();
				dirVector.y += 1.5f;
				
				gameObject.GetComponent<Rigidbody>().AddForce((dirVector-transform.position).normalized*ExplosionForce,ForceMode.VelocityChange);
				Invoke("SelfDestroy",3.0f);
				
				MonoSingleton<SoundManager>.instance.PlaySE(explosionSoundType);
				GameManager.Instance.GetPlayer().CameraShake(0.5f, 0.5f);
				
				if( bExplosionEffect == true )
				{
					MonoSingleton<EffectManager>.instance.PlayEffect(EffectManager.EFFECT_INDEX.EXPLOSION_BIG_ALT,transform.position );
				}
				if( bDamagePlayer == true )
				{
					GameManager.Instance.GetPlayer().DecreaseHp(damage,true);	
				}
				EventProcess();
				ChildObjectDestroy();
			}
		}else{
			// DROP and DROP_BROKEN end up here: adding a Rigidbody lets gravity pull the object
			// down, and the landing is handled in OnCollisionEnter.
			if( bSetRigidBody == false )
			{
				gameObject.AddComponent<Rigidbody>();
				gameObject.GetComponent<Rigidbody>().mass = mass;
			}
			bSetRigidBody = true;
		}
		
		curTime = 0.0f;
	}

	
	void	OnInsightObject()
	{
		// Notifications are ignored until the game has started and deployed objects finished
		// loading, so nothing triggers during map setup.
		if( GameManager.Instance.IsGameStart() == false || DeployManager.Instance.IsLoadComplete() == false )
		{
			return;	
		}
		
		switch( gimmickType )
		{
		case GimmickObject.GIMMICK_TYPE.EXPLOSION:
		{
			if( bSetRigidBody == false )
			{
				bSetRigidBody = true;
				
				gameObject.AddComponent<Rigidbody>();
				gameObject.GetComponent<Rigidbody>().mass = mass;
				gameObject.layer = LayerMask.NameToLayer("PlayerOnlyBlock");	
				
				if( gimmickType == GimmickObject.GIMMICK_TYPE.EXPLOSION_DIRECTION_PLAYER )
				{
					gameObject.tag = "DamageObject";
					
					Vector3 dirVector = GameManager.Instance.GetPlayer().GetHeadPosition();
					dirVector.y += 1.5f;
					
					gameObject.GetComponent<Rigidbody>().AddForce((dirVector-transform.position).normalized*ExplosionForce,ForceMode.VelocityChange);
				}else{
					// Random, mostly upward launch: for the draw (0.5, 2.5, 0.5) the normalized
					// direction is about (0.19, 0.96, 0.19), so with ExplosionForce 10 the
					// velocity change is roughly (1.9, 9.6, 1.9).
					gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(0f,1f),Random.Range(2f,3f),Random.Range(0f,1f)).normalized*ExplosionForce,ForceMode.VelocityChange);
				}
				Invoke("SelfDestroy",3.0f);
				
				MonoSingleton<SoundManager>.instance.PlaySE(explosionSoundType);
				GameManager.Instance.GetPlayer().CameraShake(0.5f, 0.5f);
				
				if( bExplosionEffect == true )
				{
					MonoSingleton<EffectManager>.instance.PlayEffect(EffectManager.EFFECT_INDEX.EXPLOSION_BIG_ALT,transform.position );
				}
				if( bDamagePlayer == true )
				{
					GameManager.Instance.GetPlayer().DecreaseHp(damage,true);	
				}
				EventProcess();
				ChildObjectDestroy();
			}
		}
		break;
		
		// The delayed types are only armed here: damage tag, warning icon and fire events now,
		// while Update performs the launch or drop after actionDelayTime. DROP and DROP_BROKEN
		// below follow the same pattern.
		case GimmickObject.GIMMICK_TYPE.EXPLOSION_DIRECTION_PLAYER:
		{
			if( bAction == false )
			{
				gameObject.tag = "DamageObject";
				bAction = true;
				UISpawnManager.Instance.ShowWarringIcon(this.gameObject);
				Debug.Log("warring");
				EventProcess();
			}
		}
		break;
		
		// Breaks apart at once through BrokenSelf instead of flying off; no Rigidbody is added.
		case GimmickObject.GIMMICK_TYPE.EXPLOSION_BROKEN:
		{
			if( bSetRigidBody == false )
			{
				bSetRigidBody = true;
				
				BrokenSelf();
				MonoSingleton<SoundManager>.instance.PlaySE(explosionSoundType);
				GameManager.Instance.GetPlayer().CameraShake(0.5f, 0.5f);
				if( bDamagePlayer == true )
				{
					GameManager.Instance.GetPlayer().DecreaseHp(damage,true);
				}
				EventProcess();
				ChildObjectDestroy();
			}
		}
		break;
		
		case GimmickObject.GIMMICK_TYPE.DROP:
		{
			if( bAction == false )
			{
				gameObject.tag = "DamageObject";
				bAction = true;
				UISpawnManager.Instance.ShowWarringIcon(this.gameObject);
				Debug.Log("warring");
				EventProcess();
			}
		}
		break;
		
		case GimmickObject.GIMMICK_TYPE.DROP_BROKEN:
		{
			if( bAction == false )
			{
				gameObject.tag = "DamageObject";
				bAction = true;
				UISpawnManager.Instance.ShowWarringIcon(this.gameObject);
				Debug.Log("warring");
				EventProcess();
			}
		}
		break;
		
		}
	}
	
	/// <summary>
	/// Starts every non-null entry in the inherited eventFireSpreadList; null entries are skipped.
	/// </summary>
	void EventProcess()
	{
		foreach( EventFireSpread fs in eventFireSpreadList )
		{
			if( fs != null )
			{
				fs.StartSpread();
			}
		}
	}
	
	/// <summary>
	/// Target of the three-second Invoke after a launch; removal goes through
	/// DeployManager.DeleteObject.
	/// </summary>
	void	SelfDestroy()
	{
		DeployManager.Instance.DeleteObject(gameObject);
	}
	
	/// <summary>
	/// Tags the object Exploder, then passes its centroid and a random upward direction (y between
	/// 1 and 2 before normalizing) to GameManager.ExploderObject; the effect plays at the centroid,
	/// not the pivot.
	/// </summary>
	void	BrokenSelf()
	{
		gameObject.tag = "Exploder";
		
		Vector3	dirVector = ExploderUtils.GetCentroid(gameObject);
		GameManager.Instance.ExploderObject(dirVector,new Vector3(UnityEngine.Random.Range(0f,1f),UnityEngine.Random.Range(1f,2f),UnityEngine.Random.Range(0f,1f)).normalized,ExplosionForce, 2.0f, 1f, 20);
		
		if( bExplosionEffect == true )
		{
			MonoSingleton<EffectManager>.instance.PlayEffect(EffectManager.EFFECT_INDEX.EXPLOSION_BIG_ALT,dirVector );
		}
		ChildObjectDestroy();
	}
	
	/// <summary>
	/// Registers one of the fire objects from which LastSetting keeps a single random one;
	/// duplicates are ignored, and the gimmick itself becomes FIXED.
	/// </summary>
	public void SettingLinkGimmickObject( GameObject fireObject )
	{
		if( linkFireObjectList == null )
		{
			linkFireObjectList = new List<GameObject>();
		}
		
		gimmickType = GIMMICK_TYPE.FIXED;
		bLinkedGimmick = true;
		
		// 중복체크
		if( linkFireObjectList.Contains(fireObject) == false )
		{
			linkFireObjectList.Add(fireObject);
		}
	}
	
	public override void LastSetting ()
	{
		base.LastSetting ();
		
		// 랜덤으로 오브젝트 하나만 나옴
		if( MapToolManager.Instance.bMapToolMode == true || linkFireObjectList == null)
		{
			return;
		}
		
		int index = UnityEngine.Random.Range(0,linkFireObjectList.Count);
		for( int i = 0 ; i < linkFireObjectList.Count ; i++)
		{
			if( i != index )
			{
				DeployManager.Instance.DeleteObject(linkFireObjectList[i]);
			}
		}
	}
	
	/// <summary>
	/// Breaks the object like BrokenSelf but passes 5.0 instead of 2.0 to ExploderObject, always
	/// plays the effect at the pivot regardless of bExplosionEffect, and leaves bSetRigidBody
	/// unchanged.
	/// </summary>
	public	void	ExplosionObject()
	{
		gameObject.tag = "Exploder";
		
		Vector3	dirVector = ExploderUtils.GetCentroid(gameObject);
		GameManager.Instance.ExploderObject(dirVector,new Vector3(UnityEngine.Random.Range(0f,1f),UnityEngine.Random.Range(1f,2f),UnityEngine.Random.Range(0f,1f)).normalized,ExplosionForce, 5.0f, 1f, 20);
		
		MonoSingleton<SoundManager>.instance.PlaySE(explosionSoundType);
		GameManager.Instance.GetPlayer().CameraShake(0.5f, 0.5f);
		
		Debug.Log("explosion");
		MonoSingleton<EffectManager>.instance.PlayEffect(EffectManager.EFFECT_INDEX.EXPLOSION_BIG_ALT,this.transform.position );
		EventProcess();
		ChildObjectDestroy();
	}
	
	/// <summary>
	/// A child that is itself a GimmickObject is launched through ExplosionDefault, which processes
	/// its own children in turn, so linked gimmicks go off in a chain; any other child is deleted.
	/// Both links are cleared afterwards, so a later landing does not set the children off again.
	/// </summary>
	void	ChildObjectDestroy()
	{
		// 부서져서 새로운 기믹 튀어나옴
		if( childObject != null)
		{
			GimmickObject newGimmickObject  = childObject.GetComponent<GimmickObject>();
			
			if( newGimmickObject != null)
			{
				newGimmickObject.ExplosionDefault();
			}else{
				DeployManager.Instance.DeleteObject(childObject);
			}
		}
		
		if( childObject2 != null)
		{
			GimmickObject newGimmickObject  = childObject2.GetComponent<GimmickObject>();
			
			if( newGimmickObject != null)
			{
				newGimmickObject.ExplosionDefault();
			}else{
				DeployManager.Instance.DeleteObject(childObject2);
			}
		}
		
		// 사라짐
		childObject = null;
		childObject2 = null;
	}
	
	/// <summary>
	/// Launch used for chained children and water contact: adds a Rigidbody, gives a random upward
	/// velocity change of ExplosionForce, and schedules deletion after three seconds, with the same
	/// sound, shake, damage and effect flags as the other explosions.
	/// </summary>
	public void		ExplosionDefault()
	{
		bSetRigidBody = true;
		
		gameObject.AddComponent<Rigidbody>();
		gameObject.GetComponent<Rigidbody>().mass = mass;
		
		gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(0f,1f),Random.Range(1f,2f),Random.Range(0f,1f)).normalized*ExplosionForce,ForceMode.VelocityChange);
		Invoke("SelfDestroy",3.0f);
		
		MonoSingleton<SoundManager>.instance.PlaySE(explosionSoundType);
		GameManager.Instance.GetPlayer().CameraShake(0.5f, 0.5f);
		if( bDamagePlayer == true )
		{
			GameManager.Instance.GetPlayer().DecreaseHp(damage,true);	
		}
		
		if( bExplosionEffect == true )
		{
			MonoSingleton<EffectManager>.instance.PlayEffect(EffectManager.EFFECT_INDEX.EXPLOSION_BIG_ALT,transform.position );
		}
		EventProcess();
		ChildObjectDestroy();
	}
	
	void OnCollisionEnter( Collision theCollision )
	{
		if( DeployManager.Instance.IsLoadComplete() == false )
		{
			return;	
		}
		
		// 수중 폭발일 경우 체크
		if( gimmickType == GimmickObject.GIMMICK_TYPE.EXPLOSION_BY_WATER )
		{
			// An EXPLOSION_BY_WATER object goes off the first time it touches the Water layer;
			// once bSetRigidBody is true it cannot go off again this way.
			if( theCollision.gameObject.layer == LayerMask.NameToLayer("Water") && bSetRigidBody == false )
			{
				ExplosionDefault();
				return;
			}
		}
		

		if( bSetRigidBody == false )
		{
			return;	
		}

		// Past this point only released objects of the delayed types react; all others return.
		if( gimmickType != GimmickObject.GIMMICK_TYPE.DROP && gimmickType != GimmickObject.GIMMICK_TYPE.DROP_BROKEN && 
			gimmickType != GimmickObject.GIMMICK_TYPE.EXPLOSION_DIRECTION_PLAYER )
		{
			return;
		}
		
		// Player damage is dealt at most once per object. DROP stays whole so it can still land
		// and release its children; the other types break on contact.
		if( theCollision.gameObject.tag == "Player" && bDamageUsed == false)
		{
			GameManager.Instance.GetPlayer().DecreaseHp(damage,true);
			bDamageUsed = true;
			
			// 드랍인 경우는 새로운 기믹 튀어나와야하므로 플그속성변경을 하지 않음
			if( gimmickType != GIMMICK_TYPE.DROP  )
			{
				BrokenSelf();
			}	
		}
		
		Debug.Log(gameObject+" ground collision cont "+groundCollisionCount);
		
		// 우지계단(Troll) 용
		if( theCollision.gameObject.layer == LayerMask.NameToLayer("ground") || theCollision.gameObject.layer == LayerMask.NameToLayer("Gimmick") )
		{
			groundCollisionCount++;
			
			// 처음 떨어지기 시작하면 등록되는 경우가 있어 cont가 1이상일 경우만 체크함
			Debug.Log(rigidbody.velocity);
			Debug.Log(theCollision.gameObject);
			Debug.Log( (originalPos - this.transform.position).magnitude );
			
			if( groundCollisionCount >= 1 )
			{
				// Requires more than 0.6 units of travel from originalPos, so contact right where
				// the object was placed does not count: a 3-unit fall passes, a 0.4-unit slide
				// does not.
				if( (originalPos - this.transform.position).magnitude > 0.6f)
				{
					MonoSingleton<SoundManager>.instance.PlaySE(explosionSoundType);
					GameManager.Instance.GetPlayer().CameraShake(0.4f, 1.0f);
					
					Debug.Log("ground Collision");
					ChildObjectDestroy();
					
					// DROP_BROKEN breaks on landing; DROP stays whole.
					if( gimmickType == GIMMICK_TYPE.DROP_BROKEN )
					{
						BrokenSelf();
					}
				}
			}
		}
	}
	
	void	OnDrawGizmos()
	{
		// Editor gizmos only: blue lines from this object to each linked child.
		Gizmos.color = Color.blue;
		if( childObject != null )
		{
			Gizmos.DrawLine( this.gameObject.transform.position,childObject.transform.position);
		}
		
		if( childObject2 != null )
		{
			Gizmos.DrawLine( this.gameObject.transform.position,childObject2.transform.position);
		}
	}
}
