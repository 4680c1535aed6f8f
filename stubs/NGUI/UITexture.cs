// Stand-in for NGUI's UITexture: keeps the texture it shows and the widget state; draws nothing.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] protected Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}
