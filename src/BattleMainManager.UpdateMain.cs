/*
 * Per-frame driver for the battle scene. It counts down a timer that hides the skill record
 * window, updates the grid and camera shake, and advances two queues of process groups: a
 * foreground queue that steps one group at a time, and a background queue that drops processes as
 * they finish. It then finishes pending atlas and map downloads before running the mode state
 * machine. Several early returns end the frame before the switch: a pending server calculation, an
 * unsynced atlas, a config fetch, or an open commander panel. m_waitUpdateTime is shared between
 * the update-button helpers and the turn modes, which drain it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class BattleMainManager : MonoBehaviour
{
	public void UpdateMain()
	{
		// Seconds left before the skill record window hides. It is clamped to 0 so Hide runs only
		// once. For example, 0.3 s at 0.016 s per frame hides the window on the 19th frame.
		if(m_waitWindowOpen > 0f)
		{
			m_waitWindowOpen -= Time.deltaTime;
			if(m_waitWindowOpen <= 0f)
			{
				m_waitWindowOpen = 0f;
				m_skillRecordWindow.Hide();
			}
		}

		// This relies on enum order: the grid updates only in modes declared at or after
		// BattleStart.
		if(m_mode >= eMode.BattleStart)
		{
			m_GridManager.UpdateMain();
		}

		UpdateCameraQuake();

		// Only the group at m_currentProcIndex runs. Every unfinished process in it executes each
		// frame. Groups already passed stay in the list until a clear request removes them.
		if(m_procList.Count > 0 && m_currentProcIndex < m_procList.Count)
		{
			if(!pauseProc)
			{
				// finishedOne stays true only on a frame when nothing executed. So the index moves
				// on one frame after the group's last process finishes.
				bool finishedOne = true;
				foreach(var proc in m_procList[m_currentProcIndex])
				{
					if(!proc.isFinished && !proc.aborted)
					{
						proc.Exec();
						finishedOne = false;
					}
					else
					{
						// This runs once per finished or aborted process, so a group with several
						// done processes refreshes the mark several times in a frame.
						UpdatePlayerMarkPos();
					}
						
					// Processes are visited in order, so each non-None state that differs from
					// m_state is applied in turn within the same frame.
					if(proc.state != eState.None && m_state != proc.state)
					{
						SetState(proc.state);
					}
				}

				// A clear request wins over advancing. It drops every group up to and including
				// the current one, even if that group is unfinished. For example, with 5 groups
				// and index 2, RemoveRange(0, 3) leaves 2 groups and the index goes back to 0.
				if(m_reqClearProcHistories)
				{
					m_reqClearProcHistories = false;
					m_procList.RemoveRange(0, m_currentProcIndex+1);
					m_currentProcIndex = 0;
				}
				else if(finishedOne)
				{
					++m_currentProcIndex;
				}
			}
		}
		else
		{
			// With the queue empty or fully played, a clear request empties the whole list.
			if(m_reqClearProcHistories)
			{
				m_reqClearProcHistories = false;
				m_procList.Clear();
				m_currentProcIndex = 0;
			}
		}

		// pauseProc also gates this queue. Processes are removed from their group once they finish
		// or abort, so the group shrinks. The index advances only on a frame when nothing ran and
		// nothing was removed, which in practice means the group is empty.
		if(m_procListBackground.Count > 0 && m_currentProcIndexBackground < m_procListBackground.Count && !pauseProc)
		{
			bool finishedOne = true;
			// Removal is deferred to after the loop because changing a List while foreach walks it
			// throws.
			List<ProcessBase> removeList = new List<ProcessBase>();
			foreach(var proc in m_procListBackground[m_currentProcIndexBackground])
			{
				if(!proc.isFinished && !proc.aborted)
				{
					proc.Exec();
					finishedOne = false;
				}

				if(proc.isFinished || proc.aborted)
				{

					removeList.Add(proc);
				}
			}

			if(removeList.Count > 0)
			{
				foreach(var proc in removeList)
				{
					m_procListBackground[m_currentProcIndexBackground].Remove(proc);
				}
			}
			else if(finishedOne)
			{
				++m_currentProcIndexBackground;
			}
		}

		// While a server calculation is pending, the frame stops here. Asset syncing, map loading,
		// the mode switch and m_modeTime are all skipped.
		if(GameServer.IsCalcRequest())
		{
			return;
		}

		// Each pending atlas load polls Sync and ends the frame until it is ready. Loads therefore
		// complete in this fixed order: background, fixed background, icons, skill icons, player
		// numbers. Only the first atlas is used for the two backgrounds.
		if(m_loadBG)
		{
			if(!DynamicAssetMaker.Instance.Sync(m_bgHandle))
			{
				return;
			}
			
			UIAtlas[] atlasArray = DynamicAssetMaker.Instance.GetAtlasArray(m_bgHandle);

			SetBGAtlas(atlasArray[0]);

			m_loadBG = false;
		}
		if(m_loadFixedBG)
		{
			if(!DynamicAssetMaker.Instance.Sync(m_fixedBgHandle))
			{
				return;
			}
			
			UIAtlas[] atlasArray = DynamicAssetMaker.Instance.GetAtlasArray(m_fixedBgHandle);
			SetFixedBGAtlas(atlasArray[0]);

			m_loadFixedBG = false;
		}
		// The general icon atlases are shared by the status, skill, info, player list and detail
		// windows, the icon manager and the grid's object builder.
		if(m_loadIcon)
		{
			if(!DynamicAssetMaker.Instance.Sync(m_generalIconHandle))
			{
				return;
			}
			
			UIAtlas[] atlasArray = DynamicAssetMaker.Instance.GetAtlasArray(m_generalIconHandle);

			m_eastUnitStatusWindow.SetAtlasArray(atlasArray);
			m_westUnitStatusWindow.SetAtlasArray(atlasArray);
			m_UnitSkillWindow.SetAtlasArray(atlasArray);
			m_infoWindow.SetAtlasArray(atlasArray);
			m_playerListWindow.SetAtlasArray(atlasArray);
			m_UnitDetailWindow.SetAtlasArray(atlasArray);
			m_iconManager.SetAtlasArray(atlasArray);

			BattleObjectBuilder objectBuilder = m_GridManager.m_ObjectBuilder;
			objectBuilder.SetAtlasArray(atlasArray);

			m_loadIcon = false;
		}
		if(m_loadSkillIcon)
		{
			if(!DynamicAssetMaker.Instance.Sync(m_skillIconHandle))
			{
				return;
			}
			
			UIAtlas[] atlasArray = DynamicAssetMaker.Instance.GetAtlasArray(m_skillIconHandle);
			m_skillRecordWindow.SetAtlasArray(atlasArray);
			

			m_loadSkillIcon = false;
		}
		if(m_loadPNum)
		{
			if(!DynamicAssetMaker.Instance.Sync(m_playerNumberHandle))
			{
				return;
			}
			
			UIAtlas[] atlasArray = DynamicAssetMaker.Instance.GetAtlasArray(m_playerNumberHandle);

			m_iconManager.SetNumberAtlasArray(atlasArray);
			m_PlayerSettingController.SetNumberAtlasArray(atlasArray);


			m_loadPNum = false;
		}

		//マップデータ.
		if(m_loadMapData)
		{
			// After a map download error, the frame waits for a button press on the error window.
			// It then closes the window, clears the flag and calls StartDownLoadMapData again.
			if(ErrorWindow.Instance.GetWindowState() != ErrorWindow.eWindowState.eClose)
			{
				if(ErrorWindow.Instance.IsPushButton())
				{
					ErrorWindow.Instance.Close();
					m_loadMapData = false;
					StartDownLoadMapData();
				}
			}
			else
			{
				//ダウンロード結果を取得する.
				CommonAssetBundle.eDownLoadState state =
					CommonAssetBundle.Instance.mGetDownLoadState(m_MapDataHandle);
				//エラー.
				if( state == CommonAssetBundle.eDownLoadState.error )
				{
					// The error text, indicator shutdown and barrier collider are set only while
					// the window is closed, so they happen once per error before the window opens.
					if(ErrorWindow.Instance.GetWindowState() == ErrorWindow.eWindowState.eClose)
					{
						ErrorWindow.Instance.SetText("通信エラーが発生しました。\n再試行します。");
						ErrorWindow.Instance.Open();
						LoadingIndicater.Instance.Deactivate();
						m_BGBarrierHi.EnableCollider();
					}
				}
				//終了
				else if( state == CommonAssetBundle.eDownLoadState.end )
				{
					//ステージデータの読み込み.
					LoadMapActParam();
					// In CPU battles the map id comes from the battle list entry when one exists;
					// otherwise the current m_mapID is kept. The id is padded to four digits, for
					// example 12 becomes "map_0012".
					if(BattleEntryInfo.vsCPU)
					{
						cpu_battle_list.Element element = cpu_battle_list.Get((cpu_battle_list.eID)BattleEntryInfo.regulation.battle_id);
						if(element != null)
						{
							m_mapID = element.m_MapID;
						}
						CreateMap("map_"+m_mapID.ToString("0000"));
					}

					// Ending the handle and clearing m_loadMapData stops this block and lets
					// WaitLoadMapData move on.
					CommonAssetBundle.Instance.mLoadEnd( m_MapDataHandle );
					LoadingIndicater.Instance.Deactivate();
					m_loadMapData = false;
				}
			}
		}

		// While m_getConfig is set, the panel checks and the mode switch below are skipped.
		if(m_getConfig)
		{
			return;
		}


		//********************************************************************************.
		//城話しかけを開いている場合.
		if(m_commanderDetailOpend)
		{
			// While the commander panel is open, any answer other than back ends the frame here.
			// After back, the panel hides, the display is restored, and the rest of this frame
			// carries on.
			CommanderDetailController.eAnswer answer = CommanderDetailController.Instance.GetAnswer();
			//戻るを押した.
			if(answer == CommanderDetailController.eAnswer.eBack)
			{
				//設定を閉じた.
				CommanderDetailController.Instance.Hide();
				m_commanderDetailOpend = false;

				DispOn();
			}
			else
			{
				return;
			}
		}


		//********************************************************************************.
		//VSCPUでターン変更情報を取得し終えた.
		if(m_waitVSCPU_Getturninfo
		   && m_endedVSCPU_Getturninfo)
		{
			// Both flags must be set. They are cleared before the callback so it runs only once
			// with the stored turn data.
			m_waitVSCPU_Getturninfo = m_endedVSCPU_Getturninfo = false;
			LoadingIndicater.Instance.Deactivate();
			//取得処理をそのまま実行する.
			CallbackGetTurnInfo(m_rdhBattleGetturninfoData);
		}


		//********************************************************************************.
		//メインシーケンス.
		switch(m_mode)
		{
		//セットアップ.
		case eMode.SetUp:
			// Setup waits only for the background, icon and player-number atlases. It moves on
			// once StartDownLoadMapData returns true; otherwise it retries next frame.
			if(m_loadBG || m_loadIcon || m_loadPNum)
			{
				return;
			}
			if(StartDownLoadMapData() == true)
			{
				SetMode(eMode.WaitLoadMapData);
			}
			break;

		//マップデータ読み込み待ち.
		case eMode.WaitLoadMapData:
			// LoadBattleInfo runs on each frame this mode is current once the map flag has
			// cleared.
			if(m_loadMapData)
			{
				return;
			}
			LoadBattleInfo();
			break;

		case eMode.FirstmoveRoulette:
			// This amounts to: no roulette effect, or its effect has stopped. The handler is
			// zeroed so the effect is not checked again.
			if(m_battleFMRouletteEffHandler == 0 ||
			   (m_battleFMRouletteEffHandler != 0 && !m_animEffectManager.IsPlaying(m_battleFMRouletteEffHandler)))
			{
				m_battleFMRouletteEffHandler = 0;
				m_modeTime = 0f;

				StartBattle();
			}
			break;

		case eMode.BattleStart:
			// This fires either on first entry with no start effect (exact m_modeTime 0) or when
			// the effect ends. Setting m_modeTime to 1 stops the no-effect branch from firing
			// again, so the talk and start-turn procs are queued only once.
			if((m_modeTime == 0 && m_battleStartEffHandler == 0) ||
			   (m_battleStartEffHandler != 0 && !m_animEffectManager.IsPlaying(m_battleStartEffHandler)))
			{
				m_battleStartEffHandler = 0;
				m_modeTime = 1f;

				if(IsStartBattleTalk())
				{
					cpu_battle_list_talk.Element battle_talk_element = cpu_battle_list_talk.Get((cpu_battle_list_talk.eID)BattleEntryInfo.regulation.id);
					PushProc(m_turnCount, new PROC_Talk(battle_talk_element.m_StartBattleTalkID , true));
				}
				PushProc(m_turnCount, new PROC_StartTurn());
			}

			// While in BattleStart, the background timer is reloaded every frame from the turn
			// info's wait time.
			m_waitBackgroundTime  = m_turnInfo.wait_time;
			break;

		//東軍のターン開始.
		case eMode.StartEastTurn:
		//戦闘記録の場合.
			if(replayMode != eReplayMode.None && replayMode != eReplayMode.Normal)
			{
				//エフェクトが再生されなかった場合.
				if(!IsPlayingChangeTurnEffect())
				{
					//タイトルを削除する.
					CommonBlackBoardController.Instance.Hide();
				}
			}
			//通常戦闘.
			else
			{
				//エフェクトが再生されなかったか、スキップ可能かつ、タップされた場合.
				if(!IsPlayingChangeTurnEffect() || (m_WaitSkipTouch && CommonBlackBoardController.Instance.GetState() == CommonBlackBoardController.eState.eDisp))
				{
					// Replay modes other than None and Normal only hide the title here and do not
					// leave this mode. Other modes go on when the turn-change effect is over, or
					// when skipping is allowed and the blackboard is shown.
					m_WaitSkipTouch = false;
					if(m_battleTurnChangeEffHandler != 0)
					{
						m_animEffectManager.Deactivate(m_battleTurnChangeEffHandler);
					}
					m_battleTurnChangeEffHandler = 0;

					CommonBlackBoardController.Instance.Hide();

					UpdateInfo();

					if(replayMode == eReplayMode.None)
					{
						SetPlayerCommandable(true, false);
					}

					PushProc(new PROC_UnselectUnit(true, false));

					//勝利決定記録のターンであれば、途中で倒れていたキャラを復活させる.
					if(replayMode == eReplayMode.Normal ||
					   m_finishedWholeRecoveryTurn != m_turnCount)
					{
						// This is reached in Normal replay, or when recovery was not yet queued
						// for this turn. m_finishedWholeRecoveryTurn records the turn so it is not
						// queued twice.
						if(!isFinished)
						{
							m_finishedWholeRecoveryTurn = m_turnCount;

							// This stays true until the callback queued last runs, after recovery
							// and every doom step. The AI branch in the turn modes waits on it.
							m_waitStartTurnProccess = true;
							PushProc(new PROC_WholeRecovery(BattleUtil.eCorps.East));
							foreach(BattleUnit unit in m_unitManager.eastUnitList)
							{
								RDHTypes.StatusChange statusChange =  unit.GetStatusChange();
								// Dead units are skipped unless their doom count is the die
								// marker. Units whose displayed count already matches the record
								// are skipped too.
								if(unit.isDead && statusChange.doomCnt != BattleSkillParam.DoomCnt_DieNum)
								{
									continue;
								}
								if(unit.GetDoomCnt_fromRecord() == unit.DispDoomCnt)
								{
									continue;
								}

								// Each qualifying unit gets a state change, a 0.5 s focus on its
								// cell and a countdown. The die marker also adds a death animation
								// when player AI is off.
								if(statusChange.doomCnt > 0
								   || statusChange.doomCnt == BattleSkillParam.DoomCnt_DieNum
								   || statusChange.doomCnt == BattleSkillParam.DoomCnt_CancelNum)
								{
									PushProc(new PROC_StateChange(eState.WaitDoomCntDown));
									PushProc(new PROC_GridFocusing(unit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
									PushProc(new PROC_DoomCountDown(unit));
									if(statusChange.doomCnt == BattleSkillParam.DoomCnt_DieNum)
									{
										if(!m_enablePlayerAI)
										PushProc(new PROC_DeadAnime(unit));
									}
								}
							}
							PushProc(new PROC_Callback(()=>{ m_waitStartTurnProccess = false; } ));
						}
					}

					// Focus goes to the first player unit that can still act. Units that are dead
					// with reviveTurn 0, or that have already entered an action or move, are
					// skipped. The break limits this to one focus.
					if(!m_noGridFocusPlayer && !watchingMode && GetPlayerUnit() != null)
					{
						BattleUnit[] playerUnit = GetPlayerUnit();
						if(playerUnit != null && playerUnit.Length > 0)
						{
							for(int i=0; i<playerUnit.Length; i++)
							{
								if(playerUnit[i].isDead && playerUnit[i].reviveTurn==0
								   || (playerUnit[i].enteredAction || playerUnit[i].enteredMove))
								{
									continue;
								}
								PushProc(new PROC_GridFocusing(playerUnit[i].GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
								break;
							}
						}
					}

					// Set true after East and false after West (and before an AI turn change). So
					// the following StartWestTurn skips player focusing unless the AI branch
					// cleared the flag.
					m_noGridFocusPlayer = true;

					//CPU対戦でAIを使用する場合、ステータス確認を行わない
					if(!m_enablePlayerAI || !BattleEntryInfo.vsCPU)
					{
						DispTurnUI();
					}
					//AI使用の場合
					else
					{
						//ステータス確認をキャンセル
						m_waitConfirmProc = true;
					}

					// Only live play, not replay, starts the background turn-info fetch.
					if(replayMode == eReplayMode.None)
					{
						GetTurnInfoBackground();
					}




					SetMode(eMode.EastTurn);
				}
			}
			break;

		//西軍のターン開始.
		case eMode.StartWestTurn:
			// Mirrors the East start. The differences: recovery targets the West list, focus
			// considers only the first player unit (alive or with a nonzero reviveTurn), and
			// m_noGridFocusPlayer ends false.
			if(replayMode != eReplayMode.None && replayMode != eReplayMode.Normal)
			{
				//エフェクトが再生されなかった場合.
				if(!IsPlayingChangeTurnEffect())
				{
					//タイトルを削除する.
					CommonBlackBoardController.Instance.Hide();
				}
			}
			else
			{
				//エフェクトが再生されなかったか、スキップ可能かつ、タップされた場合.
				if(!IsPlayingChangeTurnEffect() || (m_WaitSkipTouch && CommonBlackBoardController.Instance.GetState() == CommonBlackBoardController.eState.eDisp))
				{
					m_WaitSkipTouch = false;
					if(m_battleTurnChangeEffHandler != 0)
					{
						m_animEffectManager.Deactivate(m_battleTurnChangeEffHandler);
					}
					m_battleTurnChangeEffHandler = 0;
					
					CommonBlackBoardController.Instance.Hide();

					UpdateInfo();


					if(replayMode == eReplayMode.None)
					{
						SetPlayerCommandable(true, false);
					}

					PushProc(new PROC_UnselectUnit(true, false));

					//勝利決定記録のターンであれば、途中で倒れていたキャラを復活させる.
					if(replayMode == eReplayMode.Normal ||
					   m_finishedWholeRecoveryTurn != m_turnCount)
					{
						if(!isFinished)
						{
							m_finishedWholeRecoveryTurn = m_turnCount;

							m_waitStartTurnProccess = true;
							PushProc(new PROC_WholeRecovery(BattleUtil.eCorps.West));
							foreach(BattleUnit unit in m_unitManager.westUnitList)
							{
								RDHTypes.StatusChange statusChange =  unit.GetStatusChange();
								if(unit.isDead && statusChange.doomCnt != BattleSkillParam.DoomCnt_DieNum)
								{
									continue;
								}
								if(unit.GetDoomCnt_fromRecord() == unit.DispDoomCnt)
								{
									continue;
								}

								if(statusChange.doomCnt > 0
								   || statusChange.doomCnt == BattleSkillParam.DoomCnt_DieNum
								   || statusChange.doomCnt == BattleSkillParam.DoomCnt_CancelNum)
								{
									PushProc(new PROC_StateChange(eState.WaitDoomCntDown));
									PushProc(new PROC_GridFocusing(unit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
									PushProc(new PROC_DoomCountDown(unit));
									if(statusChange.doomCnt == BattleSkillParam.DoomCnt_DieNum)
									{
										if(!m_enablePlayerAI)
										PushProc(new PROC_DeadAnime(unit));
									}
								}
							}
							PushProc(new PROC_Callback(()=>{ m_waitStartTurnProccess = false; } ));
						}
					}

					if(!m_noGridFocusPlayer && !watchingMode && GetPlayerUnit() != null)
					{
						BattleUnit playerUnit = GetPlayerUnit()[0];
						if(playerUnit != null)
						{
							if(!playerUnit.isDead || playerUnit.reviveTurn!=0)
							{
								PushProc(new PROC_GridFocusing(playerUnit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
							}
						}
					}
					

					m_noGridFocusPlayer = false;

					//CPU対戦でAIを使用する場合、ステータス確認を行わない
					if(!m_enablePlayerAI || !BattleEntryInfo.vsCPU)
					{
						DispTurnUI();
					}
					//AI使用の場合
					else
					{
						//ステータス確認をキャンセル
						m_waitConfirmProc = true;
					}
					
					if(replayMode == eReplayMode.None)
					{
						GetTurnInfoBackground();
					}

					SetMode(eMode.WestTurn);
				}
			}
			break;

		case eMode.EastTurn:
		case eMode.WestTurn:
			//入力待ち時間・リセット反映時間　更新.
			if(m_waitUpdateTime > 0)
			{
				//リセットで使用.
				m_waitUpdateTime -= Time.deltaTime;
				// The overlay fill follows the remaining time over 1.5 s, for example 0.75 s left
				// gives 0.5. EnableUpdateButton zeroes the timer, so this stops.
				m_spriteUpdate[1].fillAmount = m_waitUpdateTime / 1.5f;

				if(m_waitUpdateTime <= 0f)
				{
					EnableUpdateButton();
				}
			}
			//バトル記録を継続中.
			if(!isFinished && isLatestTurn)
			{
				//裏で逆計算しておく時間経過
				if(m_waitBackgroundTime > 0)
				{
					// Once the timer is at or below zero, GetTurnInfoBackground is called on each
					// frame in this branch.
					m_waitBackgroundTime -= Time.deltaTime;
				}

				if(m_waitBackgroundTime <= 0f)
				{
					GetTurnInfoBackground();
				}

				//時間が設定されておらず、観戦モードで継続中かつ、外部観戦ではない場合.
				if(!BattleEntryInfo.isEntry && watchingMode && continuationWatch)
				{
					// A watcher of a continuing battle without an entry changes turn when the
					// local clock passes m_turnChangeTime. The break skips the AI and versus
					// checks.
					TimeSpan timeSpan = LocalClock.CalcTimeDiff(m_turnChangeTime);
					//次のターンへ.
					if(timeSpan.TotalSeconds <= 0)
					{
						ChangeTurn();
						m_replayWindow.Pause(false);
						break;
					}
				}
			}

			// Replays never change turns from this point on.
			if(replayMode != eReplayMode.None)
			{
				break;
			}
			
			//CPU対戦の場合.
			if(BattleEntryInfo.vsCPU)
			{
				// In CPU battles the AI plays the opponent's turn and, when player AI is on, the
				// player's turn too. It waits until the queued start-of-turn processes have
				// cleared m_waitStartTurnProccess.
				bool AI_Turn = false;

				//プレイヤーのターンでないなら.
				if(!isMyTurn)
				{
					AI_Turn = true;
				}
				//プレイヤーのターンだが、プレイヤーのAIが有効の場合.
				else if(m_enablePlayerAI)
				{
					AI_Turn = true;
				}

				//GETTURNINFOも投げ終わっているなら.
				if(AI_Turn && !m_waitStartTurnProccess)
				{
					m_noGridFocusPlayer = false;
					if(TutorialMainManager.Instance != null)
					{
						// In the tutorial, player AI is switched off before each AI turn change.
						m_enablePlayerAI = false;
					}
					ChangeTurn();
				}
			}
			//プレイヤー同士の対戦の場合.
			else
			{
				//ターン変更時間が来たら.
				TimeSpan timeSpan = LocalClock.CalcTimeDiff(m_turnChangeTime);
				// In player battles the turn changes only when the shared turn-change time has
				// passed.
				if(timeSpan.TotalSeconds <= 0)
				{
					ChangeTurn();
				}
			}
			break;

		//ターンのアクションを１つ再生中. ２つ以上は再生しない.
		case eMode.TurnActionsPlaying:
			//ポーズ状態＆継続中で外部観戦でなく戦闘中.
			if(m_replayWindow.pause
			   && isLatestTurn
			   && !BattleEntryInfo.isEntry
			   && watchingMode
			   && !isFinished)
			{//次のターンへ.
				// Only a paused watcher on the latest, unfinished turn, without an entry, advances
				// here when the turn time is up.
				TimeSpan timeSpan = LocalClock.CalcTimeDiff(m_turnChangeTime);
				if(timeSpan.TotalSeconds <= 0)
				{
					ChangeTurn();
					m_replayWindow.Pause(false);
					break;
				}
			}
			break;

		//ログ再生
		case eMode.ConfirmPlayHistory:
			//最後まで終わっているから.
			ConfirmWindow.eAnswer answerHistoryPlay = ConfirmWindow.Instance.GetAnswer();

			//メッセージを表示していないなら.
			if(m_notConfirm == true)
			{
				// m_notConfirm forces a yes without waiting for the window, and is cleared so this
				// happens only once.
				answerHistoryPlay = ConfirmWindow.eAnswer.eYes;
				m_notConfirm = false;
			}

			//「はい」を押した.
			if(answerHistoryPlay == ConfirmWindow.eAnswer.eYes)
			{
				ConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();

				m_updateLocalTurn = false;
				// Yes replays the turn histories from the local turn up to the current turn in
				// Continuation mode.
				PlayTurnHistories(BattleEntryInfo.localTurn, m_turnCount, eReplayMode.Continuation);
			}
			//「いいえ」を押した.
			else if(answerHistoryPlay == ConfirmWindow.eAnswer.eNo)
			{
				ConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();

				//ターン変更をローカルに反映.
				m_updateLocalTurn = true;
				Save(false);

				//画面を暗くする.
				PushProc(new PROC_FadeOut());
				
				PushProc(new PROC_Callback(()=>{
					//最後まで終わっている状態にする.
					turnHistories[m_turnCount].playedActionLengh = turnHistories[m_turnCount].actions.Length;
					ResetSituation(m_turnCount, true);
					PlayTurnHistories(BattleEntryInfo.localTurn, m_turnCount, eReplayMode.OnlyLog);
				}));
				PushProc(new PROC_FadeIn());
			}
			break;

		//最新のターン戦闘ログ再生.
		case eMode.ConfirmPlayHistoryCurrent:
			ConfirmWindow.eAnswer answerHistoryPlayCurrent = ConfirmWindow.Instance.GetAnswer();

			//メッセージを表示していないなら.
			if(m_notConfirm == true)
			{
				answerHistoryPlayCurrent = ConfirmWindow.eAnswer.eYes;
				m_notConfirm = false;
			}

			//「はい」を押した.
			if(answerHistoryPlayCurrent == ConfirmWindow.eAnswer.eYes)
			{
				ConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();

				m_updateLocalTurn = false;
				
				// Unlike ConfirmPlayHistory, the Current replay is started through a queued
				// callback rather than directly.
				PushProc(new PROC_Callback(()=>{
					PlayTurnHistories(BattleEntryInfo.localTurn, m_turnCount, eReplayMode.Current);
				}));
			}
			//「いいえ」を押した.
			else if(answerHistoryPlayCurrent == ConfirmWindow.eAnswer.eNo)
			{
				ConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
				
				//ターン変更をローカルに反映.
				m_updateLocalTurn = true;
				Save(false);
				
				//画面を暗くする.
				PushProc(new PROC_FadeOut());
				
				PushProc(new PROC_Callback(()=>{
					//最後まで終わっている状態にする.
					turnHistories[m_turnCount].playedActionLengh = turnHistories[m_turnCount].actions.Length;
					ResetSituation(m_turnCount, true);
					PlayTurnHistories(BattleEntryInfo.localTurn, m_turnCount, eReplayMode.OnlyLog);
				}));
				PushProc(new PROC_FadeIn());
				// The No path here also locks the update button for 1.5 s, matching the divisor
				// used when the turn modes drain the timer.
				PushProc(new PROC_Callback(()=>{ DisableUpdateButton(1.5f); }));
			}
			break;

		case eMode.TurnActionsPlayRequest:
			// CreateTurnProc is called on each frame this mode stays current.
			CreateTurnProc();
			break;
			
		//バトル終結　演出.
		case eMode.BattleFinish:
			// Sub-state sequence: TurnEnd or EndMessage goes to EndBattle. EndBattle goes to
			// Result, or straight to ResultConfirmation when watching. Result goes to WaitClose,
			// which goes to AskPropose or ResultConfirmation. WaitCharaMessage hands off through
			// SetEndMessageEffect.
			switch(m_finishEffectState)
			{
				//ターン終了3ターン目で終結.
				case eFinishEffect.TurnEnd:
					//フィルター設定なし.
					m_battleEndEffHandler = m_animEffectManager.ActivateEndEffect();
					m_finishEffectState = eFinishEffect.EndBattle;
					break;

				//キャラ終了メッセージ表示待機.
				case eFinishEffect.WaitCharaMessage:
					//チュートリアルかつ、勝利メッセージ表示　待ち.
					if(TutorialMainManager.Instance != null)
					{
						if(TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eBattle_43_DispWinEffect
						|| TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eBattle2_18_TouchReturnCastle)
						{
							CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
							SetEndMessageEffect();
						}
					}
					else
					{
						CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
						SetEndMessageEffect();
					}
					break;
					
				//終了メッセージ.
				case eFinishEffect.EndMessage:
					// The end message stays until m_modeTime passes 1.6 s.
					if(m_modeTime > 1.6f)
					{
						//終了メッセージ.
						m_animEffectManager.Deactivate(m_battleEndMessageEffHandler);
						m_battleEndMessageEffHandler = 0;
						
						//終わりのエフェクト.
						//フィルター設定なし.
						m_battleEndEffHandler = m_animEffectManager.ActivateEndEffect();
						m_finishEffectState = eFinishEffect.EndBattle;
					}
					break;
				
				//バトル終了　救護院 移行エフェクト.
				case eFinishEffect.EndBattle:
					//待機エフェクトが終了
					if(!m_animEffectManager.IsPlaying(m_battleEndEffHandler))
					{
						m_animEffectManager.Deactivate(m_battleEndEffHandler);
						m_battleEndEffHandler = 0;
						
						if(watchingMode)
						{
							m_finishEffectState = eFinishEffect.None;

							SetMode(eMode.ResultConfirmation);
						}
						else
						{
							// m_modeTime is reset so the 5 s limit in Result counts from the start
							// of the result effects.
							m_modeTime = 0;
							GameServer.eBattleResult battleResult = m_resultWindow.GetResult;
							//チュートリアルは勝利のみ.
							if(TutorialMainManager.Instance != null)
							{
								battleResult = GameServer.eBattleResult.Win;
							}

							//リザルトエフェクト (フィルター設定なし.)
							bool retired = (m_resultReason == GameServer.eBattleResultReason.Abort);
							m_battleResultCommonEffHandler = m_animEffectManager.ActivateResultCommonEffect(battleResult, ownCorps, retired);
							m_battleResultEffHandler = m_animEffectManager.ActivateResultEffect(battleResult, retired);
							m_finishEffectState = eFinishEffect.Result;
						}
					}
					break;
				
				//リザルト　待機.
				case eFinishEffect.Result:
					// Either result effect stopping, or 5 s passing, closes both.
					if(!m_animEffectManager.IsPlaying(m_battleResultCommonEffHandler)
					   || !m_animEffectManager.IsPlaying(m_battleResultEffHandler)
					   || m_modeTime > 5)
					{
						m_animEffectManager.Deactivate(m_battleResultEffHandler);
						m_battleResultEffHandler = 0;
						
						m_animEffectManager.Deactivate(m_battleResultCommonEffHandler);
						m_battleResultCommonEffHandler = 0;
	
						m_finishEffectState = eFinishEffect.WaitClose;
					}
					break;

				//キャラメッセージが切り替わるのを待つ.
				case eFinishEffect.WaitClose:
					//キャラメッセージを閉じた.
					if(CharaMessage.Instance.GetWindowState() == CharaMessage.eWindowState.eClose)
					{
						m_finishEffectState = eFinishEffect.None;

						RDHTypes.Friendship helper = UserDataManager.Instance.GetPlayerDataManager().battleHelper;
						// A friend request is offered only in CPU battles whose helper has state
						// 0.
						if(BattleEntryInfo.vsCPU && helper != null && helper.state == 0)
						{
							m_FriendApplicationController.UpdateData(helper);
							SetMode(eMode.AskPropose);
						}
						else
						{
							SetMode(eMode.ResultConfirmation);
						}
					}
					break;

			}
			
			break;
		case eMode.AskPropose:
		{
			// Yes shows the loading indicator, tweens the panel away and sends the request with
			// the helper's id, without changing mode here. No tweens the panel away and moves to
			// result confirmation.
			CastleFriendApplicationController.eAnswer ans = m_FriendApplicationController.GetAnswer();
			if(ans == CastleFriendApplicationController.eAnswer.eYes)
			{
				LoadingIndicater.Instance.Activate(true);
				PlayTween(m_FriendApplicationController.gameObject, false, 180);
				KickFriendPropose( UserDataManager.Instance.GetPlayerDataManager().battleHelper.playerId );
			}
			else if(ans == CastleFriendApplicationController.eAnswer.eNo)
			{
				PlayTween(m_FriendApplicationController.gameObject, false, 180);
				SetMode(eMode.ResultConfirmation);
			}
		}
			break;
		case eMode.ErrorFriendPropose:
			updateErrorFriend();
			break;

		case eMode.ResultConfirmation:
			// Waits for the result window in use to close: the mini one when watching, the full
			// one otherwise.
			if(watchingMode ? !m_resultWindowMini.isOpen : !m_resultWindow.isOpen)
			{
				// A non-tutorial CPU battle with a helper requests the support bonus, then clears
				// the helper, turn count, entry info and procs, and saves. Other battles clear the
				// helper, save and return to the castle.
				if(TutorialMainManager.Instance==null && BattleEntryInfo.vsCPU && UserDataManager.Instance.GetPlayerDataManager().battleHelper != null)
				{
					LoadingIndicater.Instance.Activate(true);
					KickLocalBattleSupportBonus(UserDataManager.Instance.GetPlayerDataManager().battleHelper.playerId );
					UserDataManager.Instance.GetPlayerDataManager().battleHelper = null;
					m_turnCount = 0;
					BattleEntryInfo.Clear(true);
					ClearProc();
					UserDataManager.Instance.GetBattleDataManager().mapDataList = BattleEntryInfo.mapDataList;
					Save(false);
				}
				else
				{
					UserDataManager.Instance.GetPlayerDataManager().battleHelper = null;
					LocalSaveDataManager.Instance.Save();
					
					ReturnToCastle(true);
					if(TutorialMainManager.Instance != null)
					{
						TutorialMainManager.Instance.gotoNextState();
					}
					else if(LocalClock.IsReturnTitle())
					{
						m_MoveState = 4;
					}
				}
			}
			break;

		case eMode.BattleNotStartedYet:
			// A finished battle skips to FinishBattle and returns before m_modeTime advances. At
			// start time the procs are aborted and a fade begins. Under 5 minutes left, the
			// start-soon effect is created once and the not-started effect removed.
			TimeSpan notStartedYet = GetTimeToStartBattle();
			//時間を超えて戦闘が終わっていたら.
			if(isFinished)
			{
				FinishBattle();
				return;
			}
			else if(notStartedYet.TotalSeconds <= 0)
			{
				AbortProc();
				FadeOut();
				SetMode(eMode.WaitFadeOut_BattleInit);
			}
			else if(notStartedYet.TotalMinutes < 5)
			{
				//エフェクト生成.
				//フィルター設定なし.
				if(m_battleWillStartSoonEffHandler == 0)
				{
					m_battleWillStartSoonEffHandler = m_animEffectManager.ActivateBattleWillStartSoonEffect();
				}
				if(m_battleNotStartedYetEffHandler != 0)
				{
					m_animEffectManager.Deactivate(m_battleNotStartedYetEffHandler);
					m_battleNotStartedYetEffHandler = 0;
				}
			}
			break;

		case eMode.WaitFadeOut_BattleInit:
			// After the fade, units and icons are discarded and battle info is loaded again.
			if(IsFinishedFade())
			{
				m_unitManager.Delete();
				m_iconManager.Clear();
				LoadBattleInfo();
			}
			break;
		case eMode.WaitTween:
			// WaitTween switches to m_nextMode the first frame this mode is reached.
			SetMode(m_nextMode);
			break;
		case eMode.OpenReplayWindow:
			// After the fade, the replay window is closed at once and reopened before Replay mode
			// starts.
			if(IsFinishedFade())
			{
				LoadingIndicater.Instance.Activate(true);
				m_replayWindow.CloseImmediate();
				m_replayWindow.Open();
				SetMode(eMode.Replay);
			}
			break;
		}

		// This is reached only when no early return or break-less exit ended the frame.
		m_modeTime += Time.deltaTime;
	}

	public void EnableUpdateButton()
	{
		// Zeroing the timer stops the countdown in the turn modes. The button's collider is
		// enabled and the fill overlay hidden.
		m_waitUpdateTime = 0;
		m_buttonUpdate.GetComponent<BoxCollider>().enabled = true;
		m_spriteUpdate[1].gameObject.SetActive(false);
	}

	public void DisableUpdateButton(float time)
	{
		// A time of zero or less keeps any countdown already running. For example, 1.5 locks the
		// button for 1.5 s of turn-mode frames.
		if(time > 0f)
		{
			m_waitUpdateTime = time;
		}

		m_spriteUpdate[1].gameObject.SetActive(true);
		m_spriteUpdate[1].fillAmount = 1f;
		m_buttonUpdate.GetComponent<BoxCollider>().enabled = false;
	}

	public void DispUpdateButton()
	{
		// Not shown once the battle is finished. The group is activated before its tween plays.
		if(isFinished)
		{
			return;
		}

		m_BLeftButtons.SetActive(true);
		PlayTween(m_BLeftButtons, false, BattleMainManager.TWGRP_ButtomL_Button);
	}

	public void HideUpdateButton()
	{
		// The group is activated first so the tween can run; it uses the same tween group with the
		// opposite flag to DispUpdateButton.
		m_BLeftButtons.SetActive(true);
		PlayTween(m_BLeftButtons, true, BattleMainManager.TWGRP_ButtomL_Button);
	}
}
