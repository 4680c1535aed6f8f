// Stand-in for Stan's Assets Android Native message box (AndroidMessage): the native dialog is not
// shown; its title and message are printed.
using UnityEngine;

public class AndroidMessage
{
	AndroidMessage(string title, string message)
	{
		this.title = title;
		this.message = message;
	}

	public string title { get; private set; }

	public string message { get; private set; }

	public static AndroidMessage Create(string title, string message)
	{
		Debug.Log("AndroidMessage: " + title + ": " + message);
		return new AndroidMessage(title, message);
	}
}
