/*
 * Runs a deck-editing screen in which cards from a scrolling list (m_IconList) are placed into
 * m_UnitFilledArray, a jagged array indexed as [deck page][slot] where slot 0 is the leader. Three
 * UnitObject panels show the current page and its two neighbours. Outside code calls Setup and
 * then UpdateMain every frame; UpdateMain first waits for a skill icon atlas to load and then
 * dispatches on m_State. NGUI press, drag, release and long-touch callbacks, plus button clicks,
 * edit the deck only while the state allows it, and they push every change back into the list's
 * "already placed" marks. Leaving, paging and the shown save paths check the cost limit and the
 * first deck's leader before writing to player data and local save. m_UnitFilledBackup holds the
 * last reflected copy, which is restored when the app is paused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//----------------------------------------------
// 城・編成時処理画面周りのプログラムです(・ω・)ﾉ
//----------------------------------------------
public class UnitEditManager : MonoBehaviour
{
	private const float	SELECT_MODE_MAGNITUDE = 20.0f;
	/// <summary>
	/// Total touch travel, in NGUI touch units, that a press on a deck slot must exceed in select
	/// mode before OnDragUnitIcon creates the floating drag icon. Shorter movements leave the
	/// gesture as a tap.
	/// </summary>
	private const float	DRAG_TOTAL_MAGNITUDE = 20.0f;

	/// <summary>
	/// Length of the page slide in unitsMove: t = elapsed / 0.1. At about 60 fps the slide
	/// therefore lasts roughly six frames before t passes 1 and the panels snap back.
	/// </summary>
	private const float	UNITS_MOVE_SEC = 0.1f;
	/// <summary>
	/// Horizontal spacing between page indicator dots, used by updatePageIndicater to lay the dots
	/// out around the centre.
	/// </summary>
	private const float	PAGE_SPRITE_WIDTH = 20f;

	/// <summary>
	/// Sprite names assigned in order to each panel's m_SpriteBattleSkillIcon entries once the
	/// skill atlas has loaded. Entry i lines up with entry i of upDownData, UPDOWN_TYPE and
	/// IS_CHECK_ZERO_TURN in SetSkillIconDisp, so all four need the same length (19) and the same
	/// order.
	/// </summary>
	readonly string[] IconSpriteName = new string[]
	{
		"UI_battle_stus_attackrstop",
		"UI_battle_stus_counterstop",
		"UI_battle_stus_skillstop",
		"UI_battle_stus_healstop",
		"UI_battle_stus_ichigeki",
		"UI_battle_stus_light",
		"UI_battle_stus_atk",
		"UI_battle_stus_def",
		"UI_battle_stus_move",
		"UI_battle_stus_range",
		"UI_battle_stus_turnheal",
		"UI_battle_stus_atkskill",
		"UI_battle_stus_spear",
		"UI_battle_stus_horse",
		"UI_battle_stus_arrow",
		"UI_battle_stus_gun",
		"UI_battle_stus_syuriken",
		"UI_battle_stus_gunhorse",
		"UI_battle_stus_skillspeed"
	};

	//===========================================================================================
	// タッチコントローラー
	//===========================================================================================
	private class TouchController
	{
		/// <summary>
		/// Gesture kind for a drag that begins on the deck panel. It stays eNone until the first
		/// drag event classifies the gesture, and it returns to eNone on release.
		/// </summary>
		public enum TouchState
		{
			eNone = 0,

			eScroll,
			eSelect,
		}

		/// <summary>
		/// Starts as eNone (the enum default), so the first drag after construction or Reset is
		/// always classified afresh.
		/// </summary>
		private TouchState m_eState;

		public TouchController()
		{
		}

		public void SetScroll()
		{
			m_eState = TouchState.eScroll;
		}
		public void SetSelect()
		{
			m_eState = TouchState.eSelect;
		}
		public void Reset()
		{
			m_eState = TouchState.eNone;
		}

		public bool IsNone()
		{
			return m_eState == TouchState.eNone;
		}
		public bool IsScroll()
		{
			return m_eState == TouchState.eScroll;
		}
		public bool IsSelect()
		{
			return m_eState == TouchState.eSelect;
		}

		public TouchState GetState()
		{
			return m_eState;
		}

	}

	/// <summary>
	/// One controller per manager, shared by OnDragUnitIcon (which classifies), OnReleaseUnitIcon
	/// and OnReleaseUnitWindow (which both reset it). A gesture keeps its scroll or select mode
	/// until release.
	/// </summary>
	private TouchController m_TouchController = new TouchController();

	// スクロールと選択を区別するため 
	private float SCROLL_MODE_MAGNITUDE = 55f;
	/// <summary>
	/// Magnitude of the first drag frame that chose the current TouchState. It is zeroed on every
	/// release.
	/// </summary>
	private float checkMagnitude;

	//===========================================================================================
	// 状態
	//===========================================================================================
	private enum eState
	{
		/// <summary>
		/// Each value picks a handler in UpdateMain's switch. eFriendMain, eWaitLimitInclease,
		/// eWaitAddDeckLimit and eDeckErrorRetry have cases that do no per-frame work, so only a
		/// callback or another method moves the state on from them.
		/// </summary>
		eSetup,
		eMain,
		eFriendSetup,
		eFriendMain,
		/// <summary>
		/// Entered by UnitPaging. unitsMove keeps the screen here until the slide finishes and then
		/// returns to eMain. Every edit handler checks for eMain, so input is ignored during the
		/// slide.
		/// </summary>
		eUnitsMove,
		eCommanderDetail,
		eConfirmLimitInclease,
		/// <summary>
		/// Waiting for the commander-capacity server response. The callback passed in
		/// confirmLimitInclease sets eMain in every branch.
		/// </summary>
		eWaitLimitInclease,
		eShortRyo,
		eConfirmAdult,
		eWaitLoadAnimForRyoShop,
		eWaitShopGetList,
		eRyoShop,
		eWaitLoadAnimCloseForRyoShopReturn,
		eWaitLoadAnimOpenForRyoShopReturn,
		eCardLimitOver,
		eErrorCommanderEnpty,
		eErrorEntryClosed,
		eErrorNormal,
		eWaitConfirmSortie,
		eWaitLoadAnim,
		eConfirmAddDeckLimit,
		eGemShopFlow,
		/// <summary>
		/// Waiting for the deck-capacity server response handled by callbackAddDeck, which moves on
		/// to eDeckAddEnd, eDeckError or eDeckErrorRetry.
		/// </summary>
		eWaitAddDeckLimit,
		eDeckError,
		eDeckErrorRetry,
		eDeckAddEnd,
	}
	/// <summary>
	/// Setup always overwrites this with eSetup or eFriendSetup, so the initial eMain only matters
	/// if UpdateMain runs before Setup.
	/// </summary>
	eState	m_State = eState.eMain;

	//===========================================================================================
	// スキル表示ボタン状態
	//===========================================================================================
	private enum SkillButton
	{
		eBattleSkill = 0,	//バトルスキル表示
		eCitySkill,			//都市スキル表示
	}
	/// <summary>
	/// Shared by all three panels. updateSkillDisp branches on it and updateSkillButton greys out
	/// whichever button matches it. Setup picks city mode when the search manager already has a
	/// selected entry.
	/// </summary>
	private SkillButton m_eSkillButton = SkillButton.eBattleSkill;

	private UIAtlas[] m_AtlasUnitIcon;

	// 編成画面オブジェクト
	public GameObject m_EditObject;

	//バトルユニット用
	[System.Serializable]
	public class UnitObject
	{
		/// <summary>
		/// One button per deck slot. UpdateUnitsDisp indexes entries 0 to GetDeckCardNum()-1, so
		/// the array needs at least that many entries. Entry 0 is the leader slot;
		/// GetPressedUnitIndex maps an object named "BaseIcon" to it.
		/// </summary>
		public UnitEditIconListButtonController[]	m_UnitDispArray;

		public UISprite		m_SpriteGeneralFrame;
		public UILabel[]	m_LabelLevel;
		public UILabel		m_LabelRarity;
		public UILabel		m_LabelUnitName;
		public UILabel		m_LabelSoldier;
		public UILabel		m_LabelAttack;
		public UILabel		m_LabelInteligence;
		public UILabel		m_LabelDefence;

		public UILabel				m_LabelBattleSkill;					//スキル
		public UISprite				m_SpriteSkillFrame;
		public GameObject			m_ObjBattleSkillTurn;				//スキルターン数表示用
		public UILabel				m_LabelBattleSkillTurn;				//スキルターン数
		/// <summary>
		/// The three arrays below are indexed in parallel with IconSpriteName. SetSkillIconDisp
		/// toggles m_ObjBattleSkillIcon[i] and tints m_SpriteBattleSkillIconFrame[i]; frame entries
		/// may be null and are skipped.
		/// </summary>
		public GameObject[]			m_ObjBattleSkillIcon;				//スキルアイコン表示用
		public UISprite[]			m_SpriteBattleSkillIconFrame;		//アイコンフレーム
		public UISprite[]			m_SpriteBattleSkillIcon;			//アイコン本体
		public UILabel				m_LabelSkillExplain;				//スキル説明
		public UISprite				m_SpriteJob;						//部隊編成用兵科アイコン

		public UIButton				m_CitySkillButton;					//都市スキル表示切替ボタン
		public UIButton				m_BattleSkillButton;				//バトルスキル表示切替ボタン
		public UISprite				m_CitySkillSprite;					//都市スキルスプライト
		public UISprite				m_BattleSkillSprite;				//バトルスキルスプライト
		public UISprite				m_SkillTypeSprite;					//types of skill sprites

		/// <summary>
		/// Last skill level shown on this panel. updateSkillDisp plays the level-up tween only when
		/// the new level is above this value. AddUnitData and TradeUnitData zero panel 1's buffer
		/// when a different card becomes leader, so the next comparison starts from 0.
		/// </summary>
		private int m_SkillLvBuf;
		public int skillLvBuf
		{
			get { return m_SkillLvBuf; }
			set { m_SkillLvBuf = value; }
		}

		/// <summary>
		/// Last skill point value shown. updateSkillDisp bounces the turn label only when the new
		/// value is below both this and the leader's solo value.
		/// </summary>
		private int m_SkillPointBuf;
		public int skillPointBuf
		{
			get { return m_SkillPointBuf; }
			set { m_SkillPointBuf = value; }
		}

	}

    //バトルユニットオブジェクト
    public UnitObject[] m_UnitObjectArray;


	// 所持コスト
	public UILabel		m_LabelCost;

	// デッキ容量
	public UILabel		m_LabelDeck;

	// ユニットドラッグ用パネル
	public UIPanel		m_UnitsPanel;

	// 選択中デッキオブジェクト	
	public GameObject	m_Units;

	// ページ指示スプライト
	public UISprite[]	m_PageIndicateSpriteArray;

	// 決定ボタン
	public UIButton		m_ButtonDecide;
	readonly string	PAGEON_TEXTURENAME	= "UI_main_window_page_00";
	readonly string	PAGEOFF_TEXTURENAME	= "UI_main_window_page_01";
	/// <summary>
	/// Width of one page slide. UnitPaging negates it for bNext, so going "next" moves m_Units
	/// toward x = +467 while decrementing the page, and going back moves it toward -467.
	/// </summary>
	readonly Vector3 UNITS_MOVE = new Vector3(-467.0f, 0.0f, 0.0f);
	/// <summary>
	/// Target offset for the current slide; unitsMove scales it by t each frame.
	/// </summary>
	Vector3 m_UnitsMove = Vector3.zero;
	/// <summary>
	/// Seconds elapsed in the current slide. UnitPaging resets it to 0 and unitsMove advances it by
	/// Time.deltaTime.
	/// </summary>
	float m_UnitsMoveSec;

	/// <summary>
	/// Index of the deck being edited and shown on panel 1. UnitPaging wraps it into 0 to
	/// deckNum-1, and it is written back to selectedUnitID on exit.
	/// </summary>
	int	m_CurrentPage;

	//引継ぎ反映処理用デッキデータ
	CardData[][]	m_UnitFilledArray;
	/// <summary>
	/// Slot-by-slot copy of the deck references, refreshed by reflectionUnitFill and restored by
	/// RevertUnitFilledArray. createDeckData allocates it only on the branch where player data
	/// already had decks.
	/// </summary>
	CardData[][]	m_UnitFilledBackup;

	/// <summary>
	/// Static friend-deck source. When it is non-null, Setup, createDeckData and most handlers
	/// switch to friend mode: the array is shown as is, edit buttons are hidden, neighbour panels
	/// are not drawn and nothing is saved. Because it is static, it stays set across instances
	/// until SetFriendUnitArray(null) is called.
	/// </summary>
	static CardData[][]	m_FriendUnitArray = null;

	// スクリーン中心位置
	private Vector3 m_ScreenCenter;

	// 総大将変更可否
	private bool m_bChangeLeader = true;

	// ソート状態
	private UnitEditListController.eSortState m_SortState;

	// 総大将フレーム
	private readonly string TEXTURE_NAME_FRAME_NORMAL = "UI_icon_select_bg_01";
	/// <summary>
	/// Leader frame used when the leader's limitBreakNum is above 0; otherwise
	/// TEXTURE_NAME_FRAME_NORMAL is used.
	/// </summary>
	private readonly string TEXTURE_NAME_FRAME_LIMIT_BREAK = "UI_icon_select_bg_02";

	//自動編成項目ウィンドウ
	public CardEnpowerAutoStateSelectWindow	m_AutoSelect;
	/// <summary>
	/// Checkbox sprite names that UpdateAutoStateDisp uses to show each auto-fill option as on or
	/// off.
	/// </summary>
	readonly string	AUTOSTATE_ENABLED_TEXTURENAME	= "UI_main_check_setting_01";
	readonly string	AUTOSTATE_DISABLED_TEXTURENAME	= "UI_main_check_setting_00";
	public UISprite[]					m_SpriteAutoStateArray;
	/// <summary>
	/// One flag per auto-fill checkbox. OnClickAutoButton reads index 2 (allow rarity 2) and index
	/// 3 (allow rarity 3 and above), so the array must have at least four entries. The array is
	/// replaced wholesale when the option window is confirmed.
	/// </summary>
	bool[]								m_bAutoStateArray;

	//武将リストコントローラ
	public UnitEditListController m_IconList;

	//ソートウィンドウ
	public UnitEditSortSelectController m_SortSelect;
	/// <summary>
	/// Set in Awake and cleared by DestructForReturnTitle. With several instances, the most
	/// recently awakened one is returned.
	/// </summary>
	public static UnitEditManager mInstance = null;
	public static UnitEditManager Instance {
		get {
			return mInstance;
		}
	}

	//武将詳細ウィンドウ
	public UnitEditDetailWindowController m_DetailWindow;
	
	// 選択中ソートタイプ
	public UILabel m_LabelSortType;
	

	// 矢印コントローラー
	public ListArrowController m_ArrowController;

	// カード枚数表示オブジェ
	public GameObject m_CardNumObject;

	// ログ表示
	public CastleBottomTextController m_Terop;

	//選択されている武将詳細データ
	private CardData m_SelectedCardData;

	/// <summary>
	/// Scene object assigned in the inspector.
	/// </summary>
	public GameObject m_MainUnitBalloon;

	/// <summary>
	/// Collider that swallows touches while a dialog, shop or server call is in progress. Each path
	/// that returns to eMain disables it again.
	/// </summary>
	public Collider m_TouchBlocker;

	//ドラッグ中アイコンprefab
	public GameObject m_DragIconPrefab;

	//ドラッグ中アイコン
	private GameObject m_DragIcon;

	// 押されたオブジェクト
	private GameObject m_PressedObject;

	// 引っ張ったオブジェクト（押したオブジェと別にしたのは消しても参照保持するため）
	private CardData m_DraggingUnitData;

	// ドラッグ開始位置（ドラッグのスクリーン位置→ローカル位置に変換する時に使用）
	private Vector3 m_DragStartedPos;

	// ドラッグ中かどうか
	private bool m_bDragStarted;

	// クリック有効フラグ
	private bool m_bClickEnabled;

	// デッキ編成開いた時に画面をまたいで一回めくったか
	private bool m_bFlicked;

	// 編成終了実行した時の分岐用
	private int m_MoveState = -1;
	/// <summary>
	/// Value waitLoadAnim copies into m_MoveState once the fade-in completes. Outside code polls
	/// m_MoveState through GetMoveState, and -1 means the editor keeps running.
	/// </summary>
	private int m_NextMoveState = -1;

	//----------------------------------------------
	// セットアップ前処理(・ω・)ﾉ
	//----------------------------------------------
	private void Awake()
	{
		// Registers this instance for the static Instance accessor before any Start or Setup runs.
		mInstance = this;
	}


	/// <summary>
	/// Chooses how OnClickReturnButton leaves the screen: by fading in and deferring the move
	/// state, or by setting the move state at once.
	/// </summary>
	private bool m_bSortie;
	public void SetSortie( bool flg )
	{
		m_bSortie = flg;
	}

	/// <summary>
	/// Must be called before Setup for friend mode to take effect, because createDeckData and Setup
	/// read the array immediately. Passing null restores normal editing on the next Setup.
	/// </summary>
	public static void SetFriendUnitArray( CardData[][] array )
	{
		m_FriendUnitArray = array;
	}
	
	//----------------------------------------------
	// セットアップ(・ω・)ﾉ
	//----------------------------------------------
	public void Setup()
	{
		// Builds m_UnitFilledArray and sets m_CurrentPage first, because every display step below
		// reads both.
		createDeckData();

			//バトルユニット表示オブジェクト隠し
			foreach( UnitObject unitObj in m_UnitObjectArray )
				unitObj.m_SpriteJob.gameObject.SetActive( false );

			// 画面中心位置
			m_ScreenCenter = new Vector3( Screen.width, Screen.height, 0f );
			// Half the screen size in UI units. For example, 1280x720 with a pixel adjustment of 1
			// gives (640, 360). OnPressListButton subtracts this from touch positions to get
			// coordinates relative to the screen centre.
			m_ScreenCenter *= UIRoot.GetPixelSizeAdjustment(base.gameObject) * 0.5f;

		// Normal mode builds the list with the remembered sort and then marks cards already placed
		// in any deck. Friend mode uses the other SetUp overload sorted by level and hides the
		// card count display.
		if( m_FriendUnitArray == null )
		{
			// リスト作成  
		    m_IconList.SetUp( m_SortState );
			// 編成中リスト設定 
		    m_IconList.SetSortieCardArray( CreateSortieCardArray() );

		    //リスト中選択済みオーバーレイの設定
		    m_IconList.UpdateSelectedDisp();

			m_CardNumObject.SetActive( true );
		}
		else
		{
			// リスト作成  
			m_IconList.SetUp( true, UnitEditListController.eSortState.eLevel );
			m_CardNumObject.SetActive( false );
		}

		//リスト送り矢印の表示非表示判定
		if ( m_IconList.GetCardDataArray().Length > 20 )
			m_ArrowController.Disp();
		else
			m_ArrowController.Hide();

		//ページ表示
		updatePageIndicater();

		// Each slot button must run Setup before UpdateUnitsDisp calls UpdateData on it.
		foreach( UnitObject obj in m_UnitObjectArray ) {
			foreach( UnitEditIconListButtonController card in obj.m_UnitDispArray )
				card.Setup();
		}

		//都市スキルが初期で選択されているか
    	if( UserDataManager.Instance.GetSearchManager().GetSelectedData() != null )
			m_eSkillButton = SkillButton.eCitySkill;
		else
			m_eSkillButton = SkillButton.eBattleSkill;


		// Runs after m_eSkillButton is chosen, because updateSkillDisp and updateSkillButton
		// inside it branch on that value.
		UpdateUnitsDisp();

		//初期化選択状態は中央のみ
		m_bAutoStateArray = new bool[m_SpriteAutoStateArray.Length];
		// Only option index 1 starts checked. With four checkboxes the flags become {false, true,
		// false, false}, so rarity 2 and rarity 3+ cards are excluded from auto-fill by default.
		for( int i = 0; i < m_bAutoStateArray.Length; i++ )
		{
			m_bAutoStateArray[i] = ( i == 1 ) ? true : false;
		}

		UpdateAutoStateDisp();

		// The first UpdateMain after Setup runs setup() or friendSetup(). Each starts the fade-out
		// if a fade-in finished and then enters the matching main state.
		if( m_FriendUnitArray == null )
			m_State = eState.eSetup;
		else
			m_State = eState.eFriendSetup;

		// -1 tells the polling caller that no exit has been requested.
		m_MoveState = -1;
		m_bFlicked = false;

		m_Terop.UpdateText( clsCastleManage.eState.UnitEdit );

		//チュートリアルでは編成開いた時はランク順に並び替える
		if( TutorialMainManager.Instance != null )
		{
			//ソート
			m_SortState = UnitEditListController.eSortState.eRarity;
			// The tutorial forces a rarity sort and stores it in m_SortState, so later SetUp calls
			// (for example from RevertUnitFilledArray) keep it.
			m_SortSelect.SetSortState( m_SortState );
    		m_IconList.Sort( m_SortState );

	        //表示切替
			m_LabelSortType.text = UnitEditListController.SORTTYPE[(int)m_SortState];
	        m_IconList.UpdateSelectedDisp();

			//ドラッグブロック
			m_IconList.m_DraggablePanel.enabled = false;

			// Long touch is turned off on the first two list buttons during the tutorial, and both
			// are turned back on outside it.
			if( m_FriendUnitArray == null )
			{
				//ロングタッチを無効にする
				m_IconList.m_ButtonIconArray[0].GetComponentInChildren<LongTouchEventListener>().enabled = false;
				// The first two list buttons lose long touch here, so tapping them in the tutorial
				// cannot open the detail window. The else branch below turns long touch back on
				// for the same two buttons.
				m_IconList.m_ButtonIconArray[1].GetComponentInChildren<LongTouchEventListener>().enabled = false;
			}
		}
		else
		{
			// List scrolling is re-enabled outside the tutorial, because a previous tutorial visit
			// may have left it off.
			m_IconList.m_DraggablePanel.enabled = true;

			if( m_FriendUnitArray == null )
			{
				//ロングタッチを有効にする
				m_IconList.m_ButtonIconArray[0].GetComponentInChildren<LongTouchEventListener>().enabled = true;
				m_IconList.m_ButtonIconArray[1].GetComponentInChildren<LongTouchEventListener>().enabled = true;
			}

		}

		// Starts the asynchronous atlas load. UpdateMain polls it and blocks the state machine
		// until it is ready.
		LoadSkillIconAtlas();

		// Shows or hides the searching overlay for the starting page.
		updateSearchDisp();

		updateDeckNum();
	}

	//--------------------------------------------------------------------------------
	private uint	m_skillIconHandle;
	private bool	m_loadSkillIcon;
	private void LoadSkillIconAtlas()
	{
		int _resourceIndex = 0;
			
		// The returned handle is kept so that UpdateMain can wait on it and DestroySkillIconAtlas
		// can release it.
		m_skillIconHandle = DynamicAssetMaker.Instance.CreateAtlas( "SkillIcon/SkillIcon", _resourceIndex, AtlasDynamicMaker.eLoadType.ABWithTXT, clsCommonDefine.eRenderOrder.CommonTexLow, 512, 512, 0,AtlasDynamicMaker.eShader.ZOff);

		// Tells UpdateMain to wait for and apply the atlas before running any state handler.
		m_loadSkillIcon = true;
	}


	//選択中引き継ぎデータにシティユニットデータをぶっこむ
	public void createDeckData( bool bResetPage = true )
	{
		// deckNum is the number of deck pages and deckCardNum the number of slots per deck; both
		// size the arrays built below.
		int deckNum = GlobalData.GetInstance().GetDeckNum();
		int deckCardNum = GlobalData.GetInstance().GetDeckCardNum();

		// Edit buttons are shown only when no friend array is set.
		foreach( GameObject go in m_EditButtonArray )
			go.SetActive( m_FriendUnitArray == null );

		// Each rebuild allows leader edits again. AddUnitData, RemoveUnitData and TradeUnitData
		// all check this flag before touching slot 0.
		m_bChangeLeader = true;

		// 作成
		if( m_FriendUnitArray != null )
		{
			// Friend mode shares the static array itself rather than a copy, and starts on page 0
			// when a reset is requested.
			m_UnitFilledArray = m_FriendUnitArray;

			if( bResetPage )
				m_CurrentPage = 0;
		}
		else
		{
			// The tutorial ignores saved decks, so it always takes the empty-deck branch below.
			if( TutorialMainManager.Instance != null )
			{
				// チュートリアル中
				m_UnitFilledArray = null;
			}
			else
			{
				m_UnitFilledArray = UserDataManager.Instance.GetPlayerDataManager().unitDataArray;
			}
			// No saved decks: deckNum empty decks of deckCardNum null slots are created.
			// m_UnitFilledBackup is not allocated on this branch.
			if( m_UnitFilledArray == null || m_UnitFilledArray.Length <= 0 )
			{
				// 新規
				m_UnitFilledArray = new CardData[deckNum][];
				for( int i = 0; i < deckNum; ++i )
				{
					m_UnitFilledArray[i] = new CardData[deckCardNum];

					for( int j = 0; j < deckCardNum; ++j )
					m_UnitFilledArray[i][j] = null;
				}
			}
			else
			{
				// Saved decks are copied into arrays sized to the current deck and slot counts, so
				// missing decks or slots become null and extra saved slots are dropped. For
				// example, 2 saved decks of 5 slots with current counts of 3 and 6 give decks 0
				// and 1 copied with slot 5 null, and deck 2 entirely null.
				int dataDeckNum = m_UnitFilledArray.Length;
				CardData[][] unitFilledArrayBuf = UserDataManager.Instance.GetPlayerDataManager().unitDataArray;
				// The three new arrays hold the same CardData references in separate slot arrays.
				// Edits to m_UnitFilledArray therefore do not appear in the backup or in player
				// data until they are written back.
				CardData[][] reWriteArray = new CardData[deckNum][];
				m_UnitFilledArray = new CardData[deckNum][];
				m_UnitFilledBackup = new CardData[deckNum][];
				
				//引継ぎデータの調整後データを新たに作成
				for( int i = 0; i < deckNum; ++i )
				{
					reWriteArray[i] = new CardData[deckCardNum];
					m_UnitFilledArray[i] = new CardData[deckCardNum];
					m_UnitFilledBackup[i] = new CardData[deckCardNum];

					//引継ぎデータにデッキがある場合
					if( i < dataDeckNum && unitFilledArrayBuf[i] != null )
					{
						for( int j = 0; j < reWriteArray[i].Length; ++j )
						{
							//引継ぎ中配列の要素数内か
							if( j < unitFilledArrayBuf[i].Length )
							{
								//データが入っていた場合、そのままぶち込み
								reWriteArray[i][j] = unitFilledArrayBuf[i][j];
								m_UnitFilledArray[i][j] = unitFilledArrayBuf[i][j];
								m_UnitFilledBackup[i][j] = unitFilledArrayBuf[i][j];
							}
							else
							{
								//データが入っていない場合はnullを流し込み
								reWriteArray[i][j] = null;
								m_UnitFilledArray[i][j] = null;
								m_UnitFilledBackup[i][j] = null;
							}
						}
					}
					//引継ぎのデッキが足りない、もしくはnullならすべてnullを流し込み
					else
					{
						for( int j = 0; j < reWriteArray[i].Length; ++j )
						{
							reWriteArray[i][j] = null;
							m_UnitFilledArray[i][j] = null;
							m_UnitFilledBackup[i][j] = null;
						}
					}
				}
				
				//プレイヤーデータに反映
				UserDataManager.Instance.GetPlayerDataManager().unitDataArray = reWriteArray;
			}

			// Restores the page that was open last time. Pass false to keep the current page, as
			// callbackAddDeck does after adding a deck.
			if( bResetPage )
				m_CurrentPage = UserDataManager.Instance.GetPlayerDataManager().selectedUnitID;
		}
	}

	//----------------------------------------------
	// 更新処理(・ω・)ﾉ
	//----------------------------------------------
	public void UpdateMain()
	{ 
		// One-time step after Setup. Returning until Sync succeeds keeps every state handler from
		// running while the atlas loads.
		if( m_loadSkillIcon == true )
		{
			if( !DynamicAssetMaker.Instance.Sync( m_skillIconHandle ) )
				return;

			// Only the first atlas of the set is used, for both the frames and the icons.
			UIAtlas[] m_pAtlas = DynamicAssetMaker.Instance.GetAtlasArray( m_skillIconHandle );

			foreach( UnitObject obj in m_UnitObjectArray ) {
				//まずスキルの枠
				foreach (UISprite _frame in obj.m_SpriteBattleSkillIconFrame)
				{
					if( _frame == null )
						continue;
					_frame.atlas = m_pAtlas[0];
				}

				// cnt walks IconSpriteName in step with each panel's icon array, so an icon array
				// may hold at most 19 entries.
				int cnt = 0;
				foreach( UISprite _spBase in obj.m_SpriteBattleSkillIcon )
				{
					_spBase.atlas = m_pAtlas[0];
					_spBase.spriteName = IconSpriteName[ cnt ];
					// Sets the native sprite size and then halves the scale; a 64x64 sprite, for
					// example, ends up drawn at 32x32.
					_spBase.MakePixelPerfect();
					_spBase.transform.localScale
						= new Vector3( _spBase.transform.localScale.x / 2.0f,
						              _spBase.transform.localScale.y / 2.0f,
						              1.0f );

					cnt++;
				}

			}

			// Cleared so the atlas is applied only once per Setup.
			m_loadSkillIcon = false;
		}

		// Per-frame dispatch. Only eMain does input-related work here; the other handlers poll
		// windows, fades or the shop and move m_State on when they finish.
		switch( m_State )
		{
		case eState.eSetup:
			// 編成準備 
			setup(); 
			break;
		case eState.eMain:
			// 編成ＭＡＩＮ 
			main(); 
			break;
		case eState.eFriendSetup:
			// 援軍編成準備 
			friendSetup(); 
			break;
		case eState.eFriendMain:
			// 援軍編成ＭＡＩＮ 
			break;
		case eState.eCommanderDetail:
			// 武将詳細 
			commanderDetail(); 
			break;
		case eState.eUnitsMove:
			// 編成移動 
			unitsMove(); 
			break;
		case eState.eConfirmLimitInclease:
			// 枠数追加確認
			confirmLimitInclease(); 
			break;
		case eState.eWaitLimitInclease:
			break;
		case eState.eShortRyo:
			// 宝玉不足確認 
			shortRyo(); 
			break;
		case eState.eConfirmAdult:
			// 購入確認成人確認 
			confirmAdult(); 
			break;
		case eState.eWaitLoadAnimForRyoShop:
			// 宝玉ショップ終了待 
			waitLoadAnimForRyoShop(); 
			break;
		case eState.eWaitShopGetList:
			// 宝玉ショップ開く待 
			waitShopGetList(); 
			break;
		case eState.eRyoShop:
			// 宝玉ショップ中 
			ryoShop(); 
			break;
		case eState.eWaitLoadAnimCloseForRyoShopReturn:
			// 宝玉ショップ戻る終了待 
			waitLoadAnimCloseForRyoShopReturn(); 
			break;
		case eState.eWaitLoadAnimOpenForRyoShopReturn:
			// 宝玉ショップ戻る開く待 
			waitLoadAnimOpenForRyoShopReturn(); 
			break;
		case eState.eCardLimitOver:
			// 武将数超過エラー
			errorDialog(); 
			break;
		case eState.eErrorNormal:
			//エラーポップ
			errorDialog();
			break;
		case eState.eWaitLoadAnim:
			//読み込み中(バトル合戦時)
			waitLoadAnim(); 
			break;
		case eState.eConfirmAddDeckLimit:
			//編成ボックス追加
			confirmDeckLimit();
			break;
		case eState.eWaitAddDeckLimit:
			//通信待機
			break;
		case eState.eGemShopFlow:
			//宝玉ショップ
			gemShopFlow();
			break;
		case eState.eDeckError:
			//エラー
			if( m_Dialog.UpdateMain() )
			{
				m_TouchBlocker.enabled = false;
				CommonBlackBoardController.Instance.Hide();
				m_State = eState.eMain;
			}
			break;
		case eState.eDeckErrorRetry:
			//リトライ
			break;
		case eState.eDeckAddEnd:
			//ボックス追加完了通知ポップ
			deckAddEnd();
			break;
		}
	}

	private void UpdateAutoStateDisp()
	{
		// m_bAutoStateArray must be at least as long as the sprite array. This also holds after it
		// is replaced by the option window's result.
		for( int i = 0; i < m_SpriteAutoStateArray.Length; i++ )
		{
			m_SpriteAutoStateArray[i].spriteName = ( m_bAutoStateArray[i] ) ? AUTOSTATE_ENABLED_TEXTURENAME : AUTOSTATE_DISABLED_TEXTURENAME;
		}
	}


	//----------------------------------------------
	//状態戻し(・ω・)ﾉ
	//----------------------------------------------
	public void Delete()
	{
		
		// In normal mode the decks and current page are written back. The Clone is shallow: the
		// outer array is new, but the per-deck slot arrays are shared with m_UnitFilledArray.
		if( m_FriendUnitArray == null )
		//援軍でない場合はデッキや選択中ページをプレイヤーデータに反映
		{
			PlayerDataManager pdm = UserDataManager.Instance.GetPlayerDataManager();
			pdm.unitDataArray = (CardData[][]) m_UnitFilledArray.Clone();
			pdm.selectedUnitID = m_CurrentPage;
		}

		//スキルアイコンを閉じる
		DestroySkillIconAtlas();

		// Releases the list, then resets the state and move state so a later Setup starts from a
		// clean state.
		m_IconList.Delete();
		m_State = UnitEditManager.eState.eSetup;
		m_MoveState = -1;
	}

	private void AddUnitData( CardData data )
	{
		// Index -1 means "first free slot that may take the card".
		AddUnitData( data, -1 );
	}

	// 武将追加 
	private void AddUnitData( CardData data, int index )
	{ 
		int deckCardNum = GlobalData.GetInstance().GetDeckCardNum();

		// 既にセットされている場合はとりあえずそこに入れちゃう
		if( index >= 0 && m_UnitFilledArray[ m_CurrentPage ][ index ] != null && m_UnitFilledArray[ m_CurrentPage ][ index ].managementID != 0 )
		{
			//総大将の場合、変更不可
			bool bNoErrorChangeSoutaisyou = true;
			if( index == 0 && m_bChangeLeader == false )
				bNoErrorChangeSoutaisyou = false;

			if( bNoErrorChangeSoutaisyou == true )
			{
				//武将を総大将にセットする場合、スキルのバッファをクリア
				if( ( index == 0 ) && m_UnitFilledArray[ m_CurrentPage ][ index ].managementID != data.managementID )
				{
					//武将バッファクリア
					m_UnitObjectArray[1].skillLvBuf = 0;
					m_UnitObjectArray[1].skillPointBuf = 0;
				}
				// The replaced card simply leaves the deck; it is not moved to another slot.
				m_UnitFilledArray[ m_CurrentPage ][ index ] = data;
			}
			
		}
		else
		{
			// The scan stops at the first null or id-0 slot that may take the card. With index 5
			// and slots [L, A, null, null, null, null], the card lands in slot 2, not slot 5. Slot
			// 0 is never used when a positive index was given.
			for( int i = 0; i < deckCardNum; ++i )
			{
				if( m_UnitFilledArray[ m_CurrentPage ][ i ] == null || m_UnitFilledArray[ m_CurrentPage ][ i ].managementID == 0 )
				{
					// もうセット済み
					if( m_UnitFilledArray[ m_CurrentPage ][ i ] == data )
						return;

					// 総大将領域に他の武将を入れようとしたので入れさせない
					if( ( i == 0 && index > 0 ) )
						continue;

					if( i == 0 && m_bChangeLeader == false )
						continue;
					
					m_UnitFilledArray[ m_CurrentPage ][ i ] = data;

					break;
				}
			}
		}

        // Rebuilds the list's placed-card marks from every deck, because the list shows placement
        // across all pages.
        m_IconList.SetSortieCardArray( CreateSortieCardArray() );
    }

	//武将破棄
	private void RemoveUnitData( CardData data )
	{
		// Removes the first slot on the current page that matches by reference or by managementID,
		// then shifts later slots left. For example, [L, A, B, C, null] minus A gives [L, B, C,
		// null, null]. data must be non-null, because its managementID is read whenever a slot is
		// not the same object.
		int deckCardNum = GlobalData.GetInstance().GetDeckCardNum();
		bool bRemove = false;

		for( int i = 0; i < deckCardNum; ++i )
		{
			if( bRemove == false )
			{
				// After a removal, every later iteration takes the else branch and shifts that
				// slot one place left.
				if( m_UnitFilledArray[ m_CurrentPage ][ i ] == data || ( m_UnitFilledArray[ m_CurrentPage ][ i ] != null && m_UnitFilledArray[ m_CurrentPage ][ i ].managementID == data.managementID ) )
				{
					//総大将は変更可能な場合のみ破棄
					if( ( i == 0 && m_bChangeLeader == true ) || i > 0 )
					{
						// The leader slot is cleared only when leader changes are allowed, and
						// non-leader slots always are. A match in a locked leader slot removes
						// nothing.
						m_UnitFilledArray[ m_CurrentPage ][ i ] = null;
						bRemove = true;
					}

					//総大将の場合は詰めない
					if( i == 0 )
						break;
				}
			}
			else//破棄データよりも後を左に詰める
			{
				// Each shift copies slot i into slot i-1. The last slot of the deck array is then
				// set to null, so no card appears twice.
				m_UnitFilledArray[ m_CurrentPage ][ i - 1 ] = m_UnitFilledArray[ m_CurrentPage ][ i ];

			   //最後の要素は空にする
				if( i == ( m_UnitFilledArray[ m_CurrentPage ].Length - 1 ) )
					m_UnitFilledArray[ m_CurrentPage ][ i ] = null;
			}
		}

        m_IconList.SetSortieCardArray( CreateSortieCardArray() );
    }
	
	
	
	//移動先の武将と現在選択の武将を入れ替える(・ω・)ﾉ
	private void TradeUnitData( int dept, int dest )
	{
		//元が空の場合処理をしない
		if( m_UnitFilledArray[ m_CurrentPage ][ dept ] == null || m_UnitFilledArray[ m_CurrentPage ][ dept ].managementID == 0 )
			return;

		//武将バッファクリア
		if( dest == 0 )
		{
			// A move into the leader slot zeroes panel 1's skill buffers, as AddUnitData does.
			m_UnitObjectArray[1].skillLvBuf = 0;
			m_UnitObjectArray[1].skillPointBuf = 0;
		}

		//移動先が空の場合
		if( m_UnitFilledArray[ m_CurrentPage ][ dest ] == null || m_UnitFilledArray[ m_CurrentPage ][ dest ].managementID == 0 )
		{
			//コピーしておく
			CardData data = m_UnitFilledArray[ m_CurrentPage ][ dept ];

			//とりあえず移動前の武将を破棄
			RemoveUnitData( m_UnitFilledArray[ m_CurrentPage ][ dept ] );

			//表示しているデータのIndexにセット
			AddUnitData( data, dest );
		}//移動先に武将が居る場合はそこだけ交換
		else
		{
			//総大将の場合、交換不可
			if( m_bChangeLeader == false )
			{
				// With a locked leader, swaps that involve slot 0 are refused.
				if( dept == 0 || dest == 0 )
					return;
			}

			//武将交換
			CardData data = m_UnitFilledArray[ m_CurrentPage ][ dept ];

			// Both slots are occupied, so the two references are swapped with no compaction.
			m_UnitFilledArray[ m_CurrentPage ][ dept ] = m_UnitFilledArray[ m_CurrentPage ][ dest ];

			m_UnitFilledArray[ m_CurrentPage ][ dest ] = data;

		}
	}

	//編成中リスト生成(・ω・)ﾉ
	private CardData[] CreateSortieCardArray()
	{
		// Flattens every deck page-major, nulls included. Two decks of three slots give six
		// entries, and the list uses them to mark which cards are placed anywhere.
		List<CardData> list = new List<CardData>();
		for( int i = 0; i < m_UnitFilledArray.Length; ++i )
		{
			for( int j = 0; j < m_UnitFilledArray[i].Length; ++j )
			{
				list.Add( m_UnitFilledArray[i][j] );
			}
		}
		return list.ToArray();
	}

	//----------------------------------------------
	//戻るボタン
	//----------------------------------------------
	private void OnClickReturnButton()
	{
		// The checks apply in normal mode only. A total cost for the current page above the
		// level's cost_max shows an error. On page 0, an empty leader in deck 0 shows another
		// error. Either error stops the exit.
		if( m_FriendUnitArray == null )
		{
			//LVから編成コスト上限を取る
			LevelParam.Element currLevelData = LevelParam.Get( UserDataManager.Instance.GetPlayerDataManager().level );
			// CalcCurrentCost sums only the deck on the current page.
			if( CalcCurrentCost() > currLevelData.cost_max )
			{
				ErrorWindow.Instance.SetText( "部隊の合計コストが\n最大値を超えています。\n編成を変えてください。" );
				ErrorWindow.Instance.Open();
				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
				
				// eErrorNormal is handled by errorDialog, which waits for the error window to
				// close, then re-enables input and returns to eMain.
				m_State = eState.eErrorNormal;
				m_TouchBlocker.enabled = true;
				SoundManager.Instance.PlaySe( 2, 1f, 1f );
				return;
			}
			
			//第一部隊
			if( m_CurrentPage == 0 )
			{
				if( m_UnitFilledArray[0][0] == null || m_UnitFilledArray[0][0].managementID == 0 )
				{
					ErrorWindow.Instance.SetText( "第一部隊の総大将は\n空にできません。\n総大将を設定してください。" );
					ErrorWindow.Instance.Open();
					CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
					
					m_State = eState.eErrorNormal;
					m_TouchBlocker.enabled = true;
					SoundManager.Instance.PlaySe( 2, 1f, 1f );
					return;
				}
			}
			
			//次回引継ぎ用にデータ保存反映
			reflectionUnitFill();
			UserDataManager.Instance.GetPlayerDataManager().unitDataArray = (CardData[][])m_UnitFilledArray.Clone();
			//ローカル保存
			LocalSaveDataManager.Instance.Save( 0 );
		}

		// In sortie mode the screen fades in first. waitLoadAnim publishes m_NextMoveState only
		// after the fade completes, so the caller sees the request once the screen is covered.
		if( m_bSortie == true )
		{
			m_State = UnitEditManager.eState.eWaitLoadAnim;
			m_NextMoveState = 35;
			LoadAnimManager.Instance.FadeIn();

			SoundManager.Instance.PlaySe( 1, 1f, 1f );
		}
		else
		{			
			// Without sortie mode the move state is published at once with no fade.
			m_MoveState = 101;
			SoundManager.Instance.PlaySe( 2, 1f, 1f );
		}

		if( TutorialMainManager.Instance != null )
			TutorialMainManager.Instance.gotoNextState();

	}

	private void OnClickCloseButton()
	{
		// Same validation as the return button, without sound effects. A successful close also
		// clears the search selection and search ID before saving.
		if( m_FriendUnitArray == null )
		{
			//LVから編成コスト上限を取る
			LevelParam.Element currLevelData = LevelParam.Get( UserDataManager.Instance.GetPlayerDataManager().level );
			if( CalcCurrentCost() > currLevelData.cost_max )
			{
				ErrorWindow.Instance.SetText( "部隊の合計コストが\n最大値を超えています。\n編成を変えてください。" );
				ErrorWindow.Instance.Open();
				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
				
				m_State = eState.eErrorNormal;
				m_TouchBlocker.enabled = true;
				return;
			}
			
			//メイン部隊
			if( m_CurrentPage == 0 )
			{
				if( m_UnitFilledArray[0][0] == null || m_UnitFilledArray[0][0].managementID == 0 )
				{
					ErrorWindow.Instance.SetText( "第一部隊の総大将は\n空にできません。\n総大将を設定してください。" );
					ErrorWindow.Instance.Open();
					m_State = eState.eErrorNormal;
					m_TouchBlocker.enabled = true;
					CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
					return;
				}
			}

			//次回引継ぎ用にデータ保存反映
			reflectionUnitFill();
			UserDataManager.Instance.GetSearchManager().ResetSelectedData();
			SearchTableManager.ResetSearchID();
			UserDataManager.Instance.GetPlayerDataManager().unitDataArray = (CardData[][])m_UnitFilledArray.Clone();
			//ローカル保存
			LocalSaveDataManager.Instance.Save( 0 );
		}
		
		m_MoveState = 100;
	}

	//----------------------------------------------
	// オブジェクト長押し開始地点
	//----------------------------------------------
	private void OnPressListButton( GameObject go )
	{
		// Presses on list cards count only in eMain, only for the primary touch (IDs above 0 are
		// ignored) and only when the current deck is not being searched.
		if( m_State != UnitEditManager.eState.eMain )
			return;

		if( UICamera.currentTouchID > 0 )
			return;

		if (isSearchingDeck())
			return;

		m_PressedObject = go;

		// The card under the pressed button. It may be null, and OnDragListButton then does
		// nothing.
		m_DraggingUnitData  = m_IconList.GetPushedButtonData( m_PressedObject );

		m_bDragStarted = false;

		UICamera.MouseOrTouch mot = UICamera.currentTouch;

		// スクリーン位置
		m_DragStartedPos = mot.pos * UIRoot.GetPixelSizeAdjustment(base.gameObject);
		// スクリーン→ローカル位置 
		m_DragStartedPos -= m_ScreenCenter;

		// Stays true until a drag or long touch clears it. OnReleaseListButton treats a release
		// with this still true as a tap that adds the card.
		m_bClickEnabled = true;
	}

	//ドラッグ
	private void OnDragListButton()
	{
		if( m_State != UnitEditManager.eState.eMain )
			return;
		
		// Any drag event cancels the tap, even one too short to start a drag.
		m_bClickEnabled = false;

		if( m_DraggingUnitData == null )
			return;

		//チュートリアル中はドラッグ無効
		if( TutorialMainManager.Instance != null )
			return;
		
		if (isSearchingDeck())
			return;
		
		UICamera.MouseOrTouch mot = UICamera.currentTouch;
		// The drag icon appears only after more than 80 units of horizontal travel, so vertical
		// list scrolling is unaffected. A totalDelta of (90, 10) starts a drag; (30, 200) does
		// not.
		if( Mathf.Abs( mot.totalDelta.x ) > 80 && m_bDragStarted == false )
		{
			m_DragIcon = Instantiate( m_DragIconPrefab ) as GameObject;
			m_DragIcon.transform.parent = this.transform;
			// ドラッグ中アイコンは大きめにしておく 
			Vector3 scale = Vector3.one * 1.2f * HorizontalScaleAdjuster.CalcScale( false );
			scale.z = 1f;
			m_DragIcon.transform.localScale = scale;

			m_DragIcon.GetComponent<CastleDragIconController>().UpdateData( m_DraggingUnitData, m_IconList.GetSortState() );
			
			//押したアイコンを非表示
			m_PressedObject.GetComponent<UnitEditIconListButtonController>().SetActiveDisp( false );

			m_PressedObject.GetComponent<UIDragPanelContents>().enabled = false;
			
			//リストのドラッグを解除
			m_IconList.ForceDragEnd();
			
			m_bDragStarted = true;
		}
		
		if( m_bDragStarted == true && m_DragIcon != null )
		{
			// Icon position = press position plus total drag in UI units, with z = -50 so it draws
			// in front of the panels.
			Vector3 pos = m_DragStartedPos;
			Vector2 drag = UICamera.currentTouch.totalDelta * UIRoot.GetPixelSizeAdjustment(base.gameObject);
			pos.x += drag.x;
			pos.y += drag.y;
			pos.z = - 50.0f;
			m_DragIcon.transform.localPosition = pos;
		}
		
	}

	//リスト長押しで詳細表示
	private void OnLongTouchListButton( GameObject go )
	{
		if( m_State != UnitEditManager.eState.eMain )
			return;
	
		if( UICamera.currentTouchID > 0 )
			return;

		// A long touch opens the detail window only after a press that has not turned into a drag.
		if( m_PressedObject == null || m_bClickEnabled == false )
			return;

		// 押された武将を取得 
		m_SelectedCardData = m_IconList.GetPushedButtonData( go );
		if( m_SelectedCardData == null )
			return;
		
		CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );

		m_DetailWindow.UpdateData( m_SelectedCardData );
		m_DetailWindow.Open();
		
		m_IconList.ForceDragEnd();

		// List scrolling stays off while the window is open. OnReleaseListButton turns it back on
		// outside the tutorial.
		m_IconList.m_DraggablePanel.enabled = false;

		UserDataManager.Instance.GetCardManager().MarkOldCard( m_SelectedCardData.managementID );

		m_bClickEnabled = false;

		m_IconList.UpdateCard();
		m_IconList.UpdateSelectedDisp();
		// Cleared so later drag events of this gesture return early and spawn no icon.
		m_DraggingUnitData = null;
	}


	/// <summary>
	/// Long touch from a child object of a list button; the card is looked up through the parent.
	/// Unlike OnLongTouchListButton, it needs no earlier press and leaves list scrolling enabled.
	/// </summary>
	private void OnLongTouchDisableListButton( GameObject go )
	{
		if( m_State != UnitEditManager.eState.eMain )
			return;
		
		if( UICamera.currentTouchID > 0 )
			return;

		// 押された武将を取得 
		m_SelectedCardData = m_IconList.GetPushedButtonData( go.transform.parent.gameObject );
		if( m_SelectedCardData == null )
			return;

		UserDataManager.Instance.GetCardManager().MarkOldCard( m_SelectedCardData.managementID );
		
		CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
		m_DetailWindow.UpdateData( m_SelectedCardData );
		m_DetailWindow.Open();
		
		m_IconList.ForceDragEnd();

		m_bClickEnabled = false;
		
		m_IconList.UpdateCard();
		m_IconList.UpdateSelectedDisp();
		m_DraggingUnitData = null;
	}

	//長押しを離した際の処理
	private void OnReleaseListButton( GameObject go )
	{
		if( m_State != UnitEditManager.eState.eMain )
			return;
		
		if( UICamera.currentTouchID > 0 )
			return;

		// Tap path: the card goes to the first free slot of the current page. Taps are ignored
		// while the sort window is not fully closed.
		if( m_bClickEnabled == true )
		{
			if( m_SortSelect.GetWindowState() != CommonWindowController.eWindowState.eClose )
				return;

			// 押された武将を取得 
			CardData data = m_IconList.GetPushedButtonData( m_PressedObject );
			if( data != null )
			{
				// 編成に追加する 
				AddUnitData( data );
				
				//NEWパーツ消去
				UserDataManager.Instance.GetCardManager().MarkOldCard( data.managementID );

				m_bClickEnabled = false;
				
				m_IconList.UpdateCard();
				m_IconList.UpdateSelectedDisp();
				// Passing true lets updateSkillDisp play the level-up animation if the new card
				// raises the leader's skill level.
				UpdateUnitsDisp( true );
			}
		
		
			// In the tutorial, any tap advances the step, even one that found no card.
			if( TutorialMainManager.Instance != null ){
				TutorialMainManager.Instance.gotoNextState();
		    }

		}
		else if( m_bDragStarted == true )
		{
			if( m_DragIcon != null )
			{
				Destroy( m_DragIcon );
				m_DragIcon = null;
			}
			
			m_PressedObject.GetComponent<UIDragPanelContents>().enabled = true;
			
			//ドラッグ完了した場所の武将枠を取る
			if( UICamera.lastHit.collider != null )
			{
				// Drop targets are recognised by GameObject name. Anything not named like a slot
				// returns -1, and the drop changes nothing.
				int unitIndex = GetPressedUnitIndex( UICamera.lastHit.collider.gameObject );
				if( unitIndex >= 0 )
				{
					// その番号に編成中の武将を登録 
					AddUnitData( m_DraggingUnitData, unitIndex );
					
					UpdateUnitsDisp( true );
					
					//NEWパーツ消去
					UserDataManager.Instance.GetCardManager().MarkOldCard( m_DraggingUnitData.managementID );

					m_IconList.UpdateCard();
				}
			}
			
			// The placed-card marks are refreshed even when the drop missed, so the list matches
			// the deck.
			m_IconList.SetSortieCardArray( CreateSortieCardArray() );
			m_IconList.UpdateSelectedDisp();
			m_DraggingUnitData = null;
		}

		// The tutorial keeps list scrolling disabled.
		if( TutorialMainManager.Instance == null ){
			m_IconList.m_DraggablePanel.enabled = true;
		}
		
		m_PressedObject = null;
	}
	
	//----------------------------------------------
	//編成中リスト・長押し位置
	//----------------------------------------------
	private void OnPressUnitIcon( GameObject go )
	{
		// Deck slots accept presses in friend mode too, but only OnLongTouchUnitIcon acts on them
		// there; the other handlers require eMain.
		if ((m_State != eState.eMain) && (m_State != eState.eFriendMain))
			return;
		
		if( UICamera.currentTouchID > 0 )
			return;

		CardData selectCard = null;
	
		// 押されたオブジェクトから位置取る
		int unitIndex = GetPressedUnitIndex( go );

		// Empty slots are ignored, so they start neither a tap nor a drag. A drag from one then
		// falls through to OnDragUnitWindow.
		if( unitIndex < 0 || m_UnitFilledArray[ m_CurrentPage ][ unitIndex ] == null || m_UnitFilledArray[ m_CurrentPage ][ unitIndex ].managementID == 0 )
			return;


		//選択したデータを記録
		selectCard = m_UnitFilledArray[ m_CurrentPage ][ unitIndex ];
		
		m_PressedObject = go;

		m_DraggingUnitData  = selectCard;

		m_bDragStarted = false;
		
		m_DragStartedPos = go.transform.position;
		// ワールド→ローカル位置 
		m_DragStartedPos = m_IconList.GetPanel().worldToLocal.MultiplyVector( go.transform.position );
		
		m_bClickEnabled = true;
	}

	//デッキ中ドラッグ開始地点
	private void OnDragUnitIcon()
	{
		if( m_State != UnitEditManager.eState.eMain )
			return;
		
		// No slot was pressed (for example, an empty one), so the drag is treated as a page swipe.
		if( m_PressedObject == null )
		{
			OnDragUnitWindow();
			return;
		}
		
		m_bClickEnabled = false;

		UICamera.MouseOrTouch mot = UICamera.currentTouch;

		// スクロールと選択を区別するため
		if( m_TouchController.IsNone() )
		{
			float magnitude = Mathf.Abs( mot.delta.magnitude );
			Debug.Log( "magnitude:" + magnitude );
			if( magnitude > SCROLL_MODE_MAGNITUDE )
			{
				checkMagnitude = magnitude;
				m_TouchController.SetScroll();
			}
			else
			{
				checkMagnitude = magnitude;
				m_TouchController.SetSelect();
			}
		}

		if( m_TouchController.IsSelect() )
		{

		// In select mode the icon appears once total travel exceeds 20. Empty slots are rejected
		// again before anything is hidden.
		if( Mathf.Abs( mot.totalDelta.magnitude ) > DRAG_TOTAL_MAGNITUDE && m_bDragStarted == false )
		{
			//選択したユニットインデックスを取得
			int unitIndex = GetPressedUnitIndex( m_PressedObject );
			if( unitIndex < 0 || m_UnitFilledArray[ m_CurrentPage ][ unitIndex ] == null || m_UnitFilledArray[ m_CurrentPage ][ unitIndex ].managementID == 0 )
			{
				return;
			}
			//ユニットオブジェクトを直接参照
			m_UnitObjectArray[1].m_UnitDispArray[unitIndex].SetActiveDisp( false );
			
			m_DragIcon = Instantiate( m_DragIconPrefab ) as GameObject;
			m_DragIcon.transform.parent = this.transform;
			// ドラッグ中アイコンは大きめにしておく 
			Vector3 scale = Vector3.one * 1.2f * HorizontalScaleAdjuster.CalcScale( false );
			scale.z = 1f;
			m_DragIcon.transform.localScale = scale;
			
			m_DragIcon.GetComponent<CastleDragIconController>().UpdateData( m_DraggingUnitData, m_IconList.GetSortState() );
			
			m_bDragStarted = true;
		}

		if( m_bDragStarted == true && m_DragIcon != null )
		{
			// Same positioning rule as for list drags: start position plus total drag, drawn at z
			// = -50.
			Vector3 pos = m_DragStartedPos;
			Vector2 drag = UICamera.currentTouch.totalDelta * UIRoot.GetPixelSizeAdjustment(base.gameObject);
			pos.x += drag.x;
			pos.y += drag.y;
			pos.z = - 50.0f;
			m_DragIcon.transform.localPosition = pos;
		}

		}
		//スクロールモード時
		else
		{
			Debug.Log( "B OnDragUnitWindow" );
			// Scroll mode hands every later frame of the gesture to the page swipe handler.
			OnDragUnitWindow();
		}
	}

	
	//デッキ上の武将アイコンを長押しで詳細表示
	private void OnLongTouchUnitIcon()
	{	
		// Also works in friend mode. It hides the editor and opens the full commander screen, and
		// commanderDetail brings the editor back when that screen answers back.
		if( m_State != UnitEditManager.eState.eMain && m_State != UnitEditManager.eState.eFriendMain )
			return;
		
		if( UICamera.currentTouchID > 0 )
			return;

		if( m_PressedObject == null || m_bClickEnabled == false )
			return;

		if (isSearchingDeck())
			return;

		// 押されたオブジェクトから位置取る
		int unitIndex = GetPressedUnitIndex( m_PressedObject );
				
		// 武将未編成やエラーならリターン 
		if( unitIndex < 0 || m_UnitFilledArray[ m_CurrentPage ].Length <= unitIndex || m_UnitFilledArray[ m_CurrentPage ][ unitIndex ] == null || m_UnitFilledArray[ m_CurrentPage ][ unitIndex ].managementID == 0 )
			return;

		m_EditObject.SetActive( false );
		
		// 選択武将をセット 
		CommanderDetailController.Instance.UpdateData( m_UnitFilledArray[ m_CurrentPage ][ unitIndex ] );
		// 選択武将を表示
		CommanderDetailController.Instance.Disp();
		
		m_State = eState.eCommanderDetail;

		m_bClickEnabled = false;
		
	}

	//デッキ中武将アイコンを離した時の処理
	private void OnReleaseUnitIcon( GameObject go )
	{
		if( m_State != UnitEditManager.eState.eMain )
			return;

		if( UICamera.currentTouchID > 0 )
			return;

		// The swipe flag and gesture mode are reset before any early return, so the next gesture
		// is classified afresh even if this release is ignored.
		m_bFlicked = false;
		m_TouchController.Reset();
		checkMagnitude = 0f;

		if( m_PressedObject == null )
			return;

		if( isSearchingDeck() )
			return;

		// Drag release. Dropping on the same slot does nothing, dropping on another slot swaps or
		// moves via TradeUnitData, and dropping on a non-slot collider removes the card from the
		// deck. With no collider hit, the deck is unchanged.
		if( m_bDragStarted == true )
		{
			if( m_DragIcon != null )
			{
				Destroy( m_DragIcon );
				m_DragIcon = null;
			}
			
			// 押されたオブジェクトから位置取る
			int unitIndex = GetPressedUnitIndex( m_PressedObject );

			// ドラッグ完了した場所の武将枠を取る
			if( UICamera.lastHit.collider != null )
			{
				int dragEndUnitIndex = GetPressedUnitIndex( UICamera.lastHit.collider.gameObject );
				
				//地点が変更された場合trade。されない場合は何もしない
				if( dragEndUnitIndex >= 0 )
				{
					if( unitIndex != dragEndUnitIndex ) {
						TradeUnitData( unitIndex, dragEndUnitIndex );
					}
				}
				else//武将枠がないところに持って行った場合は外す
				{
						RemoveUnitData( m_DraggingUnitData );
						m_IconList.UpdateSelectedDisp();
				}
				UpdateUnitsDisp( true );
			}
			// Shows the slot icon hidden at drag start again, using the index of the originally
			// pressed slot.
			m_UnitObjectArray[1].m_UnitDispArray[ unitIndex ].SetActiveDisp( true );

		}
		//クリック
		else
		{
			// A tap on a filled slot removes that card; the followers after it shift left.
			RemoveUnitData( m_DraggingUnitData );
			m_IconList.UpdateSelectedDisp();
			UpdateUnitsDisp();
		}
		
		m_PressedObject = null;
		m_DraggingUnitData = null;
	}

	//----------------------------------------------
	//編成画面・リセット
	//----------------------------------------------
	private void OnClickResetButton()
	{
		int deckCardNum = GlobalData.GetInstance().GetDeckCardNum();
		
		if( m_State != UnitEditManager.eState.eMain )
			return;
		
		if (isSearchingDeck())
			return;
		
		// Clears every slot on the current page, including the leader, without checking
		// m_bChangeLeader.
		for( int i = 0; i < deckCardNum;++i )
				m_UnitFilledArray[ m_CurrentPage ][ i ] = null;

		UpdateUnitsDisp();
        m_IconList.SetSortieCardArray( CreateSortieCardArray() );
        m_IconList.UpdateSelectedDisp();
	}

	//----------------------------------------------
	//次へボタン
	//----------------------------------------------
	private void OnClickNextButton()
	{
		// Validates like the return button, saves all decks, then slides to the previous page
		// index, because UnitPaging(true) decrements m_CurrentPage.
		if( m_State != UnitEditManager.eState.eMain )
			return;
		
		//LVから編成コスト上限を取る
		LevelParam.Element currLevelData = LevelParam.Get( UserDataManager.Instance.GetPlayerDataManager().level );
		if( CalcCurrentCost() > currLevelData.cost_max ){
			ErrorWindow.Instance.SetText( "部隊の合計コストが\n最大値を超えています。\n編成を変えてください。" );
			ErrorWindow.Instance.Open();
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
			
			m_State = eState.eErrorNormal;
			m_TouchBlocker.enabled = true;
			return;
		}
		
		//メイン部隊
		if ( m_CurrentPage == 0 )
		{
			if( m_UnitFilledArray[0][0] == null || m_UnitFilledArray[0][0].managementID == 0 )
			{
				ErrorWindow.Instance.SetText( "メイン部隊の総大将は\n空にできません。\n総大将を設定してください。" );
				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
				ErrorWindow.Instance.Open();
				m_State = eState.eErrorNormal;
				m_TouchBlocker.enabled = true;
				return;
			}
		}

		//次回引継ぎ用にデータ保存反映
		UserDataManager.Instance.GetPlayerDataManager().unitDataArray = (CardData[][])m_UnitFilledArray.Clone();
		//ローカル保存
		LocalSaveDataManager.Instance.Save( 0 );

		//部隊移動
		UnitPaging( true );
	}

	//----------------------------------------------
	//前へボタン
	//----------------------------------------------
	private void OnClickBackButton()
	{
		// Same validation and save as the next button, then UnitPaging(false) moves to the next
		// page index.
		if( m_State != UnitEditManager.eState.eMain )
			return;
		
		LevelParam.Element currLevelData = LevelParam.Get( UserDataManager.Instance.GetPlayerDataManager().level );
		if( CalcCurrentCost() > currLevelData.cost_max ){
			ErrorWindow.Instance.SetText( "部隊の合計コストが\n最大値を超えています。\n編成を変えてください。" );
			ErrorWindow.Instance.Open();
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
			
			m_State = eState.eErrorNormal;
			m_TouchBlocker.enabled = true;
			return;
		}
		
		if( m_CurrentPage == 0 )
		{
			if( m_UnitFilledArray[0][0] == null || m_UnitFilledArray[0][0].managementID == 0 )
			{
				ErrorWindow.Instance.SetText( "メイン部隊の総大将は\n空にできません。\n総大将を設定してください。" );
				ErrorWindow.Instance.Open();
				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
				m_State = eState.eErrorNormal;
				m_TouchBlocker.enabled = true;
				return;
			}
		}

		//次回引継ぎ用にデータ保存反映
		UserDataManager.Instance.GetPlayerDataManager().unitDataArray = (CardData[][])m_UnitFilledArray.Clone();
		//ローカル保存
		LocalSaveDataManager.Instance.Save( 0 );

		//部隊移動
		UnitPaging( false );
	}

	//----------------------------------------------
	//編成部隊パネル領域全体を動かした時
	//----------------------------------------------
	private void OnDragUnitWindow()
	{
		if( m_State != UnitEditManager.eState.eMain )
			return;
		
		if( UICamera.currentTouchID > 0 )
			return;

		// Only one page turn per gesture. m_bFlicked blocks further turns until a release clears
		// it, and it is set even when validation fails so the error is not repeated. Unlike the
		// next and back buttons, this path saves nothing.
		if( m_bFlicked == false && Mathf.Abs( UICamera.currentTouch.totalDelta.x ) > 100.0f )
		{
			m_bFlicked = true;

			//LVから編成コスト上限を取る
			LevelParam.Element currLevelData = LevelParam.Get( UserDataManager.Instance.GetPlayerDataManager().level );
			if( CalcCurrentCost() > currLevelData.cost_max ){
				ErrorWindow.Instance.SetText( "部隊の合計コストが\n最大値を超えています。\n編成を変えてください。" );
				ErrorWindow.Instance.Open();
				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
				
				m_State = eState.eErrorNormal;
				m_TouchBlocker.enabled = true;
				return;
			}
			
			//第一部隊
			if( m_CurrentPage == 0 )
			{
				if( m_UnitFilledArray[0][0] == null || m_UnitFilledArray[0][0].managementID == 0 )
				{
					ErrorWindow.Instance.SetText( "メイン部隊の総大将は\n空にできません。\n総大将を設定してください。" );
					CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
					ErrorWindow.Instance.Open();
					m_State = eState.eErrorNormal;
					m_TouchBlocker.enabled = true;
					return;
				}
			}

			// A rightward swipe (positive x) calls UnitPaging(true) and a leftward one
			// UnitPaging(false). Zero travel cannot get here because of the 100-unit threshold.
			if( UICamera.currentTouch.totalDelta.x > 0.0f )
			{
				UnitPaging( true );
			}
			else if( UICamera.currentTouch.totalDelta.x < 0.0f )
			{
				UnitPaging( false );
			}
		}
	}

	//部隊移動(・ω・)ﾉ
	private bool UnitPaging( bool bNext )
	{	
		// The backup is updated before the page changes, so it records the deck as it was edited.
		int deckNum = GlobalData.GetInstance().GetDeckNum();
		//ページめくるたびに現在のデッキを反映
		reflectionUnitFill();
		
		// The slide offset uses the direction only; the panel contents are redrawn when unitsMove
		// ends.
		m_UnitsMove = bNext ? -UNITS_MOVE : UNITS_MOVE;
		m_UnitsMoveSec = 0.0f;
		
		m_State = eState.eUnitsMove;

		// Next decrements and back increments, wrapping at both ends. With 3 decks, page 0 going
		// next becomes 2, and page 2 going back becomes 0.
		m_CurrentPage += bNext ? -1 : 1;
		if( m_CurrentPage >= deckNum )
			m_CurrentPage = 0;
		if( m_CurrentPage < 0 )
			m_CurrentPage = deckNum - 1;

		//部隊が移動するので、切り替わり時に検索表示更新
		updateSearchDisp();

		updatePageIndicater();

        m_IconList.SetSortieCardArray(CreateSortieCardArray());
        m_IconList.UpdateSelectedDisp();
        return true;
	}

	//----------------------------------------------
	// 操作を解除(・ω・)ﾉ
	//----------------------------------------------
	private void OnReleaseUnitWindow()
	{
		if( UICamera.currentTouchID > 0 )
			return;

		m_bFlicked = false;
		m_TouchController.Reset();
		checkMagnitude = 0f;
	}

	//----------------------------------------------
	// 自動編成ボタン
	//----------------------------------------------
	private void OnClickAutoButton()
	{
		// The fill limit is the follower count, not the slot count used elsewhere.
		int deckCardNum = GlobalData.GetInstance().GetFollowerNum();
		
		if( m_State != UnitEditManager.eState.eMain )
			return;

        // Candidates are taken in the list's current sort order, so the sort decides which cards
        // auto-fill picks first.
        CardData[] Array = m_IconList.GetCardDataArray();
        int fillCount = 0;
        // Counts filled slots on the current page; auto-fill does nothing once that count reaches
        // the follower count.
        for (int i = 0; i < m_UnitFilledArray[m_CurrentPage].Length; i++)
        {
            if (m_UnitFilledArray[m_CurrentPage][i] != null && m_UnitFilledArray[m_CurrentPage][i].managementID != 0)
            {
                fillCount++;
            }
        }

        if (fillCount >= deckCardNum)
        {
            return;
        }

		int adjust = 0;
		for( int i = 0; i < Array.Length; i++ )
		{
			// A candidate is skipped when its managementID is already in any deck, or when the
			// rarity flags exclude it. adjust counts the skipped candidates.
			bool bOut = false;
            for (int i_2 = 0; i_2 < m_UnitFilledArray.Length; i_2++)
			{
				for( int j = 0; j < m_UnitFilledArray[ m_CurrentPage].Length; j++ )
				{
					// 編成済み武将チェック
					if( Array[i] != null && m_UnitFilledArray[ i_2 ][ j ] != null && Array[i].managementID == m_UnitFilledArray[ i_2 ][ j ].managementID )
						bOut = true;
				}
			}

			// 武将レア度絞る
			CardParam.Element cardParam = CardParam.Get( Array[i].cardID );
			if( m_bAutoStateArray[ 2 ] == false && cardParam.m_Rarity == 2 )
				bOut = true;
			if( m_bAutoStateArray[ 3 ] == false && ( cardParam.m_Rarity >= 3 ) )
				bOut = true;

			if( bOut == true )
			{
				adjust++;
			}
			else
			{
				// The target slot is fillCount plus the number of cards accepted so far. For
				// example, with fillCount 2 and candidates [X already placed, Y, Z], Y goes to
				// slot 2 and Z to slot 3.
				m_UnitFilledArray[m_CurrentPage][i-adjust+fillCount] = Array[i];

				// The loop stops right after a card lands at index deckCardNum or later, or when
				// the candidates run out. With a follower count of 5, the last write is slot 5.
				if( i-adjust+fillCount >= deckCardNum )
					break;
			}
		}

		// Closes the option window and refreshes the list marks and panels for the new deck.
		m_AutoSelect.Close();
        m_IconList.SetSortieCardArray( CreateSortieCardArray() );
        UpdateUnitsDisp();
        m_IconList.UpdateSelectedDisp();
	}
	
	//自動編成項目選択
	private void OnClickAutoSelectButton()
	{
		if( m_State != UnitEditManager.eState.eMain )
			return;
		
		// Toggles the option window. Opening copies the current flags in, and main() reads back
		// the confirmed flags.
		if( m_AutoSelect.GetWindowState() == CommonWindowController.eWindowState.eClose )
		{
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
			m_AutoSelect.SetFlgArray( m_bAutoStateArray );
			m_AutoSelect.Open();
		}
		else if( m_AutoSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen )
		{
			m_AutoSelect.Close();
		}
	}

	// ソートボタン 
	private void OnClickSortButton()
	{
		if( m_State != UnitEditManager.eState.eMain )
			return;
		
		// Toggles the sort window, seeded with the list's current sort. main() applies the chosen
		// sort when it is confirmed.
		if( m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eClose )
		{
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
			m_SortSelect.SetSortState( m_IconList.GetSortState() );
			m_SortSelect.Open();
		}
		else if( m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen )
		{
			m_SortSelect.Close();
		}
	}

	// 枠数追加ボタン
	private void OnClickLimitIncleaseButton()
	{
		if( m_State != UnitEditManager.eState.eMain )
			return;
		
		// Once extra commander capacity reaches its limit, an error window opens in
		// eCardLimitOver, which errorDialog handles like any other error.
		if( GlobalData.GetInstance().playerGet.extraCommanderCapacity >= GlobalData.GetInstance().GetCommanderExtraLimit() )
		{
			ErrorWindow.Instance.SetText( GameMessage.Get( GameMessage.eID.Shop_Error_Card_Limit ) );
			ErrorWindow.Instance.Open();
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
			m_TouchBlocker.enabled = true;
			
			m_State = eState.eCardLimitOver;
			return;
		}

		UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eCardLimitInclease );
		UseGemConfirmWindow.Instance.Open();
		CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );

		// Otherwise a gem confirmation opens, and confirmLimitInclease polls it each frame.
		m_State = eState.eConfirmLimitInclease;

	}

	// デッキ追加ボタン
	private void OnClickDeckIncleaseButton()
	{

		if( m_State != UnitEditManager.eState.eMain )
			return;

		// At the maximum deck count an error is shown; otherwise the deck-add confirmation polled
		// by confirmDeckLimit opens.
		if( GlobalData.GetInstance().GetDeckNum() >= GlobalData.GetInstance().GetMaxDeckNum() )
		{
			ErrorWindow.Instance.SetText( GameMessage.Get( GameMessage.eID.Shop_Error_Deck_Limit ) );
			ErrorWindow.Instance.Open();
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
			m_TouchBlocker.enabled = true;

			m_State = eState.eErrorNormal;
			return;
		}

		UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eDeckLimitInclease );
		UseGemConfirmWindow.Instance.Open();
		CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );

		m_State = eState.eConfirmAddDeckLimit;
	}

	//バトルスキル表示切替(・ω・)ﾉ
	private void OnClickBattleSkillButton()
	{
		// Pressing the button that is already active does nothing.
		if( m_eSkillButton == SkillButton.eBattleSkill )
			return;

		m_eSkillButton = SkillButton.eBattleSkill;
		updateSkillButton();

		//現在のデッキの統率を取得
		int _tmpSoldier = getDeckInteligence( 1, m_CurrentPage );
		updateSkillDisp( 1, m_CurrentPage, false, _tmpSoldier );
	}

	//都市スキル表示切替
	private void OnClickCitySkillButton()
	{

		if( m_eSkillButton == SkillButton.eCitySkill )
			return;

		m_eSkillButton = SkillButton.eCitySkill;
		updateSkillButton();

		//現在のデッキの統率を取得
		int _tmpSoldier = getDeckInteligence( 1, m_CurrentPage );
		updateSkillDisp( 1, m_CurrentPage, false, _tmpSoldier );
	}
	#region 戦闘ユニット用



	//----------------------------------------------
	// ページ指示スプライト更新(・ω・)ﾉ
	//----------------------------------------------
	private void updatePageIndicater()
	{
		int deckNum = GlobalData.GetInstance().GetDeckNum();

		// Dots are laid out from -WIDTH * (deckNum / 2) using integer division. With 3 decks they
		// sit at -20, 0 and 20; with 4 decks at -40, -20, 0 and 20.
		float posX = -PAGE_SPRITE_WIDTH * (deckNum / 2);

		for( int i = 0; i < m_PageIndicateSpriteArray.Length; ++i )
		{
			// スプライト表示判定
			if( i < deckNum )
			{
				m_PageIndicateSpriteArray[i].enabled = true;
				
				Vector3 pos = m_PageIndicateSpriteArray[i].transform.localPosition;
				pos.x = posX + ( PAGE_SPRITE_WIDTH * i );
				m_PageIndicateSpriteArray[i].transform.localPosition = pos;
				
				// 選択中ページアイコン切り替え 
				if( i == m_CurrentPage )
					m_PageIndicateSpriteArray[i].spriteName = PAGEON_TEXTURENAME;
				else
					m_PageIndicateSpriteArray[i].spriteName = PAGEOFF_TEXTURENAME;
			}
			else
			{
				// Indicator sprites beyond the deck count are hidden.
				m_PageIndicateSpriteArray[i].enabled = false;
			}
		}
	}

	//----------------------------------------------
	// ユニットアイコン更新(・ω・)ﾉ
	//----------------------------------------------
	private void UpdateUnitsDisp( bool bPlaySkillTween = false )
	{
		// Panel 1 shows the current page with an optional skill tween. Panel 0 shows the previous
		// page and panel 2 the next, both wrapping. With 3 decks on page 0, panel 0 shows page 2
		// and panel 2 shows page 1. Friend mode draws only panel 1.
		int deckNum = GlobalData.GetInstance().GetDeckNum();

		//現在のページ
		UpdateUnitsDisp( 1, m_CurrentPage, bPlaySkillTween );

	    if( m_FriendUnitArray != null )
		    return;
			
			//前のページ
			int index = ( m_CurrentPage - 1 );
	    	if( index < 0 ) index = deckNum-1;
			UpdateUnitsDisp( 0, index );

			//次のページ
			index = ( m_CurrentPage + 1 );
	    	if( index > deckNum-1 ) index = 0;
			UpdateUnitsDisp( 2, index );

	}

	//----------------------------------------------
	// 引数で指定された番号のユニットアイコン更新(・ω・)ﾉ
	//----------------------------------------------
	private void UpdateUnitsDisp( int objIdx, int pageNum, bool bPlaySkillTween = false  )
	{
		int deckCardNum = GlobalData.GetInstance().GetDeckCardNum();

		// 画像更新 
		for( int i = 0; i < deckCardNum; ++i )
		{
			// Each slot button is refreshed first, because the special-bonus check below reads
			// whether each button's SP icon is active.
			m_UnitObjectArray[objIdx].m_UnitDispArray[i].UpdateData(m_UnitFilledArray[pageNum][i]);

			if( m_UnitFilledArray[pageNum][i] != null )
			{
				m_UnitObjectArray[objIdx].m_LabelLevel[i].text = "Lv." + m_UnitFilledArray[pageNum][i].lv;
			}
		}
		
		//部隊名
		m_UnitObjectArray[objIdx].m_LabelUnitName.text = BattleUnitUtil.GetUnitName(pageNum);
		
		//色を戻す
		m_UnitObjectArray[objIdx].m_LabelSoldier.color = Color.white;
		m_UnitObjectArray[objIdx].m_LabelAttack.color = Color.white;
		m_UnitObjectArray[objIdx].m_LabelDefence.color = Color.white;
		m_UnitObjectArray[objIdx].m_LabelInteligence.color = Color.white;

		// 数値更新 
		int totalCost = 0, totalSoldier = 0, totalAttack = 0, totalInteligence = 0, totalDefence = 0;
		// The leader counts in full and each follower at half, using integer division. For
		// example, a leader with attack 300 and followers with 201 and 100 give 300 + 100 + 50 =
		// 450. Cost always counts in full.
		for( int i = 0; i < m_UnitFilledArray[pageNum].Length; ++i )
		{
			if (m_UnitFilledArray[pageNum][i] != null)
            {
                totalCost += m_UnitFilledArray[pageNum][i].cost;

				//総大将
				if( i == 0 )
				{

					//補正対象マークが付いているか
					if( m_UnitObjectArray[objIdx].m_UnitDispArray[i].m_SpriteSPIcon != null && 
                        m_UnitObjectArray[objIdx].m_UnitDispArray[i].m_SpriteSPIcon.gameObject.activeSelf)
					{
						//補正を探してみる
						cpu_special_busho.Element special = cpu_special_busho.Get( GlobalData.GetInstance().m_CPUBattleIDList, (int)m_UnitFilledArray[pageNum][i].cardID );
						if( special != null )
						{
							//補正値を掛ける
							totalSoldier += (int)( m_UnitFilledArray[pageNum][i].soldier * special.m_rates[0] );
							totalAttack +=  (int)( m_UnitFilledArray[pageNum][i].attack * special.m_rates[1] );
							totalInteligence += (int)( m_UnitFilledArray[pageNum][i].inteligence * special.m_rates[3] );
							totalDefence += (int)( m_UnitFilledArray[pageNum][i].defence * special.m_rates[2] );

							if( special.m_rates[0] > 1.0f ) m_UnitObjectArray[objIdx].m_LabelSoldier.color       = BattleUtil.LABELCOLOR_UP;
							if( special.m_rates[1] > 1.0f ) m_UnitObjectArray[objIdx].m_LabelAttack.color        = BattleUtil.LABELCOLOR_UP;
							if( special.m_rates[2] > 1.0f ) m_UnitObjectArray[objIdx].m_LabelDefence.color       = BattleUtil.LABELCOLOR_UP;
							if( special.m_rates[3] > 1.0f ) m_UnitObjectArray[objIdx].m_LabelInteligence.color  = BattleUtil.LABELCOLOR_UP;
							// Skips the plain addition below, so a bonused card is never counted
							// twice.
							continue;
						}
					}

					totalSoldier += m_UnitFilledArray[pageNum][i].soldier;
					totalAttack += m_UnitFilledArray[pageNum][i].attack;
					totalInteligence += m_UnitFilledArray[pageNum][i].inteligence;
					totalDefence += m_UnitFilledArray[pageNum][i].defence;
				}
				//２番目以降
				else
				{
					//補正対象マークが付いているか
					if( m_UnitObjectArray[objIdx].m_UnitDispArray[i].m_SpriteSPIcon != null && 
                        m_UnitObjectArray[objIdx].m_UnitDispArray[i].m_SpriteSPIcon.gameObject.activeSelf)
					{
						//補正を探してみる
						cpu_special_busho.Element special = cpu_special_busho.Get( GlobalData.GetInstance().m_CPUBattleIDList, ( int)m_UnitFilledArray[pageNum][i].cardID );
						if( special != null )
						{
							//補正値を掛ける
							totalSoldier += (int)( ( ( m_UnitFilledArray[pageNum][i].soldier / 2 ) * special.m_rates[0] ) );
							totalAttack +=  (int)( ( ( m_UnitFilledArray[pageNum][i].attack / 2 ) * special.m_rates[1] ) );
							totalInteligence += (int)( ( ( m_UnitFilledArray[pageNum][i].inteligence / 2 ) * special.m_rates[3] ) );
							totalDefence += (int)( ( ( m_UnitFilledArray[pageNum][i].defence / 2 ) * special.m_rates[2] ) );

							if( special.m_rates[0] > 1.0f ) m_UnitObjectArray[objIdx].m_LabelSoldier.color       = BattleUtil.LABELCOLOR_UP;
							if( special.m_rates[1] > 1.0f ) m_UnitObjectArray[objIdx].m_LabelAttack.color        = BattleUtil.LABELCOLOR_UP;
							if( special.m_rates[2] > 1.0f ) m_UnitObjectArray[objIdx].m_LabelDefence.color       = BattleUtil.LABELCOLOR_UP;
							if( special.m_rates[3] > 1.0f ) m_UnitObjectArray[objIdx].m_LabelInteligence.color  = BattleUtil.LABELCOLOR_UP;
							continue;
						}
					}

					totalSoldier += m_UnitFilledArray[pageNum][i].soldier / 2;
					totalAttack += m_UnitFilledArray[pageNum][i].attack / 2;
					totalInteligence += m_UnitFilledArray[pageNum][i].inteligence / 2;
					totalDefence += m_UnitFilledArray[pageNum][i].defence / 2;

				}

            }
		}

		//都市スキルによる戦闘補正(・ω・)ﾉ
		BattleUtil.SetCityBattleSkillParam();
		var city = BattleUtil.CBattleSkillParam;
		if( city != null ) {
			if( city.m_Attack != 0f || city.m_Diffence != 0f ) {
				if( m_UnitFilledArray[pageNum][0] != null && m_UnitFilledArray[pageNum][0].cardID > 0 ) {
					var card = CardParam.Get( m_UnitFilledArray[pageNum][0].cardID );
					var jobType = card.m_JobType;
					if( (city.m_TargetCondition & (1 << (int)jobType)) != 0
						&& BattleUtil.isClanRestrictionAvailable( city.m_ClanRestriction, new CardParam.eFamily[]{ card.m_Family1, CardParam.eFamily.None } ) ) {
						if( city.m_Attack > 1f ) {
							m_UnitObjectArray[objIdx].m_LabelAttack.color = BattleUtil.LABELCOLOR_UP;
							totalAttack = (int)( totalAttack * city.m_Attack );
						} else if( city.m_Attack < 0f ) {
							m_UnitObjectArray[objIdx].m_LabelAttack.color = BattleUtil.LABELCOLOR_DOWN;
							totalAttack = (int)( totalAttack * ( 1f + city.m_Attack ) );
						}

						if( city.m_Diffence > 1f ) {
							m_UnitObjectArray[objIdx].m_LabelDefence.color = BattleUtil.LABELCOLOR_UP;
							totalDefence = (int)( totalDefence * city.m_Diffence );
						} else if( city.m_Diffence < 0f ) {
							m_UnitObjectArray[objIdx].m_LabelDefence.color = BattleUtil.LABELCOLOR_DOWN;
							totalDefence = (int)( totalDefence * ( 1f + city.m_Diffence ) );
						}
					}
				}
			}
		}

		// Only panel 1 updates the cost label. It shows "total/max" and turns red when the total
		// exceeds the level's max.
		if( objIdx == 1 )
		{
			LevelParam.Element currLevelData = LevelParam.Get( UserDataManager.Instance.GetPlayerDataManager().level );
			m_LabelCost.text = totalCost.ToString() + "/" + currLevelData.cost_max;

			if( totalCost > currLevelData.cost_max )
				m_LabelCost.color = Color.red;
			else
				m_LabelCost.color = Color.yellow;
		}

		m_UnitObjectArray[objIdx].m_LabelSoldier.text = totalSoldier.ToString();
		m_UnitObjectArray[objIdx].m_LabelAttack.text = totalAttack.ToString();
		m_UnitObjectArray[objIdx].m_LabelInteligence.text = totalInteligence.ToString();
		m_UnitObjectArray[objIdx].m_LabelDefence.text = totalDefence.ToString();
		
		//兵科アイコンを非表示（スキル表示で復帰する）
		m_UnitObjectArray[objIdx].m_SpriteJob.gameObject.SetActive( false );

		//スキル表示
		updateSkillDisp( objIdx, pageNum, bPlaySkillTween, totalInteligence );

		//スキル表示ボタン状態
		updateSkillButton();

	}

	/// <summary>
	/// 押されたオブジェクトから今の配列番号取得
	/// </summary>
	/// <param name="go"></param>
	/// <returns>
	/// 配列番号、該当なしは-1
	/// </returns>
	private int GetPressedUnitIndex( GameObject go )
	{
		// Slots are recognised purely by GameObject name: "BaseIcon" is the leader and "Icon1" to
		// "Icon10" are followers. Any other name, including drop targets outside the deck, gives
		// -1.
		switch( go.name )
		{
		case "BaseIcon":
			return 0;
		case "Icon1":
			return 1;
		case "Icon2":
			return 2;
		case "Icon3":
			return 3;
		case "Icon4":
			return 4;
		case "Icon5":
			return 5;
		case "Icon6":
			return 6;
		case "Icon7":
			return 7;
		case "Icon8":
			return 8;
		case "Icon9":
			return 9;
		case "Icon10":
			return 10;
		}
		
		return -1;
	}
	

	//----------------------------------------------
	// 現在デッキに編成されている武将コスト値計算
	//----------------------------------------------
	private int CalcCurrentCost()
	{
		int cost = 0;
		// Only the current page is summed, and null slots add nothing. For example, costs 8, 5 and
		// null give 13.
		if( m_UnitFilledArray[ m_CurrentPage ] != null )
		{
			foreach( CardData unit in m_UnitFilledArray[ m_CurrentPage ] )
			{
				if( unit != null )
					cost += unit.cost;
			}
		}

		return cost;
	}
	#endregion

#region get set
	public int GetMoveState()
	{
		// Polled by outside code. -1 keeps the editor open; any other value is an exit request set
		// by the return, close or sortie flow.
		return m_MoveState;
	}

	public bool IsReturnTitleEnable()
	{
		// Allowed only in eMain with the sort, auto-option and detail windows all fully closed.
		return m_State == eState.eMain && m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eClose && m_AutoSelect.GetWindowState() == CommonWindowController.eWindowState.eClose && m_DetailWindow.GetWindowState() == CommonWindowController.eWindowState.eClose;
	}
#endregion

	//タイトルへ戻る時の破棄処理
	public void DestructForReturnTitle()
	{
		// Decks are kept only when valid: the current page's cost is within the level max and deck
		// 0 has a leader. Otherwise the edits are dropped.
		if( this.gameObject != null )
		{
			if( m_FriendUnitArray == null )
			{
				//総大将が居てコスト上限以内であれば記録する
				LevelParam.Element currLevelData = LevelParam.Get( UserDataManager.Instance.GetPlayerDataManager().level );
				if ( currLevelData.cost_max >= CalcCurrentCost() && m_UnitFilledArray[ 0 ][ 0 ] != null && m_UnitFilledArray[ 0 ][ 0 ].managementID > 0 )
				{
					PlayerDataManager pdm = UserDataManager.Instance.GetPlayerDataManager();
					pdm.unitDataArray = (CardData[][])m_UnitFilledArray.Clone();
					pdm.selectedUnitID = m_CurrentPage;
				}
			}
			
			//スキルアイコンを閉じる
			DestroySkillIconAtlas();

			// Destroys the screen and clears the static instance, so Instance returns null
			// afterward.
			Destroy( this.gameObject );

			mInstance = null;
		}
	}


	/// <summary>
	/// Detaches every sprite from the atlas before releasing it, so no sprite draws from a
	/// destroyed asset.
	/// </summary>
	public void DestroySkillIconAtlas() {
		//全部のバトルユニット用スキルアイコンを削除
		foreach( UnitObject obj in m_UnitObjectArray ) {
			foreach ( UISprite _frame in obj.m_SpriteBattleSkillIconFrame ) {
				if( _frame == null )
					continue;
				_frame.atlas = null;
			}

			foreach( UISprite _spBase in obj.m_SpriteBattleSkillIcon ) {
				_spBase.atlas = null;
			}

		}
		DynamicAssetMaker.Instance.DestroyAsset(m_skillIconHandle);
	}

	#region チュートリアル関連処理

	/// <summary>
	/// Tutorial helper that disables the colliders of the reset, close, auto, auto-option and
	/// paging buttons and tints them grey.
	/// </summary>
	public void SetObjectsGray()
	{
		m_resetButton.GetComponent<BoxCollider>().enabled = false;
		TutorialMainManager.Instance.SetObjectColor( m_resetButton.gameObject, Color.gray );

		m_CloseButton.GetComponent<BoxCollider>().enabled = false;
		TutorialMainManager.Instance.SetObjectColor( m_CloseButton.gameObject, Color.gray );

		m_AutoButton.GetComponent<BoxCollider>().enabled = false;
		TutorialMainManager.Instance.SetObjectColor( m_AutoButton.gameObject, Color.gray );

		m_AutoSettringButton.GetComponent<BoxCollider>().enabled = false;
		TutorialMainManager.Instance.SetObjectColor( m_AutoSettringButton.gameObject, Color.gray );

		for( int i = 0; i < m_PagingButtons.Length; i++ )
		{
			m_PagingButtons[i].GetComponent<BoxCollider>().enabled = false;
			TutorialMainManager.Instance.SetObjectColor( m_PagingButtons[i].gameObject, Color.gray );
		}
	}

	#endregion
	
	#region 検索人事関連処理

	public GameObject[] m_EditButtonArray;
	
	public UIButton m_resetButton;

	// 自動編成ボタン
	public UIButton m_AutoButton;
	public UIButton m_AutoSettringButton;

	// 閉じるボタン
	public UIButton m_CloseButton;
	public UIButton m_ReturnButton;

	public UIButton[] m_PagingButtons;

	public GameObject m_Searching;
	public GameObject m_SearchingBlocker;
	public GameObject m_SearchingBG;

	/// <summary>
	/// True while the current deck page is being searched. Edit handlers return early, and
	/// updateSearchDisp shows the blocker.
	/// </summary>
	bool isSearchingDeck()
	{
		return UserDataManager.Instance.GetSearchManager().IsSearching( m_CurrentPage );
	}

	private void updateSearchDisp()
	{
		// While searching, overlays cover the deck, every list card is disabled and reset is
		// turned off; otherwise all of these are undone.
		if( isSearchingDeck() )
		{
			m_SearchingBlocker.SetActive( true );
			m_Searching.SetActive( true );
			m_SearchingBG.SetActive( true );

			m_IconList.SetDisableAll( true );
			m_resetButton.isEnabled         = false;
			m_IconList.UpdateCard();
			return;
		}

		m_SearchingBlocker.SetActive( false );
		m_Searching.SetActive( false );
		m_SearchingBG.SetActive( false );

		m_IconList.SetDisableAll( false );
		m_resetButton.isEnabled         = true;
	}

	#endregion

	
	
	//バックグラウンドに移行した時の処理
	public void OnAppricationPauseForCommonManage()
	{
		// Restores decks from the last backup. An in-progress drag is cancelled by removing its
		// icon and sending OnPress(false) to the pressed object, so its press handling ends as it
		// would on a release.
		Debug.Log( "OnAppricationPauseForCommonManage()" );
		RevertUnitFilledArray();
		
		//ドラッグ実行中はドラッグなし通常状態に戻す
		if( m_DragIcon != null )
		{
			Destroy( m_DragIcon );
			m_DragIcon = null;
			
			if( m_PressedObject != null )
			{
				m_PressedObject.SendMessage( "OnPress", false, SendMessageOptions.DontRequireReceiver );
			}
		}
	}
	
	//バックアップからデッキを戻す
	public void RevertUnitFilledArray()
	{
		// Does nothing in the tutorial, in friend mode or when no backup exists, which is the case
		// after createDeckData took its empty-deck branch.
		if( TutorialMainManager.Instance != null )
			return;
		
		if( m_FriendUnitArray != null )
			return;
		
		if( m_UnitFilledBackup == null )
			return;
		
		PlayerDataManager pdm = UserDataManager.Instance.GetPlayerDataManager();
		
		for( int i = 0; i < m_UnitFilledBackup.Length; ++i )
		{
			for( int j = 0; j < m_UnitFilledBackup[i].Length; ++j )
			{
				// Writes into player data's existing slot arrays as well as the editor's. The loop
				// bounds come from the backup, so both targets must be at least that size.
				pdm.unitDataArray[i][j] = m_UnitFilledBackup[i][j];
				m_UnitFilledArray[i][j] = m_UnitFilledBackup[i][j];
			}
		}
		pdm.selectedUnitID = m_CurrentPage;
		
		//各表示を更新する
		m_IconList.SetUp( m_SortState );
		m_IconList.SetSortieCardArray( CreateSortieCardArray() );
		m_IconList.UpdateSelectedDisp();
		
		m_CardNumObject.SetActive( true );

		UpdateUnitsDisp();
	}

	//編成中デッキをバックアップに反映
	private void reflectionUnitFill()
	{
		if( TutorialMainManager.Instance != null )
			return;
		
		// Copies references slot by slot into the existing backup arrays, so the backup must have
		// the same shape as m_UnitFilledArray.
		for( int i = 0; i < m_UnitFilledArray.Length; ++i )
		{
			for( int j = 0; j < m_UnitFilledArray[i].Length; ++j )
			{
				m_UnitFilledBackup[i][j] = m_UnitFilledArray[i][j];
			}
		}
	}

	//----------------------------------------------
	//編成ウィンドウ上のデッキ数を更新する
	//----------------------------------------------
	private	void updateDeckNum()
	{
		// Shows "current/max" deck counts.
		m_LabelDeck.text = GlobalData.GetInstance().GetDeckNum() + "/" + GlobalData.GetInstance().GetMaxDeckNum();
	}

	private void confirmDeckLimit()
	{
		// Polled in eConfirmAddDeckLimit. Close returns to editing. Yes with too little currency
		// opens the gem shop flow, which reopens this confirmation when it ends; otherwise the
		// server request is sent.
		UseGemConfirmWindow.eAnswerState answerState = UseGemConfirmWindow.Instance.GetAnswerState();
		
		if( answerState == UseGemConfirmWindow.eAnswerState.eClose )
		{
			m_TouchBlocker.enabled = false;
			CommonBlackBoardController.Instance.Hide();
			UseGemConfirmWindow.Instance.Close();
			m_State = eState.eMain;
		}
		else if( answerState == UseGemConfirmWindow.eAnswerState.eYes )
		{
			m_TouchBlocker.enabled = true;
			UseGemConfirmWindow.Instance.Close();
			
			//宝石不足なら宝石ショップへ
			if( UserDataManager.Instance.GetPlayerDataManager().ryo < GlobalData.GetInstance().GetAddDeckCost() )
			{
				m_TouchBlocker.enabled = true;
				m_GemShopFlow.Open( this.gameObject, null );
				//宝石ショップ終了監視へ
				m_State = eState.eGemShopFlow;
				return;
			}

			kickAddDeck();

			LoadingIndicater.Instance.Activate( true );
			m_State = eState.eWaitAddDeckLimit;
		}
	}

	private void kickAddDeck()
	{
		// Sends the deck-capacity request with no automatic retry; the result arrives in
		// callbackAddDeck.
		GameServer.Player.Increase_Deck_Capacity( callbackAddDeck, GameServer.eRetry.None, null );
	}
	
	private void callbackAddDeck( RDHBase rd )
	{
		RDHPlayerIncrease_Deck_Capacity rdhPlayerIncraseDeckCapaciy = ( RDHPlayerIncrease_Deck_Capacity )rd;
		
		LoadingIndicater.Instance.Deactivate();
		
		//通信エラー判定
		if( checkDeckError( rd ) )
		{
			GlobalData.GetInstance().UpdateDeckExtra( rdhPlayerIncraseDeckCapaciy.deckExtra );
			return;
		}
		
		// The player record is read, changed and assigned back through playerGet, and the new
		// capacity and currency totals are copied into player data.
		RDHTypes.Player player = GlobalData.GetInstance().playerGet;
		player.extraDeckCapacity = rdhPlayerIncraseDeckCapaciy.extraDeckCapacity;
		GlobalData.GetInstance().playerGet = player;

		UserDataManager.Instance.GetPlayerDataManager().UpdateDeckCapacity( player.extraDeckCapacity );
		UserDataManager.Instance.GetPlayerDataManager().ryo = rdhPlayerIncraseDeckCapaciy.limitedRyo + rdhPlayerIncraseDeckCapaciy.unlimitedRyo;
			
		//デッキ数が増えたので作り直す
		createDeckData( false );
		updatePageIndicater();
		updateDeckNum();
		m_IconList.SetUp( m_SortState );
		m_IconList.SetSortieCardArray( CreateSortieCardArray() );
		m_IconList.UpdateSelectedDisp();
		m_CardNumObject.SetActive( true );
		UpdateUnitsDisp();
			
		m_TouchBlocker.enabled = false;
		CommonBlackBoardController.Instance.Hide();
		LoadingIndicater.Instance.Deactivate();
		
		LocalSaveDataManager.Instance.Save( 0 );
		
		// Reports the new deck count. deckAddEnd waits for this window to close before editing
		// resumes.
		ErrorWindow.Instance.SetText( GameMessage.Get( GameMessage.eID.AddDeckSuccess, GameMessage.eKeyword.NUM1, GlobalData.GetInstance().GetDeckNum().ToString() ) );
		ErrorWindow.Instance.Open();
		
		m_State = eState.eDeckAddEnd;
	}

	// 宝石ショップ 
	private GemShopFlow m_GemShopFlow = new GemShopFlow();

	/// <summary>
	/// Advances the gem shop each frame and, once it ends, reopens the deck-add confirmation so the
	/// player can try again.
	/// </summary>
	private void gemShopFlow()
	{
		m_GemShopFlow.UpdateMain();
		if ( m_GemShopFlow.IsEnd() )
		{
			openDeckLimitInclease();
		}
	}

	private void openDeckLimitInclease()
	{
		UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eDeckLimitInclease );
		UseGemConfirmWindow.Instance.Open();
		CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );

		m_State = eState.eConfirmAddDeckLimit;
	}
	
	
	//通信エラー判定
	private ConfirmWindowLight m_Dialog = new ConfirmWindowLight();
	
	private bool	checkDeckError( RDHBase rd )
	{
		// A transport error opens a yes/no retry dialog and sets eDeckErrorRetry. A non-success
		// server result opens a one-button dialog and sets eDeckError, whose case returns to eMain
		// once the dialog finishes. Both return true; success returns false.
		if( rd.IsErrorHappened() == true )
		{
			LoadingIndicater.Instance.Deactivate();
			ConfirmWindowLight.DIALOG_ARG arg;
			arg = new ConfirmWindowLight.DIALOG_ARG();
			arg.m_eType = ConfirmWindowLight.DialogType.eYesNo;
			arg.m_strText = GameMessage.Get( GameMessage.eID.SearchText_Network_Error_Retry_Text );
			arg.m_strSubTitle = GameMessage.Get( GameMessage.eID.SearchText_Network_Error_Retry_SubTitle );
			arg.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
			m_Dialog.Setup( arg );
			m_Dialog.Open();
			
			m_State = eState.eDeckErrorRetry;
			return true;
		}
		
		GameServer.eResult result = rd.GetResult();
		if( result != GameServer.eResult.SUCCESS )
		{
			LoadingIndicater.Instance.Deactivate();
			ConfirmWindowLight.DIALOG_ARG arg;
			arg = new ConfirmWindowLight.DIALOG_ARG();
			arg.m_eType = ConfirmWindowLight.DialogType.eYes;
			arg.m_strText = result.ToMessageString();
			arg.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
			m_Dialog.Setup( arg );
			m_Dialog.Open();
			
			m_State = eState.eDeckError;
			return true;
		}
		
		return false;
	}

	private void deckAddEnd()
	{
		// Closes the success window when its button is pressed, and resumes editing only once it
		// is fully closed.
		if( ErrorWindow.Instance.IsPushButton() == true )
		{
			CommonBlackBoardController.Instance.Hide();
			ErrorWindow.Instance.Close();
		}
		
		if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
		{
			m_TouchBlocker.enabled = false;
			m_State = eState.eMain;
		}
	}

	//スキル表示ボタン状態を更新する(・ω・)ﾉ
	private void updateSkillButton()
	{
		// The button for the current mode is disabled and tinted dark, the other is enabled and
		// white, and the header sprite matches the mode. All panels are updated.
		switch( m_eSkillButton )
		{
		//バトルスキル表示
		case SkillButton.eBattleSkill:
			for( int i = 0; i < m_UnitObjectArray.Length; i++ )
			{
				m_UnitObjectArray[i].m_CitySkillButton.isEnabled    = true;
				m_UnitObjectArray[i].m_CitySkillSprite.color        = SPRITE_COLOR_ENABLED;
				m_UnitObjectArray[i].m_BattleSkillButton.isEnabled  = false;
				m_UnitObjectArray[i].m_BattleSkillSprite.color      = SPRITE_COLOR_DISABLED;
				m_UnitObjectArray[i].m_SkillTypeSprite.spriteName   = BATTLE_SKILL_SPRITE_NAME;
			}
			break;
		//都市スキル表示
		case SkillButton.eCitySkill:
			for( int i = 0; i < m_UnitObjectArray.Length; i++ )
			{
				m_UnitObjectArray[i].m_CitySkillButton.isEnabled    = false;
				m_UnitObjectArray[i].m_CitySkillSprite.color        = SPRITE_COLOR_DISABLED;
				m_UnitObjectArray[i].m_BattleSkillButton.isEnabled  = true;
				m_UnitObjectArray[i].m_BattleSkillSprite.color      = SPRITE_COLOR_ENABLED;
				m_UnitObjectArray[i].m_SkillTypeSprite.spriteName   = CITY_SKILL_SPRITE_NAME;
			}
			break;
		}
	}

	//最大スキルレベル時の表示色
	private readonly Color MAX_SKILLLV_COLOR = new Color( 1f, 1f, 0f);
	/// <summary>
	/// Job icon scale. Cavalry and gun cavalry use 115.2, which is 0.9 of the normal 128.
	/// </summary>
	private readonly float THUMBNAIL_UNIT_SIZE = 128;
	private readonly float THUMBNAIL_UNIT_SIZE_HORSE = 115.2f;
	
	//スキルアイコン状態決定用データ
	private readonly int[] UPDOWN_TYPE = new int[]
	{
		4,
		4,
		4,
		4,
		4,
		6,
		0,
		0,
		1,
		1,
		1,
		2,
		2,
		2,
		2,
		2,
		2,
		2,
		1
	};

	/// <summary>
	/// Used when the skill's turn value is 0. Only icons whose entry is true (indices 4 and 18)
	/// stay eligible; all others are hidden.
	/// </summary>
	private readonly bool[] IS_CHECK_ZERO_TURN = new bool[]
	{
		false,
		false,
		false,
		false,
		true,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		true
	};

	//兵科アイコン表示用座標(・ω・)ﾉ
	private readonly Vector2[] THUMBNAIL_UNIT_POS = new Vector2[]
	{
		new Vector2(-114f, -218f),
		new Vector2(-110f, -219f),
		new Vector2(-114f, -225f),
		new Vector2(-114f, -220f),
		new Vector2(-110f, -219f),
		new Vector2(-114f, -225f),
	};

	//スキル表示ボタン色
	private readonly Color SPRITE_COLOR_DISABLED = new Color( 0.243137255f, 0.203921569f, 0.141176471f, 1f );
	/// <summary>
	/// Colour for the active skill button. SPRITE_COLOR_DISABLED above is used for the inactive
	/// one.
	/// </summary>
	private readonly Color SPRITE_COLOR_ENABLED = Color.white;
	private readonly string BATTLE_SKILL_SPRITE_NAME = "UI_main_text_735";
	private readonly string CITY_SKILL_SPRITE_NAME = "UI_main_text_736";
	private readonly string BATTLE_SKILL_EXPLAINFRAME_NAME = "UI_main_bar_status_black_00";
	private readonly string CITY_SKILL_EXPLAINFRAME_NAME = "UI_main_bar_status_black_02";

	//----------------------------------------------
	// 総大将のスキル表示更新(・ω・)ﾉ
	//----------------------------------------------
	private void updateSkillDisp( int objIdx, int pageNum, bool bPlaySkillTween, int inteligence )
	{
		// Draws the leader's skill area on panel objIdx for deck pageNum. inteligence is the
		// deck's summed intelligence from UpdateUnitsDisp or getDeckInteligence.
		UnitObject unitObj = m_UnitObjectArray[objIdx];
		CardData leader = m_UnitFilledArray[pageNum][0];

		// 総大将未設定
		if( leader == null || leader.managementID == 0 )
		{
			// With no leader the skill area is cleared, tweens stop, buffers are zeroed and every
			// skill icon is hidden.
			unitObj.m_LabelBattleSkill.text = string.Empty;
			unitObj.m_LabelSkillExplain.text = string.Empty;
			CastleMainManager.ForceEndTween( unitObj.m_LabelBattleSkill.cachedGameObject, 60 );
			CastleMainManager.ResetTween( unitObj.m_LabelBattleSkill.cachedGameObject, false, 60 );
			unitObj.m_LabelBattleSkill.color = Color.green;
			unitObj.m_SpriteGeneralFrame.spriteName = TEXTURE_NAME_FRAME_NORMAL;
			unitObj.skillLvBuf = 0;
			unitObj.skillPointBuf = 0;
			unitObj.m_LabelBattleSkillTurn.text = string.Empty;
			foreach( GameObject icon in unitObj.m_ObjBattleSkillIcon )
				icon.SetActive( false );
			return;
		}

		CardParam.Element cardParam = CardParam.Get( leader.cardID );

		// 兵科アイコン
		unitObj.m_SpriteJob.gameObject.SetActive( true );
		// The leader's job type indexes THUMBNAIL_UNIT_POS, so that table needs an entry for each
		// job value.
		unitObj.m_SpriteJob.transform.localPosition = THUMBNAIL_UNIT_POS[(int)cardParam.m_JobType];
		float size = ( cardParam.m_JobType == CardParam.eJobType.eCavalry || cardParam.m_JobType == CardParam.eJobType.eGunCavalry ) ? THUMBNAIL_UNIT_SIZE_HORSE : THUMBNAIL_UNIT_SIZE;
		unitObj.m_SpriteJob.transform.localScale = new Vector3( size, size, 1f );

		string jobSpriteName = "unit_";
		PrefParam.Element pref = PrefParam.Get( (PrefParam.eID)UserDataManager.Instance.GetPlayerDataManager().pref );
		// The sprite name is built from literal parts. For example, an archer with a preference
		// set and battle corps 1 gives "unit_blue_yumi_a01"; a null preference or corps 0 gives
		// "red_".
		jobSpriteName += ( pref == null || GlobalData.GetInstance().GetBattleCorps() == 0 ) ? "red_" : "blue_";
		switch( cardParam.m_JobType )
		{
		case CardParam.eJobType.eArcher:
			jobSpriteName += "yumi_";
			break;
		case CardParam.eJobType.eLancer:
			jobSpriteName += "yari_";
			break;
		case CardParam.eJobType.eCavalry:
			jobSpriteName += "uma_";
			break;
		case CardParam.eJobType.eArtillery:
			jobSpriteName += "teppo_";
			break;
		case CardParam.eJobType.eNinja:
			jobSpriteName += "ninja_";
			break;
		case CardParam.eJobType.eGunCavalry:
			jobSpriteName += "teppouma_";
			break;
		}
		jobSpriteName += "a01";
		unitObj.m_SpriteJob.spriteName = jobSpriteName;

		// レア度
		unitObj.m_LabelRarity.text = CardUtil.RARITY_NAME[cardParam.m_Rarity];

		//バトルスキル表示
		if( m_eSkillButton == SkillButton.eBattleSkill )
		{
			unitObj.m_ObjBattleSkillTurn.SetActive( true );
			unitObj.m_SpriteSkillFrame.spriteName = BATTLE_SKILL_EXPLAINFRAME_NAME;
			unitObj.m_SpriteSkillFrame.transform.localScale = new Vector3( 279f, 53f, 1f );

			// 総大将単体の統率と部隊の統率でのスキル
			BattleSkillParam.Element baseSkill = BattleSkillParam.GetByIntelligence( cardParam.m_BattleSkill1, leader.inteligence );
			BattleSkillParam.Element deckSkill = BattleSkillParam.GetByIntelligence( cardParam.m_BattleSkill1, inteligence );
			if( deckSkill != null )
			{
				bool playIconTween = false;
				// The icon animation also plays when the label was empty before, meaning the skill
				// has just appeared.
				if( bPlaySkillTween && unitObj.m_LabelBattleSkill.text == string.Empty )
					playIconTween = true;

				unitObj.m_LabelBattleSkill.text = string.Format( "{0} Lv.{1}", deckSkill.m_Name, deckSkill.m_Lv );
				unitObj.m_LabelBattleSkill.color = ( deckSkill.m_Lv == deckSkill.m_LvMax ) ? MAX_SKILLLV_COLOR : Color.green;

				// スキルレベルが上がった時の演出
				if( bPlaySkillTween && baseSkill.m_Lv < deckSkill.m_Lv && unitObj.skillLvBuf < deckSkill.m_Lv )
				{
					CastleMainManager.ResetTween( unitObj.m_LabelBattleSkill.cachedGameObject, true, 60 );
					CastleMainManager.PlayTween( unitObj.m_LabelBattleSkill.cachedGameObject, true, 60 );

					Color tweenColor = ( deckSkill.m_Lv == deckSkill.m_LvMax ) ? MAX_SKILLLV_COLOR : Color.green;
					// Setting from and to to the same colour keeps the label's colour steady while
					// the tween runs.
					unitObj.m_LabelBattleSkill.GetComponent<TweenColor>().to = tweenColor;
					unitObj.m_LabelBattleSkill.GetComponent<TweenColor>().from = tweenColor;

					playIconTween = true;
				}

				// A turn value of 0 passes true, so only icons flagged in IS_CHECK_ZERO_TURN can
				// be shown.
				SetSkillIconDisp( unitObj, deckSkill, playIconTween, deckSkill.m_Turn == 0 );
				unitObj.skillLvBuf = deckSkill.m_Lv;

				// スキルポイント
				unitObj.m_LabelBattleSkillTurn.text = deckSkill.m_SkillPoint.ToString();
				// The turn label bounces when the deck's skill points are below both the leader's
				// solo value and the last value shown.
				if( baseSkill.m_SkillPoint > deckSkill.m_SkillPoint && unitObj.skillPointBuf > deckSkill.m_SkillPoint )
					PlayTweenAnime( unitObj.m_LabelBattleSkillTurn.gameObject, 0f );
				unitObj.skillPointBuf = deckSkill.m_SkillPoint;

				unitObj.m_LabelSkillExplain.text = deckSkill.m_Explanation;
			}
			else
			{
				unitObj.m_LabelBattleSkill.text = "なし";
				unitObj.m_LabelBattleSkillTurn.text = string.Empty;
				CastleMainManager.ForceEndTween( unitObj.m_LabelBattleSkill.cachedGameObject, 60 );
				CastleMainManager.ResetTween( unitObj.m_LabelBattleSkill.cachedGameObject, false, 60 );
				unitObj.m_LabelBattleSkill.color = Color.green;
				unitObj.m_LabelSkillExplain.text = string.Empty;
				foreach( GameObject icon in unitObj.m_ObjBattleSkillIcon )
					icon.SetActive( false );
				unitObj.skillLvBuf = 0;
				unitObj.skillPointBuf = 0;
			}
		}
		//都市スキル表示
		else if( m_eSkillButton == SkillButton.eCitySkill )
		{
			// Skill ids below this bound are looked up in CitySkillParam; the rest in
			// CitySkillParam_Battle.
			if( (int)cardParam.m_PoliticsSkill1 < 10001001 )
			{
				CitySkillParam.Element baseSkill = CitySkillParam.GetByIntelligence( cardParam.m_PoliticsSkill1, leader.inteligence );
				CitySkillParam.Element citySkill = CitySkillParam.GetByIntelligence( cardParam.m_PoliticsSkill1, leader.inteligence );
				if( citySkill != null )
				{
					unitObj.m_LabelBattleSkill.text = string.Format( "{0} Lv.{1}", citySkill.m_Name, citySkill.m_Lv );
					unitObj.m_LabelBattleSkill.color = ( baseSkill.m_Lv < citySkill.m_Lv ) ? new Color( 1f, 1f, 0f, 1f ) : Color.green;

					if( bPlaySkillTween && baseSkill.m_Lv < citySkill.m_Lv && unitObj.skillLvBuf < citySkill.m_Lv )
					{
						CastleMainManager.ResetTween( unitObj.m_LabelBattleSkill.cachedGameObject, true, 60 );
						CastleMainManager.PlayTween( unitObj.m_LabelBattleSkill.cachedGameObject, true, 60 );
					}

					unitObj.skillLvBuf = citySkill.m_Lv;
					unitObj.m_LabelSkillExplain.text = citySkill.m_Explanation;
				}
				else
				{
					unitObj.m_LabelBattleSkill.text = "なし";
					CastleMainManager.ForceEndTween( unitObj.m_LabelBattleSkill.cachedGameObject, 60 );
					CastleMainManager.ResetTween( unitObj.m_LabelBattleSkill.cachedGameObject, false, 60 );
					unitObj.m_LabelBattleSkill.color = Color.green;
					unitObj.m_LabelSkillExplain.text = string.Empty;
					unitObj.skillLvBuf = 0;
				}
			}
			else
			{
				// 戦闘用都市スキル
				CitySkillParam_Battle.Element battleCitySkill = CitySkillParam_Battle.GetByIntelligence( (CitySkillParam_Battle.eID)cardParam.m_PoliticsSkill1, leader.inteligence );
				if( battleCitySkill != null )
				{
					unitObj.m_LabelBattleSkill.text = string.Format( "{0} Lv.{1}", battleCitySkill.m_Name, battleCitySkill.m_Lv );
					unitObj.skillLvBuf = battleCitySkill.m_Lv;
					unitObj.m_LabelSkillExplain.text = battleCitySkill.m_Explanation;
				}
				else
				{
					unitObj.m_LabelBattleSkill.text = "なし";
					unitObj.m_LabelSkillExplain.text = string.Empty;
					unitObj.skillLvBuf = 0;
				}
				CastleMainManager.ForceEndTween( unitObj.m_LabelBattleSkill.cachedGameObject, 60 );
				CastleMainManager.ResetTween( unitObj.m_LabelBattleSkill.cachedGameObject, false, 60 );
				unitObj.m_LabelBattleSkill.color = Color.green;
			}

			// In city mode the turn display, its frame and every battle skill icon are hidden, and
			// the points buffer is cleared.
			unitObj.m_LabelBattleSkillTurn.text = string.Empty;
			unitObj.m_ObjBattleSkillTurn.SetActive( false );
			unitObj.m_SpriteSkillFrame.spriteName = CITY_SKILL_EXPLAINFRAME_NAME;
			unitObj.m_SpriteSkillFrame.transform.localScale = new Vector3( 281f, 53f, 1f );
			foreach( GameObject icon in unitObj.m_ObjBattleSkillIcon )
				icon.SetActive( false );
			unitObj.skillPointBuf = 0;
		}

		// 限界突破フレーム
		if( leader.limitBreakNum > 0 )
			unitObj.m_SpriteGeneralFrame.spriteName = TEXTURE_NAME_FRAME_LIMIT_BREAK;
		else
			unitObj.m_SpriteGeneralFrame.spriteName = TEXTURE_NAME_FRAME_NORMAL;
	}

	//----------------------------------------------
	//編成中の部隊の統率合計を取得する
	//----------------------------------------------
	private int	getDeckInteligence( int objIdx, int pageNum )
	{
		// Must follow the same intelligence rules as UpdateUnitsDisp: the leader in full,
		// followers halved, and the rate[3] bonus only where panel objIdx shows an SP icon.
		int totalInteligence = 0;
		for( int i = 0; i < m_UnitFilledArray[pageNum].Length; ++i )
		{
			if( m_UnitFilledArray[pageNum][i] != null )
			{
				//総大将
				if( i == 0 )
				{
					//補正対象マークが付いているか
					if( m_UnitObjectArray[objIdx].m_UnitDispArray[i].m_SpriteSPIcon != null && 
                        m_UnitObjectArray[objIdx].m_UnitDispArray[i].m_SpriteSPIcon.gameObject.activeSelf)
					{
						//補正を探してみる
						cpu_special_busho.Element special = cpu_special_busho.Get( GlobalData.GetInstance().m_CPUBattleIDList, (int)m_UnitFilledArray[pageNum][i].cardID );
						if( special != null )
						{
							//補正値を掛ける
							totalInteligence += (int)( m_UnitFilledArray[pageNum][i].inteligence * special.m_rates[3] );
							continue;
						}
					}

					totalInteligence += m_UnitFilledArray[pageNum][i].inteligence;
				}
				//２番目以降
				else
				{
					//補正対象マークが付いているか
					if( m_UnitObjectArray[objIdx].m_UnitDispArray[i].m_SpriteSPIcon != null && 
                        m_UnitObjectArray[objIdx].m_UnitDispArray[i].m_SpriteSPIcon.gameObject.activeSelf)
					{
						//補正を探してみる
						cpu_special_busho.Element special = cpu_special_busho.Get( GlobalData.GetInstance().m_CPUBattleIDList, ( int)m_UnitFilledArray[pageNum][i].cardID );
						if( special != null )
						{
							//補正値を掛ける
							totalInteligence += (int)( ( m_UnitFilledArray[pageNum][i].inteligence / 2 ) * special.m_rates[3] );
							continue;
						}
					}

					totalInteligence += m_UnitFilledArray[pageNum][i].inteligence / 2;
				}
				
			}
		}
		
		return totalInteligence;
	}	

	//スキルアイコン表示
	private void SetSkillIconDisp( UnitObject obj, BattleSkillParam.Element elem,  bool tweenAnime, bool checkNotTurn )
	{

		//スキル効果値
		float[] upDownData = new float[]
		{
			elem.m_StateChange & 8,
			elem.m_StateChange & 2,
			elem.m_StateChange & 1,
			elem.m_StateChange & 64,
			elem.m_StateChange & 4,
			elem.m_ScoutArea,
			elem.m_Attack,
			elem.m_Diffence,
			elem.m_Move,
			elem.m_Range,
			elem.m_Cure,
			elem.m_Skill,
			elem.m_Lancer,
			elem.m_Cavalry,
			elem.m_Archer,
			elem.m_Gunner,
			elem.m_Ninja,
			elem.m_GunCavalry,
			elem.m_EffectSkillPoint
		};
		
		// Counts icons that appear with animation in this call. Each one starts 0.05 s after the
		// previous, so three new icons start at 0, 0.05 and 0.10 s.
		int cnt = 0;
		for( int i = 0; i < upDownData.Length;++i )
		{
			// Entries of type 5 are left exactly as they are.
			if( UPDOWN_TYPE[i] == 5)
				continue;
			
			//非表示条件
			if( upDownData[ i ] == 0 || ( checkNotTurn && !IS_CHECK_ZERO_TURN[i] ) )
			{
				obj.m_ObjBattleSkillIcon[i].SetActive(false);
				continue;
			}
			
			//上昇か下降か
			int bUp = 0;
			int deviation = 1;
			//6は1を境に判定
			if( UPDOWN_TYPE[i] == 6 )
			{
				if( upDownData[i] > 1 )
					bUp = 1;
				else
					bUp = -1;
			}
			else
			{
				switch( UPDOWN_TYPE[i] )
				{
				case 0: deviation = 1; break;
				case 1: deviation = 0; break;
				}
				
				// Type 0 needs more than 1 to count as up and type 1 needs more than 0; both count
				// negatives as down. An attack value of 0.8 (type 0) leaves bUp at 0, so the icon
				// is neither coloured nor newly shown.
				if( UPDOWN_TYPE[i] == 0 || UPDOWN_TYPE[i] == 1 )
				{
					if( upDownData[ i ] > deviation )
						bUp = 1;
					else if( upDownData[ i ] < 0 )
						bUp = -1;
				}
				//マイナスが上昇扱い
				else if ( UPDOWN_TYPE[i] == 2 || UPDOWN_TYPE[i] == 3 )
				{
					if( upDownData[ i ] < 0 )
					{
						bUp = 1;
					}
					else if( upDownData[ i ] > 0 )
					{
						bUp = -1;
					}
					
				}
				//それ以外は下降扱い
				else
				{
					// Any other type, such as 4 for the bit-test entries, always counts as down.
					bUp = -1;
				}
			}
			
			// Icons are shown and tinted only when a direction was found. This method hides an
			// icon only through the rule above.
			if( bUp != 0 )
			{
				if( obj.m_SpriteBattleSkillIconFrame[i] != null )
				{
					if( bUp == 1  )
						obj.m_SpriteBattleSkillIconFrame[ i ].color		= BattleUtil.LABELCOLOR_UP;
					else
						obj.m_SpriteBattleSkillIconFrame[ i ].color		= BattleUtil.LABELCOLOR_DOWN;
				}
				
				//非表示だったアイコンを表示する
				if( obj.m_ObjBattleSkillIcon[i].activeSelf == false )
				{
					//アニメ再生
					if( tweenAnime )
					{
						PlayTweenAnime( obj.m_ObjBattleSkillIcon[i], (float)cnt * 0.05f );
						cnt++;
					}
					obj.m_ObjBattleSkillIcon[i].SetActive( true );
				}
			}
		}
	}

	

	/******************************************************************************************
	/ tween setting x1.0 time 0.25
	/ tween style once
	/ ******************************************************************************************/
	void PlayTweenAnime( GameObject obj, float delay = 0 )
	{
		// The TweenScale is added and configured once (3x to 1x over 0.25 s, bouncing, played
		// once) and reused on later calls.
		if( obj.GetComponent<TweenScale>() == null )
		{
			obj.AddComponent<TweenScale>();
			obj.GetComponent<TweenScale>().from = new Vector3( 3f, 3f, 1f );
			obj.GetComponent<TweenScale>().to = new Vector3( 1f, 1f, 1f );
			obj.GetComponent<TweenScale>().duration = 0.25f;
			obj.GetComponent<TweenScale>().style = UITweener.Style.Once;
			obj.GetComponent<TweenScale>().method = UITweener.Method.BounceIn;
		}

		//開始遅延の場合
		if( delay > 0 )
		{
			// With a delay, the scale is set to 0 so the object stays invisible until its delayed
			// tween starts.
			obj.GetComponent<TweenScale>().forwardDelay = delay;
			obj.GetComponent<TweenScale>().reverceDelay = delay;

			obj.GetComponent<TweenScale>().Reset();
			obj.transform.localScale = new Vector3( 0f, 0f, 1f );
			obj.GetComponent<TweenScale>().Play( true );
		}
		else
		{
			obj.GetComponent<TweenScale>().Reset();
			obj.GetComponent<TweenScale>().Play( true );
		}
	}

	#region 状態
	
	//----------------------------------------------
	// 編成準備 
	//----------------------------------------------
	private void setup()
	{
		// フェードインしてたらフェードアウトへ
		if( LoadAnimManager.Instance.IsEndFadeIn() == true )
			LoadAnimManager.Instance.FadeOut();
		
		// Runs once after Setup. It starts the fade-out if a fade-in has finished and hands
		// control to main().
		m_State = eState.eMain;
	}
	
	//----------------------------------------------
	// 編成中 
	//----------------------------------------------
	private void main()
	{
		// ソートウィンドウ表示中なら
		if( m_SortSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen )
		{
			// Applies the sort window's answer: close hides it, and decide re-sorts the list,
			// updates the sort label and refreshes the placed marks.
			var answer = m_SortSelect.GetAnswor();
			if( answer == UnitEditSortSelectController.eAnswer.eClose )
			{
			CommonBlackBoardController.Instance.Hide();
			m_SortSelect.Close();
			}
			else if( answer == UnitEditSortSelectController.eAnswer.eDecide )
			{
				m_SortState =  m_SortSelect.GetSelectedSortState();
				m_IconList.Sort( m_SortState );
				m_LabelSortType.text = UnitEditListController.SORTTYPE[(int)m_SortState];
				m_SortSelect.Close();
				CommonBlackBoardController.Instance.Hide();

				m_IconList.UpdateSelectedDisp();
			}
		}
		
		//自動編成項目選択
		if( m_AutoSelect.GetWindowState() == CommonWindowController.eWindowState.eOpen )
		{
			// Confirmed auto-fill options replace the flag array and redraw the checkboxes.
			var answer = m_AutoSelect.GetAnswer();
			if( answer == CardEnpowerAutoStateSelectWindow.eAnswer.eClose )
			{
				CommonBlackBoardController.Instance.Hide();
				m_AutoSelect.Close();
			}			
			else if( answer == CardEnpowerAutoStateSelectWindow.eAnswer.eDecide )
			{
				m_bAutoStateArray = m_AutoSelect.GetFlgArray();
				UpdateAutoStateDisp();
				CommonBlackBoardController.Instance.Hide();
				m_AutoSelect.Close();
			}
		}

		//武将詳細ウィンドウ
		if( m_DetailWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen )
		{
			UnitEditDetailWindowController.eAnswer answer;
			answer = m_DetailWindow.GetAnswer();
			if( answer == UnitEditDetailWindowController.eAnswer.eFavorite )
			{
				// Favourite toggles the flag on the CardData object itself and redraws both the
				// window and the list.
				m_SelectedCardData.isFavorite = !m_SelectedCardData.isFavorite;
				m_DetailWindow.UpdateData( m_SelectedCardData );
				m_IconList.UpdateCard();
			}
			else if( answer == UnitEditDetailWindowController.eAnswer.eDetail )
			{
				// The detail answer hides the editor and opens the full commander screen for the
				// card chosen by long touch.
				CommonBlackBoardController.Instance.HideImidiate();
				m_EditObject.SetActive( false );
				CommanderDetailController.Instance.UpdateData( m_SelectedCardData );
				CommanderDetailController.Instance.Disp();
				m_State = eState.eCommanderDetail;
			}
			else if( answer == UnitEditDetailWindowController.eAnswer.eBack )
			{
				CommonBlackBoardController.Instance.Hide();
				m_DetailWindow.Close();
			}
		}
	}
	
	//----------------------------------------------
	// 援軍武将選択 
	//----------------------------------------------
	private void friendSetup()
	{
		// フェードインしてたらフェードアウトへ
		if( LoadAnimManager.Instance.IsEndFadeIn() == true )
			LoadAnimManager.Instance.FadeOut();
		
		// Friend-mode counterpart of setup(). eFriendMain has no per-frame work.
		m_State = eState.eFriendMain;
	}
	
	//----------------------------------------------
	// 武将詳細 
	//----------------------------------------------
	private void commanderDetail()
	{
		CommanderDetailController.eAnswer answer = CommanderDetailController.Instance.GetAnswer();
		// On back, returns to whichever main state matches the mode, hides the commander screen,
		// shows the black board again and re-shows the editor.
		if( answer == CommanderDetailController.eAnswer.eBack )
		{
			// 編成に戻る 
			if( m_FriendUnitArray == null )
				m_State = eState.eMain;
			else
				m_State = eState.eFriendMain;
			
			CommanderDetailController.Instance.Hide();

			//消したやつ表示させる
			CommonBlackBoardController.Instance.DispImidiate();
			m_EditObject.SetActive( true );
		}
	}
	#endregion	
	//----------------------------------------------
	// ユニットアイコン移動
	//----------------------------------------------
	private void unitsMove()
	{
		// t grows from 0 by Time.deltaTime each frame. When it passes 1, the panels snap back to x
		// = 0 and are redrawn for the new page. The panel that slid into view is therefore
		// replaced by panel 1 showing the same page.
		float t = m_UnitsMoveSec / UNITS_MOVE_SEC;
		if( t > 1.0f )
		{
			t = 1.0f;

			m_State = eState.eMain;
			m_Units.transform.localPosition = Vector3.zero;

			UpdateUnitsDisp();
			return;
		}
		
		m_Units.transform.localPosition = m_UnitsMove * t;
		
		m_UnitsMoveSec += Time.deltaTime;
	}

	//----------------------------------------------
	// 枠数追加確認
	//----------------------------------------------
	private void confirmLimitInclease()
	{
		// Polled in eConfirmLimitInclease. Close returns to editing. Yes with too little currency
		// asks whether to go to the shop; otherwise the server request is sent.
		UseGemConfirmWindow.eAnswerState answerState = UseGemConfirmWindow.Instance.GetAnswerState();
		
		if( answerState == UseGemConfirmWindow.eAnswerState.eClose )
		{
			CommonBlackBoardController.Instance.Hide();
			UseGemConfirmWindow.Instance.Close();
			m_State = eState.eMain;
		}
		else if( answerState == UseGemConfirmWindow.eAnswerState.eYes )
		{
			m_TouchBlocker.enabled = true;
			UseGemConfirmWindow.Instance.Close();
			
			//宝石不足なら宝石ショップへ
			if( UserDataManager.Instance.GetPlayerDataManager().ryo < GlobalData.GetInstance().GetCommanderExtraCost() )
			{
				ConfirmWindow.Instance.SetText( "宝玉が足りません。\nお店で購入しますか？" );
				ConfirmWindow.Instance.SetSubTitle( "宝玉不足" );
				ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
				ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo );
				ConfirmWindow.Instance.Open();
				
				m_State = eState.eShortRyo;
				return;
			}
			
			LoadingIndicater.Instance.Activate( true );
			
			// The state is set to eWaitLimitInclease after the request is issued. This callback
			// returns to eMain in every branch.
			GameServer.Player.Increase_Commander_Capacity( (RDHBase rd) => {
				
				LoadingIndicater.Instance.Deactivate();
				
				//通信エラー
				if( rd.IsErrorHappened() == true )
				{
					m_TouchBlocker.enabled = false;
					CommonBlackBoardController.Instance.Hide();
					m_State = eState.eMain;
				}
				else
				{
					RDHPlayerIncrease_Commander_Capacity rdhPlayerIncraseCommanderCapaciy = ( RDHPlayerIncrease_Commander_Capacity )rd;
					
					GameServer.eResult result = ( GameServer.eResult ) rdhPlayerIncraseCommanderCapaciy.resultCode;
					
					//武将容量更新
					GlobalData.GetInstance().UpdateCommanderExtra( rdhPlayerIncraseCommanderCapaciy.commanderExtra );
					
					//リザルトがエラーの場合
					if( result != GameServer.eResult.SUCCESS )
					{
						m_TouchBlocker.enabled = false;
						CommonBlackBoardController.Instance.Hide();
						m_State = eState.eMain;
					}
					else
					{
						//武将枠反映しておく
						RDHTypes.Player player = GlobalData.GetInstance().playerGet;
						player.extraCommanderCapacity = rdhPlayerIncraseCommanderCapaciy.extraCommanderCapacity;
						GlobalData.GetInstance().playerGet = player;
						UserDataManager.Instance.GetPlayerDataManager().ryo = rdhPlayerIncraseCommanderCapaciy.limitedRyo + rdhPlayerIncraseCommanderCapaciy.unlimitedRyo;
						
						//カードリストを読み込み直す
						m_IconList.CreateCardList();
						m_IconList.SetupRoop();
						m_IconList.Sort( m_SortState );
						
						m_IconList.UpdateCard();

						m_TouchBlocker.enabled = false;
						CommonBlackBoardController.Instance.Hide();
						m_State = eState.eMain;
					}
				}
			}
			, GameServer.eRetry.DialogCancel, null );
			
			m_State = eState.eWaitLimitInclease;
		}
	}
	
	//----------------------------------------------
	// 宝玉不足確認
	//----------------------------------------------
	private void shortRyo()
	{
		// Yes goes straight to the shop when the age check was already saved; otherwise the
		// purchase confirmation opens. No closes the dialog. Once the dialog is fully closed,
		// editing resumes.
		ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
		if( answer == ConfirmWindow.eAnswer.eYes )
		{
			if( SystemDataManager.Instance.adult == true )
			{
				//購入確認スキップ
				ConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
				LoadAnimManager.Instance.FadeIn();
				
				m_State = eState.eWaitLoadAnimForRyoShop;
			}
			else
			{
				ConfirmWindow.Instance.Close();
				
				//成人確認
				ChargeConfirmWindow.Instance.Open();
				
				
				m_State = eState.eConfirmAdult;
			}
		}
		else if( answer == ConfirmWindow.eAnswer.eNo )
		{
			CommonBlackBoardController.Instance.Hide();
			ConfirmWindow.Instance.Close();
		}
		
		//ウィンドウが完全に閉じたら処理終了
		if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
		{
			m_State = eState.eMain;
			m_TouchBlocker.enabled = false;
		}
	}
	
	//----------------------------------------------
	// 購入確認成人確認
	//----------------------------------------------
	private void confirmAdult()
	{
		// Yes saves the "don't ask again" choice if it is ticked and fades to the shop. No or
		// close dismisses the window, and editing resumes once it is fully closed.
		ChargeConfirmWindow.eAnswerState answerState = ChargeConfirmWindow.Instance.GetAnswerState();
		if( answerState == ChargeConfirmWindow.eAnswerState.eYes )
		{
			//購入確認なしを記憶する
			if( ChargeConfirmWindow.Instance.IsCheckedAdult() == true )
			{
				SystemDataManager.Instance.adult = true;
				LocalSaveDataManager.Instance.Save( 0 );
			}
			
			ChargeConfirmWindow.Instance.Close();
			CommonBlackBoardController.Instance.Hide();
			LoadAnimManager.Instance.FadeIn();
			m_State = eState.eWaitLoadAnimForRyoShop;
		}
		//いいえボタン
		else if( answerState == ChargeConfirmWindow.eAnswerState.eClose || answerState == ChargeConfirmWindow.eAnswerState.eNo )
		{
			ChargeConfirmWindow.Instance.Close();
			CommonBlackBoardController.Instance.Hide();
		}
		
		//ウィンドウが完全に閉じたら処理終了
		if( ChargeConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
		{
			m_TouchBlocker.enabled = false;
			m_State = eState.eMain;
		}
	}
	
	//----------------------------------------------
	// 宝玉ショップ終了待
	//----------------------------------------------
	private void waitLoadAnimForRyoShop()
	{
		//フェード待ち
		if( LoadAnimManager.Instance.IsEndFadeIn() == true )
		{
			m_EditObject.SetActive( false );
			CommonChargeMenu.Instance.KickShopGetList();
			
			m_State = eState.eWaitShopGetList;
		}
	}
	
	//----------------------------------------------
	// 宝玉ショップ開く待
	//----------------------------------------------
	private void waitShopGetList()
	{
		// When the list is ready the shop opens, and once it is fully open the fade-out starts. A
		// list error goes straight to the return path.
		CommonChargeMenu.eAnswerState answerState = CommonChargeMenu.Instance.GetAnswerState();
		if( answerState == CommonChargeMenu.eAnswerState.eReady )
		{
			CommonChargeMenu.Instance.Setup();
			CommonChargeMenu.Instance.Open();
		}
		else if( answerState == CommonChargeMenu.eAnswerState.eError )
		{
			m_State = eState.eWaitLoadAnimCloseForRyoShopReturn;
		}
		
		//ウィンドウが開いたら宝石ショップ中
		if( CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen )
		{
			LoadAnimManager.Instance.FadeOut();
			m_State = eState.eRyoShop;
		}
	}
	
	//----------------------------------------------
	// 宝玉ショップ中
	//----------------------------------------------
	private void ryoShop()
	{
		// Leaving the shop starts a fade-in before the shop closes.
		CommonChargeMenu.eAnswerState answerState = CommonChargeMenu.Instance.GetAnswerState();
		if( answerState == CommonChargeMenu.eAnswerState.eBack )
		{
			LoadAnimManager.Instance.FadeIn();
			m_State = eState.eWaitLoadAnimCloseForRyoShopReturn;
		}
	}
	
	//----------------------------------------------
	// 宝玉ショップ戻る終了待
	//----------------------------------------------
	private void waitLoadAnimCloseForRyoShopReturn()
	{
		//フェード待ち
		if( LoadAnimManager.Instance.IsEndFadeIn() == true )
		{
			// With the screen covered, the shop is closed. Once it is fully closed, the fade-out
			// starts and the editor is shown again.
			if( CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen )
			{
				CommonChargeMenu.Instance.Close();
			}
			
			if( CommonChargeMenu.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
			{
				LoadAnimManager.Instance.FadeOut();
				m_EditObject.SetActive( true );
				m_State = eState.eWaitLoadAnimOpenForRyoShopReturn;
			}
		}
	}
	
	//----------------------------------------------
	// 宝玉ショップ戻る開く待
	//----------------------------------------------
	private void waitLoadAnimOpenForRyoShopReturn()
	{
		//フェード待ち
		if( LoadAnimManager.Instance.IsEndFadeOut() == true )
		{
			// After returning from the shop, the capacity confirmation reopens so the purchase can
			// be retried with the new currency.
			m_TouchBlocker.enabled = false;
			
			UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eCardLimitInclease );
			UseGemConfirmWindow.Instance.Open();
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
			
			
			m_State = eState.eConfirmLimitInclease;
		}
	}
	//----------------------------------------------
	// エラーポップ
	//----------------------------------------------
	private void errorDialog()
	{
		// Shared by several error states. The window closes on its button, and editing resumes
		// only after it is fully closed.
		if( ErrorWindow.Instance.IsPushButton() == true )
		{
			CommonBlackBoardController.Instance.Hide();
			ErrorWindow.Instance.Close();
		}
		
		if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
		{
			m_State = eState.eMain;
			m_TouchBlocker.enabled = false;
		}
	}
	//----------------------------------------------
	// 読み込み中(バトル合戦時)
	//----------------------------------------------
	private void waitLoadAnim()
	{
		// Publishes the deferred move state only after the fade-in ends.
		if( LoadAnimManager.Instance.IsEndFadeIn() == true )
		{
			m_MoveState = m_NextMoveState;
		}
	}

}
