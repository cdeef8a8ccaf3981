// Stand-in for Unity's cloning behind Object.Instantiate: copies a GameObject tree and points inner references at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Vector3? position, Quaternion rotation)
		{
			var src = original as GameObject ?? ((Component)original).go;
			var map = new Dictionary<Object, Object>();
			var root = Copy(src, map);
			root.name = src.name + "(Clone)";
			root.transform.position = position ?? src.transform.position;
			root.transform.rotation = position.HasValue ? rotation : src.transform.rotation;
			foreach (var copy in map.Values)
				if (copy is Component c && !(c is Transform)) Remap(c, map);
			if (World.Live(root)) World.Activate(root);
			return map[original];
		}

		static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { layer = src.layer, tag = src.tag, active = src.active };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				// MemberwiseClone copies every field, including private and non-serialized ones;
				// Unity copies only serialized fields and leaves the rest at their initial values.
				var k = (Component)c.CloneFields();
				k.go = go;
				if (k is MonoBehaviour mb) mb.awoken = mb.started = mb.isOn = false;
				go.components.Add(k);
				map[c] = k;
			}
			foreach (var child in src.transform.children)
			{
				var t = Copy(child.go, map).transform;
				t.parentT = go.transform;
				go.transform.children.Add(t);
			}
			return go;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(c, Remapped(f.GetValue(c), map));
		}

		static object Remapped(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : v;
			if (v is Array a && a.Rank == 1)
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remapped(copy.GetValue(i), map), i);
				return copy;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(v.GetType(), v);
				for (int i = 0; i < copy.Count; i++) copy[i] = Remapped(copy[i], map);
				return copy;
			}
			// References held inside other nested objects still point at the original here; Unity
			// also remaps references inside serializable classes.
			return v;
		}
	}
}
