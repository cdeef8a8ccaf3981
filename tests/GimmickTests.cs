/*
 * Builds small levels inside the Play callback, then steps frames to check how gimmicks, fire
 * markers and fire triggers react once the camera sees them. It covers what each gimmick type
 * does, that a gimmick acts only once, how linked markers and fires follow their gimmick, and the
 * warning icon shown while a gimmick acts. Names are captured inside the callback, and the played
 * objects are found again by name afterwards. A name that no longer resolves means the object was
 * destroyed.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Gimmicks and fire events in a played level: the camera behind the player sees everything
/// placed a few units ahead (+z), and CheckCameraAngle reports it every 0.25 s.
/// </summary>
public class GimmickTests : LevelFileTest
{
	/// <summary>
	/// Every test gimmick gets the same gimmickDistance of 20 and actionDelayTime of 0.5, so the
	/// frame counts in the tests line up across gimmick types.
	/// </summary>
	static GimmickObject Gimmick(GimmickObject.GIMMICK_TYPE type, Vector3 pos)
	{
		GimmickObject gimmick = Deploy<GimmickObject>(DeployBaseObject.OBJECT_TYPE.GIMMICK, pos);
		gimmick.gimmickType = type;
		gimmick.gimmickDistance = 20;
		gimmick.actionDelayTime = 0.5f;
		return gimmick;
	}

	/// <summary>
	/// A marker with a null link starts its fire when it is seen itself, instead of waiting for a
	/// gimmick to act.
	/// </summary>
	static EventFireSpread Marker(Vector3 pos, GameObject link)
	{
		EventFireSpread marker = Deploy<EventFireSpread>(DeployBaseObject.OBJECT_TYPE.EVENT_FIRE_SPREAD, pos);
		marker.linkObject = link;
		marker.autoSpreadCheckDistance = 20;
		return marker;
	}

	/// <summary>
	/// Matches every Transform's object by exact name, so clones such as "Explosion(Clone)" can be
	/// counted. Results keep FindObjectsOfType's order, which the trigger test relies on.
	/// </summary>
	static GameObject[] Named(string name)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ToArray();
	}

	static float Hp(PlayerScene scene)
	{
		// Health is read from the HP slider: its value scaled by MaxHp, so a hit of 2 shows as hp
		// - 2.
		return scene.player.hpSlider.sliderValue * scene.player.MaxHp;
	}

	[Fact]
	public void SeenExplosionFliesUpHurtsThePlayerAndIsGoneAfterThreeSeconds()
	{
		string name = null;
		PlayerScene scene = Play(() => {
			GimmickObject gimmick = Gimmick(GimmickObject.GIMMICK_TYPE.EXPLOSION, new Vector3(0, 1, 3));
			gimmick.bDamagePlayer = true;
			gimmick.damage = 2;
			name = gimmick.name;
		});
		GameObject seen = GameObject.Find(name);
		float hp = Hp(scene);
		Transform camera = scene.playerCamera.transform;
		Vector3 place = camera.localPosition;

		// Three frames are enough for the seen explosion to be launched upward, to take its damage
		// of 2 from the player once, and to spawn exactly one Explosion clone.
		PlayerScene.Frames(3);
		Assert.True(seen.GetComponent<Rigidbody>().velocity.y > 0);
		Assert.Equal(hp - 2, Hp(scene), 3);
		Assert.Single(Named("Explosion(Clone)"));
		// The camera shakes and comes back to its place.
		PlayerScene.Frames(1);
		// One frame later the camera's local position differs from where it began, which shows the
		// shake. Thirty frames after that, the gimmick is destroyed and the camera is back.
		Assert.NotEqual(place, camera.localPosition);

		PlayerScene.Frames(30);
		Assert.Null(GameObject.Find(name));
		// The == goes through Vector3's operator, which in Unity allows a tiny tolerance, unlike
		// the exact Equals behind Assert.Equal.
		Assert.True(place == camera.localPosition);
	}

	[Fact]
	public void MarkersStartTheirFireWhenTheirGimmickActsOrWhenSeenWithoutLink()
	{
		string linked = null, own = null;
		Play(() => {
			GimmickObject drop = Gimmick(GimmickObject.GIMMICK_TYPE.DROP, new Vector3(0, 3, 3));
			EventFireSpread marker = Marker(new Vector3(1, 0, 4), drop.gameObject);
			marker.spawnFireIndex = DeployBaseObject.OBJECT_TYPE.FIRE_LARGE;
			marker.spreadDistance = 3;
			marker.maxSpreadCount = 4;
			marker.dropCollectionItem = DropItemManager.DROP_COLLECTION_INDEX.TEDDY_BEAR;
			linked = marker.name;
			own = Marker(new Vector3(-1, 0, 4), null).name;
		});

		// After three frames the drop gimmick has acted and started its linked marker, and the
		// unlinked marker has been seen. Both markers then remove themselves.
		PlayerScene.Frames(3);

		Assert.Null(GameObject.Find(linked));
		Assert.Null(GameObject.Find(own));
		FireObject[] fires = UnityEngine.Object.FindObjectsOfType(typeof(FireObject)).Cast<FireObject>().ToArray();
		// The linked marker's fire stands on the marker's own spot. It carries over the marker's
		// fire type, spread distance, spread count and drop item, and has a FireSpread attached.
		// The unlinked marker, with no spawnFireIndex set, gives FIRE_SMOKE.
		FireObject large = fires.Single(f => f.transform.position == new Vector3(1, 0, 4));
		Assert.Equal(DeployBaseObject.OBJECT_TYPE.FIRE_LARGE, large.deployType);
		Assert.Equal(3f, large.spreadDistance);
		Assert.Equal(4, large.maxSpreadCount);
		Assert.Equal(DropItemManager.DROP_COLLECTION_INDEX.TEDDY_BEAR, large.dropCollectionItem);
		Assert.NotNull(large.GetComponent<FireSpread>());
		Assert.Equal(DeployBaseObject.OBJECT_TYPE.FIRE_SMOKE, fires.Single(f => f.transform.position == new Vector3(-1, 0, 4)).deployType);
		Assert.True(UISpawnManager.Instance.warringIcon.gameObject.activeSelf);
	}

	[Fact]
	public void TriggerPutsFireEffectsInAPlusShapeRingByRingOnceItsGimmickIsSeen()
	{
		Play(() => {
			GimmickObject gimmick = Gimmick(GimmickObject.GIMMICK_TYPE.FIXED, new Vector3(0, 1, 3));
			EventFireTrigger trigger = Deploy<EventFireTrigger>(DeployBaseObject.OBJECT_TYPE.EVENT_FIRE_TRIGGER, new Vector3(0, 0, 4));
			// The trigger holds the gimmick's CheckCameraAngle rather than the gimmick itself, so
			// that component is added by hand.
			trigger.gimmickObject = gimmick.gameObject.AddComponent<CheckCameraAngle>();
		});

		// By frame 4 there are four effects, all on the trigger's spot, and still no more by frame
		// 8. Frame 9 adds the ring at distance 1 in the order +z, -z, +x, -x. Thirty frames later
		// there are 12 effects, three groups of four.
		PlayerScene.Frames(4);
		Assert.Equal(4, Named("FireEffect(Clone)").Length);
		Assert.All(Named("FireEffect(Clone)"), e => Assert.Equal(new Vector3(0, 0, 4), e.transform.position));
		PlayerScene.Frames(4);
		Assert.Equal(4, Named("FireEffect(Clone)").Length);
		PlayerScene.Frames(1);
		// Skip(4) drops the four centre effects, counting on Named to list effects in the order
		// they were made.
		Vector3[] ring = Named("FireEffect(Clone)").Skip(4).Select(e => e.transform.position).ToArray();
		Assert.Equal(new[] { new Vector3(0, 0, 5), new Vector3(0, 0, 3), new Vector3(1, 0, 4), new Vector3(-1, 0, 4) }, ring);
		PlayerScene.Frames(30);
		Assert.Equal(12, Named("FireEffect(Clone)").Length);
	}

	[Fact]
	public void SeenGimmicksActByTheirType()
	{
		string broken = null, child = null, thrown = null, drop = null, interior = null, water = null;
		Play(() => {
			GimmickObject brokenGimmick = Gimmick(GimmickObject.GIMMICK_TYPE.EXPLOSION_BROKEN, new Vector3(-3, 1, 4));
			brokenGimmick.childObject = Gimmick(GimmickObject.GIMMICK_TYPE.FIXED, new Vector3(-3, 1, 9)).gameObject;
			child = brokenGimmick.childObject.name;
			broken = brokenGimmick.name;
			thrown = Gimmick(GimmickObject.GIMMICK_TYPE.EXPLOSION_DIRECTION_PLAYER, new Vector3(3, 1, 3)).name;
			drop = Gimmick(GimmickObject.GIMMICK_TYPE.DROP, new Vector3(0, 3, 3)).name;
			interior = Gimmick(GimmickObject.GIMMICK_TYPE.INTERIOR, new Vector3(0, 1, 6)).name;
			water = Gimmick(GimmickObject.GIMMICK_TYPE.EXPLOSION_BY_WATER, new Vector3(1, 1, 6)).name;
		});
		// INTERIOR and EXPLOSION_BY_WATER gimmicks carry a Rigidbody from the start of play,
		// before anything sees them.
		Assert.NotNull(GameObject.Find(interior).GetComponent<Rigidbody>());
		Assert.NotNull(GameObject.Find(water).GetComponent<Rigidbody>());

		// Rubble tagged "Exploder" shatters with the broken gimmick within 2 units of it, not further.
		GameObject near = new GameObject("NearRubble") { tag = "Exploder" };
		// NearRubble is 1.5 units from the broken gimmick at z 4 and FarRubble is 3 units away,
		// one on each side of the 2-unit reach.
		near.transform.position = new Vector3(-3, 1, 5.5f);
		GameObject far = new GameObject("FarRubble") { tag = "Exploder" };
		far.transform.position = new Vector3(-3, 1, 7);

		PlayerScene.Frames(3);
		// At frame 3, the broken gimmick and the near rubble are destroyed, its child is launched
		// upward and the warning shows. The thrown gimmick still has no Rigidbody, the drop is
		// tagged DamageObject, and the interior lies still.
		Assert.Null(GameObject.Find(broken));
		Assert.Null(GameObject.Find("NearRubble"));
		Assert.NotNull(GameObject.Find("FarRubble"));
		Assert.True(GameObject.Find(child).GetComponent<Rigidbody>().velocity.y > 0);
		Assert.True(UISpawnManager.Instance.warringIcon.gameObject.activeSelf);
		Assert.Null(GameObject.Find(thrown).GetComponent<Rigidbody>());
		Assert.Equal("DamageObject", GameObject.Find(drop).tag);
		Assert.Equal(Vector3.zero, GameObject.Find(interior).GetComponent<Rigidbody>().velocity);

		// By frame 9 the thrown gimmick has a Rigidbody moving up and back along -x and -z from
		// (3, 1, 3), toward the player's side, while the drop shows zero velocity.
		PlayerScene.Frames(6);
		Vector3 flight = GameObject.Find(thrown).GetComponent<Rigidbody>().velocity;
		Assert.True(flight.x < 0 && flight.y > 0 && flight.z < 0);
		Assert.Equal(Vector3.zero, GameObject.Find(drop).GetComponent<Rigidbody>().velocity);

		// A collision with any object on the "Water" layer launches the water gimmick upward. A
		// second collision adds no Explosion clone, and 31 frames later the gimmick is gone.
		GameObject pool = new GameObject("Pool") { layer = LayerMask.NameToLayer("Water") };
		GameObject.Find(water).SendMessage("OnCollisionEnter", new Collision(pool));
		Assert.True(GameObject.Find(water).GetComponent<Rigidbody>().velocity.y > 0);
		int blasts = Named("Explosion(Clone)").Length;
		GameObject.Find(water).SendMessage("OnCollisionEnter", new Collision(pool));
		Assert.Equal(blasts, Named("Explosion(Clone)").Length);
		PlayerScene.Frames(31);
		Assert.Null(GameObject.Find(water));

		// Loaded in the map tool, the interior stays static.
		MapToolManager.Instance.bMapToolMode = true;
		// With bMapToolMode on, reloading stage 1 sub 1 brings the INTERIOR gimmick back with no
		// Rigidbody. Assert.Single requires exactly one object with that name to match.
		DeployManager.Instance.Load(1, 1);
		Assert.Single(Named(interior), g => g.GetComponent<Rigidbody>() == null);
	}

	[Fact]
	public void GimmicksActOnceHoweverLongTheyAreSeenAndTheWarningGoesWithThem()
	{
		string explosion = null, thrown = null;
		PlayerScene scene = Play(() => {
			GimmickObject gimmick = Gimmick(GimmickObject.GIMMICK_TYPE.EXPLOSION, new Vector3(0, 1, 3));
			gimmick.bDamagePlayer = true;
			explosion = gimmick.name;
			thrown = Gimmick(GimmickObject.GIMMICK_TYPE.EXPLOSION_DIRECTION_PLAYER, new Vector3(3, 1, 3)).name;
		});
		// Damage is set on the live gimmick after Play but before any frame runs, so its single
		// hit costs exactly 1.
		GameObject.Find(explosion).GetComponent<GimmickObject>().damage = 1;
		float hp = Hp(scene);

		// Fifteen frames of being seen still give only one hit of 1, and the thrown gimmick holds
		// a single Rigidbody, so neither gimmick acted twice.
		PlayerScene.Frames(15);

		Assert.Equal(hp - 1, Hp(scene), 3);
		Assert.Single(GameObject.Find(thrown).GetComponents<Rigidbody>());
		Assert.True(UISpawnManager.Instance.warringIcon.gameObject.activeSelf);
		// The thrown gimmick is right of and below the camera.
		Assert.InRange(UISpawnManager.Instance.warringIcon.transform.localEulerAngles.z, 270f, 360f);

		// When the thrown gimmick is destroyed 30 frames later, the warning icon goes off with it.
		PlayerScene.Frames(30);
		Assert.Null(GameObject.Find(thrown));
		Assert.False(UISpawnManager.Instance.warringIcon.gameObject.activeSelf);
	}

	[Fact]
	public void FallingGimmickHitsThePlayerOnceAndBreaksOnlyAfterFallingMoreThanSixTenths()
	{
		string drop = null, dropBroken = null;
		PlayerScene scene = Play(() => {
			drop = Gimmick(GimmickObject.GIMMICK_TYPE.DROP, new Vector3(0, 3, 3)).name;
			dropBroken = Gimmick(GimmickObject.GIMMICK_TYPE.DROP_BROKEN, new Vector3(2, 3, 3)).name;
		});
		// After nine frames the drop has acted. Two collisions with the player's root cost only
		// one damage value and leave the drop in place.
		PlayerScene.Frames(9);
		GameObject falling = GameObject.Find(drop);
		float hp = Hp(scene);

		falling.SendMessage("OnCollisionEnter", new Collision(scene.root));
		falling.SendMessage("OnCollisionEnter", new Collision(scene.root));
		Assert.Equal(hp - falling.GetComponent<GimmickObject>().damage, Hp(scene), 3);
		Assert.NotNull(GameObject.Find(drop));

		// DROP_BROKEN starts at y 3. At 2.5 it has fallen 0.5, and a ground collision leaves it
		// whole. At 2.3 it has fallen 0.7, more than 0.6, and the same collision breaks it.
		GameObject floor = new GameObject("Floor") { layer = LayerMask.NameToLayer("ground") };
		GameObject breaking = GameObject.Find(dropBroken);
		breaking.transform.position = new Vector3(2, 2.5f, 3);
		breaking.SendMessage("OnCollisionEnter", new Collision(floor));
		Assert.NotNull(GameObject.Find(dropBroken));
		breaking.transform.position = new Vector3(2, 2.3f, 3);
		breaking.SendMessage("OnCollisionEnter", new Collision(floor));
		Assert.Null(GameObject.Find(dropBroken));
	}

	[Fact]
	public void GimmickLinkedToFiresKeepsOneAndBreaksWhenItIsPutOut()
	{
		string gimmickName = null;
		Play(() => {
			// Three small fires are all linked to one EXPLOSION gimmick.
			FireObject[] linked = new FireObject[3];
			for (int i = 0; i < 3; i++)
				linked[i] = Deploy<FireObject>(DeployBaseObject.OBJECT_TYPE.FIRE_SMALL, new Vector3(i - 1, 0, 8));
			GimmickObject gimmick = Gimmick(GimmickObject.GIMMICK_TYPE.EXPLOSION, new Vector3(0, 1, 8));
			gimmickName = gimmick.name;
			foreach (FireObject fire in linked)
				fire.LinkGimmickObject = gimmick.gameObject;
		});
		// Once play starts only one of the linked fires remains, and the gimmick has turned FIXED.
		FireObject fire = UnityEngine.Object.FindObjectsOfType(typeof(FireObject)).Cast<FireObject>().Single();
		Assert.Equal(GimmickObject.GIMMICK_TYPE.FIXED, GameObject.Find(gimmickName).GetComponent<GimmickObject>().gimmickType);

		// The fire attack comes from a GimmickObject with bFireAttack and a power of 1000 on the
		// "Gimmick" layer. Its trigger message is sent by hand, so the attacker does not have to
		// touch the fire.
		GameObject attacker = new GameObject("Attacker", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("Gimmick") };
		attacker.transform.position = new Vector3(0, 0, -50);
		GimmickObject attack = attacker.AddComponent<GimmickObject>();
		attack.bFireAttack = true;
		attack.fireAttackPower = 1000;
		// The loop runs up to four rounds and stops as soon as the fire is destroyed.
		for (int i = 0; i < 4 && fire != null; i++)
		{
			fire.SendMessage("OnTriggerStay", attacker.GetComponent<Collider>());
			PlayerScene.Frames(1);
		}

		// UnityEngine.Object's == reports a destroyed object as null while the reference stays
		// set, so Assert.Null would not do here. Putting out the last fire also removes the
		// gimmick.
		Assert.True(fire == null);
		Assert.Null(GameObject.Find(gimmickName));
	}

	[Fact]
	public void MarkerWhoseFireCannotBeDeployedRemovesItself()
	{
		string marker = null;
		PlayerScene scene = Play(() => {
			EventFireSpread own = Marker(new Vector3(0, 0, 3), null);
			own.spawnFireIndex = DeployBaseObject.OBJECT_TYPE.FIRE_LARGE;
			marker = own.name;
		});
		// Clearing the FIRE_LARGE prefab slot after Play but before the marker acts leaves the
		// marker unable to deploy its fire.
		scene.deploy.prefabList[(int)DeployBaseObject.OBJECT_TYPE.FIRE_LARGE] = null;

		PlayerScene.Frames(3);

		// The marker still removes itself, spawns no fire and raises no warning.
		Assert.Null(GameObject.Find(marker));
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(FireObject)));
		Assert.False(UISpawnManager.Instance.warringIcon.gameObject.activeSelf);
	}

	// The editor lines: a marker, a fire and a gimmick each draw a line to what they link.
	[Fact]
	public void EditorGizmosDrawALineToEachLink()
	{
		// Built without Play, so nothing acts; only the links matter here.
		GimmickObject gimmick = Deploy<GimmickObject>(DeployBaseObject.OBJECT_TYPE.GIMMICK, new Vector3(0, 0, 4));
		gimmick.childObject = Deploy<GimmickObject>(DeployBaseObject.OBJECT_TYPE.GIMMICK, new Vector3(0, 2, 4)).gameObject;
		FireObject fire = Deploy<FireObject>(DeployBaseObject.OBJECT_TYPE.FIRE_SMALL, new Vector3(2, 0, 4));
		fire.LinkGimmickObject = gimmick.gameObject;
		EventFireSpread marker = Marker(new Vector3(4, 0, 4), fire.gameObject);

		// Gizmos.lines records each line's start and end points, printed with one decimal, in
		// drawing order: gimmick to child, fire to linked gimmick, marker to linked fire.
		foreach (Component c in new Component[] { gimmick, fire, marker })
			c.SendMessage("OnDrawGizmos");

		Assert.Equal(new[] { "(0.0, 0.0, 4.0)-(0.0, 2.0, 4.0)", "(2.0, 0.0, 4.0)-(0.0, 0.0, 4.0)", "(4.0, 0.0, 4.0)-(2.0, 0.0, 4.0)" },
			Gizmos.lines.Select(l => l[0] + "-" + l[1]));
	}
}
