// Stand-in for NGUI's UICamera: the camera that handles UI events and the message a tap sends.
// There is no pointer: nothing is ever hovered, and taps come through Notify.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// The camera of the UICamera that last handled events.
	public static Camera currentCamera;

	// The object under the pointer; there is no pointer, so nothing.
	public static GameObject hoveredObject;

	protected virtual void OnEnable()
	{
		TakeEvents();
	}

	protected virtual void Update()
	{
		TakeEvents();
	}

	void TakeEvents()
	{
		Camera cam = GetComponent<Camera>();
		if (cam != null) currentCamera = cam;
	}

	// Sends a message to go as NGUI does for a tap ("OnClick"), a press and so on: Unity's
	// SendMessage, so the method funcName runs on every enabled component of go that has it, with
	// obj when it takes one parameter. An inactive object gets nothing.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy || string.IsNullOrEmpty(funcName)) return;
		go.SendMessage(funcName, obj);
	}
}
