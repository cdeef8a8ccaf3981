using UnityEngine;

/// <summary>
/// The map tool's mode and where the level files live: the game's Resources folder, where the
/// map tool writes them in the editor and from where the game reads them.
/// </summary>
public class MapToolManager : MonoBehaviour {

	private static MapToolManager _instance;

	public bool bMapToolMode = false;

	public static MapToolManager Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = FindObjectOfType(typeof(MapToolManager)) as MapToolManager;

				if( _instance == null )
				{
					_instance = new GameObject("MapToolManager").AddComponent<MapToolManager>();
				}
			}

			return _instance;
		}
	}

	public static string FilePath(string fileName)
	{
		return string.Format("{0}/Resources/{1}.bytes", Application.dataPath, fileName);
	}

	public static string SaveFilePath(string fileName, string tag)
	{
		return string.Format("{0}?tag={1}", FilePath(fileName), tag);
	}

	public static string LoadFilePath(string fileName, string tag)
	{
		return SaveFilePath(fileName, tag);
	}

	public bool FileExists(string fileName)
	{
		return ES2.Exists(FilePath(fileName));
	}

	public bool FileExists(string fileName, string tag)
	{
		return ES2.Exists(SaveFilePath(fileName, tag));
	}
}
