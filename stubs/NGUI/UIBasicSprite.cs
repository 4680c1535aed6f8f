// Stand-in for NGUI's UIBasicSprite: the base of UISprite and UITexture; keeps the gradient colors.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public Color gradientTop = Color.white;
}
