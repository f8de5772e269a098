using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Condition that will trigger the tween when a trigger is applied.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Play the animation when clicked.
		/// </summary>

		OnClick,

		/// <summary>
		/// Play the animation forward when hovering with the mouse, or reverse when leaving.
		/// </summary>

		OnHover,

		/// <summary>
		/// Play the animation forward when pressed, or reverse when it's released.
		/// </summary>

		OnPress,

		/// <summary>
		/// Play the animation forward when hovered.
		/// </summary>

		OnHoverTrue,

		/// <summary>
		/// Play the animation in reverse when un-hovered.
		/// </summary>

		OnHoverFalse,

		/// <summary>
		/// Play the animation forward when pressed.
		/// </summary>

		OnPressTrue,

		/// <summary>
		/// Play the animation in reverse when released.
		/// </summary>

		OnPressFalse,

		/// <summary>
		/// Play the animation forward when activated.
		/// </summary>

		OnActivate,

		/// <summary>
		/// Play the animation forward when activated, and reverse when deactivated.
		/// </summary>

		OnActivateTrue,

		/// <summary>
		/// Play the animation in reverse when deactivated.
		/// </summary>

		OnActivateFalse,

		/// <summary>
		/// Play the animation when double-clicked.
		/// </summary>

		OnDoubleClick,

		/// <summary>
		/// Play the animation forward when selected.
		/// </summary>

		OnSelect,

		/// <summary>
		/// Play the animation forward when selected, and reverse when deselected.
		/// </summary>

		OnSelectTrue,

		/// <summary>
		/// Play the animation in reverse when deselected.
		/// </summary>

		OnSelectFalse,
	}

	/// <summary>
	/// Direction to play the animation in.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Play the animation in reverse.
		/// </summary>

		Reverse = -1,

		/// <summary>
		/// Alternate between forward and reverse each time it gets played.
		/// </summary>

		Toggle = 0,

		/// <summary>
		/// Play the animation in a forward direction.
		/// </summary>

		Forward = 1,
	}

	/// <summary>
	/// What to do if the object is inactive by the time the tween is triggered.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Do nothing.
		/// </summary>

		DoNothing,

		/// <summary>
		/// Enable the game object before playing the tween.
		/// </summary>

		EnableThenPlay,
	}

	/// <summary>
	/// What to do when the tween reaches its destination.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Disable the game object after reversing the tween.
		/// </summary>

		DisableAfterReverse = -1,

		/// <summary>
		/// Do not disable the object after the tween finishes.
		/// </summary>

		DoNotDisable = 0,

		/// <summary>
		/// Disable the game object after playing the tween forward.
		/// </summary>

		DisableAfterForward = 1,
	}
}
