using UnityEngine;

/// <summary>
/// The gameplay and tutorial scenes, with the inspector values a scene gives: the managers, the
/// player on "PlayerRoot" with its camera, HUD and water missile, the UI spawn manager and the
/// "Anchor" the panels open under, and (FireSide) the deploy prefabs, effects, pick-ups and HUD
/// templates. Built inactive and woken together, as a scene load does. The example and the tests
/// both build their scenes with it.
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
	public readonly UISpawnManager spawn;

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
		root.tag = "Player";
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

		controller.waterMissile = Prefab("WaterMissile", typeof(WaterMissile), typeof(Rigidbody), typeof(SphereCollider));

		GameObject cameraObject = Make("Main Camera", root.transform);
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		cameraObject.transform.localPosition = new Vector3(0, 2, -5);
		playerCamera = cameraObject.AddComponent<PlayerCamera>();
		player.playerCamera = playerCamera;

		anchor = Make("Anchor");
		spawn = Make("UiSpawnManager").AddComponent<UISpawnManager>();
		spawn.parentPanel = anchor;
		spawn.playerHead = Make("PlayerHead", root.transform);
		spawn.flowTextLabel = Prefab("FlowText", typeof(UILabel), typeof(FlowText));
		spawn.targetMark = Prefab("TargetMark", typeof(TargetMark));
		spawn.targetMakrForTutorial = spawn.targetMark;
		spawn.warringIcon = Make("WarringIcon", null, false).AddComponent<WarringIcon>();
	}

	// The gameplay scene of a stage: the stage select panel in game mode loads it and starts the round.
	public static PlayerScene Gameplay(int stage, int subStage)
	{
		PlayerScene scene = new PlayerScene("gameplay").FireSide();
		MonoSingleton<SceneDataManager>.instance.SetStage(stage, subStage);
		StageSelectPanel panel = scene.Make("StageSelectPanel").AddComponent<StageSelectPanel>();
		panel.bMapToolMode = false;
		panel.stagePopup = panel.gameObject.AddComponent<UIPopupList>();
		panel.subStagePopup = scene.Make("SubStagePopup").AddComponent<UIPopupList>();
		scene.Wake();
		Host.Frame(0.1f);
		return scene;
	}

	// The fire side of the gameplay scene: what the deploy, effect, drop and UI spawn managers are given.
	public PlayerScene FireSide()
	{
		deploy.prefabList = DeployPrefabs();
		Make("EffectManager").AddComponent<EffectManager>().effectList = new[] { Prefab("Hit"), Prefab("CriticalHit"), Prefab("Explosion") };
		DropItemManager drops = Make("DropItemManager").AddComponent<DropItemManager>();
		drops.dropItemList = new[] { Prefab("Coin") };
		drops.collectionItemList = new[] { Prefab("FamilyPhoto"), Prefab("TeddyBear"), Prefab("PocketWatch"), Prefab("FireMedal"), Prefab("OldDiary") };
		spawn.flowTextLabelImage = Prefab("CriticalText", typeof(UILabel), typeof(FlowText));
		spawn.flowTextLabelBackground = Prefab("CriticalBackground", typeof(UISprite), typeof(FlowText));
		spawn.countObject = Prefab("Count", typeof(UILabel), typeof(FlowText));
		return this;
	}

	/// <summary>
	/// The scene's prefab per DeployBaseObject.OBJECT_TYPE: the fires (particles, smoke, camera
	/// check, map item), the gimmick, the event fire marker and the event fire trigger.
	/// </summary>
	public static GameObject[] DeployPrefabs()
	{
		GameObject gimmick = Prefab("Gimmick", typeof(BoxCollider), typeof(GimmickObject));
		gimmick.layer = LayerMask.NameToLayer("Gimmick");
		GameObject marker = Prefab("EventFireSpread", typeof(MeshRenderer), typeof(BoxCollider), typeof(EventFireSpread));
		GameObject trigger = Prefab("EventFireTrigger", typeof(MeshRenderer), typeof(EventFireTrigger));
		trigger.GetComponent<EventFireTrigger>().fireEffectPrefab = Prefab("FireEffect");
		return new GameObject[] { Fire("FireSmoke", FireObject.FIRE_TYPE.FIRE_SMALL), Fire("FireSmall", FireObject.FIRE_TYPE.FIRE_SMALL),
			Fire("FireMedium", FireObject.FIRE_TYPE.FIRE_MEDIUM), Fire("FireLarge", FireObject.FIRE_TYPE.FIRE_LARGE), gimmick, marker, trigger };
	}

	static GameObject Fire(string name, FireObject.FIRE_TYPE type)
	{
		GameObject fire = Prefab(name, typeof(CheckCameraAngle), typeof(NJGMapItem));
		GameObject particle = new GameObject("Particle", typeof(ParticleSystem));
		particle.transform.parent = fire.transform;
		new GameObject("Smoke", typeof(ParticleSystem), typeof(SmokeEffectObject)).transform.parent = fire.transform;
		FireObject fo = fire.AddComponent<FireObject>();
		fo.myParticle = particle.GetComponent<ParticleSystem>();
		fo.fireType = type;
		return fire;
	}

	public static GameObject Prefab(string name, params System.Type[] components)
	{
		return Host.MakePrefab(new GameObject(name, components));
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
