using UnityEngine;
using NJG;

#if NGUI
[AddComponentMenu("NJG MiniMap/NGUI/World Map")]
[ExecuteInEditMode()]
public class UIWorldMap : UIWorldMapBase {
	private static UIWorldMap mInst;
	public UITexture uiTexture;

	public static UIWorldMap instance {
		get {
			if (mInst == null) {
				mInst = FindObjectOfType(typeof(UIWorldMap)) as UIWorldMap;
			}
			return mInst;
		}
	}

	public override Material material {
		get {
			return uiTexture ? uiTexture.material : null;
		}
	}

	public override Transform rendererTransform {
		get {
			return uiTexture.cachedTransform;
		}
	}

	public override Vector2 mapScale {get{return uiTexture.cachedTransform.localScale;}set {uiTexture.cachedTransform.localScale = value;}}
	
	protected override void Awake () {
		base.Awake();

		if(uiTexture == null) {
			uiTexture = GetComponentInChildren<UITexture>();
		}

		if (maskTexture == null && uiTexture != null && material != null) {
			maskTexture = material.GetTexture("_Mask");
		}

		if (uiTexture == null) {
			Debug.LogWarning("Expected to find a UITexture to work with", this);
			return;
		}

		if (!Application.isPlaying) return;
		
		if(usePanelForIcons) {
			if(iconRoot.gameObject.GetComponent<UIPanel>() == null) {				
				iconRoot.gameObject.AddComponent<UIPanel>();
			}
		}else{
			if(iconRoot.gameObject.GetComponent<UIPanel>() != null) {
				Destroy(iconRoot.gameObject.GetComponent<UIPanel>());
			}
		}
	}

	void OnHover(bool isOver){
		isMouseOver = isOver;
	}
	
	protected override void OnStart () {
		if (NJGMap.instance == null) {
			return;
		}
		
		if (uiTexture != null)
		{
			if (material == null) {
				Debug.LogWarning("The UITexture does not have a material assigned", this);
			}else{
				if(NJGMap.instance.generateMapTexture) {
					material.mainTexture = NJGMapBase.instance.mapTexture;
				}
			}
		
			uiTexture.color = mapColor;
		}
		
		base.OnStart();

		if (uiTexture == null) {
			return;
		}

		BoxCollider collider = uiTexture.GetComponent<BoxCollider>();
		if (collider == null)
		{
			collider = NGUITools.AddWidgetCollider(uiTexture.gameObject);
		}
		
		UIForwardEvents evt = uiTexture.GetComponent<UIForwardEvents>();
		if (evt == null)
		{
			evt = uiTexture.gameObject.AddComponent<UIForwardEvents>();
		}

		evt.onClick = true;
        evt.onHover = true;
        evt.target = gameObject;		
	}

	protected override UIMapIconBase GetEntry(NJGMapItem item) {
		//skip marker if already exists
		UIMapIcon marker = mList.Find(i => i.item == item) as UIMapIcon;
		
		if(marker != null) {
			return marker;
		}
		
		//reuse already instantiated marker
		if (mUnused.Count > 0)
		{
			UIMapIcon t = (UIMapIcon)mUnused[mUnused.Count - 1];
			t.item = item;
			t.sprite.spriteName = NJGMap.instance.GetSprite(item.type).name;
			t.sprite.depth = item.depth;
			t.sprite.color = item.color;
			t.sprite.cachedTransform.localScale = item.iconScale;
			
			mUnused.RemoveAt(mUnused.Count - 1);
			NGUITools.SetActive(t.gameObject, true);
			
			mList.Add(t);
			return t;
		}else{		
			GameObject go = NGUITools.AddChild(iconRoot.gameObject);
			go.name = "Icon" + mCount;
            			
			UISprite sprite = NGUITools.AddWidget<UISprite>(go);
			sprite.depth = item.depth;
			sprite.atlas = NJGMap.instance.atlas;
			sprite.spriteName = NJGMap.instance.GetSprite(item.type).name;
			sprite.color = item.color;
			sprite.cachedTransform.localScale = item.iconScale;		 
			
			UIMapIcon t = go.AddComponent<UIMapIcon>();			
			t.item = item;
			t.sprite = sprite;
						
			if (t == null) {
				Debug.LogError("Expected to find a Game Map Icon on the prefab to work with", this);
				Destroy(go);
				return null;
			}
			else {
				mCount++;
				t.item = item;
				mList.Add(t);
				return t;
			}
		}
	}
}
#endif
