// Stand-in for spine-csharp's AnimationState and TrackEntry: which animation plays on each track,
// advanced by Update(delta). Start, Interrupt, End, Complete and Event are raised from Update (on
// the player loop), in order: an event fires when the entry's time passes it; a one-shot entry
// completes and ends when its duration passes; a looping entry raises Complete at each loop and
// never completes; an entry that is replaced is interrupted and ends if it had not already.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

		public event TrackEntryDelegate Start;
		public event TrackEntryDelegate Interrupt;
		public event TrackEntryDelegate End;
		public event TrackEntryDelegate Complete;
		public event TrackEntryEventDelegate Event;

		readonly SkeletonData _data;
		readonly List<TrackEntry> _tracks = new List<TrackEntry>();
		readonly Queue<Action> _queue = new Queue<Action>();
		bool _draining;

		// Multiplies the time of every track.
		public float TimeScale { get; set; } = 1f;

		public SkeletonData Data
		{
			get { return _data; }
		}

		public AnimationState(SkeletonData data)
		{
			if (data == null) throw new ArgumentNullException("data", "data cannot be null.");
			_data = data;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Animation animation = _data.FindAnimation(animationName);
			if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
			return SetAnimation(trackIndex, animation, loop);
		}

		// Plays animation on the track from its start, replacing what the track played.
		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			if (trackIndex < 0) throw new ArgumentOutOfRangeException("trackIndex", "trackIndex must be >= 0.");
			if (animation == null) throw new ArgumentNullException("animation", "animation cannot be null.");
			while (_tracks.Count <= trackIndex) _tracks.Add(null);

			TrackEntry current = _tracks[trackIndex];
			if (current != null) Replace(current);

			TrackEntry entry = new TrackEntry(trackIndex, animation, loop);
			_tracks[trackIndex] = entry;
			_queue.Enqueue(() => Start?.Invoke(entry));
			return entry;
		}

		// The entry playing on the track, or null.
		public TrackEntry GetCurrent(int trackIndex)
		{
			if (trackIndex < 0 || trackIndex >= _tracks.Count) return null;
			return _tracks[trackIndex];
		}

		public void ClearTrack(int trackIndex)
		{
			if (trackIndex < 0 || trackIndex >= _tracks.Count) return;
			TrackEntry current = _tracks[trackIndex];
			if (current == null) return;
			_tracks[trackIndex] = null;
			Replace(current);
		}

		public void ClearTracks()
		{
			for (int i = 0; i < _tracks.Count; i++) ClearTrack(i);
		}

		void Replace(TrackEntry current)
		{
			_queue.Enqueue(() => Interrupt?.Invoke(current));
			if (!current.ended)
			{
				current.ended = true;
				_queue.Enqueue(() => End?.Invoke(current));
			}
		}

		// Advances every track by delta seconds (times TimeScale and the entry's timeScale), then
		// raises what happened.
		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < _tracks.Count; i++)
			{
				TrackEntry entry = _tracks[i];
				if (entry == null) continue;
				float from = entry.lastTime;
				entry.trackTime += delta * entry.timeScale;
				float to = entry.trackTime;
				entry.lastTime = to;
				QueueTimeline(entry, from, to);
			}
			Drain();
		}

		// Queues the events whose time lies in (from, to], and the ends of loops or of the entry.
		void QueueTimeline(TrackEntry entry, float from, float to)
		{
			float duration = entry.Animation.Duration;
			List<Event> events = entry.Animation.Events;

			if (!entry.Loop)
			{
				float end = Math.Min(to, duration);
				for (int i = 0; i < events.Count; i++)
				{
					Event e = events[i];
					if (e.Time > from && e.Time <= end) _queue.Enqueue(() => Event?.Invoke(entry, e));
				}
				if (!entry.ended && to >= duration)
				{
					entry.ended = true;
					_queue.Enqueue(() => Complete?.Invoke(entry));
					_queue.Enqueue(() => End?.Invoke(entry));
				}
				return;
			}

			if (duration <= 0f) return;
			int firstLoop = from <= 0f ? 0 : (int)Math.Floor(from / duration);
			int lastLoop = (int)Math.Floor(to / duration);
			for (int loop = firstLoop; loop <= lastLoop; loop++)
			{
				float start = loop * duration;
				for (int i = 0; i < events.Count; i++)
				{
					Event e = events[i];
					float time = start + e.Time;
					if (time > from && time <= to) _queue.Enqueue(() => Event?.Invoke(entry, e));
				}
				float loopEnd = start + duration;
				if (loopEnd > from && loopEnd <= to) _queue.Enqueue(() => Complete?.Invoke(entry));
			}
		}

		// Raises the queued notifications in order; those queued by a handler follow.
		void Drain()
		{
			if (_draining) return;
			_draining = true;
			try
			{
				while (_queue.Count > 0) _queue.Dequeue()();
			}
			finally
			{
				_draining = false;
			}
		}
	}

	// One animation played on a track.
	public class TrackEntry
	{
		internal float lastTime = -1f;
		internal bool ended;

		public int TrackIndex { get; private set; }
		public Animation Animation { get; private set; }
		public bool Loop { get; set; }

		// Seconds the entry has played, scaled.
		internal float trackTime;

		// How fast the entry plays (spine-csharp's field, which the game sets as it compiled
		// together with the runtime).
		public float timeScale = 1f;

		public float TrackTime
		{
			get { return trackTime; }
		}

		public float TimeScale
		{
			get { return timeScale; }
			set { timeScale = value; }
		}

		// A one-shot entry is complete once it has played its duration; a looping one never is.
		public bool IsComplete
		{
			get { return !Loop && trackTime >= Animation.Duration; }
		}

		internal TrackEntry(int trackIndex, Animation animation, bool loop)
		{
			TrackIndex = trackIndex;
			Animation = animation;
			Loop = loop;
		}

		public override string ToString()
		{
			return Animation == null ? "<none>" : Animation.Name;
		}
	}
}
