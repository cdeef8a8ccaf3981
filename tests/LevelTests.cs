/*
 * Saves levels built with Deploy, then clears everything with Host.Reset and MapTool and reloads
 * the level. The reload must bring back values and links. Objects are found again by names kept
 * before the reset. The later tests drive StageSelectPanel's stage and substage popups in the map
 * tool, and its loading in game mode.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Levels and the map tool: saving and loading a level, the stage select panel.
/// </summary>
public class LevelTests : LevelFileTest
{
	[Fact]
	public void SavedLevelComesBackWithItsValuesAndLinks()
	{
		FireObject fire = Deploy<FireObject>(DeployBaseObject.OBJECT_TYPE.FIRE_MEDIUM, new Vector3(1, 0, 2));
		fire.hp = 333;
		fire.bApplyStatusInfo = true;
		GimmickObject gimmick = Deploy<GimmickObject>(DeployBaseObject.OBJECT_TYPE.GIMMICK, new Vector3(3, 1, 4));
		gimmick.gimmickType = GimmickObject.GIMMICK_TYPE.DROP;
		gimmick.damage = 7;
		gimmick.gimmickDistance = 9;
		gimmick.transform.eulerAngles = new Vector3(0, 90, 0);
		GimmickObject held = Deploy<GimmickObject>(DeployBaseObject.OBJECT_TYPE.GIMMICK, new Vector3(0, 3, 0));
		gimmick.childObject = held.gameObject;
		fire.LinkGimmickObject = held.gameObject;
		EventFireSpread marker = Deploy<EventFireSpread>(DeployBaseObject.OBJECT_TYPE.EVENT_FIRE_SPREAD, new Vector3(5, 0, 5));
		marker.linkObject = gimmick.gameObject;
		marker.spawnFireIndex = DeployBaseObject.OBJECT_TYPE.FIRE_LARGE;
		marker.spreadDistance = 4;
		marker.dropCollectionLifeTime = 10;
		gimmick.fireAttackPower = 30;
		EventFireTrigger trigger = Deploy<EventFireTrigger>(DeployBaseObject.OBJECT_TYPE.EVENT_FIRE_TRIGGER, new Vector3(6, 0, 6));
		trigger.gimmickObject = gimmick.gameObject.AddComponent<CheckCameraAngle>();
		// Names are kept before saving because Host.Reset destroys these objects, and links must
		// be rebuilt on load between the new ones.
		string[] names = { fire.name, gimmick.name, held.name, marker.name, trigger.name };
		DeployManager.Instance.Save(1, 1);

		Host.Reset();
		MapTool();
		DeployManager loader = DeployManager.Instance;
		loader.Load(1, 1);

		Assert.True(loader.IsLoadComplete());
		FireObject fire2 = GameObject.Find(names[0]).GetComponent<FireObject>();
		GimmickObject gimmick2 = GameObject.Find(names[1]).GetComponent<GimmickObject>();
		GameObject held2 = GameObject.Find(names[2]);
		EventFireSpread marker2 = GameObject.Find(names[3]).GetComponent<EventFireSpread>();
		EventFireTrigger trigger2 = GameObject.Find(names[4]).GetComponent<EventFireTrigger>();
		Assert.Equal(new Vector3(1, 0, 2), fire2.transform.position);
		Assert.Equal(DeployBaseObject.OBJECT_TYPE.FIRE_MEDIUM, fire2.deployType);
		Assert.Equal(333, fire2.hp);
		Assert.Equal(held2, fire2.LinkGimmickObject);
		Assert.Equal(GimmickObject.GIMMICK_TYPE.DROP, gimmick2.gimmickType);
		Assert.Equal(7f, gimmick2.damage);
		// The saved gimmickDistance comes back as the gimmick's CheckCameraAngle maxDistance.
		Assert.Equal(9f, gimmick2.GetComponent<CheckCameraAngle>().maxDistance);
		Assert.Equal(90f, gimmick2.transform.eulerAngles.y, 3);
		Assert.Equal(held2, gimmick2.childObject);
		// The held gimmick never had its type set and loads as FIXED.
		Assert.Equal(GimmickObject.GIMMICK_TYPE.FIXED, held2.GetComponent<GimmickObject>().gimmickType);
		Assert.Equal(gimmick2.gameObject, marker2.linkObject);
		Assert.Equal(DeployBaseObject.OBJECT_TYPE.FIRE_LARGE, marker2.spawnFireIndex);
		Assert.Equal(4f, marker2.spreadDistance);
		// spreadTimeMin and spreadTimeMax were never set and come back as 2 and 4.
		// dropCollectionLifeTime and fireAttackPower keep their set values of 10 and 30.
		Assert.Equal(new[] { 2f, 4f, 10f, 30f }, new[] { marker2.spreadTimeMin, marker2.spreadTimeMax, marker2.dropCollectionLifeTime, gimmick2.fireAttackPower });
		Assert.Equal(gimmick2.GetComponent<CheckCameraAngle>(), trigger2.gimmickObject);
		Assert.Equal(new Vector3(6, 0, 6), trigger2.transform.position);
	}

	[Fact]
	public void MapToolPanelListsTheStagesAndSubStagesThatHaveFiles()
	{
		// Files exist for stage 1 substages 1 and 2, and stage 5 substage 1. The panel lists only
		// these, by stage name, with the add entries last.
		SaveEmptyLevels(1, 1, 2);
		SaveEmptyLevels(5, 1);

		StageSelectPanel panel = Panel(true);
		// One frame lets the panel fill its popups.
		Host.Frame(0.1f);

		Assert.Equal(new[] { "Brick House", "Castle", "Add Stage" }, panel.stagePopup.items);
		Assert.Equal(new[] { "SubIndex 1", "SubIndex 2", "Add SubIndex" }, panel.subStagePopup.items);

		// Choosing another stage refills the substage list at once, without a frame.
		panel.stagePopup.selection = "Castle";
		Assert.Equal(new[] { "SubIndex 1", "Add SubIndex" }, panel.subStagePopup.items);
	}

	[Fact]
	public void MapToolPanelAddsStagesAndSubStages()
	{
		SaveEmptyLevels(1, 1);
		StageSelectPanel panel = Panel(true);
		Host.Frame(0.1f);

		// Choosing "Add SubIndex" and loading creates file 1_2, raises StageInfo1's substage_count
		// to 2 and hides the panel.
		panel.subStagePopup.selection = "Add SubIndex";
		panel.SendMessage("LoadStage");
		Assert.True(MapToolManager.Instance.FileExists(DeployManager.Instance.MakeFileName(1, 2)));
		Assert.Equal(2, ES2.Load<int>(MapToolManager.LoadFilePath("StageInfo1", "substage_count")));
		Assert.False(panel.gameObject.activeSelf);

		panel.gameObject.SetActive(true);
		// Choosing "Add Stage" alone writes StageInfo2 and opens the create-stage panel, with no
		// LoadStage needed.
		panel.stagePopup.selection = "Add Stage";
		Assert.True(MapToolManager.Instance.FileExists("StageInfo2", "substage_count"));
		Assert.True(panel.createStagePanel.gameObject.activeSelf);
	}

	[Fact]
	public void MapToolPanelLoadsTheChosenSubStage()
	{
		// Substage 3 is saved again with one small fire, so loading it can be told apart from the
		// empty ones.
		SaveEmptyLevels(1, 1, 2, 3);
		Deploy<FireObject>(DeployBaseObject.OBJECT_TYPE.FIRE_SMALL, Vector3.zero);
		DeployManager.Instance.Save(1, 3);
		Host.Reset();
		MapTool();
		StageSelectPanel panel = Panel(true);
		Host.Frame(0.1f);

		panel.subStagePopup.selection = "SubIndex 3";
		panel.SendMessage("LoadStage");

		// Loading substage 3 records it in SceneDataManager and brings in the fire, which
		// GetTutorialFireObject then returns.
		Assert.Equal(3, MonoSingleton<SceneDataManager>.instance.GetSubStage());
		Assert.True(DeployManager.Instance.IsLoadComplete());
		Assert.NotNull(DeployManager.Instance.GetTutorialFireObject());
	}

	[Fact]
	public void GameModePanelLoadsTheStoredStageStartsTheRoundAndHides()
	{
		// In game mode, Play loads the stored level, starts the round and takes the panel away;
		// GameObject.Find no longer finds it.
		PlayerScene scene = Play(() => Deploy<FireObject>(DeployBaseObject.OBJECT_TYPE.FIRE_SMALL, new Vector3(0, 0, 3)));

		Assert.True(scene.deploy.IsLoadComplete());
		Assert.Equal(new Vector3(0, 0, 3), scene.deploy.GetTutorialFireObject().transform.position);
		Assert.True(scene.game.IsGameStart());
		Assert.Null(GameObject.Find("StageSelectPanel"));
	}

	[Fact]
	public void MissingOptionalTagsKeepDefaultsAndMissingLinksLeaveTheSlotEmpty()
	{
		EventFireSpread marker = Deploy<EventFireSpread>(DeployBaseObject.OBJECT_TYPE.EVENT_FIRE_SPREAD, Vector3.zero);
		marker.linkObject = Deploy<GimmickObject>(DeployBaseObject.OBJECT_TYPE.GIMMICK, Vector3.one).gameObject;
		string name = marker.name;
		DeployManager.Instance.Save(1, 1);
		// Edits the saved tab-separated file: drops the GIMMICK lines and the two optional tag
		// lines, and lowers object_count from 2 to 1 so it matches the one object left.
		string file = MapToolManager.FilePath("Stage1_1");
		string[] kept = Array.FindAll(File.ReadAllLines(file), line =>
			!line.StartsWith("GIMMICK") && !line.Contains("event_spread_max_count") && !line.Contains("drop_collection_item"));
		File.WriteAllLines(file, Array.ConvertAll(kept, line => line.Replace("object_count\t2", "object_count\t1")));

		Host.Reset();
		MapTool();
		DeployManager.Instance.Load(1, 1);

		EventFireSpread loaded = GameObject.Find(name).GetComponent<EventFireSpread>();
		// The missing tags leave their defaults of 5 and NONE_COLLETION_ITEM. The link points at a
		// gimmick no longer in the file, so the slot stays null, yet the marker still gets its
		// CheckCameraAngle.
		Assert.Equal(5, loaded.maxSpreadCount);
		Assert.Equal(DropItemManager.DROP_COLLECTION_INDEX.NONE_COLLETION_ITEM, loaded.dropCollectionItem);
		Assert.Null(loaded.linkObject);
		Assert.NotNull(loaded.GetComponent<CheckCameraAngle>());
	}
}
