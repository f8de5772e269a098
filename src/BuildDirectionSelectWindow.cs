/*
 * Lets the player pick a building direction. The name of the clicked button is parsed into the
 * chip-state enum, and the caller polls the answer state and then reads the direction. Opening
 * resets both values, and closing resets only the state.
 */
using System;
using UnityEngine;

/// <summary>
/// 建物の向き選択ウィンドウ
/// Each direction button is named after the chip state it selects (BuildingObject.eConnectChipItem).
/// </summary>
public class BuildDirectionSelectWindow : CommonWindowController {
	public enum eAnswerState
	{
		eNone,

		ePushed,
		eClose,
	}

	private eAnswerState m_AnswerState;
	private BuildingObject.eConnectChipItem m_AnswerDirection = BuildingObject.eConnectChipItem.eNone;

	protected override void UpdateMain() {
		//do nothing
	}

	protected override void BeforeOpen() {
		m_AnswerState = eAnswerState.eNone;
		m_AnswerDirection = BuildingObject.eConnectChipItem.eNone;
	}

	protected override void BeforeClose() {
		// The direction is not cleared here, so it can still be read after the window closes.
		m_AnswerState = eAnswerState.eNone;
	}

	private void OnClickButton( GameObject go ){
		if( go.name == "ButtonClose" ){
			m_AnswerState = eAnswerState.eClose;
			return;
		}

		BuildingObject.eConnectChipItem direction;
		// A button name that matches no enum member is ignored, and the previous answer stays.
		if( Enum.TryParse( go.name, out direction ) ){
			m_AnswerDirection = direction;
			m_AnswerState = eAnswerState.ePushed;
		}
	}

	public eAnswerState GetAnswerState() {
		return m_AnswerState;
	}

	public BuildingObject.eConnectChipItem GetAnswerDirection() {
		return m_AnswerDirection;
	}
}
