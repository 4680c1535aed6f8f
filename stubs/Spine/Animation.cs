// Stand-in for spine-csharp's Animation, Event and EventData: an animation's name, length and the
// events on its timeline. No bone or slot timelines.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		public string Name { get; private set; }

		// Seconds.
		public float Duration { get; set; }

		// The events of the animation's event timeline, by time.
		internal List<Event> Events { get; } = new List<Event>();

		public Animation(string name, float duration)
		{
			if (name == null) throw new ArgumentNullException("name", "name cannot be null.");
			Name = name;
			Duration = duration;
		}

		public override string ToString()
		{
			return Name;
		}
	}

	public class EventData
	{
		public string Name { get; private set; }
		public int Int { get; set; }
		public float Float { get; set; }
		public string String { get; set; }

		public EventData(string name)
		{
			if (name == null) throw new ArgumentNullException("name", "name cannot be null.");
			Name = name;
		}

		public override string ToString()
		{
			return Name;
		}
	}

	// An event fired by an animation at a time of its timeline.
	public class Event
	{
		public EventData Data { get; private set; }
		public float Time { get; private set; }
		public int Int { get; set; }
		public float Float { get; set; }
		public string String { get; set; }

		public Event(float time, EventData data)
		{
			if (data == null) throw new ArgumentNullException("data", "data cannot be null.");
			Time = time;
			Data = data;
		}

		public override string ToString()
		{
			return Data.Name;
		}
	}
}
