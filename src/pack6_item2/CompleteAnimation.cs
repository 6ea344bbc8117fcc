/*
 * Gathers the UITweener and UITextureAnimationF components on the configured objects once and
 * rewinds them, so nothing plays until asked. StartAnim runs a coroutine that rewinds everything
 * again, waits the start delay, then plays each animation from its start. EndAnim stops that
 * coroutine, disables the tweens and pauses the texture animations. m_playCoroutine holds the
 * single pending play run that StartAnim and StopAnime both stop. InitAnim clears the init flag so
 * the lists are rebuilt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace pack6_item2
{
/// <summary>
/// 再生する際のしかけの制御
/// </summary>
public class CompleteAnimation : MonoBehaviour {
	// 開始遅延
	[SerializeField]
	private float m_startDelay;

	// しかけ
	[SerializeField]
	private GameObject[] m_animeObject;

	// グループ
	[SerializeField]
	private int	m_tweenGroup = -1;

	// 初期化かフラグ
	private bool	m_initFlag = false;

	// Coroutine
	private Coroutine	m_playCoroutine = null;

	// UITwennList
	private List<UITweener> m_tweenList = new List<UITweener>();

	// UITextureAnimationF List
	private List<UITextureAnimationF> m_texAnimList = new List<UITextureAnimationF>();

	/// <summary>
	/// 初期化
	/// </summary>
	void Start () {
		Init();
	}

	/// <summary>
	/// 最後までアニメーションさせ、初期化
	/// </summary>
	public void	InitAnim()
	{
		// Clearing the flag lets Init gather the components from m_animeObject again and rewind
		// them.
		m_initFlag = false;
		Init();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Init () {
		// Guards against gathering twice, unless InitAnim has reset the flag.
		if(true == m_initFlag) {
			return;
		}
		m_initFlag = true;

		// TweenList
		{
			List<UITweener> uiTweenList = new List<UITweener>();

			List<UITextureAnimationF> texAnimList = new List<UITextureAnimationF>();

			// 移動
			if(null != m_animeObject) {
				for(int i=0; i < m_animeObject.Length; i++) {
					if(m_animeObject[i] == null) {
						continue;
					}

					// UITweenList
					{
						UITweener[] uiTween = m_animeObject[i].GetComponents<UITweener>();

						if(uiTween != null) {
							for(int j = 0; j < uiTween.Length; j++) {
								if(uiTween[j] == null) {
									continue;
								}

								// A negative group takes every tween. With group 1, only tweens
								// whose tweenGroup is 1 are kept. Texture animations below are
								// kept whatever the group.
								if(m_tweenGroup < 0 ||
									(m_tweenGroup >= 0 && uiTween[j].tweenGroup == m_tweenGroup))
								{
									uiTweenList.Add(uiTween[j]);
								}
							}	
						}
					}

					// UITexAnimFList
					{
						UITextureAnimationF[] uiTexAnim = m_animeObject[i].GetComponents<UITextureAnimationF>();

						if(uiTexAnim != null) {
							for(int j = 0; j < uiTexAnim.Length; j++) {
								if(uiTexAnim[j] == null) {
									continue;
								}

								texAnimList.Add(uiTexAnim[j]);
							}	
						}
					}
				}
			}

			m_tweenList = uiTweenList;

			m_texAnimList = texAnimList;

			// 表示パラメータの初期化
			for(int i=0; i < m_tweenList.Count; i++) {
				if(m_tweenList[i] == null) {
					continue;
				}
				// A disabled tween does not advance until Play enables it again.
				m_tweenList[i].enabled = false;
				m_tweenList[i].ResetToBeginning();
			}
			for(int i=0; i < m_texAnimList.Count; i++) {
				if(m_texAnimList[i] == null) {
					continue;
				}
				m_texAnimList[i].ResetToBeginning();
				m_texAnimList[i].Pause();
			}
		}
	}

	/// <summary>
	/// アニメ再生開始
	/// </summary>
	public	void		StartAnim()
	{
		// Only the latest coroutine is kept; a second StartAnim stops the earlier one first.
		if(null != m_playCoroutine) {
			StopCoroutine( m_playCoroutine );
		}
		m_playCoroutine = StartCoroutine( PlayAnime() );
	}

	IEnumerator PlayAnime()
	{
		// 表示パラメータの初期化
		for(int i=0; i < m_tweenList.Count; i++) {
			if(m_tweenList[i] == null) {
				continue;
			}
			m_tweenList[i].enabled = false;
			m_tweenList[i].ResetToBeginning();
		}
		for(int i=0; i < m_texAnimList.Count; i++) {
			if(m_texAnimList[i] == null) {
				continue;
			}
			m_texAnimList[i].ResetToBeginning();
			m_texAnimList[i].Pause();
		}

		// 表示開始時間
		for(float time = 0.0f; time < m_startDelay; time += Time.deltaTime) {
			yield return null;
		}
		yield return null;

		// 表示
		for(int i=0; i < m_tweenList.Count; i++) {
			if(m_tweenList[i] == null) {
				continue;
			}
			// Rewinding right before Play(true) makes each tween run forward from its start, even
			// if it moved during the delay.
			m_tweenList[i].enabled = false;
			m_tweenList[i].ResetToBeginning();
			m_tweenList[i].Play(true);
		}
		for(int i=0; i < m_texAnimList.Count; i++) {
			if(m_texAnimList[i] == null) {
				continue;
			}
			m_texAnimList[i].ResetToBeginning();
			m_texAnimList[i].Play();
		}

		yield return null;

		// Cleared after the final frame, so the field only refers to a play run that is still
		// pending.
		m_playCoroutine = null;
	}

	/// <summary>
	/// アニメーション停止
	/// </summary>
	public	void		EndAnim()
	{
		// endを呼べばそれ以前の処理を終了する
		StartCoroutine(StopAnime());
	}

	IEnumerator StopAnime()
	{
		// 表示コルーチン終了
		if(null != m_playCoroutine) {
			// Stopping first keeps a run that is still in its delay from starting playback after
			// the stop.
			StopCoroutine( m_playCoroutine );
			m_playCoroutine = null;
		}

		// アニメイションストップ
		for(int i=0; i < m_tweenList.Count; i++) {
			if(m_tweenList[i] == null) {
				continue;
			}
			// Tweens are only disabled, not rewound, so they hold their current pose. The next
			// PlayAnime rewinds them.
			m_tweenList[i].enabled = false;
		}
		for(int i=0; i < m_texAnimList.Count; i++) {
			if(m_texAnimList[i] == null) {
				continue;
			}
			m_texAnimList[i].Pause();
		}

		yield return null;
	}
}

}   // namespace pack6_item2
