// NGUI stand-in: TweenAlpha, tweens the alpha of the panel on its object, else of the first widget at or below it.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIPanel mPanel;
	UIWidget mWidget;
	bool mCached;

	void Cache()
	{
		mCached = true;
		mPanel = GetComponent<UIPanel>();
		if (mPanel == null)
			mWidget = GetComponentInChildren<UIWidget>();
	}

	public float alpha
	{
		get
		{
			if (!mCached) Cache();
			if (mPanel != null) return mPanel.alpha;
			return mWidget != null ? mWidget.alpha : 0f;
		}
		set
		{
			if (!mCached) Cache();
			if (mPanel != null) mPanel.alpha = value;
			else if (mWidget != null) mWidget.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }

	/// <summary>Fades go from its alpha now to `alpha` over duration.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
