using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the NGUI tweens of one group on this object and its children. Play starts them at once;
/// the enumerator it returns only waits for the end (WaitEndAnimation) and then hides the object
/// (HiddenWhenEnd), so a caller may also ignore it and poll IsPlaying.
/// </summary>
public class TweenAnimation : MonoBehaviour
{
	public bool WaitEndAnimation = true;
	public bool HiddenWhenEnd = false;

	private int m_tweenGroup = -1;
	private List<UITweener> m_playing = new List<UITweener>();

	/// <summary>
	/// The group last played.
	/// </summary>
	public int tweenGroup { get { return m_tweenGroup; } }

	/// <summary>
	/// Restarts every tween whose group matches (a negative group plays all of them).
	/// </summary>
	public IEnumerator Play(int group)
	{
		m_tweenGroup = group;
		m_playing.Clear();
		UITweener[] tweens = GetComponentsInChildren<UITweener>(true);
		foreach (UITweener tw in tweens) {
			if (group >= 0 && tw.tweenGroup != group) {
				continue;
			}
			tw.ResetToBeginning();
			tw.Play(true);
			m_playing.Add(tw);
		}
		return WaitEnd();
	}

	/// <summary>
	/// True while a tween of the last Play is still running (enabled on an active object).
	/// </summary>
	public bool IsPlaying()
	{
		foreach (UITweener tw in m_playing) {
			if (tw != null && tw.enabled && tw.gameObject.activeInHierarchy) {
				return true;
			}
		}
		return false;
	}

	private IEnumerator WaitEnd()
	{
		if (WaitEndAnimation) {
			while (IsPlaying()) {
				yield return null;
			}
		}
		if (HiddenWhenEnd) {
			gameObject.SetActive(false);
		}
	}
}
