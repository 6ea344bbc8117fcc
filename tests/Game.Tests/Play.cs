using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as a user does: a fresh persistentDataPath and the real scene Main, the server
/// stand-in on a free loopback port, taps, holds and the back key through the host API.
/// </summary>
public sealed class Play : IDisposable
{
	public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public readonly StaticServer Server = new StaticServer();

	public Play(bool online = true)
	{
		Server.Start();
		Start(online);
	}

	/// <summary>Boots the scene on the same saved data, as a restart of the app.</summary>
	public void Start(bool online = true)
	{
		Prime31.GoogleIAB.ReportOwned();
		Host.Boot(Data);
		string addr = "127.0.0.1:" + Server.Port;
		Host.SetHosts(online ? "www.publisher.example=" + addr + ",www.content.example=" + addr : "");
		Host.LoadScene("Main");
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

	public void Back()
	{
		Host.KeyUp(KeyCode.Escape);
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

	public void Dispose()
	{
		Server.Stop();
		Assert.Empty(Host.Errors);
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
