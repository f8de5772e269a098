
/// <summary>
/// Bits for a tweener's tweenGroup set aside for a window's own tweens. Callers OR them into one
/// group number (USER1 | USER2 is group 3) and pass it to BattleMainManager.PlayTween/ResetTween,
/// which match it against each tweener's tweenGroup.
/// </summary>
[System.Flags]
public enum TWEEN_USER_FLAG
{
	USER1 = 1 << 0,
	USER2 = 1 << 1,
}
