using UnityEngine;

/// <summary>
/// Watches whether its object is near the player the main camera follows (the camera's parent, or
/// the camera itself when it has none) and in the camera's view; while it is, sends
/// "OnInsightObject" to receiverObject every CHECK_INTERVAL seconds.
/// </summary>
public class CheckCameraAngle : MonoBehaviour {

	private const float CHECK_INTERVAL = 0.25f;

	public GameObject receiverObject;
	public float maxDistance = 5.0f;
	public bool bInsightAngle = false;

	private float curTime = 0.0f;

	void Awake () {
		if( receiverObject == null )
		{
			receiverObject = gameObject;
		}
	}

	void Update () {
		curTime += Time.deltaTime;
		if( curTime < CHECK_INTERVAL )
		{
			return;
		}
		curTime = 0.0f;

		Camera cam = Camera.main;
		bInsightAngle = false;
		if( cam == null || (transform.position - (cam.transform.parent != null ? cam.transform.parent : cam.transform).position).magnitude > maxDistance )
		{
			return;
		}

		Vector3 view = cam.WorldToViewportPoint(transform.position);
		bInsightAngle = view.z > 0 && view.x >= 0 && view.x <= 1 && view.y >= 0 && view.y <= 1;
		if( bInsightAngle )
		{
			receiverObject.SendMessage("OnInsightObject");
		}
	}
}
