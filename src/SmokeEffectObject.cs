using UnityEngine;

/// <summary>
/// Smoke over a fire. Placed under a fire, it registers with it, and goes when the fire is put out.
/// </summary>
public class SmokeEffectObject : MonoBehaviour {

	public float fadeTime = 2.0f;

	void Start () {
		FireObject fire = transform.parent != null ? transform.parent.GetComponent<FireObject>() : null;
		if(fire != null) {
			fire.SetLinkSmokeObject(this);
		}
	}

	/// <summary>
	/// Leaves the fire, which is destroyed next, stops emitting so the smoke in the air fades, and
	/// goes after fadeTime.
	/// </summary>
	public void DestroySmoke()
	{
		transform.parent = null;
		foreach(ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) {
			p.Stop();
		}
		Destroy(gameObject, fadeTime);
	}
}
