// Stands in for the ST_GameCenter sign-in service: signs in and out locally.
using System;

/// <summary>
/// Login and Logout set the shared sign-in flag and raise events.
/// </summary>
public class ST_GameCenter {
	public static Action SignInSucceededEvent;
	public static Action SignInFailedEvent;
	public static Action SignOutEvent;
	static ST_GameCenter mInstance;
	bool mIsLogin;

	public static ST_GameCenter GetInstance() {
		if (mInstance == null) mInstance = new ST_GameCenter();
		return mInstance;
	}

	public bool IsLogin() {
		return mIsLogin;
	}

	public void Login() {
		mIsLogin = true;
		if (SignInSucceededEvent != null) SignInSucceededEvent();
	}

	public void Logout() {
		mIsLogin = false;
		if (SignOutEvent != null) SignOutEvent();
	}
}
