using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Deploys a level's objects from its file, keeps them, and saves them for the map tool.
/// The file holds "object_count" and, per index i, "object_{i}_type" and "object_{i}_name";
/// each object writes its own values under tags made from its name.
/// </summary>
public class DeployManager : MonoBehaviour {

	private static DeployManager _instance;

	// Indexed by DeployBaseObject.OBJECT_TYPE.
	public GameObject[] prefabList;

	private List<GameObject> deployList = new List<GameObject>();
	private List<GameObject> missionObjectList = new List<GameObject>();
	private bool bLoadComplete = false;
	private int deployCount = 0;

	public static DeployManager Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = FindObjectOfType(typeof(DeployManager)) as DeployManager;

				if( _instance == null )
				{
					_instance = new GameObject("DeployManager").AddComponent<DeployManager>();
				}
			}

			return _instance;
		}
	}

	public string MakeFileName(int stage, int subStage)
	{
		return string.Format("Stage{0}_{1}", stage, subStage);
	}

	public void Load(int stage, int subStage)
	{
		bLoadComplete = false;
		string fileName = MakeFileName(stage, subStage);

		// EventFireSpread reads the level from the persistent data path, the others from Resources.
		TextAsset level = Resources.Load(fileName) as TextAsset;
		File.WriteAllBytes(string.Format("{0}/{1}.bytes", Application.persistentDataPath, fileName), level.bytes);

		List<DeployBaseObject> objectList = new List<DeployBaseObject>();
		int count = ES2.Load<int>(MapToolManager.LoadFilePath(fileName, "object_count"));
		for( int i = 0 ; i < count ; i++ )
		{
			DeployBaseObject.OBJECT_TYPE type = (DeployBaseObject.OBJECT_TYPE)ES2.Load<int>(MapToolManager.LoadFilePath(fileName, string.Format("object_{0}_type", i)));
			GameObject go = DeployObject(type, Vector3.zero);
			go.name = ES2.Load<string>(MapToolManager.LoadFilePath(fileName, string.Format("object_{0}_name", i)));
			objectList.Add(go.GetComponent<DeployBaseObject>());
		}

		// Links are found by name, so every object exists and is named before any links.
		foreach( DeployBaseObject ob in objectList )
		{
			ob.Load(fileName);
		}
		foreach( DeployBaseObject ob in objectList )
		{
			ob.ObjectLinkSetting(fileName);
		}

		// Gimmicks go before fires: a gimmick keeps one of its linked fires and deletes the others,
		// which must not be set yet (a set fire takes its gimmick with it when destroyed).
		foreach( DeployBaseObject ob in objectList.OrderByDescending(o => o.deployType) )
		{
			if( deployList.Contains(ob.gameObject) )
			{
				ob.LastSetting();
			}
		}
		bLoadComplete = true;
	}

	public bool IsLoadComplete()
	{
		return bLoadComplete;
	}

	/// <summary>
	/// The map tool's save of the level: every object's own values, then the object list.
	/// </summary>
	public void Save(int stage, int subStage)
	{
		string fileName = MakeFileName(stage, subStage);
		// Written anew, so tags of removed objects or links do not linger.
		File.Delete(MapToolManager.FilePath(fileName));

		for( int i = 0 ; i < deployList.Count ; i++ )
		{
			DeployBaseObject ob = deployList[i].GetComponent<DeployBaseObject>();
			ob.Save(fileName);
			ES2.Save((int)ob.deployType, MapToolManager.SaveFilePath(fileName, string.Format("object_{0}_type", i)));
			ES2.Save(ob.gameObject.name, MapToolManager.SaveFilePath(fileName, string.Format("object_{0}_name", i)));
		}
		ES2.Save(deployList.Count, MapToolManager.SaveFilePath(fileName, "object_count"));
	}

	/// <summary>
	/// A new, empty sub-stage for the map tool; the stage's info file counts it.
	/// </summary>
	public void CreateSubStage(int stage, int subStage)
	{
		foreach( GameObject go in deployList )
		{
			Destroy(go);
		}
		deployList.Clear();
		missionObjectList.Clear();

		Save(stage, subStage);
		ES2.Save(subStage, MapToolManager.SaveFilePath(string.Format("StageInfo{0}", stage), "substage_count"));
		MonoSingleton<SceneDataManager>.instance.SetStage(stage, subStage);
		bLoadComplete = true;
	}

	/// <summary>
	/// A clone of the prefab for that type at pos, with a name no other object has; null when the
	/// scene gives no prefab for the type.
	/// </summary>
	public GameObject DeployObject(DeployBaseObject.OBJECT_TYPE type, Vector3 pos)
	{
		if( prefabList == null || (int)type >= prefabList.Length || prefabList[(int)type] == null )
		{
			return null;
		}

		GameObject go = Instantiate(prefabList[(int)type], pos, prefabList[(int)type].transform.rotation) as GameObject;
		string name;
		do
		{
			name = string.Format("{0}_{1}", type, deployCount++);
		} while( GameObject.Find(name) != null );
		go.name = name;
		go.GetComponent<DeployBaseObject>().deployType = type;
		deployList.Add(go);
		return go;
	}

	public void DeleteObject(GameObject obj)
	{
		deployList.Remove(obj);
		// The level's last mission fire going out clears the round.
		if( missionObjectList.Remove(obj) && missionObjectList.Count == 0 )
		{
			GameManager.Instance.SendMessage("OnMissionClear");
		}
		Destroy(obj);
	}

	public void AddMissionObject(GameObject obj)
	{
		missionObjectList.Add(obj);
	}

	/// <summary>
	/// The first fire of the level still burning: the tutorial's small fire, then its big one.
	/// </summary>
	public GameObject GetTutorialFireObject()
	{
		foreach( GameObject go in deployList )
		{
			if( go != null && go.GetComponent<FireObject>() != null )
			{
				return go;
			}
		}
		return null;
	}
}
