using UnityEngine;

/// <summary>
/// A marker over its target (following it when bFollow), removed when the target goes.
/// </summary>
public class TargetMark : MonoBehaviour {

	private GameObject target;
	private bool bFollow;

	public void SpawnAt(GameObject _target, Transform parent, bool _bFollow)
	{
		target = _target;
		bFollow = _bFollow;
		transform.parent = parent;
		transform.position = target.transform.position;
	}

	void Update () {
		if(target == null) {
			Destroy(gameObject);
			return;
		}
		if(bFollow) {
			transform.position = target.transform.position;
		}
	}
}
