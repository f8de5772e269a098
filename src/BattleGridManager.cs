using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バトル用Grid管理.
/// </summary>
public class BattleGridManager : MonoBehaviour
{
	/// <summary>
	/// 背景の最小倍率.
	/// </summary>
	public const float BG_MIN_SCALE = 2.0f;

	/// <summary>
	/// 背景の最大倍率.
	/// </summary>
	public const float BG_MAX_SCALE = 6.0f;

	/// <summary>
	/// ダンピングが掛かる倍率.
	/// </summary>
	public const float BG_DAMP_SCALE = 0.0f;

	public const int BG_WIDTH = 1138;
	public const int BG_HEIGHT = 640;
	
	/// <summary>
	/// グリッドの状態.
	/// </summary>
	public enum eGridState
	{
		eEmpty,
		eFilled,
		eDisable
	};
	
	/// <summary>
	/// マネージャーのステート.
	/// </summary>
	private enum eState
	{
		Setup,
		Main,
		AutoScroll,
	};

	/// <summary>
	/// 現在のステート.
	/// </summary>
	private eState m_State;

	/// <summary>
	/// BGObject Build生成クラス.
	/// </summary>
	public BattleObjectBuilder m_ObjectBuilder { get; set; }

	/// <summary>
	/// スクリーンの中心から背景画像の中心点を合わせた時の差のベクトル.
	/// </summary>
	private Vector2 m_posOrigin = Vector2.zero;
	private Vector2 m_ScreenCenter;
	private float m_PixelSizeAdjustment = 1f;
	private float m_InitialScale = 1f;

	/// <summary>
	/// 最小スケールになったらフラグを使って一定倍率まで下がるダンピングを掛ける.
	/// </summary>
	private bool m_bDamping; 
	
	private Vector2 m_ScreenPosOrigin = Vector2.one;

	public bool m_calibration = false;
#region Public_variable 
	/// <summary>
	/// Grid の X要素数.
	/// </summary>
	public int gridX{get; private set;}

	/// <summary>
	/// Grid の Y要素数.
	/// </summary>
	public int gridY {get; private set;}
	
	/// <summary>
	/// Grid のX軸.
	/// </summary>
	public Vector2 xAxis {get; private set;}

	/// <summary>
	/// Grid のY軸.
	/// </summary>
	public Vector2 yAxis {get; private set;}
	
	/// <summary>
	/// Grid の厚み
	/// </summary>
	public Vector2 thickness {get; private set;}
	
	/// <summary>
	/// 背景Spriteを除いた位置関係を調整する親root　
	/// </summary>
	public UIPanel m_RistrictPanel;

	/// <summary>
	/// 背景Spriteを含めたスケーリングするための親root.
	/// </summary>
	public UIPanel m_zoomRoot;

	/// <summary>
	/// 背景Spriteのみスケーリングする.
	/// </summary>
	public Transform m_bgScaleRoot;

	public GameObject m_BGSprite = null;
	private UIDraggablePanel m_DraggablePanel;
	
	/// <summary>
	/// 背景の限界土地 背景のサイズがバウンディングボックスのサイズになる.
	/// </summary>
	public float boundingBoxW{ get; set; }
	public float boundingBoxH{ get; set; }

	/// <summary>
	/// 現在の倍率 背景のスケール * すべての親のスケール を返してくれる　ないなら1が返る.
	/// </summary>
	public float currentScale { get { return this.m_zoomRoot.transform.localScale.x * m_bgScaleRoot.localScale.x; } }

	/// <summary>
	/// 強制位置調整的なコード拒否する.
	/// </summary>
	private bool m_noClipAdjust;

	public bool NoClipAdjust
	{
		get{return m_noClipAdjust;}
		set{m_noClipAdjust = value;}
	}
#endregion

	/// <summary>
	/// 一つの要素の大きさ.
	/// </summary>
	public Vector2 gridSize{get{return m_gridSideSize;}}
	private Vector2 m_gridSideSize;

	/// <summary>
	/// 配置されているオブジェクトのリスト.
	/// </summary>
	private List<GridableObject> m_ObjectList;

	/// <summary>
	/// ドラッグジェスチャー検出.
	/// </summary>
	private bool m_bDragGesture;

	/// <summary>
	/// ピンチジェスチャー検出.
	/// </summary>
	private bool m_bPinchGesture;

	/// <summary>
	/// 現在のスクロールにかかっている時間.
	/// </summary>
	private float m_CurrentScrollTime;

	/// <summary>
	/// スクロールに掛け得る時間.
	/// </summary>
	private float m_ScrollTime = 0.1f;

	/// <summary>
	/// スクロールに掛ける移動量.
	/// </summary>
	private Vector2 m_TotalScroll = Vector2.zero;

	
	//! CastleShutterManager debug
	public CastleShutterManager m_ShutterManager;
	//---------------------------------------------------------------
	//	初期化.
	//---------------------------------------------------------------
	void Awake()
	{
		this.m_ObjectBuilder = this.GetComponentInChildren<BattleObjectBuilder>();
		m_noClipAdjust = false;
	}
	
	public void Setup(int gridX, int gridY, float bgScale, float chipScale)
	{
		this.gridX = gridX;
		this.gridY = gridY;
		
		this.m_ScreenCenter = new Vector2(Screen.width, Screen.height);
		this.m_ScreenCenter *= 0.5f;
		SetSize(bgScale, chipScale);
		//! BGパネルのクリッピングサイズ調整.
		m_RistrictPanel.GetComponent<BGPanelClipingSizeAdjuster>().AdjustClipingSize();
		m_PixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(this.gameObject);
		
		m_ObjectList = new List<GridableObject>();
		
		m_bPinchGesture = false;
		m_InitialScale = 1.0f;
		
		m_DraggablePanel = m_RistrictPanel.GetComponent<UIDraggablePanel>();

		this.m_bDamping = false;
		
		this.m_ScreenPosOrigin = -this.m_ScreenCenter;
		this.m_ScreenPosOrigin *= m_PixelSizeAdjustment;
		
		m_zoomRoot.transform.localScale = Vector3.one;
		CalcBoundary();	// バウンディングボックス計算.
		// 座標調整.
		ResetPos();

		this.m_State = eState.Main;
	}
	/// <summary>
	/// ステージの大きさを決めて調整する.
	/// </summary>
	/// <param name="bgScale">Bg scale.</param>
	/// <param name="ChipScale">Chip scale.</param>
	public void SetSize(float bgScale, float chipScale)
	{
		this.m_bgScaleRoot.localScale = new Vector3(bgScale, bgScale, 1f);

		xAxis = BattleUtil.gridXAxis / bgScale * chipScale;
		yAxis = BattleUtil.gridYAxis / bgScale * chipScale;
		thickness = BattleUtil.gridThickness / bgScale * chipScale;
		
		m_gridSideSize.x = xAxis.magnitude;
		m_gridSideSize.y = yAxis.magnitude;

		Vector2 gridOrigin = new Vector2(gridX / 2f, gridY / 2f);
		this.m_posOrigin = -xAxis * gridOrigin.x + -yAxis * gridOrigin.y; 
		CalcBoundary();	// バウンディングボックス計算.
	}

	/// <summary>
	/// メイン更新.
	/// </summary>
	public void UpdateMain()
	{
		this.m_bDamping = false;

		if (this.m_noClipAdjust)
		{
			// adjustを拒否
			return ;
		}


		switch (m_State)
		{
		case eState.Main:
			if (m_calibration)
			{
				return ;
			}
			// ピンチしていない時のスケール調整.
			if (!m_bPinchGesture)
			{

				Vector3 backScale = this.m_zoomRoot.transform.localScale * this.m_bgScaleRoot.localScale.x;
				float scale = currentScale;
				// 最小倍率を切っている場合
				if(scale < BG_MIN_SCALE)
				{
					scale += 0.01f;
					if (scale > BG_MIN_SCALE)
					{
						scale = BG_MIN_SCALE;
					}
					Scaling(scale, this.m_ScreenCenter);
					this.m_bDamping = true;
				}
				// 最大倍率を超えている場合
				else if (scale > BG_MAX_SCALE)
				{
					scale -= 0.06f;
					if (scale < BG_MAX_SCALE)
					{
						scale = BG_MAX_SCALE;
					}
					Scaling(scale, this.m_ScreenCenter);
					this.m_bDamping = true;
				}
			}

			// 画面がグリッド範囲から出ているか確認.
			// 移動させる.
			if (!m_bDragGesture && !m_bPinchGesture )
			{
				// 論理座標を実座標に変換.
				Vector2 RightPos = GridPosToBGPos(new Vector2(gridX, 0)) * currentScale + new Vector2(200f, 0);
				Vector2 LeftPos = GridPosToBGPos(new Vector2(0 , gridY)) * currentScale + new Vector2(-200f, 0);
				Vector2 UpPos = GridPosToBGPos(new Vector2(0, 0)) * currentScale + new Vector2(0, -200f);
				Vector2 DownGridPos = GridPosToBGPos(new Vector2(gridX, gridY)) * currentScale + new Vector2(0, 200f);
				
				Vector2 cross;
				Vector4 clipRange = m_RistrictPanel.clipRange;
				Vector2 clingOffset = new Vector2(0, 0);
				// 右寄りのグリッド.
				Vector2 focusPos = new Vector2(clipRange.x, clipRange.y);
				if (focusPos.x >= DownGridPos.x && focusPos.y >= RightPos.y)
				{
					cross = GetCross(RightPos, DownGridPos, focusPos);
					if (focusPos.y > cross.y || focusPos.x > cross.x)
					{
						clingOffset = focusPos - cross;
					}
				}
				// 左寄りのグリッド.
				else if (focusPos.x >= UpPos.x && focusPos.y <= RightPos.y)
				{
					cross = GetCross(RightPos, UpPos, focusPos);
					if (focusPos.y < cross.y || focusPos.x > cross.x)
					{
						clingOffset = focusPos - cross;
					}
				}
				// 下寄りのグリッド.
				else if (focusPos.x <= DownGridPos.x && focusPos.y >= LeftPos.y)
				{
					cross = GetCross(LeftPos, DownGridPos, focusPos);
					if (focusPos.y > cross.y || focusPos.x < cross.x)
					{
						clingOffset = focusPos - cross;
					}
				}
				// 上寄りのグリッド.
				else if (focusPos.x <= UpPos.x && focusPos.y <= LeftPos.y)
				{
					cross = GetCross(LeftPos, UpPos, focusPos);
					if (focusPos.y < cross.y || focusPos.x < cross.x)
					{
						clingOffset = focusPos - cross;
					}
				}
				
				if (clingOffset.x == 0 && clingOffset.y == 0)
				{
					return ;
				}

				float amout = m_DraggablePanel.momentumAmount;
				m_DraggablePanel.currentMomentum = Vector3.zero;
				this.Move(clingOffset);
			}
			break;
		case eState.AutoScroll:
			float scrollTimeDelta;
			scrollTimeDelta = Time.deltaTime;
			m_CurrentScrollTime += scrollTimeDelta;
			
			if (m_CurrentScrollTime > m_ScrollTime)
			{
				scrollTimeDelta -= (m_CurrentScrollTime - m_ScrollTime);
				m_CurrentScrollTime = m_ScrollTime;
				// 終わったら戻す.
				m_State = eState.Main;
			}
			
			Vector2 move = m_TotalScroll * (scrollTimeDelta / m_ScrollTime);
			Vector2 thresholdBound = Vector2.zero;
			thresholdBound.x = (boundingBoxW * currentScale - Screen.width * m_PixelSizeAdjustment) / 2f ;
			const float boundingdamp = 0f; // めっちゃおおきくするとほかのダンピングとぶつかってへんなことになるらしい.
			thresholdBound.x -= boundingBoxW * boundingdamp / 2f ;
			//If our bounding box is too small, don't let dampening get beyond the normal bounds
			if (thresholdBound.x < 0f )
			{
				thresholdBound.x = 0f;
			}
			
			thresholdBound.y = (boundingBoxH * currentScale - Screen.height * m_PixelSizeAdjustment) / 2f ;
			thresholdBound.y -= boundingBoxH * boundingdamp / 2f ;
			//If our bounding box is too small, don't let dampening get beyond the normal bounds
			if (thresholdBound.y < 0f)
			{
				thresholdBound.y = 0f;
			}
			
			Vector4 clipRange2 = m_RistrictPanel.clipRange;	// clipping area range.
			clipRange2.x -= move.x; // 移動量をクリップ位置に合わせる.
			clipRange2.y -= move.y;
			
			if (clipRange2.x > thresholdBound.x)
			{
				move.x -= (thresholdBound.x - clipRange2.x);
			}
			else if (clipRange2.x < -thresholdBound.x)
			{
				move.x -= (-thresholdBound.x - clipRange2.x);
			}
			
			if (clipRange2.y > thresholdBound.y)
			{
				move.y -= (thresholdBound.y - clipRange2.y);
			}
			else if (clipRange2.y < -thresholdBound.y)
			{
				move.y -= (-thresholdBound.y - clipRange2.y);
			}
			
			Move(move);
			break;
		}
	}

	/// <summary>
	/// オブジェクトをGridableObjリストに登録する.
	/// </summary>
	/// <param name="gridableObj">Griddable object.</param>
	public void AddObject(GridableObject gridableObj)
	{
		if (IsPuttable(gridableObj))
		{
			// 新しい座標かつ、同じオブジェクトが存在する場合は削除.
			if (m_ObjectList.Contains(gridableObj))
			{
				RemoveObject(gridableObj);
			}

			m_ObjectList.Add(gridableObj);
			ChangeGridFilledArray(gridableObj, true);
		}
	}

	/// <summary>
	/// オブジェクトをGridableObjリストから削除する.
	/// </summary>
	/// <param name="gridableObj">Griddable object.</param>
	public void RemoveObject(GridableObject gridableObj)
	{
		m_ObjectList.Remove(gridableObj);
		ChangeGridFilledArray(gridableObj, false);
	}

	/// <summary>
	/// GridableObjectListの状態を変化させる.
	/// </summary>
	/// <param name="griddableObj">Griddable object.</param>
	/// <param name="bPut">追加か削除か.</param>
	private void ChangeGridFilledArray(GridableObject griddableObj, bool bPut)
	{
		Vector2 gridPos = griddableObj.GetGridPos();
		Vector2 size = griddableObj.GetSize();
		
		// 角度が違えば横幅縦幅も変わる.
		if ((griddableObj.GetDirection() == GridableObject.eDirection.eRT) ||
		    ((griddableObj.GetDirection() == GridableObject.eDirection.eLB)))
		{
			float reserve = size.x;
			size.y = size.x;
			size.y = reserve;
		}
	}
	
	/// <summary>
	/// GridableObjectの配列を返す.
	/// </summary>
	public GridableObject[] GetObjectArray()
	{
		if (m_ObjectList == null)
		{
			return null;
		}
		return m_ObjectList.ToArray();
	}

	/// <summary>
	/// そのオブジェクトが存在しているかを確認する.
	/// </summary>
	/// <returns>The exist object.</returns>
	/// <param name="gridableObj">Griddable object.</param>
	public bool IsExistObject(GridableObject griddableObj)
	{
		return m_ObjectList.Contains(griddableObj);
	}


	/// <summary>
	/// 設置可能かどうか確認する.
	/// </summary>
	/// <returns><c>true</c>, if puttable is available, <c>false</c> otherwise.</returns>
	/// <param name="gridableObj">Griddable object.</param>
	public bool IsPuttable(GridableObject gridableObj)
	{
		return IsPuttable(gridableObj.GetGridPos(), gridableObj.GetSize(), gridableObj.GetDirection());
	}

	/// <summary>
	/// オブジェクトを設置できるかどうか.
	/// </summary>
	/// <returns><c>true</c>, if puttable is available, <c>false</c> otherwise.</returns>
	/// <param name="gridPos">Grid position.</param>
	/// <param name="griddableObj">Griddable object.</param>
	public bool IsPuttable(Vector2 gridPos, Vector2 size, GridableObject.eDirection direction)
	{
		if (!IsInBounds(gridPos, size, direction))
		{
			return false;
		}

		if ((direction == GridableObject.eDirection.eRT) ||
		    ((direction == GridableObject.eDirection.eLB)))
		{
			float reserve = size.x;
			size.y = size.x;
			size.y = reserve;
		}
		
		return true;
	}

	/// <summary>
	/// 本体かどうかを取得する.
	/// </summary>
	/// <returns><c>true</c> if this instance is core the specified gridPos; otherwise, <c>false</c>.</returns>
	/// <param name="gridPos">Grid position.</param>
	public bool IsInTower(Vector2 gridPos)
	{
		if (gridPos.x < 0 || gridPos.y < 0)
		{
			return false;
		}
		foreach (GridableObject refObj in m_ObjectList)
		{
			if (refObj is BattleBuildingObject)
			{
				BattleBuildingObject buildingRefObj = (refObj as BattleBuildingObject);

				Vector2 objgridPos = refObj.GetGridPos();
				Vector2 gridMiddlePos = (objgridPos + refObj.GetSize()) - Vector2.one;
				if ((objgridPos.x <= gridPos.x) && 
				    (objgridPos.y <= gridPos.y) &&
				    (gridMiddlePos.x >= gridPos.x) &&
				    (gridMiddlePos.y >= gridPos.y))
				{
					if (buildingRefObj.hidden)
					{
						return false;
					}
					if (buildingRefObj.IsBuildingFinished())
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// グリッド内に収まっているかどうか.
	/// </summary>
	/// <returns><c>true</c>, if in bounds is fit, <c>false</c> otherwise.</returns>
	/// <param name="gridableObj">Griddable object.</param>
	public bool IsInBounds(GridableObject gridableObj)
	{
		return IsInBounds(gridableObj.GetGridPos(), gridableObj.GetSize(), gridableObj.GetDirection());
	}

	/// <summary>
	/// グリッド内に収まっているかどうか.
	/// </summary>
	/// <returns><c>true</c>, if in bounds is fit, <c>false</c> otherwise.</returns>
	/// <param name="gridPos">Grid position.</param>
	/// <param name="griddableObj">Griddable object.</param>
	public bool IsInBounds(Vector2 gridPos, Vector2 size, GridableObject.eDirection direction)
	{
		if ((direction == GridableObject.eDirection.eRT) ||
		    ((direction == GridableObject.eDirection.eLB)))
		{
			float reserve = size.x;
			size.x = size.y;
			size.y = reserve;
		}

		// 範囲外.
		if (gridPos.x < 0 || gridPos.y < 0 || (int)gridPos.x + (int)size.x > gridX  ||  (int)gridPos.y + (int)size.y > gridY)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// 建物ObjectをHideする.
	/// </summary>
	public void HideBuildingObjects()
	{
		foreach (GridableObject refObj in m_ObjectList)
		{
			if (refObj is BattleBuildingObject)
			{
				BattleBuildingObject buildingRefObj = (refObj as BattleBuildingObject);
				if (buildingRefObj != null)
				{
					buildingRefObj.hidden = true;
				}
			}
		}
	}

	/// <summary>
	/// 建設物の全オブジェクトを返す.
	/// </summary>
	/// <returns>The building objects.</returns>
	public List<BattleBuildingObject> GetBuildingObjects()
	{
		List<BattleBuildingObject> retBuildingList = new List<BattleBuildingObject>();

		foreach (GridableObject refObj in m_ObjectList)
		{
			if (refObj is BattleBuildingObject)
			{
				retBuildingList.Add(refObj as BattleBuildingObject);
			}
		}
		return retBuildingList;
	}


	/// <summary>
	/// ドラッグジェスチャーON.
	/// </summary>
	private void OnPressBG()
	{
		m_bDragGesture = true;
	}

	/// <summary>
	/// ドラッグジェスチャーOFF.
	/// </summary>
	private void OnReleaseBG()
	{
		m_bDragGesture = false;
	}

	/// <summary>
	/// ピンチジェスチャー.
	/// </summary>
	/// <param name="pinchListener">Pinch listener.</param>
	private void OnPinchBG(PinchEventListner pinchListener)
	{
		if (this.m_bDamping || this.NoClipAdjust)
		{
			// ダンピング中は処理しない.
			return ;
		}
		if (pinchListener.GetInitialPinchDist() <= 0)
		{
			return ;
		}
		if (pinchListener.GetPinchRatio() < 0)
		{
			m_bPinchGesture = false;
			return ;
		}
		if (!m_bPinchGesture)
		{
			m_bPinchGesture = true;
			m_InitialScale = currentScale;
		}
		float scale = m_InitialScale * Mathf.Pow(pinchListener.GetPinchRatio(), 1.5f);
		Scaling(scale, pinchListener.GetFocusPos());
	}


	/// <summary>
	/// 最大と最小とかでスケーリング処理を行う.
	/// </summary>
	/// <param name="nextScale">Next scale.</param>
	/// <param name="focusPos">Focus position.</param>
	public void Scaling(float nextScale, Vector2 focusScreenPos)
	{
		// スケールチェック.
		if (nextScale < BG_MIN_SCALE || nextScale > BG_MAX_SCALE)
		{
			return ;
		}
		
		float currentScale = this.currentScale;
		Vector3 scaleVec = (Vector3.one * nextScale) / m_bgScaleRoot.localScale.x;
		scaleVec.z = 1;	// z軸の値はスケールしない.
		this.m_zoomRoot.transform.localScale = scaleVec;
		
		CalcBoundary();
		
		Vector4 clipRange = m_RistrictPanel.clipRange;
		
		// こことこことの差分を移動量に変換する.
		Vector2 bgFocusPos = ScreenPosToBGPos(focusScreenPos, currentScale, clipRange);
		Vector2 newBgFocusPos = ScreenPosToBGPos(focusScreenPos, nextScale, clipRange);
		
		Vector2 bgDiff = newBgFocusPos - bgFocusPos;
		Move(bgDiff * this.currentScale);
		
	}
	
	/// <summary>
	/// グリッドの限界土地を計算する.
	/// </summary>
	private void CalcBoundary()
	{
		Vector2 RightgridPos = GridPosToBGPos(new Vector2(gridX, 0));
		Vector2 LeftgridPos  = GridPosToBGPos(new Vector2(0, gridY));
		Vector2 UpgridPos    = GridPosToBGPos(new Vector2(0, 0));
		Vector2 downgridPos  = GridPosToBGPos(new Vector2(gridX, gridY));
		
		this.boundingBoxW = (Mathf.Abs(RightgridPos.x - LeftgridPos.x) + Screen.width * m_PixelSizeAdjustment / currentScale);
		this.boundingBoxH = (Mathf.Abs(downgridPos.y - UpgridPos.y) + Screen.height * m_PixelSizeAdjustment / currentScale);
	}
	
	/// <summary>
	/// 座標を任意に移動する.
	/// </summary>
	/// <param name="move">Move.</param>
	public bool Move(Vector2 move)
	{
		if (move.x == 0f && move.y == 0f)
		{
			return false;
		}
		m_DraggablePanel.MoveRelative(move);

		return true;
	}
	
	/// <summary>
	/// 座標を0位置へ.
	/// </summary>
	public void ResetPos()
	{
		m_DraggablePanel.transform.localPosition = Vector3.zero;
		Vector4 clipRange = m_RistrictPanel.clipRange;
		clipRange.x = clipRange.y = 0;
		m_RistrictPanel.clipRange = clipRange;
	}
	
	/// <summary>
	/// スクロールを設定.
	/// clipRangeで指定しているスクリーンを動かして指定したスクロールを再現する.
	/// </summary>
	/// <param name="scroll">Scroll.</param>
	public void SetScroll(Vector2 screenVec)
	{
		Vector4 clipRage = m_RistrictPanel.clipRange;
		m_TotalScroll = screenVec;
		m_TotalScroll /= this.currentScale;
		
		m_State = eState.AutoScroll;
		m_CurrentScrollTime = 0;
	}

	/// <summary>
	/// スクリーン座標からグリッド座標に変換.
	/// </summary>
	/// <returns>The position to grid position.</returns>
	/// <param name="screenPos">Screen position.</param>
	public Vector2 ScreenPosToGridPos(Vector2 screenPos)
	{
		Vector2 bgPos = ScreenPosToBGPos(screenPos);
		
		bgPos -= m_posOrigin;
		bgPos -= thickness;
		
		float gridX = (bgPos.x*(xAxis.y) - bgPos.y*(yAxis.x)) / (-(xAxis.y*yAxis.x) + xAxis.x*yAxis.y);
		float gridY = (bgPos.x*(yAxis.y) - bgPos.y*(xAxis.x)) / (-(yAxis.y*xAxis.x)  + yAxis.x*xAxis.y);
		
		if (gridX < 0)
		{
			gridX -= 1;
		}
		if (gridY < 0)
		{
			gridY -= 1;
		}
		return new Vector2((int)gridX, (int)gridY);
	}

	/// <summary>
	/// 背景画像座標をグリッド座標に変換する.
	/// </summary>
	/// <returns>The position to grid position.</returns>
	/// <param name="bgPos">BG position.</param>
	public Vector2 BGPosToGridPos(Vector2 bgPos)
	{
		
		bgPos -= m_posOrigin;
		bgPos -= thickness;
		
		float gridX = (bgPos.x*(xAxis.y) - bgPos.y*(yAxis.x)) / (-(xAxis.y*yAxis.x) + xAxis.x*yAxis.y);
		float gridY = (bgPos.x*(yAxis.y) - bgPos.y*(xAxis.x)) / (-(yAxis.y*xAxis.x)  + yAxis.x*xAxis.y);
		
		// 負値だと座標が0進法からずれるための補正式.
		if (gridX < 0)
		{
			gridX -= 1;
		}
		if (gridY < 0)
		{
			gridY -= 1;
		}
		
		return new Vector2((int)gridX, (int)gridY);
	}

	/// <summary>
	/// スクリーン座標から背景画像座標に変換する.
	/// </summary>
	/// <returns>The position to screen position.</returns>
	/// <param name="screenPos">Screen position.</param>
	public Vector2 ScreenPosToBGPos(Vector2 screenPos)
	{
		// クリッピング範囲を取得.
		Vector4 clipRange =  m_RistrictPanel.clipRange;
		
		return ScreenPosToBGPos(screenPos, currentScale, clipRange);
	}

	/// <summary>
	/// スクリーン座標を背景画像座標の変換する.
	/// </summary>
	/// <returns>The position to screen position.</returns>
	/// <param name="screenPos">Screen position.</param>
	public Vector2 ScreenPosToBGPos(Vector2 screenPos, float scale, Vector4 clipRange)
	{
		// ピクセルサイズの差を埋める.
		screenPos *= m_PixelSizeAdjustment;

		Vector2 clipOffset = new Vector2(clipRange.x, clipRange.y);
		return (screenPos + m_ScreenPosOrigin + clipOffset) / scale;
	}

	/// <summary>
	/// 背景画像座標をスクリーン座標に変換する.
	/// </summary>
	/// <returns>The position to screen position.</returns>
	/// <param name="screenPos">Screen position.</param>
	public Vector2 BGPosToScreenPos(Vector2 screenPos)
	{
		// クリッピング範囲を取得.
		Vector4 clipRange = m_RistrictPanel.clipRange;
		return BGPosToScreenPos(screenPos, currentScale, clipRange);
	}

	/// <summary>
	/// 背景座標をスクリーン座標に変換する.
	/// </summary>
	/// <returns>The position to screen position.</returns>
	/// <param name="screenPos">Screen position.</param>
	/// <param name="scale">Scale.</param>
	/// <param name="clipRange">Clip range.</param>
	public Vector2 BGPosToScreenPos(Vector2 bgPos, float scale, Vector4 clipRange)
	{
		bgPos *= scale;
		Vector2 originOffset = -m_ScreenPosOrigin;
		Vector2 clipOffset = new Vector2(clipRange.x, clipRange.y);
		
		return (bgPos + originOffset - clipOffset) / m_PixelSizeAdjustment;
	}

	/// <summary>
	/// グリッド座標から実座標へ.
	/// </summary>
	/// <returns>The real position.</returns>
	/// <param name="gridPos">Grid position.</param>
	public Vector2 GridPosToBGPos(Vector2 gridPos)
	{
		Vector2 retPos = Vector2.zero;
		retPos += xAxis * gridPos.x;
		retPos += yAxis * gridPos.y;
		
		retPos += m_posOrigin;
		
		return retPos;
	}

	/// <summary>
	/// グリッド座標から実座標へ(1象限を基準に計算).
	/// </summary>
	/// <returns>The real position.</returns>
	/// <param name="gridPos">Grid position.</param>
	public Vector2 GridPosToBGPosWithThickness(Vector2 gridPos)
	{
		Vector2 retPos = Vector2.zero;
		retPos += xAxis * gridPos.x;
		retPos += yAxis * gridPos.y;
		
		retPos += m_posOrigin;
		retPos -= thickness; //1象限を設定したいから付けとく.
		
		return retPos;
	}
	
	/// <summary>
	/// グリッド座標からローカル実座標へ.
	/// </summary>
	/// <returns>The real position.</returns>
	/// <param name="gridPos">Griddable.</param>
	public Vector2 GridPosToLocalBGPos(Vector2 gridPos)
	{
		Vector2 retPos = Vector2.zero;
		retPos += xAxis * gridPos.x;
		retPos += yAxis * gridPos.y;
		
		return retPos;
	}
	
	/// <summary>
	/// グリッド座標からスクリーン座標へ.
	/// </summary>
	/// <returns>The real position.</returns>
	/// <param name="gridPos">Grid position.</param>
	public Vector2 GridPosToScreenPos(Vector2 gridPos)
	{
		Vector2 retPos = Vector2.zero;
		retPos += xAxis * gridPos.x;
		retPos += yAxis * gridPos.y;
		
		retPos += m_posOrigin;
		retPos = BGPosToScreenPos(retPos);
		return retPos;
	}

	/// <summary>
	/// ベクトルの向きからDepth値を調整する.
	/// </summary>
	/// <param name="pos">Position.</param>
	public float CalcUnitDepth(Vector2 gridPos)
	{
		Vector2 newPos = yAxis.normalized * (int)gridPos.y + xAxis.normalized * (int)gridPos.x;
		return newPos.y;
	}

	/// <summary>
	/// ベクトルの向きからDepth値を調整する.
	/// </summary>
	/// <param name="pos">Position.</param>
	public int CalcUnitOffsetDepth(Vector2 gridPos)
	{
		Vector2 newPos = yAxis.normalized * gridPos.y + xAxis.normalized * gridPos.x;
		return (int)(newPos.y * 10f);
	}

	/// <summary>
	/// 背景タイルをベクトルの向きからDepth値を調整する.
	/// </summary>
	/// <param name="pos">Position.</param>
	public float CalcMapDepth(Vector2 gridPos)
	{
		Vector2 newPos = Vector2.zero;
		newPos += yAxis.normalized * gridPos.y + xAxis.normalized * gridPos.x;
		return newPos.y + 0.5f ;
	}


	/// <summary>
	/// black curtainが黒塗りの幅がPixelの畳み込み処理の影響がある.
	/// これで補正する必要がある.
	/// </summary>
	/// <returns>The pixel size adjustment.</returns>
	public float GetPixelSizeAdjustment()
	{
		return m_PixelSizeAdjustment;
	}

	/// <summary>
	/// Gets the BG scale.
	/// </summary>
	/// <returns>The BG scale.</returns>
	public float GetBGScale()
	{
		return currentScale;
	}

	/// <summary>
	/// グリッド座標から建物情報を取得したい.
	/// </summary>
	/// <returns>The object by grid position.</returns>
	/// <param name="gridPos">Grid position.</param>
	public GridableObject GetObjectByGridPos(Vector2 gridPos)
	{
		if (gridPos.x < 0 || gridPos.y < 0)
		{
			return null;
		}
		foreach (GridableObject refObj in m_ObjectList)
		{
			Vector2 objgridPos = refObj.GetGridPos();
			Vector2 gridMiddlePos = (objgridPos + refObj.GetSize()) - Vector2.one;
			if ((objgridPos.x <= gridPos.x) && 
			    (objgridPos.y <= gridPos.y) &&
			    (gridMiddlePos.x >= gridPos.x) &&
			    (gridMiddlePos.y >= gridPos.y))
			{
				return refObj;
			}
		}
		
		return null;
	}


	/// <summary>
	/// グリッド座標から建物情報を複数取得したい.
	/// </summary>
	/// <returns>The object by grid position.</returns>
	/// <param name="gridPos">Grid position.</param>
	public GridableObject[] GetObjectsByGridPos(Vector2 gridPos)
	{
		if (gridPos.x < 0 || gridPos.y < 0)
		{
			return null;
		}
		List<GridableObject> retObjList = new List<GridableObject>();
		foreach (GridableObject refObj in m_ObjectList)
		{
			Vector2 objgridPos = refObj.GetGridPos();
			Vector2 gridMiddlePos = (objgridPos + refObj.GetSize()) - Vector2.one;
			if ((objgridPos.x <= gridPos.x) && 
			    (objgridPos.y <= gridPos.y) &&
			    (gridMiddlePos.x >= gridPos.x) &&
			    (gridMiddlePos.y >= gridPos.y))
			{
				retObjList.Add(refObj);
			}
		}
		if (retObjList.Count > 0)
		{
			return retObjList.ToArray();
		}

		return null;
	}

	/// <summary>
	/// 初期配置時にユニットを配置するためにCollisionを無効にする.
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void SetObjectSelectionEnable(bool flag)
	{
		if (m_ObjectList == null)
		{
			return ;
		}
		foreach (GridableObject refObj in m_ObjectList)
		{
			refObj.collider.enabled = flag;
		}
	}

	/// <summary>
	/// BGtextureを変更する.
	/// </summary>
	/// <param name="atlas">Atlas.</param>
	public void SetBGAtlas(UIAtlas atlas)
	{
		UISprite bgSprite = m_BGSprite.GetComponent<UISprite>();
		
		// 初期化.
		bgSprite.atlas = atlas;
		//-------------------
		// テクスチャなのかスプライトなのかを指定する場所を初期スプライトに指定する.
		//-------------------
		this.SetBGTextureName("BackGround_0000000");
	}

	/// <summary>
	/// BGの名を変更する.
	/// </summary>
	/// <param name="name">Name.</param>
	public void SetBGTextureName(string name)
	{
		UISprite bgSprite = m_BGSprite.GetComponent<UISprite>();
		
		bgSprite.spriteName = name;
	}

	/// <summary>
	/// 線分の交点を求める.
	/// </summary>
	/// <returns>The cross.</returns>
	/// <param name="p1">P1.</param>
	/// <param name="p2">P2.</param>
	/// <param name="p">The p.</param>
	private Vector2 GetCross(Vector2 p1, Vector2 p2, Vector3 p)
	{
		float a = (p2.y-p1.y)/(p2.x-p1.x);
		float b = p1.y - a * p1.x;
		
		Vector2 result;
		result.x = (a*(p.y-b) + p.x)/(a*a + 1);
		result.y = (a*a*(p.y-b) + a*p.x)/(a*a+1) + b;
		
		return result;
	}
#if true
	public void DebugAllErase()
	{
		foreach (GridableObject obj in m_ObjectList)
		{
			GameObject.Destroy(obj.gameObject);
		}
		
		m_ObjectList.Clear();
	}
#endif
}
