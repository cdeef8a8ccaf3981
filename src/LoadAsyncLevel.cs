/*
 * Loads the named level by handing its name straight to Application.LoadLevel.
 */
using UnityEngine;

public class LoadAsyncLevel : MonoSingleton<LoadAsyncLevel> {

	public void Load(string levelName) {
		Application.LoadLevel(levelName);
	}
}
