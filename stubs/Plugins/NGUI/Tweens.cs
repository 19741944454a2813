// Stand-in for NGUI (tweens): UITweener, TweenAlpha, TweenPosition, TweenScale, run over game time.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	// Game time runs in frames of exactly 1/30 s; a tween advances one frame per Update.
	const float FrameTime = 1f / 30f;

	public Style style = Style.Once;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	// 0 = from, 1 = to; direction 1 plays forward, -1 in reverse.
	float mFactor;
	int mDirection = 1;

	public void PlayForward()
	{
		mDirection = 1;
		enabled = true;
	}

	public void PlayReverse()
	{
		mDirection = -1;
		enabled = true;
	}

	// Back to the start of the current direction, applying that value.
	public void ResetToBeginning()
	{
		mFactor = mDirection > 0 ? 0f : 1f;
		OnUpdate(mFactor);
	}

	public void AddOnFinished(EventDelegate del)
	{
		onFinished.Add(del);
	}

	public void AddOnFinished(EventDelegate.Callback callback)
	{
		EventDelegate.Add(onFinished, callback);
	}

	void Update()
	{
		float step = duration > 0f ? FrameTime / duration : 1f;
		mFactor += mDirection * step;
		bool finished = false;
		if (style == Style.Loop)
		{
			if (mFactor > 1f)
			{
				mFactor -= 1f;
			}
			else if (mFactor < 0f)
			{
				mFactor += 1f;
			}
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 2f - mFactor;
				mDirection = -1;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mDirection = 1;
			}
		}
		else if (mFactor >= 1f || mFactor <= 0f)
		{
			mFactor = mFactor >= 1f ? 1f : 0f;
			finished = true;
		}
		OnUpdate(mFactor);
		if (finished)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	// Applies the value at factor f (0..1).
	protected abstract void OnUpdate(float f);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float f)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect == null)
		{
			rect = GetComponentInChildren<UIRect>();
		}
		if (rect != null)
		{
			rect.alpha = from + (to - from) * f;
		}
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f)
	{
		transform.localPosition = from + (to - from) * f;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f)
	{
		transform.localScale = from + (to - from) * f;
	}
}
