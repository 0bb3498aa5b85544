// Stand-in for Spine's AnimationState and TrackEntry (spine-csharp): an animation set on a track
// has its skeleton's length for it and runs with the time the owner gives it; a looping one starts
// over, another ends and stays on its last frame.
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		readonly SkeletonData data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public AnimationState(SkeletonData data) { this.data = data; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			while (tracks.Count <= trackIndex) tracks.Add(null);
			var entry = new TrackEntry(animationName, data.Duration(animationName), loop);
			tracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

		/// <summary>Advances every track by delta seconds of animation time.</summary>
		public void Update(float delta)
		{
			foreach (var entry in tracks) if (entry != null) entry.Advance(delta);
		}
	}

	public class TrackEntry
	{
		readonly string animationName;
		readonly float duration;
		readonly bool loop;
		float time;

		internal TrackEntry(string animationName, float duration, bool loop)
		{
			this.animationName = animationName;
			this.duration = duration;
			this.loop = loop;
		}

		/// <summary>The animation's length in seconds.</summary>
		public float EndTime { get { return duration; } }

		/// <summary>The same length, under the lower-case name some callers use.</summary>
		public float endTime { get { return duration; } }

		public float Time { get { return time; } }

		public override string ToString() { return animationName; }

		internal void Advance(float delta)
		{
			time += delta;
			if (loop && duration > 0f) time %= duration;
			else if (time > duration) time = duration;
		}
	}
}
