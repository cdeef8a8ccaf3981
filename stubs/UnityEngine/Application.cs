// Stand-in for Unity's Application: paths the host sets, and level loading.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "UnityPersistentData");
		public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');

		// Destroys the scene's root objects not kept by DontDestroyOnLoad (prefab assets stay) and names the new level.
		public static void LoadLevel(string name)
		{
			foreach (var go in World.objects.Where(g => g.transform.parentT == null && !g.kept && !g.asset).ToList()) World.DestroyNow(go);
			loadedLevelName = name;
		}
	}
}
