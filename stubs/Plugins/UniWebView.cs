// Stand-in for the UniWebView plug-in (2.x API): a web view that fetches and draws nothing; it records the
// URL it is given and reports the load as begun and, one frame later, completed; it stays until destroyed.
using System.Collections.Generic;
using UnityEngine;

public class UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
}

public enum UniWebViewOrientation
{
	Portrait,
	LandScape,
}

public enum UniWebViewTransitionEdge
{
	None,
	Top,
	Left,
	Bottom,
	Right,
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
	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);

	private static readonly List<UniWebView> s_views = new List<UniWebView>();

	void Awake()
	{
		s_views.Add(this);
	}

	void OnDestroy()
	{
		s_views.Remove(this);
	}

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
	public void Show(bool fade = false, UniWebViewTransitionEdge transitionType = UniWebViewTransitionEdge.None, float duration = 0.4f)
	{
	}

	// For the host (the player's "link" command) and tests: every open web view follows the link, as
	// after a user's tap in the page.
	public static void FollowLink(string aUrl)
	{
		s_views.RemoveAll(v => v == null);
		foreach (UniWebView v in s_views.ToArray()) {
			v.Load(aUrl);
		}
	}
}
