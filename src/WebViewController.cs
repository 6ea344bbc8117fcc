/*
 * Keeps one persistent controller that opens a single web view in a centered, sized area, with an
 * optional back panel. The public OpenWebView overloads convert sizes from a 960x720 layout into
 * screen pixels and hand off to OpenWV. OpenWV replaces any existing view, sets the insets, loads
 * the URL and starts UpdateWebViewBack. That coroutine waits until no child carries a UniWebView,
 * then hides the back panel and clears the load-begin callback. isOpen is true while the coroutine
 * handle is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WebViewController : MonoBehaviour
{
    public delegate void OnLoadBeginDelegate(string url);
    public delegate void UpWVBackFunc();

    [SerializeField] private UniWebView m_uwv;
	[SerializeField] private GameObject m_wvBack;
	[SerializeField] private Transform m_wvBackBtn;

    private Coroutine m_coroutineUWVBack = null;

	// Singleton instance.
	private static WebViewController m_instance = null;
    private bool m_flagStartFunc = false;

    public bool isOpen { get{ return m_coroutineUWVBack != null; } }

#region プロパティ
	public static WebViewController Instance{
		get { return m_instance; }
		protected set { m_instance = value; }
	}
#endregion

#region Public Function

    private string  m_wk_url;
    private int     m_wk_width;
    private int     m_wk_height;
    private float   m_wk_w2;
    private float   m_wk_h2;
    private int     m_wk_w;
    private int     m_wk_h;
    private bool    m_wk_backShowFlag;
    private OnLoadBeginDelegate m_loadBeginFunc = null;

	void Awake(){
		// The first instance becomes the singleton and survives scene loads. Any later instance
		// destroys its own object.
		if (m_instance == null){
			m_instance = this;
			DontDestroyOnLoad(this);
			return;
		}else{
			Debug.LogWarning("Not Support Multi WebViewController");
			GameObject.Destroy (this.gameObject);
		}
	}

    void Start() {
        if (!m_flagStartFunc) {
            m_flagStartFunc = true;
        }
    }

    // 登録したURLタイプによるWebページへ遷移  URLコントローラーにて登録
    public void OpenWebView(UrlType url, int width, int height) {
        // w is the long screen side and h the short one, so sizing works the same in either
        // orientation. On a 1920x1080 screen with width 480 and height 360, p = 0.667 and sh = sv
        // = 0.5, giving 640 by 360. The overload below then multiplies by h / 720 = 1.5, for 960
        // by 540.
        int w   = (Screen.width > Screen.height) ? Screen.width : Screen.height;
        int h   = (Screen.width > Screen.height) ? Screen.height : Screen.width;
        float p = 720f / h;
        float sh= width / 960f;
        float sv= height/ 720f;
        width   = (int)(w * sh * p);
        height  = (int)(h * sv * p);
        OpenWebView(NetworkController.GetUrl(url), width, height, true);
    }

    public void OpenWebView2(UrlType url, int width, int height) {
        int w   = (Screen.width > Screen.height) ? Screen.width : Screen.height;
        int h   = (Screen.width > Screen.height) ? Screen.height : Screen.width;
        float p = 720f / h;
        float sh= width / 960f;
        float sv= height/ 720f;
        int w2  = (int)(w * sh * p);
        // Here the height keeps the requested aspect ratio instead. With the same numbers, w2 =
        // 640 and h2 = 640 / 480 * 360 = 480.
        int h2  = (int)((float)w2 / width * height);
        OpenWebView(NetworkController.GetUrl(url), w2, h2, true);
    }

    public void OpenWebView(string url, int width, int height, bool backShowFlag) {
        // Half of the size as passed in, before scaling, becomes the back button's local position.
        // For example, 640 by 360 gives (320, 180).
        float w2    = width / 2f;
        float h2    = height / 2f;
        int w       = (Screen.width > Screen.height) ? Screen.width : Screen.height;
        int h       = (Screen.width > Screen.height) ? Screen.height : Screen.width;
        float _base = h / 720f;
        if (width>0) {
            width   = (int)(width * _base);
        }
        if (height>0) {
            height  = (int)(height * _base);
        }
        // A width or height of zero or less fills the whole long or short side of the screen.
        if (width<=0) {
            width = w;
        }
        if (height<=0) {
            height = h;
        }
        OpenWV(url, width, height, w2, h2, w, h, backShowFlag);
    }

    private void OpenWV(string url, int width, int height, float w2, float h2, int w, int h, bool backShowFlag) {
        m_wk_url            = url;
        m_wk_width          = width;
        m_wk_height         = height;
        m_wk_w2             = w2;
        m_wk_h2             = h2;
        m_wk_w              = w;
        m_wk_h              = h;
        m_wk_backShowFlag   = backShowFlag;

		m_wvBack.SetActive (backShowFlag);
		m_wvBackBtn.localPosition = new Vector3(w2, h2, m_wvBackBtn.localPosition.z);
        
        // 現在のWebViewオブジェクトを削除する
        foreach (Transform child in this.gameObject.transform) {
            UniWebView uwv = child.GetComponent<UniWebView>();
            if (uwv == null) continue;
            Destroy(uwv.gameObject);
        }
 
        GameObject webViewObject = new GameObject("UniWebViewObject");
		webViewObject.transform.parent = this.gameObject.transform;
        m_uwv = webViewObject.AddComponent<UniWebView>();
        m_uwv.loadOnStart                       = false;
		m_uwv.autoShowWhenLoadComplete          = false;
		m_uwv.toolBarShow                       = false;
        m_uwv.zoomEnable                        = true;
		m_uwv.OnLoadComplete                    += OnLoadComplete;
		m_uwv.InsetsForScreenOreitation         += InsetsForScreenOreitation;
		m_uwv.OnLoadBegin                       += OnLoadBegin;
		// Equal margins on opposite sides center the view. For h 1080 and height 540, the top and
		// bottom insets are each 270.
		m_uwv.insets                            = new UniWebViewEdgeInsets((h - height) / 2, (w - width) / 2, (h - height) / 2, (w - width) / 2);

        m_uwv.CleanCache();
        m_uwv.Load(url);
   
        m_uwv.Show(transitionType: UniWebViewTransitionEdge.None, duration: 0.4f);


        // isOpen is true from here until UpdateWebViewBack finishes or CloseWebView runs.
        m_coroutineUWVBack = StartCoroutine(UpdateWebViewBack());
    }

    public void LoadWebView(string url) {
        m_wk_url = url;
        m_uwv.Load(url);
    }

    /// <summary>
    /// The callback is dropped whenever the view closes, so it must be set after opening.
    /// </summary>
    public void SetOnLoadBegin(OnLoadBeginDelegate olbd) {
        m_loadBeginFunc = olbd;
    }

    public void OnLoadBegin(UniWebView webView, string loadingUrl) {
        if (string.IsNullOrEmpty(loadingUrl) == false) {
            if (m_loadBeginFunc != null) {
                m_loadBeginFunc(loadingUrl);
            }
        }
    }

    // コルーチン管理用
    public IEnumerator UpdateWebViewBack(UpWVBackFunc fc=null) {
        bool flag = true;
        // The check comes after a yield. Unity removes destroyed objects at the end of a frame, so
        // a view destroyed this frame is noticed on a later frame.
        while(flag) {
			yield return null;

            flag = false;
            foreach (Transform tf in this.gameObject.transform) {
                UniWebView uwv = tf.gameObject.GetComponent<UniWebView>();
                if(uwv == null) continue;
                flag = true;
            }
        }
        m_wvBack.SetActive (false);
        if(fc!=null) fc();

        m_loadBeginFunc = null;
        m_coroutineUWVBack = null;
    }

    private IEnumerator OnWebViewButton(GameObject trg) {
        switch (trg.name) {
        case "BtnBack":
            CloseWebView();
            break;
        }
        yield return null;
    }

    /// <summary>
    /// Clears the coroutine handle at once, so isOpen turns false immediately. The back panel is
    /// hidden later by UpdateWebViewBack.
    /// </summary>
    public void CloseWebView() {
        // 現在のWebViewオブジェクトを削除する
        foreach (Transform child in this.gameObject.transform) {
            UniWebView uwv = child.GetComponent<UniWebView>();
            if (uwv == null) continue;
            Destroy(uwv.gameObject);
        }

        m_loadBeginFunc = null;
        m_coroutineUWVBack = null;
    }
#endregion

#region  Private Functions
	private void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
		if (success) {
			m_uwv.Show(transitionType: UniWebViewTransitionEdge.None, duration: 0.4f);
		} else {
			Debug.Log("Something wrong in webview loading: " + errorMessage);
		}
	}

	private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation) {
		// Both orientations return the current insets, so rotating the screen keeps the same
		// margins.
		if (orientation == UniWebViewOrientation.Portrait) {
			return m_uwv.insets;
		} else {
			return m_uwv.insets;
		}
	}
#endregion
}
