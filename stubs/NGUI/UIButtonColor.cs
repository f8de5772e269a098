// NGUI stand-in: UIButtonColor, tints its target (a widget) to the hover and pressed colours through TweenColor.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public float duration = 0.2f;

	protected Color mColor = Color.white;
	protected bool mInitDone = false;
	protected bool mHighlighted = false;

	/// <summary>The target's own colour, read from it the first time it is needed.</summary>
	public Color defaultColor
	{
		get { if (!mInitDone) Init(); return mColor; }
		set { if (!mInitDone) Init(); mColor = value; }
	}

	protected void Init()
	{
		mInitDone = true;
		if (tweenTarget == null)
			tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponentInChildren<UIWidget>();
		if (w != null)
			mColor = w.color;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!enabled)
			return;
		if (!mInitDone) Init();
		TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : (mHighlighted ? hover : mColor));
	}

	protected virtual void OnHover(bool isOver)
	{
		if (!enabled)
			return;
		if (!mInitDone) Init();
		TweenColor.Begin(tweenTarget, duration, isOver ? hover : mColor);
		mHighlighted = isOver;
	}
}
