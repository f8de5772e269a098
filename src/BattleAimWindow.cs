/*
 * Shows the battle objective label. Setup picks one of two texts by the regulation rule. Open and
 * Close play the window's tween forward or backward, and disp records which direction finished
 * last.
 */
using UnityEngine;

public class BattleAimWindow : MonoBehaviour
{
	public UILabel m_label;

	public bool disp { get; set; }

	public void Setup()
	{
		string text = "敵軍全滅";
		if (BattleEntryInfo.regulation.rule == 2)
		{
			text = "敵陣制圧";
		}
		m_label.text = text;
	}

	private void OnTweenEnd(UITweener tween)
	{
		if (tween.direction == AnimationOrTween.Direction.Forward)
		{
			disp = true;
		}
		else
		{
			disp = false;
		}
	}

	public void Open()
	{
		Open(reset: true);
	}

	public void Open(bool reset)
	{
		if (reset)
		{
			BattleMainManager.ResetTween(base.gameObject, true, 161);
		}
		BattleMainManager.PlayTween(base.gameObject, true, 161);
	}

	public void Close()
	{
		BattleMainManager.PlayTween(base.gameObject, false, 161);
	}
}
