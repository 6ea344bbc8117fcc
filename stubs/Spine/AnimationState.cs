// Stand-in for the Spine runtime (spine-csharp, API and semantics up to 3.4): AnimationState with tracks
// of queued TrackEntry objects; End fires when an entry is replaced, cleared, or a non-looping one runs out.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		public readonly string Name;
		public readonly float Duration;

		public Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}
	}

	public class TrackEntry
	{
		public readonly Animation Animation;
		public readonly bool Loop;
		public event AnimationState.TrackEntryDelegate End;

		internal TrackEntry next;
		internal float delay;
		internal float time;

		public float Time { get { return time; } }

		internal TrackEntry(Animation animation, bool loop)
		{
			Animation = animation;
			Loop = loop;
		}

		internal void OnEnd(AnimationState state, int trackIndex)
		{
			if (End != null) {
				End(state, trackIndex);
			}
		}
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(AnimationState state, int trackIndex);

		private readonly SkeletonDataAsset m_data;
		private readonly List<TrackEntry> m_tracks = new List<TrackEntry>();

		public AnimationState(SkeletonDataAsset data)
		{
			m_data = data;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
		}

		// Plays the animation now; the current entry ends and anything queued after it is dropped.
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry(FindAnimation(animationName), loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		// Queues the animation after the last entry of the track. delay counts from the start of that
		// entry; delay <= 0 means when it ends (plus delay).
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry entry = new TrackEntry(FindAnimation(animationName), loop);
			TrackEntry last = Expand(trackIndex);
			if (last == null) {
				m_tracks[trackIndex] = entry;
				return entry;
			}
			while (last.next != null) {
				last = last.next;
			}
			last.next = entry;
			entry.delay = (delay <= 0) ? delay + last.Animation.Duration : delay;
			return entry;
		}

		public void ClearTracks()
		{
			for (int i = 0; i < m_tracks.Count; i++) {
				ClearTrack(i);
			}
		}

		public void ClearTrack(int trackIndex)
		{
			TrackEntry current = Expand(trackIndex);
			if (current == null) {
				return;
			}
			m_tracks[trackIndex] = null;
			current.OnEnd(this, trackIndex);
		}

		public void Update(float delta)
		{
			for (int i = 0; i < m_tracks.Count; i++) {
				TrackEntry current = m_tracks[i];
				if (current == null) {
					continue;
				}
				current.time += delta;
				TrackEntry next = current.next;
				if (next != null) {
					next.time = current.time - next.delay;
					if (next.time >= 0) {
						SetCurrent(i, next);
					}
				} else if (!current.Loop && current.time >= current.Animation.Duration) {
					ClearTrack(i);
				}
			}
		}

		private void SetCurrent(int trackIndex, TrackEntry entry)
		{
			TrackEntry current = Expand(trackIndex);
			m_tracks[trackIndex] = entry;
			if (current != null) {
				current.OnEnd(this, trackIndex);
			}
		}

		private TrackEntry Expand(int trackIndex)
		{
			while (m_tracks.Count <= trackIndex) {
				m_tracks.Add(null);
			}
			return m_tracks[trackIndex];
		}

		// Durations come from the skeleton data (1 s where it gives none); with no list, any name is taken.
		private Animation FindAnimation(string name)
		{
			if (m_data == null || m_data.animations == null || m_data.animations.Count == 0) {
				return new Animation(name, 1f);
			}
			foreach (SkeletonDataAsset.AnimationData a in m_data.animations) {
				if (a.name == name) {
					return new Animation(name, (a.duration > 0) ? a.duration : 1f);
				}
			}
			throw new ArgumentException("Animation not found: " + name);
		}
	}
}
