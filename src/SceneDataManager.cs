/*
 * Holds the chosen stage and sub-stage numbers, both starting at 1, in a singleton kept alive
 * across scene loads via DontDestroyOnLoad.
 */
using UnityEngine;

public class SceneDataManager: MonoSingleton<SceneDataManager>
{
	private int stage_index = 1;
	private int subStage_index = 1;
	
	public 	override void Init ()
	{
		base.Init ();
		DontDestroyOnLoad(gameObject);
	}
	
	public	int GetStage() {
		return stage_index;
	}	 
	
	public	int GetSubStage() {
		return subStage_index;
	}
	
	public void SetStage(int stage, int subIndex) {
		stage_index = stage;
		subStage_index = subIndex;
	}
}
