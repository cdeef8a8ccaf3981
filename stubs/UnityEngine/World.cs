// Stand-in for Unity's native side: the registry of live objects, pending work and message calls by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal sealed class Pending { internal Object obj; internal MonoBehaviour owner; internal string name; internal float due; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		internal static readonly List<Pending> destroys = new List<Pending>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static bool inFrame;
		internal static int frame;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// In the scene (not a prefab asset), not destroyed, and active with all its parents.
		internal static bool Live(GameObject go)
		{
			for (var t = go.transform; t != null; t = t.parentT)
				if (!t.go.active || t.go.asset) return false;
			return !go.destroyed;
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		// Calls a message by name (0 or 1 parameter); an IEnumerator result runs as a coroutine. False when there is no such method.
		internal static bool Call(MonoBehaviour mb, string name, object arg = null)
		{
			var m = Method(mb.GetType(), name);
			if (m == null) return false;
			try
			{
				if (m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null) is IEnumerator e) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException);
			}
			return true;
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (!Live(mb.go)) return;
			mb.awoken = true;
			Call(mb, "Awake");
			if (mb.enabled && !mb.destroyed) Enable(mb);
		}

		internal static void Enable(MonoBehaviour mb)
		{
			if (mb.isOn || !Live(mb.go)) return;
			mb.isOn = true;
			Call(mb, "OnEnable");
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.isOn) return;
			mb.isOn = false;
			Call(mb, "OnDisable");
		}

		internal static void Stop(MonoBehaviour mb)
		{
			StopRoutines(r => r.owner == mb);
			invokes.RemoveAll(i => i.owner == mb);
		}

		internal static void StopRoutines(Predicate<Coroutine> match)
		{
			foreach (var r in routines.FindAll(match)) r.done = true;
			routines.RemoveAll(match);
		}

		// The object and its active children became active: Awake (first time) and OnEnable.
		internal static void Activate(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed)
				{
					if (!mb.awoken) Wake(mb);
					else if (mb.enabled) Enable(mb);
				}
			foreach (var t in go.transform.children.ToArray())
				if (t.go.active) Activate(t.go);
		}

		// The object and its active children became inactive: OnDisable; their coroutines and invokes stop.
		internal static void Deactivate(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb)
				{
					Disable(mb);
					Stop(mb);
				}
			foreach (var t in go.transform.children.ToArray())
				if (t.go.active) Deactivate(t.go);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				if (Live(go)) Deactivate(go);
				Kill(go);
				go.transform.parentT?.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				// A Transform is skipped silently; Unity logs an error that a Transform can't be
				// destroyed and that the game object should be destroyed instead.
				if (c is Transform) return;
				if (c is MonoBehaviour mb)
				{
					Disable(mb);
					Stop(mb);
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (var c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					Stop(mb);
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
			foreach (var t in go.transform.children.ToArray()) Kill(t.go);
		}
	}
}
