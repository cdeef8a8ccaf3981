// Stands in for HOTween's TweenParms: the properties to tween with their end values, and the ease.
using System.Collections.Generic;

namespace Holoville.HOTween {
	public class TweenParms {
		internal readonly Dictionary<string, object> props = new Dictionary<string, object>();
		internal EaseType ease = EaseType.EaseOutExpo;

		public TweenParms Prop(string p_propName, object p_endVal) {
			props[p_propName] = p_endVal;
			return this;
		}

		public TweenParms Ease(EaseType p_easeType) {
			ease = p_easeType;
			return this;
		}
	}
}
