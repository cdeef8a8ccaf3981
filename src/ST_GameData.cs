using System.Collections.Generic;

/// <summary>
/// Keyed values that survive a restart: each one is a tag of one Easy Save file under
/// Application.persistentDataPath, written when set and read when asked for. Save asks every
/// ST_ISaveLoad part to set its values.
/// </summary>
public class ST_GameData : ST_Singleton<ST_GameData> {

	private const string FILE_NAME = "stgamedata";

	// One part per name, so a part made again (e.g. after a level load) takes the old one's place.
	private Dictionary<string, ST_ISaveLoad> mSaveLoads = new Dictionary<string, ST_ISaveLoad>();

	public void AddSaveLoad(string iName, ST_ISaveLoad iSaveLoad) {
		mSaveLoads[iName] = iSaveLoad;
		iSaveLoad.Load(this);
	}

	public int GetInt(string key, int defaultValue) {
		return ES2.Exists(MakeTag(key)) ? ES2.Load<int>(MakeTag(key)) : defaultValue;
	}

	public void SetInt(string key, int value) {
		ES2.Save(value, MakeTag(key));
	}

	public string GetString(string key, string subKey, string defaultValue) {
		string tag = MakeTag(key + "." + subKey);
		return ES2.Exists(tag) ? ES2.Load<string>(tag) : defaultValue;
	}

	public void SetString(string key, string subKey, string value) {
		ES2.Save(value, MakeTag(key + "." + subKey));
	}

	// key names the part whose values changed; every part is saved.
	public void Save(string key) {
		ST_Debug.LogDebug("ST_GameData.Save " + key);
		Save();
	}

	public void Save() {
		foreach(ST_ISaveLoad iSaveLoad in mSaveLoads.Values) {
			iSaveLoad.Save(this);
		}
	}

	private string MakeTag(string key) {
		return string.Format("{0}?tag={1}", FILE_NAME, key);
	}
}
