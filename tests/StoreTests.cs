/*
 * Drives the store and the sign-in panel in English through the ST_ purchase and game-center
 * services. A simulated gem purchase credits coins, updates the coin label and raises a popup.
 * Results queued while dialogs can't open are saved and replayed after a restart. OpenStore
 * creates the Anchor that popups attach to and the Products component, then runs one frame so it
 * is ready; Popups reads the text of every open popup.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
	public StoreTests()
	{
		ST_Singleton<ST_Localize>.GetInstance().SetLanguage(ST_Language.ENGLISH);
	}

	public override void Dispose()
	{
		// Leaving the scene runs OnDestroy, which takes the panels off the services' static events.
		Application.LoadLevel("Exit");
		base.Dispose();
	}

	static Products OpenStore()
	{
		new GameObject("Anchor");
		Products products = new GameObject("Products").AddComponent<Products>();
		// One frame lets Products start before any purchase is simulated.
		Host.Frame(0.1f);
		return products;
	}

	static string[] Popups()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(PopupMessagePanel)).Select(p => ((Component)p).GetComponent<UILabel>().text).ToArray();
	}

	static int Coins { get { return MonoSingleton<UserInfoManager>.instance.GetUserCoin(); } }

	[Fact]
	public void AGemPurchaseAddsItsCoinsAndItsPopupClosesThroughProducts()
	{
		Products products = OpenStore();
		Assert.Equal(ProductType.Gem, products.GetProduct("gem_1000").Type);
		UILabel coinLabel = new GameObject("CoinLabel", typeof(UILabel), typeof(CoinLabel)).GetComponent<UILabel>();

		// The simulated purchase is handled by the next frame, giving 1000 coins, the updated coin
		// label and one thank-you popup.
		ST_PurchaseManager.GetInstance().SimulatePurchaseForTest("gem_1000");
		Host.Frame(0.1f);
		Assert.Equal(1000, Coins);
		Assert.Equal("1000", coinLabel.text);
		Assert.Equal(new[] { "You bought 1,000 gems. Thank you!" }, Popups());

		// Console output is captured around the click, so the check below fails if SendMessage
		// found no handler on the popup.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		GameObject.Find("PopupmessagePanel_Purchase(Clone)").SendMessage("OnClick");
		Console.SetOut(console);
		Assert.DoesNotContain("no receiver", log.ToString());
	}

	[Fact]
	public void QueuedPurchasesAreSavedAndShownOneAFrameInOrderAfterARestart()
	{
		// With dialogs not openable, a failed gem request, a simulated no_ads purchase and a
		// failed no_ads request are all queued without popups.
		OpenStore().SetOpenableDialog(false);
		Products.RequestPurchase("gem_1000");
		ST_PurchaseManager.GetInstance().SimulatePurchaseForTest("no_ads");
		Products.RequestPurchase("no_ads");
		Assert.Empty(Popups());

		Application.LoadLevel("Exit");
		Host.Reset();
		// After the restart the first queued popup opens at once and one more opens each frame, in
		// the order they happened.
		OpenStore();
		Assert.Single(Popups());
		Host.Frame(0.1f);
		Host.Frame(0.1f);
		Assert.Equal(new[] { "The purchase of 1,000 gems failed. Please try again later.", "You bought No ads. Thank you!", "The purchase of No ads failed. Please try again later." }, Popups());
	}

	[Fact]
	public void AnUnknownProductShowsNothing()
	{
		OpenStore();
		// An id that Products doesn't know raises no popup and adds no coins.
		ST_PurchaseManager.GetInstance().SimulatePurchaseForTest("gem_9999");
		Assert.Empty(Popups());
		Assert.Equal(0, Coins);
	}

	[Fact]
	public void APurchaseRequestStaysUnpaid()
	{
		Products products = OpenStore();
		// A request alone reports failure, pays nothing and shows the failure popup.
		Assert.False(Products.RequestPurchase("gem_1000"));
		Assert.False(products.IsPurchase());
		Assert.Equal(0, Coins);
		Assert.Equal(new[] { "The purchase of 1,000 gems failed. Please try again later." }, Popups());
	}

	static GameObject Child(GameObject parent, string name, Type component)
	{
		GameObject go = new GameObject(name, component);
		go.transform.parent = parent.transform;
		return go;
	}

	[Fact]
	public void TheSignInPanelFollowsItsButtonsAndTheServiceEvents()
	{
		ST_GameCenter.GetInstance().Logout();
		GameObject panel = new GameObject("GooglePlus");
		// The panel is built inactive so its references are set before it wakes; both buttons
		// carry GooglePlusSignIn.
		panel.SetActive(false);
		GooglePlusSignInOut signInOut = panel.AddComponent<GooglePlusSignInOut>();
		signInOut.GoogleSignIn = Child(panel, "SignIn", typeof(GooglePlusSignIn));
		signInOut.GoogleSignOut = Child(panel, "SignOut", typeof(GooglePlusSignIn));
		signInOut.GoogleMessage = Child(panel, "Message", typeof(UILabel));
		UILabel message = signInOut.GoogleMessage.GetComponent<UILabel>();
		panel.SetActive(true);
		Host.Frame(0.1f);
		Assert.True(signInOut.GoogleSignIn.activeSelf);
		Assert.False(signInOut.GoogleSignOut.activeSelf);
		Assert.Equal("Sign in with Google+ to see your achievements and rankings.", message.text);

		// Clicking sign-in logs in and swaps the buttons and the message; clicking sign-out logs
		// out.
		signInOut.GoogleSignIn.SendMessage("OnClick");
		Assert.True(ST_GameCenter.GetInstance().IsLogin());
		Assert.True(signInOut.GoogleSignOut.activeSelf);
		Assert.Equal("You are signed in with Google+.", message.text);

		signInOut.GoogleSignOut.SendMessage("OnClick");
		Assert.False(ST_GameCenter.GetInstance().IsLogin());
		// A login made through the service rather than through the panel still updates the panel.
		ST_GameCenter.GetInstance().Login();
		Assert.False(signInOut.GoogleSignIn.activeSelf);
		Assert.Equal("You are signed in with Google+.", message.text);
	}

	[Fact]
	public void TheStringsFollowTheUsersLanguage()
	{
		MonoSingleton<UserInfoManager>.instance.SetLanguage("korean");
		Assert.Equal("Google+에 로그인되어 있습니다.", ST_GameStrings.GetInstance().GetString("Google+_SignOutMessage"));
		MonoSingleton<UserInfoManager>.instance.SetLanguage("japan");
		Assert.Equal("Google+にサインインしています。", ST_GameStrings.GetInstance().GetString("Google+_SignOutMessage"));
	}

	[Fact]
	public void TexturesAreFoundByTheScenesNameLists()
	{
		TextureManager textures = MonoSingleton<TextureManager>.instance;
		// Index 0 of the stage list is empty, so DAMAGED_HOUSE finds stage_1 at index 1;
		// collection names come back as given.
		textures.stageTextureList = new[] { "", "Textures/stage_1" };
		textures.equipImageNameList = new[] { "Textures/equip_fire_helmet" };
		textures.collectionImageNameList = new[] { "photo", "teddy_bear" };

		Assert.Equal("stage_1", textures.GetStageImage(FMDefines.STAGE_INDEX.DAMAGED_HOUSE).name);
		Assert.Equal("equip_fire_helmet", textures.GetEquipItemImage(EquipItem.ITEM_INDEX.FIRE_HELMET).name);
		Assert.Equal("teddy_bear", textures.GetCollectionImageName(DropItemManager.DROP_COLLECTION_INDEX.TEDDY_BEAR));
	}
}
