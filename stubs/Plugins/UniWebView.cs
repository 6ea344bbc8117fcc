// Stand-in for the UniWebView plug-in (2.x API): a web view that fetches and draws nothing; it records the
// URL it is given and reports the load as begun and, one frame later, completed; it stays until destroyed
// (by the project, or by the back key while it is shown).
using UnityEngine;

// Nothing is drawn, so the margins are not kept.
public class UniWebViewEdgeInsets
{
	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
	}
}

public enum UniWebViewOrientation
{
	Portrait,
}

public enum UniWebViewTransitionEdge
{
	None,
}

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
	public delegate UniWebViewEdgeInsets InsetsForScreenOreitationDelegate(UniWebView webView, UniWebViewOrientation orientation);

	public event LoadCompleteDelegate OnLoadComplete;
	public event LoadBeginDelegate OnLoadBegin;
	public event InsetsForScreenOreitationDelegate InsetsForScreenOreitation;

	public string url;
	public bool loadOnStart;
	public bool autoShowWhenLoadComplete;
	public bool toolBarShow;
	public bool zoomEnable;
	public UniWebViewEdgeInsets insets;

	// Nothing is cached.
	public void CleanCache()
	{
	}

	public void Load(string aUrl)
	{
		url = aUrl;
		if (OnLoadBegin != null) {
			OnLoadBegin(this, aUrl);
		}
		UnityEngine.Host.Later(delegate {
			if (this != null && url == aUrl && OnLoadComplete != null) {
				OnLoadComplete(this, true, null);
			}
		});
	}

	// Nothing is drawn.
	public void Show(UniWebViewTransitionEdge transitionType, float duration)
	{
	}

	// For the host (the player's "link" command) and tests: every open web view follows the link, as
	// after a user's tap in the page.
	public static void FollowLink(string aUrl)
	{
		foreach (UniWebView v in FindObjectsOfType<UniWebView>()) {
			v.Load(aUrl);
		}
	}

	// For the host (the player's "back" command) and tests: the plug-in's own back-button handling, on
	// by default, takes the back key while a web view is shown and destroys it. False when none is shown.
	public static bool BackKey()
	{
		UniWebView[] views = FindObjectsOfType<UniWebView>();
		foreach (UniWebView v in views) {
			Destroy(v.gameObject);
		}
		return views.Length > 0;
	}
}
