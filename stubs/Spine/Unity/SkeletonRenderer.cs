// Stand-in for spine-unity's SkeletonRenderer: the component that holds a Skeleton built from a
// skeleton asset. The asset is a Spine JSON file under Resources, named by skeletonPath (where
// spine-unity has a SkeletonDataAsset). Nothing is drawn; while not valid it is not updated.
using System;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonRenderer : MonoBehaviour
	{
		// The Resources path of the skeleton's JSON file (what spine-unity's skeletonDataAsset points to).
		public string skeletonPath = "Spine/placeholder";

		public string initialSkinName = "default";

		// False until the skeleton is built; the game also clears it to pause the animation.
		[NonSerialized] public bool valid;

		[NonSerialized] public Skeleton skeleton;

		public Skeleton Skeleton
		{
			get
			{
				if (skeleton == null) Initialize(false);
				return skeleton;
			}
		}

		public virtual void Awake()
		{
			Initialize(true);
		}

		// Builds the skeleton from the asset (again if overwrite).
		public virtual void Initialize(bool overwrite)
		{
			if (valid && !overwrite) return;

			valid = false;
			skeleton = null;

			SkeletonData data = LoadSkeletonData(skeletonPath);
			if (data == null) return;

			skeleton = new Skeleton(data);
			if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default") skeleton.SetSkin(initialSkinName);
			valid = true;
		}

		static SkeletonData LoadSkeletonData(string path)
		{
			TextAsset asset = string.IsNullOrEmpty(path) ? null : Resources.Load<TextAsset>(path);
			if (asset == null)
			{
				Debug.LogError("Missing skeleton asset: " + path);
				return null;
			}
			string name = path.Substring(path.LastIndexOf('/') + 1);
			return new SkeletonJson().ReadSkeletonData(asset.text, name);
		}
	}
}
