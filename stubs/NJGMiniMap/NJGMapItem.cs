// Stands in for NJG MiniMap's NJGMapItem: an object shown on the map, with its icon settings.
using UnityEngine;

public class NJGMapItem : MonoBehaviour {
	public string content;
	public int type;
	public Color color = Color.white;
	public float fadeOutAfterDelay;
	public int depth;
	public Vector3 iconScale = Vector3.one;
}
