/*
 * Loads UI panel prefabs from Resources and instantiates them under the scene object named Anchor,
 * at unit scale and a fixed local z per panel kind. The popup methods pass the message, receiver
 * object, OK-button flag and callback method name to PopupMessagePanel; that name is how
 * TutorialManager's OnPopupMessage, OnLobby and OnDamagePopupMessage get called. Init keeps the
 * manager alive across scene loads.
 */
using UnityEngine;

/*
	각종 UI Panel 제어
 */
public class UiPanelManager : MonoSingleton<UiPanelManager> 
{
	public enum PANEL_INDEX
	{
		POPUP_MESSAGE,
		PURCHASE,
	};
	
	public override void	Init()
	{
		base.Init ();
		
		
		DontDestroyOnLoad( this );
	}
	
	
	/// <summary>
	/// Only PURCHASE maps to a prefab; any other index, POPUP_MESSAGE included, leaves _prefab
	/// null, logs an error and creates nothing.
	/// </summary>
	public	void	CreatePanel( PANEL_INDEX _index )
	{
		
		GameObject _prefab = null;
		
		switch( _index )
		{
		case PANEL_INDEX.PURCHASE:
			_prefab = Resources.Load( "Panel/PurchasePanel" ) as GameObject;
			break;
		}
		
		if( _prefab == null )
		{
			Debug.LogError( "uipanelmanager prefab null" );
			return;
		}
		
		GameObject _createPrefab = Instantiate( _prefab ) as GameObject;
		
		// Looked up by name on every call, so each scene that shows panels needs a GameObject
		// named Anchor.
		GameObject _anchor = GameObject.Find( "Anchor" );
		
		_createPrefab.transform.parent = _anchor.transform;
		
		_createPrefab.transform.localScale = Vector3.one;
		// Local z differs per panel kind: -100 here, -200 for the plain and tutorial popups, -250
		// for the purchase popup.
		_createPrefab.transform.localPosition = new Vector3( 0.0f , 0.0f , -100.0f );
		
		
	}
	
	
	/// <summary>
	/// receiveFunc defaults to OnPopupMessage; the tutorial's callbacks under these names each take
	/// a single bool.
	/// </summary>
	public	void	ShowPopupMessagePanel( string message , GameObject eventReceiver , bool bOkbutton , string receiveFunc = "OnPopupMessage" )
	{
		GameObject _prefab = Resources.Load( "Panel/PopupmessagePanel") as GameObject;
		
		GameObject _createPrefab = Instantiate( _prefab ) as GameObject;
		
		GameObject _anchor = GameObject.Find( "Anchor" );
		
		_createPrefab.transform.parent = _anchor.transform;
		
		_createPrefab.transform.localScale = Vector3.one;
		_createPrefab.transform.localPosition = new Vector3( 0.0f , 0.0f , -200.0f );
		
		PopupMessagePanel _tPopupMessage = _createPrefab.GetComponent< PopupMessagePanel >();
		
		_tPopupMessage.SetPopupMessage( message , eventReceiver , bOkbutton , receiveFunc );
	}
	
	
	public	void	ShowPopupMessagePanelForPurchase( string message , GameObject eventReceiver , bool bOkbutton , string receiveFunc = "OnPopupMessage" )
	{
		GameObject _prefab = Resources.Load( "Panel/PopupmessagePanel_Purchase") as GameObject;
		
		GameObject _createPrefab = Instantiate( _prefab ) as GameObject;
		
		GameObject _anchor = GameObject.Find( "Anchor" );
		
		_createPrefab.transform.parent = _anchor.transform;
		
		_createPrefab.transform.localScale = Vector3.one;
		_createPrefab.transform.localPosition = new Vector3( 0.0f , 0.0f , -250.0f );
		
		_createPrefab.GetComponent< PopupMessagePanel >().SetPopupMessage( message , eventReceiver , bOkbutton , receiveFunc );
	}
	
	public	void	ShowPopupMessagePanelForTutorial( string message , GameObject eventReceiver , bool bOkbutton , int iDestroyTime , string receiveFunc = "OnPopupMessage" )
	{
	}

	/// <summary>
	/// Same steps as ShowPopupMessagePanel with the tutorial prefab; every call creates a new
	/// panel, so two calls before an OK leave two popups open.
	/// </summary>
	public	void	ShowPopupMessagePanelForTutorial( string message , GameObject eventReceiver , bool bOkbutton , string receiveFunc = "OnPopupMessage" )
	{
		GameObject _prefab = Resources.Load( "Panel/PopupmessagePanel_Tutorial") as GameObject;
		
		GameObject _createPrefab = Instantiate( _prefab ) as GameObject;
		
		GameObject _anchor = GameObject.Find( "Anchor" );
		
		_createPrefab.transform.parent = _anchor.transform;
		
		_createPrefab.transform.localScale = Vector3.one;
		_createPrefab.transform.localPosition = new Vector3( 0.0f , 0.0f , -200.0f );
		
		_createPrefab.GetComponent< PopupMessagePanel >().SetPopupMessage( message , eventReceiver , bOkbutton , receiveFunc );
	}
	
	
	
	
}
