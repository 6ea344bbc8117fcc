/*
 * Drives the parents' menu reached through Play.ToMenu and checks button states, audio volumes,
 * web view URLs, tutorial page positions and favourite slots. Several tests call Play.Start to
 * boot again on the same saved data, so a check made after it shows what was stored in
 * PlayerPrefs, not what was held in memory.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The parents' menu: sound options, for parents, web links, the how-to-play, favourites.</summary>
public class MenuTests
{
	/// <summary>
	/// Path prefix of the favourites panel; slot children are found below it as Slot0, Slot1 and so
	/// on.
	/// </summary>
	const string Fav = "UI Root/FavoriteDetailPart/FavoriteDetailUIPanel(Clone)/";

	static AudioSource Bgm()
	{
		// Fails the test when the menu music is not playing, so every caller may use the result
		// without a null check.
		AudioSource s = Play.Playing("bgm_menu");
		Assert.True(s != null, "the menu music is not playing");
		return s;
	}

	/// <summary>The tutorial page in view (the scroll panel's clip offset) and the lit page mark.</summary>
	static void AssertPage(Play p, int page)
	{
		p.Until(() => Input.enabled);
		// Each page is 1250 units wide in clip offset, so page 2 puts clipOffset.x at 2500.
		Assert.Equal(page * 1250f, Host.Find("ScrollView").GetComponent<UIPanel>().clipOffset.x);
		GameObject on = Host.Find("MarkON(Clone)");
		// Page marks are 40 units apart; on page 2 the lit mark sits near x 80, which rounds to 2.
		Assert.Equal(page, Mathf.RoundToInt(on.transform.localPosition.x / 40f));
		// BtnL exists only after page 0 and BtnR only before page 2, so the tutorial has pages 0
		// to 2.
		Assert.Equal(page > 0, Host.Find("BtnL") != null);
		Assert.Equal(page < 2, Host.Find("BtnR") != null);
	}

	static string Icon(Play p, int slot)
	{
		return p.Find(Fav + "Slot" + slot + "/sprIcon").GetComponent<UISprite>().spriteName;
	}

	[Fact]
	public void MusicOffIsSavedAndStaysOffAfterRestart()
	{
		using (Play p = new Play()) {
			p.ToMenu();
			p.Tap("BtnOption");
			p.UntilPart(ePart.Option);
			Assert.True(Bgm().isPlaying && Bgm().volume > 0f);
			Assert.False(p.Enabled("BtnBGM_ON"));
			p.Tap("BtnBGM_OFF");
			Assert.Equal(0f, Bgm().volume);
			Assert.True(p.Enabled("BtnBGM_ON"));
			Assert.False(p.Enabled("BtnBGM_OFF"));
			Assert.True(p.Enabled("BtnSE_OFF"));
			p.Back();
			p.UntilPart(ePart.Menu);

			// A restart on the same data: the music plays again but comes back at volume 0, so OFF
			// was stored.
			p.Start();
			p.ToTitle();
			Assert.True(Bgm().isPlaying);
			Assert.Equal(0f, Bgm().volume);
			p.ToMenu();
			p.Tap("BtnOption");
			p.UntilPart(ePart.Option);
			Assert.False(p.Enabled("BtnBGM_OFF"));
			p.Tap("BtnBGM_ON");
			Assert.Equal(1f, Bgm().volume);
			// Turning the music back on stores 1 under SoundVolume_BGM; the default of 0 would
			// make the assert fail if the key were missing.
			Assert.Equal(1f, PlayerPrefs.GetFloat("SoundVolume_BGM", 0f));
		}
	}

	[Fact]
	public void SoundEffectsOffSilencesTheNextEffect()
	{
		using (Play p = new Play()) {
			p.ToMenu();
			p.Tap("BtnOption");
			p.UntilPart(ePart.Option);
			p.Tap("BtnSE_OFF");
			p.Tap("BtnBack");
			// The cancel effect from Back still starts playing, but at volume 0, while the music
			// stays at 1.
			Assert.Equal(0f, Play.Playing("se_cancel").volume);
			Assert.Equal(1f, Bgm().volume);
			p.UntilPart(ePart.Menu);
		}
	}

	[Fact]
	public void ForParentBackKeyReturnsToMenu()
	{
		using (Play p = new Play()) {
			p.ToMenu();
			p.Tap("BtnForParent");
			p.UntilPart(ePart.ForParent);
			p.Back();
			p.UntilPart(ePart.Menu);
		}
	}

	[Fact]
	public void HelpPagesRightAndLeftAndCloseOrTheBackKeyReturnsToMenu()
	{
		using (Play p = new Play()) {
			p.ToMenu();
			p.Tap("BtnHelp");
			p.UntilPart(ePart.Tutorial);
			AssertPage(p, 0);
			p.Tap("BtnR");
			AssertPage(p, 1);
			p.Tap("BtnR");
			AssertPage(p, 2);
			p.Tap("BtnL");
			AssertPage(p, 1);
			p.Tap("BtnClose");
			p.UntilPart(ePart.Menu);
			// The back key closes it too.
			p.Tap("BtnHelp");
			p.UntilPart(ePart.Tutorial);
			p.Back();
			p.UntilPart(ePart.Menu);
			Assert.Null(Host.Find("DialogTutorial_Panel(Clone)"));
		}
	}

	[Fact]
	public void ContactOpensItsPageAndTheOverlayBackOrTheBackKeyClosesIt()
	{
		using (Play p = new Play()) {
			p.ToMenu();
			// The first pass closes the page with the overlay's back button, and the second uses
			// the back key, which the web view takes.
			foreach (bool key in new[] { false, true }) {
				p.Tap("BtnContact");
				Assert.Equal(NetworkController.GetUrl(UrlType.Contact), Play.Url());
				if (key) { p.Back(); } else { p.Tap("UI Root/WebViewBack/BtnBack"); }
				Assert.Null(Play.Url());
				Assert.Null(Host.Find("UI Root/WebViewBack"));
				Assert.Equal(ePart.Menu, p.Part);
			}
			// With no web view open, the back key on Menu leads to Title.
			p.Back();
			p.UntilPart(ePart.Title);
		}
	}

	[Fact]
	public void DeletingAFavouriteAsksAndRemovesItOnlyOnYes()
	{
		using (Play p = new Play()) {
			Play.SaveFavourite(GamePackType.N0_otamesi, 0, System.DateTime.Now);
			Play.SaveFavourite(GamePackType.N0_otamesi, 1, System.DateTime.Now);
			p.Start();
			p.ToMenu();
			p.Tap("BtnFavorite");
			p.UntilPart(ePart.FavoriteDetail);
			// A dialog opens on entry and Yes closes it before the slots are checked.
			p.Tap("BtnYes");
			Assert.Null(p.DialogText());
			Assert.Equal("[b]おためし[/b]", p.Find(Fav + "Slot1/lblName1").GetComponent<UILabel>().text);
			string icon0 = Icon(p, 0), icon1 = Icon(p, 1);
			// Both favourites carry the same time, so the slot order is not fixed and the icons
			// are compared after sorting.
			Assert.Equal(new[] { "icon_item5", "icon_item6" }, new[] { icon0, icon1 }.OrderBy(s => s));
			// A third slot shows no frame when only two favourites exist.
			Assert.Null(Host.Find(Fav + "Slot2/sprFrame"));

			p.Tap("BtnDelete0");
			Assert.Equal(MessageResource.Instance.getMessage(2020), p.DialogText());
			p.Tap("BtnNo");
			Assert.Null(p.DialogText());
			Assert.Equal(2, GlobalGameData.Instance.GetFavoriteEntryNum());
			// Find fails the test when the object is missing, so this checks that slot 1 is still
			// there after No.
			p.Find(Fav + "Slot1/BtnDelete1");

			p.Tap("BtnDelete1");
			p.Tap("BtnYes");
			Assert.Null(p.DialogText());
			Assert.Null(Host.Find(Fav + "Slot1/BtnDelete1"));
			// Deleting slot 1 leaves slot 0's icon as it was.
			Assert.Equal(icon0, Icon(p, 0));
			p.Back();
			p.UntilPart(ePart.Menu);
			p.Start();
			p.UntilPart(ePart.Title);
			// After a restart only one favourite is read back from saved data.
			Assert.Single(GlobalGameData.Instance.GetFavoriteList());
		}
	}

	[Fact]
	public void FirstVisitMessageShowsOnceEver()
	{
		using (Play p = new Play()) {
			p.ToMenu();
			p.Tap("BtnFavorite");
			p.UntilPart(ePart.FavoriteDetail);
			Assert.Equal(MessageResource.Instance.getMessage(2040), p.DialogText());
			p.Tap("BtnYes");
			Assert.Null(p.DialogText());
			p.Tap("BtnBack");
			p.UntilPart(ePart.Menu);
			p.Start();
			p.ToMenu();
			p.Tap("BtnFavorite");
			p.UntilPart(ePart.FavoriteDetail);
			// After the restart no dialog opens, so the first-visit mark was saved.
			Assert.Null(p.DialogText());
		}
	}
}
