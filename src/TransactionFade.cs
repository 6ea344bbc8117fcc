/*
 * Drives a full-screen fade panel and an optional progress bar through a static Instance.
 * startFade records the alpha range and start time, then runs updateFade, which lerps the panel
 * alpha, hides the panel if it ends transparent, and decides whether the progress bar may show.
 * LateUpdate applies that decision and the progress value every frame. setFadeAlpha jumps straight
 * to an alpha under the same visibility rules.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// シーン共通の黒い幕
/// １つのシーン上にインスタンスが１つしかない事が望ましい
/// 複数シーンに貼るためにDontDestroyOnLoadは使わない
/// </summary>
public class TransactionFade : MonoBehaviour
{
	public const float FADE_ALPHA = 1.0f;
	public const float FADE_TIME  = 0.0f;
	/// <summary>
	/// The most recent Awake wins; OnDestroy clears this only while it still points at the
	/// component being destroyed.
	/// </summary>
	static TransactionFade instance_;
	[SerializeField] UIPanel m_panel;
	[SerializeField] UITexture m_texture;
	[SerializeField] ProgressBar m_progress;
	/// <summary>
	/// True while the panel rests visible after a fade or setFadeAlpha; LateUpdate shows the bar
	/// only when both this and m_progressEnable are set.
	/// </summary>
	bool m_progressFlag = false;
	bool m_progressEnable = false;
	float m_progressValue = 0.0f;
	float fromAlpha_;
	float toAlpha_;
	float fadeDuration_;
	float startTime_;
	bool bFade_;
	bool m_progressActiveFlag = true;
	Color defaultColor_ = Color.white;
	
	public bool progressEnable
	{
		set{
			m_progressEnable = value;
		}
	}

	public float progressValue
	{
		set{
			m_progressValue = Mathf.Clamp01(value);
		}
	}

	public bool isFadeEnable
	{
		get{
			if(m_panel.gameObject.activeSelf){
				if(m_panel.alpha <= 0.0f){
					return false;
				}else{
					return true;
				}
			}else{
				return false;
			}
		}
	}
	
	public static TransactionFade Instance
	{
		get
		{
			if(instance_ == null)
			{
				Debug.LogError("Transaction Fade instance Null");
			}
			return instance_;
		}
	}

	void Awake()
	{
		instance_ = this;
		// Captured before any setFadeColor call so that ResetFadeColor and OnDestroy can restore
		// the inspector color.
		defaultColor_ = m_texture.color;
		setFadeAlpha(FADE_ALPHA);
		// The panel starts at full alpha but inactive, so isFadeEnable reads false until a fade or
		// setFadeAlpha activates it.
		m_panel.gameObject.SetActive(false);
	}
	
	void Start()
    {
	}

	void OnDestroy()
	{
		if(instance_ != null && instance_.GetInstanceID() == this.GetInstanceID()){
			instance_ = null;
			m_texture.color = defaultColor_;
		}
	}

	void LateUpdate()
	{
		if(m_progress != null){
			if(m_progressFlag && m_progressEnable){
				if(m_progressActiveFlag){
					if(!m_progress.gameObject.activeSelf){
						m_progress.gameObject.SetActive(m_progressActiveFlag);
					}
				}else{
					if(m_progress.gameObject.activeSelf){
						m_progress.gameObject.SetActive(m_progressActiveFlag);
					}
				}
			}else{
				if(m_progress.gameObject.activeSelf){
					m_progress.gameObject.SetActive(false);
				}
			}
			m_progress.progressValue = m_progressValue;
		}
	}

	/// <summary>
	/// フェード色のセット
	/// </summary>
	/// <param name="r">Red</param>
	/// <param name="g">Green</param>
	/// <param name="b">Blue</param>
	public void setFadeColor(float r, float g, float b)
	{
		// Only RGB changes here; the texture keeps its own alpha, because the fade amount lives on
		// the panel alpha.
		Color color = m_texture.color;
		color.r = r;
		color.g = g;
		color.b = b;
		m_texture.color = color;
	}

	/// <summary>
	/// フェード色のリセット
	/// </summary>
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
		// With FADE_TIME at 0, as startFadeIn and startFadeOut pass, this loop never runs and the
		// alpha jumps to its target. A 0.5 s fade from 1 to 0 would instead give an alpha of 0.5
		// at 0.25 s.
		while(Time.time - startTime_ < fadeDuration_)
		{
			m_panel.alpha = Mathf.Lerp(fromAlpha_, toAlpha_, (Time.time - startTime_) / fadeDuration_);
			yield return 0;
		}
		
		m_panel.alpha = toAlpha_;
		
		yield return new WaitForEndOfFrame();
		if(m_panel.alpha <= 0.0f){
			m_panel.gameObject.SetActive(false);
			m_progressFlag = false;
		}else{
			m_progressFlag = true;
		}
		bFade_ = false;
		
		yield break;
	}

	public IEnumerator startFade(float from, float to, float duration)
	{
		// bFade_ is set synchronously when updateFade starts, so a second call made while one fade
		// runs is refused.
		if(bFade_){
			Debug.LogWarning("Multiplex fade forbids.");
			yield break;
		}

		fromAlpha_ = from;
		toAlpha_ = to;
		fadeDuration_ = duration;
		startTime_ = Time.time;
		m_progressFlag = false;
		yield return StartCoroutine(updateFade());
	}

	/// <summary>
	/// シーンをフェードイン
	/// </summary>
	/// <returns></returns>
	public IEnumerator startFadeIn()
	{
		yield return StartCoroutine(startFade(FADE_ALPHA,0.0f,FADE_TIME));
	}

	/// <summary>
	/// シーンをフェードアウト
	/// </summary>
	/// <returns></returns>
	public IEnumerator startFadeOut()
	{
		yield return StartCoroutine(startFade(0.0f,FADE_ALPHA,FADE_TIME));
	}

	public void setFadeAlpha(float a)
	{
		m_panel.gameObject.SetActive(true);
		m_panel.alpha = a;
		if(m_panel.alpha <= 0.0f){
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
}
