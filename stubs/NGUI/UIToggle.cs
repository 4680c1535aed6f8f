// Stand-in for NGUI's UIToggle: a check box or a tab of a group. A tap flips it; a change runs
// onChange with UIToggle.current set.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	// Every enabled toggle; a group is looked up here.
	public static List<UIToggle> list = new List<UIToggle>();

	// The toggle whose onChange list is running.
	public static UIToggle current;

	// Toggles of the same group other than 0 are exclusive: turning one on turns the others off.
	public int group = 0;

	// The value the toggle starts with (what the description sets; "value" before Start too).
	public bool startsActive = false;

	// A group toggle may be turned off by a tap only when this is set.
	public bool optionCanBeNone = false;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[NonSerialized] bool mIsActive = true;
	[NonSerialized] bool mStarted = false;

	// Before Start the value is only remembered; Start applies it and runs onChange, as NGUI does.
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value, true);
		}
	}

	protected virtual void OnEnable()
	{
		list.RemoveAll(toggle => toggle == null);
		if (!list.Contains(this)) list.Add(this);
	}

	protected virtual void OnDisable()
	{
		list.Remove(this);
	}

	protected virtual void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive, true);
	}

	// Sent by UICamera.Notify(go, "OnClick", null): a tap flips the toggle (a group toggle that is
	// already on stays on).
	protected virtual void OnClick()
	{
		if (enabled) value = !value;
	}

	public void Set(bool state, bool notify = true)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			return;
		}
		if (mIsActive == state) return;

		if (group != 0 && state)
		{
			for (int i = 0; i < list.Count; )
			{
				UIToggle other = list[i];
				int count = list.Count;
				if (other != this && other != null && other.group == group) other.Set(false, notify);
				if (list.Count != count) i = 0;
				else ++i;
			}
		}

		mIsActive = state;

		if (notify && current == null)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = null;
			}
		}
	}
}
