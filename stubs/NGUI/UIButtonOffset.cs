// NGUI stand-in: UIButtonOffset, moves its target by the hover or pressed offset while hovered or pressed.
using UnityEngine;

public class UIButtonOffset : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = Vector3.zero;
	public Vector3 pressed = new Vector3(2f, -2f, 0f);

	Vector3 mPos;
	bool mInitDone = false;
	bool mHighlighted = false;

	void Init()
	{
		mInitDone = true;
		if (tweenTarget == null)
			tweenTarget = transform;
		mPos = tweenTarget.localPosition;
	}

	void OnPress(bool isPressed)
	{
		if (!enabled)
			return;
		if (!mInitDone) Init();
		tweenTarget.localPosition = isPressed ? mPos + pressed : (mHighlighted ? mPos + hover : mPos);
	}

	void OnHover(bool isOver)
	{
		if (!enabled)
			return;
		if (!mInitDone) Init();
		tweenTarget.localPosition = isOver ? mPos + hover : mPos;
		mHighlighted = isOver;
	}
}
