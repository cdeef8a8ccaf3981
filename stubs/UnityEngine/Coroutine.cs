// Stand-in for Unity's Coroutine: one running IEnumerator, stepped by Host.Frame.
using System;
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal IEnumerator routine;
		internal bool done;
		object wait;
		int frame;
		float due;

		// Ready to resume: a nested coroutine has ended, or a later frame has come and the wait time has passed.
		internal bool Due { get { return wait is Coroutine c ? c.done : frame < World.frame && Time.time >= due; } }

		internal void Step()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more)
			{
				done = true;
				World.routines.Remove(this);
				// Coroutines waiting for this one go on at once, as in Unity.
				foreach (var r in World.routines.FindAll(x => x.wait == this)) r.Step();
				return;
			}
			frame = World.frame;
			wait = routine.Current;
			due = wait is WaitForSeconds w ? Time.time + w.seconds : 0f;
			if (wait is IEnumerator nested) wait = owner.StartCoroutine(nested);
		}
	}
}
