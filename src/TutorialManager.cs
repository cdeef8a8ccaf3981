/*
 * Drives a scripted tutorial as a state machine over TUTORIAL_INDEX. Update polls the scene every
 * frame, while popup callbacks and timed Invokes move currentIndex forward. Once DeployManager
 * reports the level loaded, controls are locked and a chain of popups runs; each popup's OK button
 * calls OnPopupMessage by name, which unlocks the controls for the current step. The movement
 * steps end after more than 6 units of travel or a 3-second timer. The two fire steps end when the
 * coin count changes. The last popup marks the tutorial cleared and loads the lobby.
 */
using UnityEngine;


public class TutorialManager : MonoSingleton<TutorialManager> {

			/// <summary>
			/// Steps in the order the tutorial reaches them; Update relies on this order, since its
			/// check currentIndex &lt; CAMERA_CONTROL covers only START and MOVE_CONTROL.
			/// </summary>
			public enum TUTORIAL_INDEX
	{
		START,

		MOVE_CONTROL,
		CAMERA_CONTROL,

		WATER_ON_OFF,
				SWITCH_SPEED,

		SMALL_FIRE_START,
		SMALL_FIRE_COMPLETE,

		BIG_FIRE_START,
		BIG_FIRE_COMPLETE,

		
		};

		public EasyJoystick joystick;

		public bool bStart = false;
		public GameObject controlTouchArrow;
		public GameObject controlJoystickArrow;
		public GameObject controlWaterChangeArrow;

		public WaterButton waterButton;

		/// <summary>
		/// Current step, written by Update, OnPopupMessage and the Complete methods; OnPopupMessage
		/// reads it to decide what the OK of the popup just closed means.
		/// </summary>
		TUTORIAL_INDEX currentIndex = TUTORIAL_INDEX.START;

		/// <summary>
		/// Coin count at the last check; a change while a fire step is active ends that step, so it
		/// is re-read right after each detected change.
		/// </summary>
		int oldCoin = 0 ;
		int oldHp = 0 ;

		/// <summary>
		/// Makes the pausing damage popup appear at most once.
		/// </summary>
		bool bDamageMessage = false;

		void Start()
		{
			// Marks the first run as over as soon as the scene starts, before any step is done;
			// clearing is recorded separately in the final step.
			MonoSingleton<UserInfoManager>.instance.SetFirstTimeEnd();
		ST_Singleton<Native>.GetInstance().TerminateBanner ();
		}

		void Update()
		{
			Debug.Log( "### currentIndex=" + currentIndex.ToString() );

		// Runs once, on the first frame the deploy data has loaded; the popup sequence starts half
		// a second later through SettingTutorialStart.
		if( ! bStart   &&  DeployManager.Instance.IsLoadComplete () )
		{
			bStart = true;
			
			GameManager.Instance.GetPlayer().SetWater(false);
						
			oldCoin = GameManager.Instance.GetCoin ();

						GameManager.Instance.GetPlayer().TutorialSetting();

			// Baseline for the per-frame distance sums used by the movement steps.
			oldPlayerPos = GameManager.Instance.GetPlayer ().gameObject.transform.position;

			Invoke( "SettingTutorialStart" , 0.5f );
		}

		// Any damage (hp slider below full) pauses the game by setting timeScale to 0 until
		// OnDamagePopupMessage restores it; pending Invoke timers also wait while paused, since
		// they run on scaled time.
		if( ! bDamageMessage &&  GameManager.Instance.GetPlayer().hpSlider.sliderValue < 1.0f ) 
		{
			bDamageMessage = true;

			Time.timeScale = 0.0f;

			MonoSingleton< UiPanelManager >.instance.ShowPopupMessagePanelForTutorial( Localization.instance.Get("tutorial_damage") , gameObject , true , "OnDamagePopupMessage" );
		}




				// Putting out the small fire is detected only through the coin count changing
				// during SMALL_FIRE_START; controls and water are then locked, and the next
				// popup's OK leads into the big fire step.
				if( currentIndex == TUTORIAL_INDEX.SMALL_FIRE_START
					&& GameManager.Instance.GetCoin () != oldCoin )
				{
						oldCoin = GameManager.Instance.GetCoin ();

						MonoSingleton< UiPanelManager >.instance.ShowPopupMessagePanelForTutorial( Localization.instance.Get("tutorial_small_fire_end") , gameObject , true , "OnPopupMessage" );
			GameManager.Instance.GetPlayer().NoDamageMode();
									currentIndex = TUTORIAL_INDEX.SMALL_FIRE_COMPLETE;
			
						AllControlSetting( false );
						GameManager.Instance.GetPlayer().SetWater(false);

				}
				
		// Adds each frame's player displacement to moveDistance; at 0.1 units per frame the
		// joystick arrow hides after 11 frames (over 1.0) and the step completes after 61 frames
		// (over 6.0), unless the 3-second Invoke finishes it first.
		if( currentIndex == TUTORIAL_INDEX.MOVE_CONTROL )
		{
			var dis = (oldPlayerPos - GameManager.Instance.GetPlayer ().gameObject.transform.position).magnitude;

			moveDistance = moveDistance + dis;

			oldPlayerPos = GameManager.Instance.GetPlayer ().gameObject.transform.position;


			GameManager.Instance.GetPlayer().SetWater(false);

			if( moveDistance > 1.0f && controlJoystickArrow != null )
				controlJoystickArrow.SetActive( false );


			if( moveDistance > 6.0f )
			{
				CompleteMove();
			}
		}


		// In WATER_ON_OFF the distance is measured on the main camera, not the player, so this
		// step is finished by moving the camera: the touch arrow hides past 3 units and
		// CompleteCamera runs past 6.
		if( currentIndex == TUTORIAL_INDEX.WATER_ON_OFF )
		{
			var dis = (oldPlayerPos - Camera.main.transform.position).magnitude;

			moveDistance = moveDistance + dis;


			Debug.Log( "### TUTORIAL_INDEX.WATER_ON_OFF moveDistance=" + moveDistance );
			oldPlayerPos = Camera.main.transform.position;


			if( moveDistance > 3.0f && controlTouchArrow != null )
				controlTouchArrow.SetActive( false );

			if( moveDistance > 6.0f )
			{
				CompleteCamera( );
			}
		}

				// Same distance rule as MOVE_CONTROL but without an arrow; moveDistance is cleared
				// after completing so a later measurement starts from zero.
				if( currentIndex == TUTORIAL_INDEX.SWITCH_SPEED )
				{
						var dis = (oldPlayerPos - GameManager.Instance.GetPlayer ().gameObject.transform.position).magnitude;

						moveDistance = moveDistance + dis;
						
						
						oldPlayerPos = GameManager.Instance.GetPlayer ().gameObject.transform.position;

			if( moveDistance > 6.0f )
			{
				CompleteSwitchSpeed();
				moveDistance = 0.0f;
			}
				}
				
		// While spraying, full control is handed back and the water-change arrow hidden; a coin
		// change then ends the big fire step the same way the small one ends.
		if( currentIndex == TUTORIAL_INDEX.BIG_FIRE_START )
		{
						if( GameManager.Instance.GetPlayer().IsShotSpray() )
						{
								AllControlSetting( true );
				controlWaterChangeArrow.SetActive( false );
						}

						if( GameManager.Instance.GetCoin () != oldCoin )
						{
								oldCoin = GameManager.Instance.GetCoin ();

								MonoSingleton< UiPanelManager >.instance.ShowPopupMessagePanelForTutorial( Localization.instance.Get("tutorial_big_fire_end") , gameObject , true , "OnPopupMessage" );
			GameManager.Instance.GetPlayer().NoDamageMode();

			currentIndex = TUTORIAL_INDEX.BIG_FIRE_COMPLETE;
			
			AllControlSetting( false );
			GameManager.Instance.GetPlayer().SetWater(false);
						}
		}

				// Forces water off every frame during START and MOVE_CONTROL, the only steps
				// ordered before CAMERA_CONTROL.
				if( currentIndex < TUTORIAL_INDEX.CAMERA_CONTROL )
				{
						GameManager.Instance.GetPlayer ().SetWater (false);
				}

		}





		/// <summary>
		/// Invoked 0.5 s after load. Locks all controls and the water button, then shows the first
		/// popup through the non-tutorial panel; its OK reaches OnPopupMessage while currentIndex
		/// is START.
		/// </summary>
		public	void	SettingTutorialStart()
		{
			AllControlSetting( false );

			waterButton.SetLock( true );

			bStart = true;
			currentIndex = TUTORIAL_INDEX.START;

			MonoSingleton< UiPanelManager >.instance.ShowPopupMessagePanel( Localization.instance.Get("tutorial_start") , gameObject , true , "OnPopupMessage" );
			GameManager.Instance.GetPlayer().NoDamageMode();
		}


		

		/// <summary>
		/// Callback named by every tutorial popup except the damage and final ones, acting on the
		/// step current when the popup closed. START, CAMERA_CONTROL and SMALL_FIRE_COMPLETE
		/// advance currentIndex here; the other branches only enable controls for a step whose exit
		/// is decided in Update or a Complete method.
		/// </summary>
		private void OnPopupMessage( bool bOk )
		{
			if( currentIndex == TUTORIAL_INDEX.START )
			{
				MonoSingleton< UiPanelManager >.instance.ShowPopupMessagePanelForTutorial( Localization.instance.Get("tutorial_control_joystick") , gameObject , true , "OnPopupMessage" );
				GameManager.Instance.GetPlayer().NoDamageMode();
				
				currentIndex = TUTORIAL_INDEX.MOVE_CONTROL;
			}


			else
			if( currentIndex == TUTORIAL_INDEX.MOVE_CONTROL )
			{
				Debug.Log( "### OnPopupMessage TUTORIAL_INDEX.MOVE_CONTROL" );
				
				GameManager.Instance.GetPlayer().SetPlayerMove( true );

				joystick.visible = true;

				if( controlJoystickArrow != null )
				{
					controlJoystickArrow.SetActive( true );
				}
				// Distance tracking restarts here, and a 3-second fallback timer ends the step
				// even if the player barely moves; CompleteMove's flag keeps both paths from
				// running it twice.
				oldPlayerPos = GameManager.Instance.GetPlayer ().gameObject.transform.position;
				moveDistance = 0.0f;
												Invoke( "CompleteMove" , 3.0f );
				
			}

			else
			if( currentIndex == TUTORIAL_INDEX.CAMERA_CONTROL )
			{
				MonoSingleton< UiPanelManager >.instance.ShowPopupMessagePanelForTutorial( Localization.instance.Get("tutorial_water_on_off") , gameObject , true , "OnPopupMessage" );
				
				currentIndex = TUTORIAL_INDEX.WATER_ON_OFF;

				// Camera baseline for the distance check Update runs in WATER_ON_OFF.
				oldPlayerPos = Camera.main.transform.position;
				moveDistance = 0.0f;
				
			}

			else
			if( currentIndex == TUTORIAL_INDEX.WATER_ON_OFF )
			{
								// AllControlSetting(false) runs after SetPlayerMove(true), so
								// player movement ends up off again and only camera movement is
								// left enabled for this step.
								GameManager.Instance.GetPlayer().SetPlayerMove( true );
								if( controlTouchArrow != null )
								{
										controlTouchArrow.SetActive( true );
								}
								AllControlSetting( false );
								
								oldPlayerPos = Camera.main.transform.position;
								GameManager.Instance.GetPlayer().SetCameraMove( true );

								moveDistance = 0.0f;
				
								Invoke( "CompleteCamera" , 3.0f );
								
			}
			else
			if( currentIndex == TUTORIAL_INDEX.SWITCH_SPEED )
			{
								Debug.Log( "### OnPopupMessage TUTORIAL_INDEX.SWITCH_SPEED" );
								// Full control for the switch-speed step, which ends on 6 units of
								// player travel or the 3-second timer, whichever comes first.
								AllControlSetting( true );
								moveDistance = 0.0f;
				
				
				oldPlayerPos = GameManager.Instance.GetPlayer ().gameObject.transform.position;
								
								Invoke( "CompleteSwitchSpeed" , 3.0f );
								
								moveDistance = 0.0f;
			}
			else
			if( currentIndex == TUTORIAL_INDEX.SMALL_FIRE_START )
			{
								Debug.Log( "### OnPopupMessage TUTORIAL_INDEX.SMALL_FIRE_START" );
						AllControlSetting( true );
						
			GameManager.Instance.GetPlayer().SetWater(true);
			
			
						// The target marker goes on the fire's child named centerObject when it
						// exists, otherwise on the fire object itself.
						Transform _child = DeployManager.Instance.GetTutorialFireObject().transform.FindChild("centerObject");
						
						if( _child != null )
						{
								UISpawnManager.Instance.TargetMakrSpawnForTutorial( _child.gameObject );
						}
						else
						{
								UISpawnManager.Instance.TargetMakrSpawnForTutorial( DeployManager.Instance.GetTutorialFireObject() );
						}
			
			}
			else
			if( currentIndex == TUTORIAL_INDEX.SMALL_FIRE_COMPLETE )
			{
								Debug.Log( "### OnPopupMessage TUTORIAL_INDEX.SMALL_FIRE_COMPLETE" );
				// Advances to BIG_FIRE_START and re-enters this method at once, so the big fire
				// branch below runs without a popup of its own.
				currentIndex = TUTORIAL_INDEX.BIG_FIRE_START;
				GameManager.Instance.GetPlayer().NoDamageMode();
				OnPopupMessage( true );
			}
			else
			if( currentIndex == TUTORIAL_INDEX.BIG_FIRE_START )
			{
								Debug.Log( "### OnPopupMessage TUTORIAL_INDEX.BIG_FIRE_START" );
				if( controlWaterChangeArrow != null )
				{
					controlWaterChangeArrow.SetActive( true );
				}
				
				GameManager.Instance.GetPlayer().SetWater(true);

				// The water button is unlocked only here, so the water-change control first
				// becomes usable in the big fire step.
				waterButton.SetLock( false );

				UISpawnManager.Instance.TargetMakrSpawnForTutorial( DeployManager.Instance.GetTutorialFireObject() );

			}
			else
			if( currentIndex == TUTORIAL_INDEX.BIG_FIRE_COMPLETE )
			{
								// Final step: the end popup's OK calls OnLobby rather than this
								// method, and the cleared flag is saved when this branch runs,
								// before that OK.
								Debug.Log( "### OnPopupMessage TUTORIAL_INDEX.BIG_FIRE_COMPLETE" );
								MonoSingleton<SoundManager>.instance.StopBGM();
								
								MonoSingleton< UiPanelManager >.instance.ShowPopupMessagePanelForTutorial( Localization.instance.Get("tutorial_end") , gameObject , true , "OnLobby" );
								
								Invoke( "InvokeClearSound" , 0.25f );
			
			MonoSingleton< UserInfoManager >.instance.SetClearedTutorial( true );
			}
		}





		
		/// <summary>
		/// Loads the main lobby scene; the popup's button value is ignored.
		/// </summary>
		void	OnLobby( bool bok )
		{
							MonoSingleton< LoadAsyncLevel >.instance.Load("MainLobby");
		}













		void	InvokeClearSound()
		{
				MonoSingleton<SoundManager>.instance.PlaySE(SoundManager.SE_SOUND_TYPE.SE_RESULT);
				MonoSingleton<SoundManager>.instance.PlaySE(SoundManager.SE_SOUND_TYPE.SE_VICTORY_FANFARE);
		}


		/// <summary>
		/// Undoes the pause set in Update when the damage popup appeared.
		/// </summary>
		void	OnDamagePopupMessage( bool bok)
		{
			Time.timeScale = 1.0f;
		}




		/// <summary>
		/// Each of these Complete methods can be reached from both Update's distance check and its
		/// Invoke timer; these flags let each run only once.
		/// </summary>
		bool	mIsDoneCompleteMove = false;
		bool	mIsDoneCompleteCamera = false;
		bool	mIsDoneCompleteSwitchSpeed = false;

		void	CompleteMove()
		{
				if( mIsDoneCompleteMove )
				{
						return;
				}

				mIsDoneCompleteMove	=	true;


				controlJoystickArrow.SetActive( false );
				currentIndex = TUTORIAL_INDEX.CAMERA_CONTROL;
				
				MonoSingleton< UiPanelManager >.instance.ShowPopupMessagePanelForTutorial( Localization.instance.Get("tutorial_control_camera") , gameObject , true , "OnPopupMessage" );

				AllControlSetting( false);
				GameManager.Instance.GetPlayer().NoDamageMode();

		}


		/// <summary>
		/// Besides moving to SWITCH_SPEED, reseeds the distance baseline from the player, since the
		/// previous step measured the camera.
		/// </summary>
		void	CompleteCamera()
		{
				if( mIsDoneCompleteCamera )
				{
						return;
				}

				mIsDoneCompleteCamera	=	true;



				controlTouchArrow.SetActive( false );
								MonoSingleton< UiPanelManager >.instance.ShowPopupMessagePanelForTutorial( Localization.instance.Get("tutorial_switch_speed") , gameObject , true , "OnPopupMessage" );
								currentIndex = TUTORIAL_INDEX.SWITCH_SPEED;

				AllControlSetting( false);
				GameManager.Instance.GetPlayer().NoDamageMode();

				moveDistance = 0.0f;
				oldPlayerPos = GameManager.Instance.GetPlayer ().gameObject.transform.position;

				
		}


		void	CompleteSwitchSpeed()
		{
				if( mIsDoneCompleteSwitchSpeed )
				{
						return;
				}

				mIsDoneCompleteSwitchSpeed	=	true;



				currentIndex = TUTORIAL_INDEX.SMALL_FIRE_START;
				MonoSingleton< UiPanelManager >.instance.ShowPopupMessagePanelForTutorial( Localization.instance.Get("tutorial_small_fire") , gameObject , true , "OnPopupMessage" );
				
				AllControlSetting( false);
				
				
				GameManager.Instance.GetPlayer().NoDamageMode();

				
				// Sets bTutorialWaterOk on the PlayerController of the scene object named
				// PlayerRoot, found by name at this point.
				GameObject.Find ("PlayerRoot").GetComponent<PlayerController> ().bTutorialWaterOk = true;




		}




		/// <summary>
		/// Turns the camera tap switch, player movement, camera movement and joystick visibility on
		/// or off together; steps lock all of them while a popup is up and OnPopupMessage unlocks
		/// what each step needs.
		/// </summary>
		void	AllControlSetting( bool _bMove )
		{
				GameManager.Instance.GetPlayer().GetPlayerCamera().SetTapSwitch( _bMove );

			GameManager.Instance.GetPlayer().SetPlayerMove( _bMove );
			
			GameManager.Instance.GetPlayer().SetCameraMove( _bMove );
			joystick.visible = _bMove;
			
				
		}





	/// <summary>
	/// Last sampled position of the player or, in WATER_ON_OFF, the camera; moveDistance is the
	/// running sum of per-frame distances from it and is reset when each measured step begins.
	/// </summary>
	Vector3 oldPlayerPos;
	float moveDistance = 0.0f;









}
