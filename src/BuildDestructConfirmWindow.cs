/*
 * Asks whether one building should be destroyed. SetupData writes the building's name and its
 * refund from its parameters, and the button handler stores the answer for the caller to poll. The
 * answer goes back to eNone on every open and close, so an earlier click is never read again.
 */
using UnityEngine;

/// <summary>
/// 取り壊し確認ウィンドウ
/// The caller polls GetAnswerState; the answer resets on every open and close.
/// </summary>
public class BuildDestructConfirmWindow : CommonWindowController {
	public enum eAnswerState
	{
		eNone,

		eYes,
		eClose,
	}

	public UILabel m_LabelExplanation;		// 確認文
	public UILabel m_TextRyoGet;			// 取り壊しで戻る両

	private eAnswerState m_AnswerState;

	public void SetupData( BuildingData data ) {
		BuildingParam.Element param = BuildingParam.Get( data.GetID() );

		// The bracketed NGUI color code tints the name, and [-] ends the tint.
		m_LabelExplanation.text = "[209020]" + param.m_Name + "[-] を\n取り壊しますか？";
		m_TextRyoGet.text = param.m_DestroyCost.ToString();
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
		case "ButtonOk":
			m_AnswerState = eAnswerState.eYes;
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
