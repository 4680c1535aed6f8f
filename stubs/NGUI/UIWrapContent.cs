// Stand-in for NGUI's UIWrapContent: a list that reuses its rows. Every child is a row; rows are
// initialized through onInitializeItem with their real index: 0, -1, -2, ... from the top, as in
// NGUI's vertical lists, only within minIndex..maxIndex unless the two are equal.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public bool cullContent = true;
	public int minIndex = 0;
	public int maxIndex = 0;
	public bool hideInactive = false;

	[NonSerialized] public OnInitializeItem onInitializeItem;

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
	}

	// Takes the rows in transform order and initializes every row in range.
	public virtual void SortBasedOnScrollMovement()
	{
		WrapContent();
	}

	// Initializes the rows that are in view: with no scrolling, every row in range.
	public virtual void WrapContent()
	{
		List<Transform> rows = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (hideInactive && !child.gameObject.activeInHierarchy) continue;
			rows.Add(child);
		}

		for (int i = 0; i < rows.Count; ++i)
		{
			int realIndex = -i;
			if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
			{
				UpdateItem(rows[i], i, realIndex);
			}
		}
	}

	protected virtual void UpdateItem(Transform item, int index, int realIndex)
	{
		if (onInitializeItem != null && item != null) onInitializeItem(item.gameObject, index, realIndex);
	}
}
