/*
 * Checks the start of the game: the timed way from Logo to Title, the menu reached only by a long
 * hold, Start leading to the pack list, and the back key's quit dialog. It also covers the notice
 * page, which opens only when the server's notice file is newer than the saved date, and a link in
 * it that leads to a pack's shop detail. Quit requests are read from Host.QuitRequested, and the
 * notice state from two PlayerPrefs keys.
 */
using UnityEngine;
using Xunit;

/// <summary>The start: Logo, Title and the ways out of Title.</summary>
public class TitleTests
{
	[Fact]
	public void BootsThroughLogoToTitle()
	{
		using (Play p = new Play()) {
			p.Until(() => p.Part == ePart.Logo);
			// Timing starts at the first frame in Logo, so the wait before it does not count.
			float start = Time.time;
			p.Until(() => p.Part == ePart.Title);
			// The logo's 2 s animation, then 1 s fade-in and 1 s hold of the cp2 sprite.
			Assert.True(Time.time - start >= 4f, "Title came after " + (Time.time - start) + " s");
		}
	}

	[Fact]
	public void StartLeadsToThePackListAndMenuNeedsAThreeSecondHold()
	{
		using (Play p = new Play()) {
			p.ToTitle();
			p.Tap("BtnMenu");
			// A 1 s hold leaves Title as it is, and a 3.5 s hold opens the menu.
			p.Hold("BtnExec", 1f);
			Host.Run(1f);
			Assert.Equal(ePart.Title, p.Part);
			p.Hold("BtnExec", 3.5f);
			p.UntilPart(ePart.Menu);
			p.Tap("BtnHome");
			p.UntilPart(ePart.Title);
			p.Tap("BtnStart");
			p.UntilPart(ePart.GamePackList);
		}
	}

	[Fact]
	public void BackKeyAsksAndConfirmQuits()
	{
		using (Play p = new Play()) {
			p.ToTitle();
			p.Back();
			// Closing the dialog does not quit, even after a second has passed.
			p.Tap("Close_Button");
			Host.Run(1f);
			Assert.False(Host.QuitRequested);
			p.Back();
			p.Tap("ConfirmButton");
			Assert.True(Host.QuitRequested);
		}
	}

	[Fact]
	public void ANewerNoticeOpensOnceThenNotAgain()
	{
		using (Play p = new Play()) {
			p.UntilPart(ePart.Title);
			// The first boot opens the notice and saves its URL together with the server file's
			// write time in RFC1123 ("R") form.
			Assert.Equal("http://www.publisher.example/apps/game/oshirase/news.html", Play.Url());
			Assert.Equal(Play.Url(), PlayerPrefs.GetString("Oshirase_top_url", ""));
			Assert.Equal(System.IO.File.GetLastWriteTimeUtc(Play.ServerFile("oshirasetop.txt")).ToString("R"),
				PlayerPrefs.GetString("Net_Url_LastDate_OshiraseTop", ""));
			p.Tap("UI Root/WebViewBack/BtnBack");
			Assert.Null(Play.Url());
			// After the back button hid it, a restart with an unchanged file opens no notice.
			p.Start();
			p.UntilPart(ePart.Title);
			Assert.Null(Play.Url());
		}
	}

	[Fact]
	public void APackLinkInTheNoticeOpensThatPacksShopDetail()
	{
		using (Play p = new Play()) {
			// The notice is itself pack 6's shop page: it shows, and only a followed link leaves.
			p.Server.Overrides["oshirasetop.txt"] = (System.Text.Encoding.UTF8.GetBytes("http://www.publisher.example/apps/game/shop/color.html\n"), System.DateTime.UtcNow);
			p.Start();
			p.UntilPart(ePart.Title);
			Assert.Equal("http://www.publisher.example/apps/game/shop/color.html", Play.Url());
			// Showing the page logs no Popup Link event; only following the link does, and it
			// selects pack 6 for the shop.
			Assert.DoesNotContain(GoogleAnalyticsV4.instance.calls, c => c.Contains("Popup Link"));
			UniWebView.FollowLink("http://www.publisher.example/apps/game/shop/color.html");
			p.UntilPart(ePart.ShopDetail);
			Assert.Equal((int)GamePackType.N6_color, GlobalGameData.Instance.GetWorkParamInt("Shop_GamePack_Type"));
			Assert.Contains(GoogleAnalyticsV4.instance.calls, c => c.Contains("Popup Link"));
		}
	}
}
