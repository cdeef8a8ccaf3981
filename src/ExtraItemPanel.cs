using UnityEngine;

/// <summary>
/// The four extra items bought before a round; each value indexes the user's extra item list and
/// the extra item table.
/// </summary>
public class ExtraItemPanel : MonoBehaviour {

	public enum EXTRAITEM
	{
		ITEM_1,
		ITEM_2,
		ITEM_3,
		ITEM_4,
	}
}
