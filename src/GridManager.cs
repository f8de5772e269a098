/*
 * Overlays a square grid of cells on a zoomable, scrollable background, tracks which cells placed
 * objects occupy, and converts positions between screen, background and grid coordinates. Setup
 * must run first. It derives two axis vectors from the origin and end points, builds the
 * grid-to-background matrix, and allocates the cell array. ChangeGridSize then disables the cells
 * outside a centred square. AddObject and RemoveObject mark and clear cells through
 * ChangeGridFilledArray. Pinches and UpdateMain change the scaling panel's scale and move the
 * draggable panel, and every conversion reads that live scale and the restricting panel's clip
 * range.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridManager : MonoBehaviour {
	/// <summary>
	/// Scaling ignores any requested scale outside BG_MIN_SCALE to BG_MAX_SCALE rather than
	/// clamping it.
	/// </summary>
	public const float BG_MIN_SCALE = 1f;
	public const float BG_INITIAL_SCALE = 1.7f;	// ズームできるようにする
	public const float BG_MAX_SCALE = 3.3f;
	public const float BG_DAMP_SCALE = 0.1f;
	/// <summary>
	/// Background size in panel units, used by the auto-scroll clamp to work out how far the scaled
	/// background extends past the screen.
	/// </summary>
	public const int BG_WIDTH = 1138;
	public const int BG_HEIGHT = 640;
	/// <summary>
	/// Cells per side of the cell array; the array is always this size, and smaller grids are made
	/// by disabling its border.
	/// </summary>
	public const int GRID_NUM_MAX = 30;
	int m_CurrentGridNum = GRID_NUM_MAX;	// 表示しているグリッドの数
	public enum eGridSize {
		e18SquereNoMask = 0,
		eDefault = 1,
		e20SquereNoMask = 2,
		e20Octangle = 3,
		e25Square = 4,
		e25Octangle = 5,
		e30Square = 6,
		e30Octangle = 7,
		e40Square = 8,
		e40Octangle = 9,
		eRectangle = 10,
	}

	// 定数パラメーター
	public Vector2 m_PosOrigin = new Vector2( 570f, 116f - 0f );	// 原点の座標
	public Vector2 m_PosLeftEnd = new Vector2( 182f, 321f - 0f );		// 左端の座標
	public Vector2 m_PosRightEnd = new Vector2( 958f, 321f - 0f );	// 右端の座標
	/// <summary>
	/// Replaced in Setup by one cell step toward the left end (V) and one toward the right end (W).
	/// </summary>
	private Vector2 m_VAxis = Vector2.right;
	private Vector2 m_WAxis = Vector2.up;							// 座標軸ベクトル
	private float m_GridSize = 1f;										// グリッドの大きさ
	private float m_GridAspectRatio = 1f;							// グリッドの縦横比
	private float m_PixelSizeAdjustment = 1f;							// ピクセル補正

	private enum eState {
		eMain,
		eAutoScroll,
	};

	/// <summary>
	/// Both IsPuttable and IsInBounds reject eDisable cells. Clearing an object always writes
	/// eEmpty, even where a cell was disabled.
	/// </summary>
	public enum eGridState {
		eEmpty,
		eFilled,
		eDisable,
	};

	private eState m_State;

	// スケール用
	private float m_InitialScale = 1f;						// 元のスケール
	/// <summary>
	/// Half the screen size in screen pixels, taken when Setup runs and used as the fixed focus
	/// point when UpdateMain damps the scale.
	/// </summary>
	private Vector2 m_ScreenCenter;						// 画面の中心
	/// <summary>
	/// Negated, pixel-adjusted screen centre. ScreenPosToBGPos adds it so that positions are
	/// measured from the centre; with a 1136x640 screen and an adjustment of 1 it is (-568,-320).
	/// </summary>
	private Vector2 m_ScreenPosOrigin = Vector2.one;			// スクリーン座標系の原点
	/// <summary>
	/// True only for the UpdateMain call that shrank the scale; OnPinchBG ignores pinches while it
	/// is set.
	/// </summary>
	private bool m_bDamping;
	public bool m_bCalibration;											// とりあえず

	// 上にあるパネルのやつを取得
	public UIPanel m_RistrictPanel;										// くり抜きをやっているパネル

	private UIDraggablePanel m_DraggablePanel;

	public UIPanel m_ScalingPanel;

	public GameObject m_BGSprite;											// 城の背景

	public GridLineController m_LineController;					// 薄緑線

	public GridableObjectBuilder m_ObjectBuilder {	get; set;	}		// 家具を作成

	// グリッド関係
	private Matrix4x4 m_MatrixGrid;										// 座標平行移動行列
	/// <summary>
	/// After ChangeGridSize, an index i is enabled only when Min &lt; i &lt; Max, and both clamp
	/// methods use the same bounds. Both are zero until ChangeGridSize runs.
	/// </summary>
	private int m_DisableGridMin;											// 扉とかが無いグリッドの最小値
	private int m_DisableGridMax;											// 扉とかが無いグリッドの最大値


	/// <summary>
	/// Indexed [x][y] in grid coordinates, GRID_NUM_MAX by GRID_NUM_MAX.
	/// </summary>
	private eGridState[][] m_GridFilledArray;							// グリッドに何か配置されているか
	private List<GridableObject> m_ObjectList;						// 配置されているオブジェクト
	/// <summary>
	/// Rect of the cells each object filled when it was added, so that clearing uses those cells
	/// even after the object has moved.
	/// </summary>
	private Dictionary<GridableObject, Rect> m_PutCellsDic = new Dictionary<GridableObject, Rect>();	// 各オブジェクトが埋めたマス

	private bool m_bDragGesture;										
	/// <summary>
	/// Background-space distance that SetScroll sets, spread over m_ScrollTime seconds by
	/// UpdateMain.
	/// </summary>
	private Vector2 m_TotalScroll = Vector2.zero;							// スクロールする座標
	private bool m_bPinchGesture;
	private float m_ScrollTime = 0.1f;										// スクロールにかける時間
	private float m_CurrentScrollTime;

	public CastleShutterManager m_ShutterManager = null;

	/// <summary>
	/// Sets the position of the origin.＊デバッグ用
	/// </summary>
	/// <param name="pos">Position.</param>
	public void SetPosOrigin( Vector2 pos ) {
		m_PosOrigin = pos;
	}

	public Vector2 GetPosOrigin() {
		return m_PosOrigin;
	}

	public void SetPosLeftEnd( Vector2 pos ) {
		m_PosLeftEnd = pos;
	}

	public Vector2 GetPosLeftEnd() {
		return m_PosLeftEnd;
	}

	public void SetPosRightEnd( Vector2 pos ) {
		m_PosRightEnd = pos;
	}

	public Vector2 GetPosRightEnd() {
		return m_PosRightEnd;
	}	

	/// <summary>
	/// グリッドの大きさを取得する.
	/// </summary>
	/// <returns>The size.</returns>
	public float gridSize { 
		get {
			return m_GridSize;
		}
	}

	/// <summary>
	/// When true, UpdateMain returns at once, so neither damping nor auto-scroll runs.
	/// </summary>
	public bool NoClipAdjust {get;set;}					// クリッピングパネル補正	

	/// <summary>
	/// Gets the direction.
	/// </summary>
	/// <returns>The direction.</returns>
	/// <param name="v">V.</param>
	public static GridableObject.eDirection GetDirection( Vector2 v ) {
		// Chooses the quadrant by sign, and a zero component counts as negative: (0,0) gives eLB
		// and (1,0) gives eRB.
		if( v.x > 0f ) {
			if( v.y > 0f ) {
				return GridableObject.eDirection.eRT;
			} else {
				return GridableObject.eDirection.eRB;
			}
		} else {
			if( v.y > 0f ) {
				return GridableObject.eDirection.eLT;
			} else {
				return GridableObject.eDirection.eLB;
			}
		}
	}

	void Awake() {
		m_ObjectBuilder = GetComponentInChildren< GridableObjectBuilder >();
		NoClipAdjust = false;
	}

	/// <summary>
	/// 初期設定
	/// </summary>
	public void Setup() {
		// Setup rebuilds the object list and the cell array, so any earlier placement state is
		// dropped.
		m_RistrictPanel.GetComponent<BGPanelClipingSizeAdjuster>().AdjustClipingSize();

		m_PixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment( gameObject );	// ピクセルサイズ補正

		// With the default points, diff is (388,205) and the ratio is about 1.893. Stretching y
		// gives about (388,388), whose length of about 548.7 divided by 30 makes a grid size of
		// about 18.29.
		Vector2 diff = m_PosRightEnd - m_PosOrigin;
		m_GridAspectRatio = diff.x / diff.y;			// グリッドのアスペクト比
		diff.y *= m_GridAspectRatio;
		m_GridSize = diff.magnitude / GRID_NUM_MAX;		// グリッドのアスペクト比を適用させたグリッドのサイズ

		// 座標軸ベクトル
		m_VAxis = m_PosLeftEnd - m_PosOrigin;
		m_WAxis = m_PosRightEnd - m_PosOrigin;
		m_VAxis /= GRID_NUM_MAX;
		m_WAxis /= GRID_NUM_MAX;

		// 座標変換行列
		m_MatrixGrid = Matrix4x4.identity;
		// A Vector2 converts to a Vector4 with z and w set to zero, so only the upper 2x2 block
		// changes. The matrix maps grid (x,y) to x*V + y*W and stays invertible for
		// ScreenPosToGridPos.
		Vector4 v;						// 行列は列ベクトル
		v = new Vector4();
		v = m_VAxis;
		m_MatrixGrid.SetColumn( 0, v );	
		v = m_WAxis;
		m_MatrixGrid.SetColumn( 1, v );

		// オブジェクトリスト
		m_ObjectList = new List<GridableObject>();

		// グリッド初期化
		m_GridFilledArray = new eGridState[GRID_NUM_MAX][];
		// Every cell starts as eEmpty, so the whole 30x30 array is placeable until ChangeGridSize
		// disables a border.
		for( int i = 0; i < GRID_NUM_MAX; i++ ) {
			m_GridFilledArray[i] = new eGridState[GRID_NUM_MAX];
			for( int j = 0; j < m_GridFilledArray[i].Length; j++ ) {
				m_GridFilledArray[i][j] = eGridState.eEmpty;
			}
		}

		m_bPinchGesture = false;
		m_InitialScale = 1f;

		m_DraggablePanel = m_RistrictPanel.GetComponent<UIDraggablePanel>();
		m_ScreenCenter = new Vector2( Screen.width, Screen.height );
		m_ScreenCenter *= 0.5f;
		m_bDamping = false;

		// スクリーン座標を逆算する為に必要に成る
		m_ScreenPosOrigin = -m_ScreenCenter;
		m_ScreenPosOrigin *= m_PixelSizeAdjustment;

		// ObjectBuilder
		if( m_ObjectBuilder != null ) {
			m_ObjectBuilder.Setup(GRID_NUM_MAX);
		}

		// LineController
		if( m_LineController != null ) {
			// The line controller gets the same axes and origin, so the drawn lines match the
			// cells this class tests.
			m_LineController.Setup(	m_VAxis,
									m_WAxis,
									new Vector3( m_PosOrigin.x, m_PosOrigin.y, 0 ),
									GRID_NUM_MAX,
									GRID_NUM_MAX,
									GRID_NUM_MAX,
									GRID_NUM_MAX);		// この辺テンプレートマジックナンバーになっていて良くないが、ここだけはテンプレート用なので、これでよし
		}

		// ステート設定
		m_State = eState.eMain;
	}

	/// <summary>
	/// グリッドのサイズを変更
	/// </summary>
	/// <param name="gridSize">Grid size.</param>
	public void ChangeGridSize( int gridSize ) {
		// 表示するグリッドの数を変更
		m_CurrentGridNum = gridSize;

		// Only the enabled border changes; the array stays GRID_NUM_MAX square.
		if( m_LineController != null ) {
			m_LineController.ChangeCurrentGridNum( m_CurrentGridNum, m_CurrentGridNum );
		}

		// 扉とかが無いグリッドの最小値、最大値を計算
		int gridNumDiff = GRID_NUM_MAX - m_CurrentGridNum;
		// For a current size of 20: diff is 10, Min is 5 and Max is 25. The decrement below makes
		// Min 4, so indices 5 to 24, twenty cells, stay enabled.
		m_DisableGridMin = gridNumDiff / 2;
		m_DisableGridMax = m_DisableGridMin + m_CurrentGridNum;

		// After this, Min is the last disabled index on the low side and Max the first disabled
		// index on the high side.
		m_DisableGridMin--;

		// Every cell is rewritten, so filled cells become eEmpty or eDisable while m_ObjectList
		// and m_PutCellsDic keep their entries.
		for( int i = 0; i < m_GridFilledArray.Length; i++ ) {
			for( int j = 0; j < m_GridFilledArray[i].Length; j++ ) {
				if( i <= m_DisableGridMin || j <= m_DisableGridMin
				 || i >= m_DisableGridMax || j >= m_DisableGridMax ) {
					m_GridFilledArray[i][j] = eGridState.eDisable;
				} else {
					m_GridFilledArray[i][j] = eGridState.eEmpty;
				}
			}
		}
	}

	/// <summary>
	/// Updates the main.
	/// </summary>
	public void UpdateMain() {
		if( NoClipAdjust ) { return; }
			
		// Reset on every call so the flag reflects only this call.
		m_bDamping = false;
		switch( m_State ) {
			case eState.eMain:

				if( m_bCalibration ) {
					return;
				}

				if( !m_bPinchGesture ) {
					Vector3 localScale = m_ScalingPanel.gameObject.transform.localScale;
					float s = localScale.x;
					// While no pinch is active, a scale above 2.97 shrinks by 0.033 per call
					// around the screen centre, stopping at 2.97. For example, 3.0 would become
					// 2.967 and is lifted back to 2.97.
					if( s > 2.97f ) {
						s -= 0.033f;
						if( s < 2.97f ) {
							s = 2.97f;
						}

						Scaling( s, m_ScreenCenter );

						m_bDamping = true;
					}
				}
				break;
			// オートスクロール
			case eState.eAutoScroll:

				// The scroll is applied as the fraction of m_ScrollTime that this frame covers.
				// With 0.1 s and 0.04 s frames, the fractions are 0.4, 0.4 and then 0.2, because
				// the third frame is cut back by its 0.02 s overshoot. That totals exactly
				// m_TotalScroll, and the state then returns to eMain.
				float time = Time.deltaTime;
				m_CurrentScrollTime += time;
				if( m_CurrentScrollTime > m_ScrollTime ) {
					time -= m_CurrentScrollTime - m_ScrollTime;
					m_CurrentScrollTime = m_ScrollTime;
					m_State = eState.eMain;
				}
				Vector2 v = m_TotalScroll * ( time / m_ScrollTime );

				// クランプ処理を行う
				float scale = m_ScalingPanel.gameObject.transform.localScale.x;
				Vector2 limit = Vector2.zero;
				// Half of how far the scaled background exceeds the screen, minus a margin,
				// floored at zero. At scale 2, a screen width of 1136 and an adjustment of 1, this
				// is (2276 - 1136) / 2 - 56.9 = 513.1.
				limit.x = ( ((float)GridManager.BG_WIDTH * scale )  - (float)Screen.width * m_PixelSizeAdjustment ) / 2f;
				limit.x -= 56.9f;
				if( limit.x < 0f ) {
					limit.x = 0f;
				}

				limit.y = ( ((float)GridManager.BG_HEIGHT * scale ) - (float)Screen.height * m_PixelSizeAdjustment ) / 2f;
				limit.y -= 32f;
				if( limit.y < 0f ) {
					limit.y = 0f;
				}

				// The predicted clip position is the clip minus v. Any overshoot beyond the limit
				// is taken off v: with limit 513.1, clip 500 and v.x -20, the prediction is 520,
				// so v.x becomes -13.1 and the prediction becomes 513.1.
				Vector4 clipRange = m_RistrictPanel.clipRange;
				clipRange.x -= v.x;
				clipRange.y -= v.y;

				if( clipRange.x > limit.x ) {
					v.x -= limit.x - clipRange.x;		// 差を打ち消す
				} else if( clipRange.x < -limit.x ) {
					v.x -= -limit.x - clipRange.x;		// 差を打ち消す
				}

				if( clipRange.y > limit.y ) {
					v.y -= limit.y - clipRange.y;		// 差を打ち消す
				} else if( clipRange.y < -limit.y ) {
					v.y -= -limit.y - clipRange.y;		// 差を打ち消す
				}

				Move( v );
				break;
		}
	}

	/// <summary>
	/// Add the object.
	/// </summary>
	/// <param name="gridableObj">Grid.</param>
	public void AddObject( GridableObject gridableObj ) {
		// A rejected object is silently ignored. The check runs before an already-listed object's
		// old cells are freed, so overlapping its own earlier cells counts as a collision.
		if( IsPuttable( gridableObj ) ) {

			if( m_ObjectList.Contains( gridableObj ) ) {
				RemoveObject( gridableObj );
			}

			m_ObjectList.Add( gridableObj );
			ChangeGridFilledArray( gridableObj, true );
		}
	}

	/// <summary>
	/// 指定したオブジェクトをグリッドから削除
	/// </summary>
	/// <param name="gridableObj">Grid.</param>
	public void RemoveObject( GridableObject gridableObj ) {
		// The cells filled when it was added are cleared, even if it has moved since.
		m_ObjectList.Remove( gridableObj );
		// If no rect was recorded for the object, the current position and size are cleared
		// instead.
		ChangeGridFilledArray( gridableObj, false );
	}

	/// <summary>
	/// グリッドを占領 or 解除
	/// </summary>
	/// <param name="griddableObj">Griddable object.</param>
	/// <param name="bPut">If set to <c>true</c> b put.</param>
	private void ChangeGridFilledArray( GridableObject griddableObj, bool bPut ) {
		Vector2 pos = griddableObj.GetGridPos();
		Vector2 size = griddableObj.GetSize();

		// オブジェクトの向きが逆なら逆
		if( griddableObj.GetDirection() == GridableObject.eDirection.eLT ||
		 griddableObj.GetDirection() == GridableObject.eDirection.eLB ) {
			// A left-facing object covers its size transposed; size (2,3) facing eLT fills 3 cells
			// in x by 2 in y.
			float tmp = size.x;
			size.x = size.y;
			size.y = tmp;
		}

		// 解除は置いた時のマスで行う（置いた後に動いていても）
		Rect put;
		if( bPut ) {
			// Adding the object again overwrites its recorded rect.
			m_PutCellsDic[griddableObj] = new Rect( pos.x, pos.y, size.x, size.y );
		} else if( m_PutCellsDic.TryGetValue( griddableObj, out put ) ) {
			pos = new Vector2( put.x, put.y );
			size = new Vector2( put.width, put.height );
			m_PutCellsDic.Remove( griddableObj );
		}
		
		// トータルで胴体を置く。
		for( int i = (int)pos.x; i < (int)pos.x + (int)size.x; i++ ) {
			for( int j = (int)pos.y; j < (int)pos.y + (int)size.y; j++ ) {
				m_GridFilledArray[i][j] = bPut ? eGridState.eFilled : eGridState.eEmpty;
			}
		}
	}

	/// <summary>
	/// 配置しているオブジェクトのリストを返す
	/// </summary>
	/// <returns>The object list.</returns>
	public GridableObject[] GetObjectArray() {
		// Returns a copy, so callers cannot change the list through it.
		return m_ObjectList.ToArray();
	}

	/// <summary>
	/// 存在しているか
	/// </summary>
	/// <returns><c>true</c> if this instance is exist object the specified griddableObj; otherwise, <c>false</c>.</returns>
	/// <param name="griddableObj">Griddable object.</param>
	public bool IsExistObject( GridableObject griddableObj ) {
		return m_ObjectList.Contains( griddableObj );
	}

	/// <summary>
	/// 配置可能か調べる : 配置するオブジェクトが衝突しているか調べる
	/// </summary>
	/// <returns><c>true</c> if this instance is puttable; otherwise, <c>false</c>.</returns>
	/// <param name="gridableObj">Griddable object.</param>
	public bool IsPuttable( GridableObject gridableObj ) {
		return IsPuttable( gridableObj.GetGridPos(), gridableObj.GetSize(), gridableObj.GetDirection() );
	}

	/// <summary>
	/// Determines whether this instance is puttable the specified gridPos size direction.
	/// </summary>
	/// <returns><c>true</c> if this instance is puttable the specified gridPos size direction; otherwise, <c>false</c>.</returns>
	/// <param name="gridPos">Grid position.</param>
	/// <param name="size">Size.</param>
	/// <param name="direction">Direction.</param>
	public bool IsPuttable( Vector2 gridPos, Vector2 size, GridableObject.eDirection direction ) {
		// グリッドの範囲にいるか調べる
		if( IsInBounds( gridPos, size, direction ) == false ) {
			return false;
		}
		// 配置判定用にオブジェクトの向きの補正をする
		if( direction == GridableObject.eDirection.eLT ||
		    direction == GridableObject.eDirection.eLB ) {
			float tmp = size.x;
			size.x = size.y;
			size.y = tmp;
		}

		// 配置できなくなる座標を探す
		for( int i = (int)gridPos.x; i < (int)gridPos.x + (int)size.x; i++ ) {
			for( int j = (int)gridPos.y; j < (int)gridPos.y + (int)size.y; j++ ) {
				if( (m_GridFilledArray[i][j] == eGridState.eFilled) || (m_GridFilledArray[i][j] == eGridState.eDisable) ) {
					return false;
				}
			}
		}

		return true;
	}
	
	/// <summary>
	/// Determines whether this instance is in bounds the specified gridableObj.
	/// </summary>
	/// <returns><c>true</c> if this instance is in bounds the specified gridableObj; otherwise, <c>false</c>.</returns>
	/// <param name="gridableObj">Griddable object.</param>
	public bool IsInBounds( GridableObject gridableObj ) {
		return IsInBounds( gridableObj.GetGridPos(), gridableObj.GetSize(), gridableObj.GetDirection() );
	}
	
	/// <summary>
	/// Determines whether this instance is in bounds the specified gridPos.
	/// </summary>
	/// <returns><c>true</c> if this instance is in bounds the specified gridPos; otherwise, <c>false</c>.</returns>
	/// <param name="gridPos">Grid position.</param>
	public bool IsInBounds( Vector2 gridPos ) {
		// A single cell facing eRB, so no size swap happens.
		return IsInBounds( gridPos, Vector2.one, GridableObject.eDirection.eRB );
	}

	/// <summary>
	/// Determines whether this instance is in bounds the specified gridPos size direction.
	/// </summary>
	/// <returns><c>true</c> if this instance is in bounds the specified gridPos size direction; otherwise, <c>false</c>.</returns>
	/// <param name="gridPos">Grid position.</param>
	/// <param name="size">Size.</param>
	/// <param name="direction">Direction.</param>
	public bool IsInBounds( Vector2 gridPos, Vector2 size, GridableObject.eDirection direction ) {
		// 配置判定用にオブジェクトの向きの補正をする
		if( direction == GridableObject.eDirection.eLT ||
		    direction == GridableObject.eDirection.eLB ) {
			float tmp = size.x;
			size.x = size.y;
			size.y = tmp;
		}
		// The negative test uses floats, so x = -0.5 fails it, while the far test uses truncated
		// ints: position (28,0) with size (3,1) gives 31 > 30, which returns false.
		float min = 0f, max = (float)GRID_NUM_MAX;

		// 範囲外にいるか
		if( gridPos.x < min || gridPos.y < min
		 || (int)gridPos.x + (int)size.x > max || (int)gridPos.y + (int)size.y > max ) {
			return false;
		}

		// 扉と扉の周りのグリッドとかにいるか
		if( m_GridFilledArray[(int)gridPos.x][(int)gridPos.y] == eGridState.eDisable
		 || m_GridFilledArray[(int)gridPos.x + (int)size.x - 1][(int)gridPos.y] == eGridState.eDisable
		 || m_GridFilledArray[(int)gridPos.x][(int)gridPos.y + (int)size.y - 1] == eGridState.eDisable
		 || m_GridFilledArray[(int)gridPos.x + (int)size.x - 1][(int)gridPos.y + (int)size.y - 1] == eGridState.eDisable ) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// クランプ処理だけを行う
	/// </summary>
	/// <returns>The object position.</returns>
	/// <param name="gridableObj">Grid.</param>
	public Vector2 ClampObjectPos( GridableObject gridableObj ) {
		return ClampObjectPos( gridableObj.GetGridPos(), gridableObj.GetSize(), gridableObj.GetDirection() );
	}

	/// <summary>
	/// Size is used as given, with no swap for direction. With Min 4 and Max 25, x = 3 becomes 5,
	/// and x = 23 with width 3 reaches 26 &gt;= 25, so it becomes 22.
	/// </summary>
	public Vector2 ClampObjectPos( Vector2 gridPos, Vector2 size, GridableObject.eDirection direction ) {
		Vector2 clampedPos = gridPos;

		if( clampedPos.x <= m_DisableGridMin ) {
			clampedPos.x = m_DisableGridMin + 1;
		} else if( clampedPos.x + size.x >= m_DisableGridMax ) {
			clampedPos.x = m_DisableGridMax - size.x;
		}

		if( clampedPos.y <= m_DisableGridMin ) {
			clampedPos.y = m_DisableGridMin + 1;
		} else if( clampedPos.y + size.y >= m_DisableGridMax ) {
			clampedPos.y = m_DisableGridMax - size.y;
		}

		return clampedPos;
	}
	/// <summary>
	/// Returns the offset needed rather than the clamped rect, and the far test uses &gt; rather
	/// than &gt;=. A rect at x 23 with width 3 and Max 25 returns (-1,0).
	/// </summary>
	public Vector2 ClampObjectRect( Rect gridRect ) {
		Rect clampedRect = gridRect;
		Vector2 v = Vector2.zero;

		if( clampedRect.x <= m_DisableGridMin ) {
			clampedRect.x = m_DisableGridMin + 1;
		} else if( clampedRect.x + clampedRect.width > m_DisableGridMax ) {
			clampedRect.x = m_DisableGridMax - clampedRect.width;
		}

		if( clampedRect.y <= m_DisableGridMin ) {
			clampedRect.y = m_DisableGridMin + 1;
		} else if( clampedRect.y + clampedRect.height > m_DisableGridMax ) {
			clampedRect.y = m_DisableGridMax - clampedRect.height;
		}

		v.x = clampedRect.x - gridRect.x;
		v.y = clampedRect.y - gridRect.y;

		return v;
	}

	#region PinchAndSwipeDetector
		private void OnPressBG() {
			m_bDragGesture = true;
		}

		private void OnReleaseBG() {
			m_bDragGesture = false;
		}

		/// <summary>
		/// Pinch the bg.
		/// </summary>
		/// <param name="distance">Distance.</param>
		private void OnPinchBG(PinchEventListner pinchListener) {
			// チュートリアル中はスケール変更はできないように
			if( TutorialMainManager.Instance != null ) {
				return;
			}
			
			if( m_bDamping ) {
				return;
			}	// ダンプ中は何も受け付けない

			// A non-positive starting distance would make the ratio meaningless, so scaling is
			// skipped.
			if( pinchListener.GetInitialPinchDist() <= 0f ) {	// ピンチしたときの長さが 0 の時は、スケール変更しない	
				return;
			}
			
			// A negative ratio ends the gesture, so the next pinch captures a fresh starting
			// scale.
			if( pinchListener.GetPinchRatio() < 0) {	// ピンチしていないときの処理
				m_bPinchGesture = false;
				return;
			}

			// ピンチが開始したときの初期化処理
			if( !m_bPinchGesture ) {
				m_bPinchGesture = true;
				// The starting scale is captured once per pinch, so each ratio applies to it
				// instead of compounding frame by frame.
				m_InitialScale = m_ScalingPanel.gameObject.transform.localScale.x;
			}		
			
			// ピンチされた距離に応じて、スケール値を拡大
			float nextScale = m_InitialScale * Mathf.Pow( pinchListener.GetPinchRatio(), 1.5f );
			
			Scaling( nextScale, pinchListener.GetFocusPos() );
		}
	#endregion
	
	/// <summary>
	/// 背景の拡大処理 : ピンチされたときに拡大縮小
	/// </summary>
	/// <param name="distance">Distance.</param>
	public void Scaling( float nextScale, Vector2 focusScreenPos ) {
		if( nextScale >= BG_MIN_SCALE && nextScale <= BG_MAX_SCALE ) {	// スケール値の範囲内か
			// This must be read before localScale is overwritten on the next lines.
			float pre = m_ScalingPanel.gameObject.transform.localScale.x;				// 元のスケール値

			Vector3 vScale = Vector3.one * nextScale;										// スケール変更ベクトルを生成

			m_ScalingPanel.gameObject.transform.localScale = vScale;					// 背景のスケール内容けを変更

			// Scaling 前のBG座標系での中心の座標
			Vector4 clipRange = m_RistrictPanel.clipRange;
			// Both mappings use the same clip range, so the background point under the focus is
			// found at the old and new scales. Moving by their difference times the new scale
			// keeps that point under the focus.
			Vector2 preVector = ScreenPosToBGPos( focusScreenPos, pre, clipRange );

			// Scaling した後のBG座標系での中心の座標
			Vector2 nextVector = ScreenPosToBGPos( focusScreenPos, nextScale, clipRange );

			// If q is the pixel-adjusted focus plus origin plus clip, with q = (100,0), an old
			// scale of 1 and a new scale of 2, then pre is 100, next is 50 and the move is -50 * 2
			// = -100.
			Vector2 scrollMove = nextVector - preVector;					// Scaling 前のBG座標系での差分をとる

			Move( scrollMove * m_ScalingPanel.gameObject.transform.localScale.x );		// 座標を移動させる
		}
	}

	/// <summary>
	/// 移動
	/// </summary>
	/// <param name="move">Move.</param>
	public bool Move( Vector2 move ) {
		// クリッピングパネルを移動させる
		m_DraggablePanel.MoveRelative( move );

		// The first move is applied, the clip range is read afterwards, and any screen corner that
		// maps past ±569 by ±320 in background space is then pulled back by its overshoot times
		// the scale.
		Vector2 tmp = Vector2.zero;	// 移動量
		float scale = m_ScalingPanel.gameObject.transform.localScale.x;
		Vector4 clipRange = m_RistrictPanel.clipRange;

		// とりあえず、スクリーン座標系(-568-568 -320-320)を計算、まだクランプなどは行っていない
		Vector2 v1 = new Vector2( 0f, 0f );
		v1 = ScreenPosToBGPos( v1, scale, clipRange );
		// If both sides overflow, the right-edge result overwrites the left one.
		if( v1.x < -569f ) {		// スクリーン座標系の左Left(-569x320)Right(569,320)に対して移動量を計算
			tmp.x = v1.x + 569;
		}
		if( v1.y < -320f ) {
			tmp.y = v1.y + 320f;
		}

		Vector2 v2 = new Vector2( Screen.width, Screen.height );
		v2 = ScreenPosToBGPos( v2, scale, clipRange );
		if( v2.x > 569f ) {
			tmp.x = v2.x - 569;
		}
		if( v2.y > 320f ) {
			tmp.y = v2.y - 320f;
		}

		tmp *= scale;

		m_DraggablePanel.MoveRelative( tmp );		

		// True when the correction is shorter than 1, meaning the requested move needed little or
		// no pulling back.
		return tmp.magnitude < 1f;
	}

	/// <summary>
	/// 移動
	/// </summary>
	/// <param name="move">Move.</param>
	public void SetScroll( Vector2 screenVec ) {
		// BG座標系に起こす
		m_TotalScroll = screenVec;
		// The screen vector is divided by the current scale to give background units. Calling this
		// mid-scroll restarts the timer with the new total.
		m_TotalScroll /= m_ScalingPanel.gameObject.transform.localScale.x;		
		m_State = eState.eAutoScroll;
		m_CurrentScrollTime = 0f;
	}

	/// <summary>
	/// 橋っこ判定
	/// </summary>
	/// <returns><c>true</c> if this instance is touch bound x; otherwise, <c>false</c>.</returns>
	public bool IsTouchBoundX() {
		Vector2 v = new Vector2( 0f, 0f );

		v= ScreenPosToBGPos( v );
		// Maps the left screen edge and then the right edge, at y 0, into background space and
		// compares them against ±559.
		if( v.x <= -559f ) {
			return true;
		}

		v.x = Screen.width;
		v = ScreenPosToBGPos( v );
		if( v.x >= 559f ) {
			return true;
		}

		return false;
	}

	public bool IsTouchBoundY() {
		Vector2 v = new Vector2( 0f, 0f );
		
		v = ScreenPosToBGPos( v );
		if( v.y <= -310f ) {
			return true;
		}
		
		v.y = Screen.height;
		v = ScreenPosToBGPos( v );
		if( v.y >= 310f ) {
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// スクリーン座標をグリッド座標に変換 Grid座標系では小数点はでない
	/// </summary>
	/// <returns>The position to grid position.</returns>
	/// <param name="screenPos">Screen position.</param>
	public Vector2 ScreenPosToGridPos( Vector2 screenPos ) {
		// For example, a background point equal to m_PosOrigin minus (569,320) becomes zero after
		// the shift below, giving grid (0,0); one W step further gives (0,1).
		screenPos = ScreenPosToBGPos( screenPos );							// スクリーン座標から BG座標を求める

		// 座標平行移動
		screenPos -= m_PosOrigin;
		screenPos += new Vector2( 569f, 320f );

		// 座標変換行列の逆行列をかけて座標系を変換させる
		screenPos = m_MatrixGrid.inverse.MultiplyVector( screenPos );

		// 小数点を返さないように
		screenPos.x = Mathf.Floor( screenPos.x );
		// Floor sends negative fractions to -1, so points outside the grid give negative indices,
		// which IsInBounds rejects.
		screenPos.y = Mathf.Floor( screenPos.y );

		return screenPos;
	}

	/// <summary> 
	/// スクリーン座標から、背景の座標系にいれなおす
	/// </summary>
	/// <returns>The position to B GP os.</returns>
	/// <param name="screenPos">Screen position.</param>
	public Vector2 ScreenPosToBGPos( Vector2 screenPos ) {
		var scale = m_ScalingPanel.gameObject.transform.localScale.x;	// pinchで大きくなったり小さくなったりすつから、それさも反映させる
		var clipRange = m_RistrictPanel.clipRange;						// クリッピング範囲を取得
		return ScreenPosToBGPos( screenPos, scale, clipRange );
	}
		public Vector2 ScreenPosToBGPos( Vector2 screenPos, float scale, Vector4 clipRange ) {
			// The result is (pixel-adjusted screen + origin + clip) / scale. At screen 1136x640
			// with an adjustment of 1, clip (0,0) and scale 2, the centre (568,320) maps to (0,0)
			// and the corner (1136,640) to (284,160).
			screenPos *= m_PixelSizeAdjustment;								// OsPanelとピクセル単位が違うから合わせる
			var v = new Vector2( clipRange.x, clipRange.y );				// 移動分を足す
			return ( screenPos + m_ScreenPosOrigin + v ) / scale;			// 移動量とスケール値を割ってあげる
	}

	/// <summary>
	/// 背景の座標から、スクリーン座標にいれなおす
	/// </summary>
	/// <returns>The position to BG position.</returns>
	/// <param name="screenPos">Screen position.</param>
	public Vector2 BGPosToScreenPos( Vector2 screenPos ) {
		var scale = m_ScalingPanel.gameObject.transform.localScale.x;	// pinchで大きくなったり小さくなったりすつから、それさも反映させる
		var clipRange = m_RistrictPanel.clipRange;						// クリッピング範囲を取得
		return BGPosToScreenPos( screenPos, scale, clipRange );
	}
		public Vector2 BGPosToScreenPos( Vector2 bgPos, float scale, Vector4 clipRange ) {
			// Undoes ScreenPosToBGPos step by step in reverse order: multiply by the scale, remove
			// the origin and clip, then divide by the pixel adjustment.
			bgPos *= scale;													// 移動量とスケール値を割った逆をしてあげる
			var v = -m_ScreenPosOrigin;										// OsPanelとピクセル単位が違うから合わせる
			var w = new Vector2( clipRange.x, clipRange.y );
			return ( bgPos + v - w ) / m_PixelSizeAdjustment;				// 移動分を足す
		}

	/// <summary>
	/// Grids the position to B GP os.
	/// </summary>
	/// <returns>The position to B GP os.</returns>
	/// <param name="gridPos">Grid position.</param>
	public Vector2 GridPosToBGPos( Vector2 gridPos ) {
		Vector2 v = Vector2.zero;

		// 行列計算
		v = m_MatrixGrid.MultiplyVector(gridPos);
		v += m_PosOrigin;

		v.x -= 569f;
		v.y -= 320f;
		return v;
	}

	/// <summary>
	/// Grids the position to screen position.
	/// </summary>
	/// <returns>The position to screen position.</returns>
	/// <param name="gridPos">Grid position.</param>
	public Vector2 GridPosToScreenPos( Vector2 gridPos ) {
		Vector2 v = Vector2.zero;

		// Builds x*V + y*W + origin directly from the axes, without the matrix, then passes it
		// straight to BGPosToScreenPos.
		v += m_VAxis * gridPos.x;
		v += m_WAxis * gridPos.y;
		v += m_PosOrigin;

		v = BGPosToScreenPos( v );
		return v;
	}

	/// <summary>
	/// Gets the pixel size adjustment.
	/// </summary>
	/// <returns>The pixel size adjustment.</returns>
	public float GetPixelSizeAdjustment() {
		return m_PixelSizeAdjustment;
	}

	/// <summary>
	/// BGの拡大率を返す.
	/// </summary>
	/// <returns>The BG scale.</returns>
	public float GetBGScale() {
		return m_ScalingPanel.gameObject.transform.localScale.x;
	}

	public GridableObject GetObjectByGridPos( Vector2 gridPos ) {
		// The outer array length bounds both axes because the array is square.
		if( gridPos.x < 0f || gridPos.y < 0f || gridPos.x >= m_GridFilledArray.Length || gridPos.y >= m_GridFilledArray.Length ) {
			return null;
		}
		// Objects are searched only when the cell is eFilled. Footprints come from each object's
		// current position and direction rather than the recorded rect, and the first object in
		// list order that covers the cell wins.
		if( m_GridFilledArray[ (int)gridPos.x ][ (int)gridPos.y ] == eGridState.eFilled ) {
			foreach( GridableObject obj in m_ObjectList ) {
				Vector2 start = obj.GetGridPos();
				// The size is swapped for left-facing objects so it matches the filled cells.
				Vector2 size = obj.GetSize();
				if( obj.GetDirection() == GridableObject.eDirection.eLT || obj.GetDirection() == GridableObject.eDirection.eLB ) {
					size = new Vector2( size.y, size.x );
				}
				Vector2 end = start + size - Vector2.one;
				if( start.x <= gridPos.x && start.y <= gridPos.y && end.x >= gridPos.x && end.y >= gridPos.y ) {
					return obj;
				}
			}
		}

		return null;
	}

	public GridableObject[] GetObjectsByGridPos( Vector2 gridPos ) {
		if( gridPos.x < 0f || gridPos.y < 0f || gridPos.x >= m_GridFilledArray.Length || gridPos.y >= m_GridFilledArray.Length ) {
			return null;
		}
		
		// Collects every covering object, in list order, and returns null rather than an empty
		// array when none match.
		List<GridableObject> gridobj = new List<GridableObject>();

		if( m_GridFilledArray[ (int)gridPos.x ][ (int)gridPos.y ] == eGridState.eFilled ) {
			foreach( GridableObject obj in m_ObjectList ) {
				Vector2 start = obj.GetGridPos();
				Vector2 size = obj.GetSize();
				if( obj.GetDirection() == GridableObject.eDirection.eLT || obj.GetDirection() == GridableObject.eDirection.eLB ) {
					size = new Vector2( size.y, size.x );
				}
				Vector2 end = start + size - Vector2.one;
				if( start.x <= gridPos.x && start.y <= gridPos.y && end.x >= gridPos.x && end.y >= gridPos.y ) {
					gridobj.Add(obj);
				}
			}
		}
		
		if( gridobj.Count > 0 ) {
			return gridobj.ToArray();
		}
		return null;
	}

	public void SetObjectSelectionEnable( bool flag ) {
		// m_ObjectList is null until Setup has run.
		if( m_ObjectList == null ) {
			return;
		}

		foreach( GridableObject obj in m_ObjectList ) {
			obj.collider.enabled = flag;
		}
	}

	/// <summary>
	/// 背景のマネージャー
	/// </summary>
	/// <returns>The B gs prite manager.</returns>
	public void SetupBGManager( BGParam.eID bgID ) {
		// Both overloads set up the background manager and then match the grid line colour to the
		// same background ID.
		var cbgm = m_BGSprite.GetComponent< CastleBGManager >();
		cbgm.Setup( bgID );
		SetCastleLineColor( bgID );
	}

	public void SetupBGManager( CastleDataManager dataManager ) {
		var cbgm = m_BGSprite.GetComponent< CastleBGManager >();
		cbgm.Setup( dataManager );
		SetCastleLineColor( dataManager.bgID );
	}

	public void SetCastleLineColor( BGParam.eID bgID ) {
		m_LineController.SetCastleLineColor( bgID );
	}

	public CastleBGManager GetBGManager() {
		return m_BGSprite.GetComponent< CastleBGManager >();
	}

	public void DispLine() {
		m_LineController.Disp();
	}

	public void HideLine() {
		m_LineController.Hide();
	}

	public bool IsPinching() {
		return m_bPinchGesture;
	}

	/// <summary>
	/// 配置しているオブジェクトを全て削除する（デバッグ用）
	/// </summary>
	public void DebugAllErase() {
		// Every cell is reset to eEmpty, including cells that ChangeGridSize had disabled.
		foreach( GridableObject obj in m_ObjectList ) {
			Destroy ( obj.gameObject );
		}
		m_ObjectList.Clear();
		m_PutCellsDic.Clear();
		
		for( int i = 0; i < m_GridFilledArray.Length; i++ ) {
			for( int j = 0; j < m_GridFilledArray[i].Length; j++ ) {
				m_GridFilledArray[i][j] = eGridState.eEmpty;
			}
		}
	}

	/// <summary>
	/// Gets the draggable panel.
	/// </summary>
	/// <returns>The draggable panel.</returns>
	public UIDraggablePanel GetDraggablePanel() {
		// BGにアタッチしているから、直接返して構わないとおもう
		return m_DraggablePanel;
	}
	
	/// <summary>
	/// Defaults to e18SquereNoMask, the value 0, which matches none of the branches below.
	/// </summary>
	private eGridSize m_DebugGS;
	
	public void DebugChangeGridSize( bool bNext, UILabel terop ) {
		// クリアしておく
		DebugAllErase();
		Setup();
		m_ObjectBuilder.SendMessage( "Start", SendMessageOptions.DontRequireReceiver );
		
		if( m_DebugGS == eGridSize.eDefault ) {
			// 20 - 20 の範囲の店
			for( int i = 0; i < m_GridFilledArray.Length; i++ ) {
				for( int j = 0; j < m_GridFilledArray[i].Length; j++ ) {
					// Disables every cell whose x index is 16 or more, leaving 16 enabled columns
					// in x.
					if( i >= 16 ) {
						m_GridFilledArray[i][j] = eGridState.eDisable;
					}
				}
			}
		} else if( m_DebugGS == eGridSize.e30Octangle) {
			// 30 * 30 の八角形
			for( int i = 0; i < m_GridFilledArray.Length; i++ ) {
				for( int j = 0; j < m_GridFilledArray[i].Length; j++ ) {
					// Disables the cells cut off by four diagonal lines. For example, (0,9) is
					// disabled because 0 + 9 <= 9, while (0,10) stays enabled.
					if( i + j <= 9 || i + j >= 49 || i - j <= -20 || j - i <= -20 ) {
						m_GridFilledArray[i][j] = eGridState.eDisable;
					}
				}
			}
		} else if( m_DebugGS == eGridSize.e20Octangle) {
			// 20 * 20 の八角形
			for( int i = 0; i < m_GridFilledArray.Length; i++ ) {
				for( int j = 0; j < m_GridFilledArray[i].Length; j++ ) {
					if( i + j <= 5 || i + j >= 33 || i - j <= -14 || j - i <= -14 ) {
						m_GridFilledArray[i][j] = eGridState.eDisable;
					}
				}
			}
		} else if( m_DebugGS == eGridSize.e25Octangle) {
			// 25 * 25 の八角形
			for( int i = 0; i < m_GridFilledArray.Length; i++ ) {
				for( int j = 0; j < m_GridFilledArray[i].Length; j++ ) {
					if( i + j <= 7 || i + j >= 41 || i - j <= -17 || j - i <= -17 ) {
						m_GridFilledArray[i][j] = eGridState.eDisable;
					}
				}
			}
		} else if( m_DebugGS == eGridSize.e40Octangle) {
			// 40 * 40 の八角形
			for( int i = 0; i < m_GridFilledArray.Length; i++ ) {
				for( int j = 0; j < m_GridFilledArray[i].Length; j++ ) {
					if( i + j <= 12 || i + j >= 66 || i - j <= -27 || j - i <= -27 ) {
						m_GridFilledArray[i][j] = eGridState.eDisable;
					}
				}
			}
		} else if( m_DebugGS == eGridSize.eRectangle) {
			for( int i = 0; i < m_GridFilledArray.Length; i++ ) {
				for( int j = 0; j < m_GridFilledArray[i].Length; j++ ) {
					// Keeps only y indices 4 to 23 enabled, across every x.
					if( j <= 3 || j >= 24) {
						m_GridFilledArray[i][j] = eGridState.eDisable;
					}
				}
			}
		}
	}
}
