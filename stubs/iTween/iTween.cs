// Stands in for iTween: each tween is an iTween component on its target that runs over the frames and removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutExpo }
	enum Kind { Move, Scale, Shake }

	Kind kind;
	Vector3 from;
	Vector3 to;
	float time = 1f;
	float delay;
	EaseType easeType = EaseType.easeOutExpo;
	string loopType = "none";
	float elapsed;
	bool started;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		// This stub casts "position" straight to Vector3, while iTween also accepts a Transform
		// there.
		Launch(target, args, Kind.Move, (Vector3)args["position"]);
	}

	// Jumps to "position" and tweens back to where the object stood.
	public static void MoveFrom(GameObject target, Hashtable args) {
		Launch(target, args, Kind.Move, target.transform.position);
		target.transform.position = (Vector3)args["position"];
	}

	// Shakes by up to "amount" on each axis, fading out, and ends where it started.
	public static void ShakePosition(GameObject target, Hashtable args) {
		Launch(target, args, Kind.Shake, (Vector3)args["amount"]);
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		Launch(target, args, Kind.Scale, (Vector3)args["scale"]);
	}

	public static void Stop(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>()) {
			tween.enabled = false;
			Destroy(tween);
		}
	}

	static void Launch(GameObject target, Hashtable args, Kind kind, Vector3 to) {
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.to = to;
		if (args.Contains("time")) tween.time = Convert.ToSingle(args["time"]);
		if (args.Contains("delay")) tween.delay = Convert.ToSingle(args["delay"]);
		if (args.Contains("easetype")) tween.easeType = (EaseType)args["easetype"];
		// Only these four keys are read; others such as "speed", "islocal" or "oncomplete" are
		// ignored in this stub, unlike iTween, which honours them.
		if (args.Contains("looptype")) tween.loopType = (string)args["looptype"];
	}

	void Update() {
		if (delay > 0f) {
			delay -= Time.deltaTime;
			return;
		}
		if (!started) {
			started = true;
			from = kind == Kind.Scale ? transform.localScale : transform.position;
		}
		elapsed += Time.deltaTime;
		bool done = loopType == "none" && elapsed >= time;
		float t = loopType == "loop" ? Mathf.Repeat(elapsed / time, 1f) : loopType == "pingPong" ? Mathf.PingPong(elapsed / time, 1f) : Mathf.Clamp01(elapsed / time);
		float eased = Ease(t);
		if (kind == Kind.Scale) {
			transform.localScale = Vector3.Lerp(from, to, eased);
		} else if (kind == Kind.Move) {
			transform.position = Vector3.Lerp(from, to, eased);
		} else {
			Vector3 shake = new Vector3(UnityEngine.Random.Range(-to.x, to.x), UnityEngine.Random.Range(-to.y, to.y), UnityEngine.Random.Range(-to.z, to.z));
			transform.position = from + shake * (1f - t);
		}
		if (done) Destroy(this);
	}

	float Ease(float t) {
		switch (easeType) {
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return t * (2f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			default: return t;
		}
	}
}
