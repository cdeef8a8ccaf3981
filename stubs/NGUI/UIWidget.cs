// Stands in for NGUI's UIWidget: the base of the drawn widgets, holding depth and colour.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public int depth;
	public Color color = Color.white;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}

	public Transform cachedTransform {
		get { return transform; }
	}
}
