using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Pack 6 item 7: nested colour dolls opened by taps, round after round.</summary>
public class DollTests
{
	static readonly string[] Colours = { "red", "blue", "yellow", "green", "peach" };
	static readonly string[] Charas = { "nochara", "anpan", "baikin", "dokin", "meron" };

	// What the user saw and heard while waiting: each new animation of the doll, each voice started.
	readonly List<string> m_anims = new List<string>();
	readonly List<eSoundID> m_voices = new List<eSoundID>();

	static string Anim()
	{
		return Play.Anim(Host.Find("Doll"));
	}

	static bool VoicePlaying(eSoundID id)
	{
		return SoundControl.Instance.IsPlay_SoundID(eSoundType.VOICE, eSoundPart.Part_1, id);
	}

	// Runs frames, recording what changes, until the doll settles (cond holds and no voice plays).
	void Watch(Func<bool> cond, float seconds = 15f)
	{
		m_anims.Clear();
		m_voices.Clear();
		bool[] was = new bool[12];
		for (float t = 0; ; t += Time.deltaTime) {
			string a = Anim();
			if (a != null && (m_anims.Count == 0 || m_anims[m_anims.Count - 1] != a)) { m_anims.Add(a); }
			bool any = false;
			for (int i = 2; i < 12; i++) {
				bool now = VoicePlaying((eSoundID)i);
				if (now && !was[i]) { m_voices.Add((eSoundID)i); }
				was[i] = now;
				any |= now;
			}
			if (!any && cond()) { break; }
			Assert.True(t < seconds, "timed out; saw " + string.Join(", ", m_anims));
			Host.Frame();
		}
		Host.Run(0.2f);
	}

	void TapDoll(Func<bool> settled)
	{
		Play.Touch(Host.Find("DollBtn"));
		Watch(settled);
	}

	// "loop02_blue_M_wink" part 1 -> "blue"
	static string Part(string anim, int i)
	{
		return anim.Split('_')[i];
	}

	static int Colour(string c)
	{
		int i = Array.IndexOf(Colours, c);
		Assert.True(i >= 0, "no colour " + c);
		return i;
	}

	string Seen(string prefix)
	{
		string a = m_anims.Find(s => s.StartsWith(prefix));
		Assert.True(a != null, "no " + prefix + " in " + string.Join(", ", m_anims));
		return a;
	}

	static GameObject Message(string chara)
	{
		return Host.Find(chara + "_mes");
	}

	/// <summary>One round from the standing large doll (already watched) to the next round's large doll; returns the character.</summary>
	string Round(bool extraTap)
	{
		string large = Anim();
		Assert.StartsWith("loop01_", large);
		string L = Part(large, 1), eL = Part(large, 3);
		Assert.Equal(new[] { eSoundID.ID_7 + Colour(L) }, m_voices);

		// Large opens to medium (a second tap while it opens does not open the medium one).
		Play.Touch(Host.Find("DollBtn"));
		if (extraTap) {
			Host.Run(0.3f);
			Play.Touch(Host.Find("DollBtn"));
		}
		Watch(() => Anim() != null && Anim().StartsWith("loop02_"));
		string M = Part(Anim(), 1), eM = Part(Anim(), 3);
		Assert.NotEqual(L, M);
		Assert.Equal("action02_" + L + "_L_" + eL + "_" + M + "_M_" + eM, Seen("action02_"));
		Assert.Equal(new[] { eSoundID.ID_7 + Colour(M) }, m_voices);
		if (extraTap) {
			Host.Run(2f);
			Assert.StartsWith("loop02_", Anim());
		}

		// Medium opens to small: a third colour.
		TapDoll(() => Anim() != null && Anim().StartsWith("loop03_"));
		string S = Part(Anim(), 1), eS = Part(Anim(), 3);
		Assert.NotEqual(L, S);
		Assert.NotEqual(M, S);
		Assert.Equal("action03_" + M + "_M_" + eM + "_" + S + "_S_" + eS, Seen("action03_"));
		Assert.Equal(new[] { eSoundID.ID_7 + Colour(S) }, m_voices);

		// Small opens: a character with its voice and message, or nothing.
		TapDoll(() => {
			string a = m_anims.Find(s => s.StartsWith("action04_"));
			return a != null && (a.EndsWith("_nochara") ? Anim() == null : Anim() != null && Anim().StartsWith("loop04_"));
		});
		string open = Seen("action04_");
		Assert.StartsWith("action04_" + S + "_S_" + eS + "_", open);
		string chara = Part(open, 4);
		int c = Array.IndexOf(Charas, chara);
		Assert.True(c >= 0, open);
		for (int i = 1; i < Charas.Length; i++) { Assert.Equal(i == c, Message(Charas[i]) != null); }
		if (c > 0) {
			Assert.Equal("loop04_" + chara, Anim());
			Assert.Equal(new[] { eSoundID.ID_2 + c }, m_voices);
		} else {
			Assert.Null(Anim());
			Assert.Empty(m_voices);
		}

		// The dolls close up and the next round's large doll stands, of another colour.
		TapDoll(() => Anim() != null && Anim().StartsWith("loop01_"));
		Assert.Equal("action01_" + L + "_L_" + eL, Seen("action01_"));
		Assert.NotEqual(L, Part(Anim(), 1));
		foreach (string ch in Charas) { Assert.Null(Message(ch)); }
		return chara;
	}

	[Fact]
	public void TapsOpenEachDollInTurnAndACharacterOrAnEmptySmallDollBothLeadOn()
	{
		using (Play p = new Play()) {
			p.PlayColourItem(7);
			Watch(() => Anim() != null && Anim().StartsWith("loop01_"));
			bool chara = false, nothing = false;
			for (int i = 0; i < 6 && !(chara && nothing); i++) {
				if (Round(i == 0) == "nochara") { nothing = true; } else { chara = true; }
			}
			Assert.True(chara && nothing);
		}
	}
}
