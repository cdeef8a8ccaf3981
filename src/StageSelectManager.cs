/*
 * Exposes scene references for stage selection: it shows the extra panel while hiding the
 * joystick, shows the result panel, and returns the coin label and cheat flag.
 */
using UnityEngine;

public class StageSelectManager : MonoSingleton<StageSelectManager>
{
	
	public GameObject extraPanel;
	
	public CoinLabel coinLabel;
	
	public bool bCheatMode;
	
	public void ShowExtraPanel() {
		if(GameManager.Instance.joystick != null)
			GameManager.Instance.joystick.visible = false;
		
		extraPanel.SetActive(true);
	}
	
	public void ShowResultPanel() {
		GameManager.Instance.resultPanel.SetActive ( true );
	}
	
	public CoinLabel GetCoinLabel() {
		return coinLabel;
	}
	
	public bool IsCheatMode()   {
		return bCheatMode;
	}
}
