// Stand-in for spine-csharp's Attachment and RegionAttachment: a named image a slot can show.
// Nothing is drawn; a region keeps what it was made from (a Unity Sprite, for AddUnitySprite).
using System;

namespace Spine
{
	public abstract class Attachment
	{
		public string Name { get; private set; }

		protected Attachment(string name)
		{
			if (name == null) throw new ArgumentNullException("name", "name cannot be null");
			Name = name;
		}

		public override string ToString()
		{
			return Name;
		}
	}

	public class RegionAttachment : Attachment
	{
		public float Width { get; set; }
		public float Height { get; set; }

		// What the region is drawn from.
		public object RendererObject { get; set; }

		public RegionAttachment(string name) : base(name)
		{
		}
	}
}
