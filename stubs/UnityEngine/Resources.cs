// Stand-in for Unity's Resources: loads Application.dataPath/Resources/<path> as a TextAsset, Texture or prefab.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] extensions = { ".txt", ".csv", ".bytes", ".xml", ".png", ".jpg", ".prefab" };

		public static Object Load(string path)
		{
			if (World.assets.TryGetValue(path, out var asset) && asset) return asset;
			var file = extensions.Select(e => Path.Combine(Application.dataPath, "Resources", path + e)).FirstOrDefault(File.Exists);
			if (file == null) return null;
			var ext = Path.GetExtension(file);
			if (ext == ".prefab") return World.assets[path] = PrefabFile.Read(file);
			asset = ext == ".png" || ext == ".jpg" ? new Texture() : (Object)new TextAsset(File.ReadAllBytes(file));
			asset.name = Path.GetFileNameWithoutExtension(file);
			// Text is read anew on each load, so a file the map tool saved loads as saved.
			return asset is TextAsset ? asset : World.assets[path] = asset;
		}

		public static Object Load(string path, Type systemTypeInstance) { var o = Load(path); return systemTypeInstance.IsInstanceOfType(o) ? o : null; }
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		public static void UnloadUnusedAssets() { }
	}
}
