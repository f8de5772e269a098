using UnityEngine;

/// <summary>
/// The UIButtonMessage that the town's buildings carry (found by BuildingObject through its functionName).
/// With CheckPressTouchCount on, a press or release made while more than one finger is down, as in a pinch,
/// sends nothing; BuildingObject turns the check off for its press and release messages.
/// </summary>
public class UIButtonMessageLight : UIButtonMessage
{
	public bool CheckPressTouchCount = true;

	protected override void OnPress(bool isPressed)
	{
		if (CheckPressTouchCount && UICamera.touchCount > 1)
		{
			return;
		}
		base.OnPress(isPressed);
	}
}
