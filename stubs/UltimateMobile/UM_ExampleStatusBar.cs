// Stand-in for the status bar of Stan's Assets Ultimate Mobile examples (UM_ExampleStatusBar): a line
// of text on the screen; here it holds the text, prints it when it changes and shows it over the
// stand-in screen, so a screenshot (Texture2D.ReadPixels) captures it.
using UnityEngine;

public static class UM_ExampleStatusBar
{
	static string _text = string.Empty;

	public static string text
	{
		get { return _text; }
		set
		{
			string next = value ?? string.Empty;
			if (next == _text)
				return;

			_text = next;
			Texture2D.s_screenOverlay = _text;
			if (_text.Length > 0)
				Debug.Log("UM_ExampleStatusBar: " + _text);
		}
	}
}
