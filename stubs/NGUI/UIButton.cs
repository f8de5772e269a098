// NGUI stand-in: UIButton, a UIButtonColor that can be switched off: it is enabled while its collider is, and
// shows the disabled colour when it is not.
using UnityEngine;

public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;

	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			return col != null && col.enabled;
		}
		set
		{
			Collider col = collider;
			if (col == null || col.enabled == value)
				return;
			col.enabled = value;
			UpdateColor(value, false);
		}
	}

	/// <summary>Tints the target to its default colour (enabled) or the disabled colour, at once or over a moment.</summary>
	public void UpdateColor(bool shouldBeEnabled, bool immediate = false)
	{
		if (!mInitDone) Init();
		Color c = shouldBeEnabled ? mColor : disabledColor;
		TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
		if (immediate)
		{
			tc.color = c;
			tc.enabled = false;
		}
	}

	protected override void OnPress(bool isPressed)
	{
		if (isEnabled)
			base.OnPress(isPressed);
	}

	protected override void OnHover(bool isOver)
	{
		if (isEnabled)
			base.OnHover(isOver);
	}
}
