// Stands in for NJG MiniMap's UIMiniMap: the scene's minimap, centred on target.
using UnityEngine;

public class UIMiniMap : MonoBehaviour {
	static UIMiniMap mInst;
	public Transform target;

	public static UIMiniMap instance {
		get {
			if (mInst == null) mInst = FindObjectOfType(typeof(UIMiniMap)) as UIMiniMap;
			return mInst;
		}
	}
}
