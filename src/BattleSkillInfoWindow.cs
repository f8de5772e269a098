using UnityEngine;

/// <summary>
/// The battle window that explains the selected unit's skill above the skill command. With the
/// skill usable at once (Act) its decide button (m_Buttons[1]) is shown.
/// </summary>
public class BattleSkillInfoWindow : MonoBehaviour
{
	public UILabel m_labelName;
	public UILabel m_labelExplain;
	public UILabel m_labelTurn;		// 使えるまでのターン数
	public GameObject[] m_Buttons;	// [0] 閉じる、[1] 決定

	public bool disp { get; private set; }
	public bool Act { get; private set; }

	public void UpdateInfo( float offset_x, bool actFlag, string name, string explain, int actTurn )
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3( offset_x, pos.y, pos.z );

		m_labelName.text = name;
		m_labelExplain.text = explain;
		m_labelTurn.text = ( actTurn > 0 ) ? "あと" + actTurn + "ターン" : string.Empty;

		Act = actFlag;
		m_Buttons[1].SetActive( actFlag );
		gameObject.SetActive( true );
	}

	void OnTweenEnd( UITweener tween )
	{
		disp = ( tween.direction == AnimationOrTween.Direction.Forward );
	}

	public void Open()
	{
		BattleMainManager.ResetTween( gameObject, true, BattleMainManager.TWGRP_SkillWnd );
		BattleMainManager.PlayTween( gameObject, true, BattleMainManager.TWGRP_SkillWnd );
	}

	public void Close()
	{
		BattleMainManager.PlayTween( gameObject, false, BattleMainManager.TWGRP_SkillWnd );
	}
}
