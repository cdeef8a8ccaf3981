using UnityEngine;

/// <summary>
/// One piece of equipment and what it adds to the player; each item ships as a prefab under
/// Resources/EquipItem, named after its ITEM_INDEX.
/// </summary>
public class EquipItem : MonoBehaviour {

	// NONE marks an empty slot; the items count from 0, as indices into TextureManager.equipImageNameList.
	public enum ITEM_INDEX { NONE = -1, FIRE_HELMET, FIRE_SUIT, FIRE_GLOVES, FIRE_BOOTS }

	// One equip slot per category; ITEM_SIZE is the number of slots.
	public enum ITEM_CATEGORY { HELMET, SUIT, GLOVES, BOOTS, ITEM_SIZE }

	public int ABILLITY_HP;
	public int ABILLITY_POWER;
	public int ABILLITY_RANGE;
	public float ABILLITY_SPEED;
	public float ABILLITY_CRITCAL_DAMAGE;
	public float ABILLITY_HP_RECOVERY;
}
