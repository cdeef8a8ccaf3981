using UnityEngine;
#if NGUI
[AddComponentMenu("NJG MiniMap/NGUI/Interaction/Label World Name")]
[RequireComponent(typeof(UILabel))]
public class UILabelWorldName : MonoBehaviour {	
	UILabel label;

	// Use this for initialization
	void Awake () {
		label = GetComponent<UILabel>();
		
		if(NJGMap.instance != null) {
			NJGMap.instance.onWorldNameChanged += OnNameChanged;
		}
	}
	
	void OnDestroy () {
		if(NJGMap.instance != null) {
			NJGMap.instance.onWorldNameChanged -= OnNameChanged;
		}
	}
	
	void OnNameChanged (string worldName){
		label.text = worldName;
	}
}
#endif
