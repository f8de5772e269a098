using UnityEngine;
using System;

/// <summary>
/// The fields of TutorialMainManager that the other pieces share, and the parts of it they call
/// that no piece holds: the frame update (wait count, circle scope, zoom), the touch highlight and
/// barriers, the black effect, restart and stop, and the fixed numbers of the tutorial's castle
/// and battle.
/// </summary>
public partial class TutorialMainManager : MonoBehaviour
{
	//==============================================
	// Const.
	//==============================================
	// チュートリアル中に持たせる両（登用ガチャ500、時間短縮15に足りる額）
	public const int INIT_RYO = 1000;

	// チュートリアルで畑を建てるグリッド座標
	public const float GRID_TARGET_POS_X = 15.0f;
	public const float GRID_TARGET_POS_Y = 15.0f;

	// チュートリアルで建てさせる食料の建物：田んぼ（建物の番号は区分の順、1が城で5が田んぼ）
	public const BuildingParam.eID STATIC_EID_FOOD = BuildingParam.eID.eBuilding_00005_001;

	/// <summary>
	/// The finished city shown behind the prologue (admin-tool data in CastleDataManager's binary
	/// form). The admin tool's city is not in the commit, so it is an empty city on the default
	/// background.
	/// </summary>
	public static readonly string STATIC_CONSUMMATED_CITY = new CastleDataManager().ExportBinary();

	// 合戦チュートリアル：東軍側から見た、台本の移動先（ユニットのグリッドからのずれ）
	public const int STATIC_BATTLE01_EASTTURN01_MOVE_OFFSET_X = 2;		// 1ターン目 プレイヤーの移動
	public const int STATIC_BATTLE01_EASTTURN01_MOVE_OFFSET_Y = 1;
	public const int STATIC_BATTLE01_EASTTURN02_MOVE_OFFSET_X = 1;		// 3ターン目 プレイヤーの移動
	public const int STATIC_BATTLE01_EASTTURN02_MOVE_OFFSET_Y = 1;
	public const int STATIC_BATTLE01_EASTTURN01_MOVE_OFFSET_X_01 = 0;	// 1ターン目 2体目の移動経路
	public const int STATIC_BATTLE01_EASTTURN01_MOVE_OFFSET_Y_01 = 1;
	public const int STATIC_BATTLE01_WESTTURN01_MOVE_OFFSET_X_01 = -1;	// 2ターン目 敵の攻撃先と移動経路
	public const int STATIC_BATTLE01_WESTTURN01_MOVE_OFFSET_Y_01 = -1;
	public const int STATIC_BATTLE01_WESTTURN02_MOVE_OFFSET_X_00 = -1;	// 4ターン目 敵の移動
	public const int STATIC_BATTLE01_WESTTURN02_MOVE_OFFSET_Y_00 = 0;

	// 丸スコープ：開始時の大きさ、縮むまでのフレーム数、各ステートで縮みきった大きさ
	private const float SCOPE_START_SIZE = 2000.0f;
	private const int SCOPE_FRAME = 15;
	private const float SCOPE_DEFAULT_END_SIZE = 160.0f;
	public static readonly float[] SCOPE_END_SIZE = CreateScopeEndSize();

	// 拡大縮小にかけるフレーム数
	private const int SCALING_FRAME = 30;

	/// <summary>
	/// The battle steps during which the battle scene updates the tutorial: from the first wait
	/// of the battle to the return to the castle.
	/// </summary>
	public static class eTutorial
	{
		public const eState BattleFstWait = eState.eBattle_00_Explanation;
		public const eState BuildDecide = eState.eBattle_44_TouchReturnCastle;
	}

	/// <summary>
	/// Battle steps the battle reads by their play names.
	/// </summary>
	public static class eSTATE
	{
		// 初めての攻撃入力（攻撃コマンドのタッチ）
		public const eState GAMEPLAY_PLAYER_KEY_INPUT_FIRST_ATTACK = eState.eBattle_14_TouchAttackCommand;
	}

	//==============================================
	// Member.
	//==============================================
	// シーンが持つもの
	public GameObject	m_BarrierFront;			// 画面全体のタッチを止める
	public GameObject	m_BarrierHi;			// ウィンドウより上でタッチを止める
	public GameObject	m_BlackEffect;			// 説明中の黒背景
	public UISprite		m_fadeBlack;			// プロローグのフェード
	public GameObject	m_BigGG;				// 黄金GG
	public UISprite		m_MaskBG;				// 丸スコープ（穴の開いたマスク）
	public BoxCollider	m_ScopeCollider;		// 穴の外のタッチを止める
	public GameObject	m_Arrow;				// タッチ先を指す矢印
	public GameObject	m_SPIcon;				// 特殊武将の表示
	public UIGrid		m_UnitIconGrid;
	public UISprite		m_UnitIconBG;
	public UnitIcon[]	m_UnitIcons = new UnitIcon[0];

	public TitleNameInputWindow		m_NameInputWindow;
	public TitlePrefSelectWindow	m_PrefSelectWindow;
	public TitleCorpsSelectWindow	m_CorpsSelectWindow;
	public TitleInviteConfirmWindow	m_InviteConfirmWindow;
	public TitleInviteWindow		m_InviteWindow;

	// 進行
	private eState	m_State = eState.eLoad;
	private eState	m_startState = eState.eLoad;
	private eMode	m_Mode = eMode.Idle;
	private bool	isInitializeInProc = false;
	private int		waitCnt = 0;
	private bool	m_bStopTutorial = false;
	private CharaMessageParam.eID m_charaMesIndex = CharaMessageParam.eID.eInvalid;

	public bool checkTutorial = false;			// 途中のチュートリアルを再開する
	public bool isStartTutorial = false;		// チュートリアルを最初から始める

	// 丸スコープ・拡大
	public Vector3	nextTouchablePos = Vector3.zero;
	public Vector2	nextTouchableSize = Vector2.zero;
	private bool	m_bDispScope = false;
	private bool	m_bSetArrow = false;
	private int		m_ScopeCnt = 0;
	private int		m_ScalingCnt = 0;
	private float	m_ScalingFrom = 1.0f;
	private float	m_ScalingTo = 1.0f;
	private Vector2	m_ScalingFocus = Vector2.zero;

	// マスク画像
	private uint	m_MaskAtlasHandle = 0;
	private bool	mbLoadingMaskAtlas = false;

	// 演出
	private uint	m_EffectHandle = uint.MaxValue;
	private bool	m_bGGAppearEffect = false;
	public int		DispSPGetCardNum = 0;

	// 通信
	private CardParam.eID[]						m_gacha_id = new CardParam.eID[1];
	private RDHGachaFlyingget					m_RDHGachaFlyingget;
	private RDHGachaFlyingget_List				m_RDHGachaFlyingget_List;
	private RDHPlayerEnter_Invitation_Code		m_RDHPlayerEnter_Invitation_Code;
	private GameServer.Player.Enter_Invitation_CodeParam m_InvitaionCodeParam;
	private bool	m_bRetryAPI = false;

	// 入力された情報
	private string	m_newPlayerName = string.Empty;
	private int		m_newPref = -1;
	private TitleCorpsSelectWindow.eAnswer m_SelectCorps = TitleCorpsSelectWindow.eAnswer.eNone;

	// 城・合戦
	public bool		unrockBuilding = false;		// GPSで建物が解放された
	private bool	m_bNotGetSpeciality = false;
	private bool	m_bSkipBattle = false;
	private int		m_InitialRyo = 0;
	public float	dispBuildTime = 5.0f;		// 建築の残り時間表示（秒）
	public DateTime	StartTime = DateTime.Now;	// 建築の終わる時刻
	public DateTime	tutorialStartTime = DateTime.Now;
	private BattleUnit[] m_playerUnit;
	private BattleUnit[] m_enemyUnit;

	//==============================================
	// Functions.
	//==============================================
	private static float[] CreateScopeEndSize()
	{
		float[] size = new float[(int)eState.eEnd + 1];
		for (int i = 0; i < size.Length; i++)
		{
			size[i] = SCOPE_DEFAULT_END_SIZE;
		}
		return size;
	}

	public eState startState
	{
		get { return m_startState; }
		set { m_startState = value; }
	}

	public eState GetState()
	{
		return m_State;
	}

	/// <summary>
	/// True once the run has reached one of its ends (the end of a tutorial, the end of the title
	/// chapter, the end of the battle chapter) or was stopped; the castle then deletes it.
	/// </summary>
	public bool IsEndTutorial()
	{
		return m_bStopTutorial ||
			m_State == eState.eEnd ||
			m_State == eState.eABDownloading ||
			m_State == eState.eChapter03_END;
	}

	/// <summary>
	/// Brings the tutorial object back as the running one, before startState, Setup and StartProc.
	/// </summary>
	public static void RestartTutorial()
	{
		if (mInstance != null)
		{
			return;
		}
		if (mStock == null)
		{
			new GameObject("TutorialMainManager").AddComponent<TutorialMainManager>();
		}
		mInstance = mStock;
	}

	/// <summary>
	/// Ends this run where it is; the progress saved so far stays, so the tutorial starts again
	/// from it next time.
	/// </summary>
	private void StopTutorial()
	{
		HideCircleScope(false);
		m_bStopTutorial = true;
	}

	/// <summary>
	/// The player said No to choosing a partner: explain that joint building can be done later,
	/// then stop.
	/// </summary>
	public void StopMakeJointlyState_SelectPartner()
	{
		m_State = eState.eMakeJointly_041_Explanation;
		OpenStopMessage();
	}

	/// <summary>
	/// The player left the placement of the joint building: explain, then stop.
	/// </summary>
	public void StopMakeJointlyState_BuildBuilding()
	{
		m_State = eState.eMakeJointly_071_Explanation;
		OpenStopMessage();
	}

	private void OpenStopMessage()
	{
		SetPlayerDataState();
		DispBlackEffect();
		m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1036_0000;
		CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
		CharaMessage.Instance.Open();
		HideCircleScope(false);
		isInitializeInProc = false;
		waitCnt = 0;
		m_Mode = eMode.Proc;
	}

	/// <summary>
	/// After login at the title: a player whose main tutorial never started starts it, one who
	/// stopped part-way resumes it.
	/// </summary>
	public void checkTutorialState()
	{
		int state = UserDataManager.Instance.GetPlayerDataManager().tutorialState;
		isStartTutorial = (state == (int)eState.eLoad);
		checkTutorial = (state != (int)eState.eLoad && state != (int)eState.eEnd);
	}

	/// <summary>
	/// Once a frame: a zoom or a closing scope plays out first; otherwise the step's wait count
	/// runs down and then the step's own processing runs.
	/// </summary>
	public void UpdateMain()
	{
		switch (m_Mode)
		{
		case eMode.Idle:
			break;
		case eMode.Scaling:
			UpdateScaling();
			break;
		case eMode.Scope:
			UpdateScope();
			break;
		case eMode.Proc:
			if (waitCnt > 0)
			{
				waitCnt--;
				break;
			}
			Proc();
			break;
		}
	}

	/// <summary>
	/// Marks the step as waiting for its set-up in Proc, after waitFrame frames.
	/// </summary>
	private void InitState(bool initialize, int waitFrame)
	{
		isInitializeInProc = initialize;
		waitCnt = waitFrame;
	}

	/// <summary>
	/// Passes over the next step: moves one on, then on again with that step's set-up.
	/// </summary>
	public void SkipNextState()
	{
		if ((int)m_State < (int)eState.eEnd)
		{
			m_State++;
		}
		gotoNextState();
	}

	//------------------------------------------------------------------
	// 丸スコープ
	//------------------------------------------------------------------
	/// <summary>
	/// Closes a circle from the whole screen down to nextTouchableSize round nextTouchablePos; the
	/// front barrier goes down so the highlighted place can be touched.
	/// </summary>
	private void StartCircleScope()
	{
		m_bDispScope = true;
		m_ScopeCnt = 0;
		m_BarrierFront.SetActive(false);
		m_MaskBG.transform.position = nextTouchablePos;
		m_MaskBG.transform.localScale = new Vector3(SCOPE_START_SIZE, SCOPE_START_SIZE, 1.0f);
		m_MaskBG.gameObject.SetActive(true);
		m_Arrow.SetActive(false);
		m_Mode = eMode.Scope;
	}

	private void UpdateScope()
	{
		m_ScopeCnt++;
		float rate = Mathf.Clamp01((float)m_ScopeCnt / (float)SCOPE_FRAME);
		m_MaskBG.transform.localScale = new Vector3(
			Mathf.Lerp(SCOPE_START_SIZE, nextTouchableSize.x, rate),
			Mathf.Lerp(SCOPE_START_SIZE, nextTouchableSize.y, rate),
			1.0f);
		// A target inside a dialog is touched without the dimming circle.
		m_MaskBG.gameObject.SetActive(m_bDispScope);

		if (m_ScopeCnt >= SCOPE_FRAME)
		{
			if (m_bSetArrow)
			{
				m_Arrow.transform.position = nextTouchablePos;
				m_Arrow.SetActive(true);
				m_bSetArrow = false;
			}
			m_Mode = eMode.Proc;
		}
	}

	/// <summary>
	/// Takes the circle and arrow away. keepBarrier leaves touches blocked until the next step
	/// shows where to touch; otherwise the screen can be touched (a message, a free choice).
	/// </summary>
	public void HideCircleScope(bool keepBarrier)
	{
		m_bDispScope = false;
		m_bSetArrow = false;
		m_MaskBG.gameObject.SetActive(false);
		m_Arrow.SetActive(false);
		m_BarrierFront.SetActive(keepBarrier);
		if (m_Mode == eMode.Scope)
		{
			m_Mode = eMode.Proc;
		}
	}

	// 穴の外のタッチを止めるかどうか
	private void SetScopeCollision(bool enable)
	{
		m_ScopeCollider.enabled = enable;
	}

	// スコープと矢印の描画レイヤー
	private void SetScopeLayer(int layer)
	{
		m_MaskBG.gameObject.layer = layer;
		m_Arrow.layer = layer;
	}

	//------------------------------------------------------------------
	// 城の拡大縮小
	//------------------------------------------------------------------
	/// <summary>
	/// Zooms the castle to scale, keeping the grid position gridPos in view; immediate does it in
	/// one frame, otherwise over SCALING_FRAME frames.
	/// </summary>
	private void StartScaling(float scale, Vector2 gridPos, bool immediate)
	{
		GridManager grid = CastleMainManager.Instance.GetGridManager();
		m_ScalingFrom = grid.GetBGScale();
		m_ScalingTo = scale;
		m_ScalingFocus = grid.GridPosToScreenPos(gridPos);
		m_ScalingCnt = immediate ? SCALING_FRAME - 1 : 0;
		m_Mode = eMode.Scaling;
	}

	private void UpdateScaling()
	{
		m_ScalingCnt++;
		float rate = Mathf.Clamp01((float)m_ScalingCnt / (float)SCALING_FRAME);
		CastleMainManager.Instance.GetGridManager().Scaling(Mathf.Lerp(m_ScalingFrom, m_ScalingTo, rate), m_ScalingFocus);
		if (m_ScalingCnt >= SCALING_FRAME)
		{
			m_Mode = eMode.Proc;
		}
	}

	//------------------------------------------------------------------
	// 表示
	//------------------------------------------------------------------
	// 説明の後ろを暗くする
	private void DispBlackEffect()
	{
		m_BlackEffect.SetActive(true);
	}

	private void HideBlackEffect()
	{
		m_BlackEffect.SetActive(false);
	}

	/// <summary>
	/// Tints every widget under go: gray marks a button the step does not want touched, white
	/// gives it back.
	/// </summary>
	public void SetObjectColor(GameObject go, Color color)
	{
		foreach (UIWidget widget in go.GetComponentsInChildren<UIWidget>(true))
		{
			widget.color = color;
		}
	}

	// 城の背景のスクロールとピンチ（チュートリアル中は止める）
	private void EnableBGPanel()
	{
		SetBGPanel(true);
	}

	private void DisableBGPanel()
	{
		SetBGPanel(false);
	}

	private void SetBGPanel(bool enable)
	{
		if (CastleMainManager.Instance == null)
		{
			return;
		}
		CastleMainManager.Instance.m_ScrollBGDraggablePanel.enabled = enable;
		CastleMainManager.Instance.m_BGPinchMessage.enabled = enable;
	}

	/// <summary>
	/// The commanders the special-busho explanation shows: one icon each, the rest hidden. A null
	/// atlas keeps the icons' own atlas.
	/// </summary>
	public void SetUnitIcon(UIAtlas[] atlas, params CardParam.eID[] cardIDs)
	{
		DispSPGetCardNum = Mathf.Min(cardIDs.Length, m_UnitIcons.Length);
		for (int i = 0; i < m_UnitIcons.Length; i++)
		{
			if (i < DispSPGetCardNum)
			{
				m_UnitIcons[i].gameObject.SetActive(true);
				if (atlas != null)
				{
					m_UnitIcons[i].SetAtlasArray(atlas);
				}
				m_UnitIcons[i].Set(cardIDs[i], 1, true);
			}
			else
			{
				m_UnitIcons[i].gameObject.SetActive(false);
			}
		}
		m_UnitIconGrid.Reposition();
		// eSpecialBusho_01 lays the icons out and shows them.
		m_SPIcon.SetActive(false);
	}
}
