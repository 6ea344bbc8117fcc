/*
 * Plays pack 6 colouring items 1 and 2 through simulated touches and timed host runs, then checks
 * the results by reading texture pixels, widget tint colours and the page material's _Flip value.
 * TouchAt and PlayItem pair each action with a fixed wait, so the asserts that follow run only
 * after that much simulated time. CoverAlpha and PartPoint both treat a part mask's pixels with
 * alpha of at least 0.01 as the part: one to measure how much of it the cover still hides, the
 * other to find where to tap it. Each test owns a Play for the length of a using block.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Pack 6 items 1 (tap to reveal) and 2 (palette colouring): taps, the win, the page turn, the next round.</summary>
public class ColouringTests
{
	/// <summary>
	/// The half second of simulated time lets the tap's effect appear before the caller asserts;
	/// where several taps must land without a wait, the tests call Play.Touch directly.
	/// </summary>
	static void TouchAt(Vector2 screen)
	{
		Play.Touch(screen);
		Host.Run(0.5f);
	}

	static void PlayItem(Play p, int k)
	{
		p.PlayColourItem(k);
		Host.Run(1f);
	}

	/// <summary>
	/// The tests read 1 as the page at rest and values down to -1 as a turn in progress, as the
	/// item 1 test's polling shows.
	/// </summary>
	static float Flip(GameObject page)
	{
		return page.GetComponent<UITexture>().material.GetFloat("_Flip");
	}

	// Item 1: the mean alpha of the cover over one part's pixels (1 hidden, 0 revealed).
	static float CoverAlpha(UITexture cover, Texture2D part)
	{
		// Cover and mask pixels are paired by index, so the mask must match the cover texture's
		// size; for example, mask pixels over cover alphas 1, 1 and 0 give 2/3, and a fully
		// transparent mask leaves n at 0 and returns NaN.
		Color[] c = ((Texture2D)cover.mainTexture).GetPixels(), m = part.GetPixels();
		float sum = 0;
		int n = 0;
		for (int i = 0; i < m.Length; i++) {
			if (m[i].a >= 0.01f) { sum += c[i].a; n++; }
		}
		return sum / n;
	}

	// Item 1: the screen point of the middle of a part, from its pixels.
	static Vector2 PartPoint(UITexture cover, Texture2D part)
	{
		// The box starts inverted (x0 = width, x1 = -1), so the first opaque pixel sets it and
		// later ones only widen it.
		int x0 = part.width, y0 = part.height, x1 = -1, y1 = -1;
		for (int y = 0; y < part.height; y++) {
			for (int x = 0; x < part.width; x++) {
				if (part.GetPixel(x, y).a >= 0.01f) { x0 = Mathf.Min(x0, x); y0 = Mathf.Min(y0, y); x1 = Mathf.Max(x1, x); y1 = Mathf.Max(y1, y); }
			}
		}
		// (x0 + x1 + 1) / 2 is the middle of the pixel span counted by pixel edges; it is scaled
		// to widget units, then shifted by half the widget so that the widget centre is the
		// origin. Example: a 64-wide mask on a 256-wide cover with x0 = 10 and x1 = 19 gives 15 *
		// 4 - 128 = -68.
		Vector3 local = new Vector3(((x0 + x1 + 1) * 0.5f) * cover.width / part.width - cover.width * 0.5f,
			((y0 + y1 + 1) * 0.5f) * cover.height / part.height - cover.height * 0.5f, 0);
		return Camera.main.WorldToScreenPoint(cover.transform.TransformPoint(local));
	}

	/// <summary>
	/// Only red, green and blue are compared, within 0.01 each; alpha is ignored.
	/// </summary>
	static bool Near(Color a, Color b)
	{
		return Mathf.Abs(a.r - b.r) < 0.01f && Mathf.Abs(a.g - b.g) < 0.01f && Mathf.Abs(a.b - b.b) < 0.01f;
	}

	[Fact]
	public void TapsRevealThePicturePartByPartThenThePageTurnsToTheNextRound()
	{
		using (Play p = new Play()) {
			PlayItem(p, 1);
			// The XOR requires exactly one of the two pictures to be present.
			Assert.True((Host.Find("PicA") != null) ^ (Host.Find("PicB") != null));
			pack6_item1.Nurie nurie = Object.FindObjectOfType<pack6_item1.Nurie>();
			UITexture cover = nurie.GetComponent<UITexture>();
			// The part masks are a private field, read through Play.Field.
			List<Texture2D> parts = Play.Field<List<Texture2D>>(nurie, "m_texParts");
			GameObject page = cover.transform.parent.Find("Page").gameObject;
			Assert.All(parts, t => Assert.Equal(1f, CoverAlpha(cover, t)));

			TouchAt(PartPoint(cover, parts[0]));
			Assert.Equal(0f, CoverAlpha(cover, parts[0]));
			Assert.Equal(1f, CoverAlpha(cover, parts[1]));
			Assert.True(SoundControl.Instance.IsPlay_SoundID(eSoundType.SE, eSoundPart.Part_1, eSoundID.ID_1));
			// One revealed part does not yet start the page turn.
			Assert.Equal(1f, Flip(page));

			for (int i = 1; i < parts.Count; i++) {
				Play.Touch(PartPoint(cover, parts[i]));
			}
			// Both flags accumulate over the polled frames: midway catches an animated turn, and
			// turned the page reaching -1; the wait ends only once the page is back at 1.
			bool midway = false, turned = false;
			p.Until(() => {
				float f = Flip(page);
				midway |= -1f < f && f < 1f;
				turned |= f <= -1f;
				return turned && f == 1f;
			}, 10f);
			// Without midway, a jump straight from 1 to -1 would pass.
			Assert.True(midway);
			Host.Run(0.5f);
			Assert.All(parts, t => Assert.Equal(1f, CoverAlpha(cover, t)));

			// A part other than the first one tapped earlier shows that the new round takes taps.
			TouchAt(PartPoint(cover, parts[1]));
			Assert.Equal(0f, CoverAlpha(cover, parts[1]));
		}
	}

	[Fact]
	public void NothingIsRevealedWhileTheWindowIsIn()
	{
		using (Play p = new Play()) {
			PlayItem(p, 1);
			pack6_item1.Nurie nurie = Object.FindObjectOfType<pack6_item1.Nurie>();
			UITexture cover = nurie.GetComponent<UITexture>();
			Texture2D part = Play.Field<List<Texture2D>>(nurie, "m_texParts")[0];

			p.Tap("BtnOpen");
			// The drawer's y of -260 marks the window as open before the blocked tap.
			Assert.Equal(-260f, p.Find("Drawer").transform.localPosition.y);
			TouchAt(PartPoint(cover, part));
			Assert.Equal(1f, CoverAlpha(cover, part));

			p.Tap("BtnClose");
			TouchAt(PartPoint(cover, part));
			Assert.Equal(0f, CoverAlpha(cover, part));
		}
	}

	[Fact]
	public void ColouredPartsAreDrawnIntoThePageWhichTurnsToAWhitePicture()
	{
		using (Play p = new Play()) {
			PlayItem(p, 2);
			UITexture[] parts = { p.Find("Part0").GetComponent<UITexture>(), p.Find("Part1").GetComponent<UITexture>(), p.Find("Part2").GetComponent<UITexture>() };
			GameObject page = p.Find("Picture").transform.Find("Page").gameObject;
			Color red = new Color(0.9f, 0.2f, 0.2f), blue = new Color(0.2f, 0.4f, 0.9f);

			p.Tap("Color0");
			// The chosen palette button disables itself.
			Assert.False(p.Enabled("Color0"));
			TouchAt(Host.ScreenPoint(parts[0].gameObject));
			Assert.True(Near(red, parts[0].color));
			p.Tap("Color1");
			TouchAt(Host.ScreenPoint(parts[1].gameObject));
			// Part 2 is still untouched, so it must still be white and the picture not yet
			// complete.
			Assert.Equal(Color.white, parts[2].color);
			TouchAt(Host.ScreenPoint(parts[2].gameObject));

			UITextureAnimationF anim = p.Find("Complete").GetComponent<UITextureAnimationF>();
			p.Until(() => anim.isPlaying && p.Find("Complete").transform.localScale.x == 1f, 3f);
			// Once the page starts to turn, the painted parts are hidden and the page texture
			// carries their colours.
			p.Until(() => Flip(page) < 1f, 5f);
			Assert.All(parts, t => Assert.False(t.gameObject.activeSelf));
			Texture2D drawn = (Texture2D)page.GetComponent<UITexture>().mainTexture;
			Assert.True(Near(red, drawn.GetPixel(16, 32)));
			// Parts 1 and 2 were both painted while Color1 was chosen, so blue is expected at two
			// sample points.
			Assert.True(Near(blue, drawn.GetPixel(48, 48)));
			Assert.True(Near(blue, drawn.GetPixel(48, 16)));

			p.Until(() => Flip(page) == 1f && parts[0].gameObject.activeSelf, 5f);
			Assert.All(parts, t => Assert.Equal(Color.white, t.color));
			// The next round brings a fresh texture, not the drawn one.
			Assert.NotSame(drawn, page.GetComponent<UITexture>().mainTexture);
			Assert.True(p.Enabled("Color0"));
		}
	}

	[Fact]
	public void NothingIsPaintedBeforeAColourIsChosenAndAPartTakesTheLastColour()
	{
		using (Play p = new Play()) {
			PlayItem(p, 2);
			UITexture part = p.Find("Part0").GetComponent<UITexture>();

			TouchAt(Host.ScreenPoint(part.gameObject));
			Assert.Equal(Color.white, part.color);
			// Without a chosen colour, the tap neither paints nor plays the sound effect.
			Assert.False(SoundControl.Instance.IsPlay_SoundID(eSoundType.SE, eSoundPart.Part_1, eSoundID.ID_1));

			p.Tap("Color2");
			TouchAt(Host.ScreenPoint(part.gameObject));
			Assert.True(Near(new Color(1f, 0.85f, 0.1f), part.color));
			p.Tap("Color0");
			// Choosing another colour re-enables the previous one, so only the current choice is
			// disabled.
			Assert.True(p.Enabled("Color2"));
			TouchAt(Host.ScreenPoint(part.gameObject));
			Assert.True(Near(new Color(0.9f, 0.2f, 0.2f), part.color));
		}
	}

	[Fact]
	public void UnpaintedPartsFlashOnlyWhenFewAreLeftOrWhenAllAreAskedFor()
	{
		using (Play p = new Play()) {
			PlayItem(p, 2);
			UITexture rest = p.Find("Part1").GetComponent<UITexture>();
			p.Tap("Color0");
			TouchAt(Host.ScreenPoint(p.Find("Part0")));
			Host.Run(4f);
			// With a single part painted, four seconds pass without the rest flashing.
			Assert.Equal(Color.white, rest.color);

			// -1 stands for every unpainted part.
			Play.SetField(Object.FindObjectOfType<pack6_item2.Nurie>(), "m_flashrestPartsNum", -1);
			p.Until(() => !Near(Color.white, rest.color), 5f);
		}
	}
}
