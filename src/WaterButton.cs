using UnityEngine;

/// <summary>
/// The nozzle button: a press switches between the straight jet and the spray, unless locked.
/// </summary>
public class WaterButton : MonoBehaviour {

	private bool bLock = false;

	public void SetLock(bool _bLock)
	{
		bLock = _bLock;
	}

	void OnClick()
	{
		if( bLock )
			return;

		PlayerObject player = GameManager.Instance.GetPlayer();
		player.ChangeWaterShot(player.IsShotSpray() ? WaterGunBase.WATERTYPE.DIRECT : WaterGunBase.WATERTYPE.SPRAY);
	}
}
