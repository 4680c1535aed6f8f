// Stand-in for NGUI's UITweener: the base of the tweens. A tween is enabled while it plays,
// advances each frame by the frame time, and when a one-shot play ends it disables itself and runs
// onFinished with UITweener.current set.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	// The tween whose onFinished list is running.
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[NonSerialized] bool mStarted = false;
	[NonSerialized] float mStartTime = 0f;
	[NonSerialized] float mDuration = 0f;
	[NonSerialized] float mAmountPerDelta = 1000f;
	[NonSerialized] float mFactor = 0f;

	// How far the factor moves per second; its sign is the direction of play.
	public float amountPerDelta
	{
		get
		{
			if (duration == 0f) return 1000f;
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Math.Abs(1f / duration) * (mAmountPerDelta < 0f ? -1f : 1f);
			}
			return mAmountPerDelta;
		}
	}

	// Where the tween is, from 0 (from) to 1 (to).
	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Clamp01(value); }
	}

	protected virtual void Start()
	{
		DoUpdate();
	}

	protected virtual void Update()
	{
		DoUpdate();
	}

	protected virtual void OnDisable()
	{
		mStarted = false;
	}

	void DoUpdate()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? RealTime.time : Time.time;

		// The first step only notes the start time (after the delay).
		if (!mStarted)
		{
			delta = 0f;
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;

		mFactor += (duration == 0f) ? 1f : amountPerDelta * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= (float)Math.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - (float)Math.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= (float)Math.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;

			if (current != this)
			{
				UITweener before = current;
				current = this;
				try
				{
					// A copy, so that a finished handler may change the list.
					EventDelegate.Execute(new List<EventDelegate>(onFinished));
				}
				finally
				{
					current = before;
				}
			}
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	// Applies the tween at factor (0..1), eased by method.
	public void Sample(float factor, bool isFinished)
	{
		float val = Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn:
				val = 1f - (float)Math.Cos(val * Math.PI * 0.5);
				break;
			case Method.EaseOut:
				val = (float)Math.Sin(val * Math.PI * 0.5);
				break;
			case Method.EaseInOut:
				val = 0.5f - 0.5f * (float)Math.Cos(val * Math.PI);
				break;
		}
		OnUpdate(val, isFinished);
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	// Plays from where the tween is, toward "to" (forward) or "from"; the tween is enabled while it
	// plays.
	public virtual void Play(bool forward)
	{
		mAmountPerDelta = Math.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		if (!enabled)
		{
			enabled = true;
			mStarted = false;
		}
		DoUpdate();
	}

	// Puts the tween back at its start (the "from" end for a forward play) without playing it.
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = (amountPerDelta < 0f) ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	protected static float Clamp01(float value)
	{
		return value < 0f ? 0f : (value > 1f ? 1f : value);
	}

	protected static float Lerp(float from, float to, float factor)
	{
		return from + (to - from) * factor;
	}
}
