// Stands in for Easy Save 2: "file?tag=name" values in plain text files, one "tag<TAB>value" line per tag.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class ES2 {
	public static void Save<T>(T param, string identifier) {
		Write(identifier, Format(param));
	}

	// A list is its values joined with commas.
	public static void Save<T>(List<T> param, string identifier) {
		Write(identifier, string.Join(",", param.ConvertAll(v => Format(v))));
	}

	public static T Load<T>(string identifier) {
		string tag;
		return ES2Reader.Open(PathOf(identifier, out tag)).Read<T>(tag);
	}

	public static List<T> LoadList<T>(string identifier) {
		string tag;
		string value = ES2Reader.Open(PathOf(identifier, out tag)).Value(tag);
		List<T> list = new List<T>();
		if (value.Length > 0) {
			foreach (string item in value.Split(',')) list.Add(Parse<T>(item));
		}
		return list;
	}

	// A bare file name asks for the file, "file?tag=name" for the tag in it.
	public static bool Exists(string identifier) {
		string tag;
		string path = PathOf(identifier, out tag);
		return File.Exists(path) && (tag == null || ES2Reader.Open(path).TagExists(tag));
	}

	// A relative file is under Application.persistentDataPath; an absolute one is used as is.
	internal static string PathOf(string identifier, out string tag) {
		int q = identifier.IndexOf("?tag=");
		tag = q < 0 ? null : identifier.Substring(q + 5);
		return Path.Combine(Application.persistentDataPath, q < 0 ? identifier : identifier.Substring(0, q));
	}

	static void Write(string identifier, string value) {
		string tag;
		string path = PathOf(identifier, out tag);
		Dictionary<string, string> tags = File.Exists(path) ? ES2Reader.Open(path).tags : new Dictionary<string, string>();
		tags[tag] = value;
		StringBuilder text = new StringBuilder();
		foreach (KeyValuePair<string, string> pair in tags) text.Append(Escape(pair.Key)).Append('\t').Append(pair.Value).Append('\n');
		File.WriteAllText(path, text.ToString());
	}

	static string Format(object value) {
		return Escape(Convert.ToString(value, CultureInfo.InvariantCulture));
	}

	internal static T Parse<T>(string text) {
		return (T)Convert.ChangeType(Unescape(text), typeof(T), CultureInfo.InvariantCulture);
	}

	// Backslash, tab, newline, carriage return and comma are written as \\ \t \n \r \c.
	internal static string Escape(string text) {
		return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r").Replace(",", "\\c");
	}

	internal static string Unescape(string text) {
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < text.Length; i++) {
			char c = text[i];
			if (c == '\\') {
				c = text[++i];
				c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c == 'c' ? ',' : c;
			}
			result.Append(c);
		}
		return result.ToString();
	}
}
