// Stand-in for spine-unity's SkeletonAnimation and SkeletonDataAsset: no skeleton is drawn; the component
// advances its Spine.AnimationState by the frame time, so track entries start, queue and end on time.
using System;
using System.Collections.Generic;
using UnityEngine;

// The skeleton data as the stand-in keeps it: the animations' names and lengths in seconds.
[Serializable]
public class SkeletonDataAsset
{
	[Serializable]
	public class AnimationData
	{
		public string name;
		public float duration;
	}

	public List<AnimationData> animations = new List<AnimationData>();
}

public class SkeletonAnimation : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public bool loop;	// set by the data; with no start animation kept here, nothing plays it
	public float timeScale = 1;
	[NonSerialized] public Spine.AnimationState state;

	void Awake()
	{
		Reset();
	}

	// A fresh animation state, playing nothing.
	public void Reset()
	{
		state = new Spine.AnimationState(skeletonDataAsset);
	}

	void Update()
	{
		state.Update(Time.deltaTime * timeScale);
	}
}

namespace Spine.Unity
{
	// Keeps the namespace that ActionGameCoreStep.cs imports.
	internal static class SpineUnityNamespace
	{
	}
}
