using UnityEngine;

/// <summary>
/// The player's side of the gameplay and tutorial scenes, with the inspector values a scene gives:
/// the managers, the player on "PlayerRoot" with its camera, HUD and water missile, the UI spawn
/// manager and the "Anchor" the panels open under. Built inactive and woken together, as a scene
/// load does.
/// </summary>
public class PlayerScene
{
	public readonly GameManager game;
	public readonly PlayerObject player;
	public readonly PlayerController controller;
	public readonly PlayerCamera playerCamera;
	public readonly TimeManager time;
	public readonly SoundManager sound;
	public readonly DeployManager deploy;
	public readonly GameObject anchor;
	public readonly GameObject root;

	readonly System.Collections.Generic.List<GameObject> roots = new System.Collections.Generic.List<GameObject>();

	public PlayerScene(string level)
	{
		Application.LoadLevel(level);

		sound = Make("SoundManager").AddComponent<SoundManager>();
		sound.bgmSource = sound.gameObject.AddComponent<AudioSource>();
		sound.effectSource = sound.gameObject.AddComponent<AudioSource>();
		sound.effectLoopSource = sound.gameObject.AddComponent<AudioSource>();
		sound.bgmClipList = Clips(typeof(SoundManager.BGM_SOUND_TYPE));
		sound.effectClipList = Clips(typeof(SoundManager.SE_SOUND_TYPE));

		game = Make("GameManager").AddComponent<GameManager>();
		game.joystick = Make("Joystick").AddComponent<EasyJoystick>();
		game.resultPanel = Make("ResultPanel", null, false);

		time = Make("TimeManager").AddComponent<TimeManager>();
		time.timeTable = new int[] { 180, 150, 120 };
		time.timeLabel = Make("TimeLabel").AddComponent<UILabel>();
		time.alertTimeLabel = Make("AlertTimeLabel").AddComponent<UILabel>();
		time.warringScreenSprite = Make("WarringScreen").AddComponent<TweenColor>();
		time.warringScreenSprite.gameObject.AddComponent<UISprite>();

		deploy = Make("DeployManager").AddComponent<DeployManager>();
		deploy.prefabList = new GameObject[0];

		root = Make("PlayerRoot");
		root.AddComponent<Rigidbody>();
		root.AddComponent<CapsuleCollider>();
		root.AddComponent<AnimationController>();
		player = root.AddComponent<PlayerObject>();
		controller = root.AddComponent<PlayerController>();
		player.playerController = controller;
		player.playerEquip = root.AddComponent<PlayerEquip>();
		player.hpSlider = Make("HpSlider").AddComponent<UISlider>();
		player.hpLabel = Make("HpLabel").AddComponent<UILabel>();
		player.damageSprite = Make("DamageSprite").AddComponent<UISprite>();
		player.damageSpriteForFlash = Make("DamageFlash").AddComponent<UISprite>();

		GameObject missile = new GameObject("WaterMissile", typeof(WaterMissile), typeof(Rigidbody), typeof(SphereCollider));
		controller.waterMissile = Host.MakePrefab(missile);

		GameObject cameraObject = Make("Main Camera", root.transform);
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		cameraObject.transform.localPosition = new Vector3(0, 2, -5);
		playerCamera = cameraObject.AddComponent<PlayerCamera>();
		player.playerCamera = playerCamera;

		anchor = Make("Anchor");
		UISpawnManager spawn = Make("UiSpawnManager").AddComponent<UISpawnManager>();
		spawn.parentPanel = anchor;
		spawn.playerHead = Make("PlayerHead", root.transform);
		spawn.flowTextLabel = Host.MakePrefab(new GameObject("FlowText", typeof(UILabel), typeof(FlowText)));
		spawn.targetMark = Host.MakePrefab(new GameObject("TargetMark", typeof(TargetMark)));
		spawn.targetMakrForTutorial = spawn.targetMark;
		spawn.warringIcon = Make("WarringIcon", null, false).AddComponent<WarringIcon>();
	}

	// Wakes the scene's objects, after their fields are set, as a scene load does.
	public PlayerScene Wake()
	{
		foreach (GameObject go in roots)
			go.SetActive(true);
		return this;
	}

	// A scene object: a root stays asleep until Wake, or stays inactive when the scene has it so.
	public GameObject Make(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			return go;
		}
		go.SetActive(false);
		if (active)
			roots.Add(go);
		return go;
	}

	public static void Frames(int count, float deltaTime = 0.1f)
	{
		for (int i = 0; i < count; i++)
			Host.Frame(deltaTime);
	}

	static AudioClip[] Clips(System.Type names)
	{
		string[] list = System.Enum.GetNames(names);
		AudioClip[] clips = new AudioClip[list.Length];
		for (int i = 0; i < list.Length; i++)
			clips[i] = new AudioClip { name = list[i] };
		return clips;
	}
}
