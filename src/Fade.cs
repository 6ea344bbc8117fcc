/*
 * Singleton full-screen fade overlay built on a UIPanel whose alpha a coroutine interpolates from
 * fromAlpha_ to toAlpha_ over a duration. The panel is deactivated whenever alpha ends at 0 or
 * below. The visible content is either a tinted texture (Default) or a separate object (Object).
 * LateUpdate shows the progress bar only when the overlay was left visible, the caller enabled
 * progress and the type is Object. startFade refuses to begin while another fade is running.
 */
using UnityEngine;
using System.Collections;

public class Fade : MonoBehaviour 
{
	public enum FadeType{
		Default,
		Object,
	}
	
	private static Fade instance_ = null;
	
	[SerializeField] private UIPanel m_panel;
	[SerializeField] private UITexture m_texture;
	/// <summary>
	/// The texture colour is captured in Awake. ResetFadeColor and OnDestroy restore its RGB from
	/// this value.
	/// </summary>
	private Color defaultColor_ = Color.white;
	
	[SerializeField] private GameObject m_obj;
	[SerializeField] private ProgressBar m_progress;

	/// <summary>
	/// setFadeType sets this flag (true only for Object). m_progressFlag becomes true when a fade
	/// or setFadeAlpha leaves alpha above 0. m_progressEnable is set by the caller.
	/// </summary>
	private bool m_progressActiveFlag = true;
	private bool m_progressFlag = false;
	private bool m_progressEnable = false;
	public bool progressEnable{ set{ m_progressEnable = value;}}
	private float m_progressValue = 0.0f;
	/// <summary>
	/// The value is clamped, so 1.4 becomes 1 and -0.2 becomes 0.
	/// </summary>
	public float progressValue{ set{ m_progressValue = Mathf.Clamp01 (value);}}
	
	private float fromAlpha_ = 0.0f;
	private float toAlpha_ = 0.0f;
	private float fadeDuration_ = 0.0f;
	private float startTime_ = 0.0f;
	public float FadeTime = 0.3f;

	private bool bFade_ = false;
	public bool isFadeEnable
	{
		get{ 
			if( m_panel.gameObject.activeSelf ){
				if( m_panel.alpha <= 0.0f ){
					return false;
				}
				return true;
			}
			return false;
		}
	}
	
	public static Fade Instance{
		get{
			if(instance_ == null){
				Debug.LogError("Fade instance Null");
			}
			return instance_;
		}
	}
	
	void Awake()
	{
		// Unlike DialogControl, the most recent Awake always replaces instance_.
		instance_ = this;
		
		// Both branches start at alpha 1, which activates the panel through setFadeAlpha. The
		// first branch also activates this object itself when PartControl.Instance.isFadeFlag is
		// set.
		if( PartControl.Instance != null && PartControl.Instance.isFadeFlag ){
			gameObject.SetActive( true );
			setFadeAlpha( 1.0f );
		}else{
			setFadeAlpha( 1.0f );
			m_panel.gameObject.SetActive( true );
		}
		defaultColor_ = m_texture.color;
	}

	void Start()
	{
		setFadeType( FadeType.Default );
	}
	
	void OnDestroy()
	{
		// Only the registered instance clears the static and restores the colour, so destroying a
		// stale duplicate leaves the live overlay intact.
		if (instance_ != null && instance_.GetInstanceID () == GetInstanceID ()) {
			instance_ = null;
			m_texture.color = defaultColor_;
		}
	}
	
	void LateUpdate()
	{
		if( m_progress != null ){
			// The bar is shown only when all three flags hold, and it is hidden otherwise. The
			// activeSelf checks skip SetActive when the state already matches. The value below is
			// pushed every frame, even while the bar is hidden.
			if( m_progressFlag && m_progressEnable ){
				if( m_progressActiveFlag ){
					if( ! m_progress.gameObject.activeSelf ){
						m_progress.gameObject.SetActive( m_progressActiveFlag );
					}
				}else if( m_progress.gameObject.activeSelf ){
					m_progress.gameObject.SetActive( m_progressActiveFlag );
				}
			}else if( m_progress.gameObject.activeSelf ){
				m_progress.gameObject.SetActive( false );
			}
			m_progress.progressValue = m_progressValue;
		}
	}
	
	public void setFadeColor( float r, float g, float b )
	{
		// The alpha component is kept, because the panel alpha drives the fade rather than the
		// texture's own alpha.
		Color color = m_texture.color;
		color.r = r;
		color.g = g;
		color.b = b;
		m_texture.color = color;
	}
	
	public void ResetFadeColor()
	{
		Color color = m_texture.color;
		color.r = defaultColor_.r;
		color.g = defaultColor_.g;
		color.b = defaultColor_.b;
		m_texture.color = color;
	}
	
	private IEnumerator updateFade()
	{
		m_panel.gameObject.SetActive(true);
		bFade_ = true;
		// For example, fading from 1 to 0 over 0.3 seconds, 0.15 seconds after the start, gives t
		// = 0.5 and an alpha of 0.5. With a duration of 0 the loop body never runs and alpha jumps
		// straight to toAlpha_.
		while( Time.time - startTime_ < fadeDuration_ )
		{
			m_panel.alpha = Mathf.Lerp( fromAlpha_, toAlpha_, (Time.time-startTime_)/fadeDuration_ );
			yield return 0;
		}
		
		// The alpha snaps exactly to the target, because the last lerp step generally falls short.
		// One more frame passes before visibility and the progress flag are decided.
		m_panel.alpha = toAlpha_;
		yield return null;
		if( m_panel.alpha <= 0.0f ){
			m_panel.gameObject.SetActive(false);
			m_progressFlag = false;
		}else{
			m_progressFlag = true;
		}
		bFade_ = false;
	}
	public IEnumerator startFade(float from, float to, float duration)
	{
		// A second call while bFade_ is true returns at once without changing the target, so that
		// caller's yield ends immediately.
		if( bFade_ ){
			Debug.LogWarning("Multiplex fade forbids.");
			yield break;
		}
		
		fromAlpha_ = from;
		toAlpha_ = to;
		fadeDuration_ = duration;
		startTime_ = Time.time;
		// The progress bar stays hidden during the transition. updateFade sets the flag again at
		// the end.
		m_progressFlag = false;
		
		yield return StartCoroutine( updateFade() );
	}
	/// <summary>
	/// Fading in goes from 1 to 0 and uncovers the screen. Fading out goes from 0 to 1 and covers
	/// it. The parameterless overloads use FadeTime, which defaults to 0.3 seconds.
	/// </summary>
	public IEnumerator startFadeIn()
	{
		yield return StartCoroutine(startFade( 1.0f, 0.0f, FadeTime ));
	}
	public IEnumerator startFadeOut()
	{
		yield return StartCoroutine(startFade( 0.0f, 1.0f, FadeTime ));
	}
	public IEnumerator startFadeIn(float time)
	{
		yield return StartCoroutine(startFade( 1.0f, 0.0f, time ));
	}
	public IEnumerator startFadeOut(float time)
	{
		yield return StartCoroutine(startFade( 0.0f, 1.0f, time ));
	}
	public void setFadeAlpha( float a )
	{
		m_panel.gameObject.SetActive(true);
		m_panel.alpha = a;
		// This applies the same visibility rule as the end of updateFade. An alpha of 0 or below
		// hides both the panel and the progress bar.
		if( m_panel.alpha <= 0.0f ){
			m_panel.gameObject.SetActive(false);
			m_progressFlag = false;
		}else{
			m_progressFlag = true;
		}
	}
	
	public bool isFade()
	{
		return bFade_;
	}
	
	/// <summary>
	/// Object shows m_obj instead of the texture and allows the progress bar. Any other value falls
	/// back to Default.
	/// </summary>
	public void setFadeType( FadeType type )
	{
		switch( type ) {
		case FadeType.Object:
			m_texture.gameObject.SetActive( false );
			m_obj.SetActive( true );
			m_progressActiveFlag = true;
			break;
		case Fade.FadeType.Default:
		default:
			m_texture.gameObject.SetActive( true );
			m_obj.SetActive( false );
			m_progressActiveFlag = false;
			break;
		}
	}
}
