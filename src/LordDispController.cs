using UnityEngine;

/// <summary>
/// 城主選択画面の城主表示
/// Shows the card chosen as lord: its icon, name and politics (city) skill, which is what a lord
/// brings to the town. UpdateData( null ) shows an empty seat.
/// </summary>
public class LordDispController : MonoBehaviour {

	public UnitIcon		m_Icon;
	public UILabel		m_LabelName;
	public UILabel		m_LabelSkillName;
	public UILabel		m_LabelSkillExplanation;

	public void Setup() {
		UpdateData( null );
	}

	public void UpdateData( CardData data ) {
		if( data == null ) {
			m_Icon.Empty();
			m_LabelName.text = "----";
			m_LabelSkillName.text = "----";
			m_LabelSkillExplanation.text = string.Empty;
			return;
		}

		m_Icon.Set( data );
		CardParam.Element param = CardParam.Get( data.cardID );
		m_LabelName.text = param.m_Name;

		if( param.m_PoliticsSkill1 == CitySkillParam.eID.eInvalid ) {
			m_LabelSkillName.text = "内政スキルなし";
			m_LabelSkillExplanation.text = string.Empty;
		}
		// 10001001 以上は合戦型の内政スキル
		else if( (int)param.m_PoliticsSkill1 < 10001001 ) {
			CitySkillParam.Element skill = CitySkillParam.GetByIntelligence( param.m_PoliticsSkill1, data.inteligence );
			m_LabelSkillName.text = ( skill != null ) ? string.Format( "{0} Lv.{1}", skill.m_Name, skill.m_Lv ) : "内政スキルなし";
			m_LabelSkillExplanation.text = ( skill != null ) ? skill.m_Explanation : string.Empty;
		}
		else {
			CitySkillParam_Battle.Element skill = CitySkillParam_Battle.GetByIntelligence( (CitySkillParam_Battle.eID)param.m_PoliticsSkill1, data.inteligence );
			m_LabelSkillName.text = ( skill != null ) ? string.Format( "{0} Lv.{1}", skill.m_Name, skill.m_Lv ) : "内政スキルなし";
			m_LabelSkillExplanation.text = ( skill != null ) ? skill.m_Explanation : string.Empty;
		}
	}
}
