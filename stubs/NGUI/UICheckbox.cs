// NGUI stand-in: UICheckbox, a box that a click ticks or clears.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public UISprite checkSprite;
	public bool startsChecked = true;

	bool mChecked = true;
	bool mStarted = false;

	public bool isChecked
	{
		get { return mStarted ? mChecked : startsChecked; }
		set
		{
			mStarted = true;
			mChecked = value;
			if (checkSprite != null)
				checkSprite.alpha = value ? 1f : 0f;
		}
	}

	void Start()
	{
		if (!mStarted)
			isChecked = startsChecked;
	}

	void OnClick()
	{
		if (enabled)
			isChecked = !isChecked;
	}
}
