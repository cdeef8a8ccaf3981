using UnityEngine;

public class GooglePlusSignIn : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	void OnClick()
	{
		ST_Debug.LogDebug("### GooglePlusSignIn.OnClick called. name="+gameObject.name );
		
		// The button is identified by its GameObject name, "SignIn" or "SignOut". The parent must
		// carry GooglePlusSignInOut.
		GooglePlusSignInOut parent = transform.parent.GetComponent<GooglePlusSignInOut>();
		if( gameObject.name == "SignIn" )
		{
			parent.SignInOutOnClick(true);
		}
		
		if( gameObject.name == "SignOut" )
		{
			parent.SignInOutOnClick(false);
		}
	}
}
