/*
 * Shows one received mail and reports the player's next screen as a numeric move state. Static
 * setters supply the mail, its fetched body and, for invitations, the battle regulation before
 * Setup runs. Setup picks a plain-letter or battle-invite layout and fills the labels. UpdateMain,
 * driven each frame by the wrapper, waits on the detail view, the error window or a load fade.
 * Button callbacks either set m_MoveState directly or stage it in m_NextMoveState until the
 * fade-in ends.
 */
using UnityEngine;
using RDHTypes;

public class MailReceiveManager : MonoBehaviour
{
	private enum eState
	{
		eMain = 0,
		eCommanderDetail,
		eCommonError,

		eWaitTween,
		eWaitLoadAnim,
	}

	/// <summary>
	/// Assigned in Awake and cleared only in DestructForReturnTitle; the wrapper and
	/// MailSendManager reach the screen through it.
	/// </summary>
	public static MailReceiveManager mInstance = null;
	
	private eState				m_State;		//! 現在のステート
	private eState				m_OldState;		//! ステート変更前
	private eState				m_NextState;	//! 遷移制御用ステート

	private UIAtlas[]			m_AtlasUnitIcon;	//! ユニットアイコン
	public GameObject			m_EditObject;
	
	public UnitEditIconListButtonController	m_Icon;
	public UILabel							m_LabelName;
	public UILabel							m_LabelTime;
	public UILabel							m_LabelLevel;
	
	public GameObject						m_NormalObject;	
	public UILabel							m_LabelNormalText;
	public UILabel							m_LabelNormalTitle;

	public GameObject						m_InviteObject;
	public UILabel							m_LabelSide;
	public UILabel							m_LabelInviteText;
	public UILabel							m_LabelInviteTitle;
	public BattleTableListCellController	m_BattleInfo;
	public UILabel							m_LabelWestNum;
	public UILabel							m_LabelEastNum;
	
	public CastleBottomTextController		m_Terop;
	public UIButton							m_ButtonReturn;
	
	public GameObject						m_TouchBlocker;
	
	private CardData	m_DestCommanderData;

	/// <summary>
	/// These statics survive scene reloads and must all be set before Setup, which reads them
	/// without null checks.
	/// </summary>
	private static RDHTypes.Mail m_MailData;
	private static RDHMailGet m_RDHMailGet;
	private static RDHTypes.BattleRegulation m_Regulation;
	/// <summary>
	/// Holds the move chosen by Reply or Sortie until the fade-in completes, then it is copied into
	/// m_MoveState.
	/// </summary>
	private int							m_NextMoveState;

	//! 移動ステート
	private int m_MoveState;

	//! マネージャー
	public static MailReceiveManager Instance
	{
		get { return mInstance; }
	}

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
	
	public static void SetMailData( RDHTypes.Mail data )
	{
		m_MailData = data;
	}
	
	public static void SetRDHMailGet( RDHMailGet data )
	{
		m_RDHMailGet = data;
	}
	
	public static void SetRegulation( RDHTypes.BattleRegulation regulation )
	{
		m_Regulation = regulation;
	}

	public void Setup()
	{
		m_MoveState = -1;

		// A playerId of 1 takes the other branch: no commander card is built, DispAdmin is shown,
		// and the level label and return button are hidden.
		if( m_MailData.playerId != 1 )
		{
			m_DestCommanderData = new CardData();
			m_DestCommanderData.SetParameterByLevel( (CardParam.eID)m_MailData.commanderId, m_MailData.commanderLevel, m_MailData.commanderBreakCount );
			m_Icon.UpdateData( m_DestCommanderData );
			m_LabelLevel.text = "城主レベル : " + m_MailData.level.ToString();
			
			m_ButtonReturn.gameObject.SetActive( true );
		}
		else
		{
			m_Icon.DispAdmin();
			m_LabelLevel.text = string.Empty;
			
			m_ButtonReturn.gameObject.SetActive( false );
		}
		
		m_LabelTime.text = m_MailData.createdAt.ToString("yyyy/MM/dd HH:mm:ss");

		m_LabelName.text = m_MailData.name;

		// A battleFieldId above 0 switches to the invite layout, which reads m_Regulation, so
		// SetRegulation must have been called for such mails.
		if( m_RDHMailGet.battleFieldId > 0 )
		{
			m_NormalObject.SetActive( false );
			m_InviteObject.SetActive( true );
			
			m_LabelInviteText.text = m_RDHMailGet.body;
			m_LabelInviteTitle.text = m_MailData.name + "さんから合戦参加のお誘い。";
			
			// Side 1 shows east in red and side 2 shows west in blue; any other value leaves
			// m_LabelSide as it was.
			if( m_RDHMailGet.side == 1 )
			{
				m_LabelSide.text = "東軍に参加中";
				m_LabelSide.color= Color.red;
			}
			else if( m_RDHMailGet.side == 2 )
			{
				m_LabelSide.text = "西軍に参加中";
				m_LabelSide.color= Color.blue;
			}
			
			m_BattleInfo.Setup();
			m_BattleInfo.UpdateData( m_Regulation, 1, false );
			m_BattleInfo.SetSelected( true );
			// Shows current over maximum entries, for example 12 of 30 west entries gives "12/30".
			m_LabelWestNum.text = m_Regulation.west_entries + "/" + m_Regulation.west_entries_max;
			m_LabelEastNum.text = m_Regulation.east_entries + "/" + m_Regulation.east_entries_max;
		}
		else
		{
			m_NormalObject.SetActive( true );
			m_InviteObject.SetActive( false );
			
			m_LabelNormalText.text = m_RDHMailGet.body;
			m_LabelNormalTitle.text = m_MailData.name + "さんから手紙が届きました。";
		}

		m_Terop.UpdateText( clsCastleManage.eState.MailSend );
		
		// Fades out only if an earlier fade-in has finished, i.e. the screen was reached through a
		// load animation.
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

		case eState.eCommonError:
			if( ErrorWindow.Instance.IsPushButton() )
			{
				ErrorWindow.Instance.Close();
				m_TouchBlocker.SetActive( false );
				m_State = eState.eMain;
			}
			break;

		case eState.eWaitTween:	m_State = m_NextState;	break;	// ボタン用の遷移制御
		
		case eState.eWaitLoadAnim:
			// m_MoveState stays -1 until the fade-in ends, so the wrapper does not switch screens
			// while the fade is still running.
			if( LoadAnimManager.Instance.IsEndFadeIn() )
			{
				m_MoveState = m_NextMoveState;
				m_State = eState.eMain;
			}
			break;
		}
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
		// Resets to eMain with no pending move so the next activation starts clean. The static
		// mail data is kept.
		m_State = eState.eMain;
		m_MoveState = -1;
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
		// Only the return button is gated on eMain; close, reply and sortie act in any state.
		if( m_State != eState.eMain ){ return; }
		
		m_MoveState = 101;
	}

	void OnClickCloseButton()
	{
		m_MoveState = 100;
	}

	void OnClickReplyButton()
	{
		// Hands the mail to the send screen's static field so that MailSendManager.Setup can fill
		// its recipient from it.
		MailSendManager.SetMailData( m_MailData );
		m_NextMoveState = 25;
		m_State = eState.eWaitLoadAnim;
		LoadAnimManager.Instance.FadeIn();
	}

	/** ロングタッチしたコマンダー */
	private void OnLongTouchCommanderIcon( GameObject go )
	{
		if( m_State != eState.eMain ){ return; }		

		// マルチタッチ中は無視
		if( UICamera.currentTouchID > 0 ){ return; }
		
		// Player 1 has no m_DestCommanderData, because Setup skipped it, so the detail view is not
		// opened.
		if( m_MailData.playerId == 1 ){ return; }
		
		m_OldState = m_State;
		m_EditObject.SetActive( false );
		CommanderDetailController.Instance.UpdateData( m_DestCommanderData );
		CommanderDetailController.Instance.Disp();
		
		m_State = eState.eCommanderDetail;
	}
	
	void OnClickSortieButton( GameObject go )
	{
		// While another entry is active, the error window opens and the touch blocker stays up
		// until its button returns the state to eMain.
		if( BattleEntryInfo.isEntry )
		{
			ErrorWindow.Instance.SetText( "ほかの合戦にエントリー中です。\nエントリーできません。" );
			ErrorWindow.Instance.Open();

			m_TouchBlocker.SetActive( true );
			
			m_State = eState.eCommonError;
			return;
		}
		
		BattleEntryInfo.battleFieldId = m_Regulation.id;
		BattleEntryInfo.regulation = m_Regulation;
		
		// The entry side comes from the pressed button's object name; any other name leaves
		// battleEntrySide unchanged.
		if( go.name == "ButtonEast" )
		{
			BattleEntryInfo.battleEntrySide = 1;
		}
		else if( go.name == "ButtonWest" )
		{
			BattleEntryInfo.battleEntrySide = 2;
		}
		
		UnitEditManager.SetFriendUnitArray( null );
		
		m_NextMoveState = 201;
		m_State = eState.eWaitLoadAnim;
		LoadAnimManager.Instance.FadeIn();
	}

	//========================================
	// 外部呼出し
	//========================================

	public int GetMoveState(){ return m_MoveState; }
	
	public bool IsReturnTitleEnable()
	{
		return ( m_State == eState.eMain );
	}
	
	public void DestructForReturnTitle()
	{
		// Clearing mInstance makes the wrapper's null check skip this object afterwards.
		if( gameObject != null )
		{
			Destroy( gameObject );
			mInstance = null;
		}
	}
}
