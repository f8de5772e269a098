// NGUI stand-in: UITweener, the base of the tweens. While enabled it moves its factor from 0 to 1 (or back) over
// `duration` on the frame loop, eased by `method` and repeated by `style`, and lets the subclass apply the value.
// A Once tween that reaches its end calls onFinished and eventReceiver's `callWhenFinished` once, then disables
// itself. This version knows tween groups, separate forward and reverse delays, and ForceReset/ForceEnd/Stop.
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	/// <summary>What PlayTween/ResetTween broadcast: the direction, and the group whose tweens should answer.</summary>
	public class PlaySetting
	{
		public bool forward = true;
		public int tweenGroup = 0;
	}

	public delegate void OnFinished(UITweener tween);

	/// <summary>The tween whose finish is being reported, while onFinished and callWhenFinished run.</summary>
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve;
	public bool ignoreTimeScale = true;
	public float forwardDelay = 0f;
	public float reverceDelay = 0f;
	public float duration = 1f;
	public bool steeperCurves = false;
	public int tweenGroup = 0;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	bool mStarted = false;
	float mStartTime = 0f;
	float mFactor = 0f;
	bool mForward = true;

	/// <summary>Factor moved per second, negative while playing in reverse.</summary>
	public float amountPerDelta
	{
		get
		{
			float a = duration > 0f ? 1f / duration : 1000f;
			return mForward ? a : -a;
		}
	}

	/// <summary>Where the tween is between its start (0) and its end (1).</summary>
	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	public Direction direction { get { return mForward ? Direction.Forward : Direction.Reverse; } }

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;

		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + (mForward ? forwardDelay : reverceDelay);
		}
		if (time < mStartTime)
			return;

		mFactor += amountPerDelta * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f)
				mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f)
				mFactor += Mathf.Ceil(-mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mForward = false;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mForward = true;
			}
		}

		if (style == Style.Once && (mFactor >= 1f && mForward || mFactor <= 0f && !mForward))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			UITweener before = current;
			current = this;
			if (onFinished != null)
				onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			current = before;
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>Applies the value at factor (0..1), eased by the method, the steeper curves and the animation curve.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
		case Method.EaseIn:
			val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
			if (steeperCurves)
				val *= val;
			break;
		case Method.EaseOut:
			val = Mathf.Sin(0.5f * Mathf.PI * val);
			if (steeperCurves)
				val = 1f - (1f - val) * (1f - val);
			break;
		case Method.EaseInOut:
			val = 0.5f - 0.5f * Mathf.Cos(Mathf.PI * val);
			if (steeperCurves)
				val = val < 0.5f ? 2f * val * val : 1f - 2f * (1f - val) * (1f - val);
			break;
		case Method.BounceIn:
			val = 1f - Bounce(1f - val);
			break;
		case Method.BounceOut:
			val = Bounce(val);
			break;
		}
		if (animationCurve != null)
			val = animationCurve.Evaluate(val);
		OnUpdate(val, isFinished);
	}

	/// <summary>A ball dropped from 1 to 0 bouncing three times, as a rise from 0 to 1.</summary>
	static float Bounce(float t)
	{
		const float n = 7.5625f;
		if (t < 1f / 2.75f)
			return n * t * t;
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return n * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return n * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return n * t * t + 0.984375f;
	}

	/// <summary>Plays toward the end (forward) or back toward the start; the direction's delay runs first.</summary>
	public void Play(bool isForward)
	{
		mForward = isForward;
		mStarted = false;
		enabled = true;
	}

	public void Play(bool isForward, int group)
	{
		if (group == tweenGroup)
			Play(isForward);
	}

	/// <summary>Plays if the setting names this tween's group (PlayTween broadcasts it).</summary>
	public void Play(PlaySetting setting)
	{
		if (setting != null && setting.tweenGroup == tweenGroup)
			Play(setting.forward);
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	/// <summary>Goes back to the start of the current direction and shows it; the delay runs again when played.</summary>
	public void Reset()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		Sample(mFactor, false);
	}

	public void ResetToBeginning() { Reset(); }

	/// <summary>Jumps to the start of the given direction and plays from there.</summary>
	public void ForceReset(bool isForward)
	{
		Play(isForward);
		Reset();
	}

	/// <summary>ForceReset for the tweens of the setting's group (ResetTween broadcasts it).</summary>
	public void ForceReset(PlaySetting setting)
	{
		if (setting != null && setting.tweenGroup == tweenGroup)
			ForceReset(setting.forward);
	}

	/// <summary>Jumps to the end of the current direction and stops there, without the finish calls.</summary>
	public void ForceEnd()
	{
		mFactor = mForward ? 1f : 0f;
		Sample(mFactor, true);
		enabled = false;
	}

	public void ForceEnd(int group)
	{
		if (group == tweenGroup)
			ForceEnd();
	}

	/// <summary>Stops where it is.</summary>
	public void Stop() { enabled = false; }

	public void Stop(int group)
	{
		if (group == tweenGroup)
			Stop();
	}

	/// <summary>Turns the direction round and plays on from where it is.</summary>
	public void Toggle()
	{
		mForward = mFactor <= 0f ? true : !mForward;
		enabled = true;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>The tween T on go, added if missing, set to run once forward from its start over duration.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
			comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mForward = true;
		comp.mFactor = 0f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.animationCurve = null;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.onFinished = null;
		comp.enabled = true;
		return comp;
	}
}
