/*
 * Spawns on-screen markers and floating text under parentPanel. Floating text comes from object
 * pools built once in Start: cacheCount plain labels, plus 8 image labels and 8 backgrounds when
 * flowTextLabelImage is set. Each spawn call takes the first inactive pooled object and hands it
 * to FlowText.SpawnAt; if every pooled object is active, nothing is shown. Target marks and count
 * objects are instantiated anew on each call, and the static Instance accessor finds or creates
 * the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISpawnManager : MonoBehaviour {

	private static UISpawnManager _instance;

	public GameObject parentPanel;
	public GameObject flowTextLabel;
	public GameObject flowTextLabelImage;
	public GameObject flowTextLabelBackground;
	public GameObject targetMark;
	public GameObject targetMakrForTutorial;
	
	public GameObject countObject;
	public GameObject playerHead;
	
	List < GameObject > flowTextList;
	List < GameObject > flowTextImageList;
	List < GameObject > flowTextBackgroundList;
	public int cacheCount = 20;
	public bool bDebug = false;
	
	/// <summary>
	/// Lazy lookup: uses any UISpawnManager already in the scene, otherwise adds one to a new
	/// GameObject, which then has none of the inspector-assigned prefabs or references.
	/// </summary>
	public static UISpawnManager Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = FindObjectOfType(typeof(UISpawnManager)) as UISpawnManager;
				
				if( _instance == null )
				{
					_instance = new GameObject("UiSpawnManager").AddComponent<UISpawnManager>();
				}
			}
			
			return _instance;
		}
	}
	
	void Awake()
	{
		// Debug text starts at 80% of the screen height and FlowTextSpawn(string) walks it
		// downward.
		currentY = Screen.height * 0.8f;
	}
	
	void Start () {
		
		flowTextList = new List< GameObject >();
		
		// Pooled labels stay inactive until used and count as busy while active, so at most
		// cacheCount plain labels show at once.
		for( int i = 0 ; i < cacheCount ; i ++ )
		{
			GameObject _insObject = GameObject.Instantiate( flowTextLabel ) as GameObject;
			_insObject.transform.parent = this.transform;
			
			flowTextList.Add( _insObject );
			
			_insObject.SetActive( false );
		}

		// Without flowTextLabelImage, the image and background pools are never built, so
		// flowTextImageList and flowTextBackgroundList stay null.
		if( flowTextLabelImage == null )
			return;
		flowTextImageList = new List< GameObject >();
		
		for( int i = 0 ; i < 8 ; i ++ )
		{
			GameObject _insObject = GameObject.Instantiate( flowTextLabelImage ) as GameObject;
			_insObject.transform.parent = this.transform;
			
			flowTextImageList.Add( _insObject );
			
			_insObject.SetActive( false );
		}

		flowTextBackgroundList = new List< GameObject >();
		
		for( int i = 0 ; i < 8 ; i ++ )
		{
			GameObject _insObject = GameObject.Instantiate( flowTextLabelBackground ) as GameObject;
			_insObject.transform.parent = this.transform;
			
			flowTextBackgroundList.Add( _insObject );
			
			_insObject.SetActive( false );
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public	WarringIcon	warringIcon;


	public	void	ShowWarringIcon( GameObject iGameObject )
	{
		warringIcon.SetTarget( iGameObject );

		warringIcon.gameObject.SetActive( true );
	}
	public	void	ShowWarringIcon(  )
	{
		warringIcon.gameObject.SetActive( true );
	}
	public void HideWarringIcon()
	{
		warringIcon.gameObject.SetActive( false );
	}
	
	/// <summary>
	/// Not pooled: a new marker is instantiated per call and placed by TargetMark.SpawnAt for
	/// parentOb under parentPanel.
	/// </summary>
	public GameObject TargetMakrSpawn( GameObject  parentOb )
	{
		GameObject _tObject = GameObject.Instantiate( targetMark ) as GameObject;
		_tObject.GetComponent< TargetMark >().SpawnAt( parentOb , parentPanel.transform, true );

		return _tObject;
	}

	/// <summary>
	/// Returns null without spawning when no tutorial marker prefab is assigned; TutorialManager
	/// does not use the result.
	/// </summary>
	public GameObject TargetMakrSpawnForTutorial( GameObject  parentOb )
	{
		if( targetMakrForTutorial == null )
		{
			return null;
		}

		GameObject _tObject = GameObject.Instantiate( targetMakrForTutorial ) as GameObject;
		_tObject.GetComponent< TargetMark >().SpawnAt( parentOb , parentPanel.transform, true );
		
		return _tObject;
	}
	
	/// <summary>
	/// Uses the SpawnAt overload that takes a world position, passing this manager's object as the
	/// first argument.
	/// </summary>
	public	void	FlowTextSpawn( Vector3 pos , string text , Color color )
	{
		foreach( GameObject _insObject in flowTextList )
		{
			if( _insObject.activeSelf == false )
			{
				FlowText _tFlowText = _insObject.GetComponent< FlowText >();
				_tFlowText.Text = text;
				_tFlowText.TextColor = color;
				
				_tFlowText.SpawnAt( this.gameObject , pos , parentPanel.transform , false );
				break;
			}
		}
		
	}
	
	/// <summary>
	/// Critical text is an image label at depth 60 over a background at depth 50; the two come from
	/// separate pools, so when one pool is exhausted the other part can still appear alone. Returns
	/// at once when the image pool was never built.
	/// </summary>
	public	void	FlowTextSpawnCritical( Vector3 pos , string text , Color color )
	{
		if( flowTextImageList == null )
			return;
		foreach( GameObject _insObject in flowTextImageList )
		{
			if( _insObject.activeSelf == false )
			{
				FlowText _tFlowText = _insObject.GetComponent< FlowText >();
				_tFlowText.Text = text;
				_tFlowText.TextColor = color;

				_tFlowText.SpawnAt( this.gameObject , pos , parentPanel.transform , false );

				_tFlowText.GetComponent<UIWidget>().depth = 60;
				break;
			}
		}

		foreach( GameObject _insObject in flowTextBackgroundList )
		{
			if( _insObject.activeSelf == false )
			{
				FlowText _tFlowText = _insObject.GetComponent< FlowText >();
				
				_tFlowText.SpawnAt( this.gameObject , pos , parentPanel.transform , false );
				
				_tFlowText.GetComponent<UIWidget>().depth = 50;
				break;
			}
		}
	}
	
	
	
	/// <summary>
	/// Not pooled: instantiates countObject, sets its showTime, then spawns it attached to
	/// followOb.
	/// </summary>
	public	void	CountObject( GameObject followOb , float time )
	{
		FlowText _tFlowText = ( GameObject.Instantiate( countObject ) as GameObject ).GetComponent< FlowText >();
		_tFlowText.showTime = time;
		_tFlowText.SpawnAt( followOb , parentPanel.transform , true );
	}
	
	/// <summary>
	/// Draws from the same plain pool as FlowTextSpawn, anchored at playerHead.
	/// </summary>
	public	void	FlowTextSpawnPlayerHead( string text , Color color )
	{
		foreach( GameObject _insObject in flowTextList )
		{
			if( _insObject.activeSelf == false )
			{
				FlowText _tFlowText = _insObject.GetComponent< FlowText >();
				_tFlowText.Text = text;
				_tFlowText.TextColor = color;
				
				_tFlowText.SpawnAt( this.playerHead , parentPanel.transform , false );
				break;
			}
		}
	}
	
	public	void	FlowTextSpawn( GameObject followOb , string text , Color color )
	{
		foreach( GameObject _insObject in flowTextList )
		{
			if( _insObject.activeSelf == false )
			{
				FlowText _tFlowText = _insObject.GetComponent< FlowText >();
				_tFlowText.Text = text;
				_tFlowText.TextColor = color;
				
				_tFlowText.SpawnAt( followOb , parentPanel.transform , false );
				break;
			}
		}
	}
	
	float currentY;
	
	/// <summary>
	/// Debug-only text, ignored unless bDebug. Lines are centred horizontally at currentY, which
	/// drops by 2.5% of screen height per line and wraps back to 80% once below 20%; on a
	/// 1000-pixel-high screen lines land at 800, 775 and so on down to 200, 25 lines, before
	/// restarting at 800.
	/// </summary>
	public	void	FlowTextSpawn(  string text )
	{
		if( bDebug == false )
			return;

		foreach( GameObject _insObject in flowTextList )
		{
			if( _insObject.activeSelf == false )
			{
				FlowText _tFlowText = _insObject.GetComponent< FlowText >();
				_tFlowText.Text = text;
				_tFlowText.TextColor = Color.white;
				
				_tFlowText.SpawnAt( this.gameObject , Camera.main.ScreenToWorldPoint( new Vector3( Screen.width * 0.5f , currentY ) ),  parentPanel.transform , false );
				
				currentY -= Screen.height * 0.025f;
				
				if( currentY < Screen.height * 0.2f )
				{
					currentY = Screen.height * 0.8f;
				}
				
				break;
			}
		}
	}
	
	
	
}
