/*
 * Asks whether a range of selected buildings should be destroyed. It counts only the buildings
 * whose parameters allow destruction and adds up their refunds. Answers are stored by button name
 * and polled, and they go back to eNone on every open and close.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 範囲選択した建物の取り壊し確認ウィンドウ
/// Shows how many of the selected buildings can be destroyed and the money they give back.
/// </summary>
public class BuildDestructConfirmWindowRangeSelection : CommonWindowController {
	public enum eAnswerState
	{
		eNone,

		eYes,
		eClose,
	}

	public UILabel m_LabelExplanation;		// 確認文
	public UILabel m_TextRyoGet;			// 取り壊しで戻る両の合計

	private eAnswerState m_AnswerState;

	public void SetupData( List<BuildingObjectList.RegistBuilding> buildingList ) {
		int num = 0;
		int ryo = 0;
		foreach( BuildingObjectList.RegistBuilding regist in buildingList )
		{
			BuildingParam.Element param = BuildingParam.Get( regist.m_BuildingObject.GetID() );
			// 取り壊せない建物は数えない
			if( param.m_bDestruct == false ) continue;
			num++;
			ryo += param.m_DestroyCost;
		}

		m_LabelExplanation.text = "選択した建物[209020]" + num + "件[-]を\n取り壊しますか？";
		m_TextRyoGet.text = ryo.ToString();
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
