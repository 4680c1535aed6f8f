// Stand-in for NGUI's UIPanel: keeps the panel's alpha, depth and clip offset; draws nothing.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] protected float mAlpha = 1f;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected Vector2 mClipOffset = Vector2.zero;

	// A panel's alpha stays within 0..1.
	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}
}
