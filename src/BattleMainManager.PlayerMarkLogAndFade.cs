/*
 * Manages the battle screen's per-unit player markers, the battle log, saving on exit, the
 * background quake and several battle-state queries. InitPlayerMark and UpdatePlayerMarkPos place
 * markers through PutPlayerMark. The two SetPlayerCommandable overloads, DispPlayerCommandable and
 * HidePlayerCommandable switch each marker between a yellow, 0.9-scale ready look and a gray,
 * 0.5-scale look, and record the state in m_bPlayerCommandable, which is indexed by deckID. The
 * Log* helpers build GameMessage text and mostly pass it through Log, which filters and picks the
 * East or West log type. Friend proposal runs KickFriendPropose, then callbackFriendPropose,
 * possibly ProcessFriendAPIError and updateErrorFriend, and ends in ResultConfirmation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public partial class BattleMainManager : MonoBehaviour {

	#region field

	/// <summary>
	/// Returns true only when gridPos lies inside the unit's movable-area table, the cell there is
	/// not negative, and the cell is not the unit's own cell. A null unit gives false. For example,
	/// if movable[2][3] is -1, the result for (2,3) is false.
	/// </summary>
	private bool IsMovableGrid(BattleUnit unit, Vector2 gridPos)
	{
		if( unit == null ) return false;

		if( unit.GetGridPos() == gridPos ) return false;

		int[][] movable = unit.GetMovableArea();
		// Checks the bounds against the outer array and then against that row's own length, so
		// jagged rows of different lengths cannot cause an index error.
		if( gridPos.x >= 0 && gridPos.x < movable.Length && gridPos.y >= 0 && gridPos.y < movable[(int)gridPos.x].Length )
		{
			if( movable[(int)gridPos.x][(int)gridPos.y] >= 0 )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>スキルの攻撃可能範囲内にターゲットが存在するか判定する
	/// </summary>
	/// <returns>
	/// 存在する場合はtrue
	/// </returns>
	/// <param name="unit">基準ユニット</param>
	/// <param name="pos">基準座標</param>
	private bool IsTargetExistInSkillArea(BattleUnit unit, Vector2 pos)
	{
		// The area is computed around pos, not around the unit's current cell, so callers can test
		// a position the unit could move to.
		int[][] skillMap = unit.GetSkillArea( true, unit.skillAreaID, pos ,unit.battleSkillParam );

		// ユニットが存在するかをチェックする
		int width, height;
		width = BattleMapData.instance.mapWidth;
		height = BattleMapData.instance.mapHeight;
		BattleObject bObj;
		// Scans the whole map row by row and returns at the first qualifying target. Cells without
		// a map chip object are skipped, and skillMap must cover at least mapWidth by mapHeight.
		for(int y=0; y<height; y++)
		{
			for(int x=0; x<width; x++)
			{
				bObj = m_MapChipManager.Get(x,y);
				if(bObj && skillMap[x][y]>=0 )
				{
					BattleUnit tgt = GetUnitByGridPos(new Vector2(x,y), -1 );
					if( tgt != null && tgt.isDead == false )
					{
						bool isTarget = false;
						// All accepts any living unit, Enemy accepts another corps, and Player
						// accepts the same corps including the caster. WithoutOwn accepts any unit
						// whose userID or deckID differs from the caster's. PlayerWithoutOwn adds
						// the same-corps test to that. Any other type leaves isTarget false.
						switch( unit.battleSkillParam.m_TargetType ){
						case BattleSkillParam.eTargetType.All:
							isTarget = true;
							break;
						case BattleSkillParam.eTargetType.Enemy:
							if( unit.corps != tgt.corps ) isTarget = true;
							break;
						case BattleSkillParam.eTargetType.Player:
							if( unit.corps == tgt.corps ) isTarget = true;
							break;
						case BattleSkillParam.eTargetType.WithoutOwn:
							if( unit.userID != tgt.userID || unit.deckID != tgt.deckID ){
								isTarget = true;
							}
							break;
						case BattleSkillParam.eTargetType.PlayerWithoutOwn:
							if( unit.userID != tgt.userID || unit.deckID != tgt.deckID ){
								if( unit.corps == tgt.corps ) isTarget = true;
							}
							break;
						}
						
						if(isTarget)
						{
							return true;
						}
					}
				}
			}
		}

		return false;
	}
	/// <summary>
	/// Averages the grid positions of living units that pass IsSkillTargetCondition and the area
	/// filter. cnt returns the number of units averaged. When cnt is 0 the result is (0,0), so
	/// callers must check cnt before using it. For example, units at (2,4) and (4,6) give (3,5)
	/// with cnt 2.
	/// </summary>
	private Vector2 GetMeanPos_TargetUnits( int areaID, BattleUnit own, BattleSkillParam.Element elem, ref int cnt ) 
	{
		Vector2 mean = Vector2.zero;
		cnt = 0;
		foreach( BattleUnit unit in m_unitManager.unitList )
		{
			if( unit.isDead == true || IsSkillTargetCondition( elem, unit ) == false ) 
				continue;

			// Area IDs other than these four constants apply no corps or identity filter, so every
			// eligible living unit counts.
			if( areaID == BattleSkillParam.SkillAllRange_Own && unit.corps != own.corps ) 
				continue;
			if( areaID == BattleSkillParam.SkillAllRange_Enemy && unit.corps == own.corps ) 
				continue;
			if( areaID == BattleSkillParam.SkillAllRange_WithOutOwn && unit.uniqueID == own.uniqueID ) 
				continue;
			if( areaID == BattleSkillParam.SkillAllRange_PWithOutOwn && 
			   ( unit.uniqueID == own.uniqueID || unit.corps != own.corps ) )
				continue;

			
			mean.x += unit.GetGridPos().x;
			mean.y += unit.GetGridPos().y;
			cnt ++;
		}
		
		if( cnt > 0 )
		{
			mean.x /= cnt;
			mean.y /= cnt;
		}
		
		return mean;
	}

	public bool isMyTurn
	{
		get
		{
			return BattleEntryInfo.IsMyTurn( turnCount );
		}
	}

	#endregion field
	#region method

	/// <summary>
	/// ターン制限時刻情報の更新.
	/// </summary>
	private void UpdateInfo()
	{
		// Caches the end time of the current turn. At turn 0 GetTimeToStartBattle counts down to
		// this value.
		m_turnChangeTime 	= BattleEntryInfo.getTurnEndTime(m_turnCount);
	}

	/// <summary>
	/// 天幾君マークの位置更新
	/// </summary>
	public void InitPlayerMark()
	{
		// Unlike UpdatePlayerMarkPos, this first grays each living unit's marker with
		// HidePlayerCommandable, so every marker starts in the not-commandable look. A dead unit
		// only has its marker hidden if the marker is still active.
		BattleUnit[] units = GetPlayerUnit();
		if( units == null ) return;

		foreach( BattleUnit unit in units ) {
			if( unit != null ) {
				if( unit.isDead ) {
					if( m_PlayerMarks[unit.deckID].activeSelf ) {
						// 死亡していたら非アクティブにして終了.
						PlayerMarkDeactivate( unit );
					}
				} else {
					// まずグレーにしておく.
					HidePlayerCommandable( unit );
					// 表示.
					PutPlayerMark( unit );
				}
			}
		}
	}

	/// <summary>
	/// 天幾君マークの位置更新
	/// </summary>
	public void UpdatePlayerMarkPos()
	{
		// Only moves markers. It leaves their color, scale and m_bPlayerCommandable untouched.
		BattleUnit[] units = GetPlayerUnit();
		if( units == null ) return;
		
		foreach( BattleUnit unit in units ) {
			if( unit != null ) {
				if( unit.isDead ) {
					if( m_PlayerMarks[unit.deckID].activeSelf ) {
						// 死亡していたら非アクティブにして終了.
						PlayerMarkDeactivate( unit );
					}
				} else {
					// 選択可能かどうか別途判定するため、ここでは位置決めのみ.
					PutPlayerMark( unit );
				}
			}
		}
	}

	/// <summary>
	/// 天幾君マークの位置設定.
	/// </summary>
	private void PutPlayerMark( BattleUnit unit )
	{
		// Outside Normal replay mode the marker is neither activated nor moved.
		if (replayMode != eReplayMode.Normal) return;

		// 入力可能になった天幾君のマーカーを表示する.
		m_PlayerMarks[unit.deckID].SetActive( true );

		// 天幾君マークの表示位置をMMGoIDEの座標から取得する.
		float offset_z = BattleMapData.instance.getMapDataHeight( (int)unit.GetGridPos().x, (int)unit.GetGridPos().y );
		// Converts the grid cell to a background position. It then raises the marker by the grid
		// x-axis height, the tile thickness and the map height of that cell so the marker sits on
		// top of the tile. For example, with 10, 4 and 8 the marker rises by 22.
		Vector3 markPos = GetGridManager().GridPosToBGPos( unit.GetGridPos() );
		markPos.y += Instance.GetGridManager().xAxis.y + Instance.GetGridManager().thickness.y + offset_z;
		// 天幾君マークの表示位置を入力可能になった天幾君の位置に合わせる.
		m_PlayerMarks[unit.deckID].transform.localPosition = markPos;
	}

	/// <summary>
	/// 天幾君操作フラグの設定.
	/// </summary>
	private void SetPlayerCommandable( bool flg, bool init )
	{
		// Dead units are always forced to not commandable. When init is true and flg is false,
		// every living unit is grayed unconditionally. Otherwise the per-unit overload decides,
		// and its own conditions may leave a unit unchanged.
		BattleUnit[] units = GetPlayerUnit();
		if( units == null ) return;

		foreach( BattleUnit unit in units ) {
			if( unit != null ) {
				if( unit.isDead ) {
					if( m_PlayerMarks[unit.deckID].activeSelf ) {
						// 死亡していたら非アクティブにして終了.
						PlayerMarkDeactivate( unit );
					}
					m_bPlayerCommandable[unit.deckID] = false;
					m_PlayerSettingController.UpdateButton( unit , false );
				} else if( init ) {
					if( flg ) {
						// 操作可能にする場合は、1体ごとに判定する.
						SetPlayerCommandable( unit, flg );
					} else {
						// 操作不可能にする場合は、グレー表示にする
						HidePlayerCommandable( unit );
					}
				} else {
					// 操作可能にする場合、行動中はマーカーを表示しない
					// 引数で指定された状態に設定する
					SetPlayerCommandable( unit, flg );
				}
			}
		}
	}
	
	/// <summary>
	/// 天幾君操作フラグの設定.
	/// </summary>
	private void SetPlayerCommandable( BattleUnit unit, bool flg )
	{
		// Enabling is ignored outside the player's turn, for non-Normal unit types and for units
		// of another player. Disabling still proceeds outside the player's turn.
		if( flg == true && isMyTurn == false ){
			return;
		}

		if( unit.UnitType != BattleUnit.eUnitType.Normal ) {
			return;
		}
		
		if( unit.userID != playerID ) {
			return;
		}

		// 移動中、行動中はマーカー表示しない
		if( (flg == true) && (unit.enteredMove == false) && (unit.enteredAction == false) ) {
			// 入力可能になった天幾君のマーカーの色を指定する.
			m_PlayerMarkSprites[unit.deckID].color = Color.yellow;
			// The fade-in plays only when the stored flag changes, so repeated calls do not
			// restart the animation.
			if( flg != m_bPlayerCommandable[unit.deckID] ) {
				// 操作可能になったら、カーソルをフェードインさせる
				PlayTween( m_PlayerMarks[unit.deckID].gameObject, true, TWGRP_PlayerMark );
			}
			// 0.9 is the ready scale, and 0.5 is used for the gray state.
			m_PlayerMarks[unit.deckID].transform.localScale = new Vector3( 0.9f, 0.9f, 1.0f );
			m_PlayerSettingController.UpdateButton( unit, false );
			// ユニットのオカズリング色を変える
			m_bPlayerCommandable[unit.deckID] = flg;

			// 自分のユニットは行動アイコンの色も変える
			if( unit.corps == ownCorps ) {
				// Only units of the player's own corps have their action icon recolored and their
				// idle animation started.
				BattleUnitIcon BUI;
				BUI = m_iconManager.Get(unit.userID, unit.deckID);
				BUI.SetEnableActionColor();

				// アイドルアニメ
				unit.PlayIdleAnim_inSkill();

				// When ambush status is nonzero, the unit's display mode is left as it is.
				if( unit.GetStatusChange().ambush == 0 ) {
					unit.SetUnitDisp( BattleUnit.eUnitDisp.Normal, false, true );
				}
			}
		} else if( flg == false ) {
			// A unit that has neither moved nor acted during the player's own turn keeps its
			// yellow marker even when flg is false.
			if( (unit.enteredMove == true) || (unit.enteredAction == true) || (isMyTurn == false) ) {
				m_PlayerMarkSprites[unit.deckID].color = Color.gray;
				m_PlayerMarkSprites[unit.deckID].GetComponent<TweenAlpha>().enabled = false;
				// The fade-out tween is reset and played only on a change from the stored flag.
				if( flg != m_bPlayerCommandable[unit.deckID] ) {
					// 操作不可能になったら、カーソルをフェードアウトさせる
					m_PlayerMarkSprites[unit.deckID].GetComponent<TweenAlpha>().Reset();
					PlayTween( m_PlayerMarks[unit.deckID].gameObject, false, TWGRP_PlayerMark );
				}
				// 不透明度が前回呼び出しから変更されていたら、抽象度が1であることが保証されない
				m_PlayerMarkSprites[unit.deckID].alpha = 1.0f;
				m_PlayerMarks[unit.deckID].transform.localScale = new Vector3( 0.5f, 0.5f, 1.0f );
				m_PlayerSettingController.UpdateButton( unit, true );
				// ユニットのオカズリング色を変える
				m_bPlayerCommandable[unit.deckID] = flg;

				// 自分のユニットは行動アイコンの色も変える
				if( unit.corps == ownCorps ) {
					BattleUnitIcon BUI;
					BUI = m_iconManager.Get(unit.userID, unit.deckID);
					BUI.SetDisableActionColor();

					// アイドルアニメ
					unit.StopIdleAnim();
				}
			}
		}



		// 強制通常ターン交代判定.
		if( (m_updateLocalTurn == false) && BattleEntryInfo.vsCPU && isMyTurn && (flg == false) ) {
			BattleUnit[] units = GetPlayerUnit();
			foreach( BattleUnit u in units ) {
				if( (u.enteredMove == false) && (u.enteredAction == false) && (u.isDead == false) ) {
					return;
				}
			}

			PushProc( new PROC_ConfirmForceNextTurn() );
		}
	}
	
	/// <summary>
	/// 天幾君操作フラグの設定.
	/// </summary>
	private void DispPlayerCommandable( BattleUnit unit )
	{
		// Unlike the per-unit setter, this skips the unit-type and owner checks and always replays
		// the fade-in, whatever the stored flag holds.
		if( isMyTurn == false || unit.enteredMove || unit.enteredAction) {
			return;
		}

		// 入力可能になった天幾君のマーカーの色を指定する.
		m_PlayerMarkSprites[unit.deckID].color = Color.yellow;
		// 操作可能になったら、カーソルをフェードインさせる
		PlayTween( m_PlayerMarks[unit.deckID].gameObject, true, TWGRP_PlayerMark );
		m_PlayerMarks[unit.deckID].transform.localScale = new Vector3( 0.9f, 0.9f, 1.0f );
		m_PlayerSettingController.UpdateButton( unit, false );
		// ユニットのオカズリング色を変える
		m_bPlayerCommandable[unit.deckID] = true;
	}
	
	/// <summary>
	/// 天幾君操作フラグの設定.
	/// </summary>
	private void HidePlayerCommandable( BattleUnit unit )
	{
		// Grays the marker without checking the turn, the unit's state or the stored flag, and
		// always replays the fade-out.
		m_PlayerMarkSprites[unit.deckID].color = Color.gray;
		m_PlayerMarkSprites[unit.deckID].GetComponent<TweenAlpha>().enabled = false;
		// 操作不可能になったら、カーソルをフェードアウトさせる
		m_PlayerMarkSprites[unit.deckID].GetComponent<TweenAlpha>().Reset();
		PlayTween( m_PlayerMarks[unit.deckID].gameObject, false, TWGRP_PlayerMark );
		// 不透明度が前回呼び出しから変更されていたら、抽象度が1であることが保証されない
		m_PlayerMarkSprites[unit.deckID].alpha = 1.0f;
		m_PlayerMarks[unit.deckID].transform.localScale = new Vector3( 0.5f, 0.5f, 1.0f );
		m_PlayerSettingController.UpdateButton( unit, true );
		// ユニットのオカズリング色を変える
		m_bPlayerCommandable[unit.deckID] = false;
	}
	
	private void PlayerMarkDeactivate()
	{
		// Hides the marker of every player unit, living or dead.
		BattleUnit[] units = GetPlayerUnit();
		if( units == null ) return;
		
		foreach( BattleUnit unit in units ) {
			// 天幾君の行動中のマーカーを非表示にする.
			m_PlayerMarks[unit.deckID].SetActive( false );
		}
	}

	private void PlayerMarkDeactivate( BattleUnit unit )
	{
		// 天幾君の行動中のマーカーを非表示にする.
		m_PlayerMarks[unit.deckID].SetActive( false );
	}
	
	/// <summary>
	/// ログ・一覧ウィンドウ切り替え項目の表示非表示設定.
	/// </summary>
	public void SetDispLogPlayerList( bool isOpenLog )
	{
		// The log window and the player list are shown one at a time. Opening the log closes the
		// player list, and otherwise the log is closed.
		if( isOpenLog ) {
			if( m_playerListWindow.isOpened ) {
				m_playerListWindow.Close( true );
			}
		} else {
			if( m_logWindow.isOpened ) {
				m_logWindow.Close( true );
			}
		}
	}

	/// <summary>
	/// 現在ユニットを設定
	/// </summary>
	public void SetCurrentUnit( BattleUnit unit ) 
	{
		// 選択を切り替える場合、HPバーとかを非表示にする
		if( m_battleUnit != null && m_battleUnit != unit ) {
			// CallUpMembers runs on the previous unit only when the selection changes, including a
			// change to null.
			m_battleUnit.CallUpMembers();
		}
		m_battleUnit = unit;
	}

	public BattleUnit GetCurrentUnit()
	{
		return m_battleUnit;
	}

	/// <summary>
	/// 現在のターゲットのユニットを設定する
	/// </summary>
	public void SetCurrentTargetUnit( BattleUnit unit ) 
	{
		m_targetObject = unit;
	}
	public BattleUnit GetCurrentTargetUnit() { return m_targetObject; }
	

	/// <summary>
	/// ユーザ毎のユニットを取得して返す.
	/// </summary>
	public BattleUnit[] GetPlayerUnit()
	{
		return GetUnit( playerID );
	}

	public BattleUnit GetPlayerUnit( int deckID )
	{
		return GetUnit( playerID, deckID );
	}
	
	/// <summary>
	/// 戦闘開始までの残り秒数を取得.
	/// </summary>
	public TimeSpan GetTimeToStartBattle()
	{
		// Returns the remaining time only before the first turn. From turn 1 on it is always zero.
		if( m_turnCount == 0 ){
			TimeSpan diffTime = LocalClock.CalcTimeDiff( m_turnChangeTime );
			return diffTime;
		}
		return TimeSpan.Zero;
	}
	/// <summary>
	/// お城に戻る(下画面合流)
	/// </summary>
	private void ReturnToCastle( bool clear )
	{		
		m_MoveState = 3;
		m_replayWindow.Close();
		
		// Watching mode always clears. Clearing resets the turn count, clears the entry info,
		// passing whether turn histories exist, and copies the entry's map data list back into the
		// battle data manager.
		if( clear || watchingMode ) {
			m_turnCount = 0;
			BattleEntryInfo.Clear( (turnHistories!=null) ? true : false );
			UserDataManager.Instance.GetBattleDataManager().mapDataList = BattleEntryInfo.mapDataList;
		}

		ClearProc();
		// Save runs after ClearProc and before the fade; a cleared entry is always stored, so the
		// next sortie does not read the old one back.
		Save( clear );

		// ウィンドウ閉じる
		if( ConfirmWindow.Instance.isOpen ) {
			ConfirmWindow.Instance.Close();
		}
		// ブラックボード閉じる
		CommonBlackBoardController.Instance.Hide();

		// フェードアウト開始
		FadeOut();
		// モードの変更
		SetMode( eMode.None );

	}
	
	/// <summary>
	/// Save処理
	/// ReturnToCastle処理より後に処理する
	/// </summary>
	private void Save(bool mustSave = false)
	{
		// Nothing is saved in watching mode.
		if( watchingMode ) {
			return;
		}

		// Walks from the current turn down to 1 and never touches index 0. Only the current turn,
		// and only during the player's own turn, is marked as fully played. For example, at turn 3
		// with 5 actions, turn 3 gets 5 and turns 2 and 1 get 0.
		if( turnHistories != null ) {
			for( int i = m_turnCount; i > 0; i-- ) {
				if( turnHistories[i] != null ) {
					if( turnHistories[i].actions != null && (i == m_turnCount) && isMyTurn ) {
						turnHistories[i].playedActionLengh = turnHistories[i].actions.Length;
					} else {
						turnHistories[i].playedActionLengh = 0;
					}
				}
			}
		}

		// A pending local turn update stores the turn count, saves slot 0 and clears the flag.
		// Without a pending update, saving happens only when mustSave is true.
		if( m_updateLocalTurn ) {
			BattleEntryInfo.localTurn = m_turnCount;
			BattleEntryInfo.StoreToPlayerData();
			LocalSaveDataManager.Instance.Save(0);
			m_updateLocalTurn = false;
		}
		else if( mustSave == true ) {
			BattleEntryInfo.StoreToPlayerData();
			LocalSaveDataManager.Instance.Save(0);
		}
	}

	private void OpenConfirmWindow( string title, string msg )
	{
		// Shows the blackboard first, then fills the subtitle, the text and the yes/no labels
		// before opening the window.
		CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
		ConfirmWindow.Instance.SetSubTitle( title );
		ConfirmWindow.Instance.SetText( msg );
		ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
		ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo );
		ConfirmWindow.Instance.Open();
	}


	/// <summary>
	/// 指定ターンのデータを取得
	/// </summary>
	public RDHTypes.ActData GetTurnAct( int playerId, int deckId, int turn )
	{
		// Returns the act of the first entry in the turn that matches both player and deck.
		// Returns null for turn 0 or below, for a missing history, or when no matching entry has
		// an act or tracks.
		BattleUnit unit = GetUnit( playerId, deckId );

		if( turn > 0 && turnHistories[turn] != null ) {
			BattleEntryInfo.TurnHistory history = turnHistories[turn];
			for( int i = 0; i < history.actions.Length; i ++ ) {
				RDHTypes.BattleHistory data = history.actions[i];
				if( data.playerId == playerId && data.deckId == deckId ) {
					// An entry with tracks but no act gets a new ActData with act 0. This is
					// written back into the history, so later calls see it too.
					if((data.act == null)&&(data.tracks != null)){
						data.act = new RDHTypes.ActData();
						data.act.act = 0;
					}
					if((data.act == null)&&(data.tracks == null)){
						continue;
					}
					return data.act;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// 一言コメント送信
	/// </summary>
	public void SendComment( string msg )
	{
		BattleUnit[] units = GetPlayerUnit();
		if( units == null || units.Length == 0 ) {
			return;
		}
		// The comment is sent once, under the first living player unit. If every unit is dead,
		// nothing is sent.
		foreach( BattleUnit unit in units ) {
			if( unit.isDead ) {
				continue;
			}

			PushProc( new PROC_SendComment( unit, msg ) );
			break;
		}
	}

	/// <summary>
	/// ログの記録を行うか？
	/// </summary>
	bool logEnabled
	{
		get
		{
			// The listed replay modes enable logging straight away. Any other replay mode depends
			// on m_mode being one of the battle phases below. All other modes return false.
			switch (replayMode)
			{
			case eReplayMode.Normal:
			case eReplayMode.Continuation:
			case eReplayMode.Current:
			case eReplayMode.OnlyLog:
				return true;	// リプレイなら記録する.
			}

			switch (m_mode)
			{
			case BattleMainManager.eMode.BattleStart:
			case BattleMainManager.eMode.StartEastTurn:
			case BattleMainManager.eMode.EastTurn:
			case BattleMainManager.eMode.StartWestTurn:
			case BattleMainManager.eMode.WestTurn:
			case BattleMainManager.eMode.BattleFinish:
				return true;
			}
			return false;
		}
	}

	private bool logDisable { get; set; }

	/// <summary>
	/// システムログ(System).
	/// </summary>
	public void LogSystem(string text)
	{
		LogSystem( this.turnCount, text );
	}
	public void LogSystem(int turn, string text)
	{
		// Turns below 10 get a leading "-". For example, turn 3 logs "-text".
		if (turn < 10) text = "-"+text;
		m_logWindow.Log(turn, LogItem.eType.System, text);
	}

	/// <summary>
	/// コメントログ.
	/// </summary>
	public void LogComment(BattleUnit unit, string text, bool withAnime = false)
	{
		LogComment( this.turnCount, unit, text, withAnime );
	}
	/// <summary>
	/// Writes straight to the log window, so logDisable, logEnabled and the turn check in Log do
	/// not apply here. It writes two lines, one naming the user and one quoting the text, and then
	/// shows the text on the unit's icon.
	/// </summary>
	public void LogComment(int turn, BattleUnit unit, string text, bool withAnime = false)
	{
		if( unit == null ) {
			return;
		}

		Dictionary<GameMessage.eKeyword, string> dic = new Dictionary<GameMessage.eKeyword, string>();

		// ○○ さんが一言コメントしました
		dic[GameMessage.eKeyword.STR1] = unit.userName;
		string str = GameMessage.Get(GameMessage.eID.BattleLog_Comment, dic);
		m_logWindow.Log(turn, LogItem.eType.Comment, unit, str);

		// 「○○」と一言コメントしました
		dic[GameMessage.eKeyword.STR1] = text;
		str = GameMessage.Get(GameMessage.eID.BattleLog_Comment2, dic);
		m_logWindow.Log(turn, LogItem.eType.Comment, unit, str);

		m_iconManager.SetMessage( unit, text, withAnime );
	}
	
	/// <summary>
	/// 通常攻撃ログ.
	/// </summary>
	public void LogDamage(BattleUnit unit, BattleUnit target, int damage)
	{
		LogDamage( this.turnCount, unit, target, damage );
	}
	public void LogDamage(int turn, BattleUnit unit, BattleUnit target, int damage)
	{
		BattleUnit u = unit;
		BattleUnit t = target;
		if (u == null || t == null) return;

		// The same dictionary is reused. STR1 is later overwritten with the target's name, and
		// NUM1 carries the damage.
		Dictionary<GameMessage.eKeyword, string> dic = new Dictionary<GameMessage.eKeyword, string>();
		
		// ユーザ名はログ用の特殊な方法で取る
		dic[GameMessage.eKeyword.STR1] = u.userName;
		dic[GameMessage.eKeyword.STR2] = t.userName;
		string str = GameMessage.Get(GameMessage.eID.BattleLog_Atk, dic);
		Log(turn, u, str);

		dic[GameMessage.eKeyword.STR1] = t.userName;
		dic[GameMessage.eKeyword.NUM1] = damage.ToString();
		str = GameMessage.Get(GameMessage.eID.BattleLog_Dmg, dic);
		Log(turn, u, str);

		// The defeat line goes straight to the log window as Died. It is recorded even when Log's
		// filters drop the attack and damage lines.
		if (t.isDead) {
			str = GameMessage.Get(GameMessage.eID.BattleLog_Pullout, dic);
			m_logWindow.Log(turn, LogItem.eType.Died, u, str);
		}
	}
	
	/// <summary>
	/// 復活ログ.
	/// </summary>
	public void LogRevive( int turn, BattleUnit unit )
	{
		if( unit == null ) return;
		
		string str = GameMessage.Get(GameMessage.eID.BattleLog_Revive, GameMessage.eKeyword.STR1, unit.userName);
		Log(turn, unit, str);
	}

	/// <summary>
	/// スキルログ.
	/// </summary>
	public void LogSkill(BattleUnit unit, BattleUnit[] targets, int skillID)
	{
		LogSkill( this.turnCount, unit, targets, skillID );
	}
	public void LogSkill(int turn, BattleUnit unit, BattleUnit[] targets, int skillID)
	{
		if (unit == null) return;
		
		Dictionary<GameMessage.eKeyword, string> dic = new Dictionary<GameMessage.eKeyword, string>();

		dic[GameMessage.eKeyword.STR1] = unit.userName;
		// STR2 carries the text "skillID=" followed by the number. It stays set for the target
		// lines below.
		dic[GameMessage.eKeyword.STR2] = "skillID="+skillID;
		
		string str = GameMessage.Get(GameMessage.eID.BattleLog_SkillAct, dic);
		m_logWindow.Log(turn, LogItem.eType.Skill, unit, str);
		
		// targets must not be null. Each target adds one BattleLog_AtkUp line with its own name in
		// STR1.
		foreach (BattleUnit t in targets)
		{
			dic[GameMessage.eKeyword.STR1] = t.userName;
			str = GameMessage.Get(GameMessage.eID.BattleLog_AtkUp, dic);
			m_logWindow.Log(turn, LogItem.eType.Skill, unit, str);
		}
	}

	/// <summary>
	/// 移動ログ.
	/// </summary>
	public void LogMove(BattleUnit unit)
	{
		LogMove( this.turnCount, unit );
	}
	public void LogMove(int turn, BattleUnit unit)
	{
		if (unit == null) return;
		
		string str = GameMessage.Get(GameMessage.eID.BattleLog_Move, GameMessage.eKeyword.STR1, unit.userName);
		Log(turn, unit, str);
	}
	
	public void LogStartBuilding(BattleUnit unit)
	{
		LogStartBuilding( this.turnCount, unit );
	}
	public void LogStartBuilding(int turn, BattleUnit unit)
	{
		if (unit == null) return;

		string str = GameMessage.Get(GameMessage.eID.BattleLog_StartBuilding, GameMessage.eKeyword.STR1, unit.userName);
		Log(turn, unit, str);
	}
	
	public void LogFinishedBuilding(BattleUnit unit)
	{
		LogFinishedBuilding( this.turnCount, unit );
	}
	public void LogFinishedBuilding(int turn, BattleUnit unit)
	{
		if (unit == null) return;

		string str = GameMessage.Get(GameMessage.eID.BattleLog_FinishedBuilding, GameMessage.eKeyword.STR1, unit.userName);
		Log(turn, unit, str);
	}

	#region ログ出力.
	public void Log(BattleUnit unit, string text)
	{
		Log( this.turnCount, unit, text );
	}
	/// <summary>
	/// The filters run in order. A turn of 0 or below is dropped, so nothing before the first turn
	/// reaches the log. The East corps logs as East, and every other corps logs as West.
	/// </summary>
	public void Log(int turn, BattleUnit unit, string text)
	{
		if (logDisable) return;
		if (!logEnabled) return;
		if (turn <= 0) return;
		if (unit == null) return;
		
		if (unit.corps == BattleUtil.eCorps.East) {
			m_logWindow.Log(turn, LogItem.eType.East, unit, text);
		} else {
			m_logWindow.Log(turn, LogItem.eType.West, unit, text);
		}
	}
	#endregion ログ出力.
	
	private void FadeOut()
	{
		if( LoadAnimManager.Instance.IsEndFadeOut() ) {
			LoadAnimManager.Instance.FadeIn();
		}
	}

	private void FadeIn()
	{
		if( LoadAnimManager.Instance.IsEndFadeIn() ) {
			LoadAnimManager.Instance.FadeOut();
		}
	}
	
	// Called with no arguments for the standard quake: a 5 unit vertical shake.
	private void StartCameraQuake( float offset = 5.0f, bool pitch = true, float duration = 2, bool forward = true, bool periodic = false )
	{
		// Index 1 is the periodic tween and index 0 the non-periodic one. A vertical quake swings
		// the y value around the panel's current y by plus or minus offset and sets z to 1. A
		// horizontal quake uses z 0. For example, with offset 5 and y 100 the tween runs from 95
		// to 105.
		TweenPosition tween;
		if( periodic ) {
			tween = m_QuakeTween[1];
		} else {
			// 非周期（着地など）
			tween = m_QuakeTween[0];
		}
		if( pitch ) {
			tween.to = new Vector3( 0.0f, m_bgPanel.transform.localPosition.y + offset, 1.0f );
			tween.from = new Vector3( 0.0f, m_bgPanel.transform.localPosition.y - offset, 1.0f );
		}
		else {
			tween.to = new Vector3( m_bgPanel.transform.localPosition.x + offset, 0.0f, 0.0f );
			tween.from = new Vector3( m_bgPanel.transform.localPosition.x - offset, 0.0f, 0.0f );
		}
		tween.duration = duration;
		 
		tween.Play( forward );
		
		tween.Reset();
	}
	
	private void StopCameraQuake( bool periodic = false )
	{
		TweenPosition tween;
		if( periodic ) {
			tween = m_QuakeTween[1];
		} else {
			// 非周期（着地など）
			tween = m_QuakeTween[0];
		}
		tween.enabled = false;
	}

	private void UpdateCameraQuake()
	{
		// The loop variable shares the field's name. For each enabled tween, it copies the tween
		// object's position into the background panel on one axis only.
		foreach( TweenPosition m_QuakeTween in this.m_QuakeTween ) {
			if( m_QuakeTween.enabled ) {
				float current = 0;
				// z equal to 1 is the vertical marker set in StartCameraQuake. Any other z is
				// treated as a horizontal shake.
				if( m_QuakeTween.transform.localPosition.z == 1.0f ) {
					// 上下
					current = m_QuakeTween.transform.localPosition.y;
					m_bgPanel.transform.localPosition = new Vector3( m_bgPanel.transform.localPosition.x, current, m_bgPanel.transform.localPosition.z );
				}else{
					// 左右
					current = m_QuakeTween.transform.localPosition.x;
					m_bgPanel.transform.localPosition = new Vector3( current, m_bgPanel.transform.localPosition.y, m_bgPanel.transform.localPosition.z );
				}
			}
		}
	}

	private bool IsFinishedFade()
	{
		// True as soon as either the fade-in or the fade-out has ended.
		if( LoadAnimManager.Instance.IsEndFadeIn() || LoadAnimManager.Instance.IsEndFadeOut() ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// 該当ユニットが行動権利を持っているか
	/// </summary>
	private bool IsUnitActionable( BattleUnit unit ) 
	{
		// True only for the player's own unit during the player's turn when the unit has neither
		// moved nor acted.
		bool isFriend = true;
		if( unit.isSelf && isMyTurn ) {
			if( unit.enteredAction || unit.enteredMove ) {
				isFriend = false;
			}
		} else {
			isFriend = false;
		}
		return isFriend;
	}

	public bool IsSkillTargetCondition( BattleSkillParam.Element elem, BattleUnit target )
	{
		// Each target kind maps to one bit of m_TargetCondition. Normal units use jobType, and
		// other types use 6 plus UnitType. For example, jobType 3 tests mask 8, and UnitType 2
		// tests bit 8, mask 256.
		int targetID = (int)target.jobType;
		if( target.UnitType != BattleUnit.eUnitType.Normal ) {
			// 岩などの場合は、 6 + タイプ
			targetID = 6 + (int)target.UnitType;
		}
		
		if( (elem.m_TargetCondition & (int)Mathf.Pow( 2, targetID ) ) != 0 ) {
			// The clan restriction is applied only when its first entry is nonzero. Otherwise a
			// bit match alone is enough.
			if( elem.m_ClanRestriction[0] != 0 )
			{
				return BattleUtil.isClanRestrictionAvailable( elem.m_ClanRestriction, target.clan );
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// 全ユニットのカラーリセット
	/// </summary>
	public void ResetAllUnitColor()
	{
		List<BattleUnit> list = Instance.GetUnitManager().unitList;
		foreach( BattleUnit unit in list ) {
			unit.ResetColor();
		}
	}

	/// <summary>
	/// EStateの計算
	/// </summary>
	public void GetEStateTargetTurn( ref long zeni, ref long kome, ref long cards, int turn )
	{
		// Adds to the values passed in rather than resetting them. Counts only actions of this
		// player from turn 1 up to turn inclusive. Each non-null drop adds its positive kome and
		// zeni, and each drop with a positive cardId adds one card.
		for( int t = 1; t <= turn; t ++ ) {

			BattleEntryInfo.TurnHistory history = turnHistories[t];
			if( history != null ) {
				for( int i = 0; i < history.actions.Length; i ++ ) {
					RDHTypes.BattleHistory unitHistory = history.actions[i];
					BattleUnit unit = GetUnit( unitHistory.playerId, unitHistory.deckId );

					if( unitHistory.act != null ) {
						if( playerID == unit.userID ) {
							// 攻撃判定
							if( unitHistory.act.act == 1 ) {
								for( int j = 0; j < unitHistory.results.Length; j ++ ) {
									RDHTypes.ActResult actResult = unitHistory.results[j];
									BattleUnit target = GetUnit( actResult.playerId, actResult.deckId );
									if( target != null ) {
										bool death = false;
										// HPが0か判定
										if( actResult.remainHp < 1 ) {
											// 全ターンを通して蘇生判定を行わないといけない
											death = true;
											for( int it = i; it < history.actions.Length; it ++ ) {
												// Within the current action the search starts after
												// result j. Later actions start at 0. For example,
												// with i=2 and j=1, results from index 2 of action 2
												// are checked, then action 3 from index 0.
												int jt = (it==i) ? j+1 : 0;
												RDHTypes.BattleHistory unitHistoryT = history.actions[it];
												if( unitHistoryT.act != null && unitHistoryT.act.act == 1 ) {
													for( ; jt < unitHistoryT.results.Length; jt ++ ) {
														RDHTypes.ActResult actResultT = unitHistoryT.results[jt];
														if( actResultT.playerId == actResult.playerId && actResultT.deckId == actResult.deckId ) {
															// 蘇生あり
															death = false;
															break;
														}
													}
												}
												if( death == false ) {
													break;
												}
											}
										}

										
										// ゴールドと米の計算を行う
										if( death == true && unitHistory.drops != null && unitHistory.drops.Length > 0 ) {
											for( int k = 0; k < unitHistory.drops.Length; k ++ ) {
												if( unitHistory.drops[k] == null ) {
													continue;
												}
												if( unitHistory.drops[k].kome > 0 ) {
													kome += unitHistory.drops[k].kome;
												}
												if( unitHistory.drops[k].zeni > 0 ) {
													zeni += unitHistory.drops[k].zeni;
												}
												if( unitHistory.drops[k].cardId > 0 ) {
													cards ++;
												}
											}
										}
									}	
								}

							// スキル判定.
							} else if( unitHistory.act.act == 2 ) {
								// In the skill branch the element is chosen from the skill ID and
								// the unit's intelligence. Drops count only when the skill has a
								// damage rate and the action has both results and drops. No defeat
								// check is made.
								BattleSkillParam.Element elem = BattleSkillParam.GetByIntelligence( (BattleSkillParam.eID)unitHistory.act.actParam, unit.intelligence );
								if( elem != null ) {

									if( elem.m_DamageRate > 0 || elem.m_PDamageRate > 0 ) {

										if( (unitHistory.results != null && unitHistory.results.Length > 0) && (unitHistory.drops != null && unitHistory.drops.Length > 0) ) {
											for( int k = 0; k < unitHistory.drops.Length; k ++ ) {
												if( unitHistory.drops[k] == null ) {
													continue;
												}
												if( unitHistory.drops[k].kome > 0 ) {
													kome += unitHistory.drops[k].kome;
												}
												if( unitHistory.drops[k].zeni > 0 ) {
													zeni += unitHistory.drops[k].zeni;
												}
												if( unitHistory.drops[k].cardId > 0 ) {
													cards ++;
												}
											}
										}
									}
								}	
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Force ProposeCall.
	/// </summary>
	private void KickFriendPropose( int userID )
	{
		// These results are passed as the neglect list for Propose, which runs with the
		// DialogCancel retry mode. The outcome arrives in callbackFriendPropose.
		List<GameServer.eResult> neglect_list = new List<GameServer.eResult>();
		neglect_list.Add( GameServer.eResult.INVALID_FRIENDSHIP_STATE );
		neglect_list.Add( GameServer.eResult.FRIENDSHIP_MAX_COUNT_EXCEEDED );
		neglect_list.Add( GameServer.eResult.FRIENDSHIP_PROPOSAL_MAX_COUNT_EXCEEDED );
		neglect_list.Add( GameServer.eResult.FRIENDSHIP_TARGET_MAX_COUNT_EXCEEDED );
		
		GameServer.Friend.Propose( new GameServer.Callback( callbackFriendPropose ), userID, GameServer.eRetry.DialogCancel, neglect_list );
	}
	
	/// <summary>
	/// Force Callback Call.
	/// </summary>
	private void callbackFriendPropose( RDHBase rd )
	{
		// Responses that arrive while the mode is None are ignored, and no further state changes
		// follow.
		if ( mode == eMode.None ) {
			return;
		}
		
		RDHFriendPropose data = (RDHFriendPropose)rd;
		LoadingIndicater.Instance.Deactivate();
		
		// When the network error message equals this fixed text, result checks and list updates
		// are skipped and the mode goes straight to ResultConfirmation.
		if( data.GetNetErrorMsg() == "通信エラーが発生しました。" ) {
		} else {
			if ( data.IsErrorHappened() ) {
				ProcessFriendAPIError( GameServer.eResult.UNKNOWN_ERROR );
				return;
			}
			
			if ( data.GetResult() != GameServer.eResult.SUCCESS ) {
				ProcessFriendAPIError( data.GetResult() );
				return;
			}
			
			RDHTypes.Friendship helper = UserDataManager.Instance.GetPlayerDataManager().battleHelper;
			List<RDHTypes.Friendship> friends = GlobalData.GetInstance().friendList;
			
			// The helper is added to the global friend list only when no friend has the same
			// playerId. It is then marked as Proposing.
			bool isExist = false;
			foreach( RDHTypes.Friendship friend in friends ) {
				if ( friend.playerId == helper.playerId ) {
					isExist = true;
					break;
				}
			}
			if ( !isExist ) {
				friends.Add( helper );
			}
			
			GlobalData.GetInstance().UpdateFriendState( helper.playerId, GameServer.eFriendState.Proposing );
		}
		SetMode( eMode.ResultConfirmation );
	}
	
	private void ProcessFriendAPIError( GameServer.eResult result )
	{
		// Three friendship-state results share one message, UNKNOWN_ERROR has its own, and every
		// other result shows its own message string. Every branch switches to ErrorFriendPropose.
		// updateErrorFriend then waits for the button before moving on to ResultConfirmation.
		switch ( result ) {
		case GameServer.eResult.INVALID_FRIENDSHIP_STATE:
		case GameServer.eResult.FRIENDSHIP_NOT_FOUND:
		case GameServer.eResult.FRIEND_NOT_FOUND:
			ErrorWindow.Instance.SetText( GameMessage.Get( GameMessage.eID.FriendCastle_Error_FriendShip ) );
			ErrorWindow.Instance.Open();
			SetMode( eMode.ErrorFriendPropose );
			break;
		case GameServer.eResult.UNKNOWN_ERROR:
			ErrorWindow.Instance.SetText( GameMessage.Get( GameMessage.eID.FriendCastle_Error_Unknown ) );
			ErrorWindow.Instance.Open();
			SetMode( eMode.ErrorFriendPropose );
			break;
		default:
			ErrorWindow.Instance.SetText( result.ToMessageString() );
			ErrorWindow.Instance.Open();
			SetMode( eMode.ErrorFriendPropose );
			break;
		}
	}
	
	private void updateErrorFriend()
	{
		if ( ErrorWindow.Instance.IsPushButton() ) {
			ErrorWindow.Instance.Close();
			
			// ボタン押下時に冗長しないように戻り先で処理を起こすようにフラグを立てる.
			SetMode( eMode.ResultConfirmation );
		}
	}
	
	/// <summary>
	/// Force support release.
	/// </summary>
	private void KickLocalBattleSupportBonus( int userID )
	{
		// Sends only the player ID, with no retry. The response is handled by
		// callbackSetSupportBonus.
		GameServer.Local_Battle.Set_Support_BonusParam param;
		param = new GameServer.Local_Battle.Set_Support_BonusParam();
		param.playerId = userID;
		GameServer.Local_Battle.Set_Support_Bonus( new GameServer.Callback( callbackSetSupportBonus ), param, GameServer.eRetry.None );
	}
	#endregion method
}
