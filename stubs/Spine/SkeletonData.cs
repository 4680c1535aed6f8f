// Stand-in for spine-csharp's SkeletonData, SlotData and Skin: the setup of a skeleton as read from
// its JSON file (slots, skins, events, animations), without bones or meshes.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class SkeletonData
	{
		public string Name { get; set; }
		public List<SlotData> Slots { get; } = new List<SlotData>();
		public List<Skin> Skins { get; } = new List<Skin>();
		public Skin DefaultSkin { get; set; }
		public List<EventData> Events { get; } = new List<EventData>();
		public List<Animation> Animations { get; } = new List<Animation>();

		public SlotData FindSlot(string slotName)
		{
			if (slotName == null) throw new ArgumentNullException("slotName", "slotName cannot be null.");
			for (int i = 0; i < Slots.Count; i++)
			{
				if (Slots[i].Name == slotName) return Slots[i];
			}
			return null;
		}

		// -1 when there is no such slot.
		public int FindSlotIndex(string slotName)
		{
			SlotData slot = FindSlot(slotName);
			return slot == null ? -1 : slot.Index;
		}

		public Skin FindSkin(string skinName)
		{
			if (skinName == null) throw new ArgumentNullException("skinName", "skinName cannot be null.");
			for (int i = 0; i < Skins.Count; i++)
			{
				if (Skins[i].Name == skinName) return Skins[i];
			}
			return null;
		}

		public EventData FindEvent(string eventDataName)
		{
			if (eventDataName == null) throw new ArgumentNullException("eventDataName", "eventDataName cannot be null.");
			for (int i = 0; i < Events.Count; i++)
			{
				if (Events[i].Name == eventDataName) return Events[i];
			}
			return null;
		}

		public Animation FindAnimation(string animationName)
		{
			if (animationName == null) throw new ArgumentNullException("animationName", "animationName cannot be null.");
			for (int i = 0; i < Animations.Count; i++)
			{
				if (Animations[i].Name == animationName) return Animations[i];
			}
			return null;
		}

		public override string ToString()
		{
			return Name ?? base.ToString();
		}
	}

	public class SlotData
	{
		public int Index { get; private set; }
		public string Name { get; private set; }

		// The attachment the slot shows in the setup pose, or null.
		public string AttachmentName { get; set; }

		public SlotData(int index, string name)
		{
			if (index < 0) throw new ArgumentException("index must be >= 0.", "index");
			if (name == null) throw new ArgumentNullException("name", "name cannot be null.");
			Index = index;
			Name = name;
		}

		public override string ToString()
		{
			return Name;
		}
	}

	public class Skin
	{
		readonly Dictionary<(int, string), Attachment> _attachments = new Dictionary<(int, string), Attachment>();

		public string Name { get; private set; }

		public Skin(string name)
		{
			if (name == null) throw new ArgumentNullException("name", "name cannot be null.");
			Name = name;
		}

		// Adds or replaces the attachment named name for the slot.
		public void AddAttachment(int slotIndex, string name, Attachment attachment)
		{
			if (slotIndex < 0) throw new ArgumentException("slotIndex must be >= 0.", "slotIndex");
			if (attachment == null) throw new ArgumentNullException("attachment", "attachment cannot be null.");
			_attachments[(slotIndex, name)] = attachment;
		}

		// Null when the skin has no such attachment for the slot.
		public Attachment GetAttachment(int slotIndex, string name)
		{
			Attachment attachment;
			_attachments.TryGetValue((slotIndex, name), out attachment);
			return attachment;
		}

		// On a change of skin: every slot that shows an attachment of oldSkin shows this skin's
		// attachment of the same name instead, if this skin has one.
		internal void AttachAll(Skeleton skeleton, Skin oldSkin)
		{
			foreach (KeyValuePair<(int, string), Attachment> entry in oldSkin._attachments)
			{
				int slotIndex = entry.Key.Item1;
				Slot slot = skeleton.Slots[slotIndex];
				if (slot.Attachment == entry.Value)
				{
					Attachment attachment = GetAttachment(slotIndex, entry.Key.Item2);
					if (attachment != null) slot.Attachment = attachment;
				}
			}
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
