// Stands in for NGUI's UITweener: the base of the NGUI tween components.
using UnityEngine;

public class UITweener : MonoBehaviour {
}
