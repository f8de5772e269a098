/*
 * Runs one placed building on the castle grid: its build, demolish, level-up and storage-merge
 * timers, its periodic resource output, its screen position and draw depth, its input listeners,
 * and the shape it takes when joined to neighbours of the same class. Persistent state lives in
 * the BuildingData held in m_Data, and Update advances whichever timed state that data is in.
 * Connectable buildings register in one static dictionary keyed by grid cell, which
 * CreateConnectDictionary must create before any instance is positioned. Placing, rotating or
 * removing a building builds an 8-bit neighbour flag, maps it to an eConnectChipItem, switches the
 * building ID and texture to match, and asks neighbours to do the same whenever a shape changes.
 * SetGridWidth, SetArrow, SetGridDisp and SetAtlasNormal must supply their values before
 * AfterSetUp and the first placement, because both read them directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 建造物..
public class BuildingObject : GridableObject
{
	/// <summary>
	/// Shapes a connectable building can take. The values are also used as plain ints:
	/// NextChipState steps through them by adding one, and BuildingParam's m_RotateDirection is
	/// compared with their count. Reordering entries therefore changes both the rotation cycle and
	/// the meaning of the numeric thresholds below.
	/// </summary>
	public enum eConnectChipItem
	{
		eNone = -1,				// エラー値
		eLBLine = 0,			// 左下設置の通常の線
		eRBLine,				// 右下設置の通常の線
		eRCorner,				// ┘
		eLCorner,				// ┐
		eBCorner,				// ─┘
		eTCorner,				// ─┐
		eLTThree,				// ┬
		eRTThree,				// ├
		eLBThree,				// ┤
		eRBThree,				// ┴
		eCross,					// ┼
		eLTEnd,					// ┐
		eRTEnd,					// ┌
		eLBEnd,					// ┘
		eRBEnd,					// └
		eLBLineAlone,			// 左下設置の通常の線
		eRBLineAlone,			// 右下設置の通常の線
		// 特殊ブリッジ用
		eRT_RT,					// 右下から伸びてきた右上橋
		eLB_LB,					// 左上から伸びてきた左下橋
		eRB_RB,					// 左上から伸びてきた右下橋
		eLT_LT,					// 右下から伸びてきた左上橋
		/// <summary>
		/// From here to eMax the shapes carry no per-entry notes; connectionChip only picks them
		/// through the FLAG_CONNECT_TABLE lookups in getChipStateSlant, never through
		/// getChipStateCross.
		/// </summary>
		eRLTB_LTRTRB,
		eRLTB_LTLBRB,
		eRLTB_RTLBRB,
		eRLTB_LTRTLB,
		eRLTB_RTRB,
		eRLTB_LBRB,
		eRLTB_LTLB,
		eRLTB_LTRT,
		eRLTB_LTRB,
		eRLTB_RTLB,
		eRLTB_RB,
		eRLTB_LB,
		eRLTB_LT,
		eRLTB_RT,
		eRTB_RTRB,
		eRLB_LBRB,
		eLTB_LTLB,
		eRLT_LTRT,
		eRLTB_LTRTLBRB,
		eLTB_LB,
		eLTB_LT,
		eRLT_LT,
		eRLT_RT,
		eRLB_LB,
		eRLB_RB,
		eRTB_RB,
		eRTB_RT,

		eMax,
	};

	/// <summary>
	/// Thresholds compared with BuildingParam's m_RotateDirection. 17 is the number of shapes from
	/// eLBLine through eRBLineAlone and 48 equals eMax, so NextChipState, which wraps at
	/// m_RotateDirection, cycles exactly those ranges. 48 also switches connectionChip to the
	/// diagonal tables, and 2 marks a neighbour as a bridge when connection flags are built.
	/// </summary>
	public const int					CONNECT_PATTERN_CROSS = 17;
	public const int					CONNECT_PATTERN_SLANT = 48;
	public const int					CONNECT_PATTURN_BRIDGE = 2;

	private const int					Top = 1;
	private const int					Bottom = 2;
	private const int					Left = 4;
	private const int					Right = 8;
	private const int					LeftTop = 16;
	private const int					RightTop = 32;
	private const int					LeftBottom = 64;
	private const int					RightBottom = 128;

	/// <summary>
	/// Colour tween with tweenGroup SELECT_TWEEN_GROUP, picked from the sprite's components in
	/// AfterSetUp; SetHilighted shows a highlight by enabling it.
	/// </summary>
	private TweenColor					m_TweenColor;
	public CommonGageController			m_Gage;
	public UILabel						m_LabelLastTime;
	public BuildingAnimation			m_Animation;
	/// <summary>
	/// Holds state, building ID, position, direction, chip state and the build and production
	/// times. GetState and SetState read and write its state field directly, so every state check
	/// goes through this object.
	/// </summary>
	private BuildingData						m_Data;	// 各データ..
	private const int 					SELECT_TWEEN_GROUP = 51;
	public GameObject					m_ColliderObject;

	/// <summary>
	/// Must be assigned through SetAtlasNormal before AfterSetUp or UpdateTextureName run, because
	/// both read sprites from it.
	/// </summary>
	private UIAtlas						m_AtlasNormal;							// 共用のノーマルアトラス..
	/// <summary>
	/// Supplied by SetArrow; it is only touched when no tutorial manager exists.
	/// </summary>
	private CastleBuildingArrowController		m_Arrow;						// 矢印..
	/// <summary>
	/// Supplied by SetGridDisp; shows the footprint of a moving or range-selected building in green
	/// or red.
	/// </summary>
	private CastleGridDispController			m_GridDisp;						// ハイライト..

	/// <summary>
	/// Stored as an int in m_Data.state. eWaitBuild, eWaitDestruct and eWaitExtention are the timed
	/// states Update advances, and SetChipState refuses to reshape in those three.
	/// </summary>
	public enum eState
	{
		eNone	  = -1,
		eMove	  = 0,
		eWaitBuild,
		eIdle,
		eSelected,
		eWaitDestruct,
		eWaitExtention,
		eWaitAddStore,
	}

	/// <summary>
	/// Set on the first Update. Until then UpdateConectingChip ignores requests, so neighbours
	/// cannot reshape a building that has not run a frame.
	/// </summary>
	private bool						m_bInitialized = false;					// 初回のみ処理..
	/// <summary>
	/// Set by StartBuildingA and cleared by StartBuildingB; while set, UpdateTextureName returns
	/// without touching the sprite.
	/// </summary>
	private bool						m_bLockTexture = false;					// テクスチャの変更禁止..
	private string						m_BuildingTextureName = "bd_0000_0002_00a";		// 建造物テクスチャ..
	private string 						m_ConstructionTextureName = "bd_0000_0002_00z";	// 建設予定テクスチャ..
	/// <summary>
	/// False for friend buildings and for IDs whose m_ProductTime is not positive; Update only
	/// collects resources while it is true.
	/// </summary>
	private bool						m_bProduct = true;						// 生産するかどうか..
	private bool						m_bSelectable = true;
	/// <summary>
	/// Shared by every instance: maps a grid cell to the connectable building standing on it. It is
	/// null until CreateConnectDictionary runs, and the connection methods dereference it without a
	/// check.
	/// </summary>
	private static Dictionary<Vector2, BuildingObject> m_ConnectingObjectDictionary = null;
	public UIButtonMessageLight			m_ButtonMessage;
	public DragEventListener			m_DragEventListener;
	public UIDragPanelContents			m_DragPanelContents;
	public UIButtonMessageLight			m_ButtonPressMessage;
	public UIButtonMessageLight			m_ButtonReleaseMessage;
	public PinchEventListner			m_PinchMessage;
	/// <summary>
	/// Re-entry guard for shape recomputation. While true, UpdateConectingChip returns at once.
	/// SetChipState sets it to its dontUpdate argument and Update clears it every frame, so a
	/// building reshaped with dontUpdate true is not recomputed again that frame unless
	/// checkUpdateChip clears it.
	/// </summary>
	private bool						m_bUpdateChip = true;
	private Vector2						m_InitialGridPos = Vector2.zero;
	private eConnectChipItem			m_ChipState;							// 各建造物ごとの形状列挙子..
	/// <summary>
	/// Written by BufChipState and restored by RevertChipState, so the static All variants can undo
	/// the shapes of every registered building at once.
	/// </summary>
	private eConnectChipItem			m_InitialChipState;						// 最初に拾った際の形状列挙子..
	/// <summary>
	/// Copied from the parameter element's m_bConnect when data is assigned. Only buildings with it
	/// set are ever added to the shared dictionary.
	/// </summary>
	private bool						m_bConnect = false;						// 連結するかどうか..

	/// <summary>
	/// Screen size of one grid cell. It scales the sprite, the collider and DEFAULT_OFFSET, so
	/// SetGridWidth must run before AfterSetUp.
	/// </summary>
	private float						m_GridWidth = 1.0f;
	private Vector3						m_BasePos = Vector3.zero;
	/// <summary>
	/// Recomputed in AfterSetUp from grid width and footprint, then copied into m_Offset on every
	/// texture update.
	/// </summary>
	private Vector3						DEFAULT_OFFSET = new Vector3(0f,0f,0f);
	/// <summary>
	/// Sprite displacement from the building's base position; it is added to m_BasePos only when
	/// the sprite is not parented to this transform.
	/// </summary>
	private Vector3						m_Offset = Vector3.zero;
	private TweenScale					m_TweenScale;
	/// <summary>
	/// Raised by SetupDepth whenever it writes a depth and lowered only by ResetChangeDepth, so
	/// callers can poll for depth changes.
	/// </summary>
	private bool						m_bChangeDepth;
	/// <summary>
	/// True when loaded as another player's building; Update then skips production and mission
	/// reporting.
	/// </summary>
	private bool						m_bfriend = false;

	/// <summary>
	/// Cleared by RemoveConnectOff so that OnDestroy leaves the shared dictionary untouched.
	/// </summary>
	private bool						m_bRemoveConnectDictionary = true;
	/// <summary>
	/// Set by DestroyForManager; OnDestroy then skips asking neighbours to reshape.
	/// </summary>
	private bool						m_bDestroyByManager = false;

	/// <summary>
	/// Scale tween with tweenGroup 55 used by the storage-merge animation. It stays disabled after
	/// AfterSetUp until PlayAddStoreAnim resets and plays that group.
	/// </summary>
	private TweenScale					m_TweenScaleAddStore;

	// 斜め連結用のフラグ→形状テーブル（立っているビットの数ごと）..
	private static Dictionary<int, eConnectChipItem> FLAG_CONNECT_TABLE_3 = new Dictionary<int, eConnectChipItem>()
	{
		{ 41, eConnectChipItem.eRT_RT },
		{ 70, eConnectChipItem.eLB_LB },
		{ 138, eConnectChipItem.eRB_RB },
		{ 21, eConnectChipItem.eLT_LT },
	};

	/// <summary>
	/// Each FLAG_CONNECT_TABLE_n maps a full 8-bit neighbour flag with exactly n bits set to a
	/// shape; getChipStateSlant picks the table by bit count and keeps the cross result when the
	/// key is absent. Example: left (bit 3), top (bit 0) and the x-1,y+1 diagonal (bit 5) give 8 +
	/// 1 + 32 = 41, which has three bits, so table 3 is searched.
	/// </summary>
	private static Dictionary<int, eConnectChipItem> FLAG_CONNECT_TABLE_4 = new Dictionary<int, eConnectChipItem>()
	{
		{ 71, eConnectChipItem.eLTB_LB },
		{ 23, eConnectChipItem.eLTB_LT },
		{ 29, eConnectChipItem.eRLT_LT },
		{ 45, eConnectChipItem.eRLT_RT },
		{ 78, eConnectChipItem.eRLB_LB },
		{ 142, eConnectChipItem.eRLB_RB },
		{ 139, eConnectChipItem.eRTB_RB },
		{ 43, eConnectChipItem.eRTB_RT },
		{ 53, eConnectChipItem.eLT_LT },
		{ 170, eConnectChipItem.eRB_RB },
		{ 169, eConnectChipItem.eRT_RT },
		{ 85, eConnectChipItem.eLT_LT },
		{ 86, eConnectChipItem.eLB_LB },
		{ 198, eConnectChipItem.eLB_LB },
		{ 57, eConnectChipItem.eRT_RT },
		{ 202, eConnectChipItem.eRB_RB },
		{ 105, eConnectChipItem.eRT_RT },
		{ 149, eConnectChipItem.eLT_LT },
		{ 154, eConnectChipItem.eRB_RB },
		{ 102, eConnectChipItem.eLB_LB },
	};

	/// <summary>
	/// Five-bit combinations. Several different flags map to the same shape, so a shape does not
	/// identify a single key.
	/// </summary>
	private static Dictionary<int, eConnectChipItem> FLAG_CONNECT_TABLE_5 = new Dictionary<int, eConnectChipItem>()
	{
		{ 143, eConnectChipItem.eRLTB_RB },
		{ 79, eConnectChipItem.eRLTB_LB },
		{ 31, eConnectChipItem.eRLTB_LT },
		{ 47, eConnectChipItem.eRLTB_RT },
		{ 171, eConnectChipItem.eRTB_RTRB },
		{ 206, eConnectChipItem.eRLB_LBRB },
		{ 87, eConnectChipItem.eLTB_LTLB },
		{ 61, eConnectChipItem.eRLT_LTRT },
		{ 110, eConnectChipItem.eRLB_LB },
		{ 94, eConnectChipItem.eRLB_LB },
		{ 151, eConnectChipItem.eLTB_LT },
		{ 107, eConnectChipItem.eRTB_RT },
		{ 155, eConnectChipItem.eRTB_RB },
		{ 103, eConnectChipItem.eLTB_LB },
		{ 157, eConnectChipItem.eRLT_LT },
		{ 109, eConnectChipItem.eRLT_RT },
		{ 158, eConnectChipItem.eRLB_RB },
		{ 55, eConnectChipItem.eLTB_LT },
		{ 185, eConnectChipItem.eRT_RT },
		{ 173, eConnectChipItem.eRLT_RT },
		{ 59, eConnectChipItem.eRTB_RT },
		{ 117, eConnectChipItem.eLT_LT },
		{ 93, eConnectChipItem.eRLT_LT },
		{ 203, eConnectChipItem.eRTB_RB },
		{ 234, eConnectChipItem.eRB_RB },
		{ 174, eConnectChipItem.eRLB_RB },
		{ 214, eConnectChipItem.eLB_LB },
		{ 199, eConnectChipItem.eLTB_LB },
		{ 213, eConnectChipItem.eLT_LT },
		{ 121, eConnectChipItem.eRT_RT },
		{ 230, eConnectChipItem.eLB_LB },
		{ 186, eConnectChipItem.eRB_RB },
		{ 233, eConnectChipItem.eRT_RT },
		{ 218, eConnectChipItem.eRB_RB },
		{ 118, eConnectChipItem.eLB_LB },
		{ 181, eConnectChipItem.eLT_LT },
	};

	/// <summary>
	/// Six-bit combinations; as in the five-bit table, keys with different diagonal bits can share
	/// a shape.
	/// </summary>
	private static Dictionary<int, eConnectChipItem> FLAG_CONNECT_TABLE_6 = new Dictionary<int, eConnectChipItem>()
	{
		{ 175, eConnectChipItem.eRLTB_RTRB },
		{ 207, eConnectChipItem.eRLTB_LBRB },
		{ 95, eConnectChipItem.eRLTB_LTLB },
		{ 63, eConnectChipItem.eRLTB_LTRT },
		{ 159, eConnectChipItem.eRLTB_LTRB },
		{ 111, eConnectChipItem.eRLTB_RTLB },
		{ 238, eConnectChipItem.eRLB_LBRB },
		{ 222, eConnectChipItem.eRLB_LBRB },
		{ 119, eConnectChipItem.eLTB_LTLB },
		{ 215, eConnectChipItem.eLTB_LTLB },
		{ 187, eConnectChipItem.eRTB_RTRB },
		{ 235, eConnectChipItem.eRTB_RTRB },
		{ 125, eConnectChipItem.eRLT_LTRT },
		{ 189, eConnectChipItem.eRLT_LTRT },
		{ 231, eConnectChipItem.eLTB_LB },
		{ 183, eConnectChipItem.eLTB_LT },
		{ 126, eConnectChipItem.eRLB_LB },
		{ 190, eConnectChipItem.eRLB_RB },
		{ 219, eConnectChipItem.eRTB_RB },
		{ 123, eConnectChipItem.eRTB_RT },
		{ 221, eConnectChipItem.eRLT_LT },
		{ 237, eConnectChipItem.eRLT_RT },
		{ 246, eConnectChipItem.eLB_LB },
		{ 245, eConnectChipItem.eLT_LT },
		{ 249, eConnectChipItem.eRT_RT },
		{ 250, eConnectChipItem.eRB_RB },
	};

	/// <summary>
	/// Seven-bit combinations, one for each way of missing a single neighbour among those listed.
	/// </summary>
	private static Dictionary<int, eConnectChipItem> FLAG_CONNECT_TABLE_7 = new Dictionary<int, eConnectChipItem>()
	{
		{ 191, eConnectChipItem.eRLTB_LTRTRB },
		{ 223, eConnectChipItem.eRLTB_LTLBRB },
		{ 239, eConnectChipItem.eRLTB_RTLBRB },
		{ 127, eConnectChipItem.eRLTB_LTRTLB },
		{ 251, eConnectChipItem.eRTB_RTRB },
		{ 254, eConnectChipItem.eRLB_LBRB },
		{ 247, eConnectChipItem.eLTB_LTLB },
		{ 253, eConnectChipItem.eRLT_LTRT },
	};

	/// <summary>
	/// Only the flag with all eight bits, 255, has an entry.
	/// </summary>
	private static Dictionary<int, eConnectChipItem> FLAG_CONNECT_TABLE_8 = new Dictionary<int, eConnectChipItem>()
	{
		{ 255, eConnectChipItem.eRLTB_LTRTLBRB },
	};

    /// <summary>
    /// Overrides the re-entry guard directly; true makes UpdateConectingChip ignore requests until
    /// the next Update clears it.
    /// </summary>
    public void SetUpdateChip(bool bUpdateChip)
    {
        m_bUpdateChip = bUpdateChip;
    }

	/// <summary>
	/// Replaces the shared dictionary with an empty one, dropping every registration; it must run
	/// before any instance positions itself.
	/// </summary>
	public static void CreateConnectDictionary()
	{
		m_ConnectingObjectDictionary = new Dictionary<Vector2, BuildingObject>();
	}

	public static Dictionary<Vector2, BuildingObject> GetConnectDictionary()
	{
		return m_ConnectingObjectDictionary;
	}

	public eConnectChipItem GetChipState()
	{
		return m_ChipState;
	}

	public eConnectChipItem GetInitialChipState()
	{
		return m_InitialChipState;
	}

	/// <summary>
	/// Cell saved by BufGridPos and restored by RevertGridPos.
	/// </summary>
	public Vector2 InitialGridPos
	{
		set { m_InitialGridPos = value; }
		get { return m_InitialGridPos; }
	}

	public void SetGridWidth( float width )
	{
		m_GridWidth = width;
	}

	public float GetGridWidth()
	{
		return m_GridWidth;
	}

	public bool IsChangeDepth()
	{
		return m_bChangeDepth;
	}

	public void ResetChangeDepth()
	{
		m_bChangeDepth = false;
	}

	/// <summary>
	/// Sets the manager flag before Delete, because destroying the object leads to OnDestroy, which
	/// reads the flag to decide whether neighbours are told.
	/// </summary>
	public void DestroyForManager()
	{
		m_bDestroyByManager = true;
		Delete();
	}

	/// <summary>
	/// Makes OnDestroy leave this building's dictionary entry in place, for callers that rebuild
	/// the dictionary themselves.
	/// </summary>
	public void RemoveConnectOff()
	{
		m_bRemoveConnectDictionary = false;
	}

	protected override void AfterSetUp( int id, int gridNum )
	{
		// The collider is reparented and reset to unit scale and origin; UpdateTextureName below
		// rescales and offsets it to match the sprite.
		m_ColliderObject.SetActive( true );

		m_ColliderObject.transform.parent = base.transform;
		m_ColliderObject.transform.localScale = Vector3.one;
		m_ColliderObject.transform.localPosition = Vector3.zero;

		// Tweens are looked up before the first UpdateTextureName below, because that call reaches
		// SetSpriteSize, which writes into m_TweenScale and m_TweenScaleAddStore. Group 50 is the
		// pop tween and group 55 the merge tween, which starts disabled.
		TweenScale[] tweenScale = m_Sprite.GetComponents<TweenScale>();
		foreach( TweenScale T in tweenScale )
		{
			if( T.tweenGroup == 50 )
			{
				m_TweenScale = T;
			}
			else if( T.tweenGroup == 55 )
			{
				m_TweenScaleAddStore = T;
				T.enabled = false;
			}
		}
		// Group 55 colour tweens are disabled too, so the merge effect does not play when the
		// building appears.
		TweenColor[] tweenColor = m_Sprite.GetComponents<TweenColor>();
		foreach( TweenColor T in tweenColor )
		{
			if( T.tweenGroup == SELECT_TWEEN_GROUP )
			{
				m_TweenColor = T;
			}
			else if( T.tweenGroup == 55 )
			{
				T.enabled = false;
			}
		}

		// The offset grows with grid width and footprint. With width 64 and size 2: x = -64 ×
		// 0.0515625 × 2 = -6.6 and y = -64 × 0.009375 × 2 = -1.2. It has to be set before
		// UpdateTextureName copies it into m_Offset.
		DEFAULT_OFFSET = new Vector2
		(
			-m_GridWidth * 0.0515625f * m_Size.x,
			-m_GridWidth * 0.009375f * m_Size.x
		);

		m_GridNum = gridNum;

		BuildingParam.Element elem = BuildingParam.Get( GetID() );

		// テクスチャ名のセット..
		SetupTextureName( 1, elem );
		m_Sprite.atlas = m_AtlasNormal;

		// A building set up in the middle of a timer shows its construction texture; every other
		// state shows the finished one.
		if( GetState() == eState.eWaitBuild || GetState() == eState.eWaitDestruct || GetState() == eState.eWaitExtention )
		{
			UpdateTextureName( m_ConstructionTextureName );
		}
		else
		{
			UpdateTextureName( m_BuildingTextureName );
		}

		// Listeners are matched by the message name they send. Click is routed to
		// CastleMainManager and left enabled, while press and release start disabled until
		// StartMove turns them on.
		UIButtonMessageLight[] messages = GetComponentsInChildren<UIButtonMessageLight>();

		foreach( UIButtonMessageLight message in messages )
		{
			if( message.functionName == "OnClickBuilding" )
			{
				m_ButtonMessage = message;
				m_ButtonMessage.target = CastleMainManager.Instance.gameObject;
			}
			else if( message.functionName == "OnPressBuilding" )
			{
				m_ButtonPressMessage = message;
				m_ButtonPressMessage.target = CastleMainManager.Instance.gameObject;

				m_ButtonPressMessage.enabled = false;
				m_ButtonPressMessage.CheckPressTouchCount = false;
			}
			else if( message.functionName == "OnReleaseBuilding" )
			{
				m_ButtonReleaseMessage = message;
				m_ButtonReleaseMessage.target = CastleMainManager.Instance.gameObject;
				m_ButtonReleaseMessage.enabled = false;
				m_ButtonReleaseMessage.CheckPressTouchCount = false;
			}
			m_ButtonMessage.target = CastleMainManager.Instance.gameObject;
		}

		// ドラッグのリスナーの作成...
		m_DragEventListener = GetComponentInChildren<DragEventListener>();
		// Drag, drag-panel and pinch components are found among the children and pointed at the
		// managers. Drag-panel contents start disabled and the Start and End methods toggle them.
		m_DragEventListener.target = CastleMainManager.Instance.gameObject;

		// ドラッグ操作をオフに...
		m_DragPanelContents = GetComponentInChildren<UIDragPanelContents>();
		m_DragPanelContents.draggablePanel = CastleMainManager.Instance.GetGridManager().GetDraggablePanel();
		m_DragPanelContents.enabled = false;

		// ピンチのリスナーの作成...
		m_PinchMessage = GetComponentInChildren<PinchEventListner>();
		m_PinchMessage.target = CastleMainManager.Instance.GetGridManager().gameObject;

		m_Gage.SetUp();
	}

	/// <summary>
	/// Runs each frame: clears the re-entry guard, marks the building initialized, then advances
	/// whichever timed state it is in.
	/// </summary>
	void Update()
	{
		// Clearing here ends any per-frame block left by SetChipState with dontUpdate true, so the
		// next placement can reshape this building again.
		m_bUpdateChip = false;

		m_bInitialized = true;

		switch( GetState() )
		{
			case eState.eIdle:
			case eState.eSelected:

				// No production while a tutorial manager exists or for another player's building.
				if( TutorialMainManager.Instance != null )
				{
					break;
				}

				if( m_bfriend )
				{
					break;
				}

				// Catches up every missed period. With m_ProductTime 60 and NextProductTime 150
				// seconds in the past, three Add calls run and the next time ends up 30 seconds
				// ahead. If the storehouse refuses, the loop stops without advancing, so the same
				// period is tried again next frame.
				if ( m_bProduct && m_Data.NextProductTime < LocalClock.GetNowTime() )
				{
					while( m_Data.NextProductTime < LocalClock.GetNowTime() )
					{
						if ( CastleStorehouse.Instance.Add( m_Data.CalcZeniProduct(), m_Data.CalcKomeProduct() ) )
						{
							CalcNextProductTime();
						}
						else
						{
							// 生産できそうにないので次をスキップ..
							break;
						}
					}
				}
				break;

			case eState.eWaitBuild:	// 作成中..
				// Progress is elapsed over total, taking CalcLastBuildTime as seconds left. With a
				// 600-second total and 150 seconds left, (600 - 150) / 600 = 0.75. Once the end
				// time passes, the remainder is zero or negative and amount reaches 1.
				float amount = ( CalcBuildingTime() - GetLastBuildingTime() ) / CalcBuildingTime();

				if( TutorialMainManager.Instance != null )
				{
					// During the explanation step the gage fills over the five seconds before
					// StartTime; two seconds before it gives (5000 - 2000) / 5000 = 0.6. Other
					// tutorial steps up to eReduceTime_05_GetKomeRyo hold it at 0.
					if( TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eReduceTime_00_Explanation )
					{
						amount = ( 5000f - (float)( TutorialMainManager.Instance.StartTime - DateTime.Now ).TotalMilliseconds ) / 5000f;	// 5秒
						if( ( TutorialMainManager.Instance.StartTime - DateTime.Now ) > TimeSpan.FromSeconds( 5 ) )
							amount = 1f;
					}
					else if( (int)TutorialMainManager.Instance.GetState() <= (int)TutorialMainManager.eState.eReduceTime_05_GetKomeRyo )
					{
						amount = 0f;
					}
				}

				m_Gage.AdjustSize( amount );
				UpdateTimeLabel();

				// Completion restores the normal atlas and the finished texture, starts the idle
				// animation and moves to eIdle, so this branch does not run again.
				if( amount >= 1f )
				{
					// アトラスもここで戻す..
					m_Sprite.atlas = m_AtlasNormal;
					UpdateTextureName( m_BuildingTextureName );
					m_Animation.Begin();
					SetState( eState.eIdle );
					m_Gage.Hide();

					if( !m_bfriend )
					{
						UserDataManager.Instance.GetMissionManager().OnEndBuild( this );
					}
				}
				break;

			case eState.eWaitDestruct:
				// Demolition measures against the current level's m_BuildingTime. StartDestruct
				// sets the end time to now, so with a positive total the gage reaches 1 at once
				// and the building is removed on this pass.
				BuildingParam.Element elemD = BuildingParam.Get( m_Data.GetID() );
				float amountD = ( elemD.m_BuildingTime - GetLastDestructTime() ) / (float)elemD.m_BuildingTime;
				m_Gage.AdjustSize( amountD );
				UpdateTimeLabel();

				if( amountD >= 1f )
				{
					// Removal order is mission event, object-manager removal, then Delete, whose
					// OnDestroy also asks neighbours to reshape.
					UserDataManager.Instance.GetMissionManager().OnEndBuildingDestroy();
					CastleMainManager.Instance.GetObjectManager().RemoveObject( this );
					Delete();
				}
				break;

			case eState.eWaitExtention:
				// Extension progress uses the next ID's parameters (current ID + 1), and a
				// tutorial holds it at 0.
				BuildingParam.Element elem2 = BuildingParam.Get( (BuildingParam.eID)( m_Data.GetID() + 1 ) );
				float amount2 = ( CalcExtentionTime() - GetLastExtensionTime() ) / CalcExtentionTime();

				if( TutorialMainManager.Instance != null )
				{
					amount2 = 0f;
				}
				UpdateTimeLabel();
				m_Gage.AdjustSize( amount2 );

				if( amount2 >= 1f )
				{
					// LevelUp runs before the textures and production flag are read from elem2, so
					// the data and the visuals move to the next level together.
					m_Data.LevelUp();

					SetupTextureName( (int)m_Size.x, elem2 );

					m_bProduct = ( elem2.m_ProductTime > 0 );

					// アトラスもここで戻す..
					m_Sprite.atlas = m_AtlasNormal;
					UpdateTextureName( m_BuildingTextureName );
					m_Animation.Begin();
					SetState( eState.eIdle );
					m_Gage.Hide();
					// Another player's building skips mission reporting and the storehouse cap
					// refresh.
					if( !m_bfriend )
					{
						UserDataManager.Instance.GetMissionManager().OnEndBuild( this );
						CastleStorehouse.Instance.UpdateStoreMax();
					}
				}
				break;
		}
	}

	/// <summary>
	/// The gage's objects are destroyed first, then the sprite's GameObject separately, since the
	/// sprite may sit under another parent, then this object. Dictionary cleanup and the neighbour
	/// pass happen in OnDestroy.
	/// </summary>
	public void Delete()
	{
		m_Gage.DestroyAll();

		Destroy( m_Sprite.gameObject );
		Destroy( gameObject );
	}

	/// <summary>
	/// Shows the two largest units of the time left, dropping the second when it is zero: 1 day 3
	/// hours gives 1 DAY 3 HOUR, 5 minutes 0 seconds gives only 5 MIN, and under a minute only
	/// seconds are shown.
	/// </summary>
	private void UpdateTimeLabel()
	{
		TimeSpan last = m_Data.buildEndTime - LocalClock.GetNowTime();

		// Tutorial steps replace the displayed time: steps 03 to 05 read dispBuildTime as minutes,
		// the zoom step reads it as seconds, and other steps up to 05 count down to StartTime,
		// showing 0 seconds while more than five seconds remain.
		if( TutorialMainManager.Instance != null )
		{
			if( (int)TutorialMainManager.Instance.GetState() >= ( (int)TutorialMainManager.eState.eReduceTime_03_TouchRyo ) &&
				(int)TutorialMainManager.Instance.GetState() <= (int)TutorialMainManager.eState.eReduceTime_05_GetKomeRyo )
				last = TimeSpan.FromMinutes( TutorialMainManager.Instance.dispBuildTime );
			else if( TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eReduceTime_000_ZoomToFarm )
				last = TimeSpan.FromSeconds( TutorialMainManager.Instance.dispBuildTime );
			else if( (int)TutorialMainManager.Instance.GetState() <= (int)TutorialMainManager.eState.eReduceTime_05_GetKomeRyo )
			{
				last = TutorialMainManager.Instance.StartTime - DateTime.Now;	// 5秒を表示

				if( last > TimeSpan.FromSeconds( 5 ) ) last = TimeSpan.FromSeconds( 0 );
			}
		}

		System.Text.StringBuilder stb = new System.Text.StringBuilder();

		if( last.Days > 0 )
		{
			stb.Append( last.Days.ToString() );
			stb.Append( clsCommonDefine.STRING_DAY );
			if( last.Hours > 0 )
			{
				stb.Append( last.Hours.ToString() );
				stb.Append( clsCommonDefine.STRING_HOUR );
			}
		}
		else if( last.Hours > 0 )
		{
			stb.Append( last.Hours.ToString() );
			stb.Append( clsCommonDefine.STRING_HOUR );
			if( last.Minutes > 0 )
			{
				stb.Append( last.Minutes.ToString() );
				stb.Append( clsCommonDefine.STRING_MIN );
			}
		}
		else if( last.Minutes > 0 )
		{
			stb.Append( last.Minutes.ToString() );
			stb.Append( clsCommonDefine.STRING_MIN );
			if( last.Seconds > 0 )
			{
				stb.Append( last.Seconds.ToString() );
				stb.Append( clsCommonDefine.STRING_SEC );
			}
		}
		else
		{
			stb.Append( last.Seconds.ToString() );
			stb.Append( clsCommonDefine.STRING_SEC );
		}
		m_LabelLastTime.text = stb.ToString();
	}

	/// <summary>
	/// Full placement: updates the highlight colour and runs the remove-and-reinsert connection
	/// pass.
	/// </summary>
	public override void SetGridPos( Vector2 gridPos )
	{
		SetGridPos( gridPos, true, true );
	}

	/// <summary>
	/// Full placement in which reshaping does not restart the building animation.
	/// </summary>
	public void SetGridPosWithBeginAnimationOff( Vector2 gridPos )
	{
		SetGridPos( gridPos, true, true, false );
	}

	public void SetGridPos( Vector2 gridPos, bool bUpdateColor )
	{
		SetGridPos( gridPos, bUpdateColor, true );
	}

	/// <summary>
	/// Moves the building and, under automatic connection for a connecting building, reshapes
	/// around both the old and the new cell. With bDoubleUpdate false the old-cell pass is skipped,
	/// as Rotate does when the cell does not change.
	/// </summary>
	public void SetGridPos( Vector2 gridPos, bool bUpdateColor, bool bDoubleUpdate, bool bBeginAnimation = true )
	{
		// SystemDataManager.Instance.manualConnect設定時は無効..
		if( !SystemDataManager.Instance.manualConnect && m_bConnect && bDoubleUpdate == true )
		{
			// The old entry is dropped first so old neighbours recompute without this building.
			if( m_ConnectingObjectDictionary.ContainsValue( this ) == true )
			{
				m_ConnectingObjectDictionary.Remove( m_GridPos );
			}

			// ピックアップしてきた時の処理..
			if( GetState() == eState.eMove )
			{
				// A dragged building goes back to the straight line for its direction before
				// neighbours are told, so they do not match against the shape it had in place.
				SetDirection( m_Direction, bBeginAnimation );
			}

			// 自分の周りにチップの形状を更新させて隣接ビルディングに連結の調査に行ってもらう...
			UpdateSurroundChip( false, bBeginAnimation );
		}

		m_GridPos = gridPos;

		// 座標からゲーム空間の座標に変換する..
		Vector3 newPos = CastleMainManager.Instance.GetGridManager().GridPosToBGPos( gridPos );
		// z is forced to 0 here; SetupDepth then writes the z that orders drawing.
		newPos.z = 0f;
		m_BasePos = newPos;

		gameObject.transform.localPosition = newPos;
		updateSpritePos();
		if( TutorialMainManager.Instance == null )
		{
			// The arrow is skipped during tutorials, as everywhere m_Arrow is used.
			m_Arrow.SetPos( m_BasePos + m_Offset );
		}
		m_GridDisp.SetDispSize( m_GridPos, (int)GetSize().x );

		// 描画順の調整...
		SetupDepth();

		// ハイライト色を自分自身で変更する..
		if( bUpdateColor == true )
		{
			// Green only if the footprint lies inside the field, clears other objects, and either
			// clears other buildings or IsFitBuilding accepts this cell; otherwise red.
			if( CastleMainManager.Instance.GetGridManager().IsInBounds( m_GridPos, m_Size, m_Direction ) == true	// フィールド内か？
			&& CastleMainManager.Instance.GetObjectManager().IsPuttable( m_GridPos, m_Size, m_Direction ) == true	// オブジェクトの範囲内か？
			&& ( CastleMainManager.Instance.GetBuildingObjectList().IsPuttable( m_GridPos, m_Size, m_Direction ) == true
			|| CastleMainManager.Instance.GetBuildingObjectList().IsFitBuilding( m_GridPos ) == true ) )		// ビルディングの範囲内か？
			{
				m_GridDisp.SetColor( Color.green );
			}
			else
			{
				m_GridDisp.SetColor( Color.red );
			}
		}

		// データにも座標を保存
		m_Data.SetPos( gridPos );

		// SystemDataManager.Instance.manualConnect設定時は無効..
		if( !SystemDataManager.Instance.manualConnect  && m_bConnect == true )
		{
			// Registers at the new cell. If another building already holds that key the add is
			// skipped and the existing entry stays.
			if( m_ConnectingObjectDictionary.ContainsKey( m_GridPos ) == false )
			{
				m_ConnectingObjectDictionary.Add( m_GridPos, this );
			}

			// 連結状態をチップ情報に反映させる..
			m_bUpdateChip = true;
			UpdateSurroundChip( true, bBeginAnimation );
			m_bUpdateChip = false;
			UpdateConectingChip( true, bBeginAnimation );
		}
	}

	/// <summary>
	/// Rebuilds the shared dictionary from the array, keeping only connecting buildings.
	/// Dictionary.Add throws if two connecting buildings report the same cell. Under manual
	/// connection nothing changes.
	/// </summary>
	public void ResetConnectionObjectDictionary( BuildingObject[] array )
	{
		if( SystemDataManager.Instance.manualConnect )
		{
			return;
		}

		m_ConnectingObjectDictionary.Clear();
		foreach( BuildingObject BO in array )
		{
			if( BO.IsConnect() )
			{
				m_ConnectingObjectDictionary.Add( BO.GetGridPos(), BO );
			}
		}
	}

	/// <summary>
	/// Load-time placement: positions the building, stores the cell and registers it, but never
	/// recomputes shapes, because neighbours may not be loaded yet and the saved chip state is
	/// kept.
	/// </summary>
	public void SetGridPosForLoadData( Vector2 gridPos )
	{
		m_GridPos = gridPos;

		// 座標からゲーム空間の座標に変換する..
		Vector3 newPos = CastleMainManager.Instance.GetGridManager().GridPosToBGPos( gridPos );
		newPos.z = 0f;
		m_BasePos = newPos;
		gameObject.transform.localPosition = newPos;
		updateSpritePos();
		if( TutorialMainManager.Instance == null )
		{
			m_Arrow.SetPos( m_BasePos + m_Offset );
		}
		// The grid display is moved to the object's position rather than resized as in SetGridPos.
		m_GridDisp.SetPos( transform.localPosition );

		// 描画順の調整...
		SetupDepth();

		// データにも座標を保存
		m_Data.SetPos( gridPos );

		// ロード中は連結するものだけ連結情報のdictionaryに登録する..
		if( !SystemDataManager.Instance.manualConnect && m_bConnect && !m_ConnectingObjectDictionary.ContainsKey( m_GridPos ) )
		{
			m_ConnectingObjectDictionary.Add( m_GridPos, this );
		}
	}

	/// <summary>
	/// Range-selection placement: like the load path, but the shared dictionary is not touched, so
	/// callers that need connections must rebuild it, for example with
	/// ResetConnectionObjectDictionary.
	/// </summary>
	public void SetGridPosForRangeSelection( Vector2 gridPos )
	{
		m_GridPos = gridPos;

		// 座標からゲーム空間の座標に変換する..
		Vector3 newPos = CastleMainManager.Instance.GetGridManager().GridPosToBGPos( gridPos );
		newPos.z = 0f;
		m_BasePos = newPos;

		gameObject.transform.localPosition = newPos;
		updateSpritePos();
		if( TutorialMainManager.Instance == null )
		{
			m_Arrow.SetPos( m_BasePos + m_Offset );
		}
		m_GridDisp.SetPos( transform.localPosition );

		// 描画順の調整...
		SetupDepth();

		// データにも座標を保存
		m_Data.SetPos( gridPos );
	}

	/// <summary>
	/// Asks each of the four cross neighbours of the same building class to recompute its shape.
	/// Each cell is looked up in the shared dictionary first and only falls back to
	/// putErrorDictionary, which holds buildings outside it, when no same-class building was found
	/// there. Diagonal cells are not visited here.
	/// </summary>
	public void UpdateSurroundChip( bool bDontUpdate, bool bBeginAnimation = true,
		Dictionary<Vector2, BuildingObject> putErrorDictionary = null )
	{
		BuildingObject BO = null;
		BuildingParam.Element ownElem = BuildingParam.Get( GetID() );
		BuildingParam.eBuildingClass cls = ownElem.m_Class;
		Vector2 vec = m_GridPos;
		bool bFlag = false;

		// 下..
		vec.y--;
		// checkUpdateChip first clears a slant neighbour's guard so it recomputes even if it
		// already reshaped this frame.
		if( m_ConnectingObjectDictionary.TryGetValue( vec, out BO ) == true )
		{
			BuildingParam.Element elem = BuildingParam.Get( BO.GetID() );

			if( cls == elem.m_Class )
			{
				checkUpdateChip( BO, elem );
				BO.UpdateConectingChip( bDontUpdate, bBeginAnimation, putErrorDictionary );
				bFlag = true;
			}
		}

		if( bFlag == false && putErrorDictionary != null && putErrorDictionary.TryGetValue( vec, out BO ) == true )
		{
			BuildingParam.Element elem = BuildingParam.Get( BO.GetID() );

			if( cls == elem.m_Class )
			{
				checkUpdateChip( BO, elem );
				BO.UpdateConectingChip( bDontUpdate, bBeginAnimation, putErrorDictionary );
			}
		}

		// 上..
		vec = m_GridPos;
		bFlag = false;

		vec.y++;
		if( m_ConnectingObjectDictionary.TryGetValue( vec, out BO ) == true )
		{
			BuildingParam.Element elem = BuildingParam.Get( BO.GetID() );

			if( cls == elem.m_Class )
			{
				checkUpdateChip( BO, elem );
				BO.UpdateConectingChip( bDontUpdate, bBeginAnimation, putErrorDictionary );
				bFlag = true;
			}
		}

		if( bFlag == false && putErrorDictionary != null && putErrorDictionary.TryGetValue( vec, out BO ) == true )
		{
			BuildingParam.Element elem = BuildingParam.Get( BO.GetID() );

			if( cls == elem.m_Class )
			{
				checkUpdateChip( BO, elem );
				BO.UpdateConectingChip( bDontUpdate, bBeginAnimation, putErrorDictionary );
			}
		}

		// 左..
		vec = m_GridPos;
		bFlag = false;

		vec.x--;
		if( m_ConnectingObjectDictionary.TryGetValue( vec, out BO ) == true )
		{
			BuildingParam.Element elem = BuildingParam.Get( BO.GetID() );

			if( cls == elem.m_Class )
			{
				checkUpdateChip( BO, elem );
				BO.UpdateConectingChip( bDontUpdate, bBeginAnimation, putErrorDictionary );
				bFlag = true;
			}
		}

		if( bFlag == false && putErrorDictionary != null && putErrorDictionary.TryGetValue( vec, out BO ) == true )
		{
			BuildingParam.Element elem = BuildingParam.Get( BO.GetID() );

			if( cls == elem.m_Class )
			{
				checkUpdateChip( BO, elem );
				BO.UpdateConectingChip( bDontUpdate, bBeginAnimation, putErrorDictionary );
			}
		}

		// 右..
		vec = m_GridPos;
		bFlag = false;

		vec.x++;
		if( m_ConnectingObjectDictionary.TryGetValue( vec, out BO ) == true )
		{
			BuildingParam.Element elem = BuildingParam.Get( BO.GetID() );

			if( cls == elem.m_Class )
			{
				checkUpdateChip( BO, elem );
				BO.UpdateConectingChip( bDontUpdate, bBeginAnimation, putErrorDictionary );
				bFlag = true;
			}
		}

		if( bFlag == false && putErrorDictionary != null && putErrorDictionary.TryGetValue( vec, out BO ) == true )
		{
			BuildingParam.Element elem = BuildingParam.Get( BO.GetID() );

			if( cls == elem.m_Class )
			{
				checkUpdateChip( BO, elem );
				BO.UpdateConectingChip( bDontUpdate, bBeginAnimation, putErrorDictionary );
			}
		}
	}

	/// <summary>
	/// Public entry to recomputation. It is blocked before the first Update and while the guard is
	/// up; the guard is what stops two neighbours from calling each other without end.
	/// </summary>
	public void UpdateConectingChip( bool bDontUpdate, bool bBeginAnimation = true,
		Dictionary<Vector2, BuildingObject> putErrorDictionary = null )
	{
		if( m_bInitialized == false )
		{
			return;
		}

		if( m_bUpdateChip == true )
		{
			return;
		}

		connectionChip( bDontUpdate, bBeginAnimation, putErrorDictionary );
	}

	/// <summary>
	/// Builds the neighbour flag (cross bits 0 to 3, plus diagonal bits 4 to 7 for slant
	/// buildings), chooses a cross shape, lets the slant tables override it and applies the result.
	/// Only a change of shape spreads further, so the wave of updates stops where shapes settle.
	/// </summary>
	private void connectionChip( bool bDontUpdate, bool bBeginAnimation,
		Dictionary<Vector2, BuildingObject> putErrorDictionary = null )
	{
		BuildingParam.Element ownElem = BuildingParam.Get( m_Data.GetID() );
		int cross = 0;
		// cross receives which cross neighbours are bridges, in the same bit positions, so the
		// diagonal scan can skip the cells beside them.
		int flag = getConnectionFlagCross( ownElem, ref cross, putErrorDictionary );

		if( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT )
		{
			flag += getConnectionFlagSlant( ownElem, cross, putErrorDictionary );
		}

		// 自分のチップが変わったかどうか
		eConnectChipItem oldState = m_ChipState;
		eConnectChipItem newState = m_ChipState;
		// getChipStateCross is given the combined flag and masks off the diagonal bits itself.
		newState = getChipStateCross( flag, ownElem );

		if( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT )
		{
			newState = getChipStateSlant( flag, ownElem, newState );
		}
		// SetChipState can return without changing anything while a timer runs, so the comparison
		// below uses m_ChipState after the call rather than newState.
		SetChipState( newState, bDontUpdate, bBeginAnimation );

		if( oldState != m_ChipState )
		{
			// 変わったのならまた周りを更新してもらう..
			UpdateSurroundChip( bDontUpdate, bBeginAnimation, putErrorDictionary );
		}
	}

	// 描画順の調整..
	public override void SetupDepth()
	{
		// While moving, depth is left as it is, so the dragged building keeps whatever depth it
		// was given.
		if( GetState() == eState.eMove ) // 移動中は変更しない..
		{
		}
		else if( GetState() == eState.eSelected )
		{
			// Selected buildings get 2 × gridNum + 5, which exceeds the idle formula's value
			// whenever x + y + size.y - 1 is not negative.
			m_Sprite.depth = ( m_GridNum * 2 ) + 5;
			m_bChangeDepth = true;

			var localPos = transform.localPosition;
			// z follows depth at -0.01 per unit, so depth 71 puts the object at z -0.71.
			localPos.z = ( m_Sprite.depth ) * -0.01f;
			transform.localPosition = localPos;
		}
		else
		{
			// Cells further along x + y get lower depth. With gridNum 40, cell (3,5) and size.y 2,
			// depth is 80 - (3 + 5 + 2 - 1) = 71.
			m_Sprite.depth = ( m_GridNum * 2 ) - ( (int)m_GridPos.x + (int)m_GridPos.y + (int)m_Size.y - 1 );

			var localPos = transform.localPosition;
			localPos.z = ( m_Sprite.depth ) * -0.01f;
			transform.localPosition = localPos;
			m_bChangeDepth = true;
		}
	}

	/// <summary>
	/// Same idle formula for an arbitrary cell, returned without being applied.
	/// </summary>
	public int CalcDepth( Vector2 gridPos )
	{
		return ( m_GridNum * 2 ) - ( (int)gridPos.x + (int)gridPos.y + (int)m_Size.y - 1 );
	}

	/// <summary>
	/// Finishes construction at once: idle state, finished texture, gage hidden, tap on and drag
	/// off. bResetProductTime restarts the production clock from now, and bUpdateBuildEndTime
	/// stamps the end time as now, so a later load does not push the building back into eWaitBuild.
	/// </summary>
	public void BuildImmediate( bool bRecordLog, bool bResetProductTime = true, bool bUpdateBuildEndTime = true )
	{
		SetState( eState.eIdle );
		m_Sprite.atlas = m_AtlasNormal;
		UpdateTextureName( m_BuildingTextureName );
		m_Animation.Begin();

		m_Gage.Hide();

		m_DragEventListener.enabled = false;
		m_ButtonMessage.enabled = true;

		m_DragPanelContents.enabled = true;

		m_TweenColor.enabled = false;
		m_Sprite.color = Color.white;

		SetupDepth();

		// 生産時間のセット
		if ( m_bProduct && bResetProductTime == true )
		{
			BuildingParam.Element elem = BuildingParam.Get( m_Data.GetID() );
			m_Data.NextProductTime = LocalClock.GetOffsetTime( elem.m_ProductTime );
		}

		// ログ
		if( bRecordLog == true )
		{
			UserDataManager.Instance.GetMissionManager().OnEndBuild( this );
		}

		if( bUpdateBuildEndTime == true )
		{
			m_Data.buildEndTime = LocalClock.now;
		}
	}

	/// <summary>
	/// Levels up at once. LevelUp runs before elem is read, so production and textures come from
	/// the new level; BuildImmediate then logs the build and resets production, and the store cap
	/// is refreshed last.
	/// </summary>
	public void ExtentionImmediate()
	{
		// レベルアップ..
		m_Data.LevelUp();

		BuildingParam.Element elem = BuildingParam.Get( m_Data.GetID() );
		m_bProduct = ( elem.m_ProductTime > 0 );

		SetupTextureName( (int)m_Size.x, elem );

		BuildImmediate( true );

		// 貯蔵量の最大値を更新..
		CastleStorehouse.Instance.UpdateStoreMax();
	}

	/// <summary>
	/// Skips the demolition timer and runs the same removal steps as Update's demolition branch.
	/// </summary>
	public void DestructImmediate()
	{
		UserDataManager.Instance.GetMissionManager().OnEndBuildingDestroy();
		CastleMainManager.Instance.GetObjectManager().RemoveObject( this );
		Delete();
	}

	/// <summary>
	/// Enters eWaitBuild; the state is set first so the later texture and chip calls see a timed
	/// state. The end time is now plus the skill-adjusted building time, and the first production
	/// falls m_ProductTime + m_BuildingTime seconds from now.
	/// </summary>
	public void StartBuilding( bool bResetProductTime = true )
	{
		SetState( eState.eWaitBuild );
		BuildingParam.Element elem = BuildingParam.Get( m_Data.GetID() );

		if ( bResetProductTime == true )
		{
			// The cast truncates: a building time of 480.7 becomes 480 seconds.
			m_Data.buildEndTime = LocalClock.GetOffsetTime( (int)CalcBuildingTime() );
		}
		UpdateTextureName( m_ConstructionTextureName );
		m_Animation.End();

		m_DragEventListener.enabled = false;
		m_ButtonMessage.enabled = true;

		m_DragPanelContents.enabled = true;

		m_TweenColor.enabled = false;
		m_Sprite.color = Color.white;

		m_Gage.Disp();
		m_Gage.AdjustSize( 0f );

		if( TutorialMainManager.Instance == null )
		{
			m_Arrow.Hide();
		}

		// ハイライトを削除..
		m_GridDisp.Hide();

		SetupDepth();

		// 生産時間のセット
		if ( bResetProductTime == true )
		{
			// Only buildings that yield commerce or meal get a production time.
			if ( elem.m_Commerce > 0 || elem.m_Meal > 0 )
			{
				m_Data.NextProductTime = LocalClock.GetOffsetTime( elem.m_ProductTime + elem.m_BuildingTime );
			}
		}
	}

	/// <summary>
	/// Repeats the steps of StartBuilding(bool), reading parameters for the current ID.
	/// </summary>
	public void StartBuilding( BuildingParam.Element buildParam, bool bResetProductTime = true )
	{
		SetState( eState.eWaitBuild );
		BuildingParam.Element elem = BuildingParam.Get( m_Data.GetID() );

		if ( bResetProductTime == true )
		{
			m_Data.buildEndTime = LocalClock.GetOffsetTime( (int)CalcBuildingTime() );
		}
		UpdateTextureName( m_ConstructionTextureName );
		m_Animation.End();

		m_DragEventListener.enabled = false;
		m_ButtonMessage.enabled = true;

		m_DragPanelContents.enabled = true;

		m_TweenColor.enabled = false;
		m_Sprite.color = Color.white;

		m_Gage.Disp();
		m_Gage.AdjustSize( 0f );

		if( TutorialMainManager.Instance == null )
		{
			m_Arrow.Hide();
		}

		// ハイライトを削除..
		m_GridDisp.Hide();

		SetupDepth();

		// 生産時間のセット
		if ( bResetProductTime == true )
		{
			if ( elem.m_Commerce > 0 || elem.m_Meal > 0 )
			{
				m_Data.NextProductTime = LocalClock.GetOffsetTime( elem.m_ProductTime + elem.m_BuildingTime );
			}
		}
	}

	/// <summary>
	/// First half of a two-step start: shows the construction texture, then either locks it so
	/// texture updates are ignored until StartBuildingB, or finishes at once through
	/// BuildImmediate. The texture is set before the lock so it still applies.
	/// </summary>
	public void StartBuildingA( bool bBuildRyo )
	{
		UpdateTextureName( m_ConstructionTextureName );
		if( bBuildRyo == true )
		{
			m_bLockTexture = true;
		}
		else
		{
			// 即時完了..
			BuildImmediate( true );
		}
	}

	/// <summary>
	/// Second half: unlocks textures before UpdateTextureName so the construction texture applies,
	/// then follows StartBuilding's steps with the caller's elem for the production time.
	/// </summary>
	public void StartBuildingB( BuildingParam.Element elem, bool bResetProductTime = true )
	{
		m_bLockTexture = false;
		SetState( eState.eWaitBuild );
		if ( bResetProductTime == true )
		{
			m_Data.buildEndTime = LocalClock.GetOffsetTime( (int)CalcBuildingTime() );
		}
		UpdateTextureName( m_ConstructionTextureName );
		m_Animation.End();

		m_DragEventListener.enabled = false;
		m_ButtonMessage.enabled = true;

		m_DragPanelContents.enabled = true;

		m_TweenColor.enabled = false;
		m_Sprite.color = Color.white;

		m_Gage.Disp();
		m_Gage.AdjustSize( 0f );

		if( TutorialMainManager.Instance == null )
		{
			m_Arrow.Hide();
		}

		// ハイライトを削除..
		m_GridDisp.Hide();

		SetupDepth();

		// 生産時間のセット
		if ( bResetProductTime == true )
		{
			if ( elem.m_Commerce > 0 || elem.m_Meal > 0 )
			{
				m_Data.NextProductTime = LocalClock.GetOffsetTime( elem.m_ProductTime + elem.m_BuildingTime );
			}
		}
	}

	/// <summary>
	/// Demolition timer with the end time set to now, so Update's eWaitDestruct branch completes on
	/// its next run. Press and release listeners are also turned off.
	/// </summary>
	public void StartDestruct()
	{
		SetState( eState.eWaitDestruct );
		m_Data.buildEndTime = LocalClock.GetOffsetTime( 0 );
		UpdateTextureName( m_ConstructionTextureName );
		m_Animation.End();

		m_DragEventListener.enabled = false;
		m_ButtonMessage.enabled = true;

		m_DragPanelContents.enabled = true;
		m_ButtonPressMessage.enabled = false;
		m_ButtonReleaseMessage.enabled = false;

		m_TweenColor.enabled = false;
		m_Sprite.color = Color.white;

		m_Gage.Disp();
		m_Gage.AdjustSize( 0f );

		SetupDepth();
	}

	/// <summary>
	/// Merges this building into storage: input off, removed from the object manager, group 55
	/// tween played. Nothing is deleted here; OnEndAddStoreAnim calls Delete, and Update has no
	/// branch for eWaitAddStore.
	/// </summary>
	public void StartAddStore()
	{
		SetState( eState.eWaitAddStore );
		m_Data.buildEndTime = LocalClock.GetOffsetTime( 0 );
		m_Animation.End();

		m_DragEventListener.enabled = false;
		m_ButtonMessage.enabled = false;

		m_DragPanelContents.enabled = false;

		m_TweenColor.enabled = false;
		m_Sprite.color = Color.white;

		CastleMainManager.Instance.GetObjectManager().RemoveObject( this );

		PlayAddStoreAnim();
	}

	/// <summary>
	/// Sizes the extension timer from the next level's parameters (ID + 1), matching Update's
	/// eWaitExtention branch, and reschedules production from that level's period and building time
	/// when it yields anything.
	/// </summary>
	public void StartExtension()
	{
		SetState( eState.eWaitExtention );
		BuildingParam.Element elem = BuildingParam.Get( (BuildingParam.eID)( m_Data.GetID() + 1 ) );

		m_Data.buildEndTime = LocalClock.GetOffsetTime( (int)CalcExtentionTime() );
		UpdateTextureName( m_ConstructionTextureName );
		m_Animation.End();

		m_DragEventListener.enabled = false;
		m_ButtonMessage.enabled = true;

		m_DragPanelContents.enabled = true;

		m_TweenColor.enabled = false;
		m_Sprite.color = Color.white;

		m_Gage.Disp();
		m_Gage.AdjustSize( 0f );

		SetupDepth();

		// 生産時間のセット
		if ( elem.m_Commerce > 0 || elem.m_Meal > 0 )
		{
			m_Data.NextProductTime = LocalClock.GetOffsetTime( elem.m_ProductTime + elem.m_BuildingTime );
		}
	}

	/// <summary>
	/// Begins dragging: shows arrow and footprint, colours the footprint green only if bounds,
	/// objects and buildings all allow the current cell, and swaps tap input for drag, press and
	/// release input.
	/// </summary>
	public void StartMove( bool bVisibleArrow = true )
	{
		m_Animation.End();

		if( TutorialMainManager.Instance == null && bVisibleArrow == true )
		{
			m_Arrow.Disp();
			m_Arrow.SetPos( transform.localPosition );
			m_Arrow.SetSize( (int)m_Size.x );
		}

		m_GridDisp.Disp( CastleGridDispController.Type.eNormal );
		m_GridDisp.SetPos( transform.localPosition );
		m_GridDisp.SetDispSize( GetGridPos(), (int)m_Size.x );

		if( CastleMainManager.Instance.GetGridManager().IsInBounds( m_GridPos, m_Size, m_Direction ) == true
		&& CastleMainManager.Instance.GetObjectManager().IsPuttable( m_GridPos, m_Size, m_Direction ) == true
		&& CastleMainManager.Instance.GetBuildingObjectList().IsPuttable( m_GridPos, m_Size, m_Direction ) == true )
		{
			m_GridDisp.SetColor( Color.green );
		}
		else
		{
			m_GridDisp.SetColor( Color.red );
		}

		m_DragEventListener.enabled = true;
		m_ButtonMessage.enabled = false;

		m_DragPanelContents.enabled = false;
		m_ButtonPressMessage.enabled = true;
		m_ButtonReleaseMessage.enabled = true;
	}

	/// <summary>
	/// Reverses StartMove's input and display changes; restarting the animation is optional.
	/// </summary>
	public void EndMove( bool bBeginAnimation = true )
	{
		if( TutorialMainManager.Instance == null )
		{
			m_Arrow.Hide();
		}

		m_GridDisp.Hide();
		if( bBeginAnimation == true )
		{
			m_Animation.Begin();
		}

		m_DragEventListener.enabled = false;
		m_ButtonMessage.enabled = true;

		m_DragPanelContents.enabled = true;
		m_ButtonPressMessage.enabled = false;
		m_ButtonReleaseMessage.enabled = false;
	}

	/// <summary>
	/// Shows the footprint in range-select style, always green.
	/// </summary>
	public void StartRangeSelect()
	{
		m_GridDisp.Disp( CastleGridDispController.Type.eRangeSelect );
		m_GridDisp.SetColor( Color.green );
		m_GridDisp.SetDispSize( GetGridPos(), (int)m_Size.x );
	}

	public void EndRangeSelect()
	{
		EnableCollider();
		m_Animation.Begin();
		m_GridDisp.Hide();
	}

	/// <summary>
	/// Disables the collider and every listener so the building ignores input while a group is
	/// moved.
	/// </summary>
	public void StartRangeSelectMove( bool bEnable )
	{
		m_Animation.End();
		DisableCollider();
		m_DragEventListener.enabled = false;
		m_ButtonMessage.enabled = false;
		m_DragPanelContents.enabled = false;
		m_ButtonPressMessage.enabled = false;
		m_ButtonReleaseMessage.enabled = false;
	}

	/// <summary>
	/// Restores tap and drag-panel input after a group move, leaving drag, press and release off.
	/// </summary>
	public void EndRangeSelectMove()
	{
		m_DragEventListener.enabled = false;
		m_ButtonMessage.enabled = true;

		m_DragPanelContents.enabled = true;
		m_ButtonPressMessage.enabled = false;
		m_ButtonReleaseMessage.enabled = false;
	}

	public void SetRangeSelect( Vector2 startGridPos, Vector2 endGridPos, bool[][] bFilledArray )
	{
		m_GridDisp.SetDispRange( startGridPos, endGridPos, bFilledArray );
	}

	/// <summary>
	/// The state is set before SetupDepth so the selected or idle formula applies, then the
	/// highlight follows.
	/// </summary>
	public void SetSelected( bool flg )
	{
		if( flg )
		{
			SetState( eState.eSelected );
			SetupDepth();
		}
		else
		{
			SetState( eState.eIdle );
			SetupDepth();
		}

		SetHilighted( flg );
	}

	/// <summary>
	/// Turning the tween off also resets the sprite colour to white, the colour the tween had been
	/// changing.
	/// </summary>
	public void SetHilighted( bool flg )
	{
		if( flg == true )
		{
			m_TweenColor.enabled = true;
		}
		else
		{
			m_TweenColor.enabled = false;
			m_Sprite.color = Color.white;
		}
	}

	public void StopHilichted()
	{
		m_TweenColor.Stop( SELECT_TWEEN_GROUP );
	}

	// テクスチャアニメーションの準備..
	private void SetupTextureName( int gridSize, BuildingParam.Element elem )
	{
		// Both texture names are cached so later state changes can swap textures without another
		// lookup. The animation gets frame data only when the element's m_AnimID has an entry.
		m_BuildingTextureName = elem.m_BuildingTextureID;
		m_ConstructionTextureName = elem.m_ConstructTextureID;

		BuildingAnimParam.Element animElem = BuildingAnimParam.Get( elem.m_AnimID );

		// アニメーションの作成..
		if( animElem == null)
		{
			m_Animation.Setup( this, gridSize, null, null, false );
		}
		else
		{
			m_Animation.Setup( this, gridSize, animElem.m_BuildingAnimationTextureNameArray,
				animElem.m_BuildingAnimationFrameArray, animElem.m_bRandamAnim );
		}
	}

	// テクスチャアニメーションの変更..
	public void UpdateTextureName( string name )
	{
		// While locked the whole update is skipped, including the size, offset and collider
		// changes.
		if( m_bLockTexture )
		{
			return;
		}
		m_Sprite.spriteName = name; // テクスチャ名を指定..
		UIAtlas.Sprite sprite = m_AtlasNormal.GetSprite( name );	// スプライトの情報を取得..

		// Size is the footprint scaled by the clipped geometry's z and w. Grid width 64 and size 2
		// give 128 × 128, which outer.z 0.9 and outer.w 1.1 turn into 115.2 × 140.8.
		Vector2 vec = Vector2.one * m_GridWidth * m_Size.x;
		Vector4 outer = BuildingUtil.CalcClippedGeometry( (int)m_Size.x, sprite ); // スプライトの生成された際の周りの余白を取得..
		vec.x *= outer.z;
		vec.y *= outer.w;
		SetSpriteSize( vec );		// グリッドのサイズにあわせて調整

		m_Offset = DEFAULT_OFFSET;
		// The collider takes the same size as the sprite and is raised by outer.y times the
		// footprint width.
		m_ColliderObject.transform.localScale = vec; // 当たり判定は更に全体をカバーさせるように

		Vector3 offset = Vector3.zero;
		offset.y = outer.y * m_GridWidth * m_Size.x;

		m_ColliderObject.transform.localPosition = offset;

		// A sprite parented elsewhere needs the building's base position added; a child sprite
		// only needs the offset.
		if( ( m_Sprite.cachedTransform as Transform ).parent != transform )
		{
			m_Sprite.cachedTransform.localPosition = m_BasePos + m_Offset;
		}
		else
		{
			m_Sprite.cachedTransform.localPosition = m_Offset;
		}
	}

	public void SetSelectable( bool flg )
	{
		m_bSelectable = flg;
	}

	public bool IsSelectable()
	{
		return m_bSelectable;
	}

	public BuildingParam.eID GetID()
	{
		return m_Data.GetID();
	}

	/// <summary>
	/// For a new building: reads the production and connect flags from the parameters and resets
	/// direction and chip state, in both fields and data, to eLB and eLBLine.
	/// </summary>
	public void SetEmptyBuildingData( BuildingData data )
	{
		m_Data = data;
		BuildingParam.Element elem = BuildingParam.Get( m_Data.GetID() );
		m_bProduct = ( elem.m_ProductTime > 0 );
		m_bConnect = elem.m_bConnect;

		m_Direction = eDirection.eLB;
		m_Data.direction = (int)m_Direction;

		m_ChipState = eConnectChipItem.eLBLine;
		m_Data.chipState = (int)m_ChipState;
	}

	/// <summary>
	/// Restores a saved building without recomputing any shapes; friend buildings never produce.
	/// </summary>
	public void SetBuildingDataFromLocalSave( BuildingData data, bool bFriend = false )
	{
		m_Data = data;
		BuildingParam.Element elem = BuildingParam.Get( m_Data.GetID() );

		m_bfriend = bFriend;

		if( bFriend )
		{
			m_bProduct = false;
		}
		else
		{
			m_bProduct = ( elem.m_ProductTime > 0 );
		}

		m_bConnect = elem.m_bConnect;

		m_Direction = (eDirection)data.direction;

		m_ChipState = (eConnectChipItem)data.chipState;
		m_bUpdateChip = true;	// ロード中は周りをみてアップデートしない（左下しか形状が参照できない）（ここに来る時点で必ずセットされている状態のはず..）

		SetGridPosForLoadData( data.GetPos() );

		if ( m_Data.buildEndTime > LocalClock.now
		&& GetState() != eState.eWaitBuild && GetState() != eState.eWaitExtention && GetState() != eState.eWaitDestruct )
		{
			// 終了時刻が未来なのに待ち状態でなければ建設待ちに戻す..
			m_Data.state = (int)eState.eWaitBuild;
		}

		// eMove and eSelected are not kept across a load and become eIdle. eWaitAddStore falls to
		// default and leaves the sprite as it was.
		switch( GetState() )
		{
			case eState.eWaitBuild:
			case eState.eWaitDestruct:
			case eState.eWaitExtention:
				UpdateTextureName( m_ConstructionTextureName );
				m_Animation.End();
				m_TweenColor.enabled = false;
				m_Gage.Disp();
				break;
			case eState.eMove:
			case eState.eIdle:
			case eState.eSelected:
				SetState( eState.eIdle );
				m_Sprite.atlas = m_AtlasNormal;
				UpdateTextureName( m_BuildingTextureName );
				m_TweenColor.enabled = false;
				m_Gage.Hide();
				m_Animation.Begin();
				break;
			default:
				break;
		}

		m_DragEventListener.enabled = false;
		m_Sprite.color = Color.white;
		SetupDepth();
	}

	public BuildingData GetBuildingData()
	{
		return m_Data;
	}

	private void SetState( eState state )
	{
		m_Data.state = (int)state;
	}

	public eState GetState()
	{
		return (eState)m_Data.state;
	}

	public float CalcBuildingTime()
	{
		BuildingParam.Element elem = BuildingParam.Get( m_Data.GetID() );
		return CalcBuildingTime( elem );
	}

	/// <summary>
	/// Applies the skill reduction as 2 minus the coefficient: a coefficient of 1.2 gives 0.8, so
	/// m_BuildingTime 600 becomes 480. Up to the tutorial's explanation step the base is 5 instead,
	/// and that result is also stored in dispBuildTime for the time label.
	/// </summary>
	public float CalcBuildingTime( BuildingParam.Element elem )
	{
		bool bField = false;
		if( TutorialMainManager.Instance != null && (int)TutorialMainManager.Instance.GetState() <= (int)TutorialMainManager.eState.eReduceTime_00_Explanation )
		{
			bField = true;
		}

		var skillCoefficient = CitySkillParam.CalcReduceTimeCoefficient( m_Data );

		skillCoefficient = 2f - skillCoefficient;

		if( !bField )
		{
			return elem.m_BuildingTime * skillCoefficient;
		}
		else
		{
			TutorialMainManager.Instance.dispBuildTime = 5 * skillCoefficient;

			return 5 * skillCoefficient;
		}
	}

	/// <summary>
	/// Uses the next ID's parameters, so an extension takes the next level's building time.
	/// </summary>
	public float CalcExtentionTime()
	{
		BuildingParam.Element elem = BuildingParam.Get( (BuildingParam.eID)( m_Data.GetID() + 1 ) );
		return CalcBuildingTime( elem );
	}

	/// <summary>
	/// Returns -1 outside the matching state. The three getters share CalcLastBuildTime and differ
	/// only in the state they accept.
	/// </summary>
	public float GetLastBuildingTime()
	{
		if( GetState() != eState.eWaitBuild )
		{
			return -1f;
		}

		return CalcLastBuildTime();
	}

	public float GetLastDestructTime()
	{
		if( GetState() != eState.eWaitDestruct )
		{
			return -1f;
		}

		return CalcLastBuildTime();
	}

	public float GetLastExtensionTime()
	{
		if( GetState() != eState.eWaitExtention )
		{
			return -1f;
		}

		return CalcLastBuildTime();
	}

	/// <summary>
	/// Seconds from LocalClock.CalcTimeDiff against the stored end time; the Update branches treat
	/// it as time remaining.
	/// </summary>
	public float CalcLastBuildTime()
	{
		return (float)LocalClock.CalcTimeDiff( m_Data.buildEndTime ).TotalSeconds;
	}

	/// <summary>
	/// Sets the direction and resets to its straight line with dontUpdate false, so neighbours may
	/// still reshape this building within the frame. Directions other than eLB and eRB leave the
	/// chip state unchanged.
	/// </summary>
	public override void SetDirection( eDirection direction )
	{
		m_Direction = direction;

		m_Data.direction = (int)m_Direction;
		
		if( m_Direction == eDirection.eLB )
		{
			SetChipState( eConnectChipItem.eLBLine, false, true );
		}
		else if( m_Direction == eDirection.eRB )
		{
			SetChipState( eConnectChipItem.eRBLine, false, true );
		}
	}

	/// <summary>
	/// Same as the override, with control over restarting the animation.
	/// </summary>
	public void SetDirection( eDirection direction, bool bBeginAnimation = true )
	{
		m_Direction = direction;

		m_Data.direction = (int)m_Direction;
		
		if( m_Direction == eDirection.eLB )
		{
			SetChipState( eConnectChipItem.eLBLine, false, bBeginAnimation );
		}
		else if( m_Direction == eDirection.eRB )
		{
			SetChipState( eConnectChipItem.eRBLine, false, bBeginAnimation );
		}
	}

	/// <summary>
	/// Steps to the next enum value and wraps at m_RotateDirection: with 4 it cycles eLBLine,
	/// eRBLine, eRCorner, eLCorner and back. The new shape is applied with dontUpdate true and then
	/// pushed to neighbours.
	/// </summary>
	public void NextChipState()
	{
		eConnectChipItem nextState = m_ChipState;
		nextState = (eConnectChipItem)( (int)nextState + 1 );
		BuildingParam.Element elem = BuildingParam.Get( GetID() );
		if( (int)nextState >= elem.m_RotateDirection )
		{
			nextState = eConnectChipItem.eLBLine;
		}
		SetChipState( nextState );

		// 周りにも状態を更新させる..
		UpdateSurroundChip( true, true );
	}

	/// <summary>
	/// Applies a given shape instead of the next one, then updates neighbours.
	/// </summary>
	public void NextChipState( eConnectChipItem eNextChipState )
	{
		eConnectChipItem nextState = eNextChipState;
		SetChipState( nextState );

		// 周りにも状態を更新させる..
		UpdateSurroundChip( true, true );
	}

	/// <summary>
	/// Restores every registered building to the shape saved by AllBufChipState; buildings outside
	/// the shared dictionary are not touched.
	/// </summary>
	public static void AllRevertChipState()
	{
		foreach( KeyValuePair<Vector2, BuildingObject> pair in m_ConnectingObjectDictionary )
		{
			pair.Value.RevertChipState();
		}
	}

	/// <summary>
	/// dontUpdate true keeps this building from being recomputed again in the same frame.
	/// </summary>
	public void RevertChipState()
	{
		SetChipState( m_InitialChipState, true, true );
	}

	/// <summary>
	/// Snapshots the current shape of every registered building for a later AllRevertChipState.
	/// </summary>
	public static void AllBufChipState()
	{
		foreach( KeyValuePair<Vector2, BuildingObject> pair in m_ConnectingObjectDictionary )
		{
			pair.Value.BufChipState();
		}
	}

	public void BufChipState()
	{
		m_InitialChipState = m_ChipState;
	}

	public void SetChipState( eConnectChipItem chipState )
	{
		SetChipState( chipState, true, true );
	}

	public void SetChipStateWithBeginAnimationOff( eConnectChipItem chipState )
	{
		SetChipState( chipState, true, false );
	}

	/// <summary>
	/// Applies a shape by switching the building ID to the variant listed for it while keeping the
	/// current ID's last digit, then refreshing textures and direction. It returns without changes
	/// during timers or when the family has no direction parameters.
	/// </summary>
	public void SetChipState( eConnectChipItem chipState, bool dontUpdate, bool bBeginAnimation = true )
	{
		if( GetState() == eState.eWaitBuild || GetState() == eState.eWaitDestruct || GetState() == eState.eWaitExtention )
		{
			return;
		}

		// 形状のリストをとってくる.....
		int nowID = (int)m_Data.buildingID;
		// Direction parameters are keyed by the family's ID ending in 1: 1234 becomes 1231.
		int startID = nowID / 10 * 10 + 1;
		BuildingDirectionParam.Element elem = BuildingDirectionParam.GetByBuildingID( (BuildingParam.eID)startID );
		if( elem == null )
		{
			return;
		}

		// 形状の変更と再設定
		m_ChipState = chipState;
		startID = (int)elem.m_BuildingIDDictionary[chipState];	// 形状に対応した建物IDを取得
		// If the table gives 1251 for the shape and the current ID is 1234, the result is 1250 + 4
		// = 1254.
		startID = startID / 10 * 10 + nowID % 10;	// 今の建物IDの一の位を足す
		m_Data.buildingID = (BuildingParam.eID)startID;

		// 建物パラメータからIDに対応したパラメータをとってくる..
		BuildingParam.Element elem2 = BuildingParam.Get( m_Data.buildingID );

		// If that variant has no parameters, the shape falls back to eLBLine and its ID is used
		// instead.
		if( elem2 == null )
		{
			m_ChipState = eConnectChipItem.eLBLine;
			startID = (int)elem.m_BuildingIDDictionary[m_ChipState];
			startID = startID / 10 * 10 + nowID % 10;
			m_Data.buildingID = (BuildingParam.eID)startID;
			elem2 = BuildingParam.Get( m_Data.buildingID );
		}

		// テクスチャ名のセット..
		SetupTextureName( (int)m_Size.x, elem2 );
		UpdateTextureName( m_BuildingTextureName );

		if( bBeginAnimation == true )
		{
			m_Animation.Begin();
		}

		m_Data.chipState = (int)m_ChipState;

		// Records whether this building may be recomputed again before the next Update.
		m_bUpdateChip = dontUpdate;

		// Only these six shapes fix a direction; every other shape keeps the previous one.
		if( chipState == eConnectChipItem.eLBLine || chipState == eConnectChipItem.eLTThree || chipState == eConnectChipItem.eRBThree )
		{
			m_Direction = eDirection.eLB;
			m_Data.direction = (int)m_Direction;
		}
		else if( chipState == eConnectChipItem.eRBLine || chipState == eConnectChipItem.eLBThree || chipState == eConnectChipItem.eRTThree )
		{
			m_Direction = eDirection.eRB;
			m_Data.direction = (int)m_Direction;
		}
	}

	// スプライトのサイズ指定..
	public override void SetSpriteSize( Vector2 size )
	{
		// Tween end points follow the new size, so the pop grows to 1.2 times and the merge to 1.5
		// times the current size: a 100 × 100 sprite pops to 120 × 120.
		base.SetSpriteSize( size );
		m_TweenScale.from = size;
		m_TweenScale.to = size * 1.2f;

		m_TweenScaleAddStore.from = size;
		m_TweenScaleAddStore.to = size * 1.5f;
	}

	/// <summary>
	/// Resets before playing so a repeated pop restarts from its beginning.
	/// </summary>
	public void PlayPopAnim()
	{
		CastleMainManager.ResetTween( m_Sprite.gameObject, true, 50 );
		CastleMainManager.PlayTween( m_Sprite.gameObject, true, 50 );
	}

	public void PlayAddStoreAnim()
	{
		CastleMainManager.ResetTween( m_Sprite.gameObject, true, 55 );
		CastleMainManager.PlayTween( m_Sprite.gameObject, true, 55 );
	}

	/// <summary>
	/// Saves the current cell for RevertGridPos.
	/// </summary>
	public void BufGridPos()
	{
		m_InitialGridPos = m_GridPos;
	}

	/// <summary>
	/// Goes through the full SetGridPos, so connections are recomputed around both cells.
	/// </summary>
	public void RevertGridPos()
	{
		SetGridPos( m_InitialGridPos );
	}

	/// <summary>
	/// Does nothing for buildings that cannot rotate. Buildings with four shapes step to the next
	/// shape; others toggle between eLB and eRB. SetGridPos then reruns at the same cell with
	/// bDoubleUpdate false, skipping the removal pass but recomputing this building and its
	/// neighbours.
	/// </summary>
	public void Rotate()
	{
		BuildingParam.Element elem = BuildingParam.Get( GetID() );

		if( !elem.m_bRotate )
		{
			return;
		}

		if( elem.m_RotateDirection == 4 )
		{
			NextChipState( );			// チップの形のステートを進める..
		}
		else
		{
			if( m_Direction == eDirection.eLB )
			{
				SetDirection( eDirection.eRB, true ); // 向きだけかえる..
			}
			else if( m_Direction == eDirection.eRB )
			{
				SetDirection( eDirection.eLB, true ); // 向きだけかえる..
			}
		}

		SetGridPos( m_GridPos, false, false, true ); // 見た目をかえるために SetGridPosをコールしなおす..
		// A further neighbour pass with dontUpdate true finishes the spread under automatic
		// connection.
		if( !SystemDataManager.Instance.manualConnect )
		{
			UpdateSurroundChip( true, true );
		}
	}

	public void SetArrow( CastleBuildingArrowController arrow )
	{
		m_Arrow = arrow;
	}

	public void SetGridDisp( CastleGridDispController gridDisp )
	{
		m_GridDisp = gridDisp;
	}

	public void BeginAnimation()
	{
		m_Animation.Begin();
	}

	public void CorrectAnimationFrame()
	{
		// ビルド中のみ補正しない
		if( GetState() != eState.eWaitBuild && GetState() != eState.eWaitDestruct && GetState() != eState.eWaitExtention )
		{
			m_Animation.CorrectFrame();
		}
	}

	public void EndAnimation()
	{
		m_Animation.End();
	}

	/// <summary>
	/// Ends the merge by deleting the building; StartAddStore has already removed it from the
	/// object manager.
	/// </summary>
	private void OnEndAddStoreAnim()
	{
		Delete();
	}

	// 終了時..
	public void OnDestroy()
	{
		// もし連結データにあれば削除..
		if( m_ConnectingObjectDictionary.ContainsValue( this )== true && m_bRemoveConnectDictionary == true )
		{
			// The entry is removed before the neighbour pass below, so neighbours recompute
			// without this building.
			m_ConnectingObjectDictionary.Remove( m_GridPos );
		}

		// 移動中なら後始末もしておく..
		if( GetState() == eState.eMove )
		{
			if( TutorialMainManager.Instance == null )
			{
				m_Arrow.Hide();
			}

			m_GridDisp.Hide();
		}

		// マネージャーからの削除..
		if( m_bDestroyByManager == true )
		{
			// Destruction by the manager stops here and leaves neighbour shapes as they are.
			return;
		}

		// 周りにも状態を更新させる..
		UpdateSurroundChip( true, true );
	}

	/// <summary>
	/// Starts production one period from now, but only when the building's output matches the store
	/// bought: commerce for money stores, meal for rice stores.
	/// </summary>
	public void SetupProductTimeForPayStore( BuildingParam.eBuildingClass cls )
	{
		// 購入するとき、生産を開始するのか考える
		BuildingParam.Element elem = BuildingParam.Get( m_Data.GetID() );

		// 生産してて、同じ資源製造のやつは開始....
		if ( ( cls == BuildingParam.eBuildingClass.eMoneyStore && elem.m_Commerce > 0 ) ||
			 ( cls == BuildingParam.eBuildingClass.eRiceStore && elem.m_Meal > 0 ) )
		{
			m_Data.NextProductTime = LocalClock.GetNowTime().AddSeconds( elem.m_ProductTime );
		}
	}

	/// <summary>
	/// Advances from the previous scheduled time rather than from now, which is what lets Update's
	/// loop catch up on missed periods.
	/// </summary>
	public void CalcNextProductTime()
	{
		BuildingParam.Element elem = BuildingParam.Get( m_Data.GetID() );
		m_Data.NextProductTime = m_Data.NextProductTime.AddSeconds( elem.m_ProductTime );
	}

	/// <summary>
	/// Sprite and building are separate objects, so both are deactivated.
	/// </summary>
	public void Hide()
	{
		m_Sprite.gameObject.SetActive( false );
		gameObject.SetActive( false );
	}

	public void Disp()
	{
		m_Sprite.gameObject.SetActive( true );
		gameObject.SetActive( true );
	}

	/// <summary>
	/// Applies the atlas and, once data exists, re-resolves the texture for the current state,
	/// since sprite sizes are read from this atlas.
	/// </summary>
	public void SetAtlasNormal( UIAtlas atras )
	{
		m_AtlasNormal = atras;

		if( m_Sprite != null )
		{
			m_Sprite.atlas = atras;
		}

		if( m_Data != null )
		{
			if( GetState() == eState.eWaitBuild ||
				GetState() == eState.eWaitDestruct ||
				GetState() == eState.eWaitExtention )
			{
				UpdateTextureName( m_ConstructionTextureName );
			}
			else
			{
				UpdateTextureName( m_BuildingTextureName );
			}
		}
	}

	/// <summary>
	/// Resets then plays the selection colour tween so it starts from its beginning.
	/// </summary>
	public void ResetSelectTween()
	{
		CastleMainManager.ResetTween( m_Sprite.gameObject, true, SELECT_TWEEN_GROUP );
		CastleMainManager.PlayTween( m_Sprite.gameObject, true, SELECT_TWEEN_GROUP );
	}

	/// <summary>
	/// Applies a chosen shape while dragging, blocking recomputation for this frame and without
	/// restarting the animation.
	/// </summary>
	public void DragConnect( eConnectChipItem nextDirection )
	{
		SetChipStateWithBeginAnimationOff( nextDirection );
	}

	/// <summary>
	/// Bypasses both the initialized check and the guard, recomputing this building's shape
	/// directly.
	/// </summary>
	public void ForceConnectionChip()
	{
		connectionChip( true, false );
	}

	public void EnableCollider()
	{
		m_ColliderObject.SetActive( true );
	}

	public void SetEnableGridColor()
	{
		m_GridDisp.SetColor( Color.green );
	}

	public void SetDisableGridColor()
	{
		m_GridDisp.SetColor( Color.red );
	}

	public void DisableCollider()
	{
		m_ColliderObject.SetActive( false );
	}

	/// <summary>
	/// Same parent rule as the end of UpdateTextureName.
	/// </summary>
	private void updateSpritePos()
	{
		if( ( m_Sprite.transform.parent as Transform ) != transform )
		{
			m_Sprite.transform.localPosition = m_BasePos + m_Offset;
		}
		else
		{
			m_Sprite.transform.localPosition = m_Offset;
		}
	}

	/// <summary>
	/// bSprite true moves only the sprite, adding m_Offset; false moves the building object itself.
	/// </summary>
	public void SetSpritePos( Vector3 vSpritePos, bool bSprite )
	{
		if( bSprite )
		{
			m_Sprite.transform.localPosition = vSpritePos + m_Offset;
		}
		else
		{
			gameObject.transform.localPosition = vSpritePos;
		}
	}

	public Vector3 GetSpritePos()
	{
		return m_Sprite.transform.localPosition;
	}

	public bool IsConnect()
	{
		return m_bConnect;
	}

	public bool IsEnableRangeSelectMove()
	{
		return GetState() == eState.eIdle || GetState() == eState.eSelected;
	}

	public void EnablePinch()
	{
		m_PinchMessage.enabled = true;
	}

	public void DisablePinch()
	{
		m_PinchMessage.enabled = false;
	}

	// bridge用の四方更新ので、自分の方向だけ未更新で終わるのを防ぐ
	private void checkUpdateChip( BuildingObject bo, BuildingParam.Element elem )
	{
		// Only slant-pattern neighbours get their guard cleared; others keep it so the four-way
		// pass cannot loop back through them.
		if( elem.m_RotateDirection == CONNECT_PATTERN_SLANT )
		{
			bo.m_bUpdateChip = false;
		}
	}

	// 上下左右の連結フラグを取得..
	private int getConnectionFlagCross( BuildingParam.Element ownElem, ref int bridgeConnect, Dictionary<Vector2, BuildingObject> putErrorDictionary = null )
	{
		// Each side adds 1 and the flag is shifted left after left, right and bottom, so left ends
		// in bit 3, right in bit 2, bottom in bit 1 and top in bit 0; left and top alone give 9. A
		// side counts when the neighbour's shape passes the predicate, or always for a slant
		// building whose neighbour is not a bridge.
		int flag = 0;
		BuildingObject BO = null;
		BuildingParam.Element elem = null;
		Vector2 vec = m_GridPos;
		bool bFindFlag = false;

		// 左..
		vec.x--;
		if( m_ConnectingObjectDictionary.TryGetValue( vec, out BO ) == true )
		{
			elem = BuildingParam.Get( BO.GetBuildingData().GetID() );
			if( ownElem.m_Class == elem.m_Class )
			{
				// The left neighbour is tested with isConnectRight, the side of it that faces this
				// cell.
				if( ( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT && elem.m_RotateDirection != CONNECT_PATTURN_BRIDGE ) || isConnectRight( BO ) )
				{
					flag++;
					bFindFlag = true;
				}
				// Bridge neighbours are recorded in bridgeConnect at the same bit positions as the
				// flag, whether or not they count as connected.
				if( elem.m_RotateDirection == CONNECT_PATTURN_BRIDGE )
				{
					bridgeConnect = bridgeConnect | ( 1 << 3 );
				}
			}
		}

		// The fallback to putErrorDictionary runs only when no connection was counted from the
		// shared dictionary.
		if( bFindFlag == false && putErrorDictionary != null && putErrorDictionary.TryGetValue( vec, out BO ) == true )
		{
			elem = BuildingParam.Get( BO.GetBuildingData().GetID() );
			if( ownElem.m_Class == elem.m_Class )
			{
				if( ( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT && elem.m_RotateDirection != CONNECT_PATTURN_BRIDGE ) || isConnectRight( BO ) )
				{
					flag++;
				}
			}
			if( elem.m_RotateDirection == CONNECT_PATTURN_BRIDGE )
			{
				bridgeConnect = bridgeConnect | ( 1 << 3 );
			}
		}
		flag <<= 1;

		// 右..
		vec = m_GridPos;
		bFindFlag = false;
		vec.x++;
		if( m_ConnectingObjectDictionary.TryGetValue( vec, out BO ) == true )
		{
			elem = BuildingParam.Get( BO.GetBuildingData().GetID() );
			if( ownElem.m_Class == elem.m_Class )
			{
				if( ( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT && elem.m_RotateDirection != CONNECT_PATTURN_BRIDGE ) || isConnectLeft( BO ) )
				{
					flag++;
					bFindFlag = true;
				}
				if( elem.m_RotateDirection == CONNECT_PATTURN_BRIDGE )
				{
					bridgeConnect = bridgeConnect | ( 1 << 2 );
				}
			}
		}

		if( bFindFlag == false && putErrorDictionary != null && putErrorDictionary.TryGetValue( vec, out BO ) == true )
		{
			elem = BuildingParam.Get( BO.GetBuildingData().GetID() );
			if( ownElem.m_Class == elem.m_Class )
			{
				if( ( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT && elem.m_RotateDirection != CONNECT_PATTURN_BRIDGE ) || isConnectLeft( BO ) )
				{
					flag++;
				}
			}
			if( elem.m_RotateDirection == CONNECT_PATTURN_BRIDGE )
			{
				bridgeConnect = bridgeConnect | ( 1 << 2 );
			}
		}
		flag <<= 1;

		// 下..
		vec = m_GridPos;
		bFindFlag = false;
		vec.y--;
		if( m_ConnectingObjectDictionary.TryGetValue( vec, out BO ) == true )
		{
			elem = BuildingParam.Get( BO.GetBuildingData().GetID() );
			if( ownElem.m_Class == elem.m_Class )
			{
				if( ( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT && elem.m_RotateDirection != CONNECT_PATTURN_BRIDGE ) || isConnectBottom( BO ) )
				{
					flag++;
					bFindFlag = true;
				}
				if( elem.m_RotateDirection == CONNECT_PATTURN_BRIDGE )
				{
					bridgeConnect = bridgeConnect | ( 1 << 1 );
				}
			}
		}

		if( bFindFlag == false && putErrorDictionary != null && putErrorDictionary.TryGetValue( vec, out BO ) == true )
		{
			elem = BuildingParam.Get( BO.GetBuildingData().GetID() );
			if( ownElem.m_Class == elem.m_Class )
			{
				if( ( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT && elem.m_RotateDirection != CONNECT_PATTURN_BRIDGE ) || isConnectBottom( BO ) )
				{
					flag++;
				}
			}
			if( elem.m_RotateDirection == CONNECT_PATTURN_BRIDGE )
			{
				bridgeConnect = bridgeConnect | ( 1 << 1 );
			}
		}
		flag <<= 1;

		// 上..
		vec = m_GridPos;
		bFindFlag = false;
		vec.y++;
		if( m_ConnectingObjectDictionary.TryGetValue( vec, out BO ) == true )
		{
			elem = BuildingParam.Get( BO.GetBuildingData().GetID() );
			if( ownElem.m_Class == elem.m_Class )
			{
				if( ( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT && elem.m_RotateDirection != CONNECT_PATTURN_BRIDGE ) || isConnectTop( BO ) )
				{
					flag++;
					bFindFlag = true;
				}
				if( elem.m_RotateDirection == CONNECT_PATTURN_BRIDGE )
				{
					bridgeConnect = bridgeConnect | 1;
				}
			}
		}

		if( bFindFlag == false && putErrorDictionary != null && putErrorDictionary.TryGetValue( vec, out BO ) == true )
		{
			elem = BuildingParam.Get( BO.GetBuildingData().GetID() );
			if( ownElem.m_Class == elem.m_Class )
			{
				if( ( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT && elem.m_RotateDirection != CONNECT_PATTURN_BRIDGE ) || isConnectTop( BO ) )
				{
					flag++;
				}
			}
			if( elem.m_RotateDirection == CONNECT_PATTURN_BRIDGE )
			{
				bridgeConnect = bridgeConnect | 1;
			}
		}

		return flag;
	}

	// 斜め方向の連結フラグを取得（ブリッジと連結している方向は見ない）..
	private int getConnectionFlagSlant( BuildingParam.Element ownElem, int bridgeConnect, Dictionary<Vector2, BuildingObject> putErrorDictionary = null )
	{
		// Diagonals set bits 4 to 7: x+1,y+1 is bit 4, x-1,y+1 bit 5, x+1,y-1 bit 6 and x-1,y-1
		// bit 7. A diagonal is skipped when either cross cell beside it holds a bridge, so a
		// bridge on top (bridge bit 0) blocks bits 4 and 5.
		int flag = 0;
		BuildingObject BO = null;
		BuildingParam.Element elem = null;
		Vector2 vec = m_GridPos;
		bool bFindFlag = false;

		// 右上..
		vec.x--;
		vec.y++;
		// Checks the top and left bridge bits, the two cross cells next to x-1,y+1.
		if( ( ( bridgeConnect & 1 ) == 0 ) && ( ( bridgeConnect & ( 1 << 3 ) ) == 0 ) )
		{
			if( m_ConnectingObjectDictionary.TryGetValue( vec, out BO ) == true )
			{
				elem = BuildingParam.Get( BO.GetBuildingData().GetID() );
				if( ownElem.m_Class == elem.m_Class )
				{
					// The own-element test always holds here because connectionChip only calls
					// this for slant buildings; the neighbour's bridge status is what decides.
					if( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT && elem.m_RotateDirection != CONNECT_PATTURN_BRIDGE )
					{
						flag |= ( 1 << 5 );
						bFindFlag = true;
					}
				}
			}

			if( bFindFlag == false && putErrorDictionary != null && putErrorDictionary.TryGetValue( vec, out BO ) == true )
			{
				elem = BuildingParam.Get( BO.GetBuildingData().GetID() );
				if( ownElem.m_Class == elem.m_Class )
				{
					if( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT && elem.m_RotateDirection != CONNECT_PATTURN_BRIDGE )
					{
						flag |= ( 1 << 5 );
					}
				}
			}
		}

		// 左上...
		vec = m_GridPos;
		bFindFlag = false;
		vec.x++;
		vec.y++;
		if( ( ( bridgeConnect & 1 ) == 0 ) && ( ( bridgeConnect & ( 1 << 2 ) ) == 0 ) )
		{
			if( m_ConnectingObjectDictionary.TryGetValue( vec, out BO ) == true )
			{
				elem = BuildingParam.Get( BO.GetBuildingData().GetID() );
				if( ownElem.m_Class == elem.m_Class )
				{
					if( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT && elem.m_RotateDirection != CONNECT_PATTURN_BRIDGE )
					{
						flag |= ( 1 << 4 );
						bFindFlag = true;
					}
				}
			}

			if( bFindFlag == false && putErrorDictionary != null && putErrorDictionary.TryGetValue( vec, out BO ) == true )
			{
				elem = BuildingParam.Get( BO.GetBuildingData().GetID() );
				if( ownElem.m_Class == elem.m_Class )
				{
					if( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT && elem.m_RotateDirection != CONNECT_PATTURN_BRIDGE )
					{
						flag |= ( 1 << 4 );
					}
				}
			}
		}

		// 右下..
		vec = m_GridPos;
		bFindFlag = false;
		vec.x--;
		vec.y--;
		if( ( ( bridgeConnect & ( 1 << 1 ) ) == 0 ) && ( ( bridgeConnect & ( 1 << 3 ) ) == 0 ) )
		{
			if( m_ConnectingObjectDictionary.TryGetValue( vec, out BO ) == true )
			{
				elem = BuildingParam.Get( BO.GetBuildingData().GetID() );
				if( ownElem.m_Class == elem.m_Class )
				{
					if( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT && elem.m_RotateDirection != CONNECT_PATTURN_BRIDGE )
					{
						flag |= ( 1 << 7 );
						bFindFlag = true;
					}
				}
			}

			if( bFindFlag == false && putErrorDictionary != null && putErrorDictionary.TryGetValue( vec, out BO ) == true )
			{
				elem = BuildingParam.Get( BO.GetBuildingData().GetID() );
				if( ownElem.m_Class == elem.m_Class )
				{
					if( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT && elem.m_RotateDirection != CONNECT_PATTURN_BRIDGE )
					{
						flag |= ( 1 << 7 );
					}
				}
			}
		}

		// 左下...
		vec = m_GridPos;
		bFindFlag = false;
		vec.x++;
		vec.y--;
		if( ( ( bridgeConnect & ( 1 << 1 ) ) == 0 ) && ( ( bridgeConnect & ( 1 << 2 ) ) == 0 ) )
		{
			if( m_ConnectingObjectDictionary.TryGetValue( vec, out BO ) == true )
			{
				elem = BuildingParam.Get( BO.GetBuildingData().GetID() );
				if( ownElem.m_Class == elem.m_Class )
				{
					if( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT && elem.m_RotateDirection != CONNECT_PATTURN_BRIDGE )
					{
						flag |= ( 1 << 6 );
						bFindFlag = true;
					}
				}
			}

			if( bFindFlag == false && putErrorDictionary != null && putErrorDictionary.TryGetValue( vec, out BO ) == true )
			{
				elem = BuildingParam.Get( BO.GetBuildingData().GetID() );
				if( ownElem.m_Class == elem.m_Class )
				{
					if( ownElem.m_RotateDirection == CONNECT_PATTERN_SLANT && elem.m_RotateDirection != CONNECT_PATTURN_BRIDGE )
					{
						flag |= ( 1 << 6 );
					}
				}
			}
		}

		return flag;
	}

	private eConnectChipItem getChipStateCross( int flag, BuildingParam.Element ownElem, Dictionary<Vector2, BuildingObject> putErrorDictionary = null )
	{
		// Starts from the current shape, so a flag with no case, or a one-side case whose
		// direction is neither eLB nor eRB, leaves it unchanged.
		eConnectChipItem nextState = m_ChipState;

		// After masking only top (1), bottom (2), right (4) and left (8) remain, giving values 0
		// to 15.
		flag = getCrossFlag( flag );
		switch ( flag )
		{
			case (1 << 0):
				// A single connection gives a straight line or three-way piece by direction while
				// moving or for buildings with fewer than 17 shapes; placed buildings with the
				// full set get an end piece.
				if( GetState() == eState.eMove || ownElem.m_RotateDirection < CONNECT_PATTERN_CROSS )
				{
					if( m_Direction == eDirection.eLB )
					{
						nextState = eConnectChipItem.eLBLine;
					}
					else if( m_Direction == eDirection.eRB )
					{
						nextState = eConnectChipItem.eRTThree;
					}
				}
				else
				{
					nextState = eConnectChipItem.eRTEnd;
				}
				break;
			case (1 << 1):
				if( GetState() == eState.eMove || ownElem.m_RotateDirection < CONNECT_PATTERN_CROSS )
				{
					if( m_Direction == eDirection.eLB )
					{
						nextState = eConnectChipItem.eLBLine;
					}
					else if( m_Direction == eDirection.eRB )
					{
						nextState = eConnectChipItem.eLBThree;
					}
				}
				else
				{
					nextState = eConnectChipItem.eLBEnd;
				}
				break;
			// Top plus bottom: an existing eRBLine becomes eCross, anything else the eLBLine
			// straight.
			case (1 << 0) | (1 << 1):
				if ( nextState == eConnectChipItem.eRBLine )
				{
					nextState = eConnectChipItem.eCross;
				}
				else
				{
					nextState = eConnectChipItem.eLBLine;
				}
				break;
			case (1 << 2):
				if( GetState() == eState.eMove || ownElem.m_RotateDirection < CONNECT_PATTERN_CROSS )
				{
					if( m_Direction == eDirection.eLB )
					{
						nextState = eConnectChipItem.eLTThree;
					}
					else if( m_Direction == eDirection.eRB )
					{
						nextState = eConnectChipItem.eRBLine;
					}
				}
				else
				{
					nextState = eConnectChipItem.eLTEnd;
				}
				break;
			case (1 << 0) | (1 << 2):
				nextState = eConnectChipItem.eTCorner;
				break;
			case (1 << 1) | (1 << 2):
				nextState = eConnectChipItem.eLCorner;
				break;
			case (1 << 0) | (1 << 1) | (1 << 2):
				nextState = eConnectChipItem.eLTThree;
				break;
			case (1 << 3):
				if( GetState() == eState.eMove || ownElem.m_RotateDirection < CONNECT_PATTERN_CROSS )
				{
					if( m_Direction == eDirection.eLB )
					{
						nextState = eConnectChipItem.eRBThree;
					}
					else if( m_Direction == eDirection.eRB )
					{
						nextState = eConnectChipItem.eRBLine;
					}
				}
				else
				{
					nextState = eConnectChipItem.eRBEnd;
				}
				break;
			case (1 << 0) | (1 << 3):
				nextState = eConnectChipItem.eRCorner;
				break;
			case (1 << 1) | (1 << 3):
				nextState = eConnectChipItem.eBCorner;
				break;
			case (1 << 0) | (1 << 1) | (1 << 3):
				nextState = eConnectChipItem.eRBThree;
				break;
			// Left plus right mirrors the top-bottom case: an existing eLBLine becomes eCross,
			// anything else eRBLine.
			case (1 << 2) | (1 << 3):
				if( nextState == eConnectChipItem.eLBLine )
				{
					nextState = eConnectChipItem.eCross;
				}
				else
				{
					nextState = eConnectChipItem.eRBLine;
				}
				break;
			case (1 << 0) | (1 << 2) | (1 << 3):
				nextState = eConnectChipItem.eRTThree;
				break;
			case (1 << 1) | (1 << 2) | (1 << 3):
				nextState = eConnectChipItem.eLBThree;
				break;
			case (1 << 0) | (1 << 1) | (1 << 2) | (1 << 3):	// ┼
				nextState = eConnectChipItem.eCross;
				break;
			// No cross connection: placed buildings with the full set switch to the alone line for
			// their direction; others keep their shape.
			default:
				{
					if( GetState() != eState.eMove && ownElem.m_RotateDirection >= CONNECT_PATTERN_CROSS )
					{
						if( m_Direction == eDirection.eLB )
						{
							nextState = eConnectChipItem.eLBLineAlone;
						}
						else if( m_Direction == eDirection.eRB )
						{
							nextState = eConnectChipItem.eRBLineAlone;
						}
					}
				}
				break;
		}
		return nextState;
	}

	// 斜め方向の時に、立っているビット数ごとのテーブルから形状を決める..
	private eConnectChipItem getChipStateSlant( int flag, BuildingParam.Element ownElem, eConnectChipItem state )
	{
		// Counts all eight bits, so flags with fewer than three bits, or combinations missing from
		// the table for their count, keep the cross result.
		eConnectChipItem nextState = state;
		int count = getConnectCount( flag );

		switch( count )
		{
			case 3:
				if( FLAG_CONNECT_TABLE_3.ContainsKey( flag ) == true )
				{
					nextState = FLAG_CONNECT_TABLE_3[ flag ];
				}
				break;
			case 4:
				if( FLAG_CONNECT_TABLE_4.ContainsKey( flag ) == true )
				{
					nextState = FLAG_CONNECT_TABLE_4[ flag ];
				}
				break;
			case 5:
				if( FLAG_CONNECT_TABLE_5.ContainsKey( flag ) == true )
				{
					nextState = FLAG_CONNECT_TABLE_5[ flag ];
				}
				break;
			case 6:
				if( FLAG_CONNECT_TABLE_6.ContainsKey( flag ) == true )
				{
					nextState = FLAG_CONNECT_TABLE_6[ flag ];
				}
				break;
			case 7:
				if( FLAG_CONNECT_TABLE_7.ContainsKey( flag ) == true )
				{
					nextState = FLAG_CONNECT_TABLE_7[ flag ];
				}
				break;
			case 8:
				if( FLAG_CONNECT_TABLE_8.ContainsKey( flag ) == true )
				{
					nextState = FLAG_CONNECT_TABLE_8[ flag ];
				}
				break;
			default:
				break;
		}

		return nextState;
	}

	private bool isConnectTop( BuildingObject buildingObject )
	{
		// Shapes listed in these four predicates report no opening on that side; any other shape,
		// including slant shapes not listed, counts as open.
		switch( buildingObject.GetChipState() )
		{
			case eConnectChipItem.eRBLine:
			case eConnectChipItem.eRCorner:
			case eConnectChipItem.eTCorner:
			case eConnectChipItem.eRTThree:
			case eConnectChipItem.eLTEnd:
			case eConnectChipItem.eRTEnd:
			case eConnectChipItem.eRBEnd:
			case eConnectChipItem.eLBLineAlone:
			case eConnectChipItem.eRBLineAlone:
			case eConnectChipItem.eRT_RT:
			case eConnectChipItem.eLT_LT:
			case eConnectChipItem.eRLT_LTRT:
				return false;
			default:
				break;
		}
		return true;
	}

	private bool isConnectBottom( BuildingObject buildingObject )
	{
		switch( buildingObject.GetChipState() )
		{
			case eConnectChipItem.eRBLine:
			case eConnectChipItem.eLCorner:
			case eConnectChipItem.eBCorner:
			case eConnectChipItem.eLBThree:
			case eConnectChipItem.eLTEnd:
			case eConnectChipItem.eLBEnd:
			case eConnectChipItem.eRBEnd:
			case eConnectChipItem.eLBLineAlone:
			case eConnectChipItem.eRBLineAlone:
			case eConnectChipItem.eLB_LB:
			case eConnectChipItem.eRB_RB:
			case eConnectChipItem.eRLB_LBRB:
				return false;
			default:
				break;
		}
		return true;
	}

	private bool isConnectLeft( BuildingObject buildingObject )
	{
		switch( buildingObject.GetChipState() )
		{
			case eConnectChipItem.eLBLine:
			case eConnectChipItem.eLCorner:
			case eConnectChipItem.eTCorner:
			case eConnectChipItem.eLTThree:
			case eConnectChipItem.eLTEnd:
			case eConnectChipItem.eRTEnd:
			case eConnectChipItem.eLBEnd:
			case eConnectChipItem.eLBLineAlone:
			case eConnectChipItem.eRBLineAlone:
			case eConnectChipItem.eLB_LB:
			case eConnectChipItem.eRB_RB:
			case eConnectChipItem.eLTB_LTLB:
				return false;
			default:
				break;
		}
		return true;
	}

	private bool isConnectRight( BuildingObject buildingObject )
	{
		switch( buildingObject.GetChipState() )
		{
			case eConnectChipItem.eLBLine:
			case eConnectChipItem.eRCorner:
			case eConnectChipItem.eBCorner:
			case eConnectChipItem.eRBThree:
			case eConnectChipItem.eRTEnd:
			case eConnectChipItem.eLBEnd:
			case eConnectChipItem.eRBEnd:
			case eConnectChipItem.eLBLineAlone:
			case eConnectChipItem.eRBLineAlone:
			case eConnectChipItem.eRT_RT:
			case eConnectChipItem.eRB_RB:
			case eConnectChipItem.eRTB_RTRB:
				return false;
			default:
				break;
		}
		return true;
	}

	/// <summary>
	/// The diagonal probes use the same cells as getConnectionFlagSlant, LT being x+1,y+1 and RT
	/// x-1,y+1, and ignore class and shape.
	/// </summary>
	private bool isFindLT()
	{
		BuildingObject BO = null;
		Vector2 vec = m_GridPos;

		vec.x++;
		vec.y++;
		return m_ConnectingObjectDictionary.TryGetValue( vec, out BO );
	}

	private bool isFindRT()
	{
		BuildingObject BO = null;
		Vector2 vec = m_GridPos;

		vec.x--;
		vec.y++;
		return m_ConnectingObjectDictionary.TryGetValue( vec, out BO );
	}

	private bool isFindLB()
	{
		BuildingObject BO = null;
		Vector2 vec = m_GridPos;

		vec.x++;
		vec.y--;
		return m_ConnectingObjectDictionary.TryGetValue( vec, out BO );
	}

	private bool isFindRB()
	{
		BuildingObject BO = null;
		Vector2 vec = m_GridPos;

		vec.x--;
		vec.y--;
		return m_ConnectingObjectDictionary.TryGetValue( vec, out BO );
	}

	// 斜め方向の４つのフラグを削除
	private int getCrossFlag( int flag )
	{
		// Example: 41 with the four diagonal bits removed is 41 & 15 = 9, leaving top and left.
		return flag & ~( ( 1 << 4 ) | ( 1 << 5 ) | ( 1 << 6 ) | ( 1 << 7 ) );
	}

	// bitが何本立ってるかを返す
	private int getConnectCount( int flag )
	{
		// Only bits 0 to 7 are counted: 41 has bits 0, 3 and 5 set and returns 3.
		int cnt = 0;

		for( int i = 0; i < 8; ++i )
		{
			if( ( flag & ( 1 << i ) ) != 0 )
			{
				++cnt;
			}
		}
		return cnt;
	}
}
