using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>Pack 6 items 3 (feed the right-coloured fruit) and 4 (find every character of a colour), played from the shop.</summary>
public class FindColourTests
{
	static GameObject Child(string path)
	{
		return Object.FindObjectOfType<ActionGameCore>().transform.Find(path).gameObject;
	}

	static string Sprite(string path)
	{
		return Child(path).GetComponent<UISprite>().spriteName;
	}

	static void TapOn(GameObject go)
	{
		Play.Touch(go);
		Host.Frame();
	}

	static void Never(Func<bool> cond, float seconds)
	{
		for (float t = 0; t < seconds; t += Time.deltaTime) {
			Host.Frame();
			Assert.False(cond());
		}
	}

	//------------------------------------------------------------------ item 3

	/// <summary>One round of item 3 as the screen shows it: the board names the fruit kind and colour.</summary>
	class Fruits
	{
		public string Kind, Name, Target, Other;
		public List<int> Targets = new List<int>(), Others = new List<int>();
		public GameObject Chara { get { return Child("Ch/c" + Kind); } }
		public GameObject Gepu { get { return Child("Ge/g" + Kind); } }
		public GameObject Fruit(int n) { return Child("Fr/f" + Kind + n); }
		public GameObject Button(int n) { return Child("Bt/b" + Kind + n); }
	}

	static string Pos(int n)
	{
		return "G-4_position0" + n + "_";
	}

	/// <summary>The kind and the colours the board announces: G-4_&lt;apple|budou|kaki&gt;_&lt;04: green | 02: the other colour&gt;.</summary>
	static Fruits Board()
	{
		string[] b = Sprite("Board").Split('_');
		bool green = b[2] == "04";
		Fruits f = new Fruits();
		switch (b[1]) {
			case "apple": f.Kind = "A"; f.Name = "apple"; f.Target = green ? "G_apple" : "R_apple"; f.Other = green ? "R_apple" : "G_apple"; break;
			case "budou": f.Kind = "G"; f.Name = "grape"; f.Target = green ? "G_grape" : "P_grape"; f.Other = green ? "P_grape" : "G_grape"; break;
			default: f.Kind = "P"; f.Name = "Persimmon"; f.Target = green ? "G_Persimmon" : "O_Persimmon"; f.Other = green ? "O_Persimmon" : "G_Persimmon"; break;
		}
		return f;
	}

	/// <summary>Waits for a round (of another kind than prevKind) whose five fruits idle, and reads it off the screen.</summary>
	static Fruits WaitFruits(Play p, string prevKind = null)
	{
		Fruits f = null;
		p.Until(() => {
			if (!Child("Board").activeSelf || (f = Board()).Kind == prevKind) { return false; }
			for (int n = 1; n <= 5; n++) {
				string a = Play.Anim(f.Fruit(n));
				if (a == Pos(n) + f.Target + "_action01") { f.Targets.Add(n); }
				else if (a == Pos(n) + f.Other + "_action01") { f.Others.Add(n); }
				else { return false; }
			}
			return true;
		});
		Assert.Equal(new[] { "m" + f.Kind + f.Target[0] }, Child("Mes").GetComponentsInChildren<UISprite>().Select(s => s.name));
		return f;
	}

	/// <summary>Taps a right fruit and sees the character eat it; when more remain, waits until it may be tapped again.</summary>
	static void Eat(Play p, Fruits f, int n, bool last)
	{
		TapOn(f.Button(n));
		p.Until(() => Play.Anim(f.Chara) == Pos(n) + f.Target + "_action02", 3f);
		Assert.Equal("G-4_no_item", Play.Anim(f.Fruit(n)));
		if (!last) {
			p.Until(() => Play.Anim(f.Chara) == null, 3f);
			Host.Run(0.5f);
		}
	}

	[Fact]
	public void Item3RightFruitIsEatenOtherColourRefusedLastOneBurpsAndNextKindComes()
	{
		using (Play p = new Play()) {
			p.PlayColourItem(3);
			Fruits f = WaitFruits(p);
			Assert.InRange(f.Targets.Count, 1, 4);
			// Another colour: the character refuses, the fence plays and the fruit stays.
			int w = f.Others[0];
			TapOn(f.Button(w));
			p.Until(() => Play.Anim(f.Chara) == Pos(w) + f.Other + "_action03", 3f);
			p.Until(() => Play.Anim(f.Chara) == (f.Kind == "G" ? "G-4_saku_only" : "G-4_wood_only"), 3f);
			p.Until(() => Play.Anim(f.Fruit(w)) == Pos(w) + f.Other + "_action01", 3f);
			// The announced colour: each is eaten; the last one ends with the burp.
			for (int i = 0; i < f.Targets.Count; i++) {
				Eat(p, f, f.Targets[i], i == f.Targets.Count - 1);
			}
			int l = f.Targets.Last();
			p.Until(() => Play.Anim(f.Gepu) == Pos(l) + f.Name + "_gepu_action04", 3f);
			Assert.Equal(Pos(l) + f.Target + "_action04", Play.Anim(f.Chara));
			// The next round: another kind, announced by the board and the voice.
			p.Until(() => Child("Board").activeSelf && Board().Kind != f.Kind, 15f);
			Fruits next = Board();
			string voice = "ID_puzzle_" + (next.Kind == "A" ? "apple_" : next.Kind == "G" ? "grape_" : "kaki_")
				+ (next.Target[0] == 'G' ? "gg" : next.Kind == "A" ? "gl" : next.Kind == "G" ? "pg" : "og");
			Assert.True(SoundControl.Instance.IsPlay_SoundID(eSoundType.VOICE, eSoundPart.Part_1, (eSoundID)Enum.Parse(typeof(eSoundID), voice)), voice);
			Assert.False(f.Fruit(1).activeSelf);
			WaitFruits(p, f.Kind);
		}
	}

	[Fact]
	public void Item3EatenFruitTappedAgainIsNotCountedAgain()
	{
		using (Play p = new Play()) {
			p.PlayColourItem(3);
			Fruits f = WaitFruits(p);
			while (f.Targets.Count < 2) {
				Eat(p, f, f.Targets[0], true);
				f = WaitFruits(p, f.Kind);
			}
			int a = f.Targets[0];
			Eat(p, f, a, false);
			// As many taps on the empty place as right fruits remain: counted, they would end the round.
			for (int i = 1; i < f.Targets.Count; i++) {
				TapOn(f.Button(a));
				Never(() => Play.Anim(f.Chara) != null || Play.Anim(f.Gepu) != null, 0.5f);
			}
			Eat(p, f, f.Targets[1], f.Targets.Count == 2);
		}
	}

	//------------------------------------------------------------------ item 4

	static readonly string[] Slots = { "00", "01", "02", "03", "04", "10", "11", "12", "13", "14", "20", "21", "22", "23", "24" };

	static GameObject Chara(string slot)
	{
		foreach (string k in new[] { "L", "S", "R" }) {
			GameObject g = Child("R" + slot + "/" + k);
			if (g.activeSelf) { return g; }
		}
		return null;
	}

	static GameObject Btn(string slot)
	{
		return Child("R" + slot + "/Btn");
	}

	/// <summary>The colour the board announces (G-5_01-03 yellow, 01-01 B, 01-02 G).</summary>
	static string Announced()
	{
		return Sprite("Board") == "G-5_01-03" ? "Y" : Sprite("Board") == "G-5_01-01" ? "B" : "G";
	}

	/// <summary>Waits for a round (of another colour than prev) whose fifteen characters stand, and reads each one's colour.</summary>
	static Dictionary<string, string> WaitCharas(Play p, string prev = null)
	{
		Dictionary<string, string> cols = new Dictionary<string, string>();
		p.Until(() => {
			if (!Child("Board").activeSelf || Announced() == prev) { return false; }
			foreach (string s in Slots) {
				string a = Chara(s) == null ? null : Play.Anim(Chara(s));
				if (a == null || !a.StartsWith("chara_s_") || !a.EndsWith("_start")) { return false; }
				cols[s] = a.Substring(8, 1);
			}
			return true;
		});
		Assert.Equal(new[] { "G-5_touch_" + Announced() }, Child("Tc").GetComponentsInChildren<UISprite>().Select(x => x.spriteName));
		Host.Run(0.5f);
		return cols;
	}

	/// <summary>Taps a character of the announced colour and sees it rejoice; when more remain, waits until the next tap counts.</summary>
	static void Find(Play p, string slot, string colour, bool last)
	{
		TapOn(Btn(slot));
		p.Until(() => Play.Anim(Chara(slot)) == "chara_s_" + colour + "_atari_action01", 3f);
		if (!last) {
			p.Until(() => Play.Anim(Chara(slot)) == null, 3f);
			Host.Run(0.5f);
		}
	}

	[Fact]
	public void Item4EveryCharacterOfTheColourFoundClearsTheRoundAndAnotherColourComes()
	{
		using (Play p = new Play()) {
			p.PlayColourItem(4);
			Dictionary<string, string> cols = WaitCharas(p);
			string c = Announced();
			string[] right = Slots.Where(s => cols[s] == c).ToArray(), wrong = Slots.Where(s => cols[s] != c).ToArray();
			Assert.True(right.Length >= 2 && wrong.Length >= 4);
			// Another colour: the character fails and stands again.
			string w = wrong[0];
			TapOn(Btn(w));
			p.Until(() => Play.Anim(Chara(w)) == "chara_s_" + cols[w] + "_sipai_action01", 3f);
			p.Until(() => Play.Anim(Chara(w)) == "chara_s_" + cols[w] + "_start", 3f);
			Host.Run(1f);
			for (int i = 0; i < right.Length; i++) {
				Find(p, right[i], c, i == right.Length - 1);
			}
			// Cleared: the others leave to their side, the found ones stay.
			p.Until(() => wrong.All(s => Play.Anim(Chara(s)) == "chara_s_" + cols[s] + "_seikou_" + ("00 01 10 11 12 20 21".Contains(s) ? "R" : "L") + "_action01"), 3f);
			Assert.All(right, s => Assert.Null(Play.Anim(Chara(s))));
			WaitCharas(p, c);
		}
	}

	[Fact]
	public void Item4FoundCharacterTappedAgainIsNotCountedAgain()
	{
		using (Play p = new Play()) {
			p.PlayColourItem(4);
			Dictionary<string, string> cols = WaitCharas(p);
			string c = Announced();
			string[] right = Slots.Where(s => cols[s] == c).ToArray(), wrong = Slots.Where(s => cols[s] != c).ToArray();
			Find(p, right[0], c, false);
			// As many taps on the found one as others remain: counted, they would clear the round.
			for (int i = 1; i < right.Length; i++) {
				TapOn(Btn(right[0]));
				Never(() => Play.Anim(Chara(right[0])) != null || wrong.Any(s => !Play.Anim(Chara(s)).EndsWith("_start")), 0.5f);
			}
			Find(p, right[1], c, right.Length == 2);
		}
	}
}
