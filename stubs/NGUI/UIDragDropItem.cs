// Stand-in for NGUI's UIDragDropItem: an item that can be dragged and dropped on another object.
// There is no pointer: StandInDragTo (the stand-in's own) drags it onto a surface.
using System;
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	// How long a press must be held before the drag starts.
	public float pressAndHoldDelay = 1f;

	[NonSerialized] protected Transform mTrans;
	[NonSerialized] protected bool mDragging = false;

	protected virtual void Start()
	{
		mTrans = transform;
	}

	protected virtual void OnDragDropStart()
	{
		mDragging = true;
	}

	// surface is the object the item was released over, or null.
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mDragging = false;
	}

	// Not NGUI: drags this item and releases it over surface (null: over nothing).
	public void StandInDragTo(GameObject surface)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		OnDragDropStart();
		OnDragDropRelease(surface);
	}
}
