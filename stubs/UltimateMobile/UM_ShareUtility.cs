// Stand-in for Stan's Assets Ultimate Mobile sharing (UM_ShareUtility): no share sheet or mail app
// here; each share or mail is printed with what it carries. The image is read during the call (the
// caller may destroy it right after): its size and the text that was on the screen when it was
// captured (Texture2D.ReadPixels), since the stand-in screen draws no pixels.
using UnityEngine;

public static class UM_ShareUtility
{
	public static void ShareMedia(string caption, string message, Texture2D texture)
	{
		Debug.Log("UM_ShareUtility: share \"" + caption + "\": " + message + Describe(texture));
	}

	public static void SendMail(string subject, string body, string recipients, Texture2D texture)
	{
		Debug.Log("UM_ShareUtility: mail to " + recipients + " \"" + subject + "\": " + body + Describe(texture));
	}

	static string Describe(Texture2D texture)
	{
		if (texture == null)
			return string.Empty;

		string text = texture.m_ScreenText.Length > 0 ? " showing \"" + texture.m_ScreenText.Replace("\n", "\\n") + "\"" : string.Empty;
		return " [image " + texture.width + "x" + texture.height + text + "]";
	}
}
