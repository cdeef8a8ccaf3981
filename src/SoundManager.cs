/*
 * Plays background music and sound effects through three audio sources, scaling levels by the
 * user's stored volumes from UserInfoManager. Init marks the manager ready only when an effect
 * source is assigned; the volume setters and StopBGM do nothing until then. Update runs two
 * timers: a BGM fade-out started by StopBGM that lowers volume by one unit per second, and an
 * auto-stop for the looping effect started by PlaySeLoopTargetTime. Clips are picked by casting
 * the enum values to indices into the clip arrays.
 */
using UnityEngine;

public class SoundManager : MonoSingleton<SoundManager> {

	public AudioSource bgmSource;
	public AudioSource effectSource;
	public AudioSource effectLoopSource;	

	public AudioClip[] bgmClipList;
	public AudioClip[] effectClipList;
	
	private float curTime = 0.0f;
	
	private bool bEffectLoopSoundAutoStop = false;
	
	private bool bInitScene = false;
	public override void Init () {
		base.Init ();
		DontDestroyOnLoad(gameObject);
		
		// Without an effect source the user volumes are not applied and bInitScene stays false.
		if(effectSource != null) {
			bInitScene = true;
		}
		else
			return;
		
		effectSource.volume = MonoSingleton<UserInfoManager>.instance.SE_VOLUME;
		NGUITools.soundVolume = MonoSingleton<UserInfoManager>.instance.SE_VOLUME;
	}
	
	public void SetEffectVolume(float _volume) {
		if(bInitScene == false) return;
		
		effectSource.volume = _volume;
		NGUITools.soundVolume = MonoSingleton<UserInfoManager>.instance.SE_VOLUME;
	}
	
	public void SetBgmVolume(float _volume) {
		if(bInitScene == false) return;
		
		// The requested volume is multiplied by the base level PlayBGM chose for the current
		// track, e.g. 0.5 for the in-game music times a user volume of 0.8 gives 0.4.
		bgmSource.volume = _volume * currentBgmVolume;
	}
	
	private float targetTime = 30.0f;
	private float currentBgmVolume = 1.0f;
	
	private void Update() {
		if(bBgmStop == true) {
			stopCurTime += Time.deltaTime;
			// Volume drops by one unit per second of frame time, so from full volume the fade
			// lasts about one second before Stop is called.
			float volume = bgmSource.volume;
			volume -= Time.deltaTime;
			if(volume <= 0) {
				bBgmStop = false;
				volume = 0.0f;
				bgmSource.Stop();
			}
			bgmSource.volume = volume;
		}
		
		if(bEffectLoopSoundAutoStop == false) return;
		
		curTime += Time.deltaTime;
		
		if(curTime > targetTime) {
			curTime = 0.0f;
			effectLoopSource.Stop ();	
			bEffectLoopSoundAutoStop = false;
		}
	}
	
	public void PlaySE(SE_SOUND_TYPE _type) {		
		
		// Enum values past the end of the clip array are ignored rather than indexing out of
		// range.
		if(effectClipList == null || effectClipList.Length <= (int) _type) return;
		
		if(_type == SE_SOUND_TYPE.SE_DEAD)
			effectSource.Stop ();
			
		if(_type == SE_SOUND_TYPE.SE_FIRE_DAMAGE)
			effectSource.PlayOneShot(effectClipList[(int)_type], 0.3f);
		else
			effectSource.PlayOneShot(effectClipList[(int)_type], 0.6f);
	}
	
	private bool bBgmStop = false;
	private float stopCurTime = 0;
	
	public void PlayBGM(BGM_SOUND_TYPE _type) {
		if(bgmClipList == null || bgmClipList.Length <= (int) _type) return;
		bBgmStop = false;
		
		switch(_type) {
		case BGM_SOUND_TYPE.BGM_INGAME : bgmSource.volume = 1; break;
		case BGM_SOUND_TYPE.BGM_INGAME_MUSIC_NORMAL : 
		case BGM_SOUND_TYPE.BGM_INGAME_MUSIC_EMERGENCY : bgmSource.volume = 0.5f; break;
		case BGM_SOUND_TYPE.BGM_LOBBY : bgmSource.volume = 0.3f; break;		
		}
		
		// The per-track base level is kept so SetBgmVolume can rescale it later.
		currentBgmVolume = bgmSource.volume;
		Debug.Log(string.Format("bgm v : {0}", MonoSingleton<UserInfoManager>.instance.BGM_VOLUME));
		bgmSource.volume = bgmSource.volume * MonoSingleton<UserInfoManager>.instance.BGM_VOLUME;
		Debug.Log (_type);
		bgmSource.Stop();
		bgmSource.clip = bgmClipList[(int)_type];
		bgmSource.Play();		
	}
	
	public void PlaySeLoop(SE_SOUND_TYPE _type) {
		if(effectClipList == null || effectClipList.Length <= (int) _type) return;
		
		effectLoopSource.Stop ();
		effectLoopSource.clip = effectClipList[(int)_type];
		effectLoopSource.Play ();
	}	

	public void PlaySeLoopTargetTime(SE_SOUND_TYPE _type, float time) {
		if(effectLoopSource == null) return;
		
		// Arms the Update timer; after time seconds the loop source is stopped.
		targetTime = time;
		curTime = 0.0f;
		bEffectLoopSoundAutoStop = true;		
		
		effectLoopSource.Stop ();
		effectLoopSource.clip = effectClipList[(int)_type];
		effectLoopSource.Play ();
		
		bEffectLoopSoundAutoStop = true;
	}
	
	public void StopSeLoop() {
		if(effectLoopSource != null) {
			effectLoopSource.Stop ();
		}
	}
	
	public enum SE_SOUND_TYPE { 
		SE_POPUP,
		SE_MAN_BREATH,
		SE_WOOD_IMPACT,
		SE_CRASH_GLASS,
		SE_DOOR_CRASH,
		SE_DEAD,
		SE_FIRE_DAMAGE,
		SE_COIN,
		SE_FOOTSTEP,
		SE_EMERGENCYBELL,
		SE_CONTINUE,
		SE_LEVELUP,
		SE_RESULT,
		SE_START,
		SE_WOOD_SNAP,
		SE_INFERNO_HIT,
		SE_MAIN_EXPLOSION,
		SE_FLASH_OVER,
		SE_VICTORY_FANFARE,
		SE_WARRING_REMAIN_TIME,
		SE_CRITICAL,
		SE_METAL_FALLING,
		SE_COLLECT_GET,
		SE_DAMAGE
	};
	
	public enum BGM_SOUND_TYPE {
		BGM_LOBBY,
		BGM_INGAME,
		BGM_INGAME_MUSIC_NORMAL,
		BGM_INGAME_MUSIC_EMERGENCY
	};
	
	public void StopBGM() {
		if(bInitScene == false) return;
		
		bBgmStop = true;
		stopCurTime = 0;
	}
}
