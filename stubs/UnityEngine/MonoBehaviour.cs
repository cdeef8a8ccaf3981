// Stand-in for Unity's MonoBehaviour: Invoke and coroutines; messages are called by name from World and Host.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Not in Unity: enabled sends OnEnable/OnDisable only once awoken is set, and Host.Frame
		/// calls Start only while started is false, then sets it.
		/// </summary>
		internal bool awoken, started, isOn;

		public void Invoke(string methodName, float time)
		{
			World.invokes.Add(new World.Pending { owner = this, name = methodName, due = Time.time + time });
		}

		public void CancelInvoke() { World.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { World.invokes.RemoveAll(i => i.owner == this && i.name == methodName); }

		public Coroutine StartCoroutine(string methodName)
		{
			var m = World.Method(GetType(), methodName);
			if (m != null) return Start((IEnumerator)m.Invoke(this, null), methodName);
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
			return null;
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }

		Coroutine Start(IEnumerator routine, string methodName)
		{
			if (!World.Live(go))
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!", this);
				return null;
			}
			var c = new Coroutine { owner = this, method = methodName, routine = routine };
			World.routines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName) { World.StopRoutines(r => r.owner == this && r.method == methodName); }
		public void StopAllCoroutines() { World.StopRoutines(r => r.owner == this); }
	}
}
