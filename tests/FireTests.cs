using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Kind = DeployBaseObject.OBJECT_TYPE;

public class FireTests : GameTest
{
	PlayerScene scene;

	// The gameplay scene with the fire side (a fire prefab per size with particles, smoke, camera
	// check and map item; effects; pick-ups; HUD templates), stage 1 on easy, the shipped level
	// Stage1_0 (small fire at z 4, large at z 8) loaded and the round started.
	void Build(bool spreadingMedium = false, bool criticalText = true)
	{
		scene = new PlayerScene("gameplay").FireSide();
		if (!criticalText)
			scene.spawn.flowTextLabelImage = null;
		foreach (GameObject prefab in scene.deploy.prefabList.Take(4))
		{
			prefab.GetComponent<FireObject>().bSpreadOnce = false;
			prefab.GetComponent<FireObject>().maxSpreadCount = 3;
		}
		scene.deploy.prefabList[(int)Kind.FIRE_MEDIUM].GetComponent<FireObject>().bSpreadObejct = spreadingMedium;
		scene.Wake();
		Host.Frame(0.1f);
		MonoSingleton<SceneDataManager>.instance.SetStage(1, 1);
		scene.deploy.Load(1, 0);
		scene.game.GameStart();
		Host.Frame(0.1f);
	}

	// Runs its action in the next frame's Update, where Destroy waits for the frame's end as it
	// does for physics messages.
	class InFrame : MonoBehaviour
	{
		public System.Action action;

		void Update() { action(); Destroy(this); }
	}

	FireObject Deploy(Kind type, Vector3 pos)
	{
		return scene.deploy.DeployObject(type, pos).GetComponent<FireObject>();
	}

	static FireObject Fire(string name)
	{
		return GameObject.Find(name).GetComponent<FireObject>();
	}

	static void Wall(Vector3 pos, Vector3 size)
	{
		GameObject wall = new GameObject("Wall", typeof(BoxCollider));
		wall.layer = LayerMask.NameToLayer("ground");
		wall.transform.position = pos;
		wall.GetComponent<BoxCollider>().size = size;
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
		Hit(fire, fire.transform.position + Vector3.right, Vector3.forward, damage, false);
	}

	// A spray whose random draw is above the 20% critical line.
	static void SprayHit(FireObject fire, float damage)
	{
		int seed = 0;
		for (Random.seed = seed; Random.Range(0f, 100f) <= 20f; Random.seed = ++seed) { }
		Random.seed = seed;
		Hit(fire, fire.transform.position + Vector3.right, Vector3.forward, damage, true);
	}

	static float Size(FireObject fire)
	{
		return fire.myParticle.startSize;
	}

	// The floating texts on screen (the inactive ones wait in their pools).
	static List<FlowText> Shown()
	{
		return Object.FindObjectsOfType(typeof(FlowText)).Cast<FlowText>().ToList();
	}

	static UILabel Label(FlowText text)
	{
		return text.GetComponent<UILabel>();
	}

	static List<string> ShownTexts()
	{
		return Shown().Where(f => Label(f) != null).Select(f => Label(f).text).ToList();
	}

	static int Count(string name)
	{
		return Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name);
	}

	static IEnumerable<FireObject> Fires()
	{
		return Object.FindObjectsOfType(typeof(FireObject)).Cast<FireObject>();
	}

	// The fires spread for root (every spread fire registers with the root that began it).
	static List<FireObject> SpreadOf(FireObject root)
	{
		return Fires().Where(f => f.GetRootSpreadObject() == root.gameObject).ToList();
	}

	// Half-second frames until root has a spread fire (20 s at most); eachFrame runs before each.
	static FireObject WaitForSpread(FireObject root, System.Action eachFrame = null)
	{
		for (int i = 0; i < 40 && SpreadOf(root).Count == 0; i++)
		{
			if (eachFrame != null)
				eachFrame();
			Host.Frame(0.5f);
		}
		return SpreadOf(root)[0];
	}

	[Fact]
	public void PlayersJetPutsOutAFireWithEverythingItLeaves()
	{
		Build();
		UserInfoManager user = MonoSingleton<UserInfoManager>.instance;
		int coin = user.GetUserCoin(), exp = user.GetUserExp(), score = user.GetUserScore();
		FireObject fire = Fire("FIRE_LARGE_1");
		fire.dropCollectionItem = DropItemManager.DROP_COLLECTION_INDEX.FAMILY_PHOTO;
		fire.dropCollectionLifeTime = 5;
		GameObject gimmick = new GameObject("Gimmick", typeof(GimmickObject));
		gimmick.transform.position = new Vector3(0, 0, 9);
		fire.LinkGimmickObject = gimmick;
		GameObject smoke = fire.GetComponentInChildren<SmokeEffectObject>().gameObject;

		// The player aims 20 degrees off the fire's centre, so no hit is a critical.
		scene.root.transform.rotation = Quaternion.Euler(0, 20, 0);
		scene.controller.waterPower = 1;
		for (int i = 0; i < 100 && fire != null; i++)
		{
			Host.Frame(0.1f);
			foreach (WaterMissile missile in Object.FindObjectsOfType(typeof(WaterMissile)))
			{
				if (fire != null)
					fire.SendMessage("OnTriggerEnter", missile.GetComponent<Collider>());
				if (i == 0)
				{
					Assert.Contains((missile.Damage * FireObject.WaterRatio.STRAIGHT_TO_LARGE_FIRE).ToString("F0"), ShownTexts());
					Assert.Equal(1, Count("Hit(Clone)"));
					Assert.True(Size(fire) < 1f);
				}
				Object.Destroy(missile.gameObject);
			}
		}
		scene.controller.waterPower = 0;

		Assert.True(fire == null && gimmick == null);
		Assert.Equal(0, Count("CriticalHit(Clone)"));
		Assert.True(user.mIsStraight);
		// The large fire of stage 1 on easy: 30 score, 25 coins, 30 exp.
		Assert.Equal(25, scene.game.GetCoin());
		Assert.Equal(new[] { coin + 25, exp + 30, score + 30 }, new[] { user.GetUserCoin(), user.GetUserExp(), user.GetUserScore() });
		Assert.Contains("25 coin", ShownTexts());
		Assert.Equal(1, Count("Coin(Clone)"));
		Assert.True(smoke != null && smoke.transform.parent == null);

		// The broken-obstacle message follows the player's head; the collection item's countdown
		// follows the item and goes with it; the smoke goes after a moment.
		scene.root.transform.position = Vector3.right;
		Host.Frame(0.1f);
		Assert.Equal(1f, Shown().Single(f => Label(f).text == Localization.instance.Get("obstacles_broken")).transform.position.x);
		FlowText countdown = Shown().Single(f => f.name == "Count(Clone)");
		GameObject item = GameObject.Find("FamilyPhoto(Clone)");
		Assert.Equal("5", Label(countdown).text);
		Assert.Equal(item.transform.position, countdown.transform.position);
		PlayerScene.Frames(10, 0.1f);
		Assert.Equal("4", Label(countdown).text);
		PlayerScene.Frames(40, 0.1f);
		Assert.True(item == null && countdown == null && smoke == null);

		// Two missiles reaching the last hp in one frame put the fire out once.
		FireObject small = Fire("FIRE_SMALL_0");
		coin = user.GetUserCoin() + small.coin;
		scene.root.AddComponent<InFrame>().action = () => { JetHit(small, 1000); JetHit(small, 1000); };
		Host.Frame(0.1f);
		Assert.Equal(coin, user.GetUserCoin());
	}

	[Fact]
	public void DamageFollowsNozzleAndFireSizeAndShrinksTheFireToNoLessThanAFifth()
	{
		Build();
		foreach (FlowText f in Shown())
			f.gameObject.SetActive(false);
		// Water 10 on fires of 100 hp, non-critical.
		Vector3 pos = new Vector3(0, 0, 20);
		JetHit(Deploy(Kind.FIRE_SMALL, pos), 10);
		JetHit(Deploy(Kind.FIRE_MEDIUM, pos), 10);
		JetHit(Deploy(Kind.FIRE_LARGE, pos), 10);
		SprayHit(Deploy(Kind.FIRE_SMALL, pos), 10);
		SprayHit(Deploy(Kind.FIRE_MEDIUM, pos), 10);
		FireObject large = Deploy(Kind.FIRE_LARGE, pos);
		SprayHit(large, 10);
		Assert.Equal(new[] { "10", "12", "13", "16", "16", "19" }, ShownTexts().OrderBy(t => t));
		Assert.Equal(new Vector3(1, 0, 20), GameObject.Find("Hit(Clone)").transform.position);
		Assert.All(Shown(), f => Assert.Equal(new Color(135 / 255f, 206 / 255f, 250 / 255f), Label(f).color));
		Assert.Equal(0.84f, Size(large), 3);
		Assert.True(MonoSingleton<UserInfoManager>.instance.mIsSpray && MonoSingleton<UserInfoManager>.instance.mIsStraight);
		SprayHit(large, 50);
		Assert.Equal(0.2f, Size(large), 3);

		// The texts rise for a moment, then go back to their pool.
		FlowText text = Shown()[0];
		float y = text.transform.position.y;
		Host.Frame(0.5f);
		Assert.True(text.transform.position.y > y);
		Host.Frame(0.6f);
		Assert.Empty(Shown());
	}

	[Fact]
	public void JetCritsWithinFifteenDegreesAndSprayOneHitInFiveOnBiggerFires()
	{
		Build();
		FireObject small = Deploy(Kind.FIRE_SMALL, new Vector3(0, 0, 20));
		FireObject medium = Deploy(Kind.FIRE_MEDIUM, new Vector3(5, 0, 20));
		FireObject large = Deploy(Kind.FIRE_LARGE, new Vector3(-5, 0, 20));
		Vector3 behind = large.transform.position - Vector3.forward;
		Hit(large, behind, Quaternion.Euler(0, 16, 0) * Vector3.forward, 10, false);
		Assert.Equal(0, Count("CriticalHit(Clone)"));
		Hit(large, behind, Quaternion.Euler(0, 14, 0) * Vector3.forward, 10, false);
		Assert.Equal(1, Count("CriticalHit(Clone)"));
		float critical = 10 * (1.5f + scene.player.playerEquip.GetCriticalDamageRate()) * FireObject.WaterRatio.STRAIGHT_TO_LARGE_FIRE;
		FlowText text = Shown().Single(f => f.name == "CriticalText(Clone)");
		Assert.Equal(critical.ToString("F0"), Label(text).text);
		Assert.Equal(60, Label(text).depth);
		Assert.Equal(50, Shown().Single(f => f.name == "CriticalBackground(Clone)").GetComponent<UIWidget>().depth);
		TargetMark mark = (TargetMark)Object.FindObjectOfType(typeof(TargetMark));
		Assert.Equal(large.transform.position, mark.transform.position);
		large.transform.position += Vector3.up;
		Host.Frame(0.1f);
		Assert.Equal(large.transform.position, mark.transform.position);

		// Spray: one draw decides for the medium and the large fire; a small fire never crits.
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
	public void CriticalWithoutCriticalTextStillHurtsTheFire()
	{
		Build(criticalText: false);
		FireObject large = Deploy(Kind.FIRE_LARGE, new Vector3(-5, 0, 20));
		Hit(large, large.transform.position - Vector3.forward, Vector3.forward, 10, false);
		Assert.Equal(1, Count("CriticalHit(Clone)"));
		Assert.True(Size(large) < 1f);
	}

	[Fact]
	public void SprayThroughGroundAndNozzlesInTheTutorialDoNotCount()
	{
		Build();
		FireObject fire = Fire("FIRE_SMALL_0");
		scene.player.TutorialSetting();
		Wall(new Vector3(0, 1, 2), new Vector3(4, 4, 0.5f));
		SprayHit(fire, 10);
		Assert.Equal(1f, Size(fire));
		Assert.Equal(0, Count("Hit(Clone)"));
		JetHit(fire, 10);
		Assert.Equal(0.88f, Size(fire), 3);
		Assert.False(MonoSingleton<UserInfoManager>.instance.mIsStraight);
	}

	[Fact]
	public void LastSettingTakesTheTableRowOfStageAndDifficulty()
	{
		Build();
		// The damaged house's (stage 1) large fire on normal.
		MonoSingleton<SceneDataManager>.instance.SetStage(1, 2);
		FireObject fire = Deploy(Kind.FIRE_LARGE, Vector3.zero);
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
	}

	[Fact]
	public void HitSpreadingFireSpreadsRevivingChildrenUpToTheRootsLimit()
	{
		Build(true);
		FireObject root = Deploy(Kind.FIRE_MEDIUM, new Vector3(0, 0, 30));
		root.LastSetting();
		PlayerScene.Frames(20, 0.5f);
		Assert.Empty(SpreadOf(root));

		// Water keeps hitting it while it spreads.
		FireObject first = WaitForSpread(root, () => JetHit(root, 1));
		Assert.Equal(2f, (first.transform.position - root.transform.position).magnitude, 3);
		Assert.Equal(root.transform.position.y, first.transform.position.y);
		Host.Frame(0.1f);
		Assert.True(Size(first) < 0.2f);
		Assert.Equal(new object[] { root.hp, root.damagePower, root.exp, root.coin, root.score },
			new object[] { first.hp, first.damagePower, first.exp, first.coin, first.score });

		// At the limit all stop for good: a later hit starts nothing.
		PlayerScene.Frames(100, 0.5f);
		JetHit(root, 1);
		PlayerScene.Frames(20, 0.5f);
		Assert.Equal(3, SpreadOf(root).Count);
		Assert.Equal(3, Fires().Count(f => f.GetChildSpreadObject()));
		Assert.True(Size(first) >= 1f);
	}

	[Fact]
	public void SpreadStopsBelowAFifthAtWallsWithADeadRootAndAfterOneFireWhenOnce()
	{
		Build(true);
		FireObject weak = Deploy(Kind.FIRE_MEDIUM, new Vector3(-20, 0, 30));
		FireObject walled = Deploy(Kind.FIRE_MEDIUM, new Vector3(20, 0, 30));
		FireObject root = Deploy(Kind.FIRE_MEDIUM, new Vector3(0, 0, 30));
		// Walls 1.1 m round it on every side: any spread 2 m away would pass through one.
		foreach (Vector3 side in new[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right })
			Wall(walled.transform.position + side * 1.1f, new Vector3(side.x != 0 ? 0.2f : 2.6f, 3, side.z != 0 ? 0.2f : 2.6f));
		// Medium jets of 39 and 45.5 leave the weak fire 15.5 of 100 hp.
		JetHit(weak, 30);
		JetHit(weak, 35);
		JetHit(walled, 10);
		JetHit(root, 10);
		WaitForSpread(root);
		JetHit(root, 100);
		Assert.True(root == null);
		PlayerScene.Frames(40, 0.5f);
		Assert.Single(Fires(), f => f.GetChildSpreadObject());
		Assert.Empty(SpreadOf(weak).Concat(SpreadOf(walled)));

		// An event's fire spreading once: its one fire, then no more.
		FireObject once = Deploy(Kind.FIRE_LARGE, new Vector3(0, 0, 60));
		once.ReviveRootSpreadFire(true, 2, 1, 2, 5);
		scene.deploy.DeleteObject(WaitForSpread(once).gameObject);
		PlayerScene.Frames(20, 0.5f);
		Assert.Empty(SpreadOf(once));
	}

	[Fact]
	public void FireBurnsAPlayerInsideItsShrinkingDangerRadius()
	{
		Build();
		// The player's head is at (0, 1.5, 0), its camera at (0, 2, -5) looking along z. A fire
		// near both but beside the camera's view is never seen, so it never burns.
		Deploy(Kind.FIRE_SMALL, new Vector3(2.3f, 1.5f, -2.5f)).damagePower = 100;
		PlayerScene.Frames(3, 0.1f);
		Assert.Equal(string.Format("{0}/{0}", scene.player.MaxHp), scene.player.hpLabel.text);
		// In front of the player, 3 from its head: (1 - 3 / 3.5) x 12 x 3 = 5.1.
		FireObject fire = Deploy(Kind.FIRE_SMALL, new Vector3(0, 1.5f, 3));
		fire.damagePower = 12;
		string burned = string.Format("{0}/{1}", scene.player.MaxHp - 5, scene.player.MaxHp);
		PlayerScene.Frames(3, 0.1f);
		Assert.Equal(burned, scene.player.hpLabel.text);

		// At a fifth of its hp the radius is 3.5 x (0.75 + 0.25 x 0.2) = 2.8.
		JetHit(fire, 80 / FireObject.WaterRatio.STRAIGHT_TO_SMALL_FIRE);
		PlayerScene.Frames(3, 0.1f);
		Assert.Equal(burned, scene.player.hpLabel.text);
	}

	[Fact]
	public void FireAttackingGimmickHurtsTheFireEveryQuarterSecond()
	{
		Build();
		FireObject fire = Fire("FIRE_SMALL_0");
		GameObject gimmick = new GameObject("Gimmick", typeof(BoxCollider), typeof(GimmickObject));
		gimmick.layer = LayerMask.NameToLayer("Gimmick");
		// Behind the player, out of sight, so that it does not go off.
		gimmick.transform.position = new Vector3(0, 0, -20);
		gimmick.GetComponent<GimmickObject>().bFireAttack = true;
		gimmick.GetComponent<GimmickObject>().fireAttackPower = 10;
		// 0.5 s inside: one hit at 0.3 s, the next at 0.6 s.
		for (int i = 1; i <= 6; i++)
		{
			Host.Frame(0.1f);
			fire.SendMessage("OnTriggerStay", gimmick.GetComponent<Collider>());
			if (i == 5)
				Assert.Equal(0.9f, Size(fire), 3);
		}
		Assert.Equal(0.8f, Size(fire), 3);
		Assert.Contains(Shown(), f => Label(f).text == "10" && Label(f).color.Equals(Color.red));
	}

	[Fact]
	public void MapIconIsFullOnThePlayersFloorAndDimmedElsewhere()
	{
		Build();
		NJGMapItem near = Fire("FIRE_SMALL_0").GetComponent<NJGMapItem>();
		near.enabled = false;
		near.color = new Color(1, 1, 1, 0.4f);
		NJGMapItem upstairs = Deploy(Kind.FIRE_SMALL, new Vector3(0, 6, 4)).GetComponent<NJGMapItem>();
		PlayerScene.Frames(2, 0.1f);
		Assert.True(near.enabled);
		Assert.Equal(new[] { 1f, 0.4f }, new[] { near.color.a, upstairs.color.a });
	}

	// Stage 1-1 played from the start: the warning screen is off, and putting out its mission fires
	// ends the round as a clear, after which a tap turns no water on and a restart reads the clear.
	[Fact]
	public void PuttingOutTheMissionFiresClearsTheRoundAndTheClearIsKept()
	{
		scene = PlayerScene.Gameplay(1, 1);
		Assert.False(scene.time.warringScreenSprite.enabled);
		Assert.Equal(0f, scene.time.warringScreenSprite.GetComponent<UISprite>().alpha);
		foreach (string name in new[] { "FIRE_SMALL_2", "FIRE_SMALL_3", "FIRE_MEDIUM_4" })
		{
			Assert.True(scene.game.IsGameStart());
			JetHit(Fire(name), 1000);
			Host.Frame(0.1f);
		}
		Assert.False(scene.game.IsGameStart());
		Assert.True(scene.game.resultPanel.activeSelf);
		scene.playerCamera.Tap();
		Assert.Equal(0, scene.player.playerController.waterPower);

		Host.Reset();
		UserInfoManager user = MonoSingleton<UserInfoManager>.instance;
		Assert.True(user.IsStageClear(1));
		Assert.Equal(1, user.GetSubStageRank(1, 1));
	}
}
