/*
 * Holds a battle unit's state, the grid-range and attack helpers that work on it, and the constant
 * tables that other parts of BattleUnit index. Range maps are jagged [x][y] arrays sized from
 * BattleMapData.instance, so that map's Init has to run before they are built. Each cell stays -1
 * until a search writes a distance or a remaining move power, and MarkRange keeps the smaller
 * distance, so several searches can add to one map. Attack and MultiAttack first clear the
 * per-attack state through ResetAttackInfo, then store their own damage and call SetDirection and
 * PlayAttackAnim. SkipAttackState applies any hits still pending and puts the unit back in Idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RDHTypes;

/// <summary>
/// Fields, parameter accessors and constant tables of BattleUnit that its other pieces use.
/// </summary>
/// <remarks>
/// The numbers of the animation and formation tables are not in the commit; the values here are
/// chosen to fit how the pieces index them (one entry per job, direction or member).
/// </remarks>
public partial class BattleUnit : GridableObject
{
	//------------------------------------------------------------------
	// パラメータ（sParam に保持）
	//------------------------------------------------------------------
	public sParam param;

	/// <summary>
	/// Each of these properties reads and writes the matching field of param, so param holds the
	/// values and these names only forward to it.
	/// </summary>
	public string userName { get { return param.m_userName; } set { param.m_userName = value; } }
	public int userID { get { return param.m_userID; } set { param.m_userID = value; } }
	public int userLv { get { return param.m_userLv; } set { param.m_userLv = value; } }
	public int deckID { get { return param.m_deckID; } set { param.m_deckID = value; } }
	public int unitID { get { return param.m_unitID; } set { param.m_unitID = value; } }
	public int unitLv { get { return param.m_unitLv; } set { param.m_unitLv = value; } }
	public int cost { get { return param.m_cost; } set { param.m_cost = value; } }
	public int HP { get { return param.m_HP; } set { param.m_HP = value; } }
	public int maxHP { get { return param.m_maxHP; } set { param.m_maxHP = value; } }
	public int attack { get { return param.m_atk; } set { param.m_atk = value; } }
	public int defence { get { return param.m_def; } set { param.m_def = value; } }
	public int intelligence { get { return param.m_int; } set { param.m_int = value; } }
	public int[] membersID { get { return param.m_membersID; } set { param.m_membersID = value; } }
	public int[] membersBreakCnt { get { return param.m_membersBreakCnt; } set { param.m_membersBreakCnt = value; } }
	public int[] membersLv { get { return param.m_membersLv; } set { param.m_membersLv = value; } }
	public int enableMembersCount { get { return param.m_enableMembersCount; } set { param.m_enableMembersCount = value; } }
	public int skillpoint { get { return param.m_skillpoint; } set { param.m_skillpoint = value; } }
	public int[] skills { get { return param.m_skills; } set { param.m_skills = value; } }
	public int reviveTurn { get { return param.m_reviveTurn; } set { param.m_reviveTurn = value; } }
	public bool dummy_player_unit { get { return param.m_dummy_player_unit; } set { param.m_dummy_player_unit = value; } }

	/// <summary>
	/// UnitType also decides the path in SkipAttackState, and whether PlayAttackAnim_inSkill and
	/// PlayIdleAnim_inSkill do anything, since only Normal units play animations there.
	/// </summary>
	public eUnitType UnitType { get { return m_UnitType; } set { m_UnitType = value; } }
	public CardData[] cardData { get { return m_cardData; } set { m_cardData = value; } }
	public cpu_building_unit.Element BuildingElem { get { return m_buildingElem; } set { m_buildingElem = value; } }
	public StatusChangeRecord[] statusChangeRecord { get; set; }
	public StatusChangeTurn statusChangeTurn { get; set; }
	public float tolerance { get; set; }
	public List<int> effectHandle = new List<int>();
	/// <summary>
	/// These are read-only views; damageSkillElem is set by StartMultiAttack and reset to null by
	/// ResetAttackInfo.
	/// </summary>
	public int skillDamageIndex { get { return m_SkillDamageIndex; } }
	public BattleSkillParam.Element damageSkillElem { get { return m_DamageSkillElem; } }
	public Vector2 skillTargetPos { get; set; }
	public bool neighboringToTarget { get { return m_neighboringToTarget; } }
	public int DispDoomCnt { get { return m_DispDoomCnt; } }

	//------------------------------------------------------------------
	// インスペクタで設定するもの
	//------------------------------------------------------------------
	public BattleSubUnit[] m_subUnits;
	public UISprite m_SpriteShadow;
	public UISprite m_SpriteBubble;
	public UISprite m_userIndicator;
	public GameObject m_Commander;
	public float m_deploymentDuration = 0.3f;
	public int m_deploymentType;
	public float m_formationScale = 1f;

	//------------------------------------------------------------------
	// 状態
	//------------------------------------------------------------------
	private eUnitType m_UnitType = eUnitType.Normal;
	/// <summary>
	/// StartMultiAttack checks this for eArcher to decide whether to count fired arrows.
	/// </summary>
	private CardParam.eJobType m_jobType;
	/// <summary>
	/// GetCurrentPos only follows the route in Move, and SkipAttackState acts only in Attack and
	/// then sets Idle.
	/// </summary>
	private eState m_state;
	private float m_stateCnt;
	private float m_waitCnt;
	private float m_delayCnt;
	private int m_procCnt;
	private float m_AttackWait;
	private float m_prevAnimTime;
	private bool m_died;
	private bool m_isSelf;
	private bool m_isAllied;
	private bool m_IsTargeted;
	private StatusChange m_statusChange;
	private cpu_building_unit.Element m_buildingElem;
	private CardData[] m_cardData;
	private AI m_AI;

	// 表示
	private Transform m_offsetTrans;
	private Transform m_animRoot;
	private Transform m_moveRoot;
	private Transform m_commanderParent;
	private GameObject m_commanderObj;
	private TweenGridMove m_TweenMove;
	private TweenGridMove m_commanderTweenMove;
	private TweenPosition m_tweenPosition;
	private BoxCollider m_collider;
	private Animation m_U3DAnimation;
	private MeteoAnimationManagerNotEditor m_2DAnimation;
	private Vector2 m_spriteOriginalSize;
	private string m_animName_2D;
	private string m_animName_3D;
	private int m_playbackIndex;
	private bool[] m_bPlayedSubAnime = new bool[0];

	// 移動
	private Vector2[] m_routeArray;
	/// <summary>
	/// Read by GetCurrentPos together with m_currentRouteIndex; the index is used only while it is
	/// below the array length.
	/// </summary>
	private Vector2[] m_routeDetailArray;
	private int m_currentRouteIndex;
	private Vector2 m_gridPosBeforeMove;
	private eDirection m_directionBeforeMove;
	/// <summary>
	/// Both are set while moving and reset together by ClearHitInfo.
	/// </summary>
	private TrackData[] m_hitAfterTracks;
	private BattleUnit m_hitEnemy;
	private int m_moveCount;
	private int m_move2Count;
	private AudioSource[] m_moveSEs = new AudioSource[0];
	private AudioSource[] m_moveSEs2 = new AudioSource[0];

	// 行動
	private BattleHistory m_currentAction = new BattleHistory();
	private BattleHistory[] m_currentTowerAction;
	private TurnInfo m_stashedTurnInfo = new TurnInfo();

	// 攻撃
	private BattleUnit[] m_target;
	private Vector2 m_targetGridPos;
	private int m_targetDamage;
	private int[][] m_targetMultiDamage;
	/// <summary>
	/// -1 means no multi-hit attack is running. StartMultiAttack sets it to 0, and SkipAttackState
	/// uses the sign to choose between the multi-hit and single-hit paths.
	/// </summary>
	private int m_multiAttack = -1;
	private int m_multiDamageNum;
	/// <summary>
	/// -1 unless an archer starts a multi-hit attack, which sets it to 0.
	/// </summary>
	private int m_ShotArrowNum;
	private bool m_neighboringToTarget;
	/// <summary>
	/// While this is false, SkipAttackState still applies the damage of the pending hit.
	/// </summary>
	private bool m_dispDamageInAttackState;
	/// <summary>
	/// One flag per job type; ResetAttackInfo sets every entry back to false.
	/// </summary>
	private bool[] m_subHit = new bool[(int)CardParam.eJobType.eMax];
	private BattleSkillParam.ePreventState[][] m_preventState;
	private List<ProjectileHandler> m_projectileList = new List<ProjectileHandler>();
	private List<AttackTargetInfo> m_attackTargetInfo = new List<AttackTargetInfo>();

	// スキル
	private BattleSkillParam.Element m_DamageSkillElem;
	private List<int> m_SkillEffectHandle = new List<int>();
	private float[] m_SkillDamageCnt = new float[0];
	private int m_SkillDamageIndex;
	private string m_SkillName;
	private string m_SkillExplain;
	private ABVersionParam.Element m_TextureData;
	private uint m_ABHandle;
	private bool m_bABLoading;
	private BattleSkillRoulette m_skillRoulette;
	private int m_UnitMessageHandle;
	private int m_DispDoomCnt;

	// エフェクト
	private BattleUnitDeadEffect m_unitDeadEffect;
	private BattleUnitEffect m_unitEffect;
	private BattleUnitEffect_ChangeTolerance m_unitEffect_ct;
	private BattleUnitEffect_ChangeScoutArea m_unitEffect_cs;
	private int m_effHandleSmoke;
	private uint m_effHandleSandDust;

	// 範囲マップ [x][y]
	private int[][] m_CostMap;
	/// <summary>
	/// In m_CostMap a negative value is the cost of entering a cell and any value of 0 or more
	/// blocks it; m_MovePowerMap holds the move power left on arrival.
	/// </summary>
	private int[][] m_MovePowerMap;
	private int[][] m_PassibleMap;
	private int[][] m_AttackRangeMap;
	private int[][] m_SkillRangeMap;
	private int[][] m_SkillAreaMap;
	private int[][] m_VisibleRangeMap;

	//------------------------------------------------------------------
	// 定数表
	//------------------------------------------------------------------
	// 陣営ごとのユーザーマーカー（東・西・中立）
	private static readonly string[] UI_MARKER = new string[] { "UI_battle_marker_east", "UI_battle_marker_west", "UI_battle_marker_neutral" };

	// 方向（eLT, eRT, eRB, eLB）ごとのアニメ名
	public static readonly string[] ANIM2DNAME_IDLE = new string[] { "idle_lt", "idle_rt", "idle_rb", "idle_lb" };
	public static readonly string[] ANIM2DNAME_MOVE = new string[] { "move_lt", "move_rt", "move_rb", "move_lb" };
	public static readonly string[] ANIM2DNAME_ATTACK = new string[] { "attack_lt", "attack_rt", "attack_rb", "attack_lb" };
	public static readonly string[] ANIMNAME_ATTACK = new string[] { "attack_lt", "attack_rt", "attack_rb", "attack_lb" };
	public static readonly string[] ANIMNAME_KNOCKBACK = new string[] { "knockback_lt", "knockback_rt", "knockback_rb", "knockback_lb" };

	// 攻撃アニメの表：弓・槍・騎馬・鉄砲、忍者（通常・_lA）、騎馬鉄砲（通常・_lA）の8行
	public static readonly int[][] ANIMATTACK_FRAME = new int[][]
	{
		new int[] { 3 }, new int[] { 3 }, new int[] { 3 }, new int[] { 3 },
		new int[] { 2 }, new int[] { 2 }, new int[] { 3 }, new int[] { 3 },
	};
	/// <summary>
	/// One length for each row of ANIMATTACK_FRAME, in the same eight-row order.
	/// </summary>
	public static readonly int[] ANIMATTACK_LENGTH = new int[] { 4, 4, 4, 4, 4, 4, 4, 4 };
	// 秒。同じ8行
	public static readonly float[] HIT_FRAME = new float[] { 0.5f, 0.4f, 0.4f, 0.5f, 0.3f, 0.5f, 0.4f, 0.5f };
	public static readonly float[] CUT_DOWN_END_FRAME = new float[] { 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f };

	// 兵と部下の攻撃アニメを再生する順
	private readonly int[] PLAYBACK_ORDER_OF_TYPE = new int[] { 0, 1 };

	public static readonly float KUNAI_OFFSETY_MIN = -8f;
	public static readonly float KUNAI_OFFSETY_MAX = 8f;

	// チップ上の重心（0..1）
	private static readonly Vector2 BARYCENTER = new Vector2(0.5f, 0.25f);

	// 水中の波（兵種×方向）と、アニメのずれ（兵種ごとに部下6人×方向4×xy）
	public static readonly Vector3[][] INWATER_IDLE_WAVESCALE = JobDirTable(new Vector3(64f, 24f, 1f));
	/// <summary>
	/// Built by JobDirTable, so every job gets the same vector for all four directions.
	/// </summary>
	public static readonly Vector3[][] INWATER_MOVE_WAVESCALE = JobDirTable(new Vector3(72f, 24f, 1f));
	public static readonly Vector3[][] INWATER_ATTACK_WAVESCALE = JobDirTable(new Vector3(72f, 28f, 1f));
	public static readonly Vector3[][] INWATER_IDLE_WAVEPOS = JobDirTable(new Vector3(0f, 4f, 0f));
	public static readonly Vector3[][] INWATER_MOVE_WAVEPOS = JobDirTable(new Vector3(0f, 4f, 0f));
	public static readonly Vector3[][] INWATER_ATTACK_WAVEPOS = JobDirTable(new Vector3(0f, 4f, 0f));
	/// <summary>
	/// Built by JobOffsetTable: 48 values per job, with each x part 0 and each y part the given
	/// offset.
	/// </summary>
	public static readonly float[][] INWATER_IDLE_ANIMOFFSET = JobOffsetTable(-6f);
	public static readonly float[][] INWATER_MOVE_ANIMOFFSET = JobOffsetTable(-6f);
	public static readonly float[][] INWATER_ATTACK_ANIMOFFSET = JobOffsetTable(-6f);

	// 陣形（左上向き、グリッド単位）。表は部下の数で選ぶ：FORMATION1は大将のみ、FORMATION6は大将と部下5人。
	// 各表は陣形タイプごとに、[0]が大将、以降が部下
	private static readonly Vector2[][] FORMATION1_POS = new Vector2[][]
	{
		new Vector2[] { new Vector2(0f, 0f) },
	};
	/// <summary>
	/// Every row holds as many offsets as the table's number, e.g. 2 for FORMATION2 and 6 for
	/// FORMATION6, and each table has two formation types.
	/// </summary>
	private static readonly Vector2[][] FORMATION2_POS = new Vector2[][]
	{
		new Vector2[] { new Vector2(0.15f, 0f), new Vector2(-0.15f, 0f) },
		new Vector2[] { new Vector2(0f, 0.15f), new Vector2(0f, -0.15f) },
	};
	private static readonly Vector2[][] FORMATION3_POS = new Vector2[][]
	{
		new Vector2[] { new Vector2(0.2f, 0.2f), new Vector2(-0.2f, 0.2f), new Vector2(0.2f, -0.2f) },
		new Vector2[] { new Vector2(0.25f, 0f), new Vector2(-0.25f, 0.2f), new Vector2(-0.25f, -0.2f) },
	};
	private static readonly Vector2[][] FORMATION4_POS = new Vector2[][]
	{
		new Vector2[] { new Vector2(0.25f, 0f), new Vector2(0f, 0.25f), new Vector2(0f, -0.25f), new Vector2(-0.25f, 0f) },
		new Vector2[] { new Vector2(0.25f, 0f), new Vector2(-0.25f, 0.25f), new Vector2(-0.25f, 0f), new Vector2(-0.25f, -0.25f) },
	};
	private static readonly Vector2[][] FORMATION5_POS = new Vector2[][]
	{
		new Vector2[] { new Vector2(0f, 0f), new Vector2(0.25f, 0.25f), new Vector2(-0.25f, 0.25f), new Vector2(0.25f, -0.25f), new Vector2(-0.25f, -0.25f) },
		new Vector2[] { new Vector2(0.3f, 0f), new Vector2(0f, 0.25f), new Vector2(0f, -0.25f), new Vector2(-0.3f, 0.25f), new Vector2(-0.3f, -0.25f) },
	};
	private static readonly Vector2[][] FORMATION6_POS = new Vector2[][]
	{
		new Vector2[] { new Vector2(0f, 0f), new Vector2(0.3f, 0.3f), new Vector2(-0.3f, 0.3f), new Vector2(0.3f, -0.3f), new Vector2(-0.3f, -0.3f), new Vector2(-0.3f, 0f) },
		new Vector2[] { new Vector2(0.3f, 0f), new Vector2(0f, 0.3f), new Vector2(0f, -0.3f), new Vector2(-0.3f, 0.3f), new Vector2(-0.3f, 0f), new Vector2(-0.3f, -0.3f) },
	};

	/// <summary>
	/// Makes one row per job type up to eMax, each with four copies of value, one per direction.
	/// Each row is its own array, so changing one row leaves the others as they are.
	/// </summary>
	private static Vector3[][] JobDirTable(Vector3 value)
	{
		Vector3[][] table = new Vector3[(int)CardParam.eJobType.eMax][];
		for (int job = 0; job < table.Length; job++)
		{
			table[job] = new Vector3[] { value, value, value, value };
		}
		return table;
	}

	private static float[][] JobOffsetTable(float y)
	{
		float[][] table = new float[(int)CardParam.eJobType.eMax][];
		for (int job = 0; job < table.Length; job++)
		{
			// 6 members × 4 directions × (x, y) gives 48 entries.
			table[job] = new float[6 * 8];
			// Starting at 1 and stepping by 2 writes only the odd indices, which are the y parts;
			// e.g. [0]=0, [1]=-6, [2]=0, [3]=-6 for JobOffsetTable(-6f).
			for (int i = 1; i < table[job].Length; i += 2)
			{
				table[job][i] = y;
			}
		}
		return table;
	}

	//------------------------------------------------------------------
	// 範囲探索（マップは [x][y]、範囲外は -1、範囲内は起点からの距離）
	//------------------------------------------------------------------
	private static int[][] NewRangeMap()
	{
		// Outer index is x (width), inner is y (height). If BattleMapData.Init has not run, the
		// width is 0, the map is empty and InMap rejects every cell.
		int[][] map = new int[BattleMapData.instance.mapWidth][];
		for (int i = 0; i < map.Length; i++)
		{
			map[i] = new int[BattleMapData.instance.mapHeight];
			for (int j = 0; j < map[i].Length; j++)
			{
				map[i][j] = -1;
			}
		}
		return map;
	}

	private static bool InMap(int x, int y)
	{
		// Bounds come from the current BattleMapData, so each map has to be rebuilt after the
		// battle map changes size.
		return x >= 0 && y >= 0 && x < BattleMapData.instance.mapWidth && y < BattleMapData.instance.mapHeight;
	}

	// 距離を書き込む（複数の起点からの場合は近い方）
	private static void MarkRange(int[][] map, int x, int y, int dist)
	{
		// Writes when the cell is unmarked (-1) or the new distance is smaller. Example: a cell
		// reached first at distance 3 and then at 1 ends up as 1, while a later 2 leaves it at 1.
		if (InMap(x, y) && (map[x][y] < 0 || dist < map[x][y]))
		{
			map[x][y] = dist;
		}
	}

	public int[][] SetupAttackRangeMap()
	{
		// Starts every attack-range search from an all -1 map and returns that same array, which
		// SearchAttackRange then fills.
		this.m_AttackRangeMap = NewRangeMap();
		return this.m_AttackRangeMap;
	}

	private void SetupVisibleRangeMap()
	{
		// The SearchVisibleRange methods write into this new map.
		this.m_VisibleRangeMap = NewRangeMap();
	}

	/// <summary>
	/// 移動力マップ：起点の移動力から、入るチップのコスト（m_CostMap は負のコスト、0 は進入不可）を引いた残りを
	/// 書き込む。残りが大きい経路を優先し、0 未満になるチップには入らない
	/// </summary>
	private void SearchMovableArea(int x, int y, int movement)
	{
		// Neither m_MovePowerMap nor m_CostMap is allocated here; both have to be set up first,
		// with move power cells below any reachable value (-1 from NewRangeMap works).
		if (!InMap(x, y))
		{
			return;
		}
		Queue<Vector2> queue = new Queue<Vector2>();
		// The start cell gets the full movement and its own cost is never checked.
		this.m_MovePowerMap[x][y] = movement;
		queue.Enqueue(new Vector2(x, y));
		while (queue.Count > 0)
		{
			Vector2 p = queue.Dequeue();
			int px = (int)p.x;
			int py = (int)p.y;
			int power = this.m_MovePowerMap[px][py];
			for (int d = 0; d < 4; d++)
			{
				// d = 0..3 gives the neighbours +x, -x, +y and -y; diagonals are not searched.
				int nx = px + (d == 0 ? 1 : d == 1 ? -1 : 0);
				int ny = py + (d == 2 ? 1 : d == 3 ? -1 : 0);
				// Cells outside the map and cells whose cost is 0 or more are never entered.
				if (!InMap(nx, ny) || this.m_CostMap[nx][ny] >= 0)
				{
					continue;
				}
				// Costs are negative, so adding one lowers the power. Example: movement 5 and a
				// cell cost of -2 leave 3; a further cell cost of -4 would leave -1 and is
				// rejected.
				int rest = power + this.m_CostMap[nx][ny];
				// A cell is queued again only when a better remaining power is found. Since the
				// values only grow and cannot pass movement, the loop ends, and each cell holds
				// the best power over all paths.
				if (rest >= 0 && rest > this.m_MovePowerMap[nx][ny])
				{
					this.m_MovePowerMap[nx][ny] = rest;
					queue.Enqueue(new Vector2(nx, ny));
				}
			}
		}
	}

	/// <summary>
	/// 攻撃範囲：Circle は起点からの距離（上下左右の歩数）が range 以内、Line は起点の縦横の直線上
	/// </summary>
	private void SearchAttackRange(int x, int y, int range, BattleUtil.eAttackType type)
	{
		// Scans the (2·range+1)² square and keeps cells whose step distance is at most range.
		// Example for range 2: Circle marks 13 cells, Line marks 9 (the centre plus four arms of
		// 2). A negative range marks nothing.
		for (int i = -range; i <= range; i++)
		{
			for (int j = -range; j <= range; j++)
			{
				int dist = Mathf.Abs(i) + Mathf.Abs(j);
				// Line drops every cell off both the row and the column through the origin.
				if (dist > range || (type == BattleUtil.eAttackType.Line && i != 0 && j != 0))
				{
					continue;
				}
				MarkRange(this.m_AttackRangeMap, x + i, y + j, dist);
			}
		}
	}

	// 視界：四角形（範囲は中心からのマス数）
	private void SearchVisibleRange(int x, int y, int range)
	{
		// Chebyshev distance: range 1 marks 9 cells, with each corner at distance 1.
		for (int i = -range; i <= range; i++)
		{
			for (int j = -range; j <= range; j++)
			{
				MarkRange(this.m_VisibleRangeMap, x + i, y + j, Mathf.Max(Mathf.Abs(i), Mathf.Abs(j)));
			}
		}
	}

	// 視界：ひし形（上下左右の歩数）
	private void SearchVisibleRange_rhomb(int x, int y, int range)
	{
		for (int i = -range; i <= range; i++)
		{
			for (int j = -range; j <= range; j++)
			{
				// Step distance: range 1 marks 5 cells and range 2 marks 13.
				int dist = Mathf.Abs(i) + Mathf.Abs(j);
				if (dist <= range)
				{
					MarkRange(this.m_VisibleRangeMap, x + i, y + j, dist);
				}
			}
		}
	}

	// スキルの射程：ひし形
	private void SearchSkillRange(int x, int y, int range)
	{
		// Same diamond as SearchVisibleRange_rhomb, but written into m_SkillRangeMap.
		for (int i = -range; i <= range; i++)
		{
			for (int j = -range; j <= range; j++)
			{
				int dist = Mathf.Abs(i) + Mathf.Abs(j);
				if (dist <= range)
				{
					MarkRange(this.m_SkillRangeMap, x + i, y + j, dist);
				}
			}
		}
	}

	/// <summary>
	/// スキルの効果範囲。areaID の帯：1-100 ひし形（大きさ areaID、1 は1マス）、101- 直線（使用者から対象方向へ）、
	/// 201- 十字、301- X字、401- 四角、500- 全体、601- 横一列、701- 縦一列。帯の中の番号が大きさ
	/// </summary>
	private void SearchSkillArea(int x, int y, int areaID)
	{
		int w = BattleMapData.instance.mapWidth;
		int h = BattleMapData.instance.mapHeight;
		// IDs from SkillAllRange_All to SkillAllRange_PWithOutOwn cover the whole map, and each
		// cell gets its step distance from (x, y).
		if (areaID >= BattleSkillParam.SkillAllRange_All && areaID <= BattleSkillParam.SkillAllRange_PWithOutOwn)
		{
			for (int i = 0; i < w; i++)
			{
				for (int j = 0; j < h; j++)
				{
					MarkRange(this.m_SkillAreaMap, i, j, Mathf.Abs(i - x) + Mathf.Abs(j - y));
				}
			}
			return;
		}
		// Example: areaID 203 gives band 2 and size 3, a cross whose arms reach 3 cells from the
		// centre.
		int band = areaID / 100;
		int size = areaID % 100;
		if (band == 1)
		{
			// The line runs from the unit's next grid position toward (x, y). A horizontal
			// difference wins over a vertical one, and when both are zero the line points +x.
			Vector2 from = this.GetNextGridPos();
			int dx = Math.Sign(x - (int)from.x);
			int dy = (dx != 0) ? 0 : Math.Sign(y - (int)from.y);
			if (dx == 0 && dy == 0)
			{
				dx = 1;
			}
			// Starts at (x, y) itself with distance 0. Example: from (2,5) to target (4,7) with
			// size 3 marks (4,7), (5,7), (6,7) at 0, 1, 2.
			for (int n = 0; n < size; n++)
			{
				MarkRange(this.m_SkillAreaMap, x + dx * n, y + dy * n, n);
			}
			return;
		}
		for (int i = -size; i <= size; i++)
		{
			for (int j = -size; j <= size; j++)
			{
				int ai = Mathf.Abs(i);
				int aj = Mathf.Abs(j);
				bool inArea;
				switch (band)
				{
				// Band 0 uses a strict <, so size 1 marks only the centre and size 3 marks cells
				// up to step distance 2.
				case 0: inArea = ai + aj < size; break;
				case 2: inArea = i == 0 || j == 0; break;
				case 3: inArea = ai == aj; break;
				case 4: inArea = true; break;
				case 6: inArea = j == 0; break;
				case 7: inArea = i == 0; break;
				// Bands with no case of their own mark only the centre.
				default: inArea = i == 0 && j == 0; break;
				}
				if (inArea)
				{
					// The distance stored here is the larger axis offset, not the step distance.
					MarkRange(this.m_SkillAreaMap, x + i, y + j, Mathf.Max(ai, aj));
				}
			}
		}
	}

	/// <summary>
	/// 特殊範囲 GridChain：範囲内のユニットに上下左右で隣り合うユニットのマスを、つながる限り範囲に加える
	/// </summary>
	private void AddSPSkillArea(int x, int y, BattleSkillParam.Element elem)
	{
		// Has to run after SearchSkillArea, because it grows the area that search has already
		// marked; any other SP area ID leaves the map unchanged.
		if (elem.m_SPAreaID != (int)BattleSkillParam.eSPAreaID.GridChain)
		{
			return;
		}
		BattleMainManager mg = BattleMainManager.Instance;
		Queue<Vector2> queue = new Queue<Vector2>();
		// Seeds the queue with every marked cell that holds a unit.
		for (int i = 0; i < this.m_SkillAreaMap.Length; i++)
		{
			for (int j = 0; j < this.m_SkillAreaMap[i].Length; j++)
			{
				if (this.m_SkillAreaMap[i][j] >= 0 && mg.GetUnitByGridPos(new Vector2(i, j)) != null)
				{
					queue.Enqueue(new Vector2(i, j));
				}
			}
		}
		while (queue.Count > 0)
		{
			Vector2 p = queue.Dequeue();
			for (int d = 0; d < 4; d++)
			{
				int nx = (int)p.x + (d == 0 ? 1 : d == 1 ? -1 : 0);
				int ny = (int)p.y + (d == 2 ? 1 : d == 3 ? -1 : 0);
				// Only unmarked neighbours that hold a unit are added, so each cell joins at most
				// once and the loop ends. Example: a marked unit at (3,3) at distance 0 with units
				// at (4,3) and (5,3) marks them 1 and 2.
				if (InMap(nx, ny) && this.m_SkillAreaMap[nx][ny] < 0 && mg.GetUnitByGridPos(new Vector2(nx, ny)) != null)
				{
					this.m_SkillAreaMap[nx][ny] = this.m_SkillAreaMap[(int)p.x][(int)p.y] + 1;
					queue.Enqueue(new Vector2(nx, ny));
				}
			}
		}
	}

	//------------------------------------------------------------------
	// 攻撃
	//------------------------------------------------------------------
	// 攻撃ごとの情報を初期化
	private void ResetAttackInfo(BattleUnit[] targets, Vector2 targetPos)
	{
		// Clears everything the previous attack left. Callers have to store their own damage and
		// skill data after this call, because it resets them.
		this.m_target = targets;
		this.m_targetGridPos = targetPos;
		this.m_targetDamage = 0;
		this.m_targetMultiDamage = null;
		// -1 for both counters marks a single attack; StartMultiAttack changes them afterwards.
		this.m_multiAttack = -1;
		this.m_multiDamageNum = 0;
		this.m_ShotArrowNum = -1;
		this.m_DamageSkillElem = null;
		this.m_preventState = null;
		this.m_dispDamageInAttackState = false;
		this.m_AttackWait = 0f;
		this.m_prevAnimTime = 0f;
		for (int i = 0; i < this.m_subHit.Length; i++)
		{
			this.m_subHit[i] = false;
		}
		this.m_projectileList.Clear();
		this.m_attackTargetInfo.Clear();
	}

	/// <summary>
	/// 通常攻撃：対象に向いて攻撃アニメを始める。damage はヒットの時に対象へ入る（建物はビーム・矢の着弾時）
	/// </summary>
	public void Attack(BattleUnit target, Vector2 targetPos, int damage)
	{
		// Reset comes first because it zeroes m_targetDamage.
		this.ResetAttackInfo(new BattleUnit[] { target }, targetPos);
		this.m_targetDamage = damage;

		// A single attack keeps exactly one target entry.
		AttackTargetInfo info = new AttackTargetInfo();
		info.unit = target;
		info.Pos = targetPos;
		info.damage = damage;
		this.m_attackTargetInfo.Add(info);

		this.SetDirection(targetPos);
		this.PlayAttackAnim();
	}

	/// <summary>
	/// 連続攻撃スキル：damage は対象ごとに m_AttackNum 個ずつ並んだ1本の配列（対象 t の k 回目が t*回数+k）
	/// </summary>
	public void MultiAttack(BattleUnit[] targets, int[] damage, BattleSkillParam.Element elem, BattleSkillParam.ePreventState[][] preventState)
	{
		// Integer division splits the flat array evenly. Example: 2 targets and 6 damages give 3
		// hits each, and target 1's second hit is index 1·3+1 = 4. With no targets the hit count
		// is 0.
		int num = (targets.Length > 0) ? damage.Length / targets.Length : 0;
		this.StartMultiAttack(targets, new int[][] { damage }, num, elem, preventState);
	}

	/// <summary>
	/// 連続攻撃スキル：対象ごとのダメージ列。回数は一番長い列
	/// </summary>
	public void MultiAttack(BattleUnit[] targets, int[][] damages, BattleSkillParam.Element elem, BattleSkillParam.ePreventState[][] preventState)
	{
		// Example: rows of length 2 and 3 give 3 hits; with no rows the count is 0.
		int num = 0;
		foreach (int[] row in damages)
		{
			num = Mathf.Max(num, row.Length);
		}
		this.StartMultiAttack(targets, damages, num, elem, preventState);
	}

	private void StartMultiAttack(BattleUnit[] targets, int[][] damages, int num, BattleSkillParam.Element elem, BattleSkillParam.ePreventState[][] preventState)
	{
		// Faces the first target, or its own cell when there are no targets.
		Vector2 targetPos = (targets.Length > 0) ? targets[0].GetGridPos() : this.GetGridPos();
		this.ResetAttackInfo(targets, targetPos);
		this.m_targetMultiDamage = damages;
		this.m_multiDamageNum = num;
		// 0 marks a multi-hit attack as started and counts the hits done so far.
		this.m_multiAttack = 0;
		// 弓は矢の着弾が遅れるので、撃った回数で繰り返しを数える
		this.m_ShotArrowNum = (this.m_jobType == CardParam.eJobType.eArcher) ? 0 : -1;
		this.m_DamageSkillElem = elem;
		this.m_preventState = preventState;

		this.SetDirection(targetPos);
		this.PlayAttackAnim();
	}

	/// <summary>
	/// 攻撃演出を打ち切る。まだ表示していないヒットのダメージは表示なしで反映し、待機に戻す
	/// </summary>
	public void SkipAttackState()
	{
		// Does nothing outside the Attack state.
		if (this.m_state != eState.Attack)
		{
			return;
		}
		// Non-Normal unit types apply all their damage through one MultiHit call, unless it has
		// already been shown.
		if (this.m_UnitType != eUnitType.Normal)
		{
			if (!this.m_dispDamageInAttackState)
			{
				this.MultiHit();
			}
		}
		else if (this.m_multiAttack >= 0)
		{
			// Calls Hit until m_multiAttack leaves 0..m_multiDamageNum-1, so the loop ends only as
			// Hit moves that counter on. With 0 hits it never runs.
			while (this.m_multiAttack >= 0 && this.m_multiAttack < this.m_multiDamageNum)
			{
				this.Hit(false, 0f, 0f);
			}
		}
		else if (!this.m_dispDamageInAttackState)
		{
			this.Hit(false, 0f, 0f);
		}

		// Projectile effects still in flight are deleted before the list is emptied.
		foreach (ProjectileHandler projectile in this.m_projectileList)
		{
			EffectManagerEx.Instance.Delete(projectile.effHandle);
		}
		this.m_projectileList.Clear();
		this.m_AttackWait = 0f;
		this.m_state = eState.Idle;
		this.PlayIdleAnim_inSkill();
		this.SetUnitSpriteType((int)this.m_GridPos.x, (int)this.m_GridPos.y);
	}

	// スキル演出中の攻撃アニメ（ダメージなし）
	public void PlayAttackAnim_inSkill()
	{
		// Only Normal units play it; state and damage are left unchanged.
		if (this.m_UnitType != eUnitType.Normal)
		{
			return;
		}
		this.Init2DAttackAnimName();
		this.Init3DAttackAnimName();
		this.Play(this.attack3d_anim_name);
		this.m_2DAnimation.Play(this.attack2d_anim_name, true);
	}

	// スキル演出後に待機アニメへ戻す
	public void PlayIdleAnim_inSkill()
	{
		if (this.m_UnitType != eUnitType.Normal)
		{
			return;
		}
		// Stops the 3D animation only when a name is set and it is playing, then starts the idle
		// animation.
		if (!string.IsNullOrEmpty(this.m_animName_3D) && this.IsPlaying(this.m_animName_3D))
		{
			this.Stop(this.m_animName_3D);
		}
		this.PlayIdleAnim();
	}

	// 攻撃対象を消す（ターンの終わりと盤面の作り直しで）
	public void ClearTargetList()
	{
		// An empty array, not null, so code that loops over the targets sees none.
		this.m_target = new BattleUnit[0];
		this.m_attackTargetInfo.Clear();
	}

	//------------------------------------------------------------------
	// 移動中の接触
	//------------------------------------------------------------------
	// 移動中にぶつかった敵と、ぶつかった後のトラック（サーバーの返答）を消す
	public void ClearHitInfo()
	{
		this.m_hitEnemy = null;
		this.m_hitAfterTracks = null;
	}

	public void SetHitAfterTracks(TrackData[] tracks)
	{
		// Stores the array reference as given.
		this.m_hitAfterTracks = tracks;
	}

	public TrackData[] GetHitAfterTracks()
	{
		return this.m_hitAfterTracks;
	}

	/// <summary>
	/// 移動中はいま通っている経路上のマス、それ以外はいるマス
	/// </summary>
	public Vector2 GetCurrentPos()
	{
		// After the index runs past the route, or outside Move, the unit's grid cell is returned
		// instead.
		if (this.m_state == eState.Move && this.m_routeDetailArray != null && this.m_currentRouteIndex < this.m_routeDetailArray.Length)
		{
			return this.m_routeDetailArray[this.m_currentRouteIndex];
		}
		return this.m_GridPos;
	}
}
