/*
 * Shows either the sign-in or the sign-out button plus a matching message, based on
 * ST_GameCenter's login state, and refreshes that view after a click and whenever the sign-in,
 * sign-in-failed or sign-out event fires.
 */
using UnityEngine;

public class GooglePlusSignInOut : MonoBehaviour
{
	public GameObject	GoogleSignIn;
	public GameObject	GoogleSignOut;
	public GameObject	GoogleMessage;
	
	private bool	mIsPressedInFrame;
	
	// Use this for initialization
	void Start ()
	{
		ST_GameCenter.SignInSucceededEvent += OnSignInSucceeded;
		ST_GameCenter.SignInFailedEvent += OnSignInFailed;
		ST_GameCenter.SignOutEvent += OnSignOutEvent;
	}
	
	/// <summary>
	/// Awake sets the view before Start subscribes to the events, so it is correct before any event
	/// arrives.
	/// </summary>
	void Awake()
	{
		mIsPressedInFrame=false;
		UpdateStatus();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void OnDestroy()
	{
		// Unsubscribing from the static events keeps them from calling UpdateStatus on a destroyed
		// object.
		ST_GameCenter.SignInSucceededEvent -= OnSignInSucceeded;
		ST_GameCenter.SignInFailedEvent -= OnSignInFailed;
		ST_GameCenter.SignOutEvent -= OnSignOutEvent;
	}
	
	public void SignInOutOnClick(bool iSignIn)
	{
		if( mIsPressedInFrame == true )
		{
			return;	
		}
		
		// Sign-in calls Login only when not already logged in, while sign-out always calls Logout;
		// the view is refreshed at once and again when the events fire.
		if( iSignIn == true )
		{
			ST_GameCenter instance = ST_GameCenter.GetInstance();
			if( instance.IsLogin() == false ){
				instance.Login();
			}
		}else{
			ST_GameCenter instance = ST_GameCenter.GetInstance();
			instance.Logout();
		}
		
		UpdateStatus();
	}
	
	public void	UpdateStatus()
	{
		// All three are hidden first, then exactly one button and the message are shown, with text
		// taken from ST_GameStrings.
		GoogleSignIn.SetActive(false);
		GoogleSignOut.SetActive(false);
		GoogleMessage.SetActive(false);
		
		ST_GameStrings gs = ST_GameStrings.GetInstance();
		
		bool	is_login = ST_GameCenter.GetInstance().IsLogin();
		GoogleSignIn.SetActive(is_login==false);
		GoogleSignOut.SetActive(is_login==true);
		
		GoogleMessage.SetActive(true);
		UILabel	label = GoogleMessage.GetComponent<UILabel>();
		if( is_login == false )
		{
			label.text = gs.GetString( "Google+_SignInMessage" );
		}else{
			label.text = gs.GetString( "Google+_SignOutMessage" );
		}

		mIsPressedInFrame = false;
	}
	
	private void OnSignInSucceeded()
	{
		UpdateStatus();
	}
	
	private void OnSignInFailed()
	{
		UpdateStatus();
	}
	
	private void OnSignOutEvent()
	{
		UpdateStatus();
	}
}
