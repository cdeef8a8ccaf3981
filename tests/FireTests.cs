using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FireTests : GameTest
{
	PlayerScene scene;

	// The gameplay scene with the fire side: a fire prefab per size (particles, smoke, camera check,
	// map item), the effects, the pick-ups and the HUD templates; stage 1, sub-stage 1 (easy), with
	// the shipped level Stage1_0 (a small fire at z 4, a large one at z 8) loaded and the round started.
	void Build(bool spreadingMedium = false)
	{
		scene = new PlayerScene("gameplay");
		scene.deploy.prefabList = new[] { null, FirePrefab(FireObject.FIRE_TYPE.FIRE_SMALL, false),
			FirePrefab(FireObject.FIRE_TYPE.FIRE_MEDIUM, spreadingMedium), FirePrefab(FireObject.FIRE_TYPE.FIRE_LARGE, false) };
		scene.Make("EffectManager").AddComponent<EffectManager>().effectList = new[] { Prefab("Hit"), Prefab("CriticalHit"), Prefab("Explosion") };
		DropItemManager drops = scene.Make("DropItemManager").AddComponent<DropItemManager>();
		drops.dropItemList = new[] { Prefab("Coin") };
		drops.collectionItemList = new[] { Prefab("FamilyPhoto") };
		scene.Wake();

		UISpawnManager spawn = UISpawnManager.Instance;
		spawn.flowTextLabelImage = Prefab("CriticalText", typeof(UILabel), typeof(FlowText));
		spawn.flowTextLabelBackground = Prefab("CriticalBackground", typeof(UISprite), typeof(FlowText));
		spawn.targetMark = Prefab("TargetMark", typeof(TargetMark));
		spawn.countObject = Prefab("Count", typeof(UILabel), typeof(FlowText));
		Host.Frame(0.1f);

		MonoSingleton<SceneDataManager>.instance.SetStage(1, 1);
		scene.deploy.Load(1, 0);
		scene.game.GameStart();
		Host.Frame(0.1f);
	}

	static GameObject FirePrefab(FireObject.FIRE_TYPE type, bool spreading)
	{
		GameObject fire = Host.MakePrefab(new GameObject(type.ToString()));
		GameObject particle = new GameObject("Particle", typeof(ParticleSystem));
		particle.transform.parent = fire.transform;
		new GameObject("Smoke", typeof(ParticleSystem), typeof(SmokeEffectObject)).transform.parent = fire.transform;
		fire.AddComponent<CheckCameraAngle>();
		fire.AddComponent<NJGMapItem>();
		FireObject fo = fire.AddComponent<FireObject>();
		fo.myParticle = particle.GetComponent<ParticleSystem>();
		fo.fireType = type;
		fo.bSpreadObejct = spreading;
		fo.bSpreadOnce = false;
		fo.maxSpreadCount = 3;
		return fire;
	}

	static GameObject Prefab(string name, params System.Type[] components)
	{
		return Host.MakePrefab(new GameObject(name, components));
	}

	FireObject Deploy(DeployBaseObject.OBJECT_TYPE type, Vector3 pos)
	{
		return scene.deploy.DeployObject(type, pos).GetComponent<FireObject>();
	}

	// A water missile entering the fire's trigger, as physics delivers it.
	static void Hit(FireObject fire, Vector3 pos, Vector3 velocity, float damage, bool spray)
	{
		GameObject missile = new GameObject("WaterMissile", typeof(WaterMissile), typeof(Rigidbody), typeof(SphereCollider));
		missile.layer = 4;
		missile.tag = spray ? "WaterSpray" : "Untagged";
		missile.transform.position = pos;
		missile.GetComponent<Rigidbody>().velocity = velocity;
		missile.GetComponent<WaterMissile>().Damage = damage;
		fire.SendMessage("OnTriggerEnter", missile.GetComponent<Collider>());
	}

	// A jet passing the fire's side (90 degrees off its centre): never a critical.
	static void JetHit(FireObject fire, float damage)
	{
		Hit(fire, fire.transform.position + Vector3.right, Vector3.forward * 10, damage, false);
	}

	// A spray with the random draw set above the 20% critical line.
	static void SprayHit(FireObject fire, float damage)
	{
		int seed = 0;
		for (Random.seed = seed; Random.Range(0f, 100f) <= 20f; Random.seed = ++seed) { }
		Random.seed = seed;
		Hit(fire, fire.transform.position + Vector3.right, Vector3.forward * 10, damage, true);
	}

	static float Size(FireObject fire)
	{
		return fire.myParticle.startSize;
	}

	static List<FlowText> Shown()
	{
		return Object.FindObjectsOfType(typeof(FlowText)).Cast<FlowText>().ToList();
	}

	static List<string> ShownTexts()
	{
		return Shown().Where(f => f.GetComponent<UILabel>() != null).Select(f => f.GetComponent<UILabel>().text).ToList();
	}

	static int Count(string name)
	{
		return Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name);
	}

	static void Frames(int count, float deltaTime)
	{
		PlayerScene.Frames(count, deltaTime);
	}

	[Fact]
	public void PlayersJetPutsOutAFireWithEverythingItLeaves()
	{
		Build();
		UserInfoManager user = MonoSingleton<UserInfoManager>.instance;
		int coin = user.GetUserCoin(), exp = user.GetUserExp(), score = user.GetUserScore();
		FireObject fire = GameObject.Find("FIRE_LARGE_1").GetComponent<FireObject>();
		fire.dropCollectionItem = DropItemManager.DROP_COLLECTION_INDEX.FAMILY_PHOTO;
		fire.dropCollectionLifeTime = 5;
		GameObject gimmick = new GameObject("Gimmick", typeof(GimmickObject));
		gimmick.transform.position = new Vector3(0, 0, 9);
		fire.LinkGimmickObject = gimmick;
		GameObject smoke = fire.GetComponentInChildren<SmokeEffectObject>().gameObject;

		// The player aims 20 degrees off the fire's centre, so no hit is a critical.
		scene.root.transform.rotation = Quaternion.Euler(0, 20, 0);
		scene.controller.waterPower = 1;
		Host.Frame(0.1f);
		WaterMissile first = (WaterMissile)Object.FindObjectOfType(typeof(WaterMissile));
		fire.SendMessage("OnTriggerEnter", first.GetComponent<Collider>());
		Assert.Contains((first.Damage * FireObject.WaterRatio.STRAIGHT_TO_LARGE_FIRE).ToString("F0"), ShownTexts());
		Assert.Equal(1, Count("Hit(Clone)"));
		Assert.True(Size(fire) < 1f);
		Object.Destroy(first.gameObject);
		for (int i = 0; i < 100 && fire != null; i++)
		{
			Host.Frame(0.1f);
			foreach (WaterMissile missile in Object.FindObjectsOfType(typeof(WaterMissile)))
			{
				if (fire != null)
					fire.SendMessage("OnTriggerEnter", missile.GetComponent<Collider>());
				Object.Destroy(missile.gameObject);
			}
		}
		scene.controller.waterPower = 0;

		Assert.True(fire == null);
		Assert.Equal(0, Count("CriticalHit(Clone)"));
		Assert.True(user.mIsStraight);
		// The large fire of stage 1 on easy: 30 score, 25 coins, 30 exp.
		Assert.Equal(25, scene.game.GetCoin());
		Assert.Equal(coin + 25, user.GetUserCoin());
		Assert.Equal(exp + 30, user.GetUserExp());
		Assert.Equal(score + 30, user.GetUserScore());
		Assert.Contains("25 coin", ShownTexts());
		Assert.Equal(1, Count("Coin(Clone)"));
		Assert.True(gimmick == null);
		Assert.Contains(Localization.instance.Get("obstacles_broken"), ShownTexts());
		Assert.True(smoke != null && smoke.transform.parent == null);

		// The collection item's countdown follows it and goes with it; the smoke goes after a moment.
		Host.Frame(0.1f);
		FlowText countdown = Shown().Single(f => f.name == "Count(Clone)");
		GameObject item = GameObject.Find("FamilyPhoto(Clone)");
		Assert.Equal("5", countdown.GetComponent<UILabel>().text);
		Assert.Equal(item.transform.position, countdown.transform.position);
		Frames(10, 0.1f);
		Assert.Equal("4", countdown.GetComponent<UILabel>().text);
		Frames(40, 0.1f);
		Assert.True(item == null && countdown == null && smoke == null);
	}

	[Fact]
	public void DamageFollowsNozzleAndFireSizeAndShrinksTheFireToNoLessThanAFifth()
	{
		Build();
		foreach (FlowText f in Shown())
			f.gameObject.SetActive(false);
		Vector3 pos = new Vector3(0, 0, 20);
		// Water 10 on fires of 100 hp, non-critical.
		JetHit(Deploy(DeployBaseObject.OBJECT_TYPE.FIRE_SMALL, pos), 10);
		JetHit(Deploy(DeployBaseObject.OBJECT_TYPE.FIRE_MEDIUM, pos), 10);
		JetHit(Deploy(DeployBaseObject.OBJECT_TYPE.FIRE_LARGE, pos), 10);
		SprayHit(Deploy(DeployBaseObject.OBJECT_TYPE.FIRE_SMALL, pos), 10);
		SprayHit(Deploy(DeployBaseObject.OBJECT_TYPE.FIRE_MEDIUM, pos), 10);
		FireObject large = Deploy(DeployBaseObject.OBJECT_TYPE.FIRE_LARGE, pos);
		SprayHit(large, 10);
		Assert.Equal(new[] { "10", "12", "13", "16", "16", "19" }, ShownTexts().OrderBy(t => t));
		Assert.All(Shown(), f => Assert.Equal(new Color(135 / 255f, 206 / 255f, 250 / 255f), f.GetComponent<UILabel>().color));
		Assert.Equal(1f - 0.16f, Size(large), 3);
		Assert.True(MonoSingleton<UserInfoManager>.instance.mIsSpray && MonoSingleton<UserInfoManager>.instance.mIsStraight);

		SprayHit(large, 50);
		Assert.Equal(0.2f, Size(large), 3);
	}

	[Fact]
	public void JetCritsWithinFifteenDegreesAndSprayOneHitInFiveOnBiggerFires()
	{
		Build();
		FireObject small = Deploy(DeployBaseObject.OBJECT_TYPE.FIRE_SMALL, new Vector3(0, 0, 20));
		FireObject medium = Deploy(DeployBaseObject.OBJECT_TYPE.FIRE_MEDIUM, new Vector3(5, 0, 20));
		FireObject large = Deploy(DeployBaseObject.OBJECT_TYPE.FIRE_LARGE, new Vector3(-5, 0, 20));

		Vector3 behind = large.transform.position - Vector3.forward;
		Hit(large, behind, Quaternion.Euler(0, 16, 0) * Vector3.forward, 10, false);
		Assert.Equal(0, Count("CriticalHit(Clone)"));
		Hit(large, behind, Quaternion.Euler(0, 14, 0) * Vector3.forward, 10, false);
		Assert.Equal(1, Count("CriticalHit(Clone)"));
		float critical = 10 * (1.5f + scene.player.playerEquip.GetCriticalDamageRate()) * FireObject.WaterRatio.STRAIGHT_TO_LARGE_FIRE;
		FlowText text = Shown().Single(f => f.name == "CriticalText(Clone)");
		Assert.Equal(critical.ToString("F0"), text.GetComponent<UILabel>().text);
		Assert.Equal(60, text.GetComponent<UIWidget>().depth);
		Assert.Equal(50, Shown().Single(f => f.name == "CriticalBackground(Clone)").GetComponent<UIWidget>().depth);
		TargetMark mark = (TargetMark)Object.FindObjectOfType(typeof(TargetMark));
		Assert.Equal(large.transform.position, mark.transform.position);

		// Spray: the same draw decides for medium and large fires; a small fire never crits.
		int sprayCriticals = 0;
		for (int seed = 0; seed < 30; seed++)
		{
			Random.seed = seed;
			if (Random.Range(0f, 100f) <= 20f)
				sprayCriticals++;
			foreach (FireObject fire in new[] { small, medium, large })
			{
				Random.seed = seed;
				Hit(fire, fire.transform.position + Vector3.right, Vector3.forward, 0.5f, true);
			}
		}
		Assert.InRange(sprayCriticals, 1, 29);
		Assert.Equal(1 + 2 * sprayCriticals, Count("CriticalHit(Clone)"));

		scene.deploy.DeleteObject(large.gameObject);
		Host.Frame(0.1f);
		Assert.True(mark == null);
	}

	[Fact]
	public void SprayThroughGroundAndNozzlesInTheTutorialDoNotCount()
	{
		Build();
		FireObject fire = GameObject.Find("FIRE_SMALL_0").GetComponent<FireObject>();
		GameObject ground = new GameObject("Wall", typeof(BoxCollider));
		ground.layer = LayerMask.NameToLayer("ground");
		ground.GetComponent<BoxCollider>().size = new Vector3(4, 4, 0.5f);
		ground.transform.position = new Vector3(0, 1, 2);

		SprayHit(fire, 10);
		Assert.Equal(1f, Size(fire));
		Assert.Equal(0, Count("Hit(Clone)"));
		JetHit(fire, 10);
		Assert.Equal(0.88f, Size(fire), 3);

		Object.Destroy(ground);
		scene.player.TutorialSetting();
		SprayHit(fire, 10);
		Assert.Equal(0.78f, Size(fire), 3);
		Assert.False(MonoSingleton<UserInfoManager>.instance.mIsSpray);
		Assert.True(MonoSingleton<UserInfoManager>.instance.mIsStraight);
	}

	[Fact]
	public void LastSettingTakesTheTableRowOfStageAndDifficulty()
	{
		Build();
		// Stage 1 is the damaged house; its large fire on normal: 450 hp, 5 damage, 4.75 m, 45 exp, 38 coins, 45 score.
		MonoSingleton<SceneDataManager>.instance.SetStage(1, 2);
		FireObject fire = Deploy(DeployBaseObject.OBJECT_TYPE.FIRE_LARGE, Vector3.zero);
		fire.LastSetting();
		Assert.Equal(new object[] { 450, 5f, 4.75f, 45, 38, 45 },
			new object[] { fire.hp, fire.damagePower, fire.damageDistance, fire.exp, fire.coin, fire.score });

		// The free stage plays the damaged house on easy; a fire with its own status keeps its values.
		MonoSingleton<SceneDataManager>.instance.SetStage(3, 99);
		fire.LastSetting();
		Assert.Equal(new object[] { 300, 4f, 4.5f, 30, 25, 30 },
			new object[] { fire.hp, fire.damagePower, fire.damageDistance, fire.exp, fire.coin, fire.score });
		MonoSingleton<SceneDataManager>.instance.SetStage(12, 3);
		fire.bApplyStatusInfo = true;
		fire.LastSetting();
		Assert.Equal(300, fire.hp);

		// The extra item table: item 4 raises the player's max hp by half.
		int maxHp = scene.player.MaxHp;
		MonoSingleton<UserInfoManager>.instance.SetExtraItem(ExtraItemPanel.EXTRAITEM.ITEM_4, true);
		scene.player.Reset();
		Assert.Equal((int)(maxHp * 1.5f), scene.player.MaxHp);
	}

	[Fact]
	public void HitSpreadingFireSpreadsRevivingChildrenUpToTheRootsLimit()
	{
		Build(true);
		FireObject root = Deploy(DeployBaseObject.OBJECT_TYPE.FIRE_MEDIUM, new Vector3(0, 0, 30));
		root.LastSetting();
		Frames(20, 0.5f);
		Assert.Single(Object.FindObjectsOfType(typeof(FireSpread)));

		JetHit(root, 10);
		FireObject first = null;
		for (int i = 0; i < 40 && first == null; i++)
		{
			Host.Frame(0.5f);
			first = Object.FindObjectsOfType(typeof(FireObject)).Cast<FireObject>().FirstOrDefault(f => f.GetChildSpreadObject());
		}
		Assert.Equal(2f, (first.transform.position - root.transform.position).magnitude, 3);
		Assert.Equal(root.transform.position.y, first.transform.position.y);
		Host.Frame(0.1f);
		Assert.True(Size(first) < 0.2f);
		Assert.Equal(new object[] { root.hp, root.damagePower, root.exp, root.coin, root.score },
			new object[] { first.hp, first.damagePower, first.exp, first.coin, first.score });

		Frames(120, 0.5f);
		List<FireObject> children = Object.FindObjectsOfType(typeof(FireObject)).Cast<FireObject>().Where(f => f.GetChildSpreadObject()).ToList();
		Assert.Equal(3, children.Count);
		Assert.All(children, c => Assert.Equal(root.gameObject, c.GetRootSpreadObject()));
		Assert.True(Size(first) >= 1f);
	}

	[Fact]
	public void SpreadStopsBelowAFifthAtWallsAndWhenTheRootDies()
	{
		Build(true);
		FireObject weak = Deploy(DeployBaseObject.OBJECT_TYPE.FIRE_MEDIUM, new Vector3(-20, 0, 30));
		FireObject walled = Deploy(DeployBaseObject.OBJECT_TYPE.FIRE_MEDIUM, new Vector3(20, 0, 30));
		// Walls 1.1 m round it on every side: any spread 2 m away would pass through one.
		foreach (Vector3 side in new[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right })
		{
			GameObject wall = new GameObject("Wall", typeof(BoxCollider));
			wall.layer = LayerMask.NameToLayer("ground");
			wall.GetComponent<BoxCollider>().size = new Vector3(side.x != 0 ? 0.2f : 2.6f, 3, side.z != 0 ? 0.2f : 2.6f);
			wall.transform.position = walled.transform.position + side * 1.1f;
		}
		FireObject root = Deploy(DeployBaseObject.OBJECT_TYPE.FIRE_MEDIUM, new Vector3(0, 0, 30));

		JetHit(weak, 30);
		JetHit(weak, 40);
		JetHit(walled, 10);
		JetHit(root, 10);
		FireObject child = null;
		for (int i = 0; i < 40 && child == null; i++)
		{
			Host.Frame(0.5f);
			child = Object.FindObjectsOfType(typeof(FireObject)).Cast<FireObject>().FirstOrDefault(f => f.GetChildSpreadObject());
		}
		Assert.Equal(root.gameObject, child.GetRootSpreadObject());

		JetHit(root, 100);
		Assert.True(root == null);
		Frames(40, 0.5f);
		Assert.Single(Object.FindObjectsOfType(typeof(FireObject)).Cast<FireObject>(), f => f.GetChildSpreadObject());
		Assert.True(weak != null && walled != null);
	}

	[Fact]
	public void FireBurnsAPlayerInsideItsShrinkingDangerRadius()
	{
		Build();
		// The player's head is at (0, 1.5, 0), its camera at (0, 2, -5) looking along z.
		FireObject fire = Deploy(DeployBaseObject.OBJECT_TYPE.FIRE_SMALL, new Vector3(0, 1.5f, -3.2f));
		fire.damagePower = 20;
		int maxHp = scene.player.MaxHp;
		Frames(3, 0.1f);
		// (1 - 3.2 / 3.5) x 20 x 3 = 5.1
		Assert.Equal(string.Format("{0}/{1}", maxHp - 5, maxHp), scene.player.hpLabel.text);

		// At a fifth of its hp the radius is 3.5 x (0.75 + 0.25 x 0.2) = 2.8.
		JetHit(fire, 80 / FireObject.WaterRatio.STRAIGHT_TO_SMALL_FIRE);
		Frames(3, 0.1f);
		Assert.Equal(string.Format("{0}/{1}", maxHp - 5, maxHp), scene.player.hpLabel.text);
	}

	[Fact]
	public void FireAttackingGimmickHurtsTheFireEveryQuarterSecond()
	{
		Build();
		FireObject fire = GameObject.Find("FIRE_SMALL_0").GetComponent<FireObject>();
		GameObject gimmick = new GameObject("Gimmick", typeof(BoxCollider), typeof(GimmickObject));
		gimmick.layer = LayerMask.NameToLayer("Gimmick");
		gimmick.GetComponent<GimmickObject>().bFireAttack = true;
		gimmick.GetComponent<GimmickObject>().fireAttackPower = 10;

		for (int i = 0; i < 5; i++)
		{
			Host.Frame(0.1f);
			fire.SendMessage("OnTriggerStay", gimmick.GetComponent<Collider>());
		}
		// 0.5 s inside: one hit at 0.3 s, the next due at 0.6 s.
		Assert.Equal(0.9f, Size(fire), 3);
		Assert.Contains(Shown(), f => f.GetComponent<UILabel>().text == "10" && f.GetComponent<UILabel>().color.Equals(Color.red));
		Host.Frame(0.1f);
		fire.SendMessage("OnTriggerStay", gimmick.GetComponent<Collider>());
		Assert.Equal(0.8f, Size(fire), 3);
	}

	[Fact]
	public void MapIconIsFullOnThePlayersFloorAndDimmedElsewhere()
	{
		Build();
		NJGMapItem near = GameObject.Find("FIRE_SMALL_0").GetComponent<NJGMapItem>();
		near.enabled = false;
		near.color = new Color(1, 1, 1, 0.4f);
		NJGMapItem upstairs = Deploy(DeployBaseObject.OBJECT_TYPE.FIRE_SMALL, new Vector3(0, 6, 4)).GetComponent<NJGMapItem>();
		Frames(2, 0.1f);
		Assert.True(near.enabled);
		Assert.Equal(1f, near.color.a);
		Assert.Equal(0.4f, upstairs.color.a);
	}
}
