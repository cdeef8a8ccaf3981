using UnityEngine;

public class EquipItemManager : MonoSingleton<EquipItemManager> {

	private const string ITEM_PATH = "EquipItem/";

	/// <summary>
	/// The item's prefab, read for its abilities; nothing is put in the scene.
	/// </summary>
	public GameObject PickItem(EquipItem.ITEM_INDEX index) {
		return Resources.Load(ITEM_PATH + index) as GameObject;
	}
}
