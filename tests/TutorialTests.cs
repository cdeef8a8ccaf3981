/*
 * Tests the popup panels and the tutorial flow against the game's own data folder. Tutorial builds
 * a fire-side scene with the TutorialManager, its arrows and its water button, and offers Walk,
 * TurnCamera and PutOut to do what each step asks. Ok presses the only open popup and returns its
 * text, so a test walks the steps by pairing each Ok with the expected localized string. Steps
 * advance by distance, a 3 s timer, damage or a fire going out, so each check depends on the
 * frames spent between the Ok calls.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TutorialTests : LevelFileTest
{
	class Receiver : MonoBehaviour
	{
		public string answer;

		/// <summary>
		/// Records the popup's answer so the test can see that the callback ran and with what
		/// value.
		/// </summary>
		void OnAnswer(bool ok) { answer = "OnAnswer " + ok; }
	}

	// Popups and the tutorial use the game's own data folder: the shipped tutorial level (stage 1,
	// sub-stage 0), the English strings and the panels.
	public TutorialTests()
	{
		Application.dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
	}

	static UiPanelManager Panels { get { return MonoSingleton<UiPanelManager>.instance; } }

	static string Text(string key) { return Localization.instance.Get(key); }

	static PopupMessagePanel[] Popups()
	{
		return Object.FindObjectsOfType(typeof(PopupMessagePanel)).Cast<PopupMessagePanel>().ToArray();
	}

	// Presses OK on the one popup open and gives its message.
	static string Ok()
	{
		// Assert.Single also fails the test when no popup, or more than one, is open.
		PopupMessagePanel popup = Assert.Single(Popups());
		popup.SendMessage("OnClick");
		return popup.GetComponent<UILabel>().text;
	}

	static Vector3 Mark()
	{
		return ((TargetMark)Assert.Single(Object.FindObjectsOfType(typeof(TargetMark)))).transform.position;
	}

	[Fact]
	public void PopupShowsItsMessageUnderTheAnchorAndOkAnswersTheReceiver()
	{
		GameObject anchor = new GameObject("Anchor");
		Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
		Panels.ShowPopupMessagePanel("Plain", receiver.gameObject, true, "OnAnswer");
		Panels.ShowPopupMessagePanelForPurchase("Bought", receiver.gameObject, true, "OnAnswer");
		Panels.ShowPopupMessagePanelForTutorial("Learn", receiver.gameObject, true, "OnAnswer");

		PopupMessagePanel[] popups = Popups();
		Assert.Equal(new[] { "Plain", "Bought", "Learn" }, popups.Select(p => p.GetComponent<UILabel>().text));
		// All three kinds attach under Anchor, and the purchase popup sits at z = -250.
		Assert.All(popups, p => Assert.Same(anchor.transform, p.transform.parent));
		Assert.Equal(-250f, popups[1].transform.localPosition.z);

		// OK on the purchase popup calls OnAnswer(true) on the receiver and closes only that
		// popup.
		popups[1].SendMessage("OnClick");
		Assert.Equal("OnAnswer True", receiver.answer);
		Assert.Equal(2, Popups().Length);
	}

	[Fact]
	public void OnlyThePurchasePanelCanBeCreated()
	{
		GameObject anchor = new GameObject("Anchor");
		Panels.CreatePanel(UiPanelManager.PANEL_INDEX.PURCHASE);
		Assert.Equal("PurchasePanel(Clone)", anchor.transform.GetChild(0).name);

		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		// The popup-message panel has no prefab, so creating it logs an error and adds no child.
		Panels.CreatePanel(UiPanelManager.PANEL_INDEX.POPUP_MESSAGE);
		Console.SetOut(console);
		Assert.Contains("Error: uipanelmanager prefab null", log.ToString());
		Assert.Equal(1, anchor.transform.childCount);
	}

	class Tutorial
	{
		public readonly PlayerScene scene;
		public readonly TutorialManager manager;

		// The tutorial scene: its level is stage 1, sub-stage 0, and it shows no time limit.
		public Tutorial()
		{
			scene = new PlayerScene("Tutorial").FireSide();
			scene.time.timeLabel = null;
			manager = scene.Make("TutorialManager").AddComponent<TutorialManager>();
			manager.joystick = scene.game.joystick;
			manager.controlJoystickArrow = scene.Make("JoystickArrow", null, false);
			manager.controlTouchArrow = scene.Make("TouchArrow", null, false);
			manager.controlWaterChangeArrow = scene.Make("WaterChangeArrow", null, false);
			manager.waterButton = scene.Make("WaterButton").AddComponent<WaterButton>();
			// The stage is set before Wake so that the scene loads the tutorial level.
			MonoSingleton<SceneDataManager>.instance.SetStage(1, 0);
			scene.Wake();
			Panel(false);
			// Seven frames let the first popup open.
			PlayerScene.Frames(7);
		}

		// Walks the player sideways, away from the fires, for the given frames.
		public void Walk(int frames)
		{
			scene.controller.moveAxis = new Vector2(1, 0);
			PlayerScene.Frames(frames);
			// Input is zeroed afterwards so later frames don't keep moving the player.
			scene.controller.moveAxis = new Vector2(0, 0);
		}

		public void TurnCamera(int frames)
		{
			scene.playerCamera.turnAxis = 1;
			PlayerScene.Frames(frames);
			scene.playerCamera.turnAxis = 0;
		}

		// Turns the water on and lets its missiles hit the fire, as physics would, until it is out.
		public void PutOut(GameObject fire)
		{
			scene.playerCamera.Tap();
			while (fire != null)
			{
				Host.Frame(0.1f);
				// The newest sphere collider is taken to be the latest water missile; the loop
				// only ends once the fire is destroyed.
				Object missile = Object.FindObjectsOfType(typeof(SphereCollider)).Last();
				fire.SendMessage("OnTriggerEnter", missile);
			}
			PlayerScene.Frames(1);
		}
	}

	// OK on each popup and doing what it asks walks the tutorial to the lobby.
	[Fact]
	public void TutorialIsWalkedFromStartToTheLobby()
	{
		Tutorial tutorial = new Tutorial();
		PlayerScene scene = tutorial.scene;
		Assert.Equal("PopupmessagePanel(Clone)", Assert.Single(Popups()).name);
		// Each Ok pairs with the next step's message, and the walking and turning between them
		// cover each step's distance.
		Assert.Equal(Text("tutorial_start"), Ok());
		Assert.Equal(Text("tutorial_control_joystick"), Ok());
		Assert.True(scene.game.joystick.visible);
		tutorial.Walk(7);

		Assert.Equal(Text("tutorial_control_camera"), Ok());
		Assert.Equal(Text("tutorial_water_on_off"), Ok());
		tutorial.TurnCamera(12);

		Assert.Equal(Text("tutorial_switch_speed"), Ok());
		tutorial.Walk(7);
		// The walk marks the water step as done in the controller.
		Assert.True(scene.controller.bTutorialWaterOk);

		Assert.Equal(Text("tutorial_small_fire"), Ok());
		// The target mark sits on the small fire, then on the next tutorial fire once the first is
		// out.
		Assert.Equal(scene.deploy.GetTutorialFireObject().transform.position, Mark());
		tutorial.PutOut(scene.deploy.GetTutorialFireObject());
		Assert.Equal(Text("tutorial_small_fire_end"), Ok());
		Assert.Equal(scene.deploy.GetTutorialFireObject().transform.position, Mark());
		Assert.True(tutorial.manager.controlWaterChangeArrow.activeSelf);
		// The arrow points at the water button; switching the nozzle shows the joystick again for
		// the big fire.
		tutorial.manager.waterButton.SendMessage("OnClick");
		PlayerScene.Frames(1);
		Assert.True(scene.game.joystick.visible);
		tutorial.PutOut(scene.deploy.GetTutorialFireObject());

		Assert.Equal(Text("tutorial_big_fire_end"), Ok());
		// Putting out the big fire records the tutorial as cleared before the last popup, whose OK
		// loads MainLobby.
		Assert.True(MonoSingleton<UserInfoManager>.instance.IsClearedTutorial());
		Assert.Equal(Text("tutorial_end"), Ok());
		Assert.Equal("MainLobby", Application.loadedLevelName);
	}

	// A step ends once, by its distance or its 3 s timer, whichever comes first.
	[Fact]
	public void EachStepEndsOnceByDistanceOrTimer()
	{
		Tutorial tutorial = new Tutorial();
		Ok();
		Ok();
		// The walk ends the joystick step by distance; the 30 frames after it must not end a
		// further step, as the single-popup checks show.
		tutorial.Walk(7);
		PlayerScene.Frames(30);
		// Confirmed with the camera more than 6 units from the player, the camera step still waits.
		tutorial.scene.playerCamera.transform.localPosition = new Vector3(0, 4, -8);
		Assert.Equal(Text("tutorial_control_camera"), Ok());
		PlayerScene.Frames(1);
		Assert.Equal(Text("tutorial_water_on_off"), Ok());
		// Thirty-one frames end this step by its timer rather than by distance.
		PlayerScene.Frames(31);
		Assert.Equal(Text("tutorial_switch_speed"), Ok());
		tutorial.Walk(7);
		PlayerScene.Frames(30);
		Assert.Equal(Text("tutorial_small_fire"), Ok());
	}

	[Fact]
	public void DamagePausesTheTutorialOnceUntilOk()
	{
		Tutorial tutorial = new Tutorial();
		Ok();
		Ok();
		tutorial.Walk(2);
		// The first damage pauses time and opens a damage popup, and its OK resumes time.
		PlayerScene.Frames(10);
		tutorial.scene.player.DecreaseHp(5);
		PlayerScene.Frames(1);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(Text("tutorial_damage"), Ok());
		Assert.Equal(1f, Time.timeScale);

		// A second hit neither pauses time nor opens a popup.
		tutorial.scene.player.DecreaseHp(5);
		PlayerScene.Frames(1);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Popups());
	}

	[Fact]
	public void WaterIsKeptOffUntilTheCameraStep()
	{
		Tutorial tutorial = new Tutorial();
		PlayerController controller = tutorial.scene.controller;
		Ok();
		Ok();
		// Water power set before the camera step is reset to 0 within a frame; after the walk it
		// stays as set.
		controller.waterPower = 1;
		PlayerScene.Frames(1);
		Assert.Equal(0f, controller.waterPower);

		tutorial.Walk(7);
		controller.waterPower = 1;
		PlayerScene.Frames(1);
		Assert.Equal(1f, controller.waterPower);
	}
}
