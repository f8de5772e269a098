using UnityEngine;

/// <summary>
/// 建物情報ウィンドウ
/// Shows a building's name, level, explanation and what it produces. For a friend's building the
/// friend's lord card sets the production bonus; for the player's own the castle's lord does.
/// </summary>
public class CastleBuildingInfoWindow : CommonWindowController {
	public enum eAnswerState
	{
		eNone,

		eClose,
	}

	public UILabel m_TextBuildingName;		// 名前
	public UILabel m_TextLevel;				// Lv
	public UILabel m_LabelExplanation;		// 説明
	public UILabel m_TextRiceNum;			// 米生成量
	public UILabel m_TextMoneyNum;			// 金生成量

	private eAnswerState m_AnswerState;

	/// <summary>
	/// 自分の建物
	/// </summary>
	public void SetupData( BuildingData data ) {
		SetupDisp( data, CitySkillParam.CalcKomeCoefficient( data ), CitySkillParam.CalcZeniCoefficient( data ) );
	}

	/// <summary>
	/// 城主が bFriend の時はフレンドの城主カードで生成量を出す
	/// </summary>
	public void SetupData( BuildingData data, CardData lordData, bool bFriend ) {
		if( !bFriend ) {
			SetupData( data );
			return;
		}

		float fCoefficientForKome = 1.0f;
		float fCoefficientForZeni = 1.0f;
		if( lordData != null && lordData.lv > 0 ) {
			fCoefficientForKome = CitySkillParam.CalcKomeCoefficient( data, lordData );
			fCoefficientForZeni = CitySkillParam.CalcZeniCoefficient( data, lordData );
		}
		SetupDisp( data, fCoefficientForKome, fCoefficientForZeni );
	}

	private void SetupDisp( BuildingData data, float fCoefficientForKome, float fCoefficientForZeni ) {
		BuildingParam.Element param = BuildingParam.Get( data.GetID() );

		m_TextBuildingName.text	= param.m_Name;
		m_TextLevel.text		= "Lv." + param.m_BuildingLv;
		m_LabelExplanation.text	= param.m_Explanation;

		m_TextRiceNum.text		= data.CalcKomeProduct( fCoefficientForKome ).ToString();
		m_TextRiceNum.color		= ( fCoefficientForKome > 1.0f ) ? Color.green : Color.white;
		m_TextMoneyNum.text		= data.CalcZeniProduct( fCoefficientForZeni ).ToString();
		m_TextMoneyNum.color	= ( fCoefficientForZeni > 1.0f ) ? Color.green : Color.white;
	}

	protected override void UpdateMain() {
		//do nothing
	}

	protected override void BeforeOpen() {
		m_AnswerState = eAnswerState.eNone;
	}

	protected override void BeforeClose() {
		m_AnswerState = eAnswerState.eNone;
	}

	private void OnClickButton( GameObject go ){
		if( go.name == "ButtonClose" ){
			m_AnswerState = eAnswerState.eClose;
		}
	}

	public eAnswerState GetAnswerState() {
		return m_AnswerState;
	}
}
