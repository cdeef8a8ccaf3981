/*
 * Passes each message unchanged to Unity's Debug.Log, adding no prefix or filtering.
 */
using UnityEngine;

public static class ST_Debug {

	public static void LogDebug(string message) {
		Debug.Log(message);
	}
}
