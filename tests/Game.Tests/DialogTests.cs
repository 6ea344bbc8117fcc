/*
 * Checks through touches and frame runs that a yes/no dialog holds input off while it animates and
 * that a part change fades fully out before it fades back in. Both tests drive a Play inside a
 * using block and read private state through Play.Field.
 */
using UnityEngine;
using Xunit;

/// <summary>Dialogs and fades: what locks input while they animate.</summary>
public class DialogTests
{
	[Fact]
	public void ADialogKeepsInputLockedWhileItOpensAndCloses()
	{
		using (Play p = new Play()) {
			p.ToPackList();
			Play.Touch(p.Find("BtnFavoriteOFF"));
			Host.Frame();
			DialogYesNo d = Object.FindObjectOfType<DialogYesNo>();
			Assert.True(d.isOpen && d.isPlayingOpenAnime());
			// Input stays off from the first frame of the open animation.
			Assert.False(Input.enabled);
			// A tap on Yes during the open animation is not delivered.
			Play.Touch(p.Find("BtnYes"));
			Host.Run(1f);
			Assert.True(d.isOpen && Input.enabled);
			// The dialog text must match the message resource entry of that id.
			Assert.Equal(MessageResource.Instance.getMessage(2050), p.DialogText());
			p.Tap("BtnYes");
			Host.Run(0.5f);
			Assert.False(d.isOpen);
			Assert.Equal(ePart.GamePackList, p.Part);
		}
	}

	[Fact]
	public void APartChangeFadesOutFullyThenIn()
	{
		using (Play p = new Play()) {
			p.ToTitle();
			UIPanel fade = Play.Field<UIPanel>(Fade.Instance, "m_panel");
			float start = Time.time, covered = -1;
			Play.Touch(p.Find("BtnStart"));
			p.Until(() => {
				// Records the first time the fade panel is both active and fully opaque; covered
				// stays -1 until then.
				if (covered < 0 && fade.gameObject.activeInHierarchy && fade.alpha >= 1f) { covered = Time.time; }
				return p.Part == ePart.GamePackList && !PartControl.Instance.isFadeFlag;
			});
			// The screen must become fully covered no sooner than 0.2 s and no later than the fade
			// time plus 0.6 s after the tap.
			Assert.InRange(covered - start, 0.2f, Fade.Instance.FadeTime + 0.6f);
			Host.Run(1f);
			// After the fade in, the panel is deactivated, not just made transparent.
			Assert.False(fade.gameObject.activeInHierarchy);
		}
	}
}
