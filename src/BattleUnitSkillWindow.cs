/*
 * Fills the skill window with the unit's card icon and with the battle skill picked for its
 * intelligence. It opens and closes the window through the skill-window tween group. SetAtlasArray
 * should run before UpdateInfo, which passes the stored atlases to the icon.
 */
using UnityEngine;

/// <summary>
/// The battle window that shows the current unit's card and its battle skill.
/// </summary>
public class BattleUnitSkillWindow : MonoBehaviour
{
	public UnitIcon m_unitIcon;
	public UILabel m_labelSkillName;
	public UILabel m_labelExplain;

	private UIAtlas[] m_atlasArray;

	public void SetAtlasArray( UIAtlas[] atlas )
	{
		m_atlasArray = atlas;
	}

	public void UpdateInfo( BattleUnit unit )
	{
		m_unitIcon.SetAtlasArray( m_atlasArray );
		// The enemy flag is the inverse of isAllied; only the first entry of membersBreakCnt is
		// used.
		m_unitIcon.Set( (CardParam.eID)unit.unitID, unit.unitLv, !unit.isAllied, unit.membersBreakCnt[0] );

		// "なし" and an empty explanation stay when the card or its skill is not found; a found
		// skill shows as its name followed by " Lv." and its level.
		string skillName = "なし";
		string explain = string.Empty;
		CardParam.Element card = CardParam.Get( (CardParam.eID)unit.unitID );
		if( card != null )
		{
			BattleSkillParam.Element skill = BattleSkillParam.GetByIntelligence( card.m_BattleSkill1, unit.intelligence );
			if( skill != null )
			{
				skillName = skill.m_Name + " Lv." + skill.m_Lv;
				explain = skill.m_Explanation;
			}
		}
		m_labelSkillName.text = skillName;
		m_labelExplain.text = explain;
	}

	public void Open( bool reset )
	{
		if( reset )
		{
			// With reset, the tween is reset before it plays forward, so the window opens from its
			// start pose.
			BattleMainManager.ResetTween( gameObject, true, BattleMainManager.TWGRP_SkillWnd );
		}
		BattleMainManager.PlayTween( gameObject, true, BattleMainManager.TWGRP_SkillWnd );
	}

	public void Close()
	{
		BattleMainManager.PlayTween( gameObject, false, BattleMainManager.TWGRP_SkillWnd );
	}
}
