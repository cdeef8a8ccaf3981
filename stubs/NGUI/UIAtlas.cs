// Stands in for NGUI's UIAtlas: a sprite sheet; its sprites are known by name.
using UnityEngine;

public class UIAtlas : MonoBehaviour {
	public class Sprite {
		public string name;
	}
}
