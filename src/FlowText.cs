using UnityEngine;

/// <summary>
/// A pooled HUD text: shows Text in TextColor on its UILabel (a background has none) at a point or
/// over an object, rises for showTime, then goes inactive so its pool can use it again. Spawned
/// with bCountDown it instead counts showTime down over the object and goes with it.
/// </summary>
public class FlowText : MonoBehaviour {

	public string Text;
	public Color TextColor = Color.white;
	public float showTime = 1.0f;
	public float riseSpeed = 1.0f;

	private UILabel label;
	private GameObject follow;
	private Vector3 position;
	private float curTime;
	private bool bCountDown;

	public void SpawnAt(GameObject owner, Vector3 pos, Transform parent, bool _bCountDown)
	{
		Spawn(null, pos, parent, _bCountDown);
	}

	public void SpawnAt(GameObject followOb, Transform parent, bool _bCountDown)
	{
		Spawn(followOb, followOb.transform.position, parent, _bCountDown);
	}

	private void Spawn(GameObject followOb, Vector3 pos, Transform parent, bool _bCountDown)
	{
		follow = followOb;
		position = pos;
		bCountDown = _bCountDown;
		curTime = 0;
		transform.parent = parent;
		transform.position = pos;
		label = GetComponent<UILabel>();
		if(label != null) {
			label.text = Text;
			label.color = TextColor;
		}
		gameObject.SetActive(true);
	}

	void Update () {
		curTime += Time.deltaTime;
		if(bCountDown) {
			if(follow == null || curTime >= showTime) {
				Destroy(gameObject);
				return;
			}
			label.text = Mathf.CeilToInt(showTime - curTime).ToString();
			transform.position = follow.transform.position;
			return;
		}
		if(curTime >= showTime) {
			gameObject.SetActive(false);
			return;
		}
		if(follow != null) {
			position = follow.transform.position;
		}
		transform.position = position + Vector3.up * riseSpeed * curTime;
	}
}
