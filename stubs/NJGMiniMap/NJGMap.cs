// Stands in for NJG MiniMap's NJGMap: the scene's map settings, world name and icon sprites.
using System;
using UnityEngine;

public class NJGMap : NJG.NJGMapBase {
	static NJGMap mInst;
	public MapOrientation orientation;
	public bool generateMapTexture;
	public UIAtlas atlas;
	public Action<string> onWorldNameChanged;
	string mWorldName;

	public static new NJGMap instance {
		get {
			if (mInst == null) mInst = FindObjectOfType(typeof(NJGMap)) as NJGMap;
			return mInst;
		}
	}

	public string worldName {
		get { return mWorldName; }
		set {
			if (mWorldName == value) return;
			mWorldName = value;
			if (onWorldNameChanged != null) onWorldNameChanged(value);
		}
	}

	// The sprite of a map item type is named after the type.
	public UIAtlas.Sprite GetSprite(int type) {
		UIAtlas.Sprite sprite = new UIAtlas.Sprite();
		sprite.name = type.ToString();
		return sprite;
	}
}
