// Stand-in for spine-unity's SkeletonAnimation: a SkeletonRenderer with an AnimationState that
// advances each frame by the frame time (times timeScale) while the component is valid.
using System;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : SkeletonRenderer
	{
		[NonSerialized] public AnimationState state;

		// The animation set on track 0 when the skeleton is built, if any.
		[SerializeField] protected string _animationName;
		public bool loop;
		public float timeScale = 1f;

		public AnimationState AnimationState
		{
			get { return state; }
		}

		public override void Initialize(bool overwrite)
		{
			if (valid && !overwrite) return;

			base.Initialize(overwrite);
			state = null;
			if (!valid) return;

			state = new AnimationState(skeleton.Data);
			if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
		}

		public virtual void Update()
		{
			if (!valid || state == null) return;
			state.Update(Time.deltaTime * timeScale);
		}
	}
}
