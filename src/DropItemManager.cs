using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What a put-out fire leaves behind: a pick-up from dropItemList, or a stage's collection item
/// from collectionItemList (both lists follow their enum's order).
/// </summary>
public class DropItemManager : MonoBehaviour {

	// Saved as ints in the level files and the user's collection; NONE drops nothing.
	public enum DROP_COLLECTION_INDEX { NONE_COLLETION_ITEM = -1, FAMILY_PHOTO, TEDDY_BEAR, POCKET_WATCH, FIRE_MEDAL, OLD_DIARY }

	public enum DROP_ITEM_INDEX { COIN, FIRST_AID_KIT }

	// stage, then the collection items found in it.
	private const string STAGE_COLLECTION_PATH = "CSV/StageCollection";

	private static DropItemManager _instance;

	public GameObject[] dropItemList;
	public GameObject[] collectionItemList;

	public static DropItemManager Instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType(typeof(DropItemManager)) as DropItemManager;
				if(_instance == null)
					_instance = new GameObject("DropItemManager", typeof(DropItemManager)).GetComponent<DropItemManager>();
			}
			return _instance;
		}
	}

	public List<int> GetStageCollectList(FMDefines.STAGE_INDEX stage) {
		List<int> list = new List<int>();
		foreach(string[] row in GlobalUtil.parseCSV(STAGE_COLLECTION_PATH)) {
			if(row[0] != stage.ToString()) continue;
			for(int i = 1; i < row.Length; i++) {
				list.Add((int)System.Enum.Parse(typeof(DROP_COLLECTION_INDEX), row[i]));
			}
		}
		return list;
	}

	// One of the pick-ups, chosen at random; a scene without them drops nothing.
	public void DropItem(Vector3 pos) {
		if(dropItemList == null || dropItemList.Length == 0) return;
		Instantiate(dropItemList[Random.Range(0, dropItemList.Length)], pos, Quaternion.identity);
	}

	public GameObject DropCollectionItem(DROP_COLLECTION_INDEX index, Vector3 pos, float lifeTime) {
		GameObject go = Instantiate(collectionItemList[(int)index], pos, Quaternion.identity) as GameObject;
		Destroy(go, lifeTime);
		return go;
	}
}
