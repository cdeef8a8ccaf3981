// Stands in for NGUI's UISlider (2.x): holds its value.
using UnityEngine;

public class UISlider : MonoBehaviour {
	public float sliderValue = 1f;
}
