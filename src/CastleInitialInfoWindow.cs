using System.Text;
using UnityEngine;

/// <summary>
/// お知らせ・ヘルプのウィンドウ
/// At login (eInitialInfo) and for important news it lists the notices not read yet and marks them
/// read; "other info" lists every notice; help and FAQ show the help text. The caller polls GetAnswer.
/// </summary>
public class CastleInitialInfoWindow : CommonWindowController {
	public enum eDispState
	{
		eInitialInfo,
		eOtherInfo,
		eOtherImportantInfo,
		eHelp,
		eOtherFAQ,
	}

	public enum eAnswer
	{
		eNone,

		eClose,
	}

	private const int NOTICE_LIST_LIMIT = 20;

	public UILabel m_LabelSubTitle;			// 見出し
	public UILabel m_LabelText;				// 本文

	private eDispState m_DispState = eDispState.eInitialInfo;
	private eAnswer m_Answer;

	public void SetDispState( eDispState state ) {
		m_DispState = state;
	}

	protected override void UpdateMain() {
		//do nothing
	}

	protected override void BeforeOpen() {
		m_Answer = eAnswer.eNone;

		switch( m_DispState )
		{
		case eDispState.eHelp:
		case eDispState.eOtherFAQ:
			m_LabelSubTitle.text = "ヘルプ";
			m_LabelText.text = GameMessage.Get( GameMessage.eID.InfoOtherHelp );
			break;
		default:
			m_LabelSubTitle.text = "お知らせ";
			m_LabelText.text = "";
			GameServer.Notice.Get_List( CallbackNoticeGetList, NOTICE_LIST_LIMIT, 0, GameServer.eRetry.DialogCancel );
			break;
		}
	}

	protected override void BeforeClose() {
		m_Answer = eAnswer.eNone;
	}

	private void CallbackNoticeGetList( RDHBase rd ) {
		RDHNoticeGet_List rdList = (RDHNoticeGet_List)rd;
		if( rdList.IsErrorHappened() || rdList.notices == null ) return;

		bool bUnreadOnly = ( m_DispState == eDispState.eInitialInfo || m_DispState == eDispState.eOtherImportantInfo );
		StringBuilder sb = new StringBuilder();
		foreach( RDHTypes.Notice notice in rdList.notices )
		{
			if( bUnreadOnly && notice.isRead ) continue;

			sb.Append( "[209020]" ).Append( notice.title ).Append( "[-]\n" );
			sb.Append( notice.body ).Append( "\n\n" );

			if( !notice.isRead ) {
				GameServer.Notice.Set_Read( null, notice.id );
			}
		}
		m_LabelText.text = sb.ToString();
	}

	private void OnClickButton( GameObject go ){
		if( go.name == "ButtonClose" ){
			m_Answer = eAnswer.eClose;
		}
	}

	public eAnswer GetAnswer() {
		return m_Answer;
	}
}
