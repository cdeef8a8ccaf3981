// Stands in for NJG MiniMap's UIMapIconBase: a map icon of one map item.
using Holoville.HOTween;
using UnityEngine;

namespace NJG {
	public class UIMapIconBase : MonoBehaviour {
		public NJGMapItem item;
		protected bool isLooping;
		protected Vector3 onHoverScale = new Vector3(1.3f, 1.3f, 1.3f);
		protected TweenParms tweenParms = new TweenParms();

		public Transform cachedTransform {
			get { return transform; }
		}

		// The icon is as opaque as its item's colour.
		public float alpha {
			get { return item.color.a; }
		}

		protected virtual void Start() {
		}
	}
}
