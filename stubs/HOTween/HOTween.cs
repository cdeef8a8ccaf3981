// Stands in for HOTween: property tweens run over the frames by a driver object made on demand.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween {
	public static class HOTween {
		static Driver driver;

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms) {
			if (driver == null) {
				GameObject go = new GameObject("HOTween");
				Object.DontDestroyOnLoad(go);
				driver = go.AddComponent<Driver>();
			}
			Tweener tweener = new Tweener(p_target, p_duration, p_parms);
			driver.tweeners.Add(tweener);
			return tweener;
		}

		class Driver : MonoBehaviour {
			public List<Tweener> tweeners = new List<Tweener>();

			void Update() {
				tweeners.RemoveAll(t => !t.Step(Time.deltaTime));
			}
		}
	}
}
