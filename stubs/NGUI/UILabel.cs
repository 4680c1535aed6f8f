// Stand-in for NGUI's UILabel: keeps the label's text, colors and size; draws nothing.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] protected string mText = "";
	[SerializeField] protected Color mEffectColor = Color.black;

	// As in NGUI, a null text is kept as an empty string.
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}
}
