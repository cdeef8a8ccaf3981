// Stands in for the LayerMaskExtensions utility: a layer mask from layer names.
using UnityEngine;

public static class LayerMaskExtensions {
	public static int NamesToMask(params string[] layerNames) {
		int mask = 0;
		foreach (string name in layerNames) mask |= 1 << LayerMask.NameToLayer(name);
		return mask;
	}
}
