using UnityEngine;

/// <summary>
/// Map tool panel for a new stage: creates the stage's info file, with no sub-stages yet.
/// </summary>
public class CreateStagePanel : MonoBehaviour {

	public void SetStage(int stage)
	{
		ES2.Save(0, MapToolManager.SaveFilePath(string.Format("StageInfo{0}", stage), "substage_count"));
	}
}
