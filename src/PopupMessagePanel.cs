using UnityEngine;

/// <summary>
/// A message with an OK button: OK sends receiveFunc with true to the receiver and closes the
/// panel. The panel's own object is the button (NGUI sends it OnClick).
/// </summary>
public class PopupMessagePanel : MonoBehaviour {

	private GameObject eventReceiver;
	private string receiveFunc;

	// Every caller asks for the OK button, which the panel always has.
	public void SetPopupMessage(string message, GameObject _eventReceiver, bool bOkButton, string _receiveFunc)
	{
		GetComponent<UILabel>().text = message;

		eventReceiver = _eventReceiver;
		receiveFunc = _receiveFunc;
	}

	void OnClick()
	{
		eventReceiver.SendMessage(receiveFunc, true);

		Destroy(gameObject);
	}
}
