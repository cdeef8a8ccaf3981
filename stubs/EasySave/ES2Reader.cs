// Stands in for Easy Save 2's ES2Reader: the tags of one file, read at once.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ES2Reader : IDisposable {
	internal readonly Dictionary<string, string> tags = new Dictionary<string, string>();

	ES2Reader(string text) {
		foreach (string line in text.Split('\n')) {
			int tab = line.IndexOf('\t');
			if (tab >= 0) tags[ES2.Unescape(line.Substring(0, tab))] = line.Substring(tab + 1);
		}
	}

	internal static ES2Reader Open(string path) {
		return new ES2Reader(File.ReadAllText(path));
	}

	// The Resources location reads the TextAsset named by the file without its extension.
	public static ES2Reader Create(string identifier, ES2Settings settings) {
		if (settings.saveLocation != ES2Settings.SaveLocation.Resources) {
			string tag;
			return Open(ES2.PathOf(identifier, out tag));
		}
		TextAsset asset = Resources.Load(Path.ChangeExtension(identifier, null)) as TextAsset;
		if (asset == null) throw new FileNotFoundException("Easy Save: no Resources file " + identifier);
		return new ES2Reader(asset.text);
	}

	public T Read<T>(string tag) {
		return ES2.Parse<T>(Value(tag));
	}

	public bool TagExists(string tag) {
		return tags.ContainsKey(tag);
	}

	internal string Value(string tag) {
		string value;
		if (!tags.TryGetValue(tag, out value)) throw new Exception("Easy Save: tag \"" + tag + "\" was not found");
		return value;
	}

	public void Dispose() {
		tags.Clear();
	}
}
