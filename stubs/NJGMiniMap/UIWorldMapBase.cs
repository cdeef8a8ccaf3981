// Stands in for NJG MiniMap's UIWorldMapBase: keeps an icon for every enabled map item of the scene.
using System.Collections.Generic;
using UnityEngine;

namespace NJG {
	public abstract class UIWorldMapBase : MonoBehaviour {
		public Texture maskTexture;
		public bool usePanelForIcons = true;
		protected List<UIMapIconBase> mList = new List<UIMapIconBase>();
		protected List<UIMapIconBase> mUnused = new List<UIMapIconBase>();
		protected int mCount;
		Transform mIconRoot;

		public Transform iconRoot {
			get { return mIconRoot; }
		}

		public virtual bool isMouseOver { get; set; }
		public virtual Color mapColor { get; set; } = Color.white;
		public virtual Material material { get; set; }
		public virtual Transform rendererTransform {
			get { return transform; }
		}
		public virtual Vector2 mapScale { get; set; }

		// The icons go under a child of their own.
		protected virtual void Awake() {
			GameObject root = NGUITools.AddChild(gameObject);
			root.name = "Icons";
			mIconRoot = root.transform;
		}

		void Start() {
			OnStart();
		}

		protected virtual void OnStart() {
		}

		// Icons of items that are gone or disabled are hidden and kept for reuse.
		void Update() {
			List<UIMapIconBase> used = new List<UIMapIconBase>();
			foreach (NJGMapItem item in FindObjectsOfType(typeof(NJGMapItem))) {
				if (item.enabled) used.Add(GetEntry(item));
			}
			for (int i = mList.Count - 1; i >= 0; i--) {
				if (used.Contains(mList[i])) continue;
				NGUITools.SetActive(mList[i].gameObject, false);
				mUnused.Add(mList[i]);
				mList.RemoveAt(i);
			}
		}

		protected abstract UIMapIconBase GetEntry(NJGMapItem item);
	}
}
