// Stand-in for NGUI's UIWidget: keeps the widget's color, alpha, size, pivot and depth; draws nothing.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	// NGUI never lets a widget be smaller than 2 pixels.
	const int kMinSize = 2;

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	// A widget's alpha is its color's alpha; NGUI does not clamp it here.
	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value < kMinSize ? kMinSize : value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value < kMinSize ? kMinSize : value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	// Snaps the widget to its art's pixel size: there is no art, so nothing changes.
	public virtual void MakePixelPerfect()
	{
	}
}
