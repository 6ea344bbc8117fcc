// Stand-in for NGUI's UISpriteAnimation (NGUI widget library): steps the UISprite through the atlas's sprites named with a prefix.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	private UISprite mSprite;
	private List<string> mFrames;
	private float mDelta = 0f;
	private int mIndex = 0;
	private bool mActive = true;

	public bool isPlaying { get { return mActive; } }

	/// <summary>
	/// Without a loop it stops after the last frame. With no frames (an atlas without those
	/// sprites) there is nothing to show, so it stops at once.
	/// </summary>
	protected void Update()
	{
		if (!mActive || framesPerSecond <= 0) return;
		if (mFrames == null) RebuildSpriteList();
		if (mFrames.Count == 0)
		{
			mActive = false;
			return;
		}
		mDelta += Mathf.Min(1f, RealTime.deltaTime);
		float rate = 1f / framesPerSecond;
		while (mActive && rate <= mDelta)
		{
			mDelta -= rate;
			if (++mIndex >= mFrames.Count)
			{
				mIndex = 0;
				mActive = loop;
			}
			if (mActive) mSprite.spriteName = mFrames[mIndex];
		}
	}

	private void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mFrames = new List<string>();
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (string n in mSprite.atlas.spriteList)
		{
			if (n.StartsWith(namePrefix)) mFrames.Add(n);
		}
		mFrames.Sort(System.StringComparer.Ordinal);
	}

	public void Play()
	{
		mActive = true;
	}

	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		if (mFrames == null) RebuildSpriteList();
		if (mFrames.Count > 0) mSprite.spriteName = mFrames[0];
	}
}
