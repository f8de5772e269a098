using UnityEngine;

/// <summary>
/// Balloon over the squad members list (PlayerTableListController): opened for the pressed
/// member, it offers the commander's detail and the mail received from the player. The list reads
/// the choice once through GetAnswer; a tap outside answers eClose.
/// </summary>
public class SquadMembersListBalloonController : CommonWindowController
{
	public enum eAnswer
	{
		eNone,
		eClose,
		eMailReceive,
		eDetail,
	}

	public enum eDispState
	{
		SquadInfo,
	}

	private eDispState	m_DispState;
	private eAnswer		m_Answer;

	public UILabel		m_LabelName;
	public UILabel		m_LabelButton1;				//武将詳細
	public UILabel		m_LabelButton2;				//手紙確認
	public GameObject	m_TouchBlocker;

	protected override void BeforeOpen()
	{
		m_TouchBlocker.SetActive( true );
		m_Answer = eAnswer.eNone;
	}

	protected override void BeforeClose()
	{
		m_Answer = eAnswer.eNone;
	}

	protected override void JustClose()
	{
		m_TouchBlocker.SetActive( false );
	}

	private void OnClickBlocker()
	{
		m_Answer = eAnswer.eClose;
	}

	private void OnClickButton( GameObject go )
	{
		if( m_DispState == eDispState.SquadInfo )
		{
			switch( go.name )
			{
			case "Button1":	m_Answer = eAnswer.eDetail;			break;
			case "Button2":	m_Answer = eAnswer.eMailReceive;	break;
			}
		}
	}

	public eAnswer GetAnswer()
	{
		eAnswer ret = m_Answer;
		m_Answer = eAnswer.eNone;
		return ret;
	}

	public void Set( BattleUnit unit )
	{
		m_LabelName.text = unit.userName;
	}

	public void SetDispState( eDispState state )
	{
		m_DispState = state;
		if( state == eDispState.SquadInfo )
		{
			m_LabelButton1.text = "武将詳細";
			m_LabelButton2.text = "手紙確認";
		}
	}
}
