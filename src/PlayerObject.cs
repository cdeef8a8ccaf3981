/*
 * Tracks the player's health and status during a round. Update handles the pre-start wait, the red
 * damage flash, regeneration after a quiet spell, breathing sounds at low health and the countdown
 * of a short invulnerability. DecreaseHp lowers health and starts the flash, and at zero it
 * reports death to GameManager; collisions with objects tagged DamageObject are one of its
 * callers. Reset rebuilds maximum health and the controller's speed, power and range from
 * equipment and extra items, so StartGame runs it before play. The bDie flag stops regeneration,
 * breathing and further damage until Reset or ContinueReset clears it; death, GameOverMotion and
 * GameClear all set it.
 */
using UnityEngine;
using System.Collections;

public class PlayerObject : MonoBehaviour 
{
	/// <summary>
	/// GetHeadPosition adds this offset to the transform's y. Reset adds equipment and extra items
	/// on top of baseHp.
	/// </summary>
	private const float playerHeadHeight = 1.5f;
	private const int baseHp = 10;
	private const float basePlayerSpeed = 8.0f;

	public int MaxHp = baseHp;

    public UISlider hpSlider;
    public UILabel hpLabel;

	public bool isEditMode = false;

	/// <summary>
	/// Starting at 1.0 means the first breath at low health comes after 0.15 s rather than a full
	/// 1.15 s.
	/// </summary>
	private float breathCurTime = 1.0f;
	/// <summary>
	/// Seconds since the last hit. DecreaseHp sets it to 0, and regeneration starts once it reaches
	/// 2.5.
	/// </summary>
	private float damageCurTime = 0.0f;

	/// <summary>
	/// Kept as a float so regeneration can add fractions each frame. The labels show it truncated
	/// to an int.
	/// </summary>
	private float currentHp;
	
	public PlayerController playerController;
	public PlayerCamera playerCamera;
	public PlayerEquip playerEquip;

	private bool bDie = false;

    public UISprite damageSprite;
	public UISprite damageSpriteForFlash;

	private AnimationController animationController;

	private bool bNoDamageMode = false;
	private Vector3 noDamageModeStartPosition;
	private float noDamageModeCurTime;
	/// <summary>
	/// Length of invulnerability in seconds. NoDamageMode sets 1 s and NoDamageModeWithTransparent
	/// sets 5 s.
	/// </summary>
	private float noDamageModeTargetTime = 5.0f;

	/// <summary>
	/// Stays true until deploy data has loaded and the game has started. DecreaseHp ignores damage
	/// while it is set.
	/// </summary>
	private bool bReadyMode = true;

	public SkinnedMeshRenderer modelRenderer;

	private bool bDamageFlash = false;
	private int flashCount = 0;
	private float curFlashTime = 0.0f;
	/// <summary>
	/// One fade step lasts 0.4 s. The first fade-in runs at double speed, so a full flash is about
	/// 0.2 s in and 0.4 s out.
	/// </summary>
	private float targetFlashTime = 0.4f;

	private bool bTutorialMode = false;

    public UIMiniMap uIMiniMap;

    /// <summary>
    /// Sum of the damage amounts that started a flash. It starts at -1 until Reset sets it to 0,
    /// and GameClear passes it to UserInfoManager.
    /// </summary>
    private float mTotalDamage = -1;

	public bool IsTutorialMode()
	{
		return bTutorialMode;
	}

	void Start()
	{
        GameManager.Instance.SetPlayer(this);

		animationController = GetComponent<AnimationController>();
        playerController.StopCurrentWater();
	}

	IEnumerator Shake() {
		float elapsed = 0.0f;
		
		Vector3 originalPos = transform.position;
		
		while (elapsed < 0.2f) {
			elapsed += Time.deltaTime;          
			
			originalPos = transform.position;
			
			// The loop stops once elapsed passes 0.2, so 4 * percentComplete - 3 stays negative
			// and damper is 1 for the whole shake.
			float percentComplete = elapsed / 1.0f; 
			float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete-3.0f, 0.0f, 1.0f);
			
			float x = Random.value * 0.2f - 0.1f;
			float y = Random.value * 0.2f - 0.1f;
			x *= 0.6f * damper;
			y *= 0.6f * damper;
            x = 0;

			// Only a random offset along transform.up is applied. It is added to the position
			// re-read each frame, so successive offsets add up rather than returning to a fixed
			// origin.
			Vector3 offset = transform.up * (Random.value * 0.2f - 0.1f);
			offset *= 0.6f * damper;
			transform.position = new Vector3(originalPos.x + offset.x, originalPos.y + offset.y, originalPos.z + offset.z);
			
			yield return null;
		}
	}

	void Update()
	{
		// 게임 플레이 전
		if (bReadyMode)
		{
			if (DeployManager.Instance.IsLoadComplete() == false)
			{
				// Gravity stays off until DeployManager reports loading complete, so the player is
				// held in place while loading continues.
				rigidbody.useGravity = false;
			}
			else
			{
				rigidbody.useGravity = true;

				// Play begins only once the game has started and the loaded scene is gameplay or
				// Tutorial. In any other scene the player stays in ready mode.
				if (GameManager.Instance.IsGameStart() && Application.loadedLevelName == "gameplay")
				{
					bReadyMode = false;
				}

                if (GameManager.Instance.IsGameStart() && Application.loadedLevelName == "Tutorial")
                {
                    bReadyMode = false;
                }
			}
		}

		// Damage Flash 체크
		if (bDamageFlash && damageSpriteForFlash != null)
		{
			// Phase 0 fades in at double speed and phase 1 fades out. The flash ends when
			// flashCount reaches 2.
			if (flashCount == 0)
			{
				curFlashTime += Time.deltaTime*2f;
			}
			else
			{
				curFlashTime += Time.deltaTime;
			}

			if (flashCount%2 == 0)
			{
				float value = curFlashTime/targetFlashTime;
				damageSpriteForFlash.alpha = value;
			}
			else
			{
				float value = 1-(curFlashTime/targetFlashTime);
				damageSpriteForFlash.alpha = value; 
			}

			if (curFlashTime >= targetFlashTime)
			{
				flashCount++;
				curFlashTime = 0;
				if (flashCount >= 2)
				{
				     bDamageFlash = false;
				}
			}
		}

		damageCurTime += Time.deltaTime;

		// Regeneration begins 2.5 s after the last hit. Clamping the timer holds it at that
		// threshold instead of letting it grow.
		if (damageCurTime >= 2.5f && !bDie)
		{
			damageCurTime = 2.5f;

			if (playerEquip != null)
			{
				// Regenerates 1 + recovery rate HP per second. A recovery rate of 0.5 gives 1.5 HP
				// per second, capped at MaxHp just below.
				currentHp += Time.deltaTime * (1.0f + 1.0f * playerEquip.GetRecoveryRate());
			}

			if (currentHp > MaxHp)
				currentHp = MaxHp;

            if (hpLabel != null)
            {
            hpLabel.text = string.Format("{0}/{1}", (int)currentHp, MaxHp);
            }

            // The damage overlay grows more opaque as health drops. At 3 of 10 HP its alpha is
            // 0.7.
            damageSprite.alpha = 1.0f - (currentHp / MaxHp);
            hpSlider.sliderValue = currentHp / MaxHp;
        }

		if (!bDie)
		{
			breathCurTime += Time.deltaTime;

			// Breathing follows the slider rather than currentHp. Below 55% a breath plays every
			// 1.15 s, below 85% every 2.5 s, and above that none plays.
			if (hpSlider.sliderValue < 0.55f)
			{
				if (breathCurTime > 1.15f)
				{
					breathCurTime = 0.0f;
					MonoSingleton<SoundManager>.instance.PlaySE(SoundManager.SE_SOUND_TYPE.SE_MAN_BREATH);
				}
			}
			else if (hpSlider.sliderValue < 0.85f)
			{
				if (breathCurTime > 2.5f)
				{
					breathCurTime = 0.0f;
					MonoSingleton<SoundManager>.instance.PlaySE(SoundManager.SE_SOUND_TYPE.SE_MAN_BREATH);
				}
			}
		}

		if (bNoDamageMode)
		{
			// The timer advances only on frames when the player is away from where the mode began.
			// Staying on that exact spot keeps invulnerability active.
			if (noDamageModeStartPosition != transform.position)
			{
				noDamageModeCurTime += Time.deltaTime;

				if (noDamageModeCurTime > noDamageModeTargetTime)
				{
					bNoDamageMode = false;
				}
			}
		}
	}

	public void ChangeWaterShot(WaterGunBase.WATERTYPE type)
	{
		// Shots are ignored after death or before the game has started.
		if (bDie || !GameManager.Instance.IsGameStart())
			return;

		switch(type)
		{
		case WaterGunBase.WATERTYPE.DIRECT:
			playerController.ShotDirect();
			break;
		case WaterGunBase.WATERTYPE.SPRAY:
			playerController.ShotSpray();
			break;
		}
	}

	public bool IsShotSpray()
	{
		return playerController.IsShotSpray();
	}
	
	public void SetPosition(Vector3 pos, Quaternion rotate)
	{
		transform.position = pos;
		transform.localRotation = rotate;
	}

	public Vector3 GetHeadPosition()
	{
		Vector3 headVector = transform.position;
		headVector.y += playerHeadHeight;

		return headVector;
	}

	public void DecreaseHp(float damage, bool bDamageMotion = false)
	{
		// Damage is ignored when the player is dead, invulnerable or still in ready mode.
		if (bDie || bNoDamageMode || bReadyMode)
			return;

		// Comparing truncated values starts the flash, sound and damage tally only when the whole
		// number drops. For example, 7.8 to 7.3 does nothing, while 7.3 to 6.8 flashes. Hits that
		// land during a running flash are not added to mTotalDamage.
		int oldHp = (int)currentHp;

		currentHp -= damage;

		int curHp = (int)currentHp;

		if (oldHp != curHp && !bDamageFlash)
		{
			mTotalDamage += damage;
			bDamageFlash = true;

			if (damageSpriteForFlash != null)
			{
				damageSpriteForFlash.alpha = 0;
			}
			flashCount = 0;
			curFlashTime = 0;

			MonoSingleton<SoundManager>.instance.PlaySE(SoundManager.SE_SOUND_TYPE.SE_DAMAGE);
		}

		// In tutorial mode health is held at 1, so the player cannot die there.
		if (bTutorialMode && currentHp <= 0)
		{
			currentHp = 1;
		}

		if (currentHp <= 0)
		{
			currentHp = 0;
				
			// Edit mode skips the GameManager notification but still marks the player dead.
			if(!isEditMode)
				GameManager.Instance.gameObject.SendMessage("OnPlayerDie");
			
			bDie = true;
			
			MonoSingleton<SoundManager>.instance.PlaySE(SoundManager.SE_SOUND_TYPE.SE_DEAD);
			MonoSingleton<UserInfoManager>.instance.SetDeathCount(1);
		}
		else
		{
			damageSprite.alpha = 1.0f - (currentHp / MaxHp);

			if (bDamageMotion)
			{
				animationController.SetState(AnimationController.CharacterState.Damaged);
			}
		}
		hpSlider.sliderValue = currentHp / MaxHp;
        
		
		if (hpLabel != null)
		{
            hpLabel.text = string.Format("{0}/{1}", (int)currentHp, MaxHp);
		}
		
		// Every accepted hit, including one that caused no flash, restarts the 2.5 s regeneration
		// delay.
		damageCurTime = 0.0f;
	}

	public void Reset()
	{
		if (GameManager.Instance.joystick != null)
		{
			GameManager.Instance.joystick.visible = true;
		}

		// Maximum health and controller stats are rebuilt from base values plus equipment each
		// time, so repeated resets do not stack.
		MaxHp = baseHp + playerEquip.GetHP();
		
		playerController.SetSpeed(FMDefines.BaseSpeed + playerEquip.GetSpeed());
		playerController.SetEquipPower(FMDefines.BasePower + playerEquip.GetPower ());
		playerController.SetEquipRange(FMDefines.BaseRange + playerEquip.GetRange());
		
		if (MonoSingleton<UserInfoManager>.instance.GetExtraItem(ExtraItemPanel.EXTRAITEM.ITEM_1))
		{
			// Extra item 1 scales base plus equipment power by 1 + its rate and then adds 5. With
			// power 10 and rate 0.2 this gives (int)12 + 5 = 17.
			playerController.SetEquipPower((int)(((FMDefines.BasePower + playerEquip.GetPower()) * (1.0f+MonoSingleton<CSVTextFileManager>.instance.GetExtraItemInfo(0).GetIncreaseRate())))+5);
		}
	
		if (MonoSingleton<UserInfoManager>.instance.GetExtraItem(ExtraItemPanel.EXTRAITEM.ITEM_2))
		{
			playerController.SetEquipRange((int)((FMDefines.BaseRange + playerEquip.GetRange())*(1.0f+MonoSingleton<CSVTextFileManager>.instance.GetExtraItemInfo(1).GetIncreaseRate())));
		}

		if (MonoSingleton<UserInfoManager>.instance.GetExtraItem(ExtraItemPanel.EXTRAITEM.ITEM_3))
		{
			playerController.SetSpeed((FMDefines.BaseSpeed + playerEquip.GetSpeed()) * (1.0f+MonoSingleton<CSVTextFileManager>.instance.GetExtraItemInfo(2).GetIncreaseRate()));
		}
		
		if (MonoSingleton<UserInfoManager>.instance.GetExtraItem(ExtraItemPanel.EXTRAITEM.ITEM_4))
		{
			// With equipment HP 5 and rate 0.2, maximum HP becomes (int)(15 * 1.2) = 18.
			int baseMaxHp = baseHp + playerEquip.GetHP();
			float rate = 1.0f+MonoSingleton<CSVTextFileManager>.instance.GetExtraItemInfo(3).GetIncreaseRate();
			MaxHp = (int)(baseMaxHp * rate);
		}

		currentHp = MaxHp;
		hpSlider.sliderValue = 1;
		
		bDie = false;
		
		hpLabel.text = string.Format("{0}/{1}", (int)currentHp, MaxHp);
		
		animationController.SetState(AnimationController.CharacterState.Normal);
		damageSprite.alpha = 1.0f - (currentHp / MaxHp);

		GetComponent<CapsuleCollider>().height = 2;
		Vector3 position = transform.position;
        position.y += Time.deltaTime;
        transform.position = position;

		// Starts a fresh damage tally for the round and clears the spray and straight flags held
		// by UserInfoManager.
		mTotalDamage = 0;

		MonoSingleton<UserInfoManager>.instance.mIsSpray = false;
		MonoSingleton<UserInfoManager>.instance.mIsStraight = false;

		Debug.Log("player Reset");
	}

	public void TutorialSetting()
	{
		// Reset overwrites MaxHp, so this must run after it. Nothing in this class clears
		// bTutorialMode once it is set.
		MaxHp = 500;
		currentHp = MaxHp;
		hpSlider.sliderValue = 1;

		bTutorialMode = true;
	}

	public void ControlReset()
	{
		playerCamera.ResetJoystick();
	}

	public void ContinueReset()
	{
		// Refills health and revives the player, and then re-enables movement. Unlike Reset, it
		// does not recompute stats from equipment.
		currentHp = MaxHp;
		hpSlider.sliderValue = 1;

		bDie = false;

		hpLabel.text = string.Format("{0}/{1}", (int)currentHp, MaxHp);

		animationController.SetState(AnimationController.CharacterState.Normal);

		damageSprite.alpha = 1.0f - (currentHp / MaxHp);
		GetComponent<CapsuleCollider>().height = 2;
        Vector3 position = transform.position;
        position.y += Time.deltaTime;
        transform.position = position;
		
		playerController.EnableMove(true);
		
		Debug.Log("player continue");
	}

	public void NoDamageModeWithTransparent()
	{
		// Five seconds of invulnerability, counted only while the player is away from the current
		// position.
		bNoDamageMode = true;
		noDamageModeCurTime = 0.0f;
		noDamageModeTargetTime = 5.0f;
		noDamageModeStartPosition = transform.position;
	}


	public void NoDamageMode()
	{
		bNoDamageMode = true;
		noDamageModeCurTime = 0.0f;
		noDamageModeStartPosition = transform.position;
		// Works the same as NoDamageModeWithTransparent but lasts 1 s.
		noDamageModeTargetTime = 1.0f;
	}

	public void GameOverMotion()
	{
		animationController.SetState(AnimationController.CharacterState.Die);

		playerController.StopCurrentWater();
		
		playerController.EnableMove(false);

		// Marks the player dead without changing HP, which stops damage, regeneration and
		// breathing.
		bDie = true;
	}

	public void SetWater(bool bShot)
	{
		if (bShot == false)
		{
			// Only turning water off is handled here; passing true leaves waterPower unchanged.
			playerController.waterPower = 0;
		}
	}

	public void SetPlayerMove(bool enable)
	{
		playerController.EnableMove(enable);
	}

	public void SetCameraMove(bool enable)
	{
		playerCamera.EnableMove(enable);
	}

	public void GameClear()
	{
		playerController.StopCurrentWater();
		
		playerController.EnableMove(false);
		
		bDie = true;

		// Tutorial rounds do not record total damage.
		if (!bTutorialMode)
		{
			MonoSingleton<UserInfoManager>.instance.SetTotalDamage(mTotalDamage);
		}	
	}
	
	public void CameraShake(float duration, float magnitude)
	{
		playerCamera.CameraShake (duration, magnitude);
	}
	
	public void PlayerShake()
	{
		StartCoroutine("Shake");
	}

	public void StartGame()
	{
		Reset();

		// Movement and camera are enabled here only in the gameplay scene. Other scenes leave them
		// as they were.
		if (Application.loadedLevelName == "gameplay")
		{
			SetPlayerMove(true);
			SetCameraMove(true);
		}
	}

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "DamageObject")
        {
            Debug.Log(other.gameObject);
            // The colliding object must carry a GimmickObject component, which supplies the
            // damage. The hit also plays the damaged animation.
            DecreaseHp(other.gameObject.GetComponent<GimmickObject>().damage, true);
        }
    }

	public PlayerCamera GetPlayerCamera()
	{
		return playerCamera;
	}
}
