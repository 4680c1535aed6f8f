// Stand-in for NGUI's UIButton: runs its onClick list when tapped while enabled; keeps its colors
// and sprites.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	// The button whose onClick list is running.
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] protected string mPressedSprite;

	public string pressedSprite
	{
		get { return mPressedSprite; }
		set { mPressedSprite = value; }
	}

	// Sent by UICamera.Notify(go, "OnClick", null): a tap on the button.
	protected virtual void OnClick()
	{
		if (current == null && isEnabled && gameObject.activeInHierarchy)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onClick);
			}
			finally
			{
				current = null;
			}
		}
	}
}
