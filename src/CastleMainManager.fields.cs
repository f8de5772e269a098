/*
 * Holds the shared state of the castle main screen's manager: constants, scene-set references to
 * grids, building managers, windows, badges and buttons, and private fields that the other parts
 * of this partial class read and write for states, building, range selection, destruction effects,
 * touch, tweens and friend visits. Awake publishes the instance through Instance. Setup then
 * resets the state stack and move number, rebuilds the grid, lock, background and building
 * managers from the player's level and the selected castle, raises the UI barrier and enters
 * eSetUp. AfterSetup_InTutorial changes the display only while a tutorial runs, and SetVisitParam
 * records whose castle is to be visited.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 城メインのマネージャー：メンバー、定数、外から使う窓口
/// (the fields, constants and public entry points that the other pieces of CastleMainManager use)
/// </summary>
public partial class CastleMainManager : MonoBehaviour
{
	//=========================================================================================
	//	定数
	//=========================================================================================
	// 他シーンへの移動番号（GetMoveState の値）
	public const int MOVE_STATE_GACHA				= 13;
	/// <summary>
	/// Setup resets the move number to -1, which none of these constants uses, so -1 can be told
	/// apart from every real move.
	/// </summary>
	public const int MOVE_STATE_UNIT_EDIT			= 15;
	public const int MOVE_STATE_CHINJU_ENPOWER		= 17;
	public const int MOVE_STATE_CHINJU_TABLE		= 19;
	public const int MOVE_STATE_CHINJU_SALE			= 21;
	public const int MOVE_STATE_MAIL_TABLE			= 23;
	public const int MOVE_STATE_MAIL_SEND			= 25;
	public const int MOVE_STATE_LORD_SELECT			= 27;
	public const int MOVE_STATE_CASTLE_SELECT		= 29;
	public const int MOVE_STATE_SPECIALITY_TABLE	= 31;
	public const int MOVE_STATE_BATTLE_TABLE		= 33;
	public const int MOVE_STATE_BATTLE_UNIT			= 35;
	public const int MOVE_STATE_BATTLE				= 37;
	/// <summary>
	/// The numbers are not evenly spaced, so code that checks for a move must compare with these
	/// names and must not count or step through them.
	/// </summary>
	public const int MOVE_STATE_TITLE				= 38;
	public const int MOVE_STATE_PROFILE				= 39;
	public const int MOVE_STATE_SETTING				= 41;
	public const int MOVE_STATE_SEARCH_TABLE		= 43;

	// タブ文字色
	public static readonly Color SELECTED_TABTEXT_COLOR		= Color.white;
	/// <summary>
	/// Half grey and fully opaque: an unselected tab's text stays readable but is dimmer than the
	/// white text of the selected tab.
	/// </summary>
	public static readonly Color NOSELECTED_TABTEXT_COLOR	= new Color( 0.5f, 0.5f, 0.5f, 1f );

	// グリッドの一辺の数（建物管理の初期化、回転窓のトゥイーン番号にも使う）
	private const int TWEEN_BUILDING_ROTATION_IN = 30;
	// ドラッグ中の建物の深度（建物IDの種類×1000+レベルの区切りにも使う）
	private const int FORGROUND_DRAG_BUILDING_DEPTH = 1000;
	// 起動時のズームイン演出の秒数（獲得演出の開始位置の持ち上げにも使う）
	private const float SEC_INITIAL_ZOOM_IN = 0.5f;
	// 範囲取り壊しで次の建物へ進むまでの時間
	private const float BUILDING_DESTRUCT_ANIMATION_TIME_SKIP = 0.2f;

	/// <summary>
	/// Sprite names for the button's two looks; the _00 and _01 names must match sprites that exist
	/// in the atlas the button uses.
	/// </summary>
	private const string TEXTURE_NAME_IINE_BUTTON_NORMAL = "UI_main_button_iine_00";
	private const string TEXTURE_NAME_IINE_BUTTON_PUSHED = "UI_main_button_iine_01";

	// 効果音番号
	private static class SEID
	{
		/// <summary>
		/// Kept in its own nested class, because the value 13 is also used by MOVE_STATE_GACHA and
		/// the two must not be mixed up.
		/// </summary>
		public const int SE_EXPLOSION = 13;
	}

	//=========================================================================================
	//	インスタンス
	//=========================================================================================
	private static CastleMainManager mInstance = null;
	/// <summary>
	/// Only Awake sets this, so it is null before this scene object has woken, and it points to the
	/// last one woken if there are two.
	/// </summary>
	public static CastleMainManager Instance { get { return mInstance; } }

	//=========================================================================================
	//	シーンで設定するもの
	//=========================================================================================
	public GridManager						m_GridManager;
	public BuildingObjectManager			m_BuildingObjectManager;
	public BuildingObjectBuilder			m_BuildingObjectBuilder;
	/// <summary>
	/// Unlike the other scene references, this list is created here and is sized in Setup with
	/// GridManager.GRID_NUM_MAX.
	/// </summary>
	public BuildingObjectList				m_BuildingObjectList = new BuildingObjectList();
	public CastleListManager				m_List;
	public CastleBuildingMenuController		m_BuildingMenu;
	public CastleBuildingRotationList		m_BuildingRotationList;
	public GameObject						m_BuildingRotationWindow;
	public CastleBuildingInfoWindow			m_BuildingInfoWindow;
	public BuildDestructConfirmWindow		m_BuildDestructConfirmWindow;
	public BuildDestructConfirmWindowRangeSelection	m_BuildDestructConfirmWindowRangeSelection;
	public BuildDirectionSelectWindow		m_BuildDirectionSelectWindow;
	public BuildExtentionConfirmWindow		m_BuildExtentionConfirmWindow;
	public CastleReduceTimeConfirmWindow	m_ReduceTimeConfirmWindow;
	/// <summary>
	/// Before opening, the caller sets the mode with SetDispState, and it then checks GetAnswer
	/// until eClose appears, because the window's own UpdateMain does nothing.
	/// </summary>
	public CastleInitialInfoWindow			m_InitialInfoWindow;
	public CastleFriendApplicationController	m_FriendApplicationWindow;
	public LocationManager					m_LocationManager;
	public CastleScrollDirectionController	m_ScrollDirectionController;
	public GetEstateDirection				m_GetEstateDirection;
	public CastleEstateDispController		m_EstateDisp;
	public CastlePlayerInfoController		m_PlayerInfo;
	public CastleBottomTextController		m_Terop;
	public FriendCastle						m_FriendCastle;
	public BGBarrierController				m_BGBarrier;
	public PinchEventListner				m_BGPinchMessage;
	public UIDraggablePanel					m_ScrollBGDraggablePanel;
	public CastleBattleBalloonController	m_BalloonBattle;
	public CastleQuestBalloonController		m_BalloonQuest;
	public UIAtlas[]						m_GeneralIconAtlas;

	public CastleBadgeController			m_BadgeQuest;
	public CastleBadgeController			m_BadgePresent;
	public CastleBadgeController			m_BadgeFriend;
	public CastleBadgeController			m_BadgeShop;
	public CastleBadgeController			m_BadgeBattle;
	public CastleBadgeController			m_BadgeCastle;
	public CastleBadgeController			m_BadgeSpeciality;
	public CastleBadgeController			m_BadgeSearch;

	public GameObject						m_MainObject;
	/// <summary>
	/// Setup turns this on each time it starts the screen again.
	/// </summary>
	public GameObject						m_UIBarrier;
	public GameObject						m_Header;
	public GameObject						m_MineUI;
	public GameObject						m_FriendUI;
	public GameObject						m_TeropObject;
	public GameObject						m_WarningObject;
	public GameObject						m_StoreInObject;
	public UILabel							m_LabelWarning;

	public GameObject						m_ButtonQuest;
	public GameObject						m_ButtonGPS;
	public GameObject						m_ButtonSearch;
	public GameObject						m_ButtonRanking;
	public GameObject						m_ButtonOther;
	public GameObject						m_ButtonFriend;
	public GameObject						m_ButtonPresent;
	public GameObject						m_ButtonBuildingStore;
	public GameObject						m_ButtonSpeciality;
	public GameObject						m_ButtonView;
	public GameObject						m_ButtonFriendView;
	public GameObject						m_ButtonFriendSpeciality;
	public GameObject						m_ButtonReturnCastle;
	public GameObject						m_ButtonIine;
	public GameObject						m_ButtonShop;
	public GameObject						m_ButtonBattle;
	public GameObject						m_ButtonLord;
	public GameObject						m_FriendApplyButton;
	public GameObject						m_FriendChangeLeft;
	public GameObject						m_FriendChangeRight;

	public UISprite							m_SpriteView;
	public UISprite							m_SpriteViewFriend;
	public UISprite							m_SpriteIineBack;
	public UISprite							m_SpriteLock_GPS;
	public UISprite							m_SpriteLock_Battle;

	//=========================================================================================
	//	状態
	//=========================================================================================
	private eState							m_State = eState.eSetUp;
	private eState							m_NextState = eState.eMain;
	private eState							m_eBuildEndState = eState.eMain;
	/// <summary>
	/// Setup clears this, so no state pushed before a restart is still there afterwards.
	/// </summary>
	private Stack<eState>					m_StateStack = new Stack<eState>();
	/// <summary>
	/// -1 means no move to another scene; Setup puts this value back.
	/// </summary>
	private int								m_MoveState = -1;

	// 選択中
	private BuildingParam.eID				m_SelectedBuildObjectID = BuildingParam.eID.eInvalid;
	private BGParam.eID						m_SelectedBGID;
	private CastleEffectParam.eID			m_SelectedEffectID = CastleEffectParam.eID.eInvalid;
	private CastleEffectParam.eID			m_FriendEffectID = CastleEffectParam.eID.eInvalid;
	private eBuildingDirection				m_BuildingDirection = eBuildingDirection.eInvalid;
	private CastleGridCursolController		m_Cursol;
	private GameObject						lastOnClickBuildingObject;

	// 建築
	private bool							m_bBuildingStore;
	private bool							m_bBuildRyo;
	private bool							m_bBuildSelectEnable;
	private bool							m_bBuildingRotate;
	private bool							m_bSelectBuildEnd;
	private bool							m_bSkipBuild;
	private bool							m_bRevertChipState;
	private int								m_iBuildCount;
	private Vector2							m_LatestBuildPos = Vector2.zero;
	private BuildingParam.Element			buildElement;
	private List<BuildingObject>			buildEndList = new List<BuildingObject>();
	/// <summary>
	/// Keyed by the building object itself, so each building has at most one saved connection
	/// value.
	/// </summary>
	private Dictionary<BuildingObject, BuildingObject.eConnectChipItem>	m_ConnectBackup = new Dictionary<BuildingObject, BuildingObject.eConnectChipItem>();
	private Dictionary<Vector2, BuildingObject>	putErrorDictionary = new Dictionary<Vector2, BuildingObject>();
	private RDHTypes.Friendship				m_CooprateFriend;

	// 範囲選択
	private Vector2							m_BeginGridPos;
	private Vector2							m_EndGridPos;
	private Vector2							m_BeginDragEndGridPos;
	private Vector2							m_EndDragEndGridPos;
	private bool							m_bDestructButton;

	// 取り壊し演出
	private EffectState						m_eEffectState = EffectState.eEffectNone;
	private List<BuildingObject>			m_DestructList = new List<BuildingObject>();
	private List<BattleUnitDeadEffect>		m_EffectObjectList = new List<BattleUnitDeadEffect>();
	private List<int>						m_EffectHandleList = new List<int>();
	private int								m_iDestructCount;
	private float							m_fAnimationTime;

	// タッチ・ドラッグ
	private bool							m_bTouchEnable;
	private bool							m_bPressBG;
	private bool							m_bLockBuildingTouch;
	private bool							m_bLockDragBuilding;
	private Vector2							m_BGMove = Vector2.zero;
	private Vector2							m_BuildingOffset = Vector2.zero;
	private Vector2							m_vBeginBGPos = Vector2.zero;
	private Vector2							m_vBeginBuildingPos = Vector2.zero;
	private Vector2							m_vBeginDragBuildingPos = Vector2.zero;
	private Vector2							m_vBeginTouchedPos = Vector2.zero;
	private Vector2							m_vBuildingCenterOffset = Vector2.zero;
	private Vector2							m_vGridDragBasePos = Vector2.zero;
	private Vector3							m_vLockBeginPos = Vector3.zero;

	// ボタンのトゥイーン中
	private bool							m_bLeftButtonTween;
	private bool							m_bRightButtonTween;
	private bool							m_bTopButtonTween;
	private bool							m_bBottomButtonTween;
	private bool							m_bViewButtonTween;
	private TweenPosition					m_RankingTween;

	// 演出
	private float							m_CurrentInitialZoomInSec;
	private bool							m_bPlayKomeSE;
	private bool							m_bPlayZeniSE;
	private bool							m_bPlayStoreInTween;
	private bool							m_bDispTerop = true;

	// フレンド訪問
	private int								m_VisitFriendID;
	private int								m_VisitFriendLv;
	private string							m_VisitFriendName;
	private int								m_VisitFriendTownID;
	private int								m_iNextFriendIndex;
	private RDHTownVisit					m_RDHTownVisit;
	private CardData						m_FriendCardData;
	private bool							m_bIIne;

	/// <summary>
	/// The dialog and gem shop flow are made once with the manager and used again for later dialogs
	/// and purchases.
	/// </summary>
	private ConfirmWindowLight				m_Dialog = new ConfirmWindowLight();
	private GemShopFlow						m_GemShopFlow = new GemShopFlow();

	//=========================================================================================
	//	初期化と窓口
	//=========================================================================================
	private void Awake()
	{
		// There is no null check or duplicate check, so a second manager that wakes replaces the
		// first as Instance.
		mInstance = this;
	}

	/// <summary>
	/// 城メインを初期状態から始める（シーン起動時と、城を移した時）
	/// </summary>
	public void Setup()
	{
		m_MoveState = -1;
		// The move number and the stack are cleared first, so nothing from an earlier run of the
		// screen can send it to another scene or bring back an old state.
		m_StateStack.Clear();

		m_GridManager.Setup();
		// The grid size comes from the player's current level: the level is cast to int, used to
		// look up its LevelParam row, and that row's grid_num becomes the new size.
		m_GridManager.ChangeGridSize( LevelParam.Get( (int)UserDataManager.Instance.GetPlayerDataManager().level ).grid_num );
		UserDataManager.Instance.GetBuildingLockManager().Initialize();
		UserDataManager.Instance.GetBGManager().Initialize();

		// Buildings left from an earlier Setup are destroyed before the manager is set up again,
		// so they do not stay on screen next to the new ones.
		m_BuildingObjectManager.DestroyAll();
		m_BuildingObjectManager.Setup( TWEEN_BUILDING_ROTATION_IN );
		// The list is sized with the largest grid, not with the level-based size set above, so it
		// does not depend on the player's level.
		m_BuildingObjectList.Setup( GridManager.GRID_NUM_MAX );
		m_GridManager.SetupBGManager( UserDataManager.Instance.GetSelectedCastleDataManager() );
		// The effect ID is set after SetupBGManager, on the background manager that call has just
		// set up from the same castle data.
		m_GridManager.GetBGManager().SetEffectID( UserDataManager.Instance.GetSelectedCastleDataManager().effectID );

		// The flags are cleared here, so sound requests from the previous run of the screen are
		// dropped.
		m_bPlayKomeSE = false;
		m_bPlayZeniSE = false;
		m_UIBarrier.SetActive( true );
		// The state is set last, after the grid, managers and lists above are ready.
		this.State = eState.eSetUp;
	}

	/// <summary>
	/// チュートリアル中の表示を適用
	/// </summary>
	public void AfterSetup_InTutorial()
	{
		// Nothing changes when no tutorial manager exists, so callers can call this after every
		// Setup.
		if( TutorialMainManager.Instance == null ) return;

		SetBalloonBattleActive( false );
		m_BalloonQuest.Hide();
		UpdateBadge();
	}

	/// <summary>
	/// 訪問する城の持ち主
	/// </summary>
	public void SetVisitParam( int playerID, int level, string name, int townID )
	{
		// The values are only stored here; nothing is fetched, and they stay until the next call
		// overwrites them.
		m_VisitFriendID		= playerID;
		m_VisitFriendLv		= level;
		m_VisitFriendName	= name;
		m_VisitFriendTownID	= townID;
	}

	/// <summary>
	/// These are plain getters for the references set in the scene; they return whatever the
	/// Inspector holds, including null.
	/// </summary>
	public GridManager GetGridManager() { return m_GridManager; }
	public BuildingObjectManager GetObjectManager() { return m_BuildingObjectManager; }
	public BuildingObjectBuilder GetObjectBuilder() { return m_BuildingObjectBuilder; }
	public BuildingObjectList GetBuildingObjectList() { return m_BuildingObjectList; }
	public CastleScrollDirectionController castleScrollDirectionController { get { return m_ScrollDirectionController; } }
}
