/*
 * Runs the quest (mission) list screen of the castle menu: it builds a sorted, tab-filtered list
 * of mission IDs, shows them in a recycled vertical list of buttons, and drives everything that
 * follows a tap as a per-frame state machine in AfterUpdateMain. A tap stores m_SelectedMissionID,
 * which every later step shares. That step can lead to a detail window, a confirm dialog, server
 * calls for clear and then reward, a card or gauge animation, a social post with its gacha-point
 * report, and a new-item scroll. When a mission's data needs event character art, the icons or
 * character are loaded first and a wait state finishes the setup once loading ends. Jump requests
 * for other screens are exposed through GetAnswer, which hands each one out once.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestTopListController : CastleMenuListController
{
	/// <summary>
	/// These constants are passed unchanged to SetupRoop in every place the list is rebuilt: 10
	/// recycled buttons, 96 units per row, one button per row, and the scroll offset at which cells
	/// are swapped.
	/// </summary>
	private const int CELLNUM				= 10;// ボタン数
	private const int CELLHEIGHT			= 96;// 1ボタン高さ
	private const int CELLMAXPERLINE		= 1;// 1ボタン数
	private const int CELLCHANGEOFFSET		= 250;// 入れ替え位置
	/// <summary>
	/// Clip rectangle for the scroll panel, also passed to SetupRoop on each rebuild.
	/// </summary>
	private readonly Vector4 CLIPRANGE		= new Vector4(0f,0f,902f,490f);

	//--------------------------------------------
	public enum eState
	{
		/// <summary>
		/// eMain is the idle state. IsReturnTitleEnable allows a return to the title only here.
		/// Each other state waits on a window, an animation, a load or a server callback, and
		/// AfterUpdateMain moves it forward.
		/// </summary>
		eMain = 0,
		eDetail,
		eCompleteDetail,
		eWaitMissionClear,
		eErrorMissionClear,
		eWaitMissionGetReward,
		eErrorMissionGetReward,
		eErrorGotReward,
		eWaitGageMove,
		eWaitCardGetDirection,

		eWaitCharaMessage,
		eConfirm,
		eTweet,
		eWaitTweet,
		eWaitFaceBook,
		eReward,
		eWaitMissionPost,
		eDispRewardGachaP,

		eInitNewBuidingScroll,
		eWaitNewBuildingScrollOpen,
		eDispNewBuilding,
		eWaitNewBuildingScrollClose,
		eCommonError,
		
		/// <summary>
		/// Set after LoadChara or LoadIcon is started. The matching case polls IsEndChara or
		/// IsEndIcon each frame and then builds the atlas before anything shows the art.
		/// </summary>
		eWaitLoadEventChara,
		eWaitLoadConfirmEventChara,
		eWaitLoadTweetConfirmEventChara,

		eWaitLoadEventCharaIconMenu,	// このメニュー全体のイベントキャラアイコンロード待ち
		eWaitLoadEventCharaIcon,		// SNS報告では切り替わらず、アイコンのロードのみ
	}

	/// <summary>
	/// Navigation request picked up by the owning list manager through GetAnswer. eNone means no
	/// jump is pending.
	/// </summary>
	public enum eAnswer
	{
		eNone = 0,
		eJumpShop,
		eJumpBattleTable,
		eJumpGPS,
		eJumpFriendSearch,
		eJumpFriendList,
		eJumpSearchTable,
		eJumpOther,
	}

	/// <summary>
	/// Records whether the tweet selection was entered from eConfirm or eReward, so that closing it
	/// in eTweet returns to the matching dialog.
	/// </summary>
	private eState m_OldState = eState.eMain;
	private eState m_State = eState.eMain;
	/// <summary>
	/// Used only by eCompleteDetail. It records what to do once the detail window has finished
	/// closing: eDetail reopens the character window, and eMain returns to the list.
	/// </summary>
	private eState m_NextState = eState.eMain;
	/// <summary>
	/// Cleared to eNone on every read by GetAnswer and on each setup, so a jump is reported at most
	/// once.
	/// </summary>
	private eAnswer m_Answer = eAnswer.eNone;
	
	/// <summary>
	/// Fixed pool of button cells. UpdateCell maps each cell to a data index and hides cells past
	/// the end of the list.
	/// </summary>
	public QuestTopCellController[] m_ButtonArray = null;

	// しばらくこの画面からの遷移専用
	public CastleCharaWindowController m_CharaWindow = null;
	public QuestTopDetailWindow m_DetailWindow = null;

	public CastleBadgeController m_BadgeYellow = null;
	public CastleBadgeController m_BadgePink = null;

	//----------
	public TwitterAccess m_TwitterAccess = null;
	
	public GameObject m_TouchBlocker = null;
	//----------

	private CastleListManager.eState m_MainState			= CastleListManager.eState.eMax;

	private CastleListManager.eTabState m_TabState			= CastleListManager.eTabState.eMax;
	/// <summary>
	/// Badge counts cover every mission that is waiting for clear or reward, plus every displayable
	/// started mission, on both tabs. They are counted whatever tab is selected.
	/// </summary>
	private int m_NormalMissionNum							= 0;
	private int m_SpecialMissionNum							= 0;
	/// <summary>
	/// Mission IDs in display order for the current tab. Cell data indexes point into this list.
	/// </summary>
	private List<MissionParam.eID> m_MissionIDList				= new List<MissionParam.eID>();
	/// <summary>
	/// Keyed by mission ID as int. It holds entries only for started missions on the current tab,
	/// so readers use TryGetValue or only index it for a started mission.
	/// </summary>
	private Dictionary<int, QuestTopDispData> m_MissionDataDictionary	= new Dictionary<int, QuestTopDispData>();
	/// <summary>
	/// Set by OnClickButton. Every server request, callback and dialog below acts on this ID.
	/// </summary>
	private MissionParam.eID m_SelectedMissionID			= MissionParam.eID.eInvalid;

	/// <summary>
	/// Delay after TwitterAccess.Init. While m_waitCnt is positive, AfterUpdateMain only counts
	/// down and skips the state machine.
	/// </summary>
	private readonly float WAIT_TWITTER_INIT = 0.25f;
	private float m_waitCnt = 0f;

	/// <summary>
	/// Set by the reward callback when the response names a building, background or effect.
	/// eInitNewBuidingScroll reads it to decide whether to play the new-item scroll.
	/// </summary>
	private bool m_bOpenBuilding = false;

	public eState state { get{ return m_State; } }

	//------------------------------------------------------------
	protected override void AfterSetup( CastleListManager.eState state )
	{
		// Called by the base class once the list is set up. It caches the shared character window
		// and remembers the main menu state, which is checked again after the icon load finishes.
		m_CharaWindow = CastleCharaWindowController.Instance;
		m_MainState = state;

		//現在の状態を引き継ぎ
		if ( m_TabState == CastleListManager.eTabState.eMax )
		{
			// eMax means no tab has been chosen since the last AfterDelete, so the yellow tab is
			// the default. Otherwise the previous tab is kept.
			m_TabState = CastleListManager.eTabState.eYellow;
		}

		// Must run before getEventCharaIdArray, which reads the freshly built m_MissionIDList.
		CreateMissionList( m_TabState );

		// イベントキャラの表示は後から
		List<int> eventCharaIdArray = getEventCharaIdArray();
		// With no event characters there is nothing to load, so the list is shown in this frame.
		// The else branch defers the same work to eWaitLoadEventCharaIconMenu.
		if (eventCharaIdArray.Count == 0)
		{
			if (state != CastleListManager.eState.eQuestTop)
			{
				gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive( true );
				
				UpdateBadge();

				// Rebuilds the recycled scroll for the current mission count before UpdateCell
				// fills the buttons.
				SetupRoop( m_MissionIDList.Count, CELLNUM, CELLHEIGHT, CELLMAXPERLINE, CELLCHANGEOFFSET, CLIPRANGE, ScrollType.eVertical );
				
				UpdateCell();
				
				// The scroll arrow appears only when there are more than 5 missions. For example,
				// 6 missions show it and 5 hide it.
				if ( 5 < m_MissionIDList.Count )
				{
					m_ArrowController.Disp();
				}
				else
				{
					m_ArrowController.Hide();
				}
	
				if ( LoadAnimManager.Instance.IsEndFadeIn() )
				{
					LoadAnimManager.Instance.FadeOut();
				}
				
				m_Answer = eAnswer.eNone;
				
				m_TouchBlocker.SetActive( false );
                        
				m_DraggablePanel.panel.Refresh();
			}
		}
		else
		{
			// The object stays hidden while the icons load. If this screen is not the active menu,
			// no load starts.
			gameObject.SetActive(false);
			if (state != CastleListManager.eState.eQuestTop)
			{
				return;
			}
			reloadEventCharaIcon(eventCharaIdArray);
			// The reload has raised the touch blocker and the loading indicator. They come down in
			// loadEndEventCharaIconCommon when this wait state ends.
			m_State = eState.eWaitLoadEventCharaIconMenu;
		}
	}
	
	//------------------------------------------------------------
	private void CreateMissionList( CastleListManager.eTabState tabState )
	{
		//情報クリア
		m_SpecialMissionNum = 0;
		// Builds the list in three passes over the ascending IDs: missions waiting for clear or
		// reward first, then displayable started missions, then finished ones (blue tab only). For
		// example, with IDs 3,1,2, where 2 awaits reward, 1 is a started normal mission and 3 has
		// ended, the yellow tab gets [2,1] and the normal count is 2.
		m_NormalMissionNum = 0;
		m_MissionIDList.Clear();
		m_MissionDataDictionary.Clear();
		
		// Refreshes the mission manager's own data before the success dictionary is read below.
		UserDataManager.Instance.GetMissionManager().CreateMissionList();

		Dictionary<int, MissionParam.Element>.KeyCollection keys = MissionParam.GetKeys();
		List<int> idList = new List<int>();
		foreach ( int i in keys )
		{
			idList.Add( i );
		}
		// Parameter keys are sorted so that each pass lists missions in ascending ID order.
		idList.Sort();

		Dictionary<int, int> missionSuccessDictionary = UserDataManager.Instance.GetMissionManager().GetMissionSuccessDictionary();

		// ミッションクリア（未報酬）
		foreach ( int i in idList )
		{
			// First pass covers missions in eWaitComplete or eConplete, which are waiting for a
			// clear or a reward request. They get no QuestTopDispData, so their cells receive null
			// data.
			if ( missionSuccessDictionary[i] == ( int )MissionManager.eSuccessState.eWaitComplete || missionSuccessDictionary[i] == ( int )MissionManager.eSuccessState.eConplete )
			{
				MissionParam.Element cMissionParam = MissionParam.Get( ( MissionParam.eID )i );
				if ( cMissionParam == null )
				{
					continue;
				}
				// A positive limit-period ID puts a mission on the pink tab and in the special
				// count. All others go to the yellow tab and the normal count.
				if ( cMissionParam.m_LimitPeriodID > 0 )
				{
					//特別なミッション
					if ( tabState == CastleListManager.eTabState.ePink )
					{
						m_MissionIDList.Add( ( MissionParam.eID )i );
					}
					m_SpecialMissionNum++;
				}
				else
				{
					//通常のミッション
					if ( tabState == CastleListManager.eTabState.eYellow )
					{
						m_MissionIDList.Add( ( MissionParam.eID )i );
					}
					m_NormalMissionNum++;
				}
			}
		}

		// 未消化ミッション
		foreach ( int i in idList )
		{
			// Second pass covers started missions. Missions whose display flag is off are skipped
			// entirely, so they are neither listed nor counted.
			if ( missionSuccessDictionary[i] == ( int )MissionManager.eSuccessState.eStarted )
			{
				MissionParam.Element cMissionParam = MissionParam.Get( ( MissionParam.eID )i );
				if ( cMissionParam == null )
				{
					continue;
				}
				if ( cMissionParam.m_bDispFlg == false )
				{
					continue;
				}
				if ( cMissionParam.m_LimitPeriodID > 0 )
				{
					//特別なミッション
					if ( tabState == CastleListManager.eTabState.ePink )
					{
						m_MissionIDList.Add( ( MissionParam.eID )i );
						// Only started missions get display data. OnClickButton and the detail
						// jump index the dictionary directly for this state.
						m_MissionDataDictionary.Add( i, new QuestTopDispData( ( MissionParam.eID )i ) );
					}
					m_SpecialMissionNum++;
				}
				else
				{
					//通常のミッション
					if ( tabState == CastleListManager.eTabState.eYellow )
					{
						m_MissionIDList.Add( ( MissionParam.eID )i );
						m_MissionDataDictionary.Add( i, new QuestTopDispData( ( MissionParam.eID )i ) );
					}
					m_NormalMissionNum++;
				}
			}
		}

		// 達成済みのミッション
		foreach ( int i in idList )
		{
			// Third pass lists ended missions and those waiting for a social post, but only on the
			// blue tab. They add nothing to either badge.
			if(missionSuccessDictionary[i] == (int)MissionManager.eSuccessState.eEnd ||
			   missionSuccessDictionary[i] == (int)MissionManager.eSuccessState.eWaitTwitter ||
			   missionSuccessDictionary[i] == (int)MissionManager.eSuccessState.eWaitFaceBook) {
				if(tabState == CastleListManager.eTabState.eBlue) {
					m_MissionIDList.Add( ( MissionParam.eID )i );
				}
			}
		}
	}
	
	//------------------------------------------------------------
	private void UpdateBadge()
	{
		// The pink badge shows the special count and the yellow badge shows the normal count. Both
		// come from the last CreateMissionList.
		m_BadgePink.SetNum( m_SpecialMissionNum, true );
		m_BadgeYellow.SetNum( m_NormalMissionNum, true );
	}

	//------------------------------------------------------------
	protected override void AfterUpdateMain()
	{
		// 強制的に黒幕を上げる処理
		if ( 0f < m_waitCnt )
		{
			// The countdown runs on frame time. With 0.25 seconds, it ends after about 15 frames
			// at 60 frames per second.
			m_waitCnt -= Time.deltaTime;
			if ( m_waitCnt <= 0f )
			{
				m_waitCnt = 0f;

				// If the state is still eWaitTweet when the delay ends, the login is forced
				// through a failure event and a fresh LogIn.
				if ( m_State == eState.eWaitTweet )
				{
					m_TwitterAccess.SetLoginFailedEvent();

					//ログイン失敗後も黒幕が残っていたら強制的に黒幕を上げる
					m_TwitterAccess.LogIn();
				}
			}

			// While the countdown runs, no state is updated. The frame after it reaches zero
			// resumes the switch below.
			return;
		}

		switch ( m_State )
		{
			case eState.eMain:
			{
			}
			break;


			case eState.eDetail:
			{
				// While the character window is animating open or closed it must be ticked here.
				// Its answer is only read once the animation has settled.
				if ( m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpening ||
					 m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClosing )
				{
					m_CharaWindow.UpdateMain();
				}
				else 
				{
					CastleCharaWindowController.eAnswer answerState = m_CharaWindow.GetAnswer();
		
					if (answerState == CastleCharaWindowController.eAnswer.eConfirm)
					{
						m_CharaWindow.Hide();
					}
		
					// On close, the loaded event character is released. A mission that is still
					// started goes back to its detail window, and any other mission returns to the
					// list.
					if (m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose)
					{
						clsCastleManage cClsCastleManage = (clsCastleManage)clsGameMaster.McManage[1];
						cClsCastleManage.GetEventChara().ReleaseChara();

						MissionManager.eSuccessState successState = UserDataManager.Instance.GetMissionManager().GetSuccessState( m_SelectedMissionID );
						
						if ( successState == MissionManager.eSuccessState.eStarted )
						{
							//詳細
							m_DetailWindow.Open();
	
							m_State = eState.eCompleteDetail;
						}
						else
						{
							CommonBlackBoardController.Instance.Hide();
							
							m_State = eState.eMain;
							
							m_TouchBlocker.SetActive( false );
						}
					}
				}
			}
			break;
			

			case eState.eCompleteDetail:
			{
				// Reads the detail window's answer each frame. The state change takes effect
				// below, only after the window reports fully closed.
				QuestTopDetailWindow.eAnswer answerState = m_DetailWindow.GetAnswer();
		
				switch ( answerState )
				{
					case QuestTopDetailWindow.eAnswer.eConfirm:
					{
						m_DetailWindow.Close();

						CommonBlackBoardController.Instance.Hide();
						
						m_NextState = eState.eMain;
					}
					break;
					
					
					// The reward answer closes the detail window and then reopens the character
					// window through m_NextState. Its character data is loaded first if the
					// mission uses an event character.
					case QuestTopDetailWindow.eAnswer.eReward:
					{
						m_DetailWindow.Close();

						m_NextState = eState.eDetail;
					}
					break;
					
					
					case QuestTopDetailWindow.eAnswer.eJump:
					{
						m_DetailWindow.Close();

						// The selected mission is a started one, so its display data exists in the
						// dictionary.
						MissionParam.Element missionParam = MissionParam.Get(m_MissionDataDictionary[(int)m_SelectedMissionID].m_MissionID);
						if ( missionParam != null )
						{
							//オープニング
							if(missionParam.m_ConditionID == 701 && IsStartSearchTutorial())
							{
								// When the search tutorial starts, this leaves the answer switch
								// at once. No jump is set, and the character window, the state and
								// the touch blocker are left as they are.
								break;
							}
							
							//戦
							else if ( missionParam.m_ConditionID == 601 || missionParam.m_ConditionID == 602 )
							{
								// Condition IDs 601 and 602 jump to the battle table with the
								// mission ID. For 602 the condition index is the all-conditions
								// value, and for 601 it is the row picked in the detail window.
								m_Answer = eAnswer.eJumpBattleTable;
									
								BattleTableManager.SetMissionID( m_SelectedMissionID );

								if ( missionParam.m_ConditionID == 602 )
								{
									BattleTableManager.SetConditionIndex( BattleTableManager.ConditionIndex_All );
								}
								else
								{
									BattleTableManager.SetConditionIndex( m_DetailWindow.GetSelectedIndex() );
								}
								
								CommonBlackBoardController.Instance.Hide();
							}
							//その他
							else if(missionParam.m_ConditionID == 801 )
							{
								//なんらかのセットする
								OtherTopListController.SetJumpMissinList();
								CommonBlackBoardController.Instance.Hide();
								m_Answer = eAnswer.eJumpOther;
							}
							//探
							else if(missionParam.m_ConditionID == 701 )
							{
								// The picked row indexes the mission's clear-search list to choose
								// which search entry the search table opens on.
								SearchParam.eID searchID = missionParam.m_ClearSearchIDList[m_DetailWindow.GetSelectedIndex()];
								m_Answer = eAnswer.eJumpSearchTable;
								SearchTableManager.SetSearchID(searchID);
								CommonBlackBoardController.Instance.Hide();
							}
							//役所
							else if ( missionParam.m_ConditionID == 503 ||
									  missionParam.m_ConditionID == 553 ||
									  missionParam.m_ConditionID == 505 ||
									  missionParam.m_ConditionID == 555 )
							{
								// This branch sets only the answer. Unlike its siblings it does
								// not hide the black board.
								m_Answer = eAnswer.eJumpGPS;
							}
							//友達検索一覧
							else if ( missionParam.m_ConditionID == 301 )
							{
								m_Answer = eAnswer.eJumpFriendSearch;
								CommonBlackBoardController.Instance.Hide();
							}
							//友達一覧
							else if ( missionParam.m_ConditionID == 302 || missionParam.m_ConditionID == 352 )
							{
								m_Answer = eAnswer.eJumpFriendList;
								CommonBlackBoardController.Instance.Hide();
							}
							//店
							else
							{
								// Any other condition ID is treated as a shop jump, carrying the
								// mission ID and the picked condition row.
								m_Answer = eAnswer.eJumpShop;
							
								ShopBuildingListControler.SetMissionID( m_SelectedMissionID );
								ShopBuildingListControler.SetConditionIndex( m_DetailWindow.GetSelectedIndex() );
								
								CommonBlackBoardController.Instance.Hide();
							}
						}

						m_CharaWindow.Hide();
		
						m_State = eState.eMain;
		
						m_TouchBlocker.SetActive( false );
					}
					break;
				}

				// Runs every frame of this state, including the frame an answer was given. It acts
				// only once the close animation has finished.
				if ( m_DetailWindow.GetWindowState() == QuestTopDetailWindow.eWindowState.eClose )
				{
					if ( m_NextState == eState.eDetail )
					{
						MissionParam.Element missionParam = MissionParam.Get(m_SelectedMissionID);
						if (missionParam != null)
						{
							if (missionParam.IsEventChara())
							{
								clsCastleManage cClsCastleManage = (clsCastleManage)clsGameMaster.McManage[1];
								cClsCastleManage.GetEventChara().LoadChara(CharaMessageParam.eEmission.eNormal, missionParam.GetEventChara());
								LoadingIndicater.Instance.Activate(true);
								m_State = eState.eWaitLoadEventChara;
							}
							else
							{
								m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiFrontGame);
								m_State = eState.eDetail;
							}
						}
					}
					else if ( m_NextState == eState.eMain )
					{
						m_TouchBlocker.SetActive( false );
						
						m_State = eState.eMain;
					}
				}
			}
			break;


			case eState.eConfirm:
			{
				// Confirm dialog for clear, reward or tweet. A closed window returns to the list,
				// and a window still animating is ticked.
				if ( m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose )
				{
					m_State = eState.eMain;
					
					m_TouchBlocker.SetActive( false );
				}
				else if ( m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen )
				{
					//ConfirmWindow
					if ( ConfirmWindow.Instance.GetWindowState() != ConfirmWindow.eWindowState.eClose )
					{
						// While a ConfirmWindow is open (for example a retry prompt), the
						// character window's answer is not read.
						return;
					}
					
					CastleCharaWindowController.eAnswer answerState = m_CharaWindow.GetAnswer();
		
					// Cancelling releases the event character. The state stays eConfirm until the
					// window reports closed, and the first branch then returns to eMain.
					if ( answerState == CastleCharaWindowController.eAnswer.eCancelReward || answerState == CastleCharaWindowController.eAnswer.eCancelTweet )
					{
						CommonBlackBoardController.Instance.Hide();
						
						m_CharaWindow.Hide();
						releaseEventChara();
					}
					else if ( answerState == CastleCharaWindowController.eAnswer.eGetReward )
					{
						// The mission's success state picks the request: eWaitComplete sends clear
						// first, and eConplete goes straight to the reward request.
						m_CharaWindow.HideImmidiate();
					
						if( UserDataManager.Instance.GetMissionManager().GetSuccessState(m_SelectedMissionID) == MissionManager.eSuccessState.eWaitComplete )
						{
							KickMissionClear();
							
							m_State = eState.eWaitMissionClear;
						}
						else if ( UserDataManager.Instance.GetMissionManager().GetSuccessState(m_SelectedMissionID) == MissionManager.eSuccessState.eConplete )
						{
							KickMissionGetReward();

							m_State = eState.eWaitMissionGetReward;
						}

						LoadingIndicater.Instance.Activate(true);
					}
					else if ( answerState == CastleCharaWindowController.eAnswer.eTweet )
					{
						m_CharaWindow.SetDispState( CastleCharaWindowController.eDispState.eMissionTweetSelect, false );
						
						// Remembered so that closing the tweet selection comes back to this
						// confirm dialog.
						m_OldState = eState.eConfirm;
						
						m_State = eState.eTweet;
					}
				}
				else
				{
					m_CharaWindow.UpdateMain();
				}
			}
			break;


			// The clear callback moves the state on, so nothing happens here per frame.
			case eState.eWaitMissionClear:
			{
				

			}
			break;
			

			case eState.eErrorMissionClear:
			{
				// Yes closes the retry dialog and shows the loading indicator. No reopens the
				// character confirm dialog. The retry itself is sent by the closed-window check
				// below, once the dialog reports closed while this state is still active.
				ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();

				if ( answer == ConfirmWindow.eAnswer.eYes )
				{
					ConfirmWindow.Instance.Close();

					LoadingIndicater.Instance.Activate(true);
				}
				else if ( answer == ConfirmWindow.eAnswer.eNo )
				{
					ConfirmWindow.Instance.Close();

					m_CharaWindow.DispImmidiate();
					
					m_State = eState.eConfirm;
				}
				
				// Closed-window check that resends the clear request and returns to the wait
				// state.
				if( ConfirmWindow.Instance.GetWindowState() == ConfirmWindow.eWindowState.eClose )
				{
					KickMissionClear();

					m_State = eState.eWaitMissionClear;
				}
			}
			break;
			
			
			case eState.eWaitMissionGetReward:
			{
				

			}
			break;
			

			case eState.eErrorMissionGetReward:
			{
				ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();

				if ( answer == ConfirmWindow.eAnswer.eYes )
				{
					ConfirmWindow.Instance.Close();

					LoadingIndicater.Instance.Activate(true);
				}
				else if ( answer == ConfirmWindow.eAnswer.eNo )
				{
					ConfirmWindow.Instance.Close();

					m_CharaWindow.DispImmidiate();
					
					m_State = eState.eConfirm;
				}
				
				if( ConfirmWindow.Instance.GetWindowState() == ConfirmWindow.eWindowState.eClose )
				{
					KickMissionGetReward();

					m_State = eState.eWaitMissionGetReward;
				}
			}
			break;
			
			
			case eState.eErrorGotReward:
			{
				// Shown after the server reported the reward as already collected. Pressing the
				// button moves on to the post-reward tweet confirm, skipping the card and gauge
				// animations.
				if ( ErrorWindow.Instance.IsPushButton() == true )
				{
					ErrorWindow.Instance.Close();

					m_CharaWindow.DispImmidiate();
					
					MissionParam.Element missionParam = MissionParam.Get(m_SelectedMissionID);
					m_CharaWindow.SetDispState( CastleCharaWindowController.eDispState.eMissionTweetConfirm, missionParam );
					
					m_State = eState.eReward;
				}
			}
			break;
			
			
			case eState.eWaitGageMove:
			{
				// The character window is ticked here so its reward gauge can finish animating
				// before the tweet confirm appears.
				m_CharaWindow.UpdateMain();
			
				if ( m_CharaWindow.IsPlayRewardGageAnimation() == false )
				{
					MissionParam.Element missionParam = MissionParam.Get(m_SelectedMissionID);
					m_CharaWindow.SetDispState( CastleCharaWindowController.eDispState.eMissionTweetConfirm, missionParam );

					m_State = eState.eReward;
				}
			}
			break;
			
			
			case eState.eWaitCardGetDirection:
			{
				// The card-get animation is driven manually. CastleMainManager was switched off
				// when it started and is switched back on only once it stops playing.
				ShopGachaAnimManager.Instance.UpdateMain();
				
				if ( ShopGachaAnimManager.Instance.IsPlaying() == true )
				{
					return;
				}

				// After the cards, the same gauge animation runs as in the no-card reward path.
				CastleMainManager.Instance.gameObject.SetActive(true);
				
				m_CharaWindow.DispImmidiate();
				
				MissionParam.Element missionParam = MissionParam.Get(m_SelectedMissionID);
				m_CharaWindow.SetDispState( CastleCharaWindowController.eDispState.eMissionDispAnim, missionParam );
				m_CharaWindow.BeginRewardGageAnimation();
				
				m_State = eState.eWaitGageMove;
			}
			break;
			
			case eState.eReward:
			{
				// Cancelling after a reward goes to the new-item scroll step rather than straight
				// to the list, so newly unlocked items are still announced.
				CastleCharaWindowController.eAnswer answerState = m_CharaWindow.GetAnswer();
		
				if ( answerState == CastleCharaWindowController.eAnswer.eCancelTweet )
				{
					m_CharaWindow.Hide();
					releaseEventChara();
					CommonBlackBoardController.Instance.Hide();
					
					// The scroll step waits until this window and the black board are fully
					// hidden.
					m_State = eState.eInitNewBuidingScroll;
				}
				else if ( answerState == CastleCharaWindowController.eAnswer.eTweet )
				{
					m_CharaWindow.SetDispState( CastleCharaWindowController.eDispState.eMissionTweetSelect, false );
					
					m_OldState = eState.eReward;
					
					m_State = eState.eTweet;
				}
			}
			break;
			

			case eState.eTweet:
			{
				CastleCharaWindowController.eAnswer answerState = m_CharaWindow.GetAnswer();
		
				// Closing the tweet selection uses m_OldState to restore either the list's tweet
				// confirm or the post-reward tweet confirm.
				if ( answerState == CastleCharaWindowController.eAnswer.eClose )
				{
					if ( m_OldState == eState.eConfirm )
					{
						MissionParam.Element missionParam = MissionParam.Get(m_SelectedMissionID);
						m_CharaWindow.SetDispState( CastleCharaWindowController.eDispState.eMissionListTweetConfirm, missionParam );
						
						m_State = eState.eConfirm;
					}
					else if ( m_OldState == eState.eReward )
					{
						MissionParam.Element missionParam = MissionParam.Get(m_SelectedMissionID);
						m_CharaWindow.SetDispState( CastleCharaWindowController.eDispState.eMissionTweetConfirm, missionParam );
						
						m_State = eState.eReward;
					}
				}
				else if ( answerState == CastleCharaWindowController.eAnswer.eTweetTwitter )
				{
					// The post text comes from the character window. The Init call starts the
					// m_waitCnt delay, which runs before the state is polled.
					m_TwitterAccess.SetPostText( m_CharaWindow.GetTweetText() );
					m_TwitterAccess.Init();

					m_waitCnt = WAIT_TWITTER_INIT;


					m_State = eState.eWaitTweet;

					m_CharaWindow.HideImmidiate();
				}
				else if ( answerState == CastleCharaWindowController.eAnswer.eTweetFaceBook )
				{
					m_State = eState.eWaitFaceBook;
					
					m_CharaWindow.HideImmidiate();
				}
			}
			break;
			

			case eState.eWaitTweet:
			{
				//ツイートが成功したら呟いたよSMFと報告をポストする
				if ( m_TwitterAccess.GetState() == TwitterAccess.eState.eSuccess )
				{
					m_TwitterAccess.End();


					// A successful tweet records both the Twitter and the Facebook use for the
					// mission, then sends the post request under the loading indicator.
					UserDataManager.Instance.GetMissionManager().UseTwitter( m_SelectedMissionID );
					UserDataManager.Instance.GetMissionManager().UseFaceBook( m_SelectedMissionID );
					
					KickMissionPost();

					LoadingIndicater.Instance.Activate(true);

					m_State = eState.eWaitMissionPost;
				}
				else if ( m_TwitterAccess.GetState() == TwitterAccess.eState.eError )
				{
					//エラー時はそのままロード最前面に戻す
					m_TwitterAccess.End();
					
					// On a Twitter error the selection dialog is shown again, so the user can
					// retry or close.
					m_State = eState.eTweet;
					m_CharaWindow.DispImmidiate();
				}
			}
			break;
			

			case eState.eWaitFaceBook:
			{
			
			
			}
			break;


			case eState.eDispRewardGachaP:
			{
				// The gacha-point message was opened by the post callback. The scroll step starts
				// once the user has dismissed it and the window has closed.
				if ( ErrorWindow.Instance.IsPushButton() == true )
				{
					ErrorWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				}
				
				if ( ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose )
				{
					m_State = eState.eInitNewBuidingScroll;
				}
			}
			break;
			
			
			case eState.eInitNewBuidingScroll:
			{
				// Ticked so the character window can finish closing. The checks below return until
				// both it and the black board are hidden.
				m_CharaWindow.UpdateMain();
			
				//ウインドウが完全に閉じてから、スクロールを開始する
				if( m_CharaWindow.GetWindowState() != CastleCharaWindowController.eWindowState.eClose ||
					CommonBlackBoardController.Instance.GetState() != CommonBlackBoardController.eState.eHide)
				{
					return;
				}

				// A reward that unlocked something plays the new-item scroll over the black board.
				// Otherwise the list is rebuilt at once.
				if (m_bOpenBuilding)
				{
					ScrollDirectionController.Instance.SetForwardText(string.Empty, -355f);
					ScrollDirectionController.Instance.SetMiddleText("新しいアイテムが\n追加されました", -190f);
					ScrollDirectionController.Instance.SetEndText(string.Empty, -15f);
					ScrollDirectionController.Instance.SetTextState(ScrollDirectionController.eTextState.eItemAdd);
					ScrollDirectionController.Instance.SetPos(new Vector3(0f, 195f, 0f));
					ScrollDirectionController.Instance.Begin(true, 200.0f);
					CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);

					m_State = eState.eWaitNewBuildingScrollOpen;
				}
				else
				{
					m_TouchBlocker.SetActive(false);
					// AfterSetup rebuilds the list with the new mission states. If it started an
					// icon load it sets eWaitLoadEventCharaIconMenu, and that state is kept
					// instead of being overwritten with eMain.
					AfterSetup(CastleListManager.eState.eQuestTop);
					if (TutorialMainManager.Instance != null)
					{
						TutorialMainManager.Instance.gotoNextState();
					}
					if(m_State != eState.eWaitLoadEventCharaIconMenu)
					{
						m_State = eState.eMain;
					}
				}
			}
			break;
			
			
			case eState.eWaitNewBuildingScrollOpen:
			{
				ScrollDirectionController.eAnswer answer = ScrollDirectionController.Instance.GetAnswer();
				
				// When the scroll pauses on its middle section, the building level-up window opens
				// over it.
				if ( answer == ScrollDirectionController.eAnswer.ePauseOn )
				{
					m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eLevelUpBuilding, false);
					m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiFrontGame);
					
					m_State = eState.eDispNewBuilding;
				}
			}
			break;
			
			
			case eState.eDispNewBuilding:
			{
				m_CharaWindow.UpdateMain();

				ScrollDirectionController.eAnswer answer = ScrollDirectionController.Instance.GetAnswer();
				CastleCharaWindowController.eAnswer charaAnswer = m_CharaWindow.GetAnswer();
				
				if ( m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen )
				{
					
					// Either resuming the scroll or closing the window ends the display. Both are
					// hidden and the scroll is unpaused so it can run to its end.
					if ( answer == ScrollDirectionController.eAnswer.ePauseOff || charaAnswer == CastleCharaWindowController.eAnswer.eClose )
					{
						m_CharaWindow.Hide();
						CommonBlackBoardController.Instance.Hide();
						
						ScrollDirectionController.Instance.PauseOff();
						
						m_State = eState.eWaitNewBuildingScrollClose;
					}
				}
			}
			break;
			
			
			case eState.eWaitNewBuildingScrollClose:
			{
				m_CharaWindow.UpdateMain();
				
				//ウインドウが閉じ、スクロールが終わったら戻る
				if( !ScrollDirectionController.Instance.IsPlay() &&
					m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eClose)
				{
					// Same rebuild as the no-unlock path, and the icon-load wait state is kept if
					// AfterSetup set it.
					m_TouchBlocker.SetActive(false);
					AfterSetup(CastleListManager.eState.eQuestTop);
					if(m_State != eState.eWaitLoadEventCharaIconMenu)
					{
						m_State = eState.eMain;
					}
				}
			}
			break;
			
			
			case eState.eCommonError:
			{
				//エラーウインドウ閉じるまでお待ち
				if ( ErrorWindow.Instance.IsPushButton() == true )
				{
					// Closes the error window and the black board together, then returns to the
					// list only after both have finished hiding.
					ErrorWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				}
				
				if ( ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose &&
					 CommonBlackBoardController.Instance.GetState() == CommonBlackBoardController.eState.eHide)
				{
					m_TouchBlocker.SetActive(false);
					m_State = eState.eMain;
				}
			}
			break;
			
			case eState.eWaitLoadEventChara:
			{
				// Waits for the event character load started from the detail path, then builds its
				// atlas before the character window is shown.
				clsCastleManage cClsCastleManage = (clsCastleManage)clsGameMaster.McManage[1];
				if (cClsCastleManage.GetEventChara().IsEndChara())
				{
					cClsCastleManage.GetEventChara().CreateAtlas();
					LoadingIndicater.Instance.Deactivate();
					m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiFrontGame);
					
					m_State = eState.eDetail;
				}
			}
			break;
			
			case eState.eWaitLoadConfirmEventChara:
			{
				clsCastleManage cClsCastleManage = (clsCastleManage)clsGameMaster.McManage[1];
				if (cClsCastleManage.GetEventChara().IsEndChara())
				{
					cClsCastleManage.GetEventChara().CreateAtlas();
					LoadingIndicater.Instance.Deactivate();
					// Same wait for the clear or reward confirm. The helper itself sets eConfirm.
					playMissionClearConfirm();
				}
			}
			break;
			
			case eState.eWaitLoadTweetConfirmEventChara:
			{
				clsCastleManage cClsCastleManage = (clsCastleManage)clsGameMaster.McManage[1];
				if (cClsCastleManage.GetEventChara().IsEndChara())
				{
					cClsCastleManage.GetEventChara().CreateAtlas();
					LoadingIndicater.Instance.Deactivate();
					playMissionTweetConfirm();
				}
			}
			break;
			
			case eState.eWaitLoadEventCharaIconMenu:
			{
				// Finishes the deferred AfterSetup work once the icons have loaded. The main menu
				// state remembered in AfterSetup decides whether the screen is shown at all.
				if(isEndLoadEventCharaIcon())
				{
					if (m_MainState != CastleListManager.eState.eQuestTop)
					{
						gameObject.SetActive(false);
					}
					else
					{
						gameObject.SetActive( true );
						
						loadEndEventCharaIconCommon();

						SetupRoop( m_MissionIDList.Count, CELLNUM, CELLHEIGHT, CELLMAXPERLINE, CELLCHANGEOFFSET, CLIPRANGE, ScrollType.eVertical );

						UpdateCell();

						if ( 5 < m_MissionIDList.Count )
						{
							m_ArrowController.Disp();
						}
						else
						{
							m_ArrowController.Hide();
						}

						if ( LoadAnimManager.Instance.IsEndFadeIn() )
						{
							LoadAnimManager.Instance.FadeOut();
						}

						m_Answer = eAnswer.eNone;

						m_DraggablePanel.panel.Refresh();
					}
				}
			}
			break;
			
			case eState.eWaitLoadEventCharaIcon:
			{
				//タブ切り替えではシーン遷移しない
				if(isEndLoadEventCharaIcon())
				{
					loadEndEventCharaIconCommon();
				}
			}
			break;
		}
	}
	
	
	/// <summary>
	/// Sends the clear request for the selected mission without automatic retry.
	/// CallbackMissionClear handles every result and sets the next state.
	/// </summary>
	private void KickMissionClear()
	{
		//クリア
		GameServer.Mission.ClearParam param = new GameServer.Mission.ClearParam();
		param.missionId	= (int)m_SelectedMissionID;
		GameServer.Mission.Clear(CallbackMissionClear, param, GameServer.eRetry.None);
	 }
	
	
	/// <summary>
	/// A communication error opens a retry dialog in eErrorMissionClear. A result that says the
	/// mission is already cleared is treated as success and goes on to the reward. Other failures
	/// open a retry dialog with the server's message.
	/// </summary>
	private void CallbackMissionClear( RDHBase rd )
	{
		RDHMissionClear cMissionClearRD = (RDHMissionClear)rd;

		if ( cMissionClearRD.IsErrorHappened() == true )
		{
			//ここでエラー
			LoadingIndicater.Instance.Deactivate();
			
			string detailStr = "通信エラーが発生しました。\nリトライしますか？";
			ConfirmWindow.Instance.SetText( detailStr );
			ConfirmWindow.Instance.SetSubTitle("エラー");
			ConfirmWindow.Instance.Open();
			
			m_State = eState.eErrorMissionClear;
			
			return ;
		}

		if ( cMissionClearRD.GetResult() != GameServer.eResult.SUCCESS )
		{
			// The mission is marked complete locally so the request sequence proceeds to the
			// reward as if the clear had succeeded.
			if ( cMissionClearRD.GetResult() == GameServer.eResult.MISSION_ALREADY_CLEARED )
			{
				//報酬やもう一回確認してくる
				UserDataManager.Instance.GetMissionManager().Compleate( m_SelectedMissionID );
				KickMissionGetReward();
				
				m_State = eState.eWaitMissionGetReward;
			}
			else
			{
				//ここでエラー
				LoadingIndicater.Instance.Deactivate();
				
				string detailStr = cMissionClearRD.GetResult().ToMessageString() + "\nリトライしますか？";
				ConfirmWindow.Instance.SetText( detailStr );
				ConfirmWindow.Instance.SetSubTitle("エラー");
				ConfirmWindow.Instance.Open();
				
				m_State = eState.eErrorMissionClear;
			}

			return ;
		}

		//プレイヤー情報更新
		UserDataManager.Instance.GetPlayerDataManager().level = cMissionClearRD.lv;
		UserDataManager.Instance.GetPlayerDataManager().exp = cMissionClearRD.exp;
		UserDataManager.Instance.GetPlayerDataManager().ryo += cMissionClearRD.lvupRyo;

		UserDataManager.Instance.GetMissionManager().Compleate( m_SelectedMissionID );
		
		//次は
		KickMissionGetReward();
		
		m_State = eState.eWaitMissionGetReward;
	}
	
	
	/// <summary>
	/// Sends the reward request for the selected mission without automatic retry.
	/// CallbackMissionGetReward reads the result.
	/// </summary>
	private void KickMissionGetReward()
	{
		//報酬
		GameServer.Mission.GetrewardParam param = new GameServer.Mission.GetrewardParam();
		param.missionId	= (int)m_SelectedMissionID;
		GameServer.Mission.Getreward(CallbackMissionGetReward, param, GameServer.eRetry.None);
	}
	
	
	/// <summary>
	/// A successful reward updates currencies, mission, building and background data, saves, and
	/// then branches to the card animation or the gauge animation. Failures lead to a retry dialog
	/// or to one of the two correction paths below.
	/// </summary>
	private void CallbackMissionGetReward( RDHBase rd )
	{
		RDHMissionGetreward cMissionGetRewardRD = (RDHMissionGetreward)rd;

		if ( cMissionGetRewardRD.IsErrorHappened() == true )
		{
			//ここでエラー
			LoadingIndicater.Instance.Deactivate();
			
			string detailStr = "通信エラーが発生しました。\nリトライしますか？";
			ConfirmWindow.Instance.SetText( detailStr );
			ConfirmWindow.Instance.SetSubTitle("エラー");
			ConfirmWindow.Instance.Open();
			
			m_State = eState.eErrorMissionGetReward;

			return ;
		}

		if ( cMissionGetRewardRD.GetResult() != GameServer.eResult.SUCCESS )
		{
			// An already-collected reward is corrected locally (mission, building lock and
			// background) and saved, so the mission is not offered again. An error window is shown
			// and eErrorGotReward waits for it.
			if ( cMissionGetRewardRD.GetResult() == GameServer.eResult.MISSION_REWARD_ALREADY_COLLECTED )
			{
				//実装メモ保存しておかないと次回起動時も補正が催促されるので
				LoadingIndicater.Instance.Deactivate();
				
				ErrorWindow.Instance.SetText( "すでに報酬を受け取り済みです。" );
				ErrorWindow.Instance.Open();
				
				UserDataManager.Instance.GetMissionManager().GetReward( m_SelectedMissionID );
				UserDataManager.Instance.GetBuildingLockManager().CorrectMissionClear( m_SelectedMissionID );
				UserDataManager.Instance.GetBGManager().CorrectMissionClear( m_SelectedMissionID );
				
				m_State = eState.eErrorGotReward;
				
				LocalSaveDataManager.Instance.Save( 0 );
				LocalSaveDataManager.Instance.SaveSystem(); // ミッションはシステム
			}
			else if ( cMissionGetRewardRD.GetResult() == GameServer.eResult.MISSION_NOT_CLEARED )
			{
				//クリア送ってない時
				
				KickMissionClear();

				// A not-cleared result means the clear was never registered, so the clear request
				// is sent again. Its callback then chains back to the reward.
				m_State = eState.eWaitMissionClear;
			}
			else
			{
				//ここでエラー
				LoadingIndicater.Instance.Deactivate();
				
				string detailStr = cMissionGetRewardRD.GetResult().ToMessageString() + "\nリトライしますか？";
				ConfirmWindow.Instance.SetText( detailStr );
				ConfirmWindow.Instance.SetSubTitle("エラー");
				ConfirmWindow.Instance.Open();
				
				m_State = eState.eErrorMissionGetReward;
			}

			return ;
		}


		
		// The loading indicator is dropped before the gauge data is set up and the local totals
		// change.
		LoadingIndicater.Instance.Deactivate();



		//演出データだけセットしとく
		m_CharaWindow.SetUpRewardGageAnimation( m_SelectedMissionID );

		
		//プレイヤー情報更新
		UserDataManager.Instance.GetPlayerDataManager().UpdateZeni( UserDataManager.Instance.GetPlayerDataManager().zeni + cMissionGetRewardRD.gainedZeni );
		UserDataManager.Instance.GetPlayerDataManager().UpdateKome( UserDataManager.Instance.GetPlayerDataManager().kome + cMissionGetRewardRD.gainedKome ); //錬鉄所改築用に管理しているが、現状の仕組みに乗せて、情報更新
		// Zeni and kome go through update methods with new totals, while ryo is added directly,
		// the same way the clear callback adds level-up currency.
		UserDataManager.Instance.GetPlayerDataManager().ryo += cMissionGetRewardRD.gainedRyo;
		
		//クリア、報酬済みにしておく
		UserDataManager.Instance.GetMissionManager().GetReward( m_SelectedMissionID );
		
		UserDataManager.Instance.GetBuildingLockManager().OnGetMissionReward( cMissionGetRewardRD );

		UserDataManager.Instance.GetBGManager().OnGetMissionReward(cMissionGetRewardRD);

		// The server uses -1 for none. Any ID of 0 or more means something was unlocked, and the
		// scroll step then announces it.
		if (cMissionGetRewardRD.buildingId > -1 || cMissionGetRewardRD.bgId > -1 || cMissionGetRewardRD.effectId > -1)
		{
			m_bOpenBuilding = true;
		}
		else
		{
			m_bOpenBuilding = false;
		}
		
		LocalSaveDataManager.Instance.Save( 0 );
		LocalSaveDataManager.Instance.SaveSystem(); // ミッションはシステム

		// Cards in the reward play the gacha animation. Each card is flagged as new when the card
		// manager did not hold it before, and it is added to the manager after the check.
		if ( cMissionGetRewardRD.commander != null && 0 < cMissionGetRewardRD.commander.Length )
		{
			//ガチャのカードが入ってたら初期化成功
			ShopGachaAnimManager.Instance.Setup();

			List<CardData> cardDataList = new List<CardData>();
			foreach ( RDHTypes.DeckCard deckCard in cMissionGetRewardRD.commander )
			{
				CardData cardData = new CardData( deckCard );
				ShopGachaAnimManager.Instance.SetCardData( cardData, !UserDataManager.Instance.GetCardManager().IsGotCard( cardData.cardID ) );
				
				UserDataManager.Instance.GetCardManager().Add( cardData );
				cardDataList.Add( cardData );
			}
			
			ShopGachaAnimManager.Instance.ShortPlay();
			
			//更新外しておきます（次のステートでオンに戻す）
			CastleMainManager.Instance.gameObject.SetActive(false);
			
			// CastleMainManager is reactivated in eWaitCardGetDirection once the animation ends.
			m_State = eState.eWaitCardGetDirection;
		}
		else
		{
			//ガチャカードがなかったらすっとばす
			m_CharaWindow.DispImmidiate();
			
			MissionParam.Element missionParam = MissionParam.Get(m_SelectedMissionID);
			m_CharaWindow.SetDispState( CastleCharaWindowController.eDispState.eMissionDispAnim, missionParam );
			m_CharaWindow.BeginRewardGageAnimation();
			
			// With no cards, the reward gauge animation starts straight away and eWaitGageMove
			// waits for it.
			m_State = eState.eWaitGageMove;
		}
	}
	
	
	private void KickMissionPost()
	{
		// Sends the social post report for the selected mission, with dialog retry handled by the
		// server layer.
		GameServer.Mission.Post( CallbackMissionPost, ( int )m_SelectedMissionID, 1, GameServer.eRetry.DialogRetryAll );
	}
	
	
	private void CallbackMissionPost( RDHBase rd )
	{
		RDHMissionPost cMissionPostRD = (RDHMissionPost)rd;

		// Any failure returns to the tweet selection without a message, as the existing comment
		// says.
		if ( cMissionPostRD.IsErrorHappened() == true || cMissionPostRD.GetResult() != GameServer.eResult.SUCCESS )
		{
			//エラー時はそのままロード最前面に戻す
			LoadingIndicater.Instance.Deactivate();
			m_State = eState.eTweet;
			m_CharaWindow.DispImmidiate();

			// 今回は復帰処理なし、メッセージも必要ない
			return ;
		}
		
		LoadingIndicater.Instance.Deactivate();
		
		//ガチャP情報更新
		UserDataManager.Instance.GetPlayerDataManager().friendPoint = cMissionPostRD.friendPoint;


		// The character window is set to closed so that, after the gacha-point message,
		// eInitNewBuidingScroll sees it closed and can continue.
		m_CharaWindow.SetWindowStateClose();
		ErrorWindow.Instance.SetText( string.Format( "{0}ガチャPを手に入れました。", cMissionPostRD.gainedFriendPoint ) );
		ErrorWindow.Instance.Open();

		m_State = eState.eDispRewardGachaP;
	}


	//------------------------------------------------------------
	private void OnClickButton( GameObject go )
	{
		// The tapped object is matched against the pooled buttons. GetDataIndex turns the button
		// position into an index into m_MissionIDList for the current scroll position.
		for ( int buttonIndex = 0; buttonIndex < m_ButtonArray.Length; buttonIndex++ )
		{
			if ( go == m_ButtonArray[ buttonIndex ].gameObject )
			{
				int dataIndex = GetDataIndex( buttonIndex );
				m_SelectedMissionID = m_MissionIDList[ dataIndex ];

				m_CharaWindow.SetMissionID( m_SelectedMissionID, true );

				MissionManager.eSuccessState successState = UserDataManager.Instance.GetMissionManager().GetSuccessState( m_SelectedMissionID );

				// Ended missions do nothing, and the touch blocker and black board are left
				// untouched.
				if ( successState == MissionManager.eSuccessState.eEnd )
				{
					//何もしない
					
					return ;
				}
				else if ( successState == MissionManager.eSuccessState.eStarted )
				{
					//詳細
					MissionParam.Element missionParam = MissionParam.Get(m_SelectedMissionID);
					m_CharaWindow.SetDispState( CastleCharaWindowController.eDispState.eMissionDetail, missionParam );
					// Started missions always have dictionary data, so the detail window is filled
					// directly from it.
					m_DetailWindow.UpdateData( m_MissionDataDictionary[ ( int )m_SelectedMissionID ] );
					m_DetailWindow.Open();
					
					m_State = eState.eCompleteDetail;
				}
				else if ( successState == MissionManager.eSuccessState.eWaitSNS || successState == MissionManager.eSuccessState.eWaitFaceBook || successState == MissionManager.eSuccessState.eWaitTwitter )
				{
					//ツイート選択
					m_bOpenBuilding = false;

					// Missions waiting for a social post skip the unlock scroll and go to the
					// tweet confirm. Any event character already loaded is released before the
					// happy-expression version is loaded.
					MissionParam.Element missionParam = MissionParam.Get(m_SelectedMissionID);
					if (missionParam != null && missionParam.IsEventChara())
					{
						clsCastleManage cClsCastleManage = (clsCastleManage)clsGameMaster.McManage[1];
						// Any remaining state (waiting for clear or reward) goes to the clear
						// confirm, loading the event character first when needed.
						cClsCastleManage.GetEventChara().ReleaseChara();
						cClsCastleManage.GetEventChara().LoadChara(CharaMessageParam.eEmission.eHappy, missionParam.GetEventChara());
						LoadingIndicater.Instance.Activate(true);
						m_State = eState.eWaitLoadTweetConfirmEventChara;
					}
					else
					{
						playMissionTweetConfirm();
					}
				}
				else
				{
					//達成
					MissionParam.Element missionParam = MissionParam.Get(m_SelectedMissionID);
					if (missionParam != null && missionParam.IsEventChara())
					{
						clsCastleManage cClsCastleManage = (clsCastleManage)clsGameMaster.McManage[1];
						cClsCastleManage.GetEventChara().LoadChara(CharaMessageParam.eEmission.eHappy, missionParam.GetEventChara());
						LoadingIndicater.Instance.Activate(true);
						m_State = eState.eWaitLoadConfirmEventChara;
					}
					else
					{
						playMissionClearConfirm();
					}
				}
				
				// Every path that reaches here shows the black board and blocks touches. Later
				// states lower them when they return to the list.
				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
				
				m_TouchBlocker.SetActive( true );
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Opens the character window in its clear confirm mode, sets eConfirm, and advances the
	/// tutorial when one is running.
	/// </summary>
	private void playMissionClearConfirm()
	{
		MissionParam.Element missionParam = MissionParam.Get(m_SelectedMissionID);
		m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMissionClearConfirm, missionParam);
		m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiFrontGame);
		
		m_State = eState.eConfirm;
		
		//チュートリアルの呼出
		if ( TutorialMainManager.Instance != null )
		{
			TutorialMainManager.Instance.gotoNextState();
		}
	}
	
	/// <summary>
	/// Same as playMissionClearConfirm, but opens the tweet confirm mode that eConfirm handles
	/// through its tweet and cancel answers.
	/// </summary>
	private void playMissionTweetConfirm()
	{
		MissionParam.Element missionParam = MissionParam.Get(m_SelectedMissionID);
		m_CharaWindow.SetDispState(CastleCharaWindowController.eDispState.eMissionListTweetConfirm, missionParam);
		m_CharaWindow.Disp(clsCommonDefine.eLayer.NguiFrontGame);
		
		m_State = eState.eConfirm;
		
		//チュートリアルの呼出
		if (TutorialMainManager.Instance != null)
		{
			TutorialMainManager.Instance.gotoNextState();
		}
	}
	//------------------------------------------------------------
	public override void OnChangeTab( CastleListManager.eTabState state )
	{
		// The tab is stored so that a later AfterSetup rebuilds the same tab. The list and the
		// badge counts are recomputed for it.
		m_TabState = state;
		
		CreateMissionList( m_TabState );

		List<int> eventCharaIdArray = getEventCharaIdArray();
		// When icons must load, eWaitLoadEventCharaIcon only finishes the load and shows the list,
		// without changing whether the screen is active.
		if (eventCharaIdArray.Count != 0)
		{
			reloadEventCharaIcon(eventCharaIdArray);
			m_State = eState.eWaitLoadEventCharaIcon;
		}
		else
		{
			dispQuestList();
		}
	}
	
	/// <summary>
	/// Rebuilds the recycled scroll for the current list, which resets it to the top, then fills
	/// the cells and sets the arrow with the same more-than-5 rule.
	/// </summary>
	private void dispQuestList()
	{
		SetupRoop( m_MissionIDList.Count, CELLNUM, CELLHEIGHT, CELLMAXPERLINE, CELLCHANGEOFFSET, CLIPRANGE, ScrollType.eVertical );
		
		UpdateCell();
		
		if ( 5 < m_MissionIDList.Count )
		{
			m_ArrowController.Disp();
		}
		else
		{
			m_ArrowController.Hide();
		}
	}

	//------------------------------------------------------------
	public override int GetAnswer()
	{
		// Read-and-clear: the stored answer is returned once and then reset to eNone.
		eAnswer answer = m_Answer;

		m_Answer = eAnswer.eNone;
		
		return (int)answer;
	}
	
	//------------------------------------------------------------
	protected override void UpdateCell()
	{
		// Base data index for the pooled cells. For example, at loop number 3 with one button per
		// row, button 0 shows mission index 3 and button 9 shows index 12.
		int cellTotalNum = GetCurrentLoopNum() * CELLMAXPERLINE;
		
		for ( int cellLocalNum = 0; cellLocalNum < m_ButtonArray.Length; cellLocalNum++ )
		{
			int cellGlobalNum = cellLocalNum + cellTotalNum;
			
			// Cells past the end of the list are hidden. Missions without display data (those not
			// in the started state) receive null.
			if ( cellGlobalNum < m_MissionIDList.Count )
			{
				m_ButtonArray[ cellLocalNum ].gameObject.SetActive( true );
				
				QuestTopDispData dispData = null;
				if ( m_MissionDataDictionary.TryGetValue( ( int )m_MissionIDList[ cellGlobalNum ], out dispData ) )
				{
					m_ButtonArray[ cellLocalNum ].SetMissionID( m_MissionIDList[ cellGlobalNum ], dispData );
				}
				else
				{
					m_ButtonArray[ cellLocalNum ].SetMissionID( m_MissionIDList[ cellGlobalNum ], null );
				}
			}
			else
			{
				m_ButtonArray[ cellLocalNum ].gameObject.SetActive( false );
			}
		}
	}

	//--------
	protected override void UpdateCell( int cellIndex, int dataIndex )
	{		
		// Single-cell refresh used by the scroll when a cell is recycled. It follows the same
		// rules as the full UpdateCell.
		if ( dataIndex < m_MissionIDList.Count )
		{
			m_ButtonArray[ cellIndex ].gameObject.SetActive( true );
			
			QuestTopDispData dispData = null;
			if ( m_MissionDataDictionary.TryGetValue( ( int )m_MissionIDList[ dataIndex ], out dispData ) )
			{
				m_ButtonArray[ cellIndex ].SetMissionID( m_MissionIDList[ dataIndex ], dispData );
			}
			else
			{
				m_ButtonArray[ cellIndex ].SetMissionID( m_MissionIDList[ dataIndex ], null );
			}
		}
		else
		{
			m_ButtonArray[ cellIndex ].gameObject.SetActive( false );
		}
	}

	
	//------------------------------------------------------------
	protected override void AfterDelete()
	{
		// Resetting to eMax makes the next AfterSetup fall back to the yellow tab.
		m_TabState		= CastleListManager.eTabState.eMax;

		// Restores the drag panel's clamping and spring behaviour when the list is torn down.
		m_DraggablePanel.restrictWithinPanel	= true;
		m_DraggablePanel.dragEffect				= UIDraggablePanel.DragEffect.MomentumAndSpring;
	}
	
	//------------------------------------------------------------
	/// <summary>
	/// タイトルに戻れるタイミングか確認
	/// </summary>
	public override bool IsReturnTitleEnable ()
	{
		// Returning to the title is allowed only while no dialog, request or load is in progress.
		return m_State == eState.eMain;
	}
	
	//------------------------------------------------------------
	/// <summary>
	/// オープニングを始めるならtrue
	/// </summary>
	private bool IsStartSearchTutorial()
	{
		bool isStart = false;
		// When the search tutorial is due, it is restarted from the player's saved tutorial state
		// and started right away. True tells the jump handler to skip the search-table jump.
		if ( TutorialMainManager.IsStartSearchTutorial() )
		{
			TutorialMainManager.RestartTutorial();
			TutorialMainManager.Instance.startState = (TutorialMainManager.eState)UserDataManager.Instance.GetPlayerDataManager().searchTutorialState;
			TutorialMainManager.Instance.Setup();
	        TutorialMainManager.Instance.gameObject.SetActive(	true) ;
			clsNguiRenderSupport.DispOn( TutorialMainManager.Instance.gameObject );
			TutorialMainManager.Instance.StartProc();
			isStart = true;
		}

		return isStart;
	}
	
	//------------------------------------------------------------
	private List<int> getEventCharaIdArray()
	{
		// One entry is added for each listed mission that uses an event character, so duplicates
		// are possible. A count of zero means no load is needed.
		List<int> eventCharaIdArray = new List<int>();
		foreach(MissionParam.eID eid in m_MissionIDList)
		{
			MissionParam.Element missionParam = MissionParam.Get(eid);
			if (missionParam == null) {continue;}
			if (missionParam.IsEventChara())
			{
				eventCharaIdArray.Add(missionParam.GetEventChara());
			}
		}
		
		return eventCharaIdArray;
	}
	
	private void reloadEventCharaIcon(List<int> eventCharaIdArray)
	{
		// Badges are refreshed here because the screen stays hidden or locked until the load
		// finishes.
		UpdateBadge();
		
		disableEventCharaIcon();
		clsCastleManage cClsCastleManage = (clsCastleManage)clsGameMaster.McManage[1];
		// Previously loaded icons are released before the new set is loaded. The cell icons were
		// disabled first so that no cell shows released art.
		cClsCastleManage.GetEventChara().ReleaseIcon();
		cClsCastleManage.GetEventChara().LoadIcon(eventCharaIdArray);
		LoadingIndicater.Instance.Activate(true);
		m_TouchBlocker.SetActive(true);
	}
	
	//------------------------------------------------------------
	private bool isEndLoadEventCharaIcon()
	{
		// Polled each frame by both icon-load wait states.
		clsCastleManage cClsCastleManage = (clsCastleManage) clsGameMaster.McManage[ 1 ];
		return cClsCastleManage.GetEventChara().IsEndIcon();
	}
	
	private void disableEventCharaIcon()
	{
		// Disables the event character icon on each pooled button, whether or not it currently
		// holds data.
		int cellTotalNum = GetCurrentLoopNum() * CELLMAXPERLINE;
		
		for ( int cellLocalNum = 0; cellLocalNum < m_ButtonArray.Length; cellLocalNum++ )
		{
			int cellGlobalNum = cellLocalNum + cellTotalNum;
			
			m_ButtonArray[ cellLocalNum ].DisableEventCharaIcon();
		}
	}
	
	private void loadEndEventCharaIconCommon()
	{
		// The atlas must be built from the loaded icons before the list is redrawn. The state
		// returns to eMain and the list is rebuilt from the top.
		clsCastleManage cClsCastleManage = (clsCastleManage)clsGameMaster.McManage[1];
	    cClsCastleManage.GetEventChara().CreateAtlas();
	    LoadingIndicater.Instance.Deactivate();
	    m_State = eState.eMain;
		
		//リロード後、スクロールしてしまうので、リロード時は、常に先頭スクロールで良い
		dispQuestList();
		
		m_TouchBlocker.SetActive(false);
	}
	
	private void releaseEventChara()
	{
		// Releases the loaded event character after a confirm or reward dialog is cancelled.
		clsCastleManage cClsCastleManage = (clsCastleManage)clsGameMaster.McManage[1];
		cClsCastleManage.GetEventChara().ReleaseChara();
	}
}
