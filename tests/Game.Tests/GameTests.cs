/*
 * Exercises the game screen end to end through Play, which boots the scene and drives taps, frames
 * and waits. Helpers find the item on show under UI Root/GamePart, wait until it runs and its
 * S_Wait step is active, and pick a colour button by following its steps' goto results to stepOk.
 * Most tests start with TapPack on the trial pack, call Ready before each touch and Change to move
 * on, and then check favourite flags in PlayerPrefs, dialog texts against message ids, web view
 * URLs and the current part.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The game screen: the trial pack's items, Change, favourites, the trial promotion page, the bundle.</summary>
public class GameTests
{
	/// <summary>The item on show (the newest one while two are switching), or null.</summary>
	static ActionGameCore Item()
	{
		GameObject gp = Host.Find("UI Root/GamePart");
		// A missing GamePart gives an empty array, so the method returns null instead of throwing.
		ActionGameCore[] items = (gp == null) ? new ActionGameCore[0] : gp.GetComponentsInChildren<ActionGameCore>();
		return (items.Length == 0) ? null : items[items.Length - 1];
	}

	static string ItemName(ActionGameCore item)
	{
		// Tells items apart by the namespace of the first MonoBehaviour on the StartUp child, so
		// two items compare as different when their scripts live in different namespaces.
		return item.transform.Find("StartUp").GetComponents<MonoBehaviour>()[0].GetType().Namespace;
	}

	/// <summary>Waits for the screen and its item to be up and for the item to ask for a tap.</summary>
	static ActionGameCore Ready(Play p)
	{
		// The item must exist, be running and have input open, and no part fade may be in
		// progress; Item() is read again each frame because a switch replaces it.
		p.Until(() => p.Part == ePart.GameMain && !PartControl.Instance.isFadeFlag && Item() != null && Item().isRunProcess && Input.enabled);
		AskForTap(p, Item());
		return Item();
	}

	/// <summary>Waits for the item's round to wait for a colour (its step S_Wait).</summary>
	static void AskForTap(Play p, ActionGameCore item)
	{
		// Fails if S_Wait has not started within 10 s of game time; the extra 0.1 s of frames then
		// passes before the caller touches anything.
		p.Until(() => item.transform.Find("Steps/S_Wait").GetComponent<ActionGameCoreStep>().isRunProcess, 10f);
		Host.Run(0.1f);
	}

	/// <summary>A colour button whose steps (stepButtonN, then its colour step) lead to stepOk, or (right false) do not.</summary>
	static GameObject RightButton(ActionGameCore item, bool right = true)
	{
		for (int n = 1; n <= 4; n++) {
			// Follows two goto results: stepButtonN leads to its colour step, and that step's own
			// goto result is compared with stepOk.
			ActionGameCoreStep colour = item.transform.Find("Steps/stepButton" + n).GetComponent<ActionGameCoreStep>().GetRunResult_GotoStep();
			// Buttons are tried from 1 to 4 and the first match wins; if none matches, null is
			// returned and the caller's touch fails.
			if ((colour.GetRunResult_GotoStep().name == "stepOk") == right) {
				return item.transform.Find("Buttons/button" + n).gameObject;
			}
		}
		return null;
	}

	/// <summary>Touches the object and runs until the clip sounds.</summary>
	static void TouchUntil(Play p, GameObject go, string clip)
	{
		Play.Touch(go);
		p.Until(() => Play.Playing(clip) != null, 3f);
	}

	static void Change(Play p)
	{
		ActionGameCore old = Item();
		p.Tap("BtnChange");
		// Compares references, so the wait ends only once a new ActionGameCore has replaced the
		// old one and is running.
		p.Until(() => Item() != old && Item().isRunProcess && Input.enabled);
	}

	const string Entry = "UI Root/GamePart/GameUIPanel(Clone)/Panel/BtnFavoriteEntry/addPos/BtnFavoriteEntry";
	const string Cancel = "UI Root/GamePart/GameUIPanel(Clone)/Panel/BtnFavoriteCancel/addPos/BtnFavoriteCancel";

	static bool Favourite(GamePackType pack, int item)
	{
		// The key is built from the enum name, for example GPD_N0_otamesi_3_favoriteFlag; an
		// absent key reads as 0, which counts as not a favourite.
		return PlayerPrefs.GetInt("GPD_" + pack + "_" + item + "_favoriteFlag", 0) != 0;
	}

	static void OkDialog(Play p, int message)
	{
		// The open dialog must show exactly this message; after Yes, the wait lasts until no open
		// dialog has any label text and input is back.
		Assert.Equal(MessageResource.Instance.getMessage(message), p.DialogText());
		p.Tap("BtnYes");
		p.Until(() => p.DialogText() == null && Input.enabled);
	}

	// The colour a button shows, by its sprite's suffix (G-7_button_<suffix>), as a child reads it.
	static readonly Dictionary<string, string> Colours = new Dictionary<string, string> {
		{ "00", "shiro" }, { "01", "kiiro" }, { "02", "orange" }, { "03", "momoiro" }, { "04", "aka" }, { "05", "murasaki" },
		{ "murasaki", "murasaki" }, { "06", "ao" }, { "07", "kimidori" }, { "kimidori", "kimidori" }, { "08", "midori" },
		{ "09", "chairo" }, { "10", "kuro" } };

	/// <summary>A wrong tap, the hint, the right tap, and the right tap of the next round.</summary>
	static void PlayRounds(Play p, ActionGameCore item)
	{
		// A wrong tap has to play the ng clip within 3 s; after that the round goes back to
		// waiting for a colour.
		TouchUntil(p, RightButton(item, false), "pack6_quiz_ng");
		AskForTap(p, item);
		GameObject right = RightButton(item);
		// For sprite G-7_button_03 this gives "03", and Colours turns it into the name that the
		// matching Seikai child ends with.
		string colour = right.GetComponent<UISprite>().spriteName.Substring("G-7_button_".Length);
		List<string> shown = new List<string>();
		foreach (Transform s in item.transform.Find("Seikai")) {
			if (s.gameObject.activeSelf) { shown.Add(s.name); }
		}
		// Exactly one Seikai child may be active, and it must be the one for the right button's
		// colour.
		Assert.Equal(new[] { "seikai_" + Colours[colour] }, shown.ToArray());
		TouchUntil(p, right, "pack6_quiz_ok");
		// The lit copy of the button is its name plus "on", for example button2on; it has to show
		// at once and hide again within 10 s.
		GameObject on = item.transform.Find("Buttons/" + right.name + "on").gameObject;
		Assert.True(on.activeSelf);
		p.Until(() => !on.activeSelf, 10f);
		AskForTap(p, item);
		TouchUntil(p, RightButton(item), "pack6_quiz_ok");
	}

	[Fact]
	public void TrialPackPlaysBothItemsRoundAfterRound()
	{
		using (Play p = new Play()) {
			p.TapPack(GamePackType.N0_otamesi);
			PlayRounds(p, Ready(p));
			Change(p);
			PlayRounds(p, Ready(p));
		}
	}

	[Fact]
	public void AStepEndsWhenItsActionsHaveRunThoughOneWithoutATimeNeverStarts()
	{
		using (Play p = new Play()) {
			p.UntilPart(ePart.Title);
			ActionGameCoreStep step = new GameObject("Step").AddComponent<ActionGameCoreStep>();
			GameObject timed = new GameObject("Timed"), untimed = new GameObject("Untimed");
			timed.transform.SetParent(step.transform, false);
			untimed.transform.SetParent(step.transform, false);
			ActionGameCoreData data = timed.AddComponent<ActionGameCoreData>();
			// Only the Timed child gets m_animTime set to 0; the Untimed child keeps the
			// component's default.
			Play.SetField(data, "m_animTime", 0f);
			untimed.AddComponent<ActionGameCoreData>();
			step.Init();
			step.StartRunProcess();
			// The step has to finish within 2 s, even with the untimed child present.
			p.Until(() => !step.isRunProcess, 2f);
			Assert.True(data.startFlag);
		}
	}

	[Fact]
	public void ChangeSlidesToTheOtherItemAndWrapsAround()
	{
		using (Play p = new Play()) {
			p.TapPack(GamePackType.N0_otamesi);
			ActionGameCore first = Ready(p);
			string firstName = ItemName(first);
			float slid = 0f;
			p.Tap("BtnChange");
			p.Until(() => {
				// A destroyed Unity object compares equal to null, so the old item's greatest x is
				// tracked only while it still exists, and the wait ends once it is gone.
				if (first != null) { slid = Mathf.Max(slid, first.transform.localPosition.x); }
				return first == null && Item() != null && Item().isRunProcess && Input.enabled;
			});
			// The old item must have reached an x above 300 at some point before it was destroyed.
			Assert.True(slid > 300f, "the old item did not slide away");
			ActionGameCore second = Ready(p);
			Assert.NotEqual(firstName, ItemName(second));
			Change(p);
			// Two Changes bring back the first item's namespace, which shows the trial pack cycles
			// through two items.
			Assert.Equal(firstName, ItemName(Ready(p)));
		}
	}

	[Fact]
	public void FavouriteAddAndRemoveAreSaved()
	{
		using (Play p = new Play()) {
			p.TapPack(GamePackType.N0_otamesi);
			Ready(p);
			// k is the index of the item now shown, read after Ready so that it matches the saved
			// favourite key.
			int k = GlobalGameData.Instance.GetWorkParamInt("Select_GamePack_Item");
			// Entry and Cancel sit in the same panel, and only one of them is on screen at a time.
			Assert.False(Play.Shown(p.Find(Cancel)));
			p.Tap(Entry);
			OkDialog(p, 2030);
			Assert.True(Favourite(GamePackType.N0_otamesi, k));
			Assert.False(Play.Shown(p.Find(Entry)));
			p.Tap(Cancel);
			// No does not remove the favourite, while Yes removes it at once, even before the
			// dialog has closed.
			Assert.Equal(MessageResource.Instance.getMessage(2020), p.DialogText());
			p.Tap("BtnNo");
			Assert.True(Favourite(GamePackType.N0_otamesi, k));
			p.Tap(Cancel);
			p.Tap("BtnYes");
			Assert.False(Favourite(GamePackType.N0_otamesi, k));
			p.Until(() => p.DialogText() == null);
			Assert.False(Play.Shown(p.Find(Cancel)));
			p.Tap(Entry);
			// After removal Entry is back and adds again, showing the same message as the first
			// add.
			Assert.Equal(MessageResource.Instance.getMessage(2030), p.DialogText());
		}
	}

	[Fact]
	public void SixFavouritesAreTheMost()
	{
		using (Play p = new Play()) {
			// Five favourites saved before (pack 6's items 0 to 4), then the app starts again.
			for (int i = 0; i < 5; i++) { Play.SaveFavourite(GamePackType.N6_color, i, new System.DateTime(2020, 5, 1 + i)); }
			p.Start();
			p.TapPack(GamePackType.N0_otamesi);
			Ready(p);
			p.Tap(Entry);
			OkDialog(p, 2030);
			Change(p);
			Ready(p);
			int k = GlobalGameData.Instance.GetWorkParamInt("Select_GamePack_Item");
			p.Tap(Entry);
			OkDialog(p, 2000);
			Assert.False(Favourite(GamePackType.N0_otamesi, k));
			Assert.True(Play.Shown(p.Find(Entry)));
			// The five saved favourites plus the one added make six; adding the next item shows
			// message 2000 instead, leaves its flag unset and keeps Entry on screen.
			Assert.Equal(6, GlobalGameData.Instance.GetFavoriteEntryNum());
		}
	}

	[Fact]
	public void InFavouritesChangeGoesThroughTheFavourites()
	{
		using (Play p = new Play()) {
			p.PlayColourItem(5);
			p.Tap(Entry);
			OkDialog(p, 2030);
			Change(p);
			Ready(p);
			p.Tap(Entry);
			OkDialog(p, 2030);
			p.Tap("BtnBack");
			p.UntilPart(ePart.GamePackList);
			p.Tap("BtnFavoriteON");
			Ready(p);
			// Items 5 and 6 were saved in the same second (tests run faster than the clock), so either comes
			// first; Change must then go to the other (out of favourites mode, item 6 would go on to item 7).
			int first = GlobalGameData.Instance.GetWorkParamInt("Select_GamePack_Item");
			Change(p);
			Ready(p);
			Assert.Equal((int)GamePackType.N6_color, GlobalGameData.Instance.GetWorkParamInt("Select_GamePack_Type"));
			// Items 5 and 6 add up to 11, so 11 - first gives the other one; if first is 5, Change
			// must give 6, and a second Change returns to 5.
			Assert.Equal(11 - first, GlobalGameData.Instance.GetWorkParamInt("Select_GamePack_Item"));
			Change(p);
			Ready(p);
			Assert.Equal(first, GlobalGameData.Instance.GetWorkParamInt("Select_GamePack_Item"));
		}
	}

	[Fact]
	public void FifthChangeOpensThePromotionPageAndClosingItCarriesOn()
	{
		using (Play p = new Play()) {
			p.TapPack(GamePackType.N0_otamesi);
			Ready(p);
			// Four Changes open no web view.
			for (int i = 0; i < 4; i++) { Change(p); }
			Assert.Null(Play.Url());
			ActionGameCore item = Ready(p);
			p.Tap("BtnChange");
			// The fifth Change opens the trial promotion URL and keeps the current item, as the
			// following assert checks.
			Assert.Equal(NetworkController.GetUrl(UrlType.OtameshiPopup), Play.Url());
			Assert.Equal(item, Item());
			p.Tap("UI Root/WebViewBack/BtnBack");
			// Closing the overlay finishes the postponed Change, so a different item appears and
			// no web view remains open.
			p.Until(() => Item() != item && Item().isRunProcess && Input.enabled);
			Assert.Null(Play.Url());
		}
	}

	[Fact]
	public void PromotionLinkToAPackOpensItsShopDetail()
	{
		using (Play p = new Play()) {
			p.TapPack(GamePackType.N0_otamesi);
			Ready(p);
			for (int i = 0; i < 4; i++) { Change(p); }
			Ready(p);
			// At this point Select keeps the game part and opens a web view, and a link inside it
			// leads on to the shop.
			p.Tap("BtnSelect");
			Assert.Equal(ePart.GameMain, p.Part);
			Assert.NotNull(Play.Url());
			// Following pack 6's urlShopDetail moves the game to ShopDetail for that pack, with
			// the same URL open.
			UniWebView.FollowLink(GlobalGameData.Instance.GetGamePackData(GamePackType.N6_color).urlShopDetail);
			p.UntilPart(ePart.ShopDetail);
			Assert.Equal((int)GamePackType.N6_color, GlobalGameData.Instance.GetWorkParamInt("Shop_GamePack_Type"));
			Assert.Equal(GlobalGameData.Instance.GetGamePackData(GamePackType.N6_color).urlShopDetail, Play.Url());
		}
	}

	[Fact]
	public void WithoutServerOrCacheTheGameSays2010AndReturnsToTheList()
	{
		using (Play p = new Play()) {
			p.ToTitle();
			// The server stops after Title is reached, so the pack's bundle has to be fetched with
			// nothing to answer and nothing cached yet.
			p.Server.Stop();
			p.TapPack(GamePackType.N0_otamesi);
			p.Until(() => p.DialogText() != null && !PartControl.Instance.isFadeFlag);
			OkDialog(p, 2010);
			p.UntilPart(ePart.GamePackList);
		}
	}

	[Fact]
	public void SecondVisitLoadsTheCachedBundleWithoutTheServer()
	{
		using (Play p = new Play()) {
			p.TapPack(GamePackType.N0_otamesi);
			Ready(p);
			// The first visit above downloaded and cached the bundle; the restart keeps the same
			// data folder, so the second visit has to load it without the server.
			p.Server.Stop();
			p.Start();
			p.TapPack(GamePackType.N0_otamesi);
			TouchUntil(p, RightButton(Ready(p)), "pack6_quiz_ok");
		}
	}

	[Fact]
	public void BackSelectAndTheBackKeyLeaveTheGame()
	{
		using (Play p = new Play()) {
			p.TapPack(GamePackType.N0_otamesi);
			Ready(p);
			p.Tap("BtnBack");
			p.UntilPart(ePart.GamePackList);
			p.Tap("BtnPack0");
			Ready(p);
			p.Tap("BtnSelect");
			p.UntilPart(ePart.ShopList);
			// Select from the game opens the shop list set to the trial pack, and the back key
			// there returns to the game.
			Assert.Equal((int)GamePackType.N0_otamesi, GlobalGameData.Instance.GetWorkParamInt("Shop_GamePack_Type"));
			p.Back();
			Ready(p);
			p.Back();
			p.UntilPart(ePart.Title);
		}
	}
}
