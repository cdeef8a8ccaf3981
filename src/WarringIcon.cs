using UnityEngine;

/// <summary>
/// HUD icon warning of a gimmick about to act: it turns to point at its target and hides once
/// the target is gone.
/// </summary>
public class WarringIcon : MonoBehaviour {

	private GameObject target;

	public void SetTarget(GameObject target)
	{
		this.target = target;
	}

	void Update () {
		if( target == null )
		{
			gameObject.SetActive(false);
			return;
		}

		// Turned in the screen plane towards the target's screen position.
		Camera cam = Camera.main;
		if( cam == null )
		{
			return;
		}
		Vector3 view = cam.WorldToViewportPoint(target.transform.position);
		Vector3 dir = new Vector3(view.x - 0.5f, view.y - 0.5f, 0);
		if( view.z < 0 )
		{
			dir = -dir;
		}
		transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
	}
}
