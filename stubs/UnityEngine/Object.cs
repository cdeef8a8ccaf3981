// Stand-in for Unity's Object: names, the Unity null rule, Instantiate, Destroy and the Find helpers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public string name
		{
			get { return this is Component c && c.go != null ? c.go.name : objectName; }
			set { if (this is Component c && c.go != null) c.go.name = value; else objectName = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal Object CloneFields() { return (Object)MemberwiseClone(); }

		public static bool operator ==(Object x, Object y)
		{
			if ((object)x == null) return (object)y == null || y.destroyed;
			if ((object)y == null) return x.destroyed;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return exists != null; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, position, rotation); }

		public static void Destroy(Object obj, float t = 0f)
		{
			// Outside a frame, a zero-delay Destroy acts at once; Unity always defers Destroy
			// until after the current Update loop.
			if (t <= 0f && !World.inFrame) World.DestroyNow(obj);
			else World.destroys.Add(new World.Pending { obj = obj, due = Time.time + t });
		}

		public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			// For a child, this marks its root instead; Unity accepts only root objects here and
			// logs a warning for others.
			var t = (target as GameObject ?? ((Component)target).go).transform;
			while (t.parentT != null) t = t.parentT;
			t.go.kept = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			return World.objects.Where(World.Live).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
		}
	}
}
