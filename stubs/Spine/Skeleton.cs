// Stand-in for spine-csharp's Skeleton and Slot: an instance of a skeleton's setup, with the skin
// and the attachment each slot shows. No bones and no drawing.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class Skeleton
	{
		public SkeletonData Data { get; private set; }
		public List<Slot> Slots { get; } = new List<Slot>();
		public Skin Skin { get; private set; }

		public Skeleton(SkeletonData data)
		{
			if (data == null) throw new ArgumentNullException("data", "data cannot be null.");
			Data = data;
			for (int i = 0; i < data.Slots.Count; i++)
			{
				Slots.Add(new Slot(data.Slots[i], this));
			}
			SetSlotsToSetupPose();
		}

		// Every slot shows its setup attachment again.
		public void SetSlotsToSetupPose()
		{
			for (int i = 0; i < Slots.Count; i++)
			{
				Slots[i].SetToSetupPose();
			}
		}

		// Null when there is no such slot.
		public Slot FindSlot(string slotName)
		{
			if (slotName == null) throw new ArgumentNullException("slotName", "slotName cannot be null.");
			for (int i = 0; i < Slots.Count; i++)
			{
				if (Slots[i].Data.Name == slotName) return Slots[i];
			}
			return null;
		}

		public int FindSlotIndex(string slotName)
		{
			Slot slot = FindSlot(slotName);
			return slot == null ? -1 : slot.Data.Index;
		}

		public void SetSkin(string skinName)
		{
			Skin skin = Data.FindSkin(skinName);
			if (skin == null) throw new ArgumentException("Skin not found: " + skinName, "skinName");
			SetSkin(skin);
		}

		// From no skin, each slot takes the new skin's setup attachment; from another skin, the
		// attachments of the old skin that are showing are swapped for the new skin's.
		public void SetSkin(Skin newSkin)
		{
			if (newSkin != null)
			{
				if (Skin != null)
				{
					newSkin.AttachAll(this, Skin);
				}
				else
				{
					for (int i = 0; i < Slots.Count; i++)
					{
						string name = Slots[i].Data.AttachmentName;
						if (name == null) continue;
						Attachment attachment = newSkin.GetAttachment(i, name);
						if (attachment != null) Slots[i].Attachment = attachment;
					}
				}
			}
			Skin = newSkin;
		}

		public Attachment GetAttachment(string slotName, string attachmentName)
		{
			return GetAttachment(Data.FindSlotIndex(slotName), attachmentName);
		}

		// Looks in the skeleton's skin, then in the default skin; null if neither has it.
		public Attachment GetAttachment(int slotIndex, string attachmentName)
		{
			if (attachmentName == null) throw new ArgumentNullException("attachmentName", "attachmentName cannot be null.");
			if (Skin != null)
			{
				Attachment attachment = Skin.GetAttachment(slotIndex, attachmentName);
				if (attachment != null) return attachment;
			}
			if (Data.DefaultSkin != null) return Data.DefaultSkin.GetAttachment(slotIndex, attachmentName);
			return null;
		}

		// Shows the named attachment in the slot (null: none). An unknown slot or attachment throws.
		public void SetAttachment(string slotName, string attachmentName)
		{
			if (slotName == null) throw new ArgumentNullException("slotName", "slotName cannot be null.");
			for (int i = 0; i < Slots.Count; i++)
			{
				Slot slot = Slots[i];
				if (slot.Data.Name != slotName) continue;
				Attachment attachment = null;
				if (attachmentName != null)
				{
					attachment = GetAttachment(i, attachmentName);
					if (attachment == null) throw new Exception("Attachment not found: " + attachmentName + ", for slot: " + slotName);
				}
				slot.Attachment = attachment;
				return;
			}
			throw new Exception("Slot not found: " + slotName);
		}

		public override string ToString()
		{
			return Data.Name ?? base.ToString();
		}
	}

	public class Slot
	{
		public SlotData Data { get; private set; }
		public Skeleton Skeleton { get; private set; }

		// What the slot shows, or null.
		public Attachment Attachment { get; set; }

		public Slot(SlotData data, Skeleton skeleton)
		{
			if (data == null) throw new ArgumentNullException("data", "data cannot be null.");
			if (skeleton == null) throw new ArgumentNullException("skeleton", "skeleton cannot be null.");
			Data = data;
			Skeleton = skeleton;
		}

		public void SetToSetupPose()
		{
			Attachment = Data.AttachmentName == null ? null : Skeleton.GetAttachment(Data.Index, Data.AttachmentName);
		}

		public override string ToString()
		{
			return Data.Name;
		}
	}
}
