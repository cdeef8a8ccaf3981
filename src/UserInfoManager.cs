/*
 * Keeps the player's persistent progress in a singleton: coins, experience, score, volumes, owned
 * and equipped items, collected items, stage clear ranks, per-substage play counts, the daily play
 * streak, language and several flags. Every value is stored with ES2 under a tag inside one file,
 * built by MakeFileTag. Init resets the collections, loads the stage clear data and then
 * everything else through Load, which writes a full save instead when the file does not exist yet.
 * Some setters save at once, while experience, score and death count are written only by
 * GameOverSave or PerfactSave. The equipment stat getters add up EquipItem values of the items
 * picked from EquipItemManager for each filled slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserInfoManager : MonoSingleton<UserInfoManager> {
	/// <summary>
	/// Every key lives inside this one file; MakeFileTag("user_coin") yields
	/// "cofdata.user8?tag=user_coin".
	/// </summary>
	const string MYFILE_NAME="cofdata.user8";

	// 맥스코인 9999999
	const int MAX_COIN=9999999;
	/// <summary>
	/// The setter pushes the value to SoundManager at once, but the volume reaches storage only
	/// when PerfactSave runs.
	/// </summary>
	public float BGM_VOLUME
	{
		get
		{
			return bgmVolume;
		}
		set
		{
			bgmVolume=value;
			MonoSingleton<SoundManager>.instance.SetBgmVolume(bgmVolume);
			Debug.Log(bgmVolume);
		}
	}

	public float SE_VOLUME
	{
		get
		{
			return seVolume;
		}
		set
		{
			seVolume=value;
			MonoSingleton<SoundManager>.instance.SetEffectVolume(seVolume);
		}
	}

	private float bgmVolume=1.0f;
	private float seVolume=1.0f;

	/// <summary>
	/// Length of the daily play streak, updated by IsDailyBonus and loaded by Load, defaulting to
	/// 1.
	/// </summary>
	private int continuePlayCountByDay=1;

	/// <summary>
	/// Indexes into each stage's rank list; the all-stage checks pad every list to four entries so
	/// these three slots always exist.
	/// </summary>
	public const int STAGE_EASY=1;
	public const int STAGE_NORMAL=2;
	public const int STAGE_HARD=3;
	private List<int> equipItemInfo;
	private List<int> myItemList;
	private int userExp;
	private int userScore;
	private int userCoin;
	private bool bDailyPlay;
	private System.DateTime lastPlayDateTime;
	private List<int> collectItemList;
	private List<int> searchRemainCollectItemList;
	/// <summary>
	/// Holds the list for whichever stage SettingPlayCount last handled; it is reloaded from
	/// storage on every call.
	/// </summary>
	private List<int> currentStagePlayCountList;

	/// <summary>
	/// Four flags indexed by ExtraItemPanel.EXTRAITEM; they are held in memory only and never
	/// saved.
	/// </summary>
	private bool[] extraItemEquip;
	private List<int> stageClearList;
	/// <summary>
	/// One list per stage index holding a rank per sub-stage slot, where 0 means not cleared.
	/// </summary>
	private List<int>[] subStageRankList;

	private string language="english";
	private bool bGameCenterLogin=false;

	/// <summary>
	/// Set by DoUnlockStage and reset to 0 by ResetUnlockStage; not saved.
	/// </summary>
	private int mUnlockStage=0;
	private int latestClickStage=1;

	private bool bFirstTime=true;

	private bool mClearedTutorial=false;


	private string mKeyClearedTutorial="tutorial_clear";

	public bool mIsSpray = false;
	public bool mIsStraight = false;

	public void ResetUnlockStage()
	{
		mUnlockStage=0;
	}

	public int GetMyItemCount()
	{
		return myItemList.Count;
	}

	/// <summary>
	/// Starts at -1 and is only changed through SetTotalDamage; not saved.
	/// </summary>
	private float mTotalDamage=-1.0f;

	public void SetClearedTutorial(bool iIsCleared)
	{
		mClearedTutorial=iIsCleared;
		ES2.Save(mClearedTutorial,MakeFileTag(mKeyClearedTutorial));
	}
	public bool IsClearedTutorial()
	{
		return mClearedTutorial;
	}
	public float GetTotalDamage()
	{
		return mTotalDamage;
	}
	public void SetTotalDamage(float iDamage)
	{
		mTotalDamage=iDamage;
	}

	public string MakeFileTag(string _tag)
	{
		return string.Format("{0}?tag={1}",MYFILE_NAME,_tag);
	}

	/// <summary>
	/// Builds empty collections before anything is loaded; Load and LoadStageClear replace most of
	/// them afterwards.
	/// </summary>
	private void ClearValue()
	{
		extraItemEquip=new bool[4];
		equipItemInfo=new List<int>();


		for ( int i=0; i<4; i++)
		{
			extraItemEquip[i]=false;
		}

		// 초기화
		for (int i = 0; i < (int)EquipItem.ITEM_CATEGORY.ITEM_SIZE; i++) {
			
			// One NONE entry per equipment category, so equipItemInfo can be indexed by any
			// category.
			equipItemInfo.Add ((int)EquipItem.ITEM_INDEX.NONE);
			
		}

		stageClearList=new List<int>();

		searchRemainCollectItemList=new List<int>();
		collectItemList=new List<int>();
		myItemList=new List<int>();
	}

	public string GetCurrentLanguage()
	{
		return language;
	}

	public void SetLanguage(string _lan)
	{
		language=_lan;
		SetSystemLocalize(language);
		ES2.Save(language,MakeFileTag("language"));
	}

	/// <summary>
	/// LoadStageClear must run before GetStageClearCount, which reads stageClearList and
	/// subStageRankList; the language is handed to Localization only after Load has read the saved
	/// value.
	/// </summary>
	public override void Init ()
	{

		base.Init ();

		// Keeps the manager alive across scene loads so its in-memory values survive.
		GameObject.DontDestroyOnLoad(this);

		ClearValue ();
		LoadStageClear ();
		Load ();
		Localization.instance.currentLanguage = language;

		GetStageClearCount (1);
		Debug.Log ("user info manager init ok");
	}

    /// <summary>
    /// Only changes the in-memory flag; extra items are not persisted.
    /// </summary>
    public void SetExtraItem(ExtraItemPanel.EXTRAITEM index,bool bApply)
	{
		if(extraItemEquip==null)
		{
			Debug.Log("extraitemEquip is null!");
			return;
		}

		extraItemEquip[(int)index]=bApply;
	}

	// extaitem
	public bool GetExtraItem(ExtraItemPanel.EXTRAITEM index)
	{
		return extraItemEquip[(int)index];
	}

    public int GetUserExp()
    {
        return userExp;
    }

	/// <summary>
	/// Not saved here; GameOverSave or PerfactSave persist the new total.
	/// </summary>
	public void AddUserExp(int exp)
	{
		int preLevel=MonoSingleton<ExpLevelManager>.instance.GetLevel();
		userExp+=exp;
		
		// A negative total, as after int overflow, is replaced with 999999999.
		if(userExp<0)
		{
			userExp=999999999;
			Debug.Log("### userExp="+userExp+" exp="+exp);
		}
		// The level is read again after the addition; a higher level calls LevelUpShow once,
		// however many levels were gained.
		if(preLevel<MonoSingleton<ExpLevelManager>.instance.GetLevel())
		{
			Debug.Log("level up");
			MonoSingleton<ExpLevelManager>.instance.LevelUpShow();
		}
	}

	/// <summary>
	/// Clamped at MAX_COIN, so 9999990 plus 20 stores 9999999, and the total is saved at once.
	/// </summary>
	public void AddUserCoin(int coin)
	{
		userCoin+=coin;
		if(userCoin>MAX_COIN)
		{
			userCoin=MAX_COIN;
		}

		ES2.Save(userCoin,MakeFileTag("user_coin"));
	}

	/// <summary>
	/// Saved at once, with no clamp applied.
	/// </summary>
	public void DecreaseCoin(int coin)
	{
		userCoin-=coin;
		ES2.Save(userCoin,MakeFileTag("user_coin"));
	}


	public int GetCollectItems()
	{
		return collectItemList.Count;
	}

	/// <summary>
	/// Duplicates are ignored; the list is persisted only by PerfactSave.
	/// </summary>
	public void GetCollectItem(int index)
	{
		Debug.Log("collection item get "+index);

		if(collectItemList==null)
		{
			return;
		}

		if(collectItemList.Contains(index))
		{
			return;
		}

		Debug.Log("collection item get ok "+index);
		collectItemList.Add(index);
	}

	public bool IsCollectItem(int index)
	{
		return collectItemList.Contains(index);
	}


	/// <summary>
	/// A stage whose collect list is empty counts as complete.
	/// </summary>
	public bool IsCollectCompleteByStage(FMDefines.STAGE_INDEX stage)
	{

		var info=DropItemManager.Instance.GetStageCollectList(stage);
		foreach(int index in info)
		{
			if(!IsCollectItem(index))
			{
				return false;
			}
		}

		return true;

	}

	/// <summary>
	/// Sub-stages are 1-based here: subStage 1 reads element 0.
	/// </summary>
	private int GetPlayCount(int stage,int subStage)
	{

		SettingPlayCount(stage,subStage);

		return currentStagePlayCountList[subStage-1];
	}

	public int GetPlayCount()
	{
		return GetPlayCount(MonoSingleton<SceneDataManager>.instance.GetStage(),MonoSingleton<SceneDataManager>.instance.GetSubStage());
	}

	public void AddPlayCount(){
		AddPlayCount (MonoSingleton<SceneDataManager>.instance.GetStage(),MonoSingleton<SceneDataManager>.instance.GetSubStage());
	}

	private void AddPlayCount(int stage,int subStage)
	{
		SettingPlayCount(stage,subStage);
		
		// SettingPlayCount has just reloaded and padded the list, so index subStage-1 exists; the
		// whole list is then saved back.
		currentStagePlayCountList[subStage-1]=currentStagePlayCountList[subStage-1]+1;
		
		ES2.Save<int>(currentStagePlayCountList,MakeFileTag(string.Format("stage_{0}_playcount_list",stage)));

	}

	/// <summary>
	/// Loads the stage's saved play-count list, or builds one by probing map files from sub-stage 0
	/// upward until the first missing one. For example, files 0, 1 and 2 give three zeros, and that
	/// list is saved. The list is then padded in memory to at least subStage entries.
	/// </summary>
	private void SettingPlayCount(int stage,int subStage)
	{
		if(ES2.Exists(MakeFileTag(string.Format("stage_{0}_playcount_list",stage))))
		{
			currentStagePlayCountList=ES2.LoadList<int>(MakeFileTag(string.Format("stage_{0}_playcount_list",stage)));
		}
		else
		{
			int hardSubStage=0;
			
			currentStagePlayCountList=new List<int>();
			
			while(true)
			{
				if(MapToolManager.Instance.FileExists(DeployManager.Instance.MakeFileName(stage,hardSubStage)))
				{
					hardSubStage++;
				}
				else
				{
					break;
				}
			}
			
			for(int i=0; i<hardSubStage; i++)
			{
				currentStagePlayCountList.Add(0);
			}
			
			ES2.Save<int>(currentStagePlayCountList,MakeFileTag(string.Format("stage_{0}_playcount_list",stage)));
		}
		
		if(currentStagePlayCountList.Count<subStage)
		{
			for(int i=currentStagePlayCountList.Count; i<subStage;i++)
			{
				currentStagePlayCountList.Add(0);
			}
			
			
		}
	}

	// remain collect items by stage
	public List<int> GetRemainCollectItemByStage(FMDefines.STAGE_INDEX stage)
	{
		// The shared searchRemainCollectItemList is cleared and refilled, so a list returned
		// earlier changes on the next call.
		var info=DropItemManager.Instance.GetStageCollectList(stage);

		searchRemainCollectItemList.Clear();
		foreach(int index in info)
		{
			if(!IsCollectItem(index))
			{
				searchRemainCollectItemList.Add(index);
			}
		}

		return searchRemainCollectItemList;
	}

	public int GetLatestClickStage()
	{
		return latestClickStage;
	}

	/// <summary>
	/// The next stage is unlocked only while the cleared stage is not yet in stageClearList, so
	/// this must run before SaveStageClear adds it.
	/// </summary>
	public void DoUnlockStage(int iClearStage){
		int aNextStage = FMDefines.GetNextStageNumber(iClearStage);
		if (!IsStageClear (iClearStage))
		{
			Debug.Log("### DoUnlockStage iClearStage="+iClearStage+" aNextStage="+aNextStage);
			mUnlockStage = aNextStage;
		}
	}

	public int GetUnlockStage()
	{
		return mUnlockStage;
	}




    public void SetLatestClickStage(int stage)
    {
        latestClickStage = stage;
        ES2.Save(latestClickStage, MakeFileTag("last_click_stage"));
    }

    public int GetUserCoin()
    {
        return userCoin;
    }

    public bool IsGameCenterLogin()
    {
        return bGameCenterLogin;
    }

    /// <summary>
    /// An item already owned is rejected with an error log; otherwise the list is saved at once.
    /// </summary>
    public void AddItemInventory(EquipItem.ITEM_INDEX _index)
    {
        if (IsMyItem(_index))
        {
            Debug.LogError("already item");
            return;
        }

        Debug.Log("add item"+_index);
        myItemList.Add((int)_index);
        ES2.Save<int>(myItemList,MakeFileTag("my_item_list"));

    }

    public bool IsMyItem(EquipItem.ITEM_INDEX _index)
    {
        return myItemList.Contains((int)_index);
    }



    /// <summary>
    /// Returns true once per new calendar day and updates the streak. The stored value is UTC
    /// ticks. Day-of-month numbers are compared: a different day grants the bonus, and so does the
    /// same day number after three or more days. A last play on the 5th and a call on the 7th gives
    /// diff 2, so the streak resets to 1. From the 31st to the 1st within 2 days gives diff 30, and
    /// the streak continues. A first call saves the time and returns true without touching the
    /// streak.
    /// </summary>
    public bool IsDailyBonus()
	{
		if (ES2.Exists (MakeFileTag ("lastest_play_time"))) {
			var	value=ES2.Load<long>(MakeFileTag("lastest_play_time"));
			lastPlayDateTime=new System.DateTime(value);

			// The loaded DateTime has an unspecified kind, which ToLocalTime treats as UTC before
			// converting.
			int latestPlayDay=lastPlayDateTime.ToLocalTime().Day;
			int currentDay=System.DateTime.UtcNow.ToLocalTime().Day;

			Debug.Log(latestPlayDay);
			Debug.Log(currentDay);
			System.TimeSpan diffTime=(System.DateTime.UtcNow-lastPlayDateTime);

			// A saved time in the future returns false without saving anything.
			if(diffTime.TotalDays<0)
			{
				Debug.Log("time cheating");

				return false;
			}

			int diff=Mathf.Abs(currentDay-latestPlayDay);
			if(latestPlayDay!=currentDay)
			{
				bDailyPlay=true;
			}
			else if(diff==0 && diffTime.TotalDays>=3)
			{
				bDailyPlay=true;
			}
			else
			{
				bDailyPlay=false;
			}



			// Only a granted bonus moves the saved time forward, so repeated calls on the same day
			// keep returning false.
			if(bDailyPlay)
			{
				bool bContinuePlay=false;
				if(diff==1)
				{
					bContinuePlay=true;
				}
				else if(diff>=3 && diffTime.TotalDays<2)
				{
					bContinuePlay=true;
				}

				if(bContinuePlay)
				{
					continuePlayCountByDay++;
				}
				else
				{
					continuePlayCountByDay=1;
				}

				lastPlayDateTime=System.DateTime.UtcNow;
				ES2.Save(lastPlayDateTime.Ticks,MakeFileTag("lastest_play_time"));
				ES2.Save(continuePlayCountByDay,MakeFileTag("continue_play_day"));

			}
		}
		else
		{
			lastPlayDateTime=System.DateTime.UtcNow;
			ES2.Save(lastPlayDateTime.Ticks,MakeFileTag("lastest_play_time"));
			bDailyPlay=true;

		}

		return bDailyPlay;
	}

	public int GetContinueDay()
	{
		return continuePlayCountByDay;
	}

	/// <summary>
	/// Sets the streak to 0, not 1, and saves it at once.
	/// </summary>
	public void ClearContinueDay()
	{
		continuePlayCountByDay=0;
		ES2.Save(continuePlayCountByDay,MakeFileTag("continue_play_day"));
	}

	/// <summary>
	/// Only changes memory; GameOverSave or PerfactSave write it.
	/// </summary>
	public void AddUserScore(int score)
	{
		userScore += score;

	}

    public int GetUserScore()
    {
        return userScore;
    }

	// items
	public void AddEquipItem(EquipItem.ITEM_CATEGORY category,EquipItem.ITEM_INDEX _index)
    {
        // Each category holds one item, so equipping replaces the slot's previous item; the whole
        // list is saved.
        equipItemInfo[(int)category] = (int)_index;
        ES2.Save<int>(equipItemInfo,MakeFileTag("equip_item_info"));
    }

    /// <summary>
    /// True if the item sits in any category slot.
    /// </summary>
    public bool IsEquipItem(EquipItem.ITEM_INDEX _index)
    {
        for (int i = 0; i < (int)EquipItem.ITEM_CATEGORY.ITEM_SIZE; i++)
        {
            if ((int)_index== equipItemInfo[i])
            {
                return true;
            }
        }

        return false;
    }

    public EquipItem.ITEM_INDEX GetEquipItem(EquipItem.ITEM_CATEGORY _type)
    {
        return (EquipItem.ITEM_INDEX)equipItemInfo[(int)_type];
    }

    /// <summary>
    /// Adds ABILLITY_HP of every equipped item and skips NONE slots, so with nothing equipped the
    /// result is 0; the other total getters below follow the same pattern.
    /// </summary>
    public int GetUserEquipMaxHP()
    {
        int calculateValue = 0;

        for (int i = 0; i < (int)EquipItem.ITEM_CATEGORY.ITEM_SIZE; i++)
        {
            if (equipItemInfo[i] != (int)EquipItem.ITEM_INDEX.NONE)
            {
                var item = MonoSingleton<EquipItemManager>.instance.PickItem((EquipItem.ITEM_INDEX)equipItemInfo[i]);
                calculateValue+=item.GetComponent<EquipItem>().ABILLITY_HP;
            }
        }

        return calculateValue;
    }

    /// <summary>
    /// Returns the stat of the single item in that slot, or 0 for an empty slot; the per-category
    /// getters below work the same way.
    /// </summary>
    public int GetUserEquipHP(EquipItem.ITEM_CATEGORY type)
    {
        if (equipItemInfo[(int)type] != (int)EquipItem.ITEM_INDEX.NONE)
        {
            var item = MonoSingleton<EquipItemManager>.instance.PickItem((EquipItem.ITEM_INDEX)equipItemInfo[(int)type]);
            return item.GetComponent<EquipItem>().ABILLITY_HP;			
        }

        return 0;
    }



    public int GetUserEquipMaxPower()
    {
        int calculateValue = 0;

        for (int i = 0; i < (int)EquipItem.ITEM_CATEGORY.ITEM_SIZE; i++)
        {
            if (equipItemInfo[i] != (int)EquipItem.ITEM_INDEX.NONE)
            {
                var item = MonoSingleton<EquipItemManager>.instance.PickItem((EquipItem.ITEM_INDEX)equipItemInfo[i]);
                calculateValue += item.GetComponent<EquipItem>().ABILLITY_POWER;
            }
        }

        return calculateValue;
    }

    public int GetUserEquipMaxRange()
    {
        int calculateValue = 0;

        for (int i = 0; i < (int)EquipItem.ITEM_CATEGORY.ITEM_SIZE; i++)
        {
            if (equipItemInfo[i] != (int)EquipItem.ITEM_INDEX.NONE)
            {
                var item = MonoSingleton<EquipItemManager>.instance.PickItem((EquipItem.ITEM_INDEX)equipItemInfo[i]);
                calculateValue += item.GetComponent<EquipItem>().ABILLITY_RANGE;
            }
        }

        return calculateValue;
    }

    public int GetUserEquipPower(EquipItem.ITEM_CATEGORY type)
    {
        if (equipItemInfo[(int)type] != (int)EquipItem.ITEM_INDEX.NONE)
        {
            var item = MonoSingleton<EquipItemManager>.instance.PickItem((EquipItem.ITEM_INDEX)equipItemInfo[(int)type]);
            return item.GetComponent<EquipItem>().ABILLITY_POWER;
        }

        return 0;
    }

    public int GetUserEquipRange(EquipItem.ITEM_CATEGORY type)
    {
        if (equipItemInfo[(int)type] != (int)EquipItem.ITEM_INDEX.NONE)
        {
            var item = MonoSingleton<EquipItemManager>.instance.PickItem((EquipItem.ITEM_INDEX)equipItemInfo[(int)type]);
            return item.GetComponent<EquipItem>().ABILLITY_RANGE;
        }

        return 0;
    }

    public float GetUserEquipMaxSpeed()
    {
        float calculateValue = 0;

        for (int i = 0; i < (int)EquipItem.ITEM_CATEGORY.ITEM_SIZE; i++)
        {
            if (equipItemInfo[i] != (int)EquipItem.ITEM_INDEX.NONE)
            {
                var item = MonoSingleton<EquipItemManager>.instance.PickItem((EquipItem.ITEM_INDEX)equipItemInfo[i]);
                calculateValue += item.GetComponent<EquipItem>().ABILLITY_SPEED;
            }
        }

        return calculateValue;
    }

    public float GetUserEquipSpeed(EquipItem.ITEM_CATEGORY type)
    {
        if (equipItemInfo[(int)type] != (int)EquipItem.ITEM_INDEX.NONE)
        {
            var item = MonoSingleton<EquipItemManager>.instance.PickItem((EquipItem.ITEM_INDEX)equipItemInfo[(int)type]);
            return item.GetComponent<EquipItem>().ABILLITY_SPEED;
        }

        return 0;
    }

    public float GetUserEquipCriticalDamageRate()
    {
        float calculateValue = 0f;



        for (int i = 0; i < (int)EquipItem.ITEM_CATEGORY.ITEM_SIZE; i++)
        {
            if (equipItemInfo[i] != (int)EquipItem.ITEM_INDEX.NONE)
            {
                var item = MonoSingleton<EquipItemManager>.instance.PickItem((EquipItem.ITEM_INDEX)equipItemInfo[i]);
                calculateValue += item.GetComponent<EquipItem>().ABILLITY_CRITCAL_DAMAGE;
            }
        }

        return calculateValue;
    }

    public float GetUserEquipCriticalDamageRate(EquipItem.ITEM_CATEGORY type)
    {
        if (equipItemInfo[(int)type] != (int)EquipItem.ITEM_INDEX.NONE)
        {
            var item = MonoSingleton<EquipItemManager>.instance.PickItem((EquipItem.ITEM_INDEX)equipItemInfo[(int)type]);
            return item.GetComponent<EquipItem>().ABILLITY_CRITCAL_DAMAGE;
        }

        return 0;
    }

    public float GetUserEquipHpRecoveryRate()
    {
        float calculateValue = 0f;

        for (int i = 0; i < (int)EquipItem.ITEM_CATEGORY.ITEM_SIZE; i++)
        {
            if (equipItemInfo[i] != (int)EquipItem.ITEM_INDEX.NONE)
            {
                var item = MonoSingleton<EquipItemManager>.instance.PickItem((EquipItem.ITEM_INDEX)equipItemInfo[i]);
                calculateValue += item.GetComponent<EquipItem>().ABILLITY_HP_RECOVERY;
            }
        }

        return calculateValue;
    }

    public float GetUserEquipHpRecoveryRate(EquipItem.ITEM_CATEGORY type)
    {
        if (equipItemInfo[(int)type] != (int)EquipItem.ITEM_INDEX.NONE)
        {
            var item = MonoSingleton<EquipItemManager>.instance.PickItem((EquipItem.ITEM_INDEX)equipItemInfo[(int)type]);
            return item.GetComponent<EquipItem>().ABILLITY_HP_RECOVERY;
        }

        return 0f;
    }

    // 게임 오버일때 
    public void GameOverSave()
    {
        ES2.Save(userExp, MakeFileTag("user_exp"));
        ES2.Save(userScore,MakeFileTag("user_score"));
        ES2.Save(userCoin,MakeFileTag("user_coin"));
    }

    // 완벽하게 세이브
    public void PerfactSave()
    {
        // Writes the values that are not saved when they change, plus coins and the tutorial flag;
        // equipment, items, stages and language are saved by their own setters.
        ES2.Save(userExp,MakeFileTag("user_exp"));
        ES2.Save(userScore,MakeFileTag("user_score"));
        ES2.Save(userCoin,MakeFileTag("user_coin"));

        ES2.Save(seVolume,MakeFileTag("se_volume"));
        ES2.Save(bgmVolume,MakeFileTag("bgm_volume"));


   		if(collectItemList!=null)
		{

			ES2.Save<int>(collectItemList,MakeFileTag("collect_item_list"));
			foreach(int p in collectItemList)
			{
				Debug.Log(string.Format("collect list {0}",p));
			}
		}

		ES2.Save(mDeathCount,MakeFileTag(mKeyDeathCount));
		ES2.Save(mClearedTutorial,MakeFileTag(mKeyClearedTutorial));
        Debug.Log("user_info save ok");
    }

    /// <summary>
    /// Saved at once and never set back to false in this class.
    /// </summary>
    public void GameCenterLoginComplete()
    {
        bGameCenterLogin = true;
        ES2.Save(bGameCenterLogin,MakeFileTag("gamecenter_login"));
    }

    /// <summary>
    /// Stage info
    //  stage1 easy1 normal1 hard 의 구성
    /// </summary>
    /// 

    public bool IsClearedStage(int iStage)
    {
        
        if(stageClearList.Contains(iStage))
        {
            return true;
        }

        return false;
    }
    

    /// <summary>
    /// Does nothing when the rank array is missing or the stage index is outside it. The stage is
    /// added to stageClearList only if its StageInfo file has a substage_count entry. The rank list
    /// is then padded with zeros up to subIndex. A list of count 1 with subIndex 3 gains three
    /// zeros before rank is written to index 3, overwriting any earlier rank.
    /// </summary>
    public void SaveStageClear(int stage,int subIndex,int rank)
    {
		if(subStageRankList==null)
		{
			return;
		}

		if(subStageRankList.Length<=stage)
		{
			return;
		}

		if(MapToolManager.Instance.FileExists(string.Format("StageInfo{0}",stage),"substage_count") && !stageClearList.Contains(stage))
		{
			stageClearList.Add(stage);
		}

		Debug.Log("### subStageRankList length="+subStageRankList.Length+ " stage="+stage+ " subIndex="+subIndex);
		if(subStageRankList[stage].Count<=subIndex)
		{
			for(int i=subStageRankList[stage].Count; i <subIndex+1;i++)
			{
				subStageRankList[stage].Add(0);
			}


		}
		subStageRankList[stage][subIndex]=rank;

		ES2.Save<int>(stageClearList,MakeFileTag("stage_clear_list"));
		ES2.Save<int>(subStageRankList[stage],MakeFileTag(string.Format("sub_stage_rank_list_{0}",stage)));
    }

	/// <summary>
	/// Each stage that IsNullStage does not exclude counts for three sub-stages.
	/// </summary>
	public int GetAllSubStagesCount()
	{
		int subCnt=0;

		for(int i=0; i<(int)FMDefines.STAGE_INDEX.MAX_COUNT;i++)
		{
			if(!IsNullStage(i))
			{
				subCnt+=3;
			}
		}

		return subCnt;

	}
    /// <summary>
    /// Creates one rank list per stage index up to MAX_COUNT, loading the saved list where one
    /// exists and an empty list otherwise.
    /// </summary>
    private void LoadStageClear()
    {
        
		if(ES2.Exists(MakeFileTag("stage_clear_list")))
		{
			stageClearList=ES2.LoadList<int>(MakeFileTag("stage_clear_list"));
		}
		else
		{
			stageClearList=new List<int>();
		}

		subStageRankList=new List<int>[(int)FMDefines.STAGE_INDEX.MAX_COUNT];
        for (int i = 0; i < (int)FMDefines.STAGE_INDEX.MAX_COUNT; i++)
        {
	
			if(ES2.Exists(MakeFileTag(string.Format("sub_stage_rank_list_{0}",i))))
			{
				subStageRankList[i]=ES2.LoadList<int>(MakeFileTag(string.Format("sub_stage_rank_list_{0}",i)));
			}
			else
			{
				subStageRankList[i]=new List<int>();
			}
        }
    }


    public bool IsStageClear(int stage_index)
    {
        return stageClearList.Contains(stage_index);
    }


    /// <summary>
    /// A list that is too short is padded with zeros in memory only, so an unknown sub-stage reads
    /// as rank 0.
    /// </summary>
    public int GetSubStageRank(int stage_index, int subIndex)
    {
		if(subStageRankList[stage_index].Count<=subIndex)
		{
			for(int i=subStageRankList[stage_index].Count; i<subIndex+1;i++)
			{
				subStageRankList[stage_index].Add(0);
			}
		}
        return subStageRankList[stage_index][subIndex];
    }


    public void SetFirstTimeEnd()
    {
        bFirstTime = false;
        ES2.Save(bFirstTime,MakeFileTag("first_time"));
    }

    public bool IsFirstTime()
    {
        return bFirstTime;
    }

	public bool IsEasyStageClear(int iStage)
	{
		// GetSubStageRank pads the list, so a stage with no ranks yet reads as not cleared.
		return GetSubStageRank(iStage, STAGE_EASY)!=0;
	}


    /// <summary>
    /// Easy 전체 스테이지가 클리어 됬는지 확인
    /// </summary>
    public bool IsEasyStageClear()
    {
        // Starts at stage 1 and pads each list to four entries so STAGE_EASY can be read; stages
        // flagged by IsNullStage are ignored. All checked stages need a nonzero easy rank for
        // true.
        for (int i = 1; i < subStageRankList.Length; i++)
        {

			if(subStageRankList[i].Count<=3)
			{
				for(int j=subStageRankList[i].Count; j <4;j++)
				{
					subStageRankList[i].Add(0);
				}
			}

			if(!IsNullStage(i) && subStageRankList[i][STAGE_EASY]==0)
			{
				return false;
			}

        }

        return true;
    }



	/// <summary>
	/// Counts stages in stageClearList whose rank at index iStageRank is nonzero; lists too short
	/// for that index count as not cleared.
	/// </summary>
	public int GetStageClearCount(int iStageRank)
	{
		int stCnt=0;
		foreach(int p in stageClearList)
		{
			if(iStageRank>=subStageRankList[p].Count)
			{
			}
			else if(subStageRankList[p][iStageRank]!=0)
			{
				stCnt++;
			}
		}
		return stCnt;
	}

	/// <summary>
	/// Counts rank entries equal to iRank from index 1 upward across cleared stages; ranks
	/// [0,3,3,1] with iRank 3 add 2.
	/// </summary>
	public int GetClearRankStage(int iRank)
	{
		int rankCnt=0;
		foreach(int p in stageClearList)
		{
			for(int i=1; i<subStageRankList[p].Count; i++)
			{
				if(subStageRankList[p][i]==iRank)
				{
					rankCnt++;
				}
			}
		}
		return rankCnt;
	}

    /// <summary>
    /// normal 전체 스테이지가 클리어 됬는지 확인
    /// </summary>
    public bool IsNormalStageClear()
    {
        // Same scan as the easy check, reading the STAGE_NORMAL slot.
        for (int i = 1; i < subStageRankList.Length; i++)
        {
			
			if(subStageRankList[i].Count<=3)
			{
				for(int j=subStageRankList[i].Count; j <4;j++)
				{
					subStageRankList[i].Add(0);
				}
			}

            if(!IsNullStage(i) && subStageRankList[i][STAGE_NORMAL]==0)
			{
				return false;
			}
			
        }

        return true;
    }

    /// <summary>
    /// hard 전체 스테이지가 클리어 됬는지 확인
    /// </summary>
    public bool IsHardStageClear()
    {
        // Same scan as the easy check, reading the STAGE_HARD slot.
        for (int i = 1; i < subStageRankList.Length; i++)
        {

			if(subStageRankList[i].Count<=3)
			{
				for(int j=subStageRankList[i].Count; j <4;j++)
				{
					subStageRankList[i].Add(0);
				}
			}
					
			if(!IsNullStage(i) && subStageRankList[i][STAGE_HARD]==0)
			{
				return false;
			}
        }

        return true;
    }

	/// <summary>
	/// Pads the stage's list up to index diffcult in memory, so an unknown slot reads as not
	/// cleared.
	/// </summary>
	public bool IsSubStageClear(int stage,int diffcult)
	{
		if(subStageRankList[stage].Count<=diffcult)
		{
			for(int i=subStageRankList[stage].Count; i <diffcult+1;i++)
			{
				subStageRankList[stage].Add(0);
			}
		}

		Debug.Log(stage);
		Debug.Log(subStageRankList[stage].Count);
		if(subStageRankList[stage][diffcult]==0)
		{
			return false;
		}

		return true;
	}


	/// <summary>
	/// Three stage indices are excluded from the all-stage checks and from GetAllSubStagesCount.
	/// </summary>
	private bool IsNullStage(int stage)
	{
		if(stage==(int)FMDefines.STAGE_INDEX.NONE_0) return true;
		if(stage==(int)FMDefines.STAGE_INDEX.NONE_2) return true;
		if(stage==(int)FMDefines.STAGE_INDEX.NONE_4) return true;
		
		return false;
	}

	// death count system
	private string mKeyDeathCount="death_count";
	/// <summary>
	/// Loaded by Load and written only by PerfactSave.
	/// </summary>
	private int mDeathCount=0;

	public int GetDeathCount()
	{
		return mDeathCount;
	}
	public void SetDeathCount(int iCount)
	{
		// Adds the argument to the count rather than replacing it.
		mDeathCount+=iCount;
	}

	/// <summary>
	/// With no save file yet, PerfactSave writes the current defaults and the rest keep their
	/// initial values. Otherwise the five core values are read directly, and every other key is
	/// read only if ES2 reports that it exists.
	/// </summary>
	private void Load()
	{
        if(!ES2.Exists(MYFILE_NAME))
        {

            PerfactSave();
            return;
        }

        userExp = ES2.Load<int>(MakeFileTag("user_exp"));
        userScore= ES2.Load<int>(MakeFileTag("user_score"));
        userCoin = ES2.Load<int>(MakeFileTag("user_coin"));
        // Reading into the backing fields bypasses the property setters, so SoundManager is not
        // updated here.
        seVolume = ES2.Load<float>(MakeFileTag("se_volume"));
        bgmVolume = ES2.Load<float>(MakeFileTag("bgm_volume"));

		if(ES2.Exists(MakeFileTag("collect_item_list")))
		{
			collectItemList=ES2.LoadList<int>(MakeFileTag("collect_item_list"));
			foreach(int p in collectItemList)
			{
				Debug.Log(string.Format("collect list {0}",p));
			}
		}
		else
		{
			collectItemList=new List<int>();
		}
		if(ES2.Exists(MakeFileTag("continue_play_day")))
		{
			continuePlayCountByDay=ES2.Load<int>(MakeFileTag("continue_play_day"));
		}
		else
		{
			continuePlayCountByDay=1;
		}


        if(ES2.Exists(MakeFileTag("equip_item_info")))
        {
            equipItemInfo = ES2.LoadList<int>(MakeFileTag("equip_item_info"));

            // A saved list shorter than the category count is padded with NONE, so every category
            // can be indexed.
            if(equipItemInfo.Count<(int)EquipItem.ITEM_CATEGORY.ITEM_SIZE)
            {
                for(int i=equipItemInfo.Count; i <(int)EquipItem.ITEM_CATEGORY.ITEM_SIZE;i++)
                {
                    equipItemInfo.Add((int)EquipItem.ITEM_INDEX.NONE);
                }
            }
        }
        else
        {
            equipItemInfo = new List<int>();
            for(int i=0; i<(int)EquipItem.ITEM_CATEGORY.ITEM_SIZE;i++)
            {
                equipItemInfo.Add((int)EquipItem.ITEM_INDEX.NONE);
            }
        }

        if(ES2.Exists(MakeFileTag("my_item_list")))
        {
            myItemList = ES2.LoadList<int>(MakeFileTag("my_item_list"));
        }
        else
        {
            myItemList = new List<int>();
        }

        // Without a saved language the field stays "english" and SetSystemLocalize is not called.
        if(ES2.Exists(MakeFileTag("language")))
        {
			language = ES2.Load<string>(MakeFileTag("language"));
			SetSystemLocalize(language);
        }

        if(ES2.Exists(MakeFileTag("gamecenter_login")))
        {
            bGameCenterLogin = ES2.Load<bool>(MakeFileTag("gamecenter_login"));
        }

		if(ES2.Exists(MakeFileTag("last_click_stage")))
		{
            latestClickStage = ES2.Load<int>(MakeFileTag("last_click_stage"));
		}

		if(ES2.Exists(MakeFileTag("first_time")))
		{
            bFirstTime = ES2.Load<bool>(MakeFileTag("first_time"));
		}

		if(ES2.Exists(MakeFileTag(mKeyDeathCount)))
		{
			mDeathCount=ES2.Load<int>(MakeFileTag(mKeyDeathCount));
		}

		if(ES2.Exists(MakeFileTag("tutorial_clear")))
		{
			mClearedTutorial=ES2.Load<bool>(MakeFileTag("tutorial_clear"));
		}
    }
	
    private void SetSystemLocalize(string iLanguage)
    {
        // Any string other than these three leaves ST_Localize unchanged.
        switch(iLanguage)
        {
            case "korean":
	            ST_Singleton<ST_Localize>.GetInstance().SetLanguage(ST_Language.KOREAN);
                break;
            case "english":
                ST_Singleton<ST_Localize>.GetInstance().SetLanguage(ST_Language.ENGLISH);
                break;
            case "japan":
                ST_Singleton<ST_Localize>.GetInstance().SetLanguage(ST_Language.JAPANESE);
                break;
        }
    }
}
