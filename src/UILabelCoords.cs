using UnityEngine;

#if NGUI
[AddComponentMenu("NJG MiniMap/NGUI/Interaction/Label Coords")]
[RequireComponent(typeof(UILabel))]
public class UILabelCoords : MonoBehaviour {	
	UILabel label;
	string mContent;
	
	void Awake () {
		label = GetComponent<UILabel>();		
	}

	// Update is called once per frame
	void Update () {
		if (UIMiniMap.instance == null) {
			return;
		}

		if(UIMiniMap.instance.target) {
			mContent = "X:" + Mathf.RoundToInt(UIMiniMap.instance.target.position.x) + " Y:" + Mathf.RoundToInt(NJGMap.instance.orientation == MapOrientation.XZ ? UIMiniMap.instance.target.position.z : UIMiniMap.instance.target.position.y);
				
			if(label.text != mContent) {
				label.text = mContent;
			}
		}
	}
}
#endif
