/*
 * Maps enum indices to resource names held in three inspector-set arrays; stage and equip textures
 * are loaded from Resources after unloading unused assets, while collection images return only the
 * name.
 */
using UnityEngine;

public class TextureManager : MonoSingleton<TextureManager> {

	public 	string[]			stageTextureList;
	public	string[]			collectionImageNameList;
	public	string[]			equipImageNameList;
	
	public override void Init () {
		base.Init ();
	}

	void Start () {	
		
	}
	
	public Texture GetStageImage(FMDefines.STAGE_INDEX index) {
		Resources.UnloadUnusedAssets();
		return Resources.Load(stageTextureList[(int)index]) as Texture;
	}
	
	public Texture GetEquipItemImage(EquipItem.ITEM_INDEX _index) {
		Resources.UnloadUnusedAssets();
		return Resources.Load(equipImageNameList[(int)_index]) as Texture;
	}
	
	public string GetCollectionImageName(DropItemManager.DROP_COLLECTION_INDEX index) {
		return collectionImageNameList[(int)index];
	}
	

	// Update is called once per frame
	void Update () {
	
	}
}
