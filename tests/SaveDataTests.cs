/*
 * Checks that user progress saved through ES2 survives a restart and that the UserInfoManager
 * rules built on it hold. These cover items and equipment slots, collection items per stage, stage
 * clears and ranks per difficulty, play counts, the coin cap, level-up, unlocks and the daily
 * bonus. Restart resets the host and fetches the singleton again, so every value asserted after it
 * comes from the save file rather than from memory. Some tests write ES2 keys directly, built with
 * MakeFileTag, to set up saved states such as a short equipment list or a last-play time in the
 * past or future.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SaveDataTests : GameTest
{
	static UserInfoManager User { get { return MonoSingleton<UserInfoManager>.instance; } }

	// The game started again on the same saved data.
	static UserInfoManager Restart()
	{
		Host.Reset();
		// The singleton is fetched after the reset, so this is the instance built from the saved
		// data.
		return User;
	}

	[Fact]
	public void FirstRunWritesTheDefaultsAndARestartReadsTheProgressBack()
	{
		UserInfoManager user = User;
		// Merely reaching the singleton creates the save file with default keys, such as a BGM
		// volume of 1.
		Assert.True(ES2.Exists("cofdata.user8"));
		Assert.Equal(1f, ES2.Load<float>(user.MakeFileTag("bgm_volume")));
		Assert.True(user.IsFirstTime());

		user.AddUserCoin(500);
		user.AddUserExp(120);
		user.AddUserScore(300);
		user.BGM_VOLUME = 0.5f;
		user.SE_VOLUME = 0.25f;
		user.SetDeathCount(2);
		user.SetClearedTutorial(true);
		user.PerfactSave();
		user.SetFirstTimeEnd();
		user.SetLanguage("japan");

		user = Restart();
		Assert.Equal(500, user.GetUserCoin());
		Assert.Equal(120, user.GetUserExp());
		// 120 exp gives level 2; the level-up test below shows that 100 exp is where the level
		// rises.
		Assert.Equal(2, MonoSingleton<ExpLevelManager>.instance.GetLevel());
		Assert.Equal(300, user.GetUserScore());
		Assert.Equal(0.5f, user.BGM_VOLUME);
		Assert.Equal(0.25f, user.SE_VOLUME);
		Assert.Equal(2, user.GetDeathCount());
		Assert.True(user.IsClearedTutorial());
		Assert.False(user.IsFirstTime());
		Assert.Equal("japan", user.GetCurrentLanguage());
	}

	[Fact]
	public void EquipmentAndInventoryAreKeptAndEmptySlotsAddNothing()
	{
		UserInfoManager user = User;
		user.AddItemInventory(EquipItem.ITEM_INDEX.FIRE_HELMET);
		user.AddItemInventory(EquipItem.ITEM_INDEX.FIRE_GLOVES);
		user.AddEquipItem(EquipItem.ITEM_CATEGORY.HELMET, EquipItem.ITEM_INDEX.FIRE_HELMET);
		user.AddEquipItem(EquipItem.ITEM_CATEGORY.GLOVES, EquipItem.ITEM_INDEX.FIRE_GLOVES);

		user = Restart();
		Assert.Equal(2, user.GetMyItemCount());
		Assert.True(user.IsMyItem(EquipItem.ITEM_INDEX.FIRE_GLOVES));
		Assert.Equal(EquipItem.ITEM_INDEX.FIRE_HELMET, user.GetEquipItem(EquipItem.ITEM_CATEGORY.HELMET));
		Assert.False(user.IsEquipItem(EquipItem.ITEM_INDEX.FIRE_SUIT));
		// The helmet and gloves together give these stats, and the empty suit slot adds no hp.
		Assert.Equal(20, user.GetUserEquipMaxHP());
		Assert.Equal(5, user.GetUserEquipMaxPower());
		Assert.Equal(100, user.GetUserEquipMaxRange());
		Assert.Equal(0f, user.GetUserEquipMaxSpeed());
		Assert.Equal(0.2f, user.GetUserEquipCriticalDamageRate());
		Assert.Equal(0.5f, user.GetUserEquipHpRecoveryRate());
		Assert.Equal(0, user.GetUserEquipHP(EquipItem.ITEM_CATEGORY.SUIT));

		// A full list is saved back at its size; a shorter one gets empty slots.
		string tag = user.MakeFileTag("equip_item_info");
		// Setting a slot to NONE rewrites the list, which is saved with one entry per category.
		user.AddEquipItem(EquipItem.ITEM_CATEGORY.SUIT, EquipItem.ITEM_INDEX.NONE);
		Assert.Equal((int)EquipItem.ITEM_CATEGORY.ITEM_SIZE, ES2.LoadList<int>(tag).Count);
		// A saved list with a single entry loads with the other categories filled in as NONE.
		ES2.Save<int>(new List<int> { (int)EquipItem.ITEM_INDEX.FIRE_HELMET }, tag);
		user = Restart();
		Assert.Equal(EquipItem.ITEM_INDEX.NONE, user.GetEquipItem(EquipItem.ITEM_CATEGORY.BOOTS));
	}

	[Fact]
	public void CollectionItemsAndAStagesRemainingOnesAreKept()
	{
		User.GetCollectItem((int)DropItemManager.DROP_COLLECTION_INDEX.TEDDY_BEAR);
		User.PerfactSave();

		UserInfoManager user = Restart();
		// One item is collected; the two left for DAMAGED_HOUSE come back in this order, and
		// collecting them completes the stage.
		Assert.Equal(1, user.GetCollectItems());
		List<int> remain = new List<int> { (int)DropItemManager.DROP_COLLECTION_INDEX.FAMILY_PHOTO, (int)DropItemManager.DROP_COLLECTION_INDEX.POCKET_WATCH };
		Assert.Equal(remain, user.GetRemainCollectItemByStage(FMDefines.STAGE_INDEX.DAMAGED_HOUSE));
		Assert.False(user.IsCollectCompleteByStage(FMDefines.STAGE_INDEX.DAMAGED_HOUSE));
		foreach (int index in remain) user.GetCollectItem(index);
		Assert.True(user.IsCollectCompleteByStage(FMDefines.STAGE_INDEX.DAMAGED_HOUSE));
	}

	[Fact]
	public void StageClearsAndRanksAreKeptPerDifficulty()
	{
		// Clearing stage 1 on normal with rank 2 marks only that difficulty; the normal clear
		// count and the rank-2 count each become 1.
		User.SaveStageClear(1, UserInfoManager.STAGE_NORMAL, 2);

		UserInfoManager user = Restart();
		Assert.True(user.IsStageClear(1));
		Assert.Equal(2, user.GetSubStageRank(1, UserInfoManager.STAGE_NORMAL));
		Assert.False(user.IsSubStageClear(1, UserInfoManager.STAGE_EASY));
		Assert.False(user.IsSubStageClear(1, UserInfoManager.STAGE_HARD));
		Assert.Equal(1, user.GetStageClearCount(UserInfoManager.STAGE_NORMAL));
		Assert.Equal(1, user.GetClearRankStage(2));
		Assert.False(user.IsEasyStageClear(2));
	}

	[Fact]
	public void PlayCountsAreKeptPerSubStage()
	{
		// Play counts follow the sub-stage set on SceneDataManager, so the stage must be set again
		// after the restart before reading.
		MonoSingleton<SceneDataManager>.instance.SetStage(1, 2);
		User.AddPlayCount();
		User.AddPlayCount();

		UserInfoManager user = Restart();
		MonoSingleton<SceneDataManager>.instance.SetStage(1, 2);
		Assert.Equal(2, user.GetPlayCount());
		MonoSingleton<SceneDataManager>.instance.SetStage(1, 1);
		Assert.Equal(0, user.GetPlayCount());
	}

	[Fact]
	public void SceneDataKeepsTheChosenStageAcrossLevelLoads()
	{
		SceneDataManager scene = MonoSingleton<SceneDataManager>.instance;
		scene.SetStage(5, 3);
		// Loading a level keeps the same SceneDataManager instance and the stage chosen on it.
		Application.LoadLevel("gameplay");

		Assert.Same(scene, MonoSingleton<SceneDataManager>.instance);
		Assert.Equal(5, scene.GetStage());
		Assert.Equal(3, scene.GetSubStage());
	}

	[Fact]
	public void CoinsAreCappedOnlyWhenAdded()
	{
		UserInfoManager user = User;
		// 9999990 + 100 is capped at 9999999; spending 9 then goes below the cap and is saved as
		// 9999990.
		user.AddUserCoin(9999990);
		user.AddUserCoin(100);
		Assert.Equal(9999999, user.GetUserCoin());
		user.DecreaseCoin(9);
		Assert.Equal(9999990, Restart().GetUserCoin());
	}

	[Fact]
	public void LevelUpIsShownOnlyWhenTheLevelRises()
	{
		// A bare SoundManager with a distinct clip for every effect, so the level-up sound can be
		// identified by its clip.
		SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
		sound.effectSource = sound.gameObject.AddComponent<AudioSource>();
		sound.effectClipList = new AudioClip[Enum.GetValues(typeof(SoundManager.SE_SOUND_TYPE)).Length];
		for (int i = 0; i < sound.effectClipList.Length; i++) sound.effectClipList[i] = new AudioClip();

		// 99 exp plays nothing; the 100th point raises the level and plays SE_LEVELUP.
		User.AddUserExp(99);
		Assert.Null(sound.effectSource.lastPlayed);
		User.AddUserExp(1);
		Assert.Same(sound.effectClipList[(int)SoundManager.SE_SOUND_TYPE.SE_LEVELUP], sound.effectSource.lastPlayed);
	}

	[Fact]
	public void AllClearChecksSkipTheEmptyStageSlots()
	{
		UserInfoManager user = User;
		// Easy clears on stages 1 to 11, leaving out 2 and 4, are not enough; adding 12 completes
		// easy, so those two slots are skipped and ten stages over three difficulties make the 30
		// sub-stages.
		Assert.Equal(30, user.GetAllSubStagesCount());
		for (int stage = 1; stage < 12; stage++)
			if (stage != 2 && stage != 4) user.SaveStageClear(stage, UserInfoManager.STAGE_EASY, 1);
		Assert.False(user.IsEasyStageClear());

		user.SaveStageClear(12, UserInfoManager.STAGE_EASY, 1);
		Assert.True(user.IsEasyStageClear());
		Assert.False(user.IsNormalStageClear());
		Assert.False(user.IsHardStageClear());
	}

	[Fact]
	public void TheNextStageUnlocksOnlyBeforeTheStageIsCleared()
	{
		UserInfoManager user = User;
		// Before DAMAGED_HOUSE is cleared the call unlocks stage 2; once it is cleared, the same
		// call unlocks nothing and gives 0.
		user.DoUnlockStage((int)FMDefines.STAGE_INDEX.DAMAGED_HOUSE);
		Assert.Equal(2, user.GetUnlockStage());

		user.ResetUnlockStage();
		user.SaveStageClear((int)FMDefines.STAGE_INDEX.DAMAGED_HOUSE, UserInfoManager.STAGE_EASY, 1);
		user.DoUnlockStage((int)FMDefines.STAGE_INDEX.DAMAGED_HOUSE);
		Assert.Equal(0, user.GetUnlockStage());
	}

	[Fact]
	public void DailyBonusOnTheSameDayTheNextDayAndAClockSetBack()
	{
		UserInfoManager user = User;
		string lastPlay = user.MakeFileTag("lastest_play_time");
		// The first check of a day grants the bonus and the second does not.
		Assert.True(user.IsDailyBonus());
		Assert.False(user.IsDailyBonus());

		// A last play one day back grants it again and makes the streak 2 days.
		ES2.Save(DateTime.UtcNow.AddDays(-1).Ticks, lastPlay);
		Assert.True(user.IsDailyBonus());
		Assert.Equal(2, user.GetContinueDay());

		// A last play in the future grants no bonus and leaves the stored time as it was, and the
		// streak stays 2 after a restart.
		long future = DateTime.UtcNow.AddDays(1).Ticks;
		ES2.Save(future, lastPlay);
		Assert.False(user.IsDailyBonus());
		Assert.Equal(future, ES2.Load<long>(lastPlay));
		Assert.Equal(2, Restart().GetContinueDay());
	}
}
