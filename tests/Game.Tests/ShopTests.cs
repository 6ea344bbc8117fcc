/*
 * Drives the shop flow through Play: the pack list and its lock marks, favourites, the shop list
 * and its paging, the child-lock gate, purchases and ownership reported through Prime31.GoogleIAB,
 * restore, asset bundle download and the sale display. A purchase is checked in three places: the
 * ChargeItem_Item_color pref, the pack's chargeFlag in GlobalGameData and the
 * AssetBundleController cache. The helpers at the end find objects on the shop page that is on
 * screen, because the pages beside it carry buttons of the same names. They also read prices shown
 * as digit sprites through Play.Number.
 */
using UnityEngine;
using Xunit;

/// <summary>The pack list, the shop, the gate, purchase, restore and download.</summary>
public class ShopTests
{
	/// <summary>
	/// The page the detail view and the notice are expected to open for pack 6.
	/// </summary>
	const string ColourPage = "http://www.publisher.example/apps/game/shop/color.html";

	[Fact]
	public void ReportedPurchaseUnlocksSavesAndCachesThePack()
	{
		using (Play p = new Play()) {
			p.BuyColourPack();
			Assert.Equal(1, PlayerPrefs.GetInt("ChargeItem_Item_color", 0));
			Assert.True(AssetBundleController.Instance.IsCached(AssetBundleID.Pack_6));
			// Restarting shows the unlock survives a new start and is not only held in memory.
			p.Start();
			p.UntilPart(ePart.Title);
			Assert.True(GlobalGameData.Instance.GetGamePackData(GamePackType.N6_color).chargeFlag);
		}
	}

	[Fact]
	public void PackListStartsTheTrialAndSendsTheLockedPackToItsShopPage()
	{
		using (Play p = new Play()) {
			// Tapping the locked pack 6 opens the shop list at that pack's page instead of a game.
			p.TapPack(GamePackType.N6_color);
			p.UntilPart(ePart.ShopList);
			Assert.Equal("packname_n6", FrameOnScreen());
			p.Tap("BtnBack");
			p.UntilPart(ePart.GamePackList);
			// Pack 6 shows its lock, while the trial pack shows none.
			Assert.True(Play.PackButton(GamePackType.N6_color).transform.Find("sprLock").gameObject.activeSelf);
			Assert.False(Play.PackButton(GamePackType.N0_otamesi).transform.Find("sprLock").gameObject.activeSelf);
			p.Back();
			p.UntilPart(ePart.Title);
			// The trial pack, unlike pack 6, goes straight to the game.
			p.TapPack(GamePackType.N0_otamesi);
			p.UntilPart(ePart.GameMain);
		}
	}

	[Fact]
	public void FavouritesButtonPlaysTheNewest()
	{
		using (Play p = new Play()) {
			// An earlier session saved both trial items as favourites, the second one later (with none the
			// button says so: DialogTests).
			Play.SaveFavourite(GamePackType.N0_otamesi, 0, new System.DateTime(2020, 5, 1, 10, 0, 0));
			// The second save has the later timestamp, so the favourites button must pick item 1,
			// not item 0.
			Play.SaveFavourite(GamePackType.N0_otamesi, 1, new System.DateTime(2021, 5, 1, 10, 0, 0));
			p.Start();
			p.ToPackList();
			p.Tap("BtnFavoriteON");
			p.UntilPart(ePart.GameMain);
			Assert.Equal((int)GamePackType.N0_otamesi, GlobalGameData.Instance.GetWorkParamInt("Select_GamePack_Type"));
			Assert.Equal(1, GlobalGameData.Instance.GetWorkParamInt("Select_GamePack_Item"));
		}
	}

	[Fact]
	public void AWrongGateAnswerKeepsTheGateOpenAndARightOneStartsThePurchase()
	{
		using (Play p = new Play()) {
			p.TapPack(GamePackType.N6_color);
			p.UntilPart(ePart.ShopList);
			p.Tap("BtnBuyC2");
			// A wrong answer leaves the gate open, shows the Batsu mark and leaves the charge
			// state at None.
			p.AnswerGate(false);
			DialogChildLock gate = Object.FindObjectOfType<DialogChildLock>();
			Assert.True(gate.isOpen);
			Assert.NotNull(Host.Find("Batsu"));
			Assert.Equal(GlobalGameData.ChargeState.None, GlobalGameData.Instance.LoadChargeState(ChargeType.Item_color));
			// The entry is cleared before the right answer is given.
			p.Tap("BtnClear");
			p.AnswerGate(true);
			Assert.False(gate.isOpen);
			// The store was asked for the pack (it answered unpaid; a later restore completes a started purchase).
			Assert.Equal(GlobalGameData.ChargeState.Start, GlobalGameData.Instance.LoadChargeState(ChargeType.Item_color));
		}
	}

	[Fact]
	public void OnTheDetailPageAnUnpaidPurchaseLeavesThePackLockedAndAPaidOneWhoseDownloadFailedDownloadsThere()
	{
		using (Play p = new Play()) {
			p.TapPack(GamePackType.N6_color);
			p.UntilPart(ePart.ShopList);
			p.Tap("BtnDetailC2");
			p.UntilPart(ePart.ShopDetail);
			Assert.Equal(ColourPage, Play.Url());
			Assert.Equal(360, DetailNumber("BtnShop/kakaku_normal/"));
			// While the gate is up the web page is hidden, so no URL is open.
			p.Tap("BtnShop");
			Assert.Null(Play.Url());
			p.AnswerGate();
			// The flow counts as finished once input is back, the fade is gone and the pack's page
			// is open again.
			p.Until(() => Input.enabled && !TransactionFade.Instance.isFadeEnable && Play.Url() == ColourPage);
			// An unpaid answer leaves the buy button, a false chargeFlag and a pref of 0.
			Assert.NotNull(Detail("BtnShop"));
			Assert.False(GlobalGameData.Instance.GetGamePackData(GamePackType.N6_color).chargeFlag);
			Assert.Equal(0, PlayerPrefs.GetInt("ChargeItem_Item_color", 0));

			// Paid this time, but offline: the purchase goes through, its download fails.
			Prime31.GoogleIAB.ReportPurchase(Play.Sku(ChargeType.Item_color));
			// With no hosts the purchase still completes, but the pack's download cannot reach the
			// server.
			Host.SetHosts("");
			p.Tap("BtnShop");
			p.AnswerGate();
			p.Until(() => Input.enabled && !TransactionFade.Instance.isFadeEnable && Play.Url() == ColourPage);
			Assert.True(GlobalGameData.Instance.GetGamePackData(GamePackType.N6_color).chargeFlag);
			// A paid pack whose data is missing offers BtnDownLoad on the detail page.
			Assert.NotNull(Detail("BtnDownLoad"));
			Host.SetHosts(p.Hosts);
			// The progress panel is up only while the download runs, so Seen watches it on every
			// frame instead of checking once at the end.
			Seen bar = Object.FindObjectOfType<TransactionFade>().gameObject.AddComponent<Seen>();
			bar.target = Object.FindObjectOfType<TransactionFade>().transform.Find("TransactionPanel/Progress").gameObject;
			p.Tap("BtnDownLoad");
			p.AnswerGate();
			// The page shows BtnPurchased once the download is done.
			p.Until(() => Detail("BtnPurchased") != null && Input.enabled && Play.Url() == ColourPage);
			Assert.True(bar.seen);
			Assert.True(AssetBundleController.Instance.IsCached(AssetBundleID.Pack_6));
			p.Tap("BtnBack");
			p.UntilPart(ePart.ShopList);
		}
	}

	[Fact]
	public void RestoreFindsNothingThenUnlocksTheOwnedPack()
	{
		using (Play p = new Play()) {
			p.TapPack(GamePackType.N6_color);
			p.UntilPart(ePart.ShopList);
			p.Tap("BtnRestore");
			p.AnswerGate();
			p.Until(() => Input.enabled && !TransactionFade.Instance.isFadeEnable);
			// With nothing owned, the buy button is still on screen a second after the restore
			// ends.
			Host.Run(1f);
			Assert.NotNull(OnScreen("BtnBuy"));
			Prime31.GoogleIAB.ReportOwned(Play.Sku(ChargeType.Item_color));
			p.Tap("BtnRestore");
			p.AnswerGate();
			// The second restore finds the owned pack: the buy button goes, the item button is
			// enabled and the pref is set.
			p.Until(() => OnScreen("BtnBuy") == null && Input.enabled && !TransactionFade.Instance.isFadeEnable);
			Assert.True(OnScreen("BtnItem").GetComponent<UIButton>().isEnabled);
			Assert.Equal(1, PlayerPrefs.GetInt("ChargeItem_Item_color", 0));
		}
	}

	[Fact]
	public void ShopFromTheGamePagesThroughPacksAndTheDetailPageFollowsThePack()
	{
		using (Play p = new Play()) {
			// The shop from the pack list lists pack 6 alone: arrows and a swipe keep it shown.
			p.TapPack(GamePackType.N6_color);
			p.UntilPart(ePart.ShopList);
			foreach (string arrow in new[] { "BtnR", "BtnL" }) {
				p.Tap(arrow);
				// Waits for the page slide to finish before reading the frame.
				p.Until(() => !Object.FindObjectOfType<ShopListRoot>().IsMovePage() && Input.enabled);
				Assert.Equal("packname_n6", FrameOnScreen());
			}
			Host.TouchDown(new Vector2(900, 400));
			// The swipe runs from x 900 to 300 in ten moves of 60 pixels (840 down to 300), one
			// frame each.
			for (int x = 840; x >= 300; x -= 60) { Host.TouchMove(new Vector2(x, 400)); Host.Frame(); }
			Host.TouchUp();
			p.Until(() => !Object.FindObjectOfType<ShopListRoot>().IsMovePage() && Input.enabled);
			Host.Run(1f);
			Assert.Equal("packname_n6", FrameOnScreen());
			p.Tap("BtnHome");
			p.UntilPart(ePart.Title);
			p.TapPack(GamePackType.N0_otamesi);
			p.UntilPart(ePart.GameMain);
			// Entering the shop from the game starts on the trial pack's page, whose item button
			// is enabled.
			p.Tap("BtnSelect");
			p.UntilPart(ePart.ShopList);
			ShopListRoot shop = Object.FindObjectOfType<ShopListRoot>();
			PageMarkRoot mark = shop.GetComponentInChildren<PageMarkRoot>();
			Assert.Equal("packname_n0", FrameOnScreen());
			Assert.True(OnScreen("BtnItem").GetComponent<UIButton>().isEnabled);
			p.Tap("BtnR");
			p.Until(() => !shop.IsMovePage() && Input.enabled);
			Assert.Equal("packname_n6", FrameOnScreen());
			// Paging right moves to pack 6, with the page mark at index 1.
			Assert.Equal(1, mark.markIndex);
			Assert.Equal(360, Play.Number(OnScreen("BtnBuy").transform.Find("normal").GetComponentsInChildren<UISprite>()));
			// The detail button is tapped by its full name, since OnScreen matches only a prefix.
			p.Tap(OnScreen("BtnDetail").name);
			p.UntilPart(ePart.ShopDetail);
			Assert.Equal(ColourPage, Play.Url());
			p.Tap("BtnBack");
			p.UntilPart(ePart.ShopList);
			// Back from the detail page returns to pack 6's page, not to the first page.
			Assert.Equal("packname_n6", FrameOnScreen());
			p.Tap("BtnL");
			p.Until(() => !Object.FindObjectOfType<ShopListRoot>().IsMovePage() && Input.enabled);
			Assert.Equal("packname_n0", FrameOnScreen());
			p.Tap("BtnBack");
			// Back from the shop returns to the game it was opened from.
			p.UntilPart(ePart.GameMain);
		}
	}

	[Fact]
	public void ASaleShowsItsMarkEndDateAndBothPrices()
	{
		using (Play p = new Play()) {
			// The server's pack data puts the pack on sale for 240 until 'end'.
			System.DateTime end = System.DateTime.Now.AddDays(20);
			// The sale began a day ago and ends in 20 days, written in the server's date form with
			// the invariant culture so the test does not depend on the machine's locale.
			string window = "\"dtSaleStart\":{\"time\":\"" + System.DateTime.Now.AddDays(-1).ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "\"},\"dtSaleEnd\":{\"time\":\"" + end.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "\"},\"price\":360,\"salePrice\":240";
			// Replaces the empty sale fields of the served pack info with the window.
			p.ServePackInfo("\"dtSaleStart\":{\"time\":\"\"},\"dtSaleEnd\":{\"time\":\"\"},\"price\":360,\"salePrice\":0", window);
			p.Start();
			p.ToPackList();
			GameObject pack = Play.PackButton(GamePackType.N6_color);
			// The pack list marks the pack with the sale sprite.
			Assert.Equal("gplist_mark_sale", pack.transform.Find("sprMark").GetComponent<UISprite>().spriteName);
			Assert.True(pack.transform.Find("sprMark").gameObject.activeSelf);
			Play.Touch(pack);
			p.UntilPart(ePart.ShopList);
			GameObject buy = OnScreen("BtnBuy");
			Transform sale = buy.transform.parent.Find("sale");
			Assert.True(sale.gameObject.activeSelf);
			// The sale panel shows the end date's month and day.
			Assert.Equal(end.Month, Play.Number(sale.Find("month").GetComponentsInChildren<UISprite>()));
			Assert.Equal(end.Day, Play.Number(sale.Find("day").GetComponentsInChildren<UISprite>()));
			Assert.Equal("shoplist_con_arrow", buy.GetComponent<UISprite>().spriteName);
			// The buy button shows the sale price 240, and its sale child shows the regular 360.
			Assert.Equal(240, Play.Number(buy.transform.Find("price").GetComponentsInChildren<UISprite>()));
			Assert.Equal(360, Play.Number(buy.transform.Find("sale").GetComponentsInChildren<UISprite>()));
			p.Tap(OnScreen("BtnDetail").name);
			p.UntilPart(ePart.ShopDetail);
			Assert.NotNull(Detail("BtnShop/sale"));
			// The detail page shows the same pair: kakaku 240 and sale_kakaku 360.
			Assert.Equal(240, DetailNumber("BtnShop/kakaku/"));
			Assert.Equal(360, DetailNumber("BtnShop/sale_kakaku/"));
		}
	}

	/// <summary>Records whether the target was ever shown (a bar that is up only while a download runs).</summary>
	class Seen : MonoBehaviour
	{
		public GameObject target;
		public bool seen;

		void LateUpdate()
		{
			// OR-ing keeps a showing that lasted only a frame or two recorded after the target
			// hides; LateUpdate runs after each frame's Update calls.
			seen |= target.activeInHierarchy;
		}
	}

	/// <summary>An active object of the detail page, by its path in the page's panel.</summary>
	static GameObject Detail(string path)
	{
		// The full path under UI Root is used, and the result is null when the object is not
		// found.
		return Host.Find("UI Root/ShopDetailPart/ShopDetailUIPanel(Clone)/" + path);
	}

	/// <summary>The shop page's button on screen whose name starts so (the pages beside it carry the same buttons).</summary>
	static GameObject OnScreen(string prefix)
	{
		// Returns the first shown match in hierarchy order, or null when no shown button matches.
		foreach (UIButton b in Object.FindObjectOfType<ShopListRoot>().GetComponentsInChildren<UIButton>()) {
			if (b.name.StartsWith(prefix) && Play.Shown(b.gameObject)) { return b.gameObject; }
		}
		return null;
	}

	/// <summary>The sprite of the pack-name frame of the shop page on screen.</summary>
	static string FrameOnScreen()
	{
		foreach (UISprite s in Object.FindObjectOfType<ShopListRoot>().GetComponentsInChildren<UISprite>()) {
			// Filters on Play.Shown because every page has its own PackName_ sprite.
			if (s.name.StartsWith("PackName_") && Play.Shown(s.gameObject)) { return s.spriteName; }
		}
		return null;
	}

	/// <summary>The number a price of the detail page shows by its digits num1, num10 and num100.</summary>
	static int DetailNumber(string price)
	{
		// Digits are looked up as ones, tens, hundreds, and a missing digit object becomes a null
		// entry instead of throwing on GetComponent.
		return Play.Number(System.Array.ConvertAll(new[] { "num1", "num10", "num100" }, n => Detail(price + n) == null ? null : Detail(price + n).GetComponent<UISprite>()));
	}
}
