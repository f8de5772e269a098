/*
 * Asks whether a building should be upgraded. It reads the next level's parameters from the
 * building ID plus one and shows that level's cost, tinted by whether the player's zeni covers it.
 * The answer is polled like in the other dialogs and goes back to eNone on every open and close.
 */
using UnityEngine;

/// <summary>
/// 改築確認ウィンドウ
/// The next level of a building is the next building ID (ID + 1); its cost is the price shown.
/// </summary>
public class BuildExtentionConfirmWindow : CommonWindowController {
	public enum eAnswerState
	{
		eNone,

		eRyo,
		eClose,
	}

	public UILabel m_LabelExplanation;		// 確認文
	public UILabel m_TextRyoCost;			// 改築にかかる両
	public UIButton m_ButtonClose;

	private eAnswerState m_AnswerState;

	public void SetupData( BuildingData data ) {
		BuildingParam.Element param = BuildingParam.Get( data.GetID() );
		BuildingParam.Element nextParam = BuildingParam.Get( (BuildingParam.eID)( (int)data.GetID() + 1 ) );

		m_LabelExplanation.text = "[209020]" + param.m_Name + "[-] を\nLv." + nextParam.m_BuildingLv + " に改築しますか？";
		m_TextRyoCost.text = nextParam.m_Cost.ToString();

		// 所持金が足りない時は赤字
		if( nextParam.m_Cost > UserDataManager.Instance.GetPlayerDataManager().zeni ){
			m_TextRyoCost.color = Color.red;
		}
		else{
			m_TextRyoCost.color = Color.white;
		}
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
		switch( go.name )
		{
		case "ButtonRyo":
			// eRyo records that the player agreed to pay the shown cost.
			m_AnswerState = eAnswerState.eRyo;
			break;
		case "ButtonClose":
			m_AnswerState = eAnswerState.eClose;
			break;
		}
	}

	public eAnswerState GetAnswerState() {
		return m_AnswerState;
	}
}
