/*
 * Builds minimap parts by hand and steps Host frames to check what each part shows. The parts are
 * an NJGMap with an atlas, a world map whose UITexture sits on a child, map items, and labels.
 * Most parts read the map and its items during a frame, so each check follows Host.Frame. The
 * world name label is the exception and changes as soon as worldName is set.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 10: the minimap pieces (coordinate and world name labels, the world map and its icons).
/// </summary>
public class MinimapTests : GameTest
{
	/// <summary>
	/// The atlas is what world map icons take their sprites from, as the icon test checks.
	/// </summary>
	static NJGMap MakeMap()
	{
		NJGMap map = new GameObject("Map").AddComponent<NJGMap>();
		map.atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
		return map;
	}

	// The map texture sits on a child of the world map, as in the scene.
	static UIWorldMap MakeWorldMap()
	{
		GameObject go = new GameObject("WorldMap");
		GameObject textureObject = new GameObject("Texture");
		textureObject.transform.parent = go.transform;
		textureObject.AddComponent<UITexture>().material = new Material();
		return go.AddComponent<UIWorldMap>();
	}

	static NJGMapItem MakeItem(string name)
	{
		return new GameObject(name).AddComponent<NJGMapItem>();
	}

	// The world map makes the icon in one frame; the icon starts in the next.
	static UIMapIcon IconOnWorldMap(NJGMapItem item)
	{
		// The given item is already in the scene and is the only one, so child 0 of iconRoot is
		// its icon.
		MakeMap();
		UIWorldMap worldMap = MakeWorldMap();
		Host.Frame(0.1f);
		Host.Frame(0.1f);
		return worldMap.iconRoot.GetChild(0).GetComponent<UIMapIcon>();
	}

	[Fact]
	public void CoordsLabelShowsTheMinimapTargetWithYFromZOnAnXZMap()
	{
		// On an XZ map the label's Y shows z, rounded. For (3.4, 9, -5.6) that gives "X:3 Y:-6",
		// and the height 9 is ignored.
		MakeMap().orientation = MapOrientation.XZ;
		Transform target = new GameObject("Player").transform;
		target.position = new Vector3(3.4f, 9f, -5.6f);
		new GameObject("MiniMap").AddComponent<UIMiniMap>().target = target;
		GameObject go = new GameObject("Coords");
		UILabel label = go.AddComponent<UILabel>();
		go.AddComponent<UILabelCoords>();

		Host.Frame(0.1f);
		Assert.Equal("X:3 Y:-6", label.text);

		target.position = new Vector3(10f, 0f, 20f);
		Host.Frame(0.1f);
		Assert.Equal("X:10 Y:20", label.text);
	}

	[Fact]
	public void WorldNameLabelShowsEachNewWorldName()
	{
		NJGMap map = MakeMap();
		GameObject go = new GameObject("WorldName");
		UILabel label = go.AddComponent<UILabel>();
		go.AddComponent<UILabelWorldName>();

		map.worldName = "Harbor";
		Assert.Equal("Harbor", label.text);
		map.worldName = "Factory";
		Assert.Equal("Factory", label.text);
	}

	[Fact]
	public void WorldMapStartTakesMapTextureAndColourAddsColliderAndForwardsHoverAndClick()
	{
		// With generateMapTexture on, the world map takes map.mapTexture as its material's main
		// texture.
		NJGMap map = MakeMap();
		map.generateMapTexture = true;
		map.mapTexture = new Texture();
		UIWorldMap worldMap = MakeWorldMap();
		worldMap.mapColor = Color.red;

		Host.Frame(0.1f);

		UITexture texture = worldMap.uiTexture;
		Assert.Same(map.mapTexture, texture.material.mainTexture);
		Assert.Equal(Color.red, texture.color);
		Assert.NotNull(texture.GetComponent<BoxCollider>());
		// Hover on the texture child is passed up to the world map, which sets isMouseOver.
		texture.gameObject.SendMessage("OnHover", true);
		Assert.True(worldMap.isMouseOver);
		Assert.True(texture.GetComponent<UIForwardEvents>().onClick);
	}

	[Fact]
	public void WorldMapGivesEachItemAnIconAndReusesTheIconOfADisabledItem()
	{
		NJGMap map = MakeMap();
		UIWorldMap worldMap = MakeWorldMap();
		NJGMapItem fire = MakeItem("Fire");
		fire.type = 2;
		fire.depth = 5;
		fire.color = Color.red;
		fire.iconScale = new Vector3(20f, 20f, 1f);
		// A second item makes two icons; "Icon0" belongs to the first item made.
		MakeItem("Gimmick");

		Host.Frame(0.1f);

		Assert.Equal(2, worldMap.iconRoot.childCount);
		UIMapIcon icon = worldMap.iconRoot.Find("Icon0").GetComponent<UIMapIcon>();
		Assert.Same(fire, icon.item);
		Assert.Same(map.atlas, icon.sprite.atlas);
		// The sprite name is the item's type written as text.
		Assert.Equal("2", icon.sprite.spriteName);
		Assert.Equal(5, icon.sprite.depth);
		Assert.Equal(Color.red, icon.sprite.color);
		Assert.Equal(new Vector3(20f, 20f, 1f), icon.transform.localScale);

		// Disabling the item hides its icon. Next frame a new item reuses that hidden icon rather
		// than adding a child, and takes on its own type and depth.
		fire.enabled = false;
		Host.Frame(0.1f);
		Assert.False(icon.gameObject.activeSelf);

		NJGMapItem smoke = MakeItem("Smoke");
		smoke.type = 4;
		smoke.depth = 7;
		Host.Frame(0.1f);
		Assert.Equal(2, worldMap.iconRoot.childCount);
		Assert.True(icon.gameObject.activeSelf);
		Assert.Same(smoke, icon.item);
		Assert.Equal("4", icon.sprite.spriteName);
		Assert.Equal(7, icon.sprite.depth);
	}

	[Fact]
	public void MapIconFollowsItsItemsAlpha()
	{
		NJGMapItem item = MakeItem("Fire");
		UIMapIcon icon = IconOnWorldMap(item);

		item.color = new Color(1f, 0f, 0f, 0.4f);
		Host.Frame(0.1f);
		// The icon sprite's alpha follows the item colour's alpha of 0.4.
		Assert.Equal(0.4f, icon.sprite.alpha);
	}

	[Fact]
	public void MapIconScalesUpOnHoverAndBackAfter()
	{
		UIMapIcon icon = IconOnWorldMap(MakeItem("Fire"));

		// Hover grows the icon above scale 1; after hover ends, a 0.3 frame brings it back to
		// exactly one.
		icon.gameObject.SendMessage("OnHover", true);
		Host.Frame(0.1f);
		Assert.True(icon.transform.localScale.x > 1f);

		icon.gameObject.SendMessage("OnHover", false);
		Host.Frame(0.3f);
		Assert.Equal(Vector3.one, icon.transform.localScale);
	}

	[Fact]
	public void MapIconTooltipShowsItsItemsContent()
	{
		NJGMapItem item = MakeItem("Fire");
		item.content = "Big fire";
		UIMapIcon icon = IconOnWorldMap(item);

		// The tooltip shows the item's content text while OnTooltip is true and hides on false.
		icon.gameObject.SendMessage("OnTooltip", true);
		Assert.True(UICustomTooltip.isVisible);
		Assert.Equal("Big fire", UICustomTooltip.text);
		icon.gameObject.SendMessage("OnTooltip", false);
		Assert.False(UICustomTooltip.isVisible);
	}
}
