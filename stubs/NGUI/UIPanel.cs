// Stands in for NGUI's UIPanel: the component that groups the widgets below it.
using UnityEngine;

public class UIPanel : MonoBehaviour {
}
