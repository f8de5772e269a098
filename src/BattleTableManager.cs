/*
 * Runs the battle list screen as a state machine: an owner calls UpdateMain each frame and reads
 * results through GetAnswer. Setup selects the CPU tab and builds regulations from the local CPU
 * battle table. In the tutorial it fills the list on the next tick; otherwise it chains two server
 * requests, entry status and then the battle list. Each list response merges server battles with
 * the CPU regulations, counts joinable battles per tab for the badges and highlights the tab the
 * waiting state names. Button handlers either refetch the list for a tab or start a fade-in and
 * store the answer to publish when the fade-in ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleTableManager : MonoBehaviour
{
	#region Public Enums
	/// <summary>
	/// Results handed to the owner through GetAnswer; eNone means nothing is pending.
	/// </summary>
	public enum eAnswer
	{
		eNone = 0,
		eReturn,

		eClose,			// 合戦:予告状を閉じる

		eSortie,		// 合戦:エントリーしました

		eFriendInfo,	// 出陣予定一覧
		eInvite,		// 友達招待

		eBattle,		// 合戦
		eMemberInfo,	// 参加者一覧
	}

	/// <summary>
	/// Tab currently shown. The values share one number space with BattleRegulation.type: CPU
	/// regulations get types 3 to 5, and server type 3 is rewritten to eLimitMission (10) when the
	/// list arrives, so every regulation's type falls in exactly one tab.
	/// </summary>
	public enum eDispState
	{
		eNormalMission = 1,		// 通常合戦
		eSpecialMission,		// 特殊合戦
		eCPUMission,			// CPU合戦
		eLimitMission = 10,		// 限定合戦
	}

	/// <summary>
	/// Raw BattleRegulation.type values. Only server data uses 1 and 2 as-is; the locally built CPU
	/// regulations use 3 to 5.
	/// </summary>
	public enum eBattleType
	{
		eNormalMission = 1,		// 通常合戦
		eSpecialMission,		// 特殊合戦
		eCPU_NormalMission,		// CPU合戦:通常
		eCPU_SpecialMission,	// CPU合戦:特殊
		eCPU_TutorialMission,	// CPU合戦:チュートリアル
	}

	/// <summary>
	/// Step UpdateMain is in. The eWait* states for server requests do nothing per frame and are
	/// left only from the request callbacks.
	/// </summary>
	private enum eState
	{
		eWaitBattleGetEntryStatus,

		eMain,

		eWaitBattleGetList_CPU,
		eWaitBattleGetList_Normal,
		eWaitBattleGetList_Special,
		eWaitBattleGetList_Limit,

		eWaitBattleFieldInfo,
		eConfirmJumpBattleFieled,

		eCommonError,
		eWaitTween,
		eWaitLoadAnim,

		eSetTutorialData,
	}
	#endregion

	#region Public Variable
	public GameObject m_EditObject;

	public UISprite m_SpriteNormalTabBG;
	public CastleBadgeController m_BadgeNormal;
	public UISprite m_SpriteSpecialTabBG;
	public CastleBadgeController m_BadgeSpecial;
	public UISprite m_SpriteCPUTabBG;
	public CastleBadgeController m_BadgeCPU;
	public UISprite m_SpriteLimitTabBG;
	public CastleBadgeController m_BadgeLimit;

	public BattleTableInfoController m_Info;
	public BattleTableListController m_List;

	public CastleBottomTextController m_Terop;
	public ListArrowController m_ArrowController;

	public GameObject m_TouchBlocker;

	public UILabel[] m_TabLabels;
	public GameObject[] m_TabObjs = null;
	#endregion



	#region Private Variable

	/// <summary>
	/// m_Answer is what GetAnswer publishes now; m_NextAnswer is held while eWaitLoadAnim waits for
	/// the fade-in and then copied into m_Answer.
	/// </summary>
	eAnswer m_Answer = eAnswer.eNone;
	eAnswer m_NextAnswer = eAnswer.eNone;

	private eState m_State = eState.eMain;
	private eState m_OldState = eState.eMain;
	private eState m_NextState = eState.eMain;

	/// <summary>
	/// Setup starts on the CPU tab; OnClickTab returns early when the tapped tab already matches
	/// this value, so no duplicate request is sent.
	/// </summary>
	private eDispState m_DispState = eDispState.eNormalMission;

	/// <summary>
	/// Left x of the first tab slot and the slot spacing; UpdateTab places tab i at
	/// TAB_DISP_START_X plus a multiple of TAB_DISP_W.
	/// </summary>
	private readonly float TAB_DISP_START_X = -255.0f;
	private readonly float TAB_DISP_W = 155.0f;

	/// <summary>
	/// The selected tab gets the yellow sprite at depth 42 and the others the black sprite at depth
	/// 39, so the selected tab draws over its neighbours.
	/// </summary>
	readonly string SPRITENAME_TAB_YELLOW = "UI_main_window_menu_tab02";
	readonly string SPRITENAME_TAB_BLACK = "UI_main_window_menu_tab03";

	readonly string SPRITENAME_NORMALMISSION_SELECTED = "UI_main_text_705";
	readonly string SPRITENAME_NORMALMISSION_DESELECTED = "UI_main_text_706a";

	readonly string SPRITENAME_SPECIALMISSION_SELECTED = "UI_main_text_705a";
	readonly string SPRITENAME_SPECIALMISSION_DESELECTED = "UI_main_text_706";

	readonly string SPRITENAME_CPUMISSION_SELECTED = "UI_main_text_705b";
	readonly string SPRITENAME_CPUMISSION_DESELECTED = "UI_main_text_706b";

	/// <summary>
	/// Latest list response; its fields array is edited in place when limited battles are retyped.
	/// </summary>
	RDHBattleGetlist m_RDHBattleGetList;
	/// <summary>
	/// Set by the entry-status callback; while it is non-null the next list callback also handles
	/// the server's entry status, and that callback then clears it.
	/// </summary>
	RDHBattleGetentrystatus m_rdhStatus;

	/// <summary>
	/// Regulation picked in the list. Entry, member info and watching read its fields; a tab switch
	/// resets it to null.
	/// </summary>
	RDHTypes.BattleRegulation m_SelectedData = null;
	/// <summary>
	/// Built once in Setup and appended to every server list, so the CPU tab needs no request.
	/// </summary>
	RDHTypes.BattleRegulation[] m_CPURegulation = null;

	/// <summary>
	/// True only between DispAllTabSprite and HideAllTabSprite; SetBadge, UpdateTab and OnClickTab
	/// do nothing while it is false.
	/// </summary>
	private bool m_bDispTab = false;

	/// <summary>
	/// Makes the jump-to-battle prompt appear once; CallbackBattleFieldInfo clears it so the prompt
	/// shows again for the newly stored entry.
	/// </summary>
	bool m_bAskedJumpBattleField = false;

	public static readonly int ConditionIndex_All = -1;

	/// <summary>
	/// Static so callers can set them through SetMissionID and SetConditionIndex before this screen
	/// exists; the return and close buttons reset them.
	/// </summary>
	private static MissionParam.eID m_SelectedMissionID = MissionParam.eID.eInvalid;
	private static int m_MissionConditionIndex = 0;
	#endregion

	#region mono
	/// <summary>
	/// Singleton written in Awake, so the last instance to wake is the one returned, and cleared in
	/// DestructForReturnTitle.
	/// </summary>
	public static BattleTableManager mInstance = null;

	public static BattleTableManager Instance { get { return mInstance; } }

	void Awake() { mInstance = this; }
	#endregion


	#region Public Method
	public static void SetMissionID( MissionParam.eID id ) { m_SelectedMissionID = id; }
	public static void SetConditionIndex( int index ) { m_MissionConditionIndex = index; }

	/// <summary>
	/// Resets the screen to the CPU tab and starts loading. It must run before UpdateMain, because
	/// it picks the first waiting state and builds m_CPURegulation, which the list callback reads.
	/// </summary>
	public void Setup()
	{
		m_Answer = eAnswer.eNone;
		m_NextAnswer = eAnswer.eNone;

		// Empties the info panel, since no regulation is selected yet.
		m_Info.UpdateData( null , null );

		m_DispState = eDispState.eCPUMission;
		m_SpriteCPUTabBG.spriteName = SPRITENAME_TAB_YELLOW;
		m_SpriteCPUTabBG.depth = 42;
		// Label index 0 is the CPU tab, 1 normal, 2 special and 3 limited; the same order is used
		// in every tab restyle below.
		m_TabLabels[ 0 ].color = CastleMainManager.SELECTED_TABTEXT_COLOR;
		m_TabLabels[ 0 ].text = GameMessage.Get( GameMessage.eID.BattleTableTabCPU );
		m_SpriteNormalTabBG.spriteName = SPRITENAME_TAB_BLACK;
		m_SpriteNormalTabBG.depth = 39;
		m_TabLabels[ 1 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
		m_TabLabels[ 1 ].text = GameMessage.Get( GameMessage.eID.BattleTableTabNormal );
		m_SpriteSpecialTabBG.spriteName = SPRITENAME_TAB_BLACK;
		m_SpriteSpecialTabBG.depth = 39;
		m_TabLabels[ 2 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
		m_TabLabels[ 2 ].text = GameMessage.Get( GameMessage.eID.BattleTableTabSpecial );
		m_SpriteLimitTabBG.spriteName = SPRITENAME_TAB_BLACK;
		m_SpriteLimitTabBG.depth = 39;
		m_TabLabels[ 3 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
		m_TabLabels[ 3 ].text = GameMessage.Get( GameMessage.eID.BattleTableTabLimit );

		// Built before any request, because CallbackBattleGetList appends these entries and reads
		// their count.
		m_CPURegulation = cpuBattleListToBattleRegulation();

		// The indicator stays on until a list callback, a field-info callback or the tutorial tick
		// turns it off.
		LoadingIndicater.Instance.Activate( true );

		// The tutorial skips the server and lets the eSetTutorialData tick fill the list from CPU
		// data alone.
		if ( TutorialMainManager.Instance != null )
		{
			m_State = eState.eSetTutorialData;
		}
		else
		{
			m_TouchBlocker.SetActive( true );
			//通信でエントリー（戦）状態の取得
			KickGetEntryStatus();
			m_State = eState.eWaitBattleGetEntryStatus;
		}

		m_Terop.UpdateText( clsCastleManage.eState.BattleTable );
		m_bAskedJumpBattleField = false;
	}

	/// <summary>
	/// Per-frame step for the current state. The server waits do nothing here, and input is held
	/// off by the touch blocker while they run.
	/// </summary>
	public void UpdateMain()
	{
		switch ( m_State )
		{
			case eState.eWaitBattleGetEntryStatus:
				//通信待ち
				break;
			case eState.eMain:
				// No prompt while the screen is still fading out.
				if ( !LoadAnimManager.Instance.IsEndFadeOut() )
				{
					break;
				}

				// Asks at most once per stored entry; the flag is cleared again only by Setup and
				// CallbackBattleFieldInfo.
				if ( m_bAskedJumpBattleField == false )
				{
					if ( BattleEntryInfo.isEntry == true )
					{
						ConfirmWindow.Instance.SetText( "全国東西戦に参加中です。\n参加中の合戦に移動しますか?" );
						ConfirmWindow.Instance.SetSubTitle( "合戦確認" );
						ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
						ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo );
						ConfirmWindow.Instance.Open();
						m_TouchBlocker.SetActive( true );
						CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
						m_bAskedJumpBattleField = true;
						m_State = eState.eConfirmJumpBattleFieled;
					}
				}
				break;

			case eState.eConfirmJumpBattleFieled:
				// The answer is polled every frame. Yes closes the dialog and starts the move to
				// the entered battle through the same path as the move button.
				ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
				if ( answer == ConfirmWindow.eAnswer.eYes )
				{
					ConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
					m_TouchBlocker.SetActive( false );
					//通信
					OnClickMoveButton();
				}
				else if ( answer == ConfirmWindow.eAnswer.eNo )
				{
					ConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				}

				// Returns to eMain only once the dialog reports closed, so input stays blocked
				// while it closes.
				if ( ConfirmWindow.Instance.GetWindowState() == ConfirmWindow.eWindowState.eClose )
				{
					m_TouchBlocker.SetActive( false );
					m_State = eState.eMain;
				}
				break;

			case eState.eCommonError:
				// Used for every message shown with ErrorWindow, including the cancel notice; one
				// button press closes it and returns to eMain.
				if ( ErrorWindow.Instance.IsPushButton() == true )
				{
					CommonBlackBoardController.Instance.Hide();
					ErrorWindow.Instance.Close();
					m_TouchBlocker.SetActive( false );
					m_State = eState.eMain;
				}
				break;

			case eState.eWaitTween:
				// Jumps to m_NextState on the next tick.
				m_State = m_NextState;
				break;

			case eState.eWaitLoadAnim:
				// The state is left unchanged here; after the fade-in the owner sees the stored
				// answer through GetAnswer and leaves the screen.
				if ( LoadAnimManager.Instance.IsEndFadeIn() == true )
				{
					m_Answer = m_NextAnswer;
				}
				break;

			// Tutorial path: the list shows only CPU regulations, and the CPU badge is fixed at 1
			// whatever the table holds.
			case eState.eSetTutorialData:
				
				LoadingIndicater.Instance.Deactivate();
				m_TouchBlocker.SetActive( false );

				m_List.SetRawData( m_CPURegulation );
				m_List.SetUp( m_SelectedMissionID , m_MissionConditionIndex );

				m_BadgeNormal.gameObject.SetActive( false );
				m_BadgeSpecial.gameObject.SetActive( false );
				m_BadgeCPU.gameObject.SetActive( true );
				m_BadgeLimit.gameObject.SetActive( false );
				m_BadgeCPU.SetNum( 1 , true );
				// The limited tab is hidden before UpdateTab so that the three-tab layout is used.
				m_TabObjs[ 3 ].SetActive( false );

				UpdateTab();
				UpdateArrowDisp();

				m_State = eState.eMain;
				// Fades out and returns to eMain here, because no callback will do it on this
				// path.
				LoadAnimManager.Instance.FadeOut();

				break;
		}
	}
	#endregion

	#region Private Method
	void KickGetEntryStatus()
	{
		GameServer.Battle.Getentrystatus( CallbackGetEntryStatus , GameServer.eRetry.DialogCancel , null );
	}

	/// <summary>
	/// On failure this sends eReturn to the owner and leaves the state at
	/// eWaitBattleGetEntryStatus, so UpdateMain stays idle.
	/// </summary>
	void CallbackGetEntryStatus( RDHBase rd )
	{
		m_rdhStatus = (RDHBattleGetentrystatus)rd;
		if ( m_rdhStatus.IsErrorHappened() || ( m_rdhStatus.GetResult() != GameServer.eResult.SUCCESS ) )
		{
			m_Answer = eAnswer.eReturn;

			return;
		}

		//状況一覧取得へ
		KickBattleGetList();
		// The first list fetch is treated as a CPU-tab fetch, matching the tab Setup selected.
		m_State = eState.eWaitBattleGetList_CPU;
	}

	/// <summary>
	/// Sets the tab badges. entries is indexed like the tabs: 1 normal, 2 special, 3 limited, with
	/// index 0 unused, so it needs at least 4 elements. The CPU badge takes the list's own CPU
	/// count instead.
	/// </summary>
	void SetBadge( int[] entries , bool dispLimitTab )
	{
		if ( !m_bDispTab )
			return;

		m_BadgeCPU.SetNum( m_List.cpuBattleNum , true );
		m_BadgeNormal.SetNum( entries[ (int)eBattleType.eNormalMission ] , true );
		m_BadgeSpecial.SetNum( entries[ (int)eBattleType.eSpecialMission ] , true );
		if ( dispLimitTab )
		{
			// The limited tab is shown only when the response held a server battle of type 3.
			m_TabObjs[ 3 ].SetActive( true );
			m_BadgeLimit.gameObject.SetActive( true );
			m_BadgeLimit.SetNum( entries[ 3 ] , true );
		}
		else
		{
			m_TabObjs[ 3 ].SetActive( false );
			m_BadgeLimit.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Lays out the visible tabs. With 4 tabs, i = 0 to 3 gives x = -255, -100, 55, 210. With 3
	/// tabs each is shifted one slot right, giving -100, 55, 210, so the empty first slot takes the
	/// place of the hidden limited tab.
	/// </summary>
	void UpdateTab()
	{
		if ( !m_bDispTab )
			return;

		int dispNum = 3;
		//限定戦タブが見えていたら
		if ( m_TabObjs[ 3 ].activeSelf )
		{
			dispNum = 4;
		}

		for ( int i = 0; i < dispNum; ++i )
		{
			float x = TAB_DISP_START_X;
			if ( dispNum == 4 )
			{
				x += TAB_DISP_W * i;
			}
			else
			{
				x += TAB_DISP_W * ( i + 1 );
			}
			
			m_TabObjs[ i ].transform.localPosition = new Vector3( x , 0.0f , 0.0f );
		}
	}

	void KickBattleFieldInfo( int id )
	{
		GameServer.Battle.Getfieldinfo( CallbackBattleFieldInfo , id , GameServer.eRetry.DialogRetry , null );
	}

	/// <summary>
	/// Stores a server-side entry locally so the screen behaves as if the player had entered here.
	/// On error it only returns to eMain.
	/// </summary>
	void CallbackBattleFieldInfo( RDHBase rd )
	{
		RDHBattleGetfieldinfo rdh = (RDHBattleGetfieldinfo)rd;

		LoadingIndicater.Instance.Deactivate();
		m_TouchBlocker.SetActive( false );

		if ( rdh.IsErrorHappened() || ( rdh.GetResult() != GameServer.eResult.SUCCESS ) )
		{
			m_State = eState.eMain;
			return;
		}

		//データを設定
		BattleEntryInfo.Clear( false );

		// Side 1 is East and 2 is West, the same encoding used for tempBattleEntryInfo in
		// OnClickEntryButton.
		BattleEntryInfo.battleEntrySide = ( GlobalData.GetInstance().GetBattleCorps() == PrefParam.eCorps.e_East ) ? 1 : 2;
		BattleEntryInfo.regulation = rdh.info;
		BattleEntryInfo.vsCPU = false;
		BattleEntryInfo.settingBGMnumber = 7;
		BattleEntryInfo.playBGMnumber = 10;
		BattleEntryInfo.isEntry = true;

		// Writes the entry into player data and saves it locally, so it persists beyond this
		// screen.
		BattleEntryInfo.StoreToPlayerData();
		LocalSaveDataManager.Instance.Save( 0 );

		CastleMainManager.Instance.SetBalloonBattleActive( true );
		// With isEntry now true and the flag cleared below, the next eMain tick after fade-out
		// offers to jump to this battle.
		m_State = eState.eMain;

		//確認済む
		m_bAskedJumpBattleField = false;
	}

	void KickBattleGetList()
	{
		//一覧を通信で取得
		GameServer.Battle.Getlist( CallbackBattleGetList , GameServer.eRetry.DialogCancel , null );
	}

	/// <summary>
	/// Handles every list fetch, both the first one after Setup and each tab switch; m_State still
	/// names the fetch that was requested. On error it returns eReturn to the owner and keeps the
	/// indicator and blocker on.
	/// </summary>
	void CallbackBattleGetList( RDHBase rd )
	{
		m_RDHBattleGetList = (RDHBattleGetlist)rd;
		if ( m_RDHBattleGetList.IsErrorHappened() || ( m_RDHBattleGetList.GetResult() != GameServer.eResult.SUCCESS ) )
		{
			m_Answer = eAnswer.eReturn;

			return;
		}

		LoadingIndicater.Instance.Deactivate();
		m_TouchBlocker.SetActive( false );

		int cnt = 0;
		bool dispLimitTab = false;

		RDHTypes.BattleRegulation[] battleRegulation = null;

		//取得したデータに、CPU戦を加えたレギュレーションのデータを作る
		if ( m_RDHBattleGetList.fields != null )
		{
			// Room for all server battles followed by all CPU regulations; cnt carries on from the
			// server part into the CPU loop below.
			battleRegulation = new RDHTypes.BattleRegulation[ m_RDHBattleGetList.fields.Length + m_CPURegulation.Length ];

			for ( int i = 0; i < m_RDHBattleGetList.fields.Length; ++i )
			{
				// The element is a reference into the response, so the retyping below changes the
				// response data itself. Example: a server entry with type 3 becomes type 10 and
				// turns on the limited tab.
				battleRegulation[ cnt ] = m_RDHBattleGetList.fields[ i ];
				//限定合戦も含まれるので判定
				if ( battleRegulation[ cnt ].type == (int)eBattleType.eCPU_NormalMission )
				{
					battleRegulation[ cnt ].type = (int)eDispState.eLimitMission;
					dispLimitTab = true;
				}
				++cnt;
			}
		}
		//合戦データがなければ、CPU合戦だけを設定
		else
		{
			// With no server fields, cnt stays 0 and the array holds only the CPU entries.
			battleRegulation = new RDHTypes.BattleRegulation[ m_CPURegulation.Length ];
		}

		//CPU合戦を追加
		for ( int i = 0; i < m_CPURegulation.Length; ++i )
		{
			battleRegulation[ cnt++ ] = m_CPURegulation[ i ];
		}

		//リストの下地作り
		if ( m_State == eState.eWaitBattleGetList_CPU )
		{
			// The CPU tab lists only CPU regulations; every other tab gets the merged array.
			m_List.SetRawData( m_CPURegulation );
		}
		else
		{
			m_List.SetRawData( battleRegulation );
		}
		m_List.SetUp( m_SelectedMissionID , m_MissionConditionIndex );

		//合戦一覧から、表示件数を計算
		int playerLv = UserDataManager.Instance.GetPlayerDataManager().level;

		// Badges are counted over the merged array, so they are refreshed on every fetch whichever
		// tab asked.
		if ( battleRegulation.Length > 0 )
		{
			DateTime now = LocalClock.GetNowTime();

			//バッジ設置
			PrefParam.Element pref = PrefParam.Get( (PrefParam.eID)UserDataManager.Instance.GetPlayerDataManager().pref );
			if ( pref == null || UserDataManager.Instance.GetPlayerDataManager().pref == -1 )
				pref = PrefParam.Get( PrefParam.eID.ePref_Tokyo );

			// Index 0 stays unused so that indices match the tab order SetBadge expects.
			int[] unisonNum = new int[ 4 ];
			foreach ( RDHTypes.BattleRegulation regulation in battleRegulation )
			{
				bool bFullEntry = false;

				// A battle counts as full only when the player's own corps side has reached its
				// maximum.
				if ( GlobalData.GetInstance().GetBattleCorps() == PrefParam.eCorps.e_East )
				{
					if ( regulation.east_entries >= regulation.east_entries_max )
					{
						bFullEntry = true;
					}
				}
				else
				{
					if ( regulation.west_entries >= regulation.west_entries_max )
					{
						bFullEntry = true;
					}
				}

				// lv_min and lv_max both zero mean no level limit; otherwise the range is
				// inclusive. Example: player level 10 with range 5 to 15 is counted, with range 11
				// to 20 it is not.
				if ( regulation.lv_min == 0 && regulation.lv_max == 00 ||
					playerLv >= regulation.lv_min && playerLv <= regulation.lv_max )
				{
					// CPU regulations have end_date set to DateTime.MaxValue, so they always pass
					// the time check.
					if ( now < regulation.end_date && !bFullEntry )
					{
						// CPU types 3 to 5 match no case here, so they never add to these counts.
						switch ( regulation.type )
						{
							case (int)eBattleType.eNormalMission:
								++unisonNum[ 1 ];
								break;
							case (int)eBattleType.eSpecialMission:
								++unisonNum[ 2 ];
								break;
							case (int)eDispState.eLimitMission:
								++unisonNum[ 3 ];
								break;
						}
					}
				}
			}
			SetBadge( unisonNum , dispLimitTab );
		}

		//次のステップへ
		switch ( m_State )
		{
			// The state that requested this fetch decides which tab is drawn as selected.
			case eState.eWaitBattleGetList_CPU:
				m_SpriteNormalTabBG.spriteName = SPRITENAME_TAB_BLACK;
				m_SpriteNormalTabBG.depth = 39;
				m_SpriteSpecialTabBG.spriteName = SPRITENAME_TAB_BLACK;
				m_SpriteSpecialTabBG.depth = 39;
				m_SpriteCPUTabBG.spriteName = SPRITENAME_TAB_YELLOW;
				m_SpriteCPUTabBG.depth = 42;
				if ( m_TabObjs[ 3 ].activeSelf )
				{
					m_SpriteLimitTabBG.spriteName = SPRITENAME_TAB_BLACK;
					m_SpriteLimitTabBG.depth = 39;
					m_TabLabels[ 3 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				}
				m_TabLabels[ 0 ].color = CastleMainManager.SELECTED_TABTEXT_COLOR;
				m_TabLabels[ 1 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				m_TabLabels[ 2 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				break;

			case eState.eWaitBattleGetList_Normal:
				m_SpriteNormalTabBG.spriteName = SPRITENAME_TAB_YELLOW;
				m_SpriteNormalTabBG.depth = 42;
				m_SpriteSpecialTabBG.spriteName = SPRITENAME_TAB_BLACK;
				m_SpriteSpecialTabBG.depth = 39;
				m_SpriteCPUTabBG.spriteName = SPRITENAME_TAB_BLACK;
				m_SpriteCPUTabBG.depth = 39;
				if ( m_TabObjs[ 3 ].activeSelf )
				{
					m_SpriteLimitTabBG.spriteName = SPRITENAME_TAB_BLACK;
					m_SpriteLimitTabBG.depth = 39;
					m_TabLabels[ 3 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				}
				m_TabLabels[ 0 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				m_TabLabels[ 1 ].color = CastleMainManager.SELECTED_TABTEXT_COLOR;
				m_TabLabels[ 2 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				break;

			case eState.eWaitBattleGetList_Special:
				m_SpriteNormalTabBG.spriteName = SPRITENAME_TAB_BLACK;
				m_SpriteNormalTabBG.depth = 39;
				m_SpriteSpecialTabBG.spriteName = SPRITENAME_TAB_YELLOW;
				m_SpriteSpecialTabBG.depth = 42;
				m_SpriteCPUTabBG.spriteName = SPRITENAME_TAB_BLACK;
				m_SpriteCPUTabBG.depth = 39;
				if ( m_TabObjs[ 3 ].activeSelf )
				{
					m_SpriteLimitTabBG.spriteName = SPRITENAME_TAB_BLACK;
					m_SpriteLimitTabBG.depth = 39;
					m_TabLabels[ 3 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				}
				m_TabLabels[ 0 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				m_TabLabels[ 1 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				m_TabLabels[ 2 ].color = CastleMainManager.SELECTED_TABTEXT_COLOR;
				break;

			case eState.eWaitBattleGetList_Limit:
				m_SpriteNormalTabBG.spriteName = SPRITENAME_TAB_BLACK;
				m_SpriteNormalTabBG.depth = 39;
				m_SpriteSpecialTabBG.spriteName = SPRITENAME_TAB_BLACK;
				m_SpriteSpecialTabBG.depth = 39;
				m_SpriteCPUTabBG.spriteName = SPRITENAME_TAB_BLACK;
				m_SpriteCPUTabBG.depth = 39;
				m_TabLabels[ 0 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				m_TabLabels[ 1 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				m_TabLabels[ 2 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				m_SpriteLimitTabBG.spriteName = SPRITENAME_TAB_YELLOW;
				m_SpriteLimitTabBG.depth = 42;
				m_TabLabels[ 3 ].color = CastleMainManager.SELECTED_TABTEXT_COLOR;
				break;
		}
		// Only server-backed tabs rebuild the cards here; the CPU tab's list is rebuilt directly
		// in OnClickTab.
		if ( m_State != eState.eWaitBattleGetList_CPU )
		{
			m_List.CreateRegulationList( m_DispState , 0 , null );
			m_List.UpdateCard();
		}

		UpdateTab();
		UpdateArrowDisp();

		#region Battle Reference
		if ( m_rdhStatus != null )
		{
			// This runs only on the first list fetch after Setup, because m_rdhStatus is cleared
			// at the end of this block. If the server reports an entry the local data lacks, field
			// info is fetched again when result_status is 1, or when it is above 1 and not yet
			// rewarded.
			if ( BattleEntryInfo.isEntry == false && m_rdhStatus.entrystatus != null && m_rdhStatus.entrystatus.id > 0 )
			{
				if ( m_rdhStatus.entrystatus.result_status == 1 ||
					( m_rdhStatus.entrystatus.result_status > 1 && m_rdhStatus.entrystatus.rewarded == false ) )
				{
					KickBattleFieldInfo( m_rdhStatus.entrystatus.id );
					m_State = eState.eWaitBattleFieldInfo;
				}
				else
				{
					LoadingIndicater.Instance.Deactivate();
					m_TouchBlocker.SetActive( false );
					m_State = eState.eMain;
				}
			}
			else
			{
				LoadingIndicater.Instance.Deactivate();
				m_TouchBlocker.SetActive( false );
				m_State = eState.eMain;
			}

			// The first fetch ends the loading fade whichever branch ran.
			LoadAnimManager.Instance.FadeOut();

			// When a valid mission ID was set before opening, the first list button is
			// auto-selected, just as a tap on it would be.
			if ( MissionParam.Get( m_SelectedMissionID ) != null )
			{
				OnClickListButton( m_List.m_ButtonArray[ 0 ].gameObject );
			}

			m_rdhStatus = null;
		}
		else
		{
			m_State = eState.eMain;
		}
		#endregion
	}

	/// <summary>
	/// Read-and-clear, so each answer reaches the owner only once.
	/// </summary>
	public eAnswer GetAnswer()
	{
		eAnswer answer = m_Answer;
		m_Answer = eAnswer.eNone;

		return answer;
	}

	/// <summary>
	/// Enabling the tabs also enables the limited tab; the next SetBadge call hides it again if no
	/// limited battles exist.
	/// </summary>
	public void DispAllTabSprite()
	{
		for ( int i = 0; i < m_TabObjs.Length; ++i )
		{
			m_TabObjs[ i ].SetActive( true );
		}

		m_bDispTab = true;
	}

	public void HideAllTabSprite()
	{
		for ( int i = 0; i < m_TabObjs.Length; ++i )
		{
			m_TabObjs[ i ].SetActive( false );
		}

		m_bDispTab = false;
	}

	/// <summary>
	/// Resets the state and answers without touching the UI; the static mission settings are kept.
	/// </summary>
	public void Delete()
	{
		m_State = eState.eMain;
		m_Answer = eAnswer.eNone;
		m_NextAnswer = eAnswer.eNone;
	}

	#region Button Events
	/// <summary>
	/// Ignored unless in eMain, so it cannot interrupt a request or dialog.
	/// </summary>
	void OnClickReturnButton()
	{
		if ( m_State != eState.eMain )
			return;

		m_Answer = eAnswer.eReturn;

		SetMissionID( MissionParam.eID.eInvalid );
		SetConditionIndex( 0 );
	}

	/// <summary>
	/// Unlike return, close is accepted in any state.
	/// </summary>
	void OnClickCloseButton()
	{
		m_Answer = eAnswer.eClose;

		SetMissionID( MissionParam.eID.eInvalid );
		SetConditionIndex( 0 );
	}

	/// <summary>
	/// タブ切り替え
	/// </summary>
	/// <param name="go"></param>
	void OnClickTab( GameObject go )
	{
		if ( !m_bDispTab ) return;

		// Tabs are told apart by GameObject name, so the names in the scene must be exactly these
		// strings.
		switch ( go.name )
		{
			case "Normal":
				if ( m_DispState == eDispState.eNormalMission )
				{
					return;
				}

				// Every switch clears the selection and the info panel before refetching, so stale
				// data is never shown against the new tab.
				m_DispState = eDispState.eNormalMission;
				m_SelectedData = null;
				m_Info.UpdateData( null , null );
				m_List.SetSelectedData( null );
				m_List.UpdateSelectedDisp();

				LoadingIndicater.Instance.Activate( true );
				m_TouchBlocker.SetActive( true );
				KickBattleGetList();
				m_State = eState.eWaitBattleGetList_Normal;

				break;

			case "Special":
				if ( m_DispState == eDispState.eSpecialMission )
				{
					return;
				}

				m_DispState = eDispState.eSpecialMission;
				m_SelectedData = null;
				m_Info.UpdateData( null , null );
				m_List.SetSelectedData( null );
				m_List.UpdateSelectedDisp();

				LoadingIndicater.Instance.Activate( true );
				m_TouchBlocker.SetActive( true );
				KickBattleGetList();
				m_State = eState.eWaitBattleGetList_Special;

				break;

			// The CPU tab needs no request: it restyles the tabs and rebuilds the list at once,
			// and stays in its current state.
			case "CPU":
				if ( m_DispState == eDispState.eCPUMission )
				{
					return;
				}

				m_DispState = eDispState.eCPUMission;
				m_SelectedData = null;
				m_Info.UpdateData( null , null );
				m_List.SetSelectedData( null );
				m_List.UpdateSelectedDisp();

				m_SpriteNormalTabBG.spriteName = SPRITENAME_TAB_BLACK;
				m_SpriteNormalTabBG.depth = 39;
				m_SpriteSpecialTabBG.spriteName = SPRITENAME_TAB_BLACK;
				m_SpriteSpecialTabBG.depth = 39;
				if ( m_TabObjs[ 3 ].activeSelf )
				{
					m_SpriteLimitTabBG.spriteName = SPRITENAME_TAB_BLACK;
					m_SpriteLimitTabBG.depth = 39;
					m_TabLabels[ 3 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				}
				m_SpriteCPUTabBG.spriteName = SPRITENAME_TAB_YELLOW;
				m_SpriteCPUTabBG.depth = 42;
				m_TabLabels[ 0 ].color = CastleMainManager.SELECTED_TABTEXT_COLOR;
				m_TabLabels[ 1 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				m_TabLabels[ 2 ].color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
				m_List.CreateRegulationList( m_DispState , 0 , null );
				m_List.UpdateCard();
				break;

			case "Limit":
				if ( m_DispState == eDispState.eLimitMission )
				{
					return;
				}

				m_DispState = eDispState.eLimitMission;
				m_SelectedData = null;
				m_Info.UpdateData( null , null );
				m_List.SetSelectedData( null );
				m_List.UpdateSelectedDisp();

				LoadingIndicater.Instance.Activate( true );
				m_TouchBlocker.SetActive( true );
				KickBattleGetList();
				m_State = eState.eWaitBattleGetList_Limit;

				break;
		}

		// Runs right after the switch, before any requested list arrives; CallbackBattleGetList
		// runs it again with the new data.
		UpdateArrowDisp();
	}

	//リスト矢印の表示判定
	void UpdateArrowDisp()
	{
		// Arrows appear only when there are more than 3 regulations, so three or fewer fit without
		// scrolling.
		if ( m_List.GetRegulationCount() > 3 )
		{
			m_ArrowController.Disp();
		}
		else
		{
			m_ArrowController.Hide();
		}
	}

	/// <summary>
	/// 合戦選択
	/// </summary>
	/// <param name="go"></param>
	void OnClickListButton( GameObject go )
	{
		m_SelectedData = m_List.GetPushedButtonData( go );
		m_List.SetSelectedData( m_SelectedData );
		m_List.UpdateSelectedDisp();

		List<string> spNameList = new List<string>();
		foreach ( int spID in m_List.SPBushoList )
		{
			CardParam.Element busho = CardParam.Get( (CardParam.eID)spID );
			if ( busho != null )
			{
				spNameList.Add( CardUtil.RARITY_NAME[ busho.m_Rarity ] + " " + busho.m_Name );
			}
		}

		m_Info.UpdateData( m_SelectedData , spNameList );

		if ( TutorialMainManager.Instance != null )
		{
			// Advances the tutorial after a selection, so tutorial steps depend on this being
			// called.
			TutorialMainManager.Instance.gotoNextState();
		}
	}

	/// <summary>
	/// エントリーへ
	/// </summary>
	void OnClickEntryButton()
	{
		// Card capacity is the level's commander_max plus extra capacity. Example: 100 + 20 = 120,
		// so 120 cards may enter and 121 are refused.
		int unit_max = LevelParam.Get( UserDataManager.Instance.GetPlayerDataManager().level ).commander_max;
		unit_max += GlobalData.GetInstance().playerGet.extraCommanderCapacity;

		// The tutorial skips both the capacity check and the existing-entry check.
		if ( TutorialMainManager.Instance == null )
		{
			int cardNum = UserDataManager.Instance.GetCardManager().GetCardNum();
			if ( cardNum > unit_max )
			{
				ErrorWindow.Instance.SetText( "武将カード所持枠が一杯です。\n合成や売却でカードを\n減らしてください。" );
				ErrorWindow.Instance.Open();
				m_TouchBlocker.SetActive( true );
				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
				m_State = eState.eCommonError;
				return;
			}

			if ( BattleEntryInfo.isEntry == true )
			{
				// While another entry exists, only CPU types 3 to 9 may still be entered; normal,
				// special and limited battles are refused.
				if ( m_SelectedData.type < (int)eBattleType.eCPU_NormalMission || m_SelectedData.type >= (int)eDispState.eLimitMission )
				{
					CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
					ErrorWindow.Instance.SetText( "ほかの合戦にエントリー中です。\nエントリーできません。" );
					ErrorWindow.Instance.Open();
					m_TouchBlocker.SetActive( true );
					m_State = eState.eCommonError;
					return;
				}
			}
		}

		//Game
		PrefParam.Element pref = PrefParam.Get( (PrefParam.eID)UserDataManager.Instance.GetPlayerDataManager().pref );
		if ( pref == null || UserDataManager.Instance.GetPlayerDataManager().pref == -1 )
			pref = PrefParam.Get( PrefParam.eID.ePref_Tokyo );

		// A fresh object each time, so nothing from an earlier entry carries over.
		GlobalData.GetInstance().tempBattleEntryInfo = new GlobalData.TempBattleEntryInfo();
		GlobalData.GetInstance().tempBattleEntryInfo.regulation = m_SelectedData;
		if ( GlobalData.GetInstance().GetBattleCorps() == PrefParam.eCorps.e_East )
		{
			GlobalData.GetInstance().tempBattleEntryInfo.battleEntrySide = 1;
		}
		else
		{
			GlobalData.GetInstance().tempBattleEntryInfo.battleEntrySide = 2;
		}
		// The same 3 to 9 range marks a CPU battle, as in the entry check above.
		if ( m_SelectedData.type >= (int)eBattleType.eCPU_NormalMission && m_SelectedData.type < (int)eDispState.eLimitMission )
		{
			//CPU戦
			GlobalData.GetInstance().tempBattleEntryInfo.vsCPU = true;
		}
		else
		{
			GlobalData.GetInstance().tempBattleEntryInfo.vsCPU = false;
		}

		UnitEditManager.SetFriendUnitArray( null );
		m_State = eState.eWaitLoadAnim;
		// The owner receives eSortie only after the fade-in ends, through eWaitLoadAnim.
		m_NextAnswer = eAnswer.eSortie;
		LoadAnimManager.Instance.FadeIn();

		UserDataManager.Instance.GetPlayerDataManager().ResetSelectedUnitIDArray();

		if ( TutorialMainManager.Instance != null )
		{
			TutorialMainManager.Instance.gotoNextState();
		}
	}

	/// <summary>
	/// キャンセル
	/// </summary>
	void OnClickCancelButton()
	{
		m_TouchBlocker.SetActive( true );
		CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
		LoadingIndicater.Instance.Activate( true );

		GameServer.Battle.Cancel( ( rd ) =>
		{
			LoadingIndicater.Instance.Deactivate();
			m_TouchBlocker.SetActive( false );

			// Any failure just hides the black board and leaves local entry data untouched.
			if ( !rd.IsErrorHappened() )
			{
				RDHBattleCancel rdh = (RDHBattleCancel)rd;

				GameServer.eResult result = (GameServer.eResult)rdh.resultCode;
				if ( result == GameServer.eResult.SUCCESS )
				{
					// Local entry data is cleared only after the server confirms the cancel, then
					// the cards and info panel are redrawn.
					BattleEntryInfo.Clear( true );
					m_List.UpdateCard();
					m_Info.UpdateData( m_SelectedData , null );

					// The notice uses ErrorWindow and eCommonError, so a button press closes it
					// and returns to eMain.
					ErrorWindow.Instance.SetText( "合戦への参加を\n取り消しました" );
					ErrorWindow.Instance.Open();
					m_TouchBlocker.SetActive( true );
					m_State = eState.eCommonError;
				}
				else
				{
					CommonBlackBoardController.Instance.Hide();
				}
			}
			else
			{
				CommonBlackBoardController.Instance.Hide();
			}
		} , GameServer.eRetry.DialogCancel , null );
	}

	void OnClickFriendInfoButton()
	{
		OnClickMoveButton();
	}

	void OnClickInviteButton()
	{
		// Like the other navigation buttons, this sets eWaitLoadAnim and lets UpdateMain publish
		// the answer after the fade-in.
		m_State = eState.eWaitLoadAnim;
		m_NextAnswer = eAnswer.eInvite;
		LoadAnimManager.Instance.FadeIn();
	}

	void OnClickMoveButton()
	{
		m_State = eState.eWaitLoadAnim;
		m_NextAnswer = eAnswer.eBattle;
		LoadAnimManager.Instance.FadeIn();
	}

	void OnClickMemberInfoButton()
	{
		m_State = eState.eWaitLoadAnim;
		// Needs a selected regulation; its id is passed on for the member list.
		m_NextAnswer = eAnswer.eMemberInfo;
		//合戦レギュレーションのIDを渡す
		BattleEntryInfo.m_ReferenceFieldID = m_SelectedData.id;
		LoadAnimManager.Instance.FadeIn();
	}

	//観戦する
	void OnClickWatchingButton()
	{
		//データを設定
		BattleEntryInfo.Clear( false );

		// Watching stores the selected battle without an entry, so isEntry is false while the
		// battle screen opens.
		BattleEntryInfo.isEntry = false;
		BattleEntryInfo.battleFieldId = m_SelectedData.id;
		BattleEntryInfo.regulation = m_SelectedData;

		m_State = eState.eWaitLoadAnim;
		m_NextAnswer = eAnswer.eBattle;
		LoadAnimManager.Instance.FadeIn();
	}

	#endregion

	/// <summary>
	/// Converts each row of the local CPU battle table into a BattleRegulation shaped like server
	/// data, so the list and badge code handle both the same way.
	/// </summary>
	RDHTypes.BattleRegulation[] cpuBattleListToBattleRegulation()
	{
		//cpu_battle_listから合戦情報を作って返す
		List<cpu_battle_list.eID> idList = cpu_battle_list.GetIDList();
		int cpuBattleNum = idList.Count;

		PrefParam.Element pref = PrefParam.Get( (PrefParam.eID)UserDataManager.Instance.GetPlayerDataManager().pref );
		if ( pref == null || UserDataManager.Instance.GetPlayerDataManager().pref == -1 )
			pref = PrefParam.Get( PrefParam.eID.ePref_Tokyo );

		RDHTypes.BattleRegulation[] result = new RDHTypes.BattleRegulation[ cpuBattleNum ];
		cpu_battle_list.Element[] cpuBattleParamArray = new cpu_battle_list.Element[ cpuBattleNum ];

		for ( int i = 0; i < cpuBattleNum; ++i )
		{
			cpuBattleParamArray[ i ] = cpu_battle_list.Get( idList[ i ] );
			result[ i ] = new RDHTypes.BattleRegulation();
			result[ i ].battle_id = (int)idList[ i ];
			result[ i ].name = cpuBattleParamArray[ i ].m_Name;
			result[ i ].map_id = cpuBattleParamArray[ i ].m_MapID;
			result[ i ].initPosID = cpuBattleParamArray[ i ].m_InitPosID;
			result[ i ].clan2 = cpuBattleParamArray[ i ].m_ConstPos ? 1 : 0;
			// Table type 1, 2 and 3 become 3, 4 and 5 (m_Type + 3 - 1), the eCPU_* values that the
			// tab and entry checks look for.
			result[ i ].type = cpuBattleParamArray[ i ].m_Type + (int)eDispState.eCPUMission - 1;
			result[ i ].rule = cpuBattleParamArray[ i ].m_Rule;
			result[ i ].environment = (int)cpuBattleParamArray[ i ].m_Environment;
			result[ i ].turn_max = cpuBattleParamArray[ i ].m_Turn;
			result[ i ].lv_min = cpuBattleParamArray[ i ].m_LvMin;
			result[ i ].lv_max = cpuBattleParamArray[ i ].m_LvMax;
			result[ i ].cost = cpuBattleParamArray[ i ].m_CostMax;
			result[ i ].zeni = cpuBattleParamArray[ i ].m_Zeni;
			result[ i ].kome = cpuBattleParamArray[ i ].m_Kome;
			result[ i ].ryo = cpuBattleParamArray[ i ].m_Ryo;
			result[ i ].exp = cpuBattleParamArray[ i ].m_Exp;
			result[ i ].card_id = cpuBattleParamArray[ i ].m_CardID;
			//先攻
			//CPUの部隊は２になっているので、プレイヤーを先攻にする＝デフォルトのまま
			//クランセッティング(1)はプレイヤーを後攻＝順番を逆にする
			if ( cpuBattleParamArray[ i ].m_SideFirst == 3 )
			{
				// m_SideFirst 3 gives 1 to an East player and 2 to a West player, and 4 gives the
				// reverse. Since the player's side is 1 for East, value 3 makes the player's side
				// first and value 4 the other side; other values are copied as-is.
				if ( GlobalData.GetInstance().GetBattleCorps() == PrefParam.eCorps.e_East )
				{
					result[ i ].side_first = 1;
				}
				else
				{
					result[ i ].side_first = 2;
				}
			}
			else if ( cpuBattleParamArray[ i ].m_SideFirst == 4 )
			{
				if ( GlobalData.GetInstance().GetBattleCorps() == PrefParam.eCorps.e_East )
				{
					result[ i ].side_first = 2;
				}
				else
				{
					result[ i ].side_first = 1;
				}
			}
			else
			{
				result[ i ].side_first = cpuBattleParamArray[ i ].m_SideFirst;
			}
			result[ i ].description = cpuBattleParamArray[ i ].m_Description;
			// id mirrors battle_id, because member info and watching read id.
			result[ i ].id = result[ i ].battle_id;
			// CPU battles never expire: DateTime.MaxValue passes every now < end_date check.
			result[ i ].end_date = DateTime.MaxValue;
			result[ i ].battle_end_date = DateTime.MaxValue;

			// Counts the non-zero party slots, which gives the number of units on the opposing
			// side.
			int partyNum = 0;
			for ( int j = 0; j < cpuBattleParamArray[ i ].m_Party.Length; ++j )
			{
				if ( cpuBattleParamArray[ i ].m_Party[ j ] != 0 )
				{
					++partyNum;
				}
			}

			// The player's side gets m_UnitMax + 1 entry slots; the other side is filled exactly.
			// Example: East player, m_UnitMax 4, 3 non-zero party slots gives east_entries_max 5
			// and west entries 3 of 3.
			if ( GlobalData.GetInstance().GetBattleCorps() == PrefParam.eCorps.e_East )
			{
				result[ i ].east_unit_max = cpuBattleParamArray[ i ].m_UnitMax;
				result[ i ].east_entries_max = result[ i ].east_unit_max + 1;
				result[ i ].west_entries = partyNum;
				result[ i ].west_entries_max = partyNum;
			}
			else
			{
				result[ i ].west_unit_max = cpuBattleParamArray[ i ].m_UnitMax;
				result[ i ].west_entries_max = result[ i ].west_unit_max + 1;
				result[ i ].east_entries = partyNum;
				result[ i ].east_entries_max = partyNum;
			}
		}

		return result;
	}

	/// <summary>
	/// Builds one regulation from a single CPU table ID with the same field mapping as
	/// cpuBattleListToBattleRegulation; it is static and needs no instance.
	/// </summary>
	public static RDHTypes.BattleRegulation CreateBattleRegulationFromID( cpu_battle_list.eID eID )
	{
		PrefParam.Element pref = PrefParam.Get( (PrefParam.eID)UserDataManager.Instance.GetPlayerDataManager().pref );

		RDHTypes.BattleRegulation result = new RDHTypes.BattleRegulation();
		cpu_battle_list.Element param = cpu_battle_list.Get( eID );
		result.battle_id = (int)eID;
		result.name = param.m_Name;
		result.map_id = param.m_MapID;
		result.initPosID = param.m_InitPosID;
		result.clan2 = param.m_ConstPos ? 1 : 0;
		result.type = param.m_Type + (int)eDispState.eCPUMission - 1;
		result.rule = param.m_Rule;
		result.environment = (int)param.m_Environment;
		result.turn_max = param.m_Turn;
		result.lv_min = param.m_LvMin;
		result.lv_max = param.m_LvMax;
		result.cost = param.m_CostMax;
		result.zeni = param.m_Zeni;
		result.kome = param.m_Kome;
		result.ryo = param.m_Ryo;
		result.exp = param.m_Exp;
		result.card_id = param.m_CardID;

		//先攻
		//CPUの部隊は２になっているので、プレイヤーを先攻にする＝デフォルトのまま
		//クランセッティング(1)はプレイヤーを後攻＝順番を逆にする
		if ( param.m_SideFirst == 3 )
		{
			if ( GlobalData.GetInstance().GetBattleCorps() == PrefParam.eCorps.e_East )
			{
				result.side_first = 1;
			}
			else
			{
				result.side_first = 2;
			}
		}
		else if ( param.m_SideFirst == 4 )
		{
			if ( GlobalData.GetInstance().GetBattleCorps() == PrefParam.eCorps.e_East )
			{
				result.side_first = 2;
			}
			else
			{
				result.side_first = 1;
			}
		}
		else
		{
			result.side_first = param.m_SideFirst;
		}

		result.description = param.m_Description;
		result.id = result.battle_id;
		result.end_date = DateTime.MaxValue;
		result.battle_end_date = DateTime.MaxValue;

		int num = 0;
		for ( int j = 0; j < param.m_Party.Length; ++j )
		{
			if ( param.m_Party[ j ] != 0 )
			{
				++num;
			}
		}

		if ( GlobalData.GetInstance().GetBattleCorps() == PrefParam.eCorps.e_East )
		{
			result.east_unit_max = param.m_UnitMax;
			result.east_entries_max = result.east_unit_max + 1;
			result.west_entries = num;
			result.west_entries_max = num;
		}
		else
		{
			result.west_unit_max = param.m_UnitMax;
			result.west_entries_max = result.west_unit_max + 1;
			result.east_entries = num;
			result.east_entries_max = num;
		}

		return result;
	}

	/// <summary>
	/// The title return is allowed only in eMain, when no request, dialog or fade is pending.
	/// </summary>
	public bool IsReturnTitleEnable()
	{
		return m_State == eState.eMain;
	}

	/// <summary>
	/// Destroys the screen object and clears the singleton, so Instance returns null afterwards.
	/// </summary>
	public void DestructForReturnTitle()
	{
		if ( gameObject != null )
		{
			Destroy( gameObject );
			mInstance = null;
		}
	}

	#endregion
}
