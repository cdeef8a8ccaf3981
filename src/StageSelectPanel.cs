/*
 * Fills two popup lists with the stages and sub-stages whose files MapToolManager reports as
 * existing, adding an "Add Stage" or "Add SubIndex" entry in map tool mode and "None" otherwise.
 * Start records the next free stage and sub-stage numbers for creating new entries; outside map
 * tool mode it loads the stage stored in SceneDataManager, starts the game and hides the panel.
 * Changing the stage rebuilds the sub-stage list, and LoadStage either creates a sub-stage or
 * loads the selected one.
 */
using UnityEngine;

/// <summary>
/// Stage 선택관련한 간단한 작업만 처리함.
/// 초기화는 Start에서 무조건 처리
/// </summary>
public class StageSelectPanel : MonoBehaviour {
	
	private const string StageMenuName 	 	= "Stage {0}";
	private const string SubStageMenuname 	= "SubIndex {0}";
	
	public UIPopupList stagePopup;
	public UIPopupList subStagePopup;
	
	public CreateStagePanel createStagePanel;
	private int addStageNumber    = 1;
	private int addStageSubNumber = 1;
	
	private void Start () {
		int    subStageIndex = 1;
		int    stageIndex 	 = 1;
		
		stagePopup.items.Clear();
		subStagePopup.items.Clear();
		
		// Stages 0 to 19 are probed; stageIndex ends at the highest one found, so the increment
		// gives the next unused number, e.g. files for 0 to 2 give 3.
		for(int i=0; i < 20; i++) {
			if(MapToolManager.Instance.FileExists(string.Format("StageInfo{0}", i))) {
				stagePopup.items.Add(FMDefines.GetStageName(i));	
				stageIndex = i;
			}
		}
		
		++stageIndex;
		if(bMapToolMode) {
			stagePopup.items.Add ("Add Stage");
		}
		else {
			stagePopup.items.Add ("None");
		}
		
		stagePopup.selection = stagePopup.items[0];
		
		subStageIndex = 1;		
		subStagePopup.items.Clear();
		
		// Sub-stages of stage 1 are counted up from 1 until a file is missing, leaving
		// subStageIndex at the first free sub-stage number.
		while(true) {
			if(MapToolManager.Instance.FileExists(DeployManager.Instance.MakeFileName(1, subStageIndex)) == true) {
			    subStagePopup.items.Add(string.Format(SubStageMenuname, subStageIndex));					
				 ++subStageIndex;
				Debug.Log (subStageIndex);
			}
			else {	
				if(bMapToolMode) {
					subStagePopup.items.Add ("Add SubIndex");
				}
				else {
					subStagePopup.items.Add ("None");
				}
				break;
			}
		}	
		
		// After the increment stageIndex equals 1 only when stage 0 was the last file found; then
		// another entry is appended and the free sub-stage resets to 1.
		if(stageIndex == 1) {
			if(bMapToolMode) {
				subStagePopup.items.Add ("Add SubIndex");
			}
			else {
				subStagePopup.items.Add ("None");
			}
			subStageIndex = 1;
		}
			
		subStagePopup.selection = subStagePopup.items[0];
		
		// 추가되는 stage, subindex를 저장
		addStageNumber = stageIndex;
		addStageSubNumber = subStageIndex;			
		
		if(bMapToolMode == false) {
			DeployManager.Instance.Load(MonoSingleton<SceneDataManager>.instance.GetStage(), MonoSingleton<SceneDataManager>.instance.GetSubStage());
			GameManager.Instance.GameStart();
			gameObject.SetActive (false);
		}
	}
	
	private void OnSelectionChange(string item) {
		if(item == "Add Stage") {
			Debug.Log ("aadstage");
			createStagePanel.SetStage(addStageNumber);
			createStagePanel.gameObject.SetActive (true);
			
			gameObject.SetActive (false);
		}
		else 
		{
			subStagePopup.items.Clear();	
			
			int selectStage = FMDefines.GetStageNumber (stagePopup.selection);
			int subStageIndex = 1;		
			
			while(true) {
				if(MapToolManager.Instance.FileExists(DeployManager.Instance.MakeFileName(selectStage, subStageIndex)) == true) {
					 subStagePopup.items.Add(string.Format(SubStageMenuname, subStageIndex));	
					 ++subStageIndex;
				}
				else {
					if(bMapToolMode) {
						subStagePopup.items.Add ("Add SubIndex");
					}
					else {
						subStagePopup.items.Add ("None");
					}
					break;
				}
			}	
				
			subStagePopup.selection = subStagePopup.items[0];
			
			// 추가되는 sub index를 저장
			addStageSubNumber = subStageIndex;		
		}
	}
	
	private void OnSubIndexSelectionChange(string item) {
		Debug.Log (item);
	}
	
	private void LoadStage() {
		int selectStage = FMDefines.GetStageNumber (stagePopup.selection);		
		int subStageIndex = addStageSubNumber;
		
		if(subStagePopup.selection == "Add SubIndex") {
			DeployManager.Instance.CreateSubStage (selectStage, subStageIndex);
		}
		else {
			// Skips the first eight characters of "SubIndex {0}", leaving e.g. " 3"; int.Parse
			// accepts the leading space and yields 3.
			subStageIndex = int.Parse (subStagePopup.selection.Substring (8, subStagePopup.selection.Length - 8));	
			MonoSingleton<SceneDataManager>.instance.SetStage(selectStage, subStageIndex);
			DeployManager.Instance.Load(selectStage, subStageIndex);

			if(bMapToolMode == false) {
				GameManager.Instance.GameStart();
			}
		}
		
		gameObject.SetActive (false);
	}	
	
	public bool bMapToolMode = true;
}
