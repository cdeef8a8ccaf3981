// Stands in for NGUI's UIForwardEvents: passes the widget's hover and click events on to target.
using UnityEngine;

public class UIForwardEvents : MonoBehaviour {
	public GameObject target;
	public bool onHover;
	public bool onClick;

	void OnHover(bool isOver) {
		if (onHover) target.SendMessage("OnHover", isOver, SendMessageOptions.DontRequireReceiver);
	}

	void OnClick() {
		if (onClick) target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}
