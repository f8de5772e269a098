using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 建物開放の報告ウィンドウ
/// Lists the buildings opened by a speciality, or opened / closed because a friend's town allows
/// them (CastleScrollDirectionController). The caller sets the IDs and the kind, calls SetUp and
/// Open, and closes it when GetAnswer gives eClose.
/// </summary>
public class LevelUpRewardWindow : CommonWindowController {
	public enum eDispState
	{
		eGetSpeciality,			// 特産品獲得で開放
		eFriendOpenBuilding,	// フレンドで開放
		eFriendCloseBuilding,	// フレンドが減って閉鎖
	}

	public enum eAnswer
	{
		eNone,
		eClose,
	}

	public UILabel						m_LabelText;
	public LevelUpRewardBuildContents	m_BuildingContents;

	private eDispState				m_DispState;
	private eAnswer					m_Answer;
	private List<BuildingParam.eID>	m_IDList = new List<BuildingParam.eID>();

	public void SetIDList( List<BuildingParam.eID> idList ) { m_IDList = idList; }
	public void SetDispState( eDispState state ) { m_DispState = state; }

	public void SetUp() {
		switch( m_DispState ) {
		case eDispState.eGetSpeciality:
			m_LabelText.text = "特産品を獲得したことにより、\n以下の建物が開放されました。";
			break;
		case eDispState.eFriendOpenBuilding:
			m_LabelText.text = "フレンドの協力により、\n以下の建物が開放されました。";
			break;
		case eDispState.eFriendCloseBuilding:
			m_LabelText.text = "フレンドの協力がなくなり、\n以下の建物が建てられなくなりました。";
			break;
		}
		m_BuildingContents.SetBuildingIDList( m_IDList );
		m_BuildingContents.SetBGIDList( new List<BGParam.eID>() );
		m_BuildingContents.SetEffectIDList( new List<CastleEffectParam.eID>() );
		m_BuildingContents.Setup();
	}

	/// <summary>
	/// 読むと消える
	/// </summary>
	public eAnswer GetAnswer() {
		eAnswer answer = m_Answer;
		m_Answer = eAnswer.eNone;
		return answer;
	}

	protected override void BeforeOpen() {
		m_Answer = eAnswer.eNone;
	}

	protected override void JustOpen() {
		m_BuildingContents.m_DraggablePanel.ResetPosition();
	}

	protected override void JustClose() {
		m_BuildingContents.Delete();
	}

	private void OnClickButton( GameObject go ) {
		if( go.name == "ButtonClose" ) {
			m_Answer = eAnswer.eClose;
		}
	}
}
