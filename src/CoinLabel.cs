using UnityEngine;

/// <summary>
/// Shows the user's coins on this object's label, kept current every frame.
/// </summary>
public class CoinLabel : MonoBehaviour {

	private UILabel label;

	void Awake() {
		label = GetComponent<UILabel>();
	}

	void Update() {
		label.text = MonoSingleton<UserInfoManager>.instance.GetUserCoin().ToString();
	}
}
