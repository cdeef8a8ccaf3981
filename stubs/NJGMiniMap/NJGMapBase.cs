// Stands in for NJG MiniMap's NJGMapBase: the scene's map with its rendered texture.
using UnityEngine;

namespace NJG {
	public class NJGMapBase : MonoBehaviour {
		static NJGMapBase mInst;
		public Texture mapTexture;

		public static NJGMapBase instance {
			get {
				if (mInst == null) mInst = FindObjectOfType(typeof(NJGMapBase)) as NJGMapBase;
				return mInst;
			}
		}
	}
}
