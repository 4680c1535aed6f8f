// Stand-in for NGUI's UIScrollView: keeps its direction and drag callbacks. There is no pointer,
// so it is never dragged; ResetPosition puts it back where it started.
using System;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;

	[NonSerialized] public OnDragNotification onDragStarted;
	[NonSerialized] public OnDragNotification onDragFinished;

	[NonSerialized] bool mHasStart;
	[NonSerialized] Vector3 mStartPosition;
	[NonSerialized] Vector2 mStartClipOffset;

	protected virtual void Awake()
	{
		mHasStart = true;
		mStartPosition = transform.localPosition;
		UIPanel panel = GetComponent<UIPanel>();
		mStartClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	// Scrolls back to the start of the content.
	public void ResetPosition()
	{
		if (!mHasStart) return;
		transform.localPosition = mStartPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = mStartClipOffset;
	}
}
