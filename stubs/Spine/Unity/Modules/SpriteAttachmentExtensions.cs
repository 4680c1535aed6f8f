// Stand-in for spine-unity's SpriteAttachmentExtensions: adds a Unity Sprite to a skeleton's data
// as a region attachment named after the sprite, for a slot, in a skin.
using UnityEngine;

namespace Spine.Unity.Modules
{
	public static class SpriteAttachmentExtensions
	{
		// skinName "" is the default skin; a skin that does not exist is made. The shader and
		// premultiplied alpha only matter for drawing.
		public static RegionAttachment AddUnitySprite(this SkeletonData skeletonData, string slotName, Sprite sprite, string skinName = "", string shaderName = "Spine/Skeleton", bool applyPMA = true)
		{
			if (skinName == "") skinName = "default";

			Skin skin = skeletonData.FindSkin(skinName);
			if (skin == null)
			{
				skin = new Skin(skinName);
				skeletonData.Skins.Add(skin);
				if (skinName == "default") skeletonData.DefaultSkin = skin;
			}

			int slotIndex = skeletonData.FindSlotIndex(slotName);
			RegionAttachment attachment = new RegionAttachment(sprite.name);
			attachment.RendererObject = sprite;
			skin.AddAttachment(slotIndex, sprite.name, attachment);
			return attachment;
		}
	}
}
