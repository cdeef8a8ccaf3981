// Stands in for NGUI's NGUITools: the helpers the project calls.
using UnityEngine;

public static class NGUITools {
	public static float soundVolume = 1f;

	public static BoxCollider AddWidgetCollider(GameObject go) {
		// Adds a BoxCollider without sizing it; NGUI also fits the collider to the widget's
		// bounds.
		return go.AddComponent<BoxCollider>();
	}

	public static void SetActive(GameObject go, bool state) {
		go.SetActive(state);
	}

	public static GameObject AddChild(GameObject parent) {
		GameObject go = new GameObject();
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	public static T AddWidget<T>(GameObject go) where T : UIWidget {
		return go.AddComponent<T>();
	}
}
