// Stand-in for Stan's Assets Ultimate Mobile sharing (UM_ShareUtility): no share sheet or mail app
// here; each share or mail is printed with what it carries.
using UnityEngine;

public static class UM_ShareUtility
{
	public static void ShareMedia(string caption, string message, Texture2D texture)
	{
		Debug.Log("UM_ShareUtility: share \"" + caption + "\": " + message + (texture != null ? " [image]" : string.Empty));
	}

	public static void SendMail(string subject, string body, string recipients, Texture2D texture)
	{
		Debug.Log("UM_ShareUtility: mail to " + recipients + " \"" + subject + "\": " + body + (texture != null ? " [image]" : string.Empty));
	}
}
