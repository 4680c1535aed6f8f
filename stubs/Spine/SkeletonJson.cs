// Stand-in for spine-csharp's SkeletonJson: reads a skeleton exported as Spine JSON (3.6 layout)
// into SkeletonData: its slots, skins (region attachments), events and animations. An
// animation's length is the time of its last key or event, as Spine computes it.
using System;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Spine
{
	public class SkeletonJson
	{
		public SkeletonData ReadSkeletonData(TextReader reader, string name)
		{
			if (reader == null) throw new ArgumentNullException("reader", "reader cannot be null.");
			return ReadSkeletonData(reader.ReadToEnd(), name);
		}

		public SkeletonData ReadSkeletonData(string json, string name)
		{
			SkeletonData data = new SkeletonData();
			data.Name = name;

			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				JsonElement root = doc.RootElement;
				JsonElement value;

				// Bones and constraints are not read, so a slot's "bone" is never looked up;
				// spine-csharp reads them and throws when a slot names a bone that does not exist.
				if (root.TryGetProperty("slots", out value))
				{
					foreach (JsonElement slotMap in value.EnumerateArray())
					{
						SlotData slot = new SlotData(data.Slots.Count, GetString(slotMap, "name"));
						slot.AttachmentName = GetString(slotMap, "attachment");
						data.Slots.Add(slot);
					}
				}

				if (root.TryGetProperty("skins", out value))
				{
					foreach (JsonProperty skinMap in value.EnumerateObject())
					{
						Skin skin = new Skin(skinMap.Name);
						foreach (JsonProperty slotEntry in skinMap.Value.EnumerateObject())
						{
							int slotIndex = data.FindSlotIndex(slotEntry.Name);
							if (slotIndex < 0) throw new Exception("Slot not found: " + slotEntry.Name);
							foreach (JsonProperty attachmentEntry in slotEntry.Value.EnumerateObject())
							{
								string attachmentName = GetString(attachmentEntry.Value, "name") ?? attachmentEntry.Name;
								// Each attachment becomes a RegionAttachment, whatever its "type",
								// with no scale and no atlas lookup, so RendererObject stays null.
								// spine-csharp builds the type named (mesh, bounding box and
								// others) and gets each region's image through its attachment
								// loader.
								RegionAttachment region = new RegionAttachment(attachmentName);
								region.Width = GetFloat(attachmentEntry.Value, "width", 32f);
								region.Height = GetFloat(attachmentEntry.Value, "height", 32f);
								skin.AddAttachment(slotIndex, attachmentEntry.Name, region);
							}
						}
						data.Skins.Add(skin);
						if (skin.Name == "default") data.DefaultSkin = skin;
					}
				}

				if (root.TryGetProperty("events", out value))
				{
					foreach (JsonProperty eventEntry in value.EnumerateObject())
					{
						EventData eventData = new EventData(eventEntry.Name);
						eventData.Int = (int)GetFloat(eventEntry.Value, "int", 0f);
						eventData.Float = GetFloat(eventEntry.Value, "float", 0f);
						eventData.String = GetString(eventEntry.Value, "string") ?? "";
						data.Events.Add(eventData);
					}
				}

				if (root.TryGetProperty("animations", out value))
				{
					foreach (JsonProperty animationEntry in value.EnumerateObject())
					{
						data.Animations.Add(ReadAnimation(animationEntry.Name, animationEntry.Value, data));
					}
				}
			}
			return data;
		}

		Animation ReadAnimation(string name, JsonElement map, SkeletonData data)
		{
			Animation animation = new Animation(name, LastTime(map));

			JsonElement events;
			if (map.ValueKind == JsonValueKind.Object && map.TryGetProperty("events", out events))
			{
				foreach (JsonElement eventMap in events.EnumerateArray())
				{
					string eventName = GetString(eventMap, "name");
					EventData eventData = data.FindEvent(eventName);
					if (eventData == null) throw new Exception("Event not found: " + eventName);
					Event e = new Event(GetFloat(eventMap, "time", 0f), eventData);
					e.Int = eventMap.TryGetProperty("int", out _) ? (int)GetFloat(eventMap, "int", 0f) : eventData.Int;
					e.Float = eventMap.TryGetProperty("float", out _) ? GetFloat(eventMap, "float", 0f) : eventData.Float;
					e.String = GetString(eventMap, "string") ?? eventData.String;
					animation.Events.Add(e);
				}
				animation.Events.Sort((a, b) => a.Time.CompareTo(b.Time));
			}
			return animation;
		}

		// The largest "time" of any key or event in the animation.
		static float LastTime(JsonElement element)
		{
			float last = 0f;
			if (element.ValueKind == JsonValueKind.Object)
			{
				foreach (JsonProperty property in element.EnumerateObject())
				{
					if (property.Name == "time" && property.Value.ValueKind == JsonValueKind.Number)
					{
						last = Math.Max(last, property.Value.GetSingle());
					}
					else
					{
						last = Math.Max(last, LastTime(property.Value));
					}
				}
			}
			else if (element.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement item in element.EnumerateArray())
				{
					last = Math.Max(last, LastTime(item));
				}
			}
			return last;
		}

		static string GetString(JsonElement map, string name)
		{
			JsonElement value;
			if (map.ValueKind != JsonValueKind.Object || !map.TryGetProperty(name, out value)) return null;
			if (value.ValueKind == JsonValueKind.String) return value.GetString();
			if (value.ValueKind == JsonValueKind.Null) return null;
			return value.ToString();
		}

		static float GetFloat(JsonElement map, string name, float defaultValue)
		{
			JsonElement value;
			if (map.ValueKind != JsonValueKind.Object || !map.TryGetProperty(name, out value)) return defaultValue;
			if (value.ValueKind == JsonValueKind.Number) return value.GetSingle();
			if (value.ValueKind == JsonValueKind.String)
			{
				float parsed;
				if (float.TryParse(value.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out parsed)) return parsed;
			}
			return defaultValue;
		}
	}
}
