// ---------------- Unity ----------------
using System;
using UnityEngine;
using System.Threading;
using System.Collections.Generic;

public partial class BattleMainManager : MonoBehaviour
{
   // ---------------- Tweenグループ ----------------
   public const int TWGRP_StateWnd = 100;
   /// <summary>
   /// Tween group IDs, passed as the third argument of PlayTween together with the object to
   /// animate, so each group (for example TWGRP_L_Buttons with m_leftButtons) can be driven as a
   /// unit.
   /// </summary>
   public const int TWGRP_SkillWnd = 101;
   public const int TWGRP_R_Buttons = 102;
   public const int TWGRP_L_Buttons = 103;
   public const int TWGRP_SkillNWnd = 104;
   public const int TWGRP_DeadAnime = 105;
   public const int TWGRP_R_Buttons2 = 106;
   public const int TWGRP_FadeImage = 107;
   public const int TWGRP_SkillImage = 108;
   public const int TWGRP_D_Buttons = 109;
   public const int TWGRP_RootCommandList = 110;
   public const int TWGRP_RootCommandList_out = 111;
   public const int TWGRP_DecideCancelCommandList = 112;
   public const int TWGRP_DecideCancelCommandList_UP = 113;
   public const int TWGRP_AttackCommandList = 114;
   public const int TWGRP_WindowOpen = 120;
   public const int TWGRP_FadeBusho = 121;
   public const int TWGRP_UnitTouch = 125;
   public const int TWGRP_UnitColor = 126;
   public const int TWGRP_BattleAnimeIcon = 127;
   public const int TWGRP_ReplayReturnBattle = 130;
   public const int TWGRP_ReplayBottomButton = 131;
   public const int TWGRP_ReplayContentsWindow = 132;
   public const int TWGRP_ResultScroll_Disp = 140;
   public const int TWGRP_ResultScroll_Open = 141;
   public const int TWGRP_ResultScroll_STAlpha = 142;
   public const int TWGRP_ResultScroll_STScale = 143;
   public const int TWGRP_SortWindow = 150;
   public const int TWGRP_ContinueBtnAnime = 151;
   public const int TWGRP_Acquisition = 152;
   public const int TWGRP_BattleStatus = 153;
   public const int TWGRP_PlayerMark = 154;
   public const int TWGRP_3wayDLMark = 155;
   public const int TWGRP_TurnChangeLabel = 160;
   public const int TWGRP_AimWindow = 161;
   public const int TWGRP_SkillRecordWindow = 162;
   public const int TWGRP_SkillEffectAnime = 170;
   public const int TWGRP_FriendAppWindow = 180;
   public const int TWGRP_R_Buttons3 = 180;
   public const int TWGRP_L_Buttons2 = 181;
   public const int TWGRP_StatusSWnd = 182;
   public const int TWGRP_ButtomL_Button = 183;

   public const float BUTTON_STANDARD_W = 120f;
   public const float LARGEICON_START_Y = 80f;
   public const float BATTLEICON_OFFSET_X = -9.5f;
   private const int MAX_TURN = 99;
   private const float UNIT_CENTERING_SEC = 0.25f;

   /// <summary>
   /// Finish-effect progress: SetMode(BattleFinish) sets it to WaitCharaMessage in CPU battles or
   /// to None for an unfinished watched battle, and SetEndMessageEffect sets it to EndMessage once
   /// the end message effect has started.
   /// </summary>
   private BattleMainManager.eFinishEffect m_finishEffectState;

   // ---------------- Unity ----------------
   public GameObject m_BGBarrier;
   /// <summary>
   /// Its collider is re-enabled on every SetMode call that changes the mode, then disabled again
   /// for the turn, replay, finish, propose and not-started modes, and for any mode while
   /// replayMode is not None.
   /// </summary>
   public BGBarrierController m_BGBarrierHi;
   public GameObject m_BGBarrierFF;	//FF中、結果ダイアログ中押しても大丈夫なバリア
   public UnityEngine.GameObject m_BGBarrierCommand;	// コマンド中に押しても撥ねるだけのバリア

   public UIAtlas m_battleAtlasHi;	//戦場で扱う画像群のアトラス
   public UIAtlas m_battleAtlasLo;	//戦場で扱う画像群のアトラスの低解像度版
   public UIAtlas m_commonAtlasHi;  //共通で扱う画像群のアトラス
   public UIAtlas m_castleAtlasHi;  //城画像用のアトラス

   public Texture m_battleUI;		//画像群の方の絵の実体

   public GameObject m_root;
   public GameObject m_Futter;

   public UISprite m_spriteFixedBG;

   public BattleStatus m_battleStatus;

   public BattleUnitStatusWindow m_eastUnitStatusWindow;
   public BattleUnitStatusWindow m_westUnitStatusWindow;
   public BattleUnitSkillWindow m_UnitSkillWindow;
   public BattleSkillInfoWindow m_SkillInfoWindow;
   public BattleSkillStringWindow m_SkillNameWindow;
   public BattleInfoWindow m_infoWindow;
   public BattleInfoSelectWindow m_infoSelectWindow;
   public SquadInfoWindow m_squadInfoWindow;
   public BattleResultWindow m_resultWindow;
   public BattleResultWindow m_resultWindowMini;
   public CastleFriendApplicationController m_FriendApplicationController;	// フレンド申請ダイアログ
   public PlayerListWindow m_playerListWindow;
   public LogWindow m_logWindow;
   public ReplayWindow m_replayWindow;
   public SimpleLogWindow m_simpleLogWindow;
   public BattleAimWindow m_aimWindow;
   public SkillRecordWindow m_skillRecordWindow;

   public GameObject m_mainUI;
   public GameObject m_rightButtons;
   public GameObject m_rightButtons2;
   public GameObject m_rightButtons3;
   public GameObject m_leftButtons;
   public GameObject m_leftButtons2;
   public GameObject m_bottomButtons;
   public GameObject m_BLeftButtons;
   public GameObject m_rootCommandList;
   public GameObject m_DecideCancelCommandList;
   public GameObject m_attackCommandList;

   public GameObject m_commandAttacks;
   public GameObject m_commandMove;
   public GameObject m_commandSkill;
   public UISprite m_commandSkillBLight;	// 計略ボタン点滅
   public GameObject m_commandBuild;
   public GameObject m_commandWait;

   public GameObject m_commandInfo;
   public GameObject m_commandBack;
   public GameObject m_commandCancel;
   public GameObject m_commandDecide;

   /// <summary>攻撃コマンドの子 接近攻撃</summary>
   public UIButton m_commandCloseRangeAttack;
   /// <summary>攻撃コマンドの子 突撃攻撃</summary>
   public UIButton m_commandRushAttack;
   /// <summary>攻撃コマンドの子 射撃攻撃（弓）</summary>
   public UIButton m_commandShootBowAttack;
   /// <summary>攻撃コマンドの子 射撃攻撃（銃）</summary>
   public UIButton m_commandShootGunAttack;

   public UIButton m_buttonRTCastle;
   public UIButton m_buttonAuto;
   public UISprite m_spriteAutoText;
   public UIButton m_buttonView;
   public UIButton m_buttonLobby;
   public UIButton m_buttonUpdate;
   public UISprite[] m_spriteUpdate;
   public UIButton m_buttonReplay;
   public UIButton m_buttonSkipBTalk;	// 戦場会話スキップボタン
   public UIDraggablePanel m_bgPanel;

   public BattleUnitMarker m_unitMarker;

   public BattleAnimEffectManager m_animEffectManager;

   public UISprite m_LargeIcon;

   public GameObject[] m_PlayerMarks;
   public UISprite[] m_PlayerMarkSprites;

   public BattleBGZoomController m_BGZoomController;

   public BattleEstateDispController m_EStateDispController;

   public BattleSkillEffectController m_SkillEffectController;

   public BattleIconBuilder m_BattleIconBuilder;

   public GameObject m_battleAnimeIcon;
   public UnitDetailWindow m_UnitDetailWindow;

   public GameObject m_battleEffectRoot;

   public BattleContinueButton m_ContinueButton;		// コンティニューボタン

   public UISprite m_3wayDLMark;	// 直進、左折、右折のマーク

   // ---------------- 自作 ----------------
   private BattlePlayerSettingController m_PlayerSettingController;

   public TweenPosition[] m_QuakeTween;

   public SpecifiedAssetBundleDownloader m_ABLoader;		//ロード用

   private BattleGridManager m_GridManager;	//グリッド管理クラス
   private BattleMapChipManager m_MapChipManager;	//地形データ管理クラス
   private BattleUnitManager m_unitManager;	//ユニット管理クラス
   private BattleUnitIconManager m_iconManager;	//ユニットアイコン管理クラス

   /// <summary>
   /// m_mode is written by SetMode, which also resets m_modeTime to zero, so the mode timer
   /// measures time since the last real mode change.
   /// </summary>
   private BattleMainManager.eMode m_mode;	//戦闘モード
   private BattleMainManager.eMode m_nextMode;	//戦闘モード
   private BattleMainManager.eState m_state;

   private BattleMainManager.eSelectionMode m_selectionMode;

   /// <summary>
   /// Each entry of the outer list is a group of processes. m_currentProcIndex points at the group
   /// being run, and isEndProc reports true once that index reaches the list's count.
   /// </summary>
   private List<List<BattleMainManager.ProcessBase>> m_procList = new List<List<BattleMainManager.ProcessBase>>();	//イベント処理クラスへの配列
   private int m_currentProcIndex = 0;						//カレントイベント処理クラスのインデックス
   private bool m_reqClearProcHistories;	//Procの履歴削除リクエスト

   private int m_procGroup;
   /// <summary>
   /// A second process list with its own index, kept apart from m_procList so background work has a
   /// separate position.
   /// </summary>
   private List<List<BattleMainManager.ProcessBase>> m_procListBackground = new List<List<BattleMainManager.ProcessBase>>();
   private int m_currentProcIndexBackground = 0;

   private int[] m_dispedLogLengh;

   private BattleUnit m_battleUnit = null;	//選択中のユニット
   private BattleUnit m_targetObject = null;	//攻撃ターゲット

   private int[][] m_MovableAreaArray;	//ユニット移動可能範囲の配列
   private int[][] m_AttackRangeArray;	//ユニット攻撃可能範囲の配列
   private int[][] m_SkillRangeArray;	// 術使用範囲
   private int[][] m_SkillAreaArray;
   private int[][] m_PlayerVisibleMapArray=null;
   private int[][] m_EnemyVisibleMapArray=null;

   private BattleBuildingObject m_buildingObject = null;	//攻撃の建物対象

   private Vector2 m_BGMove = Vector2.zero;
   private int m_MoveState;

   // ---------------- 世界観設定値 ----------------
   private float m_mapScale = 5.4f;
   /// <summary>
   /// These scale values are exposed read-only through mapScale, mapChipScale and unitScale.
   /// Nothing in this code changes them after they are initialized.
   /// </summary>
   private float m_mapChipScale = 1.8f;	//地形チップの大きさ調整
   private float m_unitScale = 1.3f;	//ユニットの大きさの調整

   // ---------------- ハンドラ ----------------
   private int m_battleStartEffHandler = 0;	//開戦画像エフェクト
   /// <summary>
   /// Effect handlers use 0 as "no effect active". SetMode(BattleNotStartedYet) activates its
   /// waiting and not-started effects only while the handler is 0, so entering that mode twice does
   /// not stack duplicate effects.
   /// </summary>
   private int m_battleEndEffHandler = 0;	//終戦画像エフェクト
   private int m_battleEndMessageEffHandler = 0;	//終戦メッセージ
   private int m_battleTurnChangeEffHandler = 0;	//ターン変更エフェクト
   private int m_battleNotStartedYetEffHandler = 0;	//未開戦のエフェクト
   private int m_battleWillStartSoonEffHandler = 0;	//開始間近のエフェクトハンドラ
   private int m_battleWatingTimeEffHandler = 0;	// 待機時間のエフェクトのハンドラ
   private int m_battleFMRouletteEffHandler = 0;	// ルーレットエフェクトのハンドラ
   private int m_battleResultCommonEffHandler = 0;	//戦闘結果画面エフェクトのハンドラ
   private int m_battleResultEffHandler = 0;	//戦闘結果画面エフェクトのハンドラ

   private List<int> m_MessageHandler = new List<int>();
   private Vector2 m_unitMoveStartGridPos;			//移動中のユニットの始点保持

   /// <summary>
   /// Reset to zero by SetMode on a mode change and again by SetEndMessageEffect, so it restarts
   /// when the end message begins.
   /// </summary>
   private float m_modeTime = 0f;	//モード経過時間
   private float m_gameTime = 0f;	//ゲーム経過時間
   private float m_waitUpdateTime = 0f;
   private float m_waitBackgroundTime = 0f;
   private float m_waitWindowOpen =0f;
   /// <summary>
   /// Raw turn counter. It is not clamped to the regulation maximum; callers wanting the displayed
   /// turn should use turnCount or maxTurn, which clamp it and subtract one after the battle has
   /// finished.
   /// </summary>
   private int m_turnCount = 0;
   /// <summary>
   /// Set to -1 when the battle enters BattleNotStartedYet.
   /// </summary>
   private int m_startTurnCount;
   private System.DateTime m_turnChangeTime;

   private uint m_playerNumberHandle;
   private uint m_generalIconHandle = 0;
   private uint m_bgHandle = 0;
   private uint m_fixedBgHandle = 0;
   private uint m_skillIconHandle = 0;

   private List<int> m_exclamationEff = new List<int>();

   private bool m_loadBG = false;
   private bool m_loadFixedBG = false;
   private bool m_loadIcon = false;
   private bool m_loadSkillIcon = false;
   private bool m_loadPNum = false;
   private bool m_loadMapData = false;
   private uint m_MapDataHandle;

   private int m_mapID = 0;
   private string m_loadBGName;
   private bool m_getConfig = false;
   private RDHBattleGetconfig.ResponseParam m_configData;

   private Shaker m_camShaker = null;

   /// <summary>
   /// Turn returned by turnCount while any replay mode is active, in place of m_turnCount.
   /// </summary>
   private int m_playlistTurn;
   private int m_playlistTurnEnd;
   private int m_turnOfGetHistory = 0;

   private bool m_commanderDetailOpend = false;

   private int m_DecideCancelTweenType;

   /// <summary>
   /// Zeni, kome and treasure totals that SetMode(ResultConfirmation) passes to
   /// m_EStateDispController.UpdateDisp when the full result window opens.
   /// </summary>
   private long m_GetZeniNum = 0L;
   private long m_GetKomeNum = 0L;
   private int m_GetTreasureNum = 0;
   private RDHBattleGetturninfo.ResponseParam m_turnInfo;

   #region GetEnemyAct_200607

   private bool m_WaitCallByCommand = false;
   private bool m_NoMoveAttack = false;

   private float m_PlayerMarkOffsetY = 0f;

   private BattleMainManager.eAttackType m_SelectAttackType;
   private bool m_updateLocalTurn = false;
   #endregion GetEnemyAct_200607

   private bool	m_GetTurnHistoryWatching;
   private bool	m_waitedBattleStart;
   private bool m_waitStartTurnProccess;	// ターン開始時の演出処理
   private bool m_focusBeforeUnitMove;	// ユニット動かす前にグリッドフォーカスをプレイヤーに戻すか

   private TextAsset m_battlemap_objectparam;
   private UIAtlas m_battleAtlasAdditive;

   /// <summary>
   /// Read by SetEndMessageEffect: the win side is compared with ownCorps to choose the win or lose
   /// message, and the result reason picks the end animation type.
   /// </summary>
   private GameServer.eBattleWinSide m_winSide;
   private GameServer.eBattleResultReason m_resultReason;

   private Vector2 m_touchedPos;

   private List<CardParam.eID> m_SPBushoList;	// 特殊武将タイプ

   private bool m_getTurnInfoAfterSetAct;
   private bool m_WaitSkipTouch;
   /// <summary>
   /// When true, ConfirmPlayHistory and ConfirmPlayHistoryCurrent change the mode without queuing
   /// the confirmation dialog.
   /// </summary>
   private bool m_notConfirm;
   private bool m_noChangeTurnEff;
   private bool m_oneSideChangeTurnEff;
   private bool m_confirmUpdate;
   private bool m_waitConfirmProc;
   private bool m_noGridFocusPlayer;
   private bool m_updateMessageInGetTurnInfo;
   private bool m_bPressFF;

   private bool[] m_bPlayerCommandable;
   /// <summary>
   /// Plain accessors over the private fields, letting other classes read and set the selected
   /// attack type and the command-wait flag.
   /// </summary>
   public BattleMainManager.eAttackType selectAttackType
   {
	   get { return m_SelectAttackType; }
	   set { m_SelectAttackType = value; }
   }
   public bool waitState
   {
	   get { return m_WaitCallByCommand; }
	   set { m_WaitCallByCommand = value; }
   }
   /// <summary>
   /// Besides marking the end of battle, this flag makes turnCount and maxTurn report one less than
   /// m_turnCount, because the counter has already moved past the last turn played.
   /// </summary>
   public bool isFinished { get; set; }	// 戦闘終了
   public UIAtlas battleAtlasHi { get { return m_battleAtlasHi;} }
   public UIAtlas battleAtlasLo {
	   get { return m_battleAtlasLo; }
   }
   public UIAtlas commonAtlasHi {
	   get { return m_commonAtlasHi; }
   }
   public UIAtlas castleAtlasHi {
	   get { return m_castleAtlasHi; }
   }
   public UIAtlas battleAtlasAdditive { get { return m_battleAtlasAdditive; } }
   public BattleUtil.eCorps ownCorps { get; set; }
   /// <summary>
   /// Derived from ownCorps: East gives West, and any other value, West included, gives East.
   /// </summary>
   public BattleUtil.eCorps enemyCorps {
	   get {
		   if (this.ownCorps == BattleUtil.eCorps.East) {
			   return BattleUtil.eCorps.West;
		   } else {
			   return BattleUtil.eCorps.East;
		   }
	   }
   }
   public bool centeringEnd { get; private set; }
   public ehiddenUIType hiddenUIMode { get; private set; }
   public bool watchingMode { get; private set; }	//観戦モード
   public bool continuationWatch { get; set; }
   /// <summary>
   /// Turn shown to the player. During a replay it returns m_playlistTurn. Otherwise it caps at the
   /// regulation maximum and steps back one turn after the battle ends. Example: turn_max 30 and
   /// m_turnCount 31 gives 30; turn_max 30, m_turnCount 12 and isFinished gives 11.
   /// </summary>
   public int turnCount {
	   get {
		   if (replayMode != eReplayMode.None) {	// リプレイ中
			   
			   return this.m_playlistTurn;
		   } else {
			   // The cap applies only when turn_max is positive, so a turn_max of 0 leaves the
			   // count unbounded.
			   if (m_turnCount > BattleEntryInfo.regulation.turn_max && BattleEntryInfo.regulation.turn_max > 0) {
				   return BattleEntryInfo.regulation.turn_max;
			   }
			   if (isFinished) {
				   return m_turnCount - 1;
			   }
			   else {
				   return m_turnCount;
			   }
		   }
	   }
   }
   /// <summary>
   /// Same clamping as turnCount but with no replay branch, so during a replay it still reports the
   /// live battle's latest turn rather than the turn being played back.
   /// </summary>
   public int maxTurn {
	   get {
		   if (m_turnCount > BattleEntryInfo.regulation.turn_max && BattleEntryInfo.regulation.turn_max > 0) {
			   return BattleEntryInfo.regulation.turn_max;
		   }
		   if ( isFinished) {
			   return m_turnCount - 1;
		   }
		   else {
			   return m_turnCount;
		   }
	   }
   }
   /// <summary>
   /// True when no process groups are queued or the index has run past the last group. An empty
   /// list therefore counts as finished.
   /// </summary>
   public bool isEndProc { get { return (m_procList.Count <= 0 || m_currentProcIndex >= m_procList.Count) ? true : false; } }
   /// <summary>
   /// True when the turn turnCount reports equals the raw counter. It is false while a replay shows
   /// an earlier turn, when the cap applies, or after the battle finishes, since turnCount then
   /// subtracts one.
   /// </summary>
   public bool isLatestTurn { get { return (this.m_turnCount == this.turnCount); } }
   public DateTime turnChangeTime { get { return m_turnChangeTime; } }

   private void SetError(string str)
   {
   }
   #region BattleAILog
   /// <summary>
   /// Replaces the log list with a new empty one. It is called once per battle so entries from the
   /// previous battle are dropped.
   /// </summary>
   public void InitAILog()	// 戦闘毎に初期化
   {
	   m_AILog = new List<string>();
   }
   private List<string> m_AILog = new List<string>();
   /// <summary>
   /// Each entry is stored with a trailing newline, so the list can be joined directly into
   /// multi-line text.
   /// </summary>
   public void AddAILog(string log)
   {
	   m_AILog.Add(log + "\n");
   }
   #endregion
   #region Debug
   public UILabel m_DebugMessage;
   public UILabel m_DebugMessage2;
   public UILabel m_DebugTerop;
   public GameObject m_DebugButton;
   string debugNotificationMessage { get; set; }

   int m_tempID = 10000;
   #endregion

   public int m_finishedWholeRecoveryTurn;
   /// <summary>
   /// Read from the local save data's system data on every access, not cached in this class.
   /// </summary>
   public int playerID
   {
	   get {
		   SystemDataManager sys = LocalSaveDataManager.Instance.GetSystemData();

		   return sys.playerID;
	   }
	}

   public eReplayMode replayMode { get; set; }
   /// <summary>
   /// Forwards to the static BattleEntryInfo.turnHistories, so the value is shared with everything
   /// else that reads BattleEntryInfo rather than held per instance.
   /// </summary>
   public BattleEntryInfo.TurnHistory[] turnHistories
   {
	   get { return BattleEntryInfo.turnHistories;}
	   set { BattleEntryInfo.turnHistories = value;}
   }

   public static bool debugBattleMode { get { return false; } }

   private readonly int[] MEMBERS_TBL = {
		1000, 1003, 1004,
		2001, 2002,
		3001, 3002,
		4002, 4003, 4004,
		5001, 5002,
		6000, 6003, 6004,
		7001, 7002,
		8001, 8002,
		9000, 9002, 9003,
		10001,
		11001, 11002,
		12001, 12002, 12003, 12004,
		13002, 13003,
		14000, 14001,
		15000, 15002, 15003, 15004,
		16002, 16003,
		17002, 17003,
		18002, 18003,
		19001, 19002,
		21003,
		22001, 22002,
		23000, 23002, 23003, 23004,
		24000, 24003,
		25001, 25002, 25003,
		27001, 27002, 27003,
		28002, 28003,
		29002, 29003, 29004,
		31001, 31002, 31003,
		32002, 32003, 32004,
		33002, 33003,
		34002, 34003,
		35003, 35004,
		37001,
		38002, 38003, 38004,
		39002, 39003,
		40003, 40004,
		44001,
		45002, 45003,
		46003,
		47003,
		48003,
		49003,
		50002, 50003, 50004,
		51001, 51002, 51003,
		53000, 53001,
		54000, 54003, 54004,
		55001, 55002,
		57001, 57002, 57003,
		58000, 58001, 58004,
		59001,
		60002,
		62002, 62003, 62004,
		64002, 64003,
		65002, 65003,
		66000,
		67001,
		68002, 68003,
		69002, 69003, 69004,
		72000,
		74000,
		75000, 75003,
		76000, 76003,
	};
#region	08/17 CPU対戦エミュ用変数
	private List<RDHTypes.BattleHistory>	m_actionHistories = new List<RDHTypes.BattleHistory>();
	private cpu_battle_list.Element			m_currentCPUBattle;

	#region スレッド参照用
	private System.Threading.Thread thread;

	private bool	m_waitVSCPU_Getturninfo;
	private bool	m_endedVSCPU_Getturninfo;
	private bool	m_toNextTurn_Getturninfo;

	private RDHBattleGetturninfo	m_rdhBattleGetturninfoData;
	private RDHBattleGetresult		m_rdhBattleGetresultData;

	private List<GameServer.Local_Battle.Getcard_With_LevelParam>		m_getCardList = new List<GameServer.Local_Battle.Getcard_With_LevelParam>();
	private List<GameServer.Local_Battle.Getcard_With_LevelParam>		m_gotCardList = new List<GameServer.Local_Battle.Getcard_With_LevelParam>();
	private List<GameServer.Local_Battle.GetbattlecardParam>	m_getbattleCardList = new List<GameServer.Local_Battle.GetbattlecardParam>();
	private GameServer.Callback m_getresultCallback;
	#endregion

	private bool m_enablePlayerAI = false;
#endregion
#region	08/16 CPU戦追加の所
	private List<RDHTypes.DeckCard>	m_CPU_DropCardList = new List<RDHTypes.DeckCard>();
	private List<RDHTypes.DeckCard>	m_CPU_RewardCardList = new List<RDHTypes.DeckCard>();

#endregion

   //! シングルトン
   public static BattleMainManager mInstance = null;
   /// <summary>
   /// Returns whichever instance ran Awake last, and null until one has.
   /// </summary>
   public static BattleMainManager Instance
   {
	   get { return mInstance; }
   }

   //! 起動時処理
   void Awake()
   {
	   // The singleton reference is assigned in Awake so other objects can reach this manager from
	   // their own Start methods.
	   mInstance = this;
   }
   /// <summary>
   /// Each colour wraps a protected field that callers can replace at runtime. All three start
   /// partly transparent, with alpha below one.
   /// </summary>
   public Color enemyMoveColor { get { return m_colorEnemyMove; } set { m_colorEnemyMove = value; } }
   protected Color m_colorEnemyMove = new Color(0.0627451f, 0.7058824f, 0.3764706f, 0.6431373f);
   public Color enemyAttackColor { get { return m_colorEnemyAttack; } set { m_colorEnemyAttack = value; } }
   protected Color m_colorEnemyAttack = new Color(0.7254902f, 0.0f, 0.0f, 0.69803923f);
   public Color enemyScoutColor { get { return m_colorEnemyScout; } set { m_colorEnemyScout = value; } }
   protected Color m_colorEnemyScout = new Color(1.0f, 1.0f, 0.0f, 0.6431373f);
   public BattlePlayerSettingController playerSettingController { get { return m_PlayerSettingController; } }
   public BattleMainManager.eState state { get { return m_state; } }

   public uint skillIconHandle {
	   get { return m_skillIconHandle; }
   }

   public List<CardParam.eID> SPBushoList { get { return m_SPBushoList; } }
   public CitySkillParam_Battle.Element citySkillParam { get { return BattleUtil.CBattleSkillParam; } }
   /// <summary>
   /// Keeps the dialogue-skip flag in m_WaitSkipTouch. Unlike pressFF, it can be set from outside.
   /// </summary>
   public bool skipTouch	// セリフスキップ状態保持
   {
	   get { return m_WaitSkipTouch; }
	   set { m_WaitSkipTouch = value; }
   }

   /// <summary>
   /// Read-only from outside; m_bPressFF is changed only inside this class.
   /// </summary>
   public bool pressFF		// FF状態保持
   {
	   get { return m_bPressFF; }
   }
   
   public float mapScale { get { return m_mapScale; } }
   public float mapChipScale { get { return m_mapChipScale; } }
   public float unitScale { get{ return m_unitScale; } }
   public BattleMainManager.eMode mode { get { return m_mode; } }
   public bool pauseProc { get; set; }

   public BattleGridManager GetGridManager() { return m_GridManager; }
   public BattleUnitManager GetUnitManager() { return m_unitManager; }
   public BattleMapChipManager GetMapChipManager() { return m_MapChipManager; }
   public BattleUnitIconManager GetIconManager() { return m_iconManager; }

   /// <summary>
   /// Activates the info, result, replay and unit-detail windows and deactivates the aim window. If
   /// no grid manager was assigned, it takes the first BattleGridManager among the children.
   /// </summary>
   void Start()
   {
	   m_infoWindow.gameObject.SetActive(true);
	   m_infoSelectWindow.gameObject.SetActive(true);
	   m_squadInfoWindow.gameObject.SetActive(true);
	   m_resultWindow.gameObject.SetActive(true);
	   m_resultWindowMini.gameObject.SetActive(true);
	   m_replayWindow.gameObject.SetActive(true);
	   m_UnitDetailWindow.gameObject.SetActive(true);
	   m_aimWindow.gameObject.SetActive(false);
	   // Falls back to a child component only when nothing was set earlier, so a grid manager that
	   // is already assigned is kept.
	   if (m_GridManager == null) {
		   m_GridManager = GetComponentInChildren<BattleGridManager>();
	   }
   }

   /// <summary>
   /// Switches the battle mode and performs that mode's entry work (barrier, windows, effects,
   /// confirmation dialogs). Calling it with the current mode returns at once, so entry work and
   /// the m_modeTime reset happen only on a real change.
   /// </summary>
   public void SetMode(BattleMainManager.eMode mode)
   {
	   if (m_mode == mode) {
		   return;
	   }
	   m_mode = mode;
	   m_modeTime = 0f;
	   // The barrier collider is enabled by default on every change. Only the cases below and
	   // replay mode turn it off again, so any other mode leaves touches blocked by it.
	   m_BGBarrierHi.EnableCollider();

	   switch (mode) {
	   case eMode.EastTurn:
	   case eMode.WestTurn:
	   case eMode.Replay:
		   m_BGBarrierHi.DisableCollider();
		   break;

	   case eMode.BattleFinish:
		   m_BGBarrierHi.DisableCollider();
		   m_modeTime = 0f;
		   // A watched battle that is not finished skips the end message and goes straight to
		   // ResultConfirmation through a nested SetMode call. After that returns, this case still
		   // stops the BGM.
		   if (watchingMode) {
			   if (!isFinished) {
				   m_finishEffectState = eFinishEffect.None;
				   m_resultWindowMini.SetResultForMini(false);
				   SetMode(eMode.ResultConfirmation);
			   } else {
				   m_resultWindowMini.SetResultForMini(true);
				   SetEndMessageEffect();
			   }
		   } else if (BattleEntryInfo.vsCPU) {
			   // In CPU battles no end message starts here. The state waits for the character
			   // message instead, and SetEndMessageEffect is not called from this path.
			   m_finishEffectState = eFinishEffect.WaitCharaMessage;
		   } else {
			   SetEndMessageEffect();
		   }
		   StopBGM();
		   break;

	   // Closes the log, player list and replay windows, hides the right, left and bottom buttons,
	   // and shows the friend-application dialog. The dialog object is activated before its tween
	   // is played.
	   case eMode.AskPropose: {
		   m_BGBarrierHi.DisableCollider();
		   m_logWindow.DispOff();
		   m_playerListWindow.DispOff();
		   PlayTween(m_rightButtons, true, TWGRP_R_Buttons);
		   PlayTween(m_leftButtons, true, TWGRP_L_Buttons);
		   PlayTween(m_bottomButtons, true, TWGRP_ButtomL_Button);
		   HideUpdateButton();
		   m_replayWindow.Close();
		   GameObject friendWindow = m_FriendApplicationController.gameObject;
		   friendWindow.SetActive(true);
		   PlayTween(friendWindow, true, TWGRP_FriendAppWindow);
		   break;
	   }

	   case eMode.ResultConfirmation:
		   if (watchingMode) {
			   m_resultWindowMini.Open();
			   HideUpdateButton();
		   } else {
			   m_resultWindow.Open();
			   // The full result window also refreshes the estate display with the totals
			   // collected during the battle. The mini window used in watching mode does not.
			   m_EStateDispController.UpdateDisp(m_GetTreasureNum, true, true, m_GetZeniNum, m_GetKomeNum);
		   }
		   break;

	   case eMode.BattleNotStartedYet:
		   m_BGBarrierHi.DisableCollider();
		   m_waitedBattleStart = true;
		   SetDispNotStartedYet(false);
		   HideTurnUI(true, true, true);
		   PlayTween(m_leftButtons, false, TWGRP_L_Buttons);
		   PlayTween(m_leftButtons2, false, TWGRP_L_Buttons2);
		   DispUpdateButton();
		   // Resets the start-turn marker and shows the wait effects, creating each one only when
		   // its handler is still 0.
		   m_startTurnCount = -1;
		   if (m_battleWatingTimeEffHandler == 0) {
			   m_battleWatingTimeEffHandler = m_animEffectManager.ActivateBattleWaitingTimeEffect();
		   }
		   if (m_battleNotStartedYetEffHandler == 0) {
			   m_battleNotStartedYetEffHandler = m_animEffectManager.ActivateBattleNotStartedYetEffect();
		   }
		   break;

	   case eMode.ConfirmPlayHistory: {
		   int lastTurn = m_turnCount;
		   // The confirmation shows the local turn and the last turn, clamped when turn_max is
		   // nonzero. Example: turn_max 30 and m_turnCount 32 make the text show 30 as the last
		   // turn.
		   if (lastTurn > BattleEntryInfo.regulation.turn_max && BattleEntryInfo.regulation.turn_max != 0) {
			   lastTurn = BattleEntryInfo.regulation.turn_max;
		   }
		   if (!m_notConfirm) {
			   Dictionary<GameMessage.eKeyword, string> keywords = new Dictionary<GameMessage.eKeyword, string>();
			   keywords[GameMessage.eKeyword.NUM1] = BattleEntryInfo.localTurn.ToString();
			   keywords[GameMessage.eKeyword.NUM2] = lastTurn.ToString();
			   string text = GameMessage.Get(GameMessage.eID.BattleConfirmReplay02, keywords);
			   // The dialog is queued as a process callback rather than opened immediately. The
			   // log and player-list windows are hidden inside that callback, just before the
			   // dialog opens.
			   PushProc(new PROC_Callback(() => {
				   if (m_playerListWindow.m_root.activeSelf) {
					   m_playerListWindow.DispOff();
				   }
				   if (m_logWindow.m_root.activeSelf) {
					   m_logWindow.DispOff();
				   }
				   OpenConfirmWindow(GameMessage.Get(GameMessage.eID.BattleConfirmReplay01), text);
			   }));
		   }
		   break;
	   }

	   // Unlike ConfirmPlayHistory, this case hides the player list and log windows immediately
	   // and queues only the dialog opening.
	   case eMode.ConfirmPlayHistoryCurrent:
		   if (!m_notConfirm) {
			   if (m_playerListWindow.m_root.activeSelf) {
				   m_playerListWindow.DispOff();
			   }
			   if (m_logWindow.m_root.activeSelf) {
				   m_logWindow.DispOff();
			   }
			   PushProc(new PROC_Callback(() => {
				   OpenConfirmWindow(GameMessage.Get(GameMessage.eID.BattleConfirmReplay01), GameMessage.Get(GameMessage.eID.BattleConfirmReplay03));
			   }));
		   }
		   break;
	   }

	   // Runs after every mode's case: during any replay the high barrier's collider is turned off
	   // whatever mode was chosen.
	   if (replayMode != eReplayMode.None) {
		   m_BGBarrierHi.DisableCollider();
	   }
   }

   /// <summary>
   /// Stores the new state and writes it to the Unity log. The state is exposed read-only through
   /// the state property.
   /// </summary>
   private void SetState(BattleMainManager.eState state)
   {
	   m_state = state;
	   Debug.Log(" ====================== |state Change:" + m_state + "| ====================== ");
   }

   /// <summary>
   /// Resumes a paused scroll direction display if one is showing, chooses the end animation and
   /// win flag, starts the end message effect, and moves m_finishEffectState to EndMessage.
   /// </summary>
   private void SetEndMessageEffect()
   {
	   if (ScrollDirectionController.Instance.IsDisp()) {
		   ScrollDirectionController.Instance.PauseOff();
	   }
	   BattleEndMessageEffect.eEndType endType = BattleEndMessageEffect.eEndType.TimeUp;
	   m_modeTime = 0f;

	   // チュートリアル中は必ず勝利の全滅演出
	   if (TutorialMainManager.Instance != null) {
		   // This tutorial branch returns early, so the server result and win side are ignored and
		   // the black board display below is not shown.
		   endType = BattleEndMessageEffect.eEndType.Annihilation;
		   m_battleEndMessageEffHandler = m_animEffectManager.ActivateEndMessageEffect(endType, true);
		   m_finishEffectState = eFinishEffect.EndMessage;
		   return;
	   }

	   // A result reason other than the three handled here keeps the TimeUp default set above.
	   if (m_resultReason == GameServer.eBattleResultReason.Timeup) {
		   endType = BattleEndMessageEffect.eEndType.TimeUp;
	   } else if (m_resultReason == GameServer.eBattleResultReason.Destroy) {
		   endType = BattleEndMessageEffect.eEndType.Annihilation;
	   } else if (m_resultReason == GameServer.eBattleResultReason.Fall) {
		   endType = BattleEndMessageEffect.eEndType.Occupation;
	   }

	   // Only a win side that matches ownCorps counts as a win. Any other win side value yields
	   // the lose message.
	   bool isWin = (m_winSide == GameServer.eBattleWinSide.West && ownCorps == BattleUtil.eCorps.West)
		   || (m_winSide == GameServer.eBattleWinSide.East && ownCorps == BattleUtil.eCorps.East);

	   m_battleEndMessageEffHandler = m_animEffectManager.ActivateEndMessageEffect(endType, isWin);
	   // Shows the common black board on the game layer behind the end message. The tutorial path
	   // never shows it.
	   CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
	   m_finishEffectState = eFinishEffect.EndMessage;
   }

   /// <summary>
   /// Picks a BGM number by replay mode and, in CPU battles, by the stored BGM setting. Example: a
   /// Normal replay of a CPU battle whose playBGMnumber is Domination plays 7; the same replay
   /// outside a CPU battle plays 10.
   /// </summary>
   private void PlayBGM()
   {
	   int bgmNo;
	   // Continuation, Current and Normal replay modes read playBGMnumber. Every other replayMode,
	   // None included, takes the else branch and reads settingBGMnumber.
	   if (replayMode == eReplayMode.Continuation || replayMode == eReplayMode.Current || replayMode == eReplayMode.Normal) {
		   bgmNo = 10;
		   if (BattleEntryInfo.vsCPU) {
			   switch ((BattleUtil.eBGMNumber)BattleEntryInfo.playBGMnumber) {
			   case BattleUtil.eBGMNumber.Domination:
				   bgmNo = 7;
				   break;
			   case BattleUtil.eBGMNumber.Extermination:
				   bgmNo = 6;
				   break;
			   case BattleUtil.eBGMNumber.EventBattle:
				   bgmNo = 8;
				   break;
			   }
		   }
	   } else {
		   // Default for this branch. In CPU battles it is overridden only for Domination,
		   // EventBattle or PlayingBattle; other settings keep 6.
		   bgmNo = 6;
		   if (BattleEntryInfo.vsCPU) {
			   switch ((BattleUtil.eBGMNumber)BattleEntryInfo.settingBGMnumber) {
			   case BattleUtil.eBGMNumber.Domination:
				   bgmNo = 7;
				   break;
			   case BattleUtil.eBGMNumber.EventBattle:
				   bgmNo = 8;
				   break;
			   case BattleUtil.eBGMNumber.PlayingBattle:
				   bgmNo = 10;
				   break;
			   }
		   }
	   }
	   // The chosen number is handed to the sound manager, together with the fixed volume and
	   // timing arguments.
	   SoundManager.Instance.PlayBgm(bgmNo, 1f, 1f, 0.1f);
   }

   private void StopBGM()
   {
	   SoundManager.Instance.StopBgm(3f);
   }
}
