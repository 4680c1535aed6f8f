// Stand-in for NGUI's UISprite: keeps the atlas sprite's name and the widget state; draws nothing.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] protected string mSpriteName = "";

	// As in NGUI, a null name is kept as an empty string.
	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}
}
