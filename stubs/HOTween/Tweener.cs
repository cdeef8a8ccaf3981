// Stands in for HOTween's Tweener: moves the target's named Vector3 or float properties/fields to their end values.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween {
	public class Tweener {
		readonly object target;
		readonly float duration;
		readonly EaseType ease;
		readonly List<string> names = new List<string>();
		readonly List<object> starts = new List<object>();
		readonly List<object> ends = new List<object>();
		float elapsed;

		internal Tweener(object target, float duration, TweenParms parms) {
			this.target = target;
			this.duration = duration;
			ease = parms.ease;
			foreach (KeyValuePair<string, object> prop in parms.props) {
				names.Add(prop.Key);
				starts.Add(Access(prop.Key, null));
				ends.Add(prop.Value);
			}
		}

		// Advances by deltaTime; false once finished or the target was destroyed.
		internal bool Step(float deltaTime) {
			if (target is UnityEngine.Object && (UnityEngine.Object)target == null) return false;
			elapsed += deltaTime;
			float t = Mathf.Clamp01(elapsed / duration);
			if (ease == EaseType.EaseOutExpo && t < 1f) t = 1f - Mathf.Pow(2f, -10f * t);
			for (int i = 0; i < names.Count; i++) {
				object value = starts[i] is Vector3
					? (object)Vector3.Lerp((Vector3)starts[i], (Vector3)ends[i], t)
					: (float)starts[i] + (Convert.ToSingle(ends[i]) - (float)starts[i]) * t;
				Access(names[i], value);
			}
			return elapsed < duration;
		}

		// Reads the member when value is null, else writes it.
		object Access(string name, object value) {
			PropertyInfo property = target.GetType().GetProperty(name);
			if (property != null) {
				if (value == null) return property.GetValue(target, null);
				property.SetValue(target, value, null);
				return null;
			}
			FieldInfo field = target.GetType().GetField(name);
			if (value == null) return field.GetValue(target);
			field.SetValue(target, value);
			return null;
		}
	}
}
