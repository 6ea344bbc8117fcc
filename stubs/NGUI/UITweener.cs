// Stand-in for NGUI's UITweener (NGUI widget library): an enabled tween runs from its start after a delay, over its duration, and disables itself at the end (Once).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;

	private bool mStarted = false;
	private float mDelayLeft = 0f;
	private float mFactor = 0f;
	private float mDirection = 1f;

	protected void Update()
	{
		float delta = RealTime.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
			delta = 0f;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		if (duration > 0f) mFactor += delta / duration * mDirection;
		else mFactor = (mDirection > 0f) ? 1f : 0f;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mDirection = -mDirection;
			}
		}

		bool finished = style == Style.Once && (duration <= 0f || mFactor > 1f || mFactor < 0f);
		mFactor = Mathf.Clamp01(mFactor);
		OnUpdate(mFactor);
		if (finished) enabled = false;
	}

	protected void OnDisable()
	{
		mStarted = false;
	}

	/// <summary>
	/// Plays towards "to" (forward) or "from"; it starts after the delay, counted from now.
	/// </summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>
	/// Back to the start of the current direction, showing that value at once.
	/// </summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = (mDirection < 0f) ? 1f : 0f;
		OnUpdate(mFactor);
	}

	protected abstract void OnUpdate(float factor);
}
