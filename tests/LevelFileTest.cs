using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of the tests that make levels with the map tool: map files go to a temporary data folder
/// whose Resources holds a copy of the game's tables and equipment; the game's data folder is restored after.
/// </summary>
public abstract class LevelFileTest : GameTest
{
	readonly string oldDataPath = Application.dataPath;

	protected LevelFileTest()
	{
		string data = Path.Combine(persistentPath, "data");
		foreach (string folder in new[] { "CSV", "EquipItem" })
		{
			Directory.CreateDirectory(Path.Combine(data, "Resources", folder));
			foreach (string file in Directory.GetFiles(Path.Combine(oldDataPath, "Resources", folder)))
				File.Copy(file, Path.Combine(data, "Resources", folder, Path.GetFileName(file)));
		}
		Application.dataPath = data;
		MapTool();
	}

	public override void Dispose()
	{
		Application.dataPath = oldDataPath;
		base.Dispose();
	}

	// A map tool scene: a DeployManager with the prefabs.
	protected static void MapTool()
	{
		new GameObject("DeployManager").AddComponent<DeployManager>().prefabList = PlayerScene.DeployPrefabs();
	}

	protected static T Deploy<T>(DeployBaseObject.OBJECT_TYPE type, Vector3 pos) where T : Component
	{
		return DeployManager.Instance.DeployObject(type, pos).GetComponent<T>();
	}

	protected static StageSelectPanel Panel(bool mapToolMode)
	{
		GameObject go = new GameObject("StageSelectPanel");
		go.SetActive(false);
		StageSelectPanel panel = go.AddComponent<StageSelectPanel>();
		panel.bMapToolMode = mapToolMode;
		panel.stagePopup = new GameObject("StagePopup").AddComponent<UIPopupList>();
		panel.stagePopup.eventReceiver = go;
		panel.subStagePopup = new GameObject("SubStagePopup").AddComponent<UIPopupList>();
		panel.subStagePopup.eventReceiver = go;
		panel.subStagePopup.functionName = "OnSubIndexSelectionChange";
		panel.createStagePanel = new GameObject("CreateStagePanel").AddComponent<CreateStagePanel>();
		panel.createStagePanel.gameObject.SetActive(false);
		go.SetActive(true);
		return panel;
	}

	protected static void SaveEmptyLevels(int stage, params int[] subStages)
	{
		foreach (int sub in subStages)
			DeployManager.Instance.CreateSubStage(stage, sub);
	}

	/// <summary>
	/// Saves what build deploys as stage 1, sub-stage 1 with the map tool, then plays it in a new
	/// gameplay scene: the stage select panel loads it and starts the round. The camera, behind
	/// the player at the origin, looks along +z.
	/// </summary>
	protected static PlayerScene Play(Action build)
	{
		SaveEmptyLevels(1, 0, 1);
		build();
		DeployManager.Instance.Save(1, 1);

		Host.Reset();
		PlayerScene scene = new PlayerScene("gameplay").FireSide();
		MonoSingleton<SceneDataManager>.instance.SetStage(1, 1);
		scene.Wake();
		Panel(false);
		PlayerScene.Frames(1);
		return scene;
	}
}
