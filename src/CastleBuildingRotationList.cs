/*
 * Shows a building's allowed facings as a horizontal looping strip of cells, and turns the
 * building to whichever facing sits nearest a base cell. Setup builds one texture entry per
 * direction and sizes the scroller with two blank cells padding each end. It then places the
 * scroll on the building's initial chip state. updateCell fills the visible cells, and UpdateDisp
 * fades and scales them by their distance from the base cell before applying the nearest facing
 * through NextChipState. The decide and cancel buttons only record an answer, which the caller
 * reads with GetAnswer and clears with ResetAnswer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using String = System.String;

public class CastleBuildingRotationList : ListControler {

	// 1行に表示するセル数
	private const int CELLNUM_ICON = 6;
	// セルの大きさ
	private const int CELLHEIGHT_ICON = 85;
	// 1ループあたりのセル数
	private const int CELLMAXPERLINE_ICON = 1;
	// ループでセルを入れ替えるタイミング
	private const int CELLCHANGEOFFSET_ICON = 1;
	// セルの空白の数
	private const int DUMMY_OBJECT_NUM = 2;

	/// <summary>
	/// Alpha runs from 0.5 when a cell is at or beyond the reference distance up to 1.0 when it
	/// sits on the base cell; for a distance ratio of 0.4 it is 0.5 + 0.6 * 0.5 = 0.8.
	/// </summary>
	const float CELL_BASE_ALPHA = 0.5f;
	const float LERP_ALPHA = 0.5f;

	/// <summary>
	/// Scale works the same way, running from 1.0 to 1.5 as a cell nears the base cell.
	/// </summary>
	const float CELL_BASE_SCALE = 1f;
	const float LERP_SCALE = 0.5f;

	/// <summary>
	/// The cell, button and scale-button arrays are indexed in parallel by visible slot, and the
	/// loops read slots 0 to 5, so each needs at least CELLNUM_ICON entries.
	/// </summary>
	[SerializeField]
	public CastleBuildingRotationCell[] m_CellArray;
	[SerializeField]
	public GameObject[] m_ButtonArray;
	[SerializeField]
	public GameObject[] m_ScaleButtonArray;
	[SerializeField]
	public CastleBuildingMenuButtonController m_ButtonDecide;
	[SerializeField]
	public CastleBuildingMenuButtonController m_ButtonCancel;
	
	/// <summary>
	/// This value is what the decide button reports, and SetUseHouju switches it between the two
	/// build answers.
	/// </summary>
	[SerializeField]  
	private CastleBuildingMenuController.eAnswor m_eDecideAnswer = CastleBuildingMenuController.eAnswor.eOK;

	// 向きの数
	private int m_iMaxRotation;
	// 配置物の情報
	private BuildingParam.Element m_BuildingElement;
	// ボタンの応答
	private CastleBuildingMenuController.eAnswor m_eAnswer;
	
	private BuildingObject m_BuildingObject;

	/// <summary>
	/// Holds one entry per direction, indexed by direction number, and updateCell indexes it
	/// directly.
	/// </summary>
	private List<BuildingTexture> m_BuindingTextureList = new List<BuildingTexture>(); 

	private readonly Vector4 CLIPRANGE = new Vector4(0, 0, 0, 425); 

	/// <summary>
	/// The x distance from m_BaseCell to each cell drives the fade, the scale and the choice of the
	/// nearest facing.
	/// </summary>
	public GameObject m_BaseCell;
	public GameObject m_BaseScaleCell;

	/// <summary>
	/// These are the reference distances that UpdateDisp divides by, so Setup must set them before
	/// any styling pass can be meaningful.
	/// </summary>
	private float m_fMinAlphaLength;
	private float m_fMinScaleLength;

	// コンストラクタ
	public CastleBuildingRotationList() {
	}

	/// <summary>
	/// The texture list and m_iMaxRotation must be ready before SetupRoop and UpdateCell, because
	/// updateCell indexes the list by direction.
	/// </summary>
	public void Setup( BuildingObject buildingObject, CastleBuildingMenuController.eAnswor eAnswer = CastleBuildingMenuController.eAnswor.eOK ) {
		m_BuildingObject = buildingObject;
		m_eDecideAnswer = eAnswer;

		ResetAnswer();

		m_BuildingElement = BuildingParam.Get( buildingObject.GetID() );
		if( !m_BuildingElement.m_bDestruct ) {
			// 動かせない配置物は向きを変えられない
			return;
		}

		// 向きを変更する配置物のテクスチャリストを作る
		createBuildingTextureList(buildingObject.GetID());

		// The scroller gets the directions plus two blanks on each side, so four directions give
		// eight items.
		m_iMaxRotation = m_BuildingElement.m_RotateDirection;
		//スクロールの設定を行う
		SetupRoop(m_iMaxRotation + DUMMY_OBJECT_NUM * 2, 5, CELLHEIGHT_ICON, CELLMAXPERLINE_ICON, CELLCHANGEOFFSET_ICON, CLIPRANGE, ScrollType.eHorizontal);

		//初期位置を設定
		float initPos = CELLHEIGHT_ICON * (int)m_BuildingObject.GetInitialChipState();
		m_CurrentScrollValue = initPos;
		m_CurrentLoopNum = (int)(initPos / CELLHEIGHT_ICON);

		UpdateCell();

		EnableDecide();

		// Measured after UpdateCell, so the positions are the laid-out ones. The alpha reference
		// is the distance to slot 4.
		m_fMinAlphaLength = Mathf.Abs(m_BaseCell.transform.position.x - m_CellArray[4].transform.position.x);
		m_fMinScaleLength = Mathf.Abs(m_BaseCell.transform.position.x - m_BaseScaleCell.transform.position.x);
	}

	// 初期化
	public void InitRotation() {

		if( m_BuildingObject == null )
			return;
		
		// Recentres on the building data's current chip state rather than the initial one. It also
		// clears the fit and stores the clip centre on the scroll axis as the old centre.
		float initPos = CELLHEIGHT_ICON * m_BuildingObject.GetBuildingData().chipState;
		m_CurrentScrollValue = initPos;
		m_CurrentLoopNum = (int)(initPos / CELLHEIGHT_ICON);

		updateCell();
		m_DraggablePanel.ResetFinishedFit();

		if (m_eScrollType == ScrollType.eVertical) {
			m_OldClipCenter = m_DraggablePanel.panel.clipRange.y;
		} else if (m_eScrollType == ScrollType.eHorizontal) {
			m_OldClipCenter = m_DraggablePanel.panel.clipRange.x;
		} 
	}

	// 決定可能にする
	public void EnableDecide( List<BuildingObjectList.RegistBuilding> buildingList = null ) {
		// 建設なので、必要な金額を表示する
		int iNum = -1;
		switch( m_eDecideAnswer ) {
		case CastleBuildingMenuController.eAnswor.eBuildHouju:
		{
			BuildingObject objBuilding = m_BuildingObject;
			if( buildingList != null ) {
				iNum = BuildingUtil.CalcHoujuNumForBuilding( BuildingUtil.GetBuildingCost( objBuilding, buildingList ) );
			} else {
				BuildingParam.Element tbl = BuildingParam.Get( objBuilding.GetID() );
				iNum = BuildingUtil.CalcHoujuNumForBuilding( tbl.m_Cost );
			}
			m_ButtonDecide.m_ParamObject.SetActive( true );
			// The cost number is shown red when it exceeds the amount the player holds, and white
			// otherwise.
			if( (iNum) > UserDataManager.Instance.GetPlayerDataManager().ryo )
			{
				m_ButtonDecide.SetNumColor( Color.red );
			}
			else
			{
				m_ButtonDecide.SetNumColor( Color.white );
			}
		}
		break;
		case CastleBuildingMenuController.eAnswor.eBuildRyo:
		{
			BuildingObject objBuilding = m_BuildingObject;
			if( buildingList != null ) {
				iNum = BuildingUtil.GetBuildingCost( objBuilding, buildingList );
			} else {
				BuildingParam.Element tbl = BuildingParam.Get( objBuilding.GetID() );
				iNum = tbl.m_Cost;
			}
			m_ButtonDecide.m_ParamObject.SetActive( true );
			if( (iNum) > UserDataManager.Instance.GetPlayerDataManager().zeni )
			{
				m_ButtonDecide.SetNumColor( Color.red );
			}
			else
			{
				m_ButtonDecide.SetNumColor( Color.white );
			}
		}
		break;
		default:
			m_ButtonDecide.m_ParamObject.SetActive( false );
			break;
		}
		// Setup runs last so that it receives the final answer and cost.
		m_ButtonDecide.Setup( m_eDecideAnswer, iNum );
	}
	// 決定不可能にする
	public void DisableDecide() {
		m_ButtonDecide.Disable();
	}

	// ボタンの応答を取得
	public CastleBuildingMenuController.eAnswor GetAnswer() {
		return m_eAnswer;
	}
	// ボタンの応答をリセット
	public void ResetAnswer() {
		m_eAnswer = CastleBuildingMenuController.eAnswor.eNone;
	}

	/// <summary>
	/// For each slot holding a real direction, the distance ratio is clamped to 1 before it is
	/// turned into alpha and scale. Blank slots keep their look, and the loop stops at the first
	/// slot past the padded range.
	/// </summary>
	public void UpdateDisp() {

		int iCurrentLoopNum = GetCurrentLoopNum();

		for (int i = 0; i < CELLNUM_ICON; ++i) {
			int iLoopNum = i + iCurrentLoopNum;

			if (iLoopNum < DUMMY_OBJECT_NUM) {
				// 空白部分
				continue;
			}
			if (iLoopNum - DUMMY_OBJECT_NUM >= m_iMaxRotation) {
				// 空白部分
				if (iLoopNum < m_iMaxRotation + DUMMY_OBJECT_NUM * 2) {
					// 空白部分
					continue;
				} else {
					// おわり
					break;
				}
			} else {

				float fLength = Mathf.Abs(m_BaseCell.transform.position.x - m_CellArray[i].transform.position.x);
				float fRatioAlpha = fLength / m_fMinAlphaLength;

				if (fRatioAlpha > 1f) {
					fRatioAlpha = 1f;
				}
				float fAlpha = CELL_BASE_ALPHA + (1f - fRatioAlpha) * LERP_ALPHA;
				m_CellArray[i].SetAlpha(fAlpha);

				float fRatioScale = fLength / m_fMinScaleLength;

				if (fRatioScale > 1f) {
					fRatioScale = 1f;
				}
				float fScale = CELL_BASE_SCALE + (1f - fRatioScale) * LERP_SCALE;
				Vector3 vecScale = m_ScaleButtonArray[i].transform.localScale;
				vecScale.x = fScale;
				vecScale.y = fScale;
				m_ScaleButtonArray[i].transform.localScale = vecScale;
			}
		}

		// The nearest facing is applied only when it differs from the current chip state.
		int iChipStateIndex = getMinIndex();
		if (iChipStateIndex != -1) {
			if ((int)m_BuildingObject.GetChipState() != iChipStateIndex) {
				m_BuildingObject.NextChipState((BuildingObject.eConnectChipItem)iChipStateIndex);
			}
		}
	}

	/// <summary>
	/// Finds the clicked slot by matching the sender against m_ButtonArray and takes that cell's
	/// rotation. If it changes the state, it applies it and calls InitRotation to move the scroll.
	/// </summary>
	private void OnClickRotation(GameObject gameObject) {
		int iChipStateIndex = -1;
		int iCurrentLoopNum = GetCurrentLoopNum();
		for (int i = 0; i < CELLNUM_ICON; ++i) {
			if (m_ButtonArray[i] == gameObject) {
				iChipStateIndex = m_CellArray[i].GetRotation();
				break;
			}
		}

		if ((iChipStateIndex >= 0) &&
		    (iChipStateIndex <= m_MaxLoopNum)) {
			if ((int)m_BuildingObject.GetChipState() != iChipStateIndex) {
				m_BuildingObject.NextChipState((BuildingObject.eConnectChipItem)iChipStateIndex);
				InitRotation();
			}
		}
	}

	/// <summary>
	/// Pressing stops a fit that is in progress, so the panel no longer snaps while it is held.
	/// </summary>
	private void OnPressRotation(GameObject gameObject) {
		if( m_DraggablePanel.IsStartFit() ) {
			// フィット中・・・
			m_DraggablePanel.FitOff();
		}
	}
	private void OnReleaseRotation(GameObject gameObject) {

	}

	/// <summary>
	/// This is the base class's refresh hook; after redrawing the cells it applies the nearest
	/// facing again.
	/// </summary>
	protected override void UpdateCell() {
		updateCell ();

		int iChipStateIndex = getMinIndex();
		if (iChipStateIndex != -1) {
			if ((int)m_BuildingObject.GetChipState() != iChipStateIndex) {
				m_BuildingObject.NextChipState((BuildingObject.eConnectChipItem)iChipStateIndex);
			}
		}
	}

	/// <summary>
	/// Item = slot + loop. Items below 2, and from directions+2 to directions+3, are blank cells
	/// with no texture, and items beyond that are hidden. With four directions and loop 3, slots 0
	/// to 5 show directions 1, 2, 3, then a blank, a blank and a hidden cell.
	/// </summary>
	private void updateCell() {

		int iCurrentLoopNum = GetCurrentLoopNum();
		for (int i = 0; i < CELLNUM_ICON; ++i) {
			int iLoopNum = i + iCurrentLoopNum;
			if (iLoopNum < DUMMY_OBJECT_NUM) {
				// 空白部分
				m_CellArray[i].SetDisp(true, m_BuildingElement, m_BuildingObject.GetGridWidth());
			} else if (iLoopNum - DUMMY_OBJECT_NUM < m_iMaxRotation) {
				int iDispLoopNum = iLoopNum - DUMMY_OBJECT_NUM;
				m_CellArray[i].SetDisp(true, m_BuildingElement, m_BuildingObject.GetGridWidth(), iDispLoopNum, m_BuindingTextureList[iDispLoopNum]);
			} else if (iLoopNum < m_iMaxRotation + DUMMY_OBJECT_NUM * 2) {
				// 空白部分
				m_CellArray[i].SetDisp(true, m_BuildingElement, m_BuildingObject.GetGridWidth());
			} else {
				m_CellArray[i].SetDisp(false, null, 0);
			}
		}

		UpdateDisp();
	}
	
	/// <summary>
	/// Returns the direction number of the real cell nearest the base cell along x, or -1 if no
	/// real cell is visible. On a tie the earlier slot wins, because the comparison is strict.
	/// </summary>
	private int getMinIndex() {
		
		int iMinIndex = -1;
		float fMinLength = 0f;
		int iCurrentLoopNum = GetCurrentLoopNum();

		for (int i = 0; i < CELLNUM_ICON; ++i) {
			int iLoopNum = i + iCurrentLoopNum;
			if (iLoopNum < DUMMY_OBJECT_NUM) {
				// 空白部分
				continue;
			}

			if (iLoopNum - DUMMY_OBJECT_NUM < m_iMaxRotation) {
				int iDispLoopNum = iLoopNum - DUMMY_OBJECT_NUM;
				if (iMinIndex == -1) {
					iMinIndex = iDispLoopNum;
					fMinLength = Mathf.Abs(m_BaseCell.transform.position.x - m_CellArray[i].transform.position.x);
				} else {
					float fLength = Mathf.Abs(m_BaseCell.transform.position.x - m_CellArray[i].transform.position.x);
					if (fLength < fMinLength) {
						iMinIndex = iDispLoopNum;
						fMinLength = fLength;
					}
				}
			}
		}

		return iMinIndex;
	}

	/// <summary>
	/// The base ID keeps the tens group and sets the last digit to 1; for example, 57 gives 51,
	/// which is used to look up the direction table. Each direction's ID keeps its own tens group
	/// and takes the original last digit, so a table entry of 62 becomes 67.
	/// </summary>
	private void createBuildingTextureList(BuildingParam.eID buildingID) {
		m_BuindingTextureList.Clear();
		int iBuildingID = (int)buildingID;
		int iBaseBuildingID = (iBuildingID / 10 * 10) + 1;

		BuildingDirectionParam.Element oBuildingDirectionElemnt = BuildingDirectionParam.GetByBuildingID((BuildingParam.eID)iBaseBuildingID);

		for( int i = 0; i < m_BuildingElement.m_RotateDirection; i++ ) {
			int iNextBuildingID = (int)oBuildingDirectionElemnt.m_BuildingIDDictionary[(BuildingObject.eConnectChipItem)i];
			
			iNextBuildingID = (iNextBuildingID / 10 * 10) + (iBuildingID % 10);
			BuildingParam.Element element = BuildingParam.Get((BuildingParam.eID)iNextBuildingID);

			BuildingTexture oBuildingTexture = new BuildingTexture();
			oBuildingTexture.m_BuildingID = (BuildingParam.eID)iNextBuildingID;
			oBuildingTexture.m_TextureName = element.m_BuildingTextureID;
			oBuildingTexture.m_OffsetX = element.m_SpriteOffsetX;
			oBuildingTexture.m_OffsetY = element.m_SpriteOffsetY;
			m_BuindingTextureList.Add(oBuildingTexture);
		}
	}

	/// <summary>
	/// Holds the per-direction ID, texture name and sprite offsets that a cell draws.
	/// </summary>
	public class BuildingTexture {

		public BuildingParam.eID m_BuildingID;
		public String m_TextureName;
		public int m_OffsetX;
		public int m_OffsetY;
	}

	/** キャンセルボタン */
	private void OnClickCancel() {
		m_eAnswer = CastleBuildingMenuController.eAnswor.eCancel;
	}

	/** 決定ボタン */
	private void OnClickDecide() {
		m_eAnswer = m_eDecideAnswer;
	}

	// 宝珠を使って建設する
	public void SetUseHouju(bool bUseHouju) {
		if (m_eDecideAnswer == CastleBuildingMenuController.eAnswor.eBuildRyo &&
		    bUseHouju) {
			m_eDecideAnswer = CastleBuildingMenuController.eAnswor.eBuildHouju;
		} else if (m_eDecideAnswer == CastleBuildingMenuController.eAnswor.eBuildHouju &&
		           !bUseHouju) {
			m_eDecideAnswer = CastleBuildingMenuController.eAnswor.eBuildRyo;
		}
	}
}
