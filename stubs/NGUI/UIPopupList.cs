// Stands in for NGUI's UIPopupList: a list of items; choosing another one sends functionName with it to eventReceiver.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour {
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	string mSelection;

	public string selection {
		get { return mSelection; }
		set {
			if (mSelection == value) return;
			mSelection = value;
			(eventReceiver != null ? eventReceiver : gameObject).SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}
