// Stand-in for the Unity player loop: what the host (example, tests) calls to reset the world, run frames and make prefabs.
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		// Destroys every object (kept and prefab ones too, without messages) and sets time, level and screen back.
		public static void Reset()
		{
			foreach (var go in World.objects)
			{
				go.destroyed = true;
				foreach (var c in go.components) c.destroyed = true;
			}
			World.objects.Clear();
			World.routines.Clear();
			World.invokes.Clear();
			World.destroys.Clear();
			World.assets.Clear();
			Gizmos.lines.Clear();
			World.inFrame = false;
			Time.timeScale = 1f;
			Time.time = Time.deltaTime = 0f;
			Application.loadedLevelName = "";
			Screen.width = 1024;
			Screen.height = 768;
		}

		// One frame: Start for new behaviours, Update, coroutines, due invokes, LateUpdate, then due Destroys.
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			World.frame++;
			World.inFrame = true;
			var behaviours = World.objects.Where(World.Live).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (var mb in behaviours.Where(Runs).Where(mb => !mb.started))
			{
				mb.started = true;
				World.Call(mb, "Start");
			}
			foreach (var mb in behaviours.Where(mb => mb.started && Runs(mb))) World.Call(mb, "Update");
			foreach (var r in World.routines.ToList())
				if (!r.done && World.Live(r.owner.go) && r.Due) r.Step();
			foreach (var i in World.invokes.Where(i => i.due <= Time.time).ToList())
				if (World.invokes.Remove(i) && !World.Call(i.owner, i.name))
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
			foreach (var mb in behaviours.Where(mb => mb.started && Runs(mb))) World.Call(mb, "LateUpdate");
			for (var due = World.destroys.Where(d => d.due <= Time.time).ToList(); due.Count > 0; due = World.destroys.Where(d => d.due <= Time.time).ToList())
				foreach (var d in due)
				{
					World.destroys.Remove(d);
					World.DestroyNow(d.obj);
				}
			World.inFrame = false;
		}

		// Turns go (with its children) into a prefab asset: out of the scene, no messages; Instantiate gives live copies.
		public static GameObject MakePrefab(GameObject go)
		{
			go.asset = true;
			return go;
		}

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && World.Live(mb.go); }
	}
}
