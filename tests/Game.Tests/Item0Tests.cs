using System;
using System.Collections.Generic;
using pack6_item0;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>Pack 6 item 0, the colour-mixing slide: the panels slide in, the child drags them home, the mix and its character appear, the next round.</summary>
public class Item0Tests
{
	static readonly string[] Colours = { "aka", "ao", "kiiro", "shiro" };
	// By mix (Slide's result 0..5): the character, the mixed colour (0..255) and the pair that makes it.
	static readonly string[] Chara = { "Baikin", "Dokin", "Akatyan", "Kokin", "Meron", "Kurimu" };
	static readonly int[,] Mix = { { 140, 0, 255 }, { 255, 102, 0 }, { 255, 150, 140 }, { 100, 180, 255 }, { 0, 150, 40 }, { 255, 220, 130 } };
	static readonly int[,] Pair = { { 0, 1 }, { 0, 2 }, { 0, 3 }, { 1, 3 }, { 1, 2 }, { 2, 3 } };

	[Fact]
	public void DraggingBothPanelsHomeShowsTheMixItsCharacterAndTheNextPair()
	{
		using (Play p = new Play()) {
			p.PlayColourItem(0);
			Slide s = Object.FindObjectOfType<Slide>();
			HashSet<string> heard = new HashSet<string>();
			List<float> lefts = new List<float>();
			Until(() => { lefts.Add(X(s.colorLeft1)); return s.gameEnable; }, heard);
			Assert.Contains(lefts, x => x < -610 && x > -790);
			Assert.Equal(-600f, X(s.colorLeft1));
			Assert.Equal(600f, X(s.colorRight1));
			int l = Shown(s, "left"), r = Shown(s, "right"), mix = MixOf(l, r);
			Assert.Contains("VOICE:" + (1 + l), heard);
			Assert.Contains("VOICE:" + (1 + r), heard);
			Assert.Equal(new Color(Mix[mix, 0] / 255f, Mix[mix, 1] / 255f, Mix[mix, 2] / 255f), s.back.GetComponent<UISprite>().color);
			Assert.True(s.fingerLeft.activeSelf && s.fingerRight.activeSelf);

			// Idle: both guide voices, then the child drags.
			Until(() => heard.Contains("VOICE:6"), heard, 8f);
			Assert.Contains("VOICE:5", heard);
			Until(() => !SoundControl.Instance.IsPlay(eSoundType.VOICE, eSoundPart.Part_1), heard);
			// A finger on the panel's shown part (its centre lies off the screen's side, under the game's side buttons).
			Vector2 at = Host.ScreenPoint(s.colorLeft1) + new Vector2(270, 0);
			Drag(at, at + new Vector2(135, 0), heard);
			Assert.Equal(-465f, X(s.colorLeft1), 0.01f);
			Assert.True(s.guideLeft.activeSelf);
			Host.TouchUp();
			Watch(0.8f, heard);
			Assert.Equal(-460f, X(s.colorLeft1));
			Assert.False(s.guideLeft.activeSelf);
			Assert.Contains("SE:7", heard);
			Assert.False(Character(s, mix).activeSelf);

			at = Host.ScreenPoint(s.colorRight1) - new Vector2(270, 0);
			Drag(at, at - new Vector2(200, 0), heard);
			Assert.False(s.guideRight.activeSelf);
			Host.TouchUp();
			Watch(0.6f, heard);
			Assert.Equal(460f, X(s.colorRight1));

			GameObject chara = Character(s, mix);
			Until(() => chara.activeSelf, heard);
			Assert.Matches("^G-1_" + Chara[mix].ToLower() + "_[LR]_start$", Play.Anim(chara));
			Assert.False(s.fingerLeft.activeSelf || s.fingerRight.activeSelf);
			Until(() => (Play.Anim(chara) ?? "").EndsWith("_action01"), heard);
			Until(() => (Play.Anim(chara) ?? "").EndsWith("_loop01"), heard);
			Assert.Contains("VOICE:" + (8 + mix), heard);

			// The panels go out, the character goes, and another pair slides in.
			Until(() => !chara.activeSelf, heard);
			Until(() => s.gameEnable, heard);
			int l2 = Shown(s, "left"), r2 = Shown(s, "right");
			Assert.NotEqual(mix, MixOf(l2, r2));
			Assert.Equal(-600f, X(s.colorLeft1));
			Assert.True(s.fingerLeft.activeSelf);
		}
	}

	[Fact]
	public void AReleaseShortOfHomeStaysAndAPanelNeverGoesBackOut()
	{
		using (Play p = new Play()) {
			p.PlayColourItem(0);
			Slide s = Object.FindObjectOfType<Slide>();
			HashSet<string> heard = new HashSet<string>();
			Until(() => s.gameEnable, heard);
			// Released 15 short of home (more than fit 10): no snap; a drag outward does not move it back.
			Vector2 at = Host.ScreenPoint(s.colorLeft1) + new Vector2(270, 0);
			Drag(at, at + new Vector2(125, 0), heard);
			Host.TouchUp();
			Watch(1f, heard);
			Assert.Equal(-475f, X(s.colorLeft1), 0.01f);
			Drag(at, at - new Vector2(100, 0), heard);
			Host.TouchUp();
			Watch(1f, heard);
			Assert.Equal(-475f, X(s.colorLeft1), 0.01f);
			at = Host.ScreenPoint(s.colorRight1) - new Vector2(270, 0);
			Drag(at, at - new Vector2(200, 0), heard);
			Host.TouchUp();
			Watch(3f, heard);
			Assert.Equal(460f, X(s.colorRight1));
			Assert.False(Character(s, MixOf(Shown(s, "left"), Shown(s, "right"))).activeSelf);
			Assert.True(s.gameEnable);
		}
	}

	static float X(GameObject go)
	{
		return go.transform.localPosition.x;
	}

	// The colour whose name label shows on that side.
	static int Shown(Slide s, string side)
	{
		int shown = -1;
		for (int i = 0; i < Colours.Length; i++) {
			GameObject label = Play.Field<GameObject>(s, Colours[i] + "_" + side);
			if (label.activeSelf) {
				Assert.Equal(-1, shown);
				shown = i;
			}
		}
		Assert.NotEqual(-1, shown);
		return shown;
	}

	static int MixOf(int a, int b)
	{
		for (int i = 0; i < Chara.Length; i++) {
			if ((Pair[i, 0] == a && Pair[i, 1] == b) || (Pair[i, 0] == b && Pair[i, 1] == a)) { return i; }
		}
		throw new ArgumentException("no mix of " + a + " and " + b);
	}

	static GameObject Character(Slide s, int mix)
	{
		return Play.Field<GameObject>(s, "anim" + Chara[mix] + "1");
	}

	// One frame, noting the item's sounds that are playing ("VOICE:5").
	static void Frame(HashSet<string> heard)
	{
		Host.Frame();
		foreach (eSoundType t in new[] { eSoundType.SE, eSoundType.VOICE }) {
			for (int id = 0; id <= 13; id++) {
				if (SoundControl.Instance.IsPlay_SoundID(t, eSoundPart.Part_1, (eSoundID)id)) { heard.Add(t + ":" + id); }
			}
		}
	}

	static void Watch(float seconds, HashSet<string> heard)
	{
		for (float t = 0; t < seconds; t += Time.deltaTime) { Frame(heard); }
	}

	static void Until(Func<bool> cond, HashSet<string> heard, float seconds = 20f)
	{
		for (float t = 0; !cond(); t += Time.deltaTime) {
			Assert.True(t < seconds, "timed out");
			Frame(heard);
		}
	}

	// A finger down on one point and moved in five steps to another, still held.
	static void Drag(Vector2 from, Vector2 to, HashSet<string> heard)
	{
		Host.TouchDown(from);
		Frame(heard);
		for (int i = 1; i <= 5; i++) {
			Host.TouchMove(Vector2.Lerp(from, to, i / 5f));
			Frame(heard);
		}
	}
}
