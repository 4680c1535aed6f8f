// Stand-in for NGUI's UIRoot: the enabled roots and the virtual screen height of the stand-in screen.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	// Every enabled root, in the order they were enabled.
	public static List<UIRoot> list = new List<UIRoot>();

	// The design resolution; the root fits it to the screen on both axes (NGUI's "constrained").
	public int manualWidth = 1080;
	public int manualHeight = 1920;

	// The height of the virtual screen: the design height, or more when the screen is taller
	// than the design's aspect.
	public int activeHeight
	{
		get
		{
			int screenWidth = Screen.width;
			int screenHeight = Screen.height;
			if (screenWidth <= 0 || screenHeight <= 0) return manualHeight;

			// Taller than the design: the width is fitted and the height grows.
			if ((long)screenHeight * manualWidth > (long)screenWidth * manualHeight)
			{
				return (int)System.Math.Round((double)manualWidth * screenHeight / screenWidth);
			}
			return manualHeight;
		}
	}

	// The game's own patch of NGUI: true when the screen is taller than 16:9.
	public bool isHeightHigh
	{
		get { return (long)Screen.height * 9 > (long)Screen.width * 16; }
	}

	protected virtual void OnEnable()
	{
		list.RemoveAll(root => root == null);
		if (!list.Contains(this)) list.Add(this);
	}

	protected virtual void OnDisable()
	{
		list.Remove(this);
	}
}
