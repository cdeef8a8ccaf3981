// Stands in for NGUI's Localization: strings of the current language, read from Resources "<language>" ("key = value" lines).
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour {
	static Localization mInst;
	Dictionary<string, string> mDictionary;
	string mLanguage;

	public static Localization instance {
		get {
			if (mInst == null) {
				mInst = FindObjectOfType(typeof(Localization)) as Localization;
				if (mInst == null) {
					GameObject go = new GameObject("Localization");
					DontDestroyOnLoad(go);
					mInst = go.AddComponent<Localization>();
				}
			}
			return mInst;
		}
	}

	// A language without a file keeps the current strings.
	public string currentLanguage {
		get { return mLanguage; }
		set {
			TextAsset asset = Resources.Load(value) as TextAsset;
			if (asset == null) {
				Debug.LogWarning("Localization: no strings for language " + value);
				return;
			}
			mLanguage = value;
			mDictionary = new Dictionary<string, string>();
			foreach (string line in asset.text.Split('\n')) {
				int eq = line.IndexOf('=');
				if (eq > 0) mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
		}
	}

	public string Get(string key) {
		if (mDictionary == null) currentLanguage = "english";
		string value;
		return mDictionary != null && mDictionary.TryGetValue(key, out value) ? value : key;
	}
}
