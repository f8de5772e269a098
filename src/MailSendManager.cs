/*
 * Composes and sends a mail to either a friend or the sender of a received mail. Static setters
 * provide the friend or mail data and the sortie and friend-castle flags. Setup uses them to fill
 * the labels and commander card. Sending goes through GameServer.Mail.Send, and its callback
 * restores the main state. UpdateMain handles the detail view and the empty-body error window.
 * Button callbacks and the send callback set m_MoveState, which the wrapper reads through
 * GetMoveState.
 */
using UnityEngine;
using System;
using RDHTypes;

public class MailSendManager : MonoBehaviour
{
	private enum eState
	{
		eMain = 0,
		eCommanderDetail,
		eWaitMailSend,
		eErrorBodyEmpty,
		eWaitTween,
	}

	private eState				m_State;		//! 現在のステート
	private eState				m_OldState;		//! ステート変更前
	private eState				m_NextState;	//! 遷移制御用ステート

	private UIAtlas[]			m_AtlasUnitIcon;	//! ユニットアイコン
	public GameObject			m_EditObject;
	
	public UnitEditIconListButtonController	m_Icon;
	public UILabel							m_LabelName;
	public UILabel							m_LabelText;
	public UILabel							m_LabelLv;
	public UILabel							m_LabelTime;
	public CastleBottomTextController		m_Terop;
	
	private CardData			m_DestCommanderData;
	
	public GameObject			m_TouchBlocker;
	
	/// <summary>
	/// The static flags last across screen instances; only the callback and the return and close
	/// handlers reset m_bFriendCastle, and only SetSortie changes m_bSortie.
	/// </summary>
	private static bool m_bFriendCastle = false;
	private static bool m_bSortie = false;
	
	private static RDHTypes.Mail m_MailData;
	private static RDHTypes.Friendship m_FriendData;

	public static void SetSortie(bool flg)
	{
		m_bSortie = flg;
	}

	public static void SetFriendCastle( bool bFlag )
	{
		m_bFriendCastle = bFlag;
	}

	private static bool IsFriendCastle()
	{
		return m_bFriendCastle;
	}
	
	public static void SetMailData( RDHTypes.Mail data )
	{
		m_MailData = data;
	}
	
	public static void SetFriendData( RDHTypes.Friendship data )
	{
		m_FriendData = data;
	}

	//! マネージャー
	public static MailSendManager mInstance = null;
	public static MailSendManager Instance
	{
		get { return mInstance; }
	}

	//! 移動ステート
	private int m_MoveState;

	/*=========================================================================*/
	/*=========================================================================*/
	/*!
	 * @brief 初期化関連
	 */
	/*=========================================================================*/
	/*=========================================================================*/
	void Awake()
	{
		mInstance = this;
	}

	public void Setup()
	{
		m_MoveState = -1;
		
		m_DestCommanderData = new CardData();
		// Friend data takes priority over mail data when both are set; the recipient in
		// KickMailSend follows the same order.
		if( m_FriendData != null )
		{
			m_DestCommanderData.SetParameterByLevel( (CardParam.eID)m_FriendData.commanderId, m_FriendData.commanderLevel, m_FriendData.commanderBreakCount );
			m_LabelName.text = m_FriendData.name;
			m_LabelLv.text = "城主レベル : " + m_FriendData.level;
			
			m_LabelTime.text = "最終ログイン : " + CreateTimeText(m_FriendData.lastLoginAt);
		}
		else
		{
			m_DestCommanderData.SetParameterByLevel( (CardParam.eID)m_MailData.commanderId, m_MailData.commanderLevel, m_MailData.commanderBreakCount );
			m_LabelName.text = m_MailData.name;
			m_LabelLv.text = "城主レベル : " + m_MailData.level;
			m_LabelTime.text = "最終ログイン : " + CreateTimeText(m_MailData.lastLoginAt);
		}
		
		m_Icon.UpdateData( m_DestCommanderData );

		// In sortie mode the body is prefilled with the invitation text; otherwise it starts
		// empty, and an empty body is refused on send.
		if( m_bSortie )
		{
			m_LabelText.text = "合戦参加よろしく";
		}
		else
		{
			m_LabelText.text = string.Empty;
		}

		m_Terop.UpdateText( clsCastleManage.eState.MailSend );
		
		if ( LoadAnimManager.Instance.IsEndFadeIn() ) {
			LoadAnimManager.Instance.FadeOut();
		}
	}

	/*=========================================================================*/
	/*=========================================================================*/
	/*!
	 * @brief 更新関連
	 */
	/*=========================================================================*/
	/*=========================================================================*/
	public void UpdateMain()
	{
		switch( m_State )
		{
		case eState.eMain:	break;
		
		case eState.eCommanderDetail:
			CommanderDetailController.eAnswer answer = CommanderDetailController.Instance.GetAnswer();
			if( answer == CommanderDetailController.eAnswer.eBack )
			{
				// メイン画面に戻る
				m_State = m_OldState;
				
				CommanderDetailController.Instance.Hide();
				m_EditObject.SetActive( true );
			}
			
			break;
		
		// The screen stays here until CallbackMailSend runs and sets eMain.
		case eState.eWaitMailSend:
			break;
			
		case eState.eErrorBodyEmpty:
			// Closing the window and hiding the black board happen on the button press. Returning
			// to eMain waits until the window reports eClose, which may be a later frame.
			if( ErrorWindow.Instance.IsPushButton() )
			{
				ErrorWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
			}
			if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
			{
				m_State = eState.eMain;
				m_TouchBlocker.SetActive( false );
			}
			break;
		
		case eState.eWaitTween:	m_State = m_NextState;	break;	// ボタン用の遷移制御
		}
	}
	
	/// <summary>
	/// Friend data takes priority for the recipient here, in the same order as Setup.
	/// </summary>
	private void KickMailSend()
	{
		GameServer.Mail.SendParam p = new GameServer.Mail.SendParam();
		// The body is read from the label's text at send time, so it reflects whatever the input
		// shows then.
		p.body						= m_LabelText.text;
		if (m_FriendData != null)
		{
			p.playerId				= m_FriendData.playerId;
		}
		else
		{
			p.playerId				= m_MailData.playerId;
		}
		if( m_bSortie )
		{
			// The invite carries the field and side already stored in BattleEntryInfo; without a
			// sortie, battleFieldId -1 is sent.
			p.battleFieldId			= BattleEntryInfo.battleFieldId;
			p.side					= BattleEntryInfo.battleEntrySide;
		}
		else
		{
			p.battleFieldId			= -1;
		}
			
		GameServer.Mail.Send( new GameServer.Callback( CallbackMailSend), p, GameServer.eRetry.DialogCancel);
	}

	private void CallbackMailSend( RDHBase rd )
	{
		// Every path hides the loading indicator and black board first, because both were shown
		// before the send.
		LoadingIndicater.Instance.Deactivate();
		
		RDHMailSend rdh = (RDHMailSend)rd;
		
		CommonBlackBoardController.Instance.Hide();
		// On an error or a non-SUCCESS result the screen stays open in eMain, so the player can
		// edit and try again.
		if( rdh.IsErrorHappened() )
		{
			m_TouchBlocker.SetActive( false );
			m_State = eState.eMain;
			return;
		}
		
		if( rdh.GetResult()  != GameServer.eResult.SUCCESS )
		{
			m_TouchBlocker.SetActive( false );
			m_State = eState.eMain;
			return;
		}

		m_TouchBlocker.SetActive( false );
		m_State = eState.eMain;

		// After a successful send the move is 107 when the friend-castle flag is set and 101
		// otherwise, the same choice as the return button.
		if( IsFriendCastle() )
		{
			m_MoveState = 107;
		}
		else
		{
			m_MoveState = 101;
		}
		SetFriendCastle( false );
	}


	/*=========================================================================*/
	/*=========================================================================*/
	/*!
	 * @brief 終了関連
	 */
	/*=========================================================================*/
	/*=========================================================================*/
	public void Delete()
	{
		// Clearing both statics means the caller must supply friend or mail data again before the
		// next Setup.
		m_FriendData = null;
		m_MailData = null;
		
		m_State = eState.eMain;
		m_MoveState = -1;
	}
	
	private string CreateTimeText( DateTime? time )
	{
		// Whole days win first, then hours, then minutes. For example, 1 day 5 hours ago gives
		// "1日前", 3 hours 20 minutes gives "3時間前", and 45 minutes gives "45分前". TotalDays is
		// truncated to an int.
		TimeSpan ts = LocalClock.GetNowTime() - time.Value;
		if( (int)ts.TotalDays > 0 )
		{
			return ( (int)ts.TotalDays ).ToString() + "日前";
		}
		else
		{
			if( ts.Hours > 0 )
			{
				return ts.Hours.ToString() + "時間前";
			}
			else
			{
				return ts.Minutes.ToString() + "分前";
			}
		}
	}
	
	/*=========================================================================*/
	/*=========================================================================*/
	/*!
	 * @brief コールバック
	 */
	/*=========================================================================*/
	/*=========================================================================*/
	void OnClickReturnButton()
	{
		if( m_State != eState.eMain ){ return; }
		
		// Return and close both give 107 for a friend castle but differ otherwise (101 versus
		// 100). Both clear the flag so it does not carry into the next visit.
		if( IsFriendCastle() )
		{
			m_MoveState = 107;
		}
		else
		{
			m_MoveState = 101;
		}
		SetFriendCastle( false );
	}

	void OnClickCloseButton()
	{
		if( IsFriendCastle() )
		{
			m_MoveState = 107;
		}
		else
		{
			m_MoveState = 100;
		}
		SetFriendCastle( false );
	}
	
	void OnClickSendButton()
	{
		// The blocker and black board go up before the body is checked; in the empty-body case the
		// eErrorBodyEmpty state later takes them down.
		m_TouchBlocker.SetActive( true );
		CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
		if( m_LabelText.text.Length <= 0 )
		{
			ErrorWindow.Instance.SetText( "本文が空の手紙は\n送信できません" );
			ErrorWindow.Instance.Open();
			
			m_State = eState.eErrorBodyEmpty;
			return;
		}

		LoadingIndicater.Instance.Activate(true);
		KickMailSend();
		// The state is set after the request starts; the callback later overwrites it with eMain.
		m_State = eState.eWaitMailSend;
	}

	/** ロングタッチしたコマンダー */
	private void OnLongTouchCommanderIcon()
	{
		// コマンダー選択
		if( m_State != eState.eMain ){ return; }
		
		// マルチタッチ中は無視
		if( UICamera.currentTouchID > 0 ){ return; }
		
		m_OldState = m_State;
		m_EditObject.SetActive( false );
		CommanderDetailController.Instance.UpdateData( m_DestCommanderData );
		CommanderDetailController.Instance.Disp();
		
		m_State = eState.eCommanderDetail;
	}

	//========================================
	// 外部呼出し
	//========================================

	public int GetMoveState(){ return m_MoveState; }
	
	public void DestructForReturnTitle()
	{
		if( gameObject != null )
		{
			Destroy( gameObject );
			mInstance = null;
		}
	}
}
