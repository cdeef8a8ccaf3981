// Stand-in for Unity's prefab serialisation: reads the plain .prefab text (one component a line, field=value pairs).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	internal static class PrefabFile
	{
		static readonly Regex pair = new Regex("(\\w+)=(\"(?:[^\"\\\\]|\\\\.)*\"|\\S+)");

		internal static GameObject Read(string file)
		{
			var go = new GameObject(Path.GetFileNameWithoutExtension(file)) { asset = true };
			foreach (var line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l != "" && !l.StartsWith("#")))
			{
				var word = line.Split(' ')[0];
				object target = go;
				if (word != "GameObject")
				{
					var type = FindType(word);
					if (type == null)
					{
						Debug.LogError(file + ": unknown component type " + word);
						continue;
					}
					// Not in Unity: a later line for a type already on the object sets fields on
					// that component instead of adding another, and an unknown type name is logged
					// and skipped.
					target = go.components.FirstOrDefault(c => c.GetType() == type) ?? go.AddComponent(type);
				}
				foreach (Match m in pair.Matches(line)) Set(target, m.Groups[1].Value, m.Groups[2].Value, file);
			}
			return go;
		}

		static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name))
				.FirstOrDefault(t => t != null && typeof(Component).IsAssignableFrom(t));
		}

		static void Set(object target, string key, string text, string file)
		{
			if (text.StartsWith("\"")) text = Regex.Unescape(text.Substring(1, text.Length - 2));
			if (target is GameObject g && key == "active")
			{
				g.active = bool.Parse(text);
				return;
			}
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(key, flags);
				var p = t.GetProperty(key, flags);
				if (f == null && p == null) continue;
				var type = f?.FieldType ?? p.PropertyType;
				var value = type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
				if (f != null) f.SetValue(target, value);
				else p.SetValue(target, value);
				return;
			}
			Debug.LogError(file + ": " + target.GetType().Name + " has no member " + key);
		}
	}
}
