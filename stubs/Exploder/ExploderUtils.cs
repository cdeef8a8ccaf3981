// Stands in for Exploder's ExploderUtils: the centre of an object to shatter.
using UnityEngine;

public static class ExploderUtils {
	public static Vector3 GetCentroid(GameObject obj) {
		return obj.transform.position;
	}
}
