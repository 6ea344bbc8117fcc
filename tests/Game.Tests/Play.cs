using System;
using System.IO;
using GameServer;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as a user does: a fresh persistentDataPath and the real scene Main, the server
/// stand-in on a free loopback port, taps, holds and the back key through the host API.
/// </summary>
public sealed class Play : IDisposable
{
	public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public readonly StaticServer Server = new StaticServer(Root());

	public Play(bool online = true)
	{
		Host.DataRoot = Path.Combine(Root(), "src");
		Server.Start();
		Start(online);
	}

	static string Root([System.Runtime.CompilerServices.CallerFilePath] string here = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", ".."));
	}

	/// <summary>Boots the scene on the same saved data, as a restart of the app.</summary>
	public void Start(bool online = true)
	{
		Prime31.GoogleIAB.ReportOwned();
		Host.Boot(Data);
		Host.SetHosts(online ? Hosts : "");
		Host.LoadScene("Main");
	}

	/// <summary>The host setting that maps the game's servers to the server stand-in.</summary>
	public string Hosts { get { return "www.publisher.example=127.0.0.1:" + Server.Port + ",www.content.example=127.0.0.1:" + Server.Port; } }

	/// <summary>The server stand-in's own file of that name.</summary>
	public static string ServerFile(string name)
	{
		return Path.Combine(Root(), "stubs", "Server", "www", name);
	}

	/// <summary>The server hands out its pack info with a piece of text replaced, as updated now.</summary>
	public void ServePackInfo(string text, string by)
	{
		string info = File.ReadAllText(ServerFile("gamepackinfo.txt"));
		Assert.Contains(text, info);
		Server.Overrides["gamepackinfo.txt"] = (System.Text.Encoding.UTF8.GetBytes(info.Replace(text, by)), System.DateTime.UtcNow);
	}

	public ePart Part { get { return PartControl.Instance == null ? ePart.Invalid : PartControl.Instance.nowPart; } }

	/// <summary>Runs frames until the condition holds; fails after the given game time.</summary>
	public void Until(Func<bool> cond, float seconds = 30f)
	{
		for (float t = 0; !cond(); t += Time.deltaTime) {
			Assert.True(t < seconds, "timed out");
			Host.Frame();
		}
	}

	/// <summary>Waits for the part to be set up and the transition to end.</summary>
	public void UntilPart(ePart part)
	{
		Until(() => Part == part && !PartControl.Instance.isFadeFlag && Input.enabled);
		Host.Run(0.5f);
	}

	public GameObject Find(string name)
	{
		GameObject go = Host.Find(name);
		Assert.True(go != null, "no active object " + name);
		return go;
	}

	public void Hold(string name, float seconds)
	{
		Host.TouchDown(Host.ScreenPoint(Find(name)));
		Host.Run(Math.Max(seconds, Time.deltaTime));
		Host.TouchUp();
		Host.Run(0.5f);
	}

	public void Tap(string name)
	{
		Hold(name, 0);
	}

	/// <summary>A touch of one frame on the object, or on a screen point, not waiting after it.</summary>
	public static void Touch(GameObject go)
	{
		Touch(Host.ScreenPoint(go));
	}

	public static void Touch(Vector2 at)
	{
		Host.TouchDown(at);
		Host.Frame();
		Host.TouchUp();
	}

	public bool Enabled(string button)
	{
		return Find(button).GetComponent<UIButton>().isEnabled;
	}

	/// <summary>Is the object within the screen (pages and buttons beside it are moved out of sight)?</summary>
	public static bool Shown(GameObject go)
	{
		Vector2 at = Host.ScreenPoint(go);
		return at.x >= 0 && at.x <= Screen.width && at.y >= 0 && at.y <= Screen.height;
	}

	/// <summary>The back key: a shown web view takes it, else the game gets Escape.</summary>
	public void Back()
	{
		if (!UniWebView.BackKey()) { Host.KeyUp(KeyCode.Escape); }
		Host.Run(0.5f);
	}

	/// <summary>The text of the open yes/no dialog, or null.</summary>
	public string DialogText()
	{
		DialogControl dc = DialogControl.Instance;
		for (int i = 0; i < dc.getActiveDialogNum(); i++) {
			DialogBase d = dc.getActiveDialog(i);
			if (d != null && d.isOpen) {
				foreach (UILabel l in d.GetComponentsInChildren<UILabel>()) {
					if (!string.IsNullOrEmpty(l.text)) { return l.text; }
				}
			}
		}
		return null;
	}

	/// <summary>From the start to Title, closing the notice page if it opened.</summary>
	public void ToTitle()
	{
		UntilPart(ePart.Title);
		if (Host.Find("UI Root/WebViewBack/BtnBack") != null) { Tap("UI Root/WebViewBack/BtnBack"); }
	}

	public void ToPackList()
	{
		ToTitle();
		Tap("BtnStart");
		UntilPart(ePart.GamePackList);
	}

	/// <summary>From the start to Menu: Title's BtnMenu and the 3 s hold on the lock dialog.</summary>
	public void ToMenu()
	{
		ToTitle();
		Tap("BtnMenu");
		Hold("BtnExec", 3.5f);
		UntilPart(ePart.Menu);
	}

	/// <summary>The URL of the open web view, or null.</summary>
	public static string Url()
	{
		UniWebView w = Object.FindObjectOfType<UniWebView>();
		return w == null ? null : w.url;
	}

	/// <summary>The sound channel now playing that clip, or null.</summary>
	public static AudioSource Playing(string clip)
	{
		foreach (AudioSource s in Object.FindObjectsOfType<AudioSource>()) {
			if (s.isPlaying && s.clip != null && s.clip.name == clip) { return s; }
		}
		return null;
	}

	/// <summary>An earlier session saved the item as a favourite on that date.</summary>
	public static void SaveFavourite(GamePackType pack, int item, System.DateTime date)
	{
		PlayerPrefs.SetInt("GPD_" + pack + "_" + item + "_favoriteFlag", 1);
		PlayerPrefs.SetString("GPD_" + pack + "_" + item + "_favoriteDate", new DateTime(date).ToString());
		PlayerPrefs.Save();
	}

	/// <summary>A field of the object, public or not.</summary>
	public static T Field<T>(object o, string name)
	{
		return (T)FieldInfo(o, name).GetValue(o);
	}

	/// <summary>Sets a field of the object, as a prefab leaving it at that value would.</summary>
	public static void SetField(object o, string name, object value)
	{
		FieldInfo(o, name).SetValue(o, value);
	}

	static System.Reflection.FieldInfo FieldInfo(object o, string name)
	{
		return o.GetType().GetField(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
	}

	/// <summary>The number shown by digit sprites (..._0 to ..._9), lowest digit first; hidden or missing digits are left out.</summary>
	public static int Number(params UISprite[] digits)
	{
		int v = 0;
		for (int i = digits.Length - 1; i >= 0; i--) {
			if (digits[i] != null && digits[i].gameObject.activeInHierarchy) { v = v * 10 + (digits[i].spriteName[digits[i].spriteName.Length - 1] - '0'); }
		}
		return v;
	}

	/// <summary>Answers the open arithmetic gate as a parent reads it off the screen (a wrong answer when asked).</summary>
	public void AnswerGate(bool right = true)
	{
		DialogChildLock d = Object.FindObjectOfType<DialogChildLock>();
		Assert.True(d != null && d.isOpen, "no open gate");
		int a = Number(Field<UISprite[]>(d, "m_num1List")), b = Number(Field<UISprite[]>(d, "m_num2List"));
		string op = Field<UISprite>(d, "m_arithmetic").spriteName;
		int answer = op.EndsWith("plus") ? a + b : op.EndsWith("minus") ? a - b : a * b;
		foreach (char c in (right ? answer : answer + 1).ToString()) { Tap("BtnNum" + c); }
		Tap("BtnExec");
	}

	/// <summary>The store's product id of a charge type, as the shop asks for it.</summary>
	public static string Sku(ChargeType ct)
	{
		return Field<System.Collections.Generic.Dictionary<ChargeType, string>>(Object.FindObjectOfType<ShopScript>(), "m_id")[ct];
	}

	/// <summary>The animation an active skeleton shows on track 0, or null.</summary>
	public static string Anim(GameObject go)
	{
		Spine.TrackEntry e = go.activeInHierarchy ? go.GetComponent<SkeletonAnimation>().state.GetCurrent(0) : null;
		return e == null ? null : e.Animation.Name;
	}

	/// <summary>The pack's button on the pack list, found by its picture.</summary>
	public static GameObject PackButton(GamePackType pack)
	{
		string spr = pack == GamePackType.N0_otamesi ? "gplist_list01" : "gplist_list07";
		foreach (UISprite s in Object.FindObjectOfType<GamePackListRoot>().GetComponentsInChildren<UISprite>()) {
			if (s.name == "sprBtn" && s.spriteName.StartsWith(spr)) { return s.transform.parent.gameObject; }
		}
		Assert.Fail("no button for " + pack);
		return null;
	}

	/// <summary>Title, the pack list, a tap on the pack (locked: it leads to the shop).</summary>
	public void TapPack(GamePackType pack)
	{
		ToPackList();
		Touch(PackButton(pack));
	}

	/// <summary>Buys pack 6 in the shop behind the gate, the billing stand-in reporting the purchase as the test asks.</summary>
	public void BuyColourPack()
	{
		TapPack(GamePackType.N6_color);
		UntilPart(ePart.ShopList);
		Prime31.GoogleIAB.ReportPurchase(Sku(ChargeType.Item_color));
		Tap("BtnBuyC2");
		AnswerGate();
		Until(() => GlobalGameData.Instance.GetGamePackData(GamePackType.N6_color).chargeFlag && AssetBundleController.Instance.IsCached(AssetBundleID.Pack_6)
			&& !AssetBundleController.Instance.IsDownloading(AssetBundleID.Pack_6) && Input.enabled);
		Host.Run(1f);
	}

	/// <summary>Buys pack 6 and plays its item k from the shop page.</summary>
	public void PlayColourItem(int k)
	{
		BuyColourPack();
		Until(() => Host.Find("BtnItemC2_" + k) != null && Host.Find("BtnItemC2_" + k).GetComponent<UIButton>().isEnabled && Input.enabled);
		Tap("BtnItemC2_" + k);
		UntilPart(ePart.GameMain);
		Until(() => Object.FindObjectOfType<ActionGameCore>() != null && Input.enabled);
	}

	public void Dispose()
	{
		Server.Stop();
		Assert.Empty(Host.Errors);
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
