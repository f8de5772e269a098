/*
 * Drives the range-selection workflow of the castle editor: the player widens a box from one
 * building, drags every building overlapping it as a group, and then commits, cancels, destroys or
 * sends the group to storage. The pieces form a state machine. Each per-state method reads a menu
 * or dialog answer and sets State to pick the next step. The registered building list, the grid
 * filled array and the drag range fields are shared by every step. When the group is stored and
 * there is too little room, the flow may first buy extra capacity through a server request and a
 * currency check.
 */
using UnityEngine;
using System.Collections.Generic;
using static GameServer;
using Debug = UnityEngine.Debug;

public partial class CastleMainManager : MonoBehaviour {
	
	/// <summary>
	/// Copies the two selection corners and swaps each axis so begin is never greater than end; for
	/// example begin (5,2) and end (3,4) become begin (3,2) and end (5,4).
	/// </summary>
	private void getGridBeginEndPosFromRB( out Vector2 beginGridPos, out Vector2 endGridPos)
	{
		beginGridPos = m_BeginGridPos;
		endGridPos = m_EndGridPos;
		if( beginGridPos.x > endGridPos.x){
			float tmp = beginGridPos.x;
			beginGridPos.x = endGridPos.x;
			endGridPos.x = tmp;
		}
		if( beginGridPos.y > endGridPos.y){
			float tmp = beginGridPos.y;
			beginGridPos.y = endGridPos.y;
			endGridPos.y = tmp;
		}
	}
	
	/// <summary>
	/// 範囲選択を表示
	/// </summary>
	private void editBuildingRangeSelection()
	{
		// Starts the selection box on the selected building's footprint, inclusive on both ends; a
		// building at (3,4) of size (2,2) gives begin (3,4) and end (4,5).
		m_BuildingMenu.DispRangeSelection();
		m_GridManager.DispLine();
		getBuildingObject().StartRangeSelect();
		
		m_BeginGridPos = getBuildingObject().GetGridPos();
		m_EndGridPos = getBuildingObject().GetGridPos();
		m_EndGridPos.x += getBuildingObject().GetSize().x - 1;
		m_EndGridPos.y += getBuildingObject().GetSize().y - 1;
		
		setDragEndGridPos( m_BeginGridPos, m_EndGridPos);
		
		State = eState.eRangeSelection;
		m_bTouchEnable = true;
	}
	
	/// <summary>
	/// Stores the clamped bounds of the dragged selection, which isInDragEndGridPos tests against
	/// inclusively on both axes.
	/// </summary>
	private void setDragEndGridPos(Vector2 beginGridPos, Vector2 endGridPos)
	{
		m_BeginDragEndGridPos = beginGridPos;
		m_EndDragEndGridPos = endGridPos;
	}
	private bool isInDragEndGridPos(Vector2 gridPos)
	{
		if( gridPos.x >= m_BeginDragEndGridPos.x && gridPos.x <= m_EndDragEndGridPos.x &&
			gridPos.y >= m_BeginDragEndGridPos.y && gridPos.y <= m_EndDragEndGridPos.y)
		{
			return true;
		}
		else{
			return false;
		}
	}

	/// <summary>
	/// 範囲選択中
	/// </summary>
	private void	rangeSelection()
	{
		// Polled while the box is being sized. OK registers the overlapping buildings and then
		// clears their cells from the filled array, so they do not block their own new positions.
		switch( m_BuildingMenu.GetAnswor()){
		default:
			break;
			
		case CastleBuildingMenuController.eAnswor.eOK:
			addRengeSelectionRegist();
			m_bDestructButton = checkDestructButton();
			dispRangeSelectMenu();
			rangeSelectionFilledArray( false);
			State = eState.eRangeSelectionMoveBuilding;
			break;
			
		case CastleBuildingMenuController.eAnswor.eCancel:
			endRangeSelectionCommon();
			getBuildingObject().SetSelected( true);
			m_BuildingMenu.Disp( getBuildingObject(), m_bBuildingStore);
			m_GridManager.HideLine();
			State = eState.eEditBuilding;
			break;
		}
	}
	
	// Rengeselection選択で登録
	private void addRengeSelectionRegist()
	{
		// Normalizes the box and registers each movable building whose footprint touches it. The
		// test keeps the end inclusive and the footprint end exclusive: with box x 2..5, a
		// building at x 5 of width 2 is kept, while one at x 0 of width 2 (cells 0..1) is not.
		Vector2 beginGridPos = Vector2.zero;
		Vector2 endGridPos = Vector2.zero;
		getGridBeginEndPosFromRB( out beginGridPos, out endGridPos);
		
		m_BuildingObjectManager.StartRangeSelectMove( beginGridPos, endGridPos);
		
		clearRangeSelectionRegist();
		BuildingObject[] ary = m_BuildingObjectManager.GetObjectArray();
		foreach( BuildingObject ob in ary){
			if( !ob.IsEnableRangeSelectMove()){
				continue;
			}
			Vector2 vPos = ob.GetGridPos();
			Vector2 vSize = ob.GetSize();
			if( vPos.x <= endGridPos.x && beginGridPos.x < vPos.x + vSize.x &&
				vPos.y <= endGridPos.y && beginGridPos.y < vPos.y + vSize.y)
			{
				m_BuildingObjectList.AddRegistGrid( ob, vPos, true);
				// Grid positions and chip states are buffered before any move, so the cancel path
				// can revert them with AllRevertChipState.
				ob.BufGridPos();
			}
		}
		BuildingObject.AllBufChipState();
	}
	// 登録解除
	private void clearRangeSelectionRegist()
	{
		m_BuildingObjectList.ClearRegistGrid();
	}
	
	/// <summary>
	/// 範囲移動中
	/// </summary>
	private void	rangeSelectMoveBuilding()
	{
		// Polled while the group is being moved. OK commits the move and returns to the state
		// popped from the stack, Cancel puts everything back, Destruct and AddStore open their
		// confirmations, and AddStore shows an error when even the largest capacity cannot hold
		// the group.
		switch( m_BuildingMenu.GetAnswor()){
		case CastleBuildingMenuController.eAnswor.eOK:
			endRangeSelectionCommon();
			// Connections are rebuilt from all objects at their new positions before the cells are
			// marked filled again.
			getBuildingObject().ResetConnectionObjectDictionary( m_BuildingObjectManager.GetObjectArray());
			rangeSelectionFilledArray( true);
			m_GridManager.HideLine();
			getBuildingObject().SetSelected( false);
			eState nextState = m_StateStack.Pop();
			if( nextState == eState.eMain){
				FadeAllButton( false);
				m_SpriteView.spriteName = "UI_main_button_A_02";
			}
			else{
				m_SpriteView.spriteName = "UI_main_button_A_03";
				FadeParam( true);
			}
			FadeMainViewButton( false);
			m_BuildingMenu.Hide();
			clearBuildingList();

			m_NextState = nextState;
			State = eState.eWaitTween;
			break;
			
		case CastleBuildingMenuController.eAnswor.eCancel:
			returnBuldingEditFromRangeSelectionMove();
			break;
			
		case CastleBuildingMenuController.eAnswor.eDestruct:
			if( m_BuildingObjectList.IsFindInvalidDestroyBuilding()){
				openInvalidBuildingConfirm();
				State = eState.eWaitConfirmInvalidBuildingDestroy;
			}
			else{
				openDestructWindow();
				State = eState.eWaitConfirmDestructRangeSelection;
			}
			break;
			
		case CastleBuildingMenuController.eAnswor.eAddStore:
			if( isOverRangeSelectStore()){
				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame);
				m_BuildingMenu.Hide();
				ConfirmWindowLight.DIALOG_ARG arg = new ConfirmWindowLight.DIALOG_ARG();
				arg.m_eType = ConfirmWindowLight.DialogType.eYes;
				arg.m_strText = GameMessage.Get( GameMessage.eID.BuildingText_StoreOver_Text);
				arg.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
				m_Dialog.Setup( arg);
				m_Dialog.Open();
				State = eState.eStoreError;
			}
			else if( m_BuildingObjectList.IsFindInvalidDestroyBuilding()){
				openInvalidStoreBuildingConfirm();
				State = eState.eWaitConfirmInvalidBuildingStore;
			}
			else{
				State = eState.eCheckRangeSelectStore;
			}
			break;
		}
		
		// 背景移動
		if( m_BGMove.magnitude > 1.0f){
			m_GridManager.Move( m_BGMove);
			OnDragBuilding( getBuildingObject().m_ColliderObject);
		}
		else{
			m_BGMove = Vector3.zero;
		}
	}
	
	/// <summary>
	/// 移動キャンセルして建物編集に戻る
	/// </summary>
	private void	returnEditBuilding()
	{
		// Reverts the manager-side range selection and returns to single-building editing with
		// touch disabled.
		endRangeSelectionCommon();
		getBuildingObject().SetSelected( true);
		m_bTouchEnable = false;
		m_GridManager.HideLine();
		m_BuildingMenu.Disp( getBuildingObject(), m_bBuildingStore);
		State = eState.eEditBuilding;
	}
	private void	endRangeSelectionCommon()
	{
		m_BuildingObjectManager.RevertRangeSelect();
	}
	
	/// <summary>
	/// 範囲選択、建物ドラッグ中
	/// </summary>
	private void	dragBuildingRangeSelection( GameObject go)
	{
		// 範囲選択の建物かチェック
		if( !isRangeSelectionBuilding( go)){
			return;
		}
		
		// 移動後のGrid位置が無限スクロールしていない座標になるか調べて制限がある場合は背景を移動する
		Vector2 vpos = getTouchedPos();
		// The touched screen point is corrected by the grab offset and the building size offset
		// before it is mapped to a grid cell.
		vpos += m_vBuildingCenterOffset;
		vpos -= getBuildingSizeOffset();
		Vector2 gridPos = m_GridManager.ScreenPosToGridPos( vpos);
		
		// 中央のGrid位置が画面外の場合
		if( m_GridManager.IsInBounds( gridPos) == false){
			// Outside the grid bounds the pending background scroll is cancelled.
			m_BGMove = Vector2.zero;
		}
		
		// 指定したドラッグイベントによる移動ができるかどうか
		if( isEnableDragMove()){
			
			// 配置後のGrid位置を算出
			gridPos = getRevisionGridPos();
		
			// ドラッグ終了位置Gridと算出したGrid位置の差を計算する
			gridPos = m_GridManager.ClampObjectPos( gridPos, getBuildingObject().GetSize(), GridableObject.eDirection.eLB);
			// Delta between the clamped target cell of the selected building and the original box
			// corner; every registered building and both box corners move by this same amount.
			Vector2 diffPos = new Vector2(0,0);
			diffPos = (Vector2)(gridPos) - (Vector2)(m_BeginGridPos);
			
			// ドラッグする新しい座標を計算
			Vector2 endPos = m_BeginGridPos + diffPos;
			Vector2 begGridPos = m_EndGridPos + diffPos;
			
			// 移動前後の位置のドラッグ限界位置を計算
			Vector2 moveLimitBegGridPos = new Vector2(0f, 0f);
			Vector2 moveLimitEndGridPos = new Vector2(0f, 0f);
			{
				Vector2 vDiffPos = Vector2.zero;
				Vector2 b0 = Vector2.zero;
				Vector2 e0 = Vector2.zero;
				// 動かす前の左下と右上を取得
				getGridBeginEndPosFromRB( out b0, out e0);
				
				// Moved box corners are taken from the normalized original box plus the delta and
				// kept as moveLimit values, because the loop below widens endPos and begGridPos.
				endPos = b0 - vDiffPos + diffPos;
				begGridPos = e0 - vDiffPos + diffPos;
				
				moveLimitBegGridPos = endPos;
				moveLimitEndGridPos = begGridPos;
			}
			
			// 選択中のBuildingObject全部のGrid位置を算出して、gridSelectBeginとgridSelectEndを修正する
			List<BuildingObjectList.RegistBuilding> dragObjectList = m_BuildingObjectList.GetRegisterGridList();
			// Widens the moved box so it also covers the current footprint of every registered
			// building, since a building may reach past the box it was picked with.
			foreach( var ob in dragObjectList){
				BuildingObject objBuilding = ob.m_BuildingObject;
				Vector2 vsbegin = objBuilding.GetGridPos();
				Vector2 vsend = objBuilding.GetGridPos();
				vsend.x += objBuilding.GetSize().x - 1;
				vsend.y += objBuilding.GetSize().y - 1;
				if( endPos.x > vsbegin.x){
					endPos.x = vsbegin.x;
				}
				if( endPos.y > vsbegin.y){
					endPos.y = vsbegin.y;
				}
				if( begGridPos.x < vsend.x){
					begGridPos.x = vsend.x;
				}
				if( begGridPos.y < vsend.y){
					begGridPos.y = vsend.y;
				}
			}
		
			// 算出した位置からグリッド全体のList位置を算出して位置修正する
			Rect rect = getGridRect( endPos, begGridPos, diffPos);
			// ClampObjectRect returns a correction for the widened rectangle. That correction is
			// then added to the unwidened moved box and to the delta, so the whole group stays
			// inside the grid.
			gridPos = m_GridManager.ClampObjectRect( rect);
			endPos = moveLimitBegGridPos;
			begGridPos = moveLimitEndGridPos;
			endPos += gridPos;
			begGridPos += gridPos;
			diffPos += gridPos;
			// ドラッグ座標位置を修正
			setDragEndGridPos( endPos, begGridPos);
			
			
			// 元々接続してある場合 隣の建物と接続するプロパティが変わるので元の状態に戻す
			Dictionary<Vector2, BuildingObject> srcObjectDictionary = new Dictionary<Vector2, BuildingObject>();
			List<BuildingObjectList.RegistBuilding> registObjectList = m_BuildingObjectList.GetRegisterGridList();
			foreach( var ob in registObjectList)
			{
				// Keyed by each building's original grid position; Dictionary.Add throws if two
				// registered entries share a position.
				srcObjectDictionary.Add( ob.m_vGridPos, ob.m_BuildingObject);
			}
			Dictionary<Vector2, BuildingObject> conectionDictionary = BuildingObject.GetConnectDictionary();
			Dictionary<Vector2, BuildingObject> bufConectionDictionary = new Dictionary<Vector2, BuildingObject>();
			// A copy of the shared connection dictionary is taken so that it can be edited freely
			// below and then restored. The drag then changes only chip visuals, not stored
			// connections.
			foreach( var ob in conectionDictionary){
				bufConectionDictionary.Add( ob.Key, ob.Value);
			}
			foreach( var ob in srcObjectDictionary){
				// In automatic connect mode, each connectable registered building is taken out of
				// the connection dictionary at its old position, and idle ones have their
				// direction re-applied.
				if( !SystemDataManager.Instance.manualConnect && ob.Value.IsConnect()){
					if( conectionDictionary.ContainsValue( ob.Value)){
						conectionDictionary.Remove( ob.Key);
					}
					if( ob.Value.GetState() == BuildingObject.eState.eIdle){
						ob.Value.SetDirection( ob.Value.GetDirection(), true);
					}
				}
			}
			
			// n-選択中のオブジェクトで接続するものは周りのチップを修正する、ネットワーク接続情報はそのままの情報で修正する為ClearChipが起動しない
			foreach( var ob in srcObjectDictionary)
			{
				if( !SystemDataManager.Instance.manualConnect && ob.Value.IsConnect()){
					BuildingParam.Element be = BuildingParam.Get( ob.Value.GetID());
					// Neighbours of buildings with a rotate direction of 48 or 2 have their chips
					// updated before the move.
					if( be.m_RotateDirection == 48 || be.m_RotateDirection == 2){
						// このコネクションを取ったことで周りのオブジェクトの接続がとれなくなる可能性を修正する
						ob.Value.UpdateSurroundChip( false, false, null);
					}
				}
			}
			
			// 選択してあるBuildingObjectのGridPosを仮の位置情報で更新する
			foreach( var ob in registObjectList)
			{
				// Positions set here are tentative: original position plus the corrected delta.
				ob.m_BuildingObject.SetGridPosForRangeSelection( ob.m_vGridPos + diffPos);
			}
			
			// 元々リストに入っているのもは接続しないものとする、重なってしまう場合は特に接続しないものとする
			putErrorDictionary.Clear();
			foreach( var ob in srcObjectDictionary){
				if( !SystemDataManager.Instance.manualConnect && ob.Value.IsConnect()){
					BuildingParam.Element be = BuildingParam.Get( ob.Value.GetID());
					if( be.m_RotateDirection == 48 || be.m_RotateDirection == 2){	// 左右のみが対象である
						// Re-adds connectable buildings at their new positions; when a position is
						// already taken, the building goes into putErrorDictionary, and the chip
						// updates below skip connecting through it.
						if( !conectionDictionary.ContainsKey( ob.Value.GetGridPos())){
							conectionDictionary.Add( ob.Value.GetGridPos(), ob.Value);
						}
						else{
							putErrorDictionary.Add( ob.Value.GetGridPos(), ob.Value);
						}
					}
				}
			}
			// チップの修正
			foreach( var ob in srcObjectDictionary){
				if( !SystemDataManager.Instance.manualConnect && ob.Value.IsConnect()){
					BuildingParam.Element be = BuildingParam.Get( ob.Value.GetID());
					if( be.m_RotateDirection == 48 || be.m_RotateDirection == 2){	// 左右のみが対象である
						ob.Value.SetUpdateChip( false);
						ob.Value.UpdateSurroundChip( true, false, putErrorDictionary);
						ob.Value.SetUpdateChip( false);
						ob.Value.UpdateConectingChip( true, false, putErrorDictionary);
					}
				}
			}
			// 戻す
			conectionDictionary.Clear();
			foreach( var ob in bufConectionDictionary){
				conectionDictionary.Add( ob.Key, ob.Value);
			}
			
			
			// リストを更新してBuildingObjectListが持つFilledのbool配列を更新する
			m_BuildingObjectList.UpdateFilledArray();
			
			
			// 4-クランプした座標にBuildingObjectのグリッド座標を再配置する
			// 5-ドラッグ終端位置を再配置する
			getBuildingObject().SetRangeSelect( endPos, begGridPos, m_BuildingObjectList.GetGridFilledArray());
			
			// 配置可能かチェック
			if( m_BuildingObjectManager.IsPuttableRangeSelection( m_BuildingObjectList.GetGridFilledArray())){
				m_BuildingMenu.DispRangeMoveBuilding( m_bDestructButton);
				getBuildingObject().SetEnableGridColor();
			}else{
				m_BuildingMenu.DisableButton( CastleBuildingMenuController.eAnswor.eOK);
				getBuildingObject().SetDisableGridColor();
			}
		}
		
		// ドラッグされてるオブジェクトの移動
		dragMoveRangeSelection();
	}
	
	/// <summary>
	/// Grows the given inclusive bounds to cover dragged registered buildings that overlap them,
	/// using each building's original position plus moveGrid. The result is converted to a Rect
	/// with a size of end minus begin plus one, so bounds (2,3) to (5,6) give x 2, y 3, width 4,
	/// height 4.
	/// </summary>
	private Rect getGridRect( Vector2 beginGridPos, Vector2 endGridPos, Vector2 moveGrid)
	{
		Rect rect = new Rect();
		Vector2 b = new Vector2( beginGridPos.x, beginGridPos.y);
		Vector2 e = new Vector2( endGridPos.x, endGridPos.y);
		
		List<BuildingObjectList.RegistBuilding> objList = m_BuildingObjectList.GetRegisterGridList();
		foreach( var obj in objList){
			if( !obj.m_bDrag){
				continue;
			}
			else{
				BuildingObject ob = obj.m_BuildingObject;
				Vector2 vpos = obj.m_vGridPos + moveGrid;
				Vector2 vsize = ob.GetSize();
				if( vpos.x <= endGridPos.x && beginGridPos.x < vpos.x + vsize.x &&
					vpos.y <= endGridPos.y && beginGridPos.y < vpos.y + vsize.y){
					if( vpos.x < b.x){
						b.x = vpos.x;
					}
					else if( vpos.x + vsize.x > e.x){
						e.x = vpos.x + vsize.x - 1;
					}
					if( vpos.y < b.y){
						b.y = vpos.y;
					}
					else if( vpos.y + vsize.y > e.y){
						e.y = vpos.y + vsize.y - 1;
					}
				}
			}
		}
		
		rect.x = b.x;
		rect.y = b.y;
		rect.width = e.x - b.x + 1;
		rect.height = e.y - b.y + 1;
		return rect;
	}
	
	/// <summary>
	/// 登録されてある物体の移動
	/// </summary>
	private void	dragMoveRangeSelection()
	{
		// Places each dragged sprite at its grab position plus the touch delta, minus how far the
		// background panel has moved. Both terms are divided by the background scale, and the
		// touch delta is also scaled by the pixel size adjustment. This keeps buildings under the
		// finger while the background scrolls.
		Vector2 diff = Vector2.zero;
		List<BuildingObjectList.RegistBuilding> objList = m_BuildingObjectList.GetRegisterGridList();
		for( int i = 0; i < objList.Count; ++i){
			if( objList[i].m_bDrag){
				// オブジェクトの表示座標を更新
				Vector2 vGridPos = objList[i].m_BuildingObject.GetGridPos();
				
				// Dragしているものは手前表示にする
				int depth = objList[i].m_BuildingObject.CalcDepth( vGridPos) + 7;
				objList[i].m_BuildingObject.SetSpriteDepth( depth);
				
				Vector2 touchPos = getTouchedPos();
				// タッチオフセット分の移動量、後で移動した分は無限スクロールで動いているので無限した引く
				Vector2 vTouchOffset = (touchPos - m_vBeginTouchedPos) * 1.0f;
				vTouchOffset /= m_GridManager.GetBGScale();
				vTouchOffset *= m_GridManager.GetPixelSizeAdjustment();
				Vector2 bgpos = new Vector2( m_GridManager.GetDraggablePanel().mTrans.localPosition.x, m_GridManager.GetDraggablePanel().mTrans.localPosition.y);
				Vector2 vBGMove = (bgpos - m_vBeginBGPos);
				vBGMove /= m_GridManager.GetBGScale();
				Vector2 vBuildingPos;
				// 掴んだときの座標 + 移動座標
				diff.x = objList[i].m_vBeginBuildingPos.x;
				diff.y = objList[i].m_vBeginBuildingPos.y;
				vBuildingPos = diff + (vTouchOffset - vBGMove);
				// 建物の位置調整
				objList[i].m_BuildingObject.SetSpritePos( vBuildingPos, ( m_State != eState.eBuildPosSelect));
			}
		}
	}
	
	
	
	/// <summary>
	/// Matches the collider object of each registered building against the dragged game object.
	/// </summary>
	private bool isRangeSelectionBuilding( GameObject go)
	{
		List<BuildingObjectList.RegistBuilding> objList = m_BuildingObjectList.GetRegisterGridList();
		foreach( var obj in objList){
			if( go == obj.m_BuildingObject.m_ColliderObject){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// 範囲選択のBuildingObjectをFilledArrayから消して、再配置できるかチェックしやすくする
	/// </summary>
	private void	rangeSelectionFilledArray( bool bFilled)
	{
		// False clears the cells of the registered buildings so a placement test is not blocked by
		// the group itself; true marks them filled again.
		List<BuildingObjectList.RegistBuilding> objList = m_BuildingObjectList.GetRegisterGridList();
		foreach( var obj in objList){
			m_BuildingObjectManager.ChangeGridFilledArray( obj.m_BuildingObject, bFilled);
		}
	}
	
	/// <summary>
	/// 選択してある物体がすべて壊せるものかチェック
	/// </summary>
	private bool	checkDestructButton()
	{
		// Returns true as soon as any registered building is destructible, and false for an empty
		// list.
		bool bDestruct = false;
		List<BuildingObjectList.RegistBuilding> objList = m_BuildingObjectList.GetRegisterGridList();
		foreach( var obj in objList){
			BuildingParam.Element bm = BuildingParam.Get( obj.m_BuildingObject.GetID());
			if( bm.m_bDestruct){
				bDestruct = true;
				break;
			}
		}
		return bDestruct;
	}
	
	/// <summary>
	/// 範囲移動キャンセルして、建物編集に戻る
	/// </summary>
	private void	returnBuldingEditFromRangeSelectionMove()
	{
		// 元のGrid位置に戻す
		List<BuildingObjectList.RegistBuilding> objList = m_BuildingObjectList.GetRegisterGridList();
		// Positions are restored before the filled array is re-marked, so the cells marked are the
		// original ones. The registration is cleared last.
		foreach( var obj in objList){
			obj.m_BuildingObject.SetGridPosForRangeSelection( obj.m_vGridPos);
		}
		// 変更したチップ状態を元に戻す
		BuildingObject.AllRevertChipState();
		// FilledArray再構成
		rangeSelectionFilledArray( true);
		m_BuildingObjectManager.EndRangeSelectMove();
		
		returnEditBuilding();
		clearRangeSelectionRegist();
	}
	
	// 現在配置済のBuildingObjectに対する、FilledArrayを構成用
	private void revertCurrentFilledArray()
	{
		// Rebuilds the filled array from scratch from every placed object at its current position.
		m_BuildingObjectManager.ClearGridFilledArray();
		BuildingObject[] ary = m_BuildingObjectManager.GetObjectArray();
		foreach( var ob in ary){
			m_BuildingObjectManager.ChangeGridFilledArray( ob, true);
		}
	}
	
	
	private void dispRangeSelectMenu()
	{
		m_BuildingMenu.DispRangeMoveBuilding( m_bDestructButton);
		// Disables OK when the group cannot be placed where it is.
		if( !m_BuildingObjectManager.IsPuttableRangeSelection( m_BuildingObjectList.GetGridFilledArray())){
			m_BuildingMenu.DisableButton( CastleBuildingMenuController.eAnswor.eOK);
		}
	}
	
	/// <summary>
	/// True only when current storage is too small and the required count also exceeds 8 plus the
	/// storage limit, which no purchase can fix.
	/// </summary>
	private bool isOverRangeSelectStore()
	{
		int nNextCount = getEnableStoreBuildingCount() + UserDataManager.Instance.GetBuildingStoreManager().GetDataCount();
		int nCapacity = 8 + GlobalData.GetInstance().GetBuildingStorageLimit();
		if( !isEnableRangeSelectStore() && nNextCount > nCapacity){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Integer division is exact because the building count is rounded up to a multiple of the add
	/// step; 10 buildings with a step of 5 and a cost of 30 give 2 × 30 = 60.
	/// </summary>
	public int GetRangeSelectStoreCost()
	{
		int nCost = getRangeSelectStoreBuildingNum() / GlobalData.GetInstance().GetBuildingStorageAddNum();
		return nCost * GlobalData.GetInstance().GetBuildingStorageCost();
	}
	
	public int GetNextStoreCapacity()
	{
		return getRangeSelectStoreBuildingNum() + UserDataManager.Instance.GetBuildingStoreManager().GetCapacity();
	}
	
	/// <summary>
	/// If the storable buildings fit, they are stored at once; otherwise the purchase confirmation
	/// opens.
	/// </summary>
	private void checkRangeSelectStore()
	{
		if( isEnableRangeSelectStore()){
			rangeSelectStoreBuilding();
		}
		else{
			openConfirmRangeSelectStore();
			State = eState.eWaitConfirmRangeSelectStore;
		}
	}
	
	/// <summary>
	/// Yes continues to the capacity check; No hides the overlay and returns to the move menu.
	/// </summary>
	private void waitConfirmInvalidBuildingStore()
	{
		m_Dialog.UpdateMain();
		if( m_Dialog.IsEnd()){
			switch( m_Dialog.GetAnswer()){
			case ConfirmWindow.eAnswer.eYes:
				State = eState.eCheckRangeSelectStore;
				break;
			case ConfirmWindow.eAnswer.eNo:
				CommonBlackBoardController.Instance.Hide();
				m_BGBarrier.DisableCollider();
				dispRangeSelectMenu();
				State = eState.eRangeSelectionMoveBuilding;
				break;
			}
		}
	}
	
	/// <summary>
	/// Polled each frame; answers other than Close and Yes leave the state unchanged. On Yes the
	/// player's currency is compared with the expansion cost, and a shortfall sends the player to
	/// the shop.
	/// </summary>
	private void waitConfirmRangeSelectStore()
	{
		UseGemConfirmWindow.eAnswerState state = UseGemConfirmWindow.Instance.GetAnswerState();
		switch( state)
		{
		case UseGemConfirmWindow.eAnswerState.eClose:
			m_UIBarrier.SetActive( false);
			m_BGBarrier.DisableCollider();
			CommonBlackBoardController.Instance.Hide();
			UseGemConfirmWindow.Instance.Close();
			
			dispRangeSelectMenu();
			State = eState.eRangeSelectionMoveBuilding;
			break;
			
		case UseGemConfirmWindow.eAnswerState.eYes:
			UseGemConfirmWindow.Instance.Close();
			
			// 石足りない場合 石増加UIを開けて石増やす
			int ryoCost = GetRangeSelectStoreCost();
			if( UserDataManager.Instance.GetPlayerDataManager().ryo < ryoCost){
				m_GemShopFlow.Open( this.gameObject, m_EstateDisp.m_LabelRyoNum);
				State = eState.eRangeSelectStoreShopFlow;
			}else{
				kickRangeSelectStore();
				State = eState.eWaitRangeSelectStoreInclease;
			}
			break;
		}
	}

	/// <summary>
	/// After the shop closes, the confirmation reopens so the cost is checked again against the new
	/// balance.
	/// </summary>
	private void rangeSelectStoreShopFlow()
	{
		m_GemShopFlow.UpdateMain();
		if( m_GemShopFlow.IsEnd()){
			openConfirmRangeSelectStore();
		}
	}

	/// <summary>
	/// Only destructible registered buildings count toward storage, and they are added to the items
	/// already stored.
	/// </summary>
	private bool isEnableRangeSelectStore()
	{
		int nNextCount = getEnableStoreBuildingCount() + UserDataManager.Instance.GetBuildingStoreManager().GetDataCount();
		int nCapacity = UserDataManager.Instance.GetBuildingStoreManager().GetCapacity();
		return nNextCount <= nCapacity;
	}
	
	/// <summary>
	/// Every registered building snaps back to its original grid position. Destructible ones also
	/// start their store animation and are added to storage.
	/// </summary>
	private void rangeSelectStoreBuilding()
	{
		List<BuildingObjectList.RegistBuilding> objList = m_BuildingObjectList.GetRegisterGridList();
		foreach( var obj in objList){
			BuildingParam.eID id = obj.m_BuildingObject.GetID();
			BuildingParam.Element be = BuildingParam.Get( id);
			if( !be.m_bDestruct){
				obj.m_BuildingObject.SetGridPosForRangeSelection( obj.m_vGridPos);
			}else{
				obj.m_BuildingObject.SetGridPosForRangeSelection( obj.m_vGridPos);
				obj.m_BuildingObject.StartAddStore();
				// 外装の左右なら左右を外装のノーマルにする
				if( be.m_RotateDirection > 1){
					int nLv = be.m_BuildingLv;
					// Variants with a rotate direction above 1 are stored under a normalized ID
					// that keeps the level. For example, ID 205003 at level 3 gives 205, then 205
					// − 5 + 1 = 201, then 201 × 1000 + 3 = 201003.
					int nRot = (int)id / 1000;
					nRot = nRot - (nRot % 100) + 1;
					id = (BuildingParam.eID)(nRot * 1000 + nLv);
				}
				RDHTypes.BuildingStorageData storeData = UserDataManager.Instance.GetBuildingStoreManager().CreateStorageData( id);
				UserDataManager.Instance.GetBuildingStoreManager().Add( storeData);
			}
		}
		// Storing removes objects, so the filled array is rebuilt from what remains before leaving
		// the range selection.
		revertCurrentFilledArray();
		eState nextState = m_StateStack.Pop();
		if( nextState == eState.eMain){
			FadeAllButton( false);
			m_SpriteView.spriteName = "UI_main_button_A_02";
		}
		else{
			m_SpriteView.spriteName = "UI_main_button_A_03";
			FadeParam( true);
		}
		FadeMainViewButton( false);
		m_NextState = nextState;
		State = eState.eWaitTween;
		endRangeSelectionCommon();
		getBuildingObject().SetSelected( false);
		clearBuildingList();
		
		m_BGBarrier.DisableCollider();
		
		m_BuildingMenu.Hide();
		m_GridManager.HideLine();
		
		CommonBlackBoardController.Instance.Hide();
		
		CastleStorehouse.Instance.Disp();
		m_bPlayStoreInTween = true;
	}
	
	private void openInvalidStoreBuildingConfirm()
	{
		CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame);
		m_BGBarrier.EnableCollider();
		ConfirmWindowLight.DIALOG_ARG setup = new ConfirmWindowLight.DIALOG_ARG();
		setup.m_eType = ConfirmWindowLight.DialogType.eYesNo;
		setup.m_strText = GameMessage.Get( GameMessage.eID.BuildingText_InvalidStore_Text);
		setup.m_strSubTitle = GameMessage.Get( GameMessage.eID.BuildingText_InvalidStore_SubTitle);
		setup.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
		m_Dialog.Setup( setup);
		m_Dialog.Open();
		m_BuildingMenu.Hide();
	}
	
	/// <summary>
	/// Sets its own wait state, so callers that reopen it, such as the shop flow, need not set one.
	/// </summary>
	private void openConfirmRangeSelectStore()
	{
		m_BuildingMenu.Hide();
		UseGemConfirmWindow.Instance.SetupData( UseGemConfirmWindow.eDispState.eBuildingStoreLimitIncleaseMulti);
		UseGemConfirmWindow.Instance.Open();
		m_UIBarrier.SetActive( true);
		CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame);
		State = eState.eWaitConfirmRangeSelectStore;
	}
	
	/// <summary>
	/// Rounds the shortfall up to a multiple of the add step; 23 needed against a capacity of 20
	/// with a step of 5 gives 3, which rounds up to 5.
	/// </summary>
	private int getRangeSelectStoreBuildingNum()
	{
		int nEnableStore = getEnableStoreBuildingCount();
		int nNextCount = getEnableStoreBuildingCount() + UserDataManager.Instance.GetBuildingStoreManager().GetDataCount();
		int nCapacity = UserDataManager.Instance.GetBuildingStoreManager().GetCapacity();
		int addStoreNum = nNextCount - nCapacity;
		if( addStoreNum % GlobalData.GetInstance().GetBuildingStorageAddNum() == 0){
			addStoreNum = addStoreNum / GlobalData.GetInstance().GetBuildingStorageAddNum() * GlobalData.GetInstance().GetBuildingStorageAddNum();
		}
		else{
			addStoreNum = ( addStoreNum / GlobalData.GetInstance().GetBuildingStorageAddNum() + 1) * GlobalData.GetInstance().GetBuildingStorageAddNum();
		}
		return addStoreNum;
	}
	
	/// <summary>
	/// A loading indicator stays up until callbackRangeSelectStore runs. The request is sent
	/// without automatic retry, and retries come from the error dialog instead.
	/// </summary>
	private void kickRangeSelectStore()
	{
		LoadingIndicater.Instance.Activate( true);
		Player.Increase_Building_Storage_Capacity_MultiParam param = new Player.Increase_Building_Storage_Capacity_MultiParam();
		param.extraCapacity = getRangeSelectStoreBuildingNum();
		Debug.Log("extraCapacity:" + GlobalData.GetInstance().playerGet.extraBldgStorCapacity + " to " + param.extraCapacity);
		Player.Increase_Building_Storage_Capacity_Multi( callbackRangeSelectStore, param, eRetry.None);
	}

	/// <summary>
	/// Counts registered buildings that are destructible, which are the only ones
	/// rangeSelectStoreBuilding puts in storage.
	/// </summary>
	private int getEnableStoreBuildingCount()
	{
		int nDestructCount = 0;
		List<BuildingObjectList.RegistBuilding> objList = m_BuildingObjectList.GetRegisterGridList();
		foreach( var obj in objList){
			BuildingParam.Element be = BuildingParam.Get( obj.m_BuildingObject.GetID());
			if( be.m_bDestruct){
				++nDestructCount;
			}
		}
		return nDestructCount;
	}
	
	/// <summary>
	/// 拡張チェック 
	/// </summary>
	void callbackRangeSelectStore( RDHBase rd)
	{
		// On failure, checkStoreError has already opened a dialog and set the state, so only the
		// storage data is refreshed. On success, capacity and currency, the limited plus the
		// unlimited part, are stored before the buildings are stored.
		RDHPlayerIncrease_Building_Storage_Capacity_Multi playerResult = (RDHPlayerIncrease_Building_Storage_Capacity_Multi)rd;

		LoadingIndicater.Instance.Deactivate();

		if( checkStoreError( rd)){
			GlobalData.GetInstance().UpdateStorageExtra( playerResult.bldgStorage);
			return;
		}

		GlobalData.GetInstance().playerGet.extraBldgStorCapacity = playerResult.extraBldgStorCapacity;
		UserDataManager.Instance.GetPlayerDataManager().ryo = playerResult.limitedRyo + playerResult.unlimitedRyo;
		m_EstateDisp.UpdateDisp();
		
		CommonBlackBoardController.Instance.Hide();
		m_UIBarrier.SetActive( false);
		
		rangeSelectStoreBuilding();
	}
	
	/// <summary>
	/// Transport errors offer a Yes/No retry through eStoreErrorRetry. Any result other than
	/// SUCCESS shows its message through eStoreError. Returns true whenever a dialog was opened.
	/// </summary>
	private bool checkStoreError( RDHBase rd)
	{
		if( rd.IsErrorHappened()){
			LoadingIndicater.Instance.Deactivate();
			ConfirmWindowLight.DIALOG_ARG arg = new ConfirmWindowLight.DIALOG_ARG();
			arg.m_eType = ConfirmWindowLight.DialogType.eYesNo;
			arg.m_strText = GameMessage.Get( GameMessage.eID.SearchText_Network_Error_Retry_Text);
			arg.m_strSubTitle = GameMessage.Get( GameMessage.eID.SearchText_Network_Error_Retry_SubTitle);
			arg.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
			m_Dialog.Setup( arg);
			m_Dialog.Open();
			State = eState.eStoreErrorRetry;
			return true;
		}
				
		eResult result = rd.GetResult();
		switch( result){
		case eResult.SUCCESS:
			break;
		default:
			LoadingIndicater.Instance.Deactivate();
			ConfirmWindowLight.DIALOG_ARG arg = new ConfirmWindowLight.DIALOG_ARG();
			arg.m_eType = ConfirmWindowLight.DialogType.eYes;
			arg.m_strText = eResultExtension.ToMessageString( result);
			arg.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;
			m_Dialog.Setup( arg);
			m_Dialog.Open();
			State = eState.eStoreError;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// After the error dialog closes, the overlays are removed and the move menu returns.
	/// </summary>
	private void storeError()
	{
		m_Dialog.UpdateMain();
		if( m_Dialog.IsEnd()){
			CommonBlackBoardController.Instance.Hide();
			m_UIBarrier.SetActive( false);
			m_BGBarrier.DisableCollider();
			
			dispRangeSelectMenu();
			State = eState.eRangeSelectionMoveBuilding;
		}
	}
	
	/// <summary>
	/// Yes resends the same expansion request; No returns to the move menu.
	/// </summary>
	private void storeErrorRetry()
	{
		m_Dialog.UpdateMain();
		if( m_Dialog.IsEnd()){
			switch( m_Dialog.GetAnswer()){
			case ConfirmWindow.eAnswer.eYes:
				kickRangeSelectStore();
				State = eState.eWaitRangeSelectStoreInclease;
				break;
			case ConfirmWindow.eAnswer.eNo:
				CommonBlackBoardController.Instance.Hide();
				m_UIBarrier.SetActive( false);
				m_BGBarrier.DisableCollider();
				dispRangeSelectMenu();
				State = eState.eRangeSelectionMoveBuilding;
				break;
			}
		}
	}
	
	/// <summary>
	/// The search button is shown only when search is open and the main tutorial has ended.
	/// </summary>
	public void SetupSearchButton()
	{
		if( GlobalData.GetInstance().IsSearchOpen()){
			if( TutorialMainManager.IsEndMainTutorial()){
				m_ButtonSearch.SetActive(true);
			}
			else{
				m_ButtonSearch.SetActive(false);
			}
		}
		else{
			m_ButtonSearch.SetActive( false);
		}
	}
	
	// ログイン時
	private void loginCheckSearchBattle()
	{
		// After login, when search is open and checkSearchBattle reports true, a confirmation
		// state follows; in all other cases the flow goes to eMain.
		if( GlobalData.GetInstance().IsSearchOpen()){
			if( !checkSearchBattle()){
				State = eState.eMain;
			}else{
				State = eState.eLoginSearchBattleConfirm;				
			}
		}
		else{
			State = eState.eMain;
		}
	}
}
