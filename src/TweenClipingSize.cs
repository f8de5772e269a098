using UnityEngine;

/// <summary>
/// Tween the panel's clip range.
/// </summary>

[AddComponentMenu("NGUI/Tween/Alpha")]
public class TweenClipingSize : UITweener
{
	/// <summary>
	/// NGUI clip range holds centre x, centre y, width and height.
	/// </summary>
	public Vector4 from = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
	public Vector4 to = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);

	UIPanel mPanel;

	/// <summary>
	/// Tween's current value.
	/// </summary>

	public Vector4 clipRange
	{
		get
		{
			// Without a UIPanel, reads return Vector4.one and writes are ignored.
			if (mPanel != null) 
				return mPanel.clipRange;
			else
				return Vector4.one;
		}
		set
		{
			if (mPanel != null) 
				mPanel.clipRange = value;
		}
	}

	/// <summary>
	/// The UIPanel must be on this object.
	/// </summary>
	void Awake () { mPanel = GetComponent<UIPanel>(); }

	/// <summary>
	/// Tween the value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished) { clipRange = Vector4.Lerp(from, to, factor); }

	/// <summary>
	/// Starts the tweening operation.
	/// </summary>

	static public TweenClipingSize Begin (GameObject go, float duration, Vector4 clipRange)
	{
		TweenClipingSize comp = UITweener.Begin<TweenClipingSize>(go, duration);
		// Starts from the panel's current clip range.
		comp.from = comp.clipRange;
		comp.to = clipRange;

		// A zero or negative duration applies the target at once and disables the tween.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
