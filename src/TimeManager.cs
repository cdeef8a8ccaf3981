/*
 * Counts down a stage time limit, shows it as MM:SS on a label, and sends OnTimeOver to the
 * GameManager object at zero. StartTimeCheck and StopTimeCheck gate the countdown in Update;
 * SetLimitTime, Reset and ContinueReset restore the full limit, with ContinueReset carrying the
 * time already spent into pastTime so GetClearTime totals across continues. At 60 and 30 seconds
 * left it flashes an alert label and plays warning sounds, and in the last 30 seconds it shows
 * bare seconds in red.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour {
	private const string timeFormat = "{0:D2}:{1:D2}";
	
	private static TimeManager _instance;
	
	public int[] timeTable;
	
	public UILabel	timeLabel;
	
	private float	remainTime = 0;	
	
	private int		pastTime = 0;
	
	private bool	bTimeCheck = false;
	
	private bool	bAnimation = false;
		
	private bool    bWarringSetting = false;
	
	public 	TweenColor warringScreenSprite;
	
	public	UILabel		alertTimeLabel;
	
	private int		oldRemainTime;
	
	public int		limitTimeForTest = 99;
	
	private int		startLimitTime     = 99;
	public  float	baseFontSize       = 14.0f;
		
	/// <summary>
	/// Finds an existing TimeManager in the scene, or creates one on a new GameObject if none
	/// exists.
	/// </summary>
	public static TimeManager Instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType(typeof(TimeManager)) as TimeManager;
				if(_instance == null)
					_instance = new GameObject("TimeManager", typeof(TimeManager)).GetComponent<TimeManager>();
			}
			return _instance;
		}
	}	
	
	void Start () {
		if(timeLabel != null) {
			// Minutes wrap at 60, so e.g. 125 seconds shows 02:05 and 3700 seconds shows 01:40.
			int minute = (int)(remainTime/60.0f);
			minute %= 60;
			int second = (int)(remainTime%60.0f);
			
			timeLabel.text = string.Format(timeFormat, minute, second);			
		}
	}
	
	public string GetTimeLabelText() {
		if(timeLabel == null)
			return string.Empty;
		
		return timeLabel.text;
	}
	
	private void AnimationEnd() {
		bAnimation = false;
		Debug.Log ("animation end");
	}
	
	public void StartTimeCheck() {
		bTimeCheck = true;
	}
	
	public void StopTimeCheck() {
		bTimeCheck = false;
		warringScreenSprite.enabled = false;
	}
	
	public void Reset() {
		bTimeCheck = false;
		remainTime = startLimitTime;
		warringScreenSprite.enabled = false;
		bAnimation = false;
		bWarringSetting = false;
		warringScreenSprite.GetComponent<UISprite>().alpha = 0;
		pastTime = 0;
	}
	
	public void ContinueReset() {
		pastTime = GetClearTime ();
		bTimeCheck = false;
		remainTime = startLimitTime;
		warringScreenSprite.enabled = false;
		bAnimation = false;
		bWarringSetting = false;
		warringScreenSprite.GetComponent<UISprite>().alpha = 0;
	}
	
	public void SetLimitTime(int limitTime) {
		startLimitTime = limitTime;
		remainTime = startLimitTime;
		
		if(timeLabel != null) {
			int minute = (int)(remainTime/60.0f);			
			minute %= 60;
			int second = (int)(remainTime%60.0f);
			
			timeLabel.text = string.Format(timeFormat, minute, second);
		}
	}
	
	public int GetRemainTime() {
		return (int)remainTime;
	}  
	
	public int GetClearTime() {
		// Time used this run plus earlier runs, e.g. a limit of 99 with 40 left and 20 carried
		// over gives 79.
		return (int)(startLimitTime - remainTime) + pastTime;
	}
	
	public int GetLimitTime() {
		return startLimitTime;
	}
	
	void Update () {
		if(bTimeCheck == false || timeLabel == null) return;
		
		// The free-stage sub-index shows a fixed 99:99 and the timer does not run.
		if(MonoSingleton<SceneDataManager>.instance.GetSubStage() == (int)stageDiffcult.FREE_STAGE) {
			timeLabel.text = "99:99";
			return;
		}
		
		remainTime -= Time.deltaTime;
		
		int minute = (int)(remainTime/60.0f);
		int hour = (int)(minute / 60f);
		minute %= 60;
		int second = (int)(remainTime%60.0f);	
		
		// second stays 0 for the whole second at each minute boundary, so bAnimation blocks
		// retriggering until AnimationEnd runs one second later, after the scale-up and scale-down
		// tweens.
		if(second == 0 && bAnimation == false) {
			bAnimation = true;
			
			iTween.Stop (timeLabel.gameObject);
			iTween.ScaleTo(timeLabel.gameObject, iTween.Hash("scale", new Vector3(baseFontSize * 2.0f, baseFontSize * 2.0f, baseFontSize * 2.0f),
			"time", 0.5f));
			iTween.ScaleTo(timeLabel.gameObject, iTween.Hash("scale", new Vector3(baseFontSize, baseFontSize, baseFontSize),
			"time", 0.5f, "delay", 0.5f));		
			
			Invoke("AnimationEnd", 1.0f);
		}
		
		if(remainTime <= 0) {
			remainTime = 0;
			bTimeCheck = false;
		
			GameManager.Instance.gameObject.SendMessage("OnTimeOver");
		}
		
		// Label and alert updates happen only when the whole-second value changes, so once per
		// second rather than every frame.
		if((int)remainTime != oldRemainTime) {			
			oldRemainTime = (int)remainTime;
			if(oldRemainTime == 60) {
				alertTimeLabel.gameObject.SetActive (false);
				alertTimeLabel.gameObject.SetActive (true);				
				
				alertTimeLabel.color = new Color(255 / 255.0f, 127 / 255.0f, 80 / 255.0f);
			
				MonoSingleton<SoundManager>.instance.PlaySeLoopTargetTime(SoundManager.SE_SOUND_TYPE.SE_WARRING_REMAIN_TIME, 5.0f);			
				MonoSingleton<SoundManager>.instance.PlayBGM (SoundManager.BGM_SOUND_TYPE.BGM_INGAME_MUSIC_EMERGENCY); 		
			}
			
			if(oldRemainTime == 30) {
				alertTimeLabel.gameObject.SetActive (false);
				alertTimeLabel.gameObject.SetActive (true);				
				alertTimeLabel.color = Color.red;	
				
				MonoSingleton<SoundManager>.instance.PlaySeLoopTargetTime(SoundManager.SE_SOUND_TYPE.SE_WARRING_REMAIN_TIME, 5.0f);													
			}
			
			alertTimeLabel.text = oldRemainTime.ToString();
			
			// True once fewer than 31 seconds remain; WarringSetting applies its red, enlarged
			// style only once because of bWarringSetting.
			if(hour == 0 && minute == 0 && second <= 30) {
				timeLabel.text = second.ToString();
				WarringSetting();
			}			
			else {			
				timeLabel.text = string.Format(timeFormat, minute, second);		
			}		
		}				
		
		
	}
	
	private void WarringSetting() {
		if(bWarringSetting == true) return;
		
		bWarringSetting = true;
		warringScreenSprite.enabled = true;
		timeLabel.transform.localScale = new Vector3(baseFontSize * 1.5f, baseFontSize * 1.5f, baseFontSize * 1.5f);
		timeLabel.color = Color.red;	
	}
}
