/*
 * Drives a stage round end to end and checks what the player sees and hears: hp, healing, death,
 * the water shot, the time limit, sound levels, lighting and tweened movers. Each test builds its
 * scene through Round or PlayerScene. It pushes input through the controller, camera taps,
 * collision messages or direct calls, then advances time with PlayerScene.Frames or Host.Frame
 * before asserting. Saved counters such as plays, deaths, exp and total damage are read back
 * through the UserInfoManager singleton, which is how a round's side effects on the save are
 * checked.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : LevelFileTest
{
	/// <summary>
	/// Shortcut to the shared user data singleton; tests set equipment through it before a round
	/// and read saved counters after one.
	/// </summary>
	static UserInfoManager User { get { return MonoSingleton<UserInfoManager>.instance; } }

	// A round on an empty stage 1, sub-stage 1 (time limit 180 s).
	static PlayerScene Round()
	{
		return Play(() => { });
	}

	static string Played(AudioSource source)
	{
		// Gives null when the source has played nothing, so an assertion on the name fails on a
		// mismatch instead of throwing.
		return source.lastPlayed != null ? source.lastPlayed.name : null;
	}

	static GameObject DamageObject(float damage)
	{
		// The test relies on the player treating an object with this tag and a GimmickObject as a
		// damage source carrying that damage value.
		GameObject go = new GameObject("Beam");
		go.tag = "DamageObject";
		go.AddComponent<GimmickObject>().damage = damage;
		return go;
	}

	static void Hit(PlayerScene scene, float damage)
	{
		GameObject beam = DamageObject(damage);
		// Delivers the hit as a physics contact would, by sending the collision message to the
		// player's root, so the real handler runs without a physics step.
		scene.root.SendMessage("OnCollisionEnter", new Collision(beam));
		// Removing the beam keeps it from lingering into the later frames of the test.
		Object.Destroy(beam);
	}

	// Damage shows on the slider, label and flash with a sound, heals after 2.5 s at the equipment's
	// rate, and death ends the round.
	[Fact]
	public void PlayerIsHurtHealsAndDiesEndingTheRound()
	{
		PlayerScene scene = Round();
		PlayerObject player = scene.player;
		Assert.True(scene.game.IsGameStart());
		Assert.Equal("BGM_INGAME_MUSIC_NORMAL", Played(scene.sound.bgmSource));
		// The round started by Round counts as the first play of stage 1, sub-stage 1.
		Assert.Equal(1, User.GetPlayCount());
		Assert.Equal("10/10", player.hpLabel.text);

		// 3 damage of 10 hp: the label and slider drop to 7 and 0.7, and the damage overlay's
		// alpha equals the lost fraction, 0.3.
		Hit(scene, 3);
		Assert.Equal("7/10", player.hpLabel.text);
		Assert.Equal(0.7f, player.hpSlider.sliderValue, 3);
		Assert.Equal(0.3f, player.damageSprite.alpha, 3);
		Assert.Equal("SE_DAMAGE", Played(scene.sound.effectSource));
		Assert.Equal(AnimationController.CharacterState.Damaged, scene.root.GetComponent<AnimationController>().currentState);
		// The flash sprite only lights up a frame or two after the hit.
		PlayerScene.Frames(2);
		Assert.True(player.damageSpriteForFlash.alpha > 0);

		// Twenty-six frames after the hit, hp is still 7 while the breath sound shows that healing
		// has begun; ten more frames add one hp.
		PlayerScene.Frames(24);
		Assert.Equal("7/10", player.hpLabel.text);
		Assert.Equal("SE_MAN_BREATH", Played(scene.sound.effectSource));
		PlayerScene.Frames(10);
		Assert.Equal("8/10", player.hpLabel.text);

		// Exp is added before the fatal hit, and the check after Host.Reset shows that ending the
		// round by death saved it.
		scene.game.AddExp(5);
		// 20 damage is more than the 7 or 8 hp left; the label stops at 0 rather than going
		// negative.
		Hit(scene, 20);
		PlayerScene.Frames(1);
		Assert.Equal("0/10", player.hpLabel.text);
		Assert.Equal("SE_DEAD", Played(scene.sound.effectSource));
		Assert.Equal(1, User.GetDeathCount());
		Assert.False(scene.game.IsGameStart());
		Assert.Equal(AnimationController.CharacterState.Die, scene.root.GetComponent<AnimationController>().currentState);
		Assert.True(scene.game.resultPanel.activeSelf);
		// The time label is captured at death; 20 more frames must leave it unchanged, so the
		// countdown stops with the round.
		string shown = scene.time.GetTimeLabelText();
		PlayerScene.Frames(20);
		Assert.Equal(shown, scene.time.GetTimeLabelText());

		// The round's exp was saved when it ended.
		Host.Reset();
		Assert.Equal(5, User.GetUserExp());
	}

	// The suit's recovery rate of 1 doubles the healing: half a second heals one hp.
	[Fact]
	public void EquipmentRaisesTheHealingRate()
	{
		// Equipped before the round starts, so the player's max hp and recovery rate include the
		// suit; max hp becomes 50.
		User.AddEquipItem(EquipItem.ITEM_CATEGORY.SUIT, EquipItem.ITEM_INDEX.FIRE_SUIT);
		PlayerScene scene = Round();
		Hit(scene, 3);
		// The same 3 damage as above leaves 47 after 25 frames, and with the doubled rate 5 more
		// frames add a point instead of 10.
		PlayerScene.Frames(25);
		Assert.Equal("47/50", scene.player.hpLabel.text);
		PlayerScene.Frames(5);
		Assert.Equal("48/50", scene.player.hpLabel.text);
	}

	[Fact]
	public void DamageWithinOneWholeHpOrDuringTheFlashIsNotCounted()
	{
		PlayerScene scene = Round();
		// The fractional hit, the small hit and the two larger ones below take 3 hp in all,
		// leaving 7 of 10, while the checks show how much of it is counted.
		scene.player.DecreaseHp(0.5f);
		PlayerScene.Frames(10);
		// The coin sound is played just before the 0.25 damage; it still being the last sound
		// afterwards shows that this small hit played no damage sound.
		scene.sound.PlaySE(SoundManager.SE_SOUND_TYPE.SE_COIN);
		scene.player.DecreaseHp(0.25f);
		Assert.Equal("SE_COIN", Played(scene.sound.effectSource));
		scene.player.DecreaseHp(1.25f);
		scene.player.DecreaseHp(1f);
		Assert.Equal("7/10", scene.player.hpLabel.text);

		// GameClear writes the round's damage total, and only 1.75 of the 3 hp taken reaches it.
		scene.player.GameClear();
		Assert.Equal(1.75f, User.GetTotalDamage());
	}

	[Fact]
	public void TutorialHpStopsAtOneAndIsNotSaved()
	{
		PlayerScene scene = Round();
		// Tutorial settings give 500 max hp; a 1000-point hit leaves 1 hp and the round still
		// running.
		scene.player.TutorialSetting();
		scene.player.DecreaseHp(1000);
		Assert.Equal("1/500", scene.player.hpLabel.text);
		Assert.True(scene.game.IsGameStart());

		scene.player.GameClear();
		// The saved total stays at -1, so tutorial damage is never recorded.
		Assert.Equal(-1f, User.GetTotalDamage());
	}

	[Fact]
	public void NoDamageBeforeTheRoundNorInNoDamageModeUntilMovedForItsTime()
	{
		// The round is built by hand, rather than through Round, so the player can be damaged
		// before GameStart.
		SaveEmptyLevels(1, 0, 1);
		PlayerScene scene = new PlayerScene("gameplay").Wake();
		Host.Frame(0.1f);
		scene.player.Reset();
		scene.deploy.Load(1, 1);
		Host.Frame(0.1f);
		// Damage before GameStart is ignored and hp stays full.
		scene.player.DecreaseHp(5);
		Assert.Equal("10/10", scene.player.hpLabel.text);

		scene.game.GameStart();
		Host.Frame(0.1f);
		// No-damage mode holds through 20 frames while the player stands still.
		scene.player.NoDamageMode();
		PlayerScene.Frames(20);
		scene.player.DecreaseHp(5);
		Assert.Equal("10/10", scene.player.hpLabel.text);

		// One unit of movement followed by 11 frames ends the mode, and the same 5 damage now
		// halves hp.
		scene.root.transform.position += Vector3.forward;
		PlayerScene.Frames(11);
		scene.player.DecreaseHp(5);
		Assert.Equal("5/10", scene.player.hpLabel.text);
	}

	[Fact]
	public void EachExtraItemRaisesItsStatByTheTableRate()
	{
		PlayerScene scene = Round();
		// The items are set after the round began, and the GameStart call that follows applies
		// them, raising max hp from 10 to 15.
		User.SetExtraItem(ExtraItemPanel.EXTRAITEM.ITEM_1, true);
		User.SetExtraItem(ExtraItemPanel.EXTRAITEM.ITEM_2, true);
		User.SetExtraItem(ExtraItemPanel.EXTRAITEM.ITEM_3, true);
		User.SetExtraItem(ExtraItemPanel.EXTRAITEM.ITEM_4, true);
		scene.game.GameStart();
		Assert.Equal("15/15", scene.player.hpLabel.text);

		// Half a second of full sideways input moves the player to x = 6, and the shot fired by
		// the tap carries the raised damage and speed.
		scene.controller.moveAxis = new Vector2(1, 0);
		scene.playerCamera.Tap();
		Host.Frame(0.5f);
		Assert.Equal(6f, scene.root.transform.position.x, 3);
		WaterMissile missile = Object.FindObjectOfType(typeof(WaterMissile)) as WaterMissile;
		Assert.Equal(18f, missile.Damage);
		// The expected z velocity is the table speed 1819 times 0.5, compared to one decimal
		// place.
		Assert.Equal(1819f * 0.5f, missile.GetComponent<Rigidbody>().velocity.z, 1);
	}

	// The water shoots straight jets until the nozzle button switches to the spray.
	[Fact]
	public void WaterButtonSwitchesTheNozzleOfTheWaterShot()
	{
		PlayerScene scene = Round();
		WaterButton button = new GameObject("WaterButton").AddComponent<WaterButton>();
		scene.playerCamera.Tap();
		Host.Frame(0.1f);
		GameObject jet = (Object.FindObjectOfType(typeof(WaterMissile)) as WaterMissile).gameObject;
		// A straight jet is on layer 4 and untagged; only the spray carries the WaterSpray tag.
		Assert.Equal(4, jet.layer);
		Assert.Equal("Untagged", jet.tag);

		// While the button is locked a click leaves the nozzle on the jet; once unlocked the same
		// click switches to spray.
		button.SetLock(true);
		button.SendMessage("OnClick");
		Assert.False(scene.player.IsShotSpray());
		button.SetLock(false);
		button.SendMessage("OnClick");
		Assert.True(scene.player.IsShotSpray());
		Host.Frame(0.1f);
		Assert.Contains(Object.FindObjectsOfType(typeof(WaterMissile)), m => ((WaterMissile)m).tag == "WaterSpray");

		// A second tap turns the water off, and within 15 frames every missile is gone.
		scene.playerCamera.Tap();
		PlayerScene.Frames(15);
		Assert.Null(Object.FindObjectOfType(typeof(WaterMissile)));
	}

	// The label counts down in mm:ss, then bare seconds; alerts once at 60 and 30 s; time over ends the round.
	[Fact]
	public void TimeLimitCountsDownAlertsAndEndsTheRound()
	{
		PlayerScene scene = Round();
		// Stage 1, sub-stage 1 gives 180 s; each frame below is one second long.
		Assert.Equal(180, scene.time.GetLimitTime());
		PlayerScene.Frames(29, 1f);
		Assert.Equal("02:30", scene.time.GetTimeLabelText());
		// Near the 60 s mark the warning loop starts and the music switches to the emergency
		// track.
		PlayerScene.Frames(90, 1f);
		Assert.Equal("SE_WARRING_REMAIN_TIME", Played(scene.sound.effectLoopSource));
		Assert.Equal("BGM_INGAME_MUSIC_EMERGENCY", Played(scene.sound.bgmSource));
		// Putting the normal music back and waiting 0.75 s shows that the alert does not fire
		// again.
		scene.sound.PlayBGM(SoundManager.BGM_SOUND_TYPE.BGM_INGAME_MUSIC_NORMAL);
		PlayerScene.Frames(3, 0.25f);
		Assert.Equal("BGM_INGAME_MUSIC_NORMAL", Played(scene.sound.bgmSource));
		// With 25 s left the label shows bare seconds in red, and the round is still running.
		PlayerScene.Frames(35, 1f);
		Assert.Equal("25", scene.time.GetTimeLabelText());
		Assert.Equal(Color.red, scene.time.timeLabel.color);
		Assert.True(scene.game.IsGameStart());
		// 26 more seconds pass zero and the round ends as it does at death, with the result panel
		// and the die animation.
		PlayerScene.Frames(26, 1f);
		Assert.False(scene.game.IsGameStart());
		Assert.True(scene.game.resultPanel.activeSelf);
		Assert.Equal(AnimationController.CharacterState.Die, scene.root.GetComponent<AnimationController>().currentState);
	}

	[Fact]
	public void TheFreeStageNeverCountsDown()
	{
		PlayerScene scene = Round();
		// GameStart after the free stage is chosen runs the round on it; 200 s later the label
		// reads 99:99 and the round still runs.
		MonoSingleton<SceneDataManager>.instance.SetStage(1, (int)stageDiffcult.FREE_STAGE);
		scene.game.GameStart();
		PlayerScene.Frames(200, 1f);
		Assert.Equal("99:99", scene.time.GetTimeLabelText());
		Assert.True(scene.game.IsGameStart());
	}

	[Fact]
	public void ClearTimeAddsTheTimeUsedBeforeAContinue()
	{
		PlayerScene scene = Round();
		PlayerScene.Frames(40, 1f);
		// 40 s are used, the continue resets the timer and 20 more seconds pass; the clear time
		// adds both parts to give 60.
		scene.time.ContinueReset();
		scene.time.StartTimeCheck();
		PlayerScene.Frames(20, 1f);
		Assert.Equal(60, scene.time.GetClearTime());
	}

	// Effects play on the effect source, music at its track's level times the user's volume.
	[Fact]
	public void SoundPlaysEffectsAndMusicAtTheUserVolume()
	{
		SoundManager sound = new PlayerScene("gameplay").Wake().sound;
		sound.PlaySE(SoundManager.SE_SOUND_TYPE.SE_COIN);
		Assert.Equal("SE_COIN", Played(sound.effectSource));
		// Each effect plays at its own volume scale: 0.6 for the coin and 0.3 for fire damage.
		Assert.Equal(0.6f, sound.effectSource.lastVolumeScale);
		sound.PlaySE(SoundManager.SE_SOUND_TYPE.SE_FIRE_DAMAGE);
		Assert.Equal(0.3f, sound.effectSource.lastVolumeScale);

		User.BGM_VOLUME = 0.5f;
		sound.PlayBGM(SoundManager.BGM_SOUND_TYPE.BGM_LOBBY);
		// The lobby track's level of 0.3 times the user volume of 0.5 gives 0.15.
		Assert.Equal(0.15f, sound.bgmSource.volume, 3);
		Assert.True(sound.bgmSource.isPlaying);
		// Changing the user volume while the track plays updates the source at once, to 0.3 × 1.
		User.BGM_VOLUME = 1f;
		Assert.Equal(0.3f, sound.bgmSource.volume, 3);
	}

	// A loop armed to stop also stops a loop played after it; the music fades out in a second,
	// unless a new track starts.
	[Fact]
	public void TheLoopStopsByItselfAndTheMusicFadesOut()
	{
		SoundManager sound = new PlayerScene("gameplay").Wake().sound;
		// The warning loop is armed to stop after 2 s; the bell loop takes the same source at 1 s,
		// yet the source stops at 2.25 s, so a new loop does not clear the earlier timer.
		sound.PlaySeLoopTargetTime(SoundManager.SE_SOUND_TYPE.SE_WARRING_REMAIN_TIME, 2f);
		PlayerScene.Frames(4, 0.25f);
		sound.PlaySeLoop(SoundManager.SE_SOUND_TYPE.SE_EMERGENCYBELL);
		PlayerScene.Frames(4, 0.25f);
		Assert.True(sound.effectLoopSource.isPlaying);
		PlayerScene.Frames(1, 0.25f);
		Assert.False(sound.effectLoopSource.isPlaying);

		// StopBGM fades the volume from 1 to 0.5 in half a second and stops the source at 1 s.
		sound.PlayBGM(SoundManager.BGM_SOUND_TYPE.BGM_INGAME);
		sound.StopBGM();
		PlayerScene.Frames(2, 0.25f);
		Assert.Equal(0.5f, sound.bgmSource.volume);
		PlayerScene.Frames(2, 0.25f);
		Assert.False(sound.bgmSource.isPlaying);

		// A track started right after StopBGM cancels the fade: 2 s later it still plays at full
		// volume.
		sound.StopBGM();
		sound.PlayBGM(SoundManager.BGM_SOUND_TYPE.BGM_INGAME);
		PlayerScene.Frames(8, 0.25f);
		Assert.True(sound.bgmSource.isPlaying);
		Assert.Equal(1f, sound.bgmSource.volume);
	}

	[Fact]
	public void ExtraPanelHidesTheJoystick()
	{
		PlayerScene scene = new PlayerScene("gameplay").Wake();
		// The panel object is given inactive, and the manager is activated only after its field is
		// set.
		StageSelectManager manager = scene.Make("StageSelectManager").AddComponent<StageSelectManager>();
		manager.extraPanel = scene.Make("ExtraPanel", null, false);
		manager.gameObject.SetActive(true);
		// Showing the extra panel hides the joystick; the next GameStart shows it again.
		manager.ShowExtraPanel();
		Assert.False(scene.game.joystick.visible);
		Assert.True(manager.extraPanel.activeSelf);

		Host.Frame(0.1f);
		scene.game.GameStart();
		Assert.True(scene.game.joystick.visible);
	}

	[Fact]
	public void LightDimsOnScreensNarrowerThanAspect1_4()
	{
		// With the test's default screen size the light is dimmed to 0.4.
		Light light = new GameObject("Light", typeof(Light), typeof(IPadCustomLighting)).GetComponent<Light>();
		Host.Frame(0.1f);
		Assert.Equal(0.4f, light.intensity);

		// 1410 × 1000 is an aspect of 1.41, just above 1.4, so a new light keeps full intensity.
		Screen.width = 1410;
		Screen.height = 1000;
		light = new GameObject("Light", typeof(Light), typeof(IPadCustomLighting)).GetComponent<Light>();
		Host.Frame(0.1f);
		Assert.Equal(1f, light.intensity);
	}

	static MoveHelperByiTween Mover(MoveHelperByiTween.MOVE_TYPE type)
	{
		GameObject go = new GameObject(type.ToString());
		// Created inactive so that type, ease and position are set before enabling starts the
		// tween; every mover rests at (10, 10, 0).
		go.SetActive(false);
		go.transform.position = new Vector3(10, 10, 0);
		MoveHelperByiTween mover = go.AddComponent<MoveHelperByiTween>();
		mover.type = type;
		mover.easeType = iTween.EaseType.linear;
		return mover;
	}

	// Enabled, it starts offset against its direction and tweens back to where it stood, then turns off.
	[Fact]
	public void MoveHelperTweensBackToItsRestThenDisablesItself()
	{
		MoveHelperByiTween mover = Mover(MoveHelperByiTween.MOVE_TYPE.UP);
		mover.bAutoDisable = true;
		mover.gameObject.SetActive(true);
		// An UP mover starts two units below its rest and reaches it within 7 frames.
		Assert.Equal(new Vector3(10, 8, 0), mover.transform.position);
		PlayerScene.Frames(7);
		Assert.Equal(new Vector3(10, 10, 0), mover.transform.position);
		// bAutoDisable then switches it off; enabling it again must start a new tween rather than
		// turn it straight off.
		PlayerScene.Frames(20);
		Assert.False(mover.gameObject.activeSelf);
		mover.gameObject.SetActive(true);
		PlayerScene.Frames(1);
		Assert.True(mover.gameObject.activeSelf);
	}

	[Fact]
	public void MoveHelperLoopsAndPingPongsOrMovesFrom()
	{
		MoveHelperByiTween loop = Mover(MoveHelperByiTween.MOVE_TYPE.RIGHT);
		loop.loopType = MoveHelperByiTween.LOOPTYPE.LOOP;
		MoveHelperByiTween pingPong = Mover(MoveHelperByiTween.MOVE_TYPE.RIGHT);
		pingPong.loopType = MoveHelperByiTween.LOOPTYPE.PINGPONG;
		MoveHelperByiTween from = Mover(MoveHelperByiTween.MOVE_TYPE.RIGHT);
		from.bMoveTo = false;
		loop.gameObject.SetActive(true);
		pingPong.gameObject.SetActive(true);
		from.gameObject.SetActive(true);
		// After 8 frames the looping mover is at 11.2, the ping-pong one has turned back to 10.8,
		// and the one with bMoveTo false is at 12, two units right of its rest.
		PlayerScene.Frames(8);

		Assert.Equal(11.2f, loop.transform.position.x, 2);
		Assert.Equal(10.8f, pingPong.transform.position.x, 2);
		Assert.Equal(12f, from.transform.position.x, 2);
	}
}
