/*
 * Runs the battle flow from setup to result. Config responses set the auto-play (AI) flag and its
 * button. First-move roulette and start effects lead into turn starts, where StartTurn rebuilds
 * the board from the turnHistories snapshot and then hands off to the East or West turn start.
 * ChangeTurn and ReturnToBattle clear queued procs and effects before rebuilding the board, and
 * FinishBattle asks for the result by one of three routes. Effect handles are plain ints where 0
 * means none held, so each Activate is guarded and each Deactivate writes the handle back to 0.
 * replayMode and the playlist bounds decide how much of the board a rebuild changes.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;

using UnityEngine;

public partial class BattleMainManager
{
    /// <summary>
    /// Handles the initial config response. When mode is None the response is dropped before
    /// anything else, including hiding the loading indicator.
    /// </summary>
    private void CallbackGetConfig(RDHBase rdBase)
    {
        if (mode == eMode.None)
        {

            return; }

        RDHBattleGetconfig _rd = (RDHBattleGetconfig)rdBase;

        // The indicator is hidden before the error check, so a failed request does not leave it on
        // screen.
        LoadingIndicater.Instance.Deactivate();

        if (rdBase.IsErrorHappened())
        {
            return;
        }

        GameServer.eResult _rslt = (GameServer.eResult)_rd.resultCode;

        // Reached only on success; on the error path m_getConfig keeps its earlier value.
        m_getConfig = false;

		m_configData = _rd.m_param;

        // In CPU battles the AI flag comes from locally saved system data rather than the server.
        // For example, server autoplay 1 with aiONinCPU false still gives AI off.
        if (BattleEntryInfo.vsCPU)
        {
            m_enablePlayerAI = SystemDataManager.Instance.aiONinCPU;
        }
        else
        {
            m_enablePlayerAI = m_configData.autoplay == 1;
        }

		ChangeAutoButtonState(m_enablePlayerAI);
	}

    /// <summary>
    /// Handles the reply to a config change. It overwrites only autoplay and notification on
    /// m_configData, so it expects CallbackGetConfig to have filled that object first; other fields
    /// are kept.
    /// </summary>
    private void CallbackConfig(RDHBase rdBase)
    {
        if (mode == eMode.None)
        {
            return;
        }

        RDHBattleConfig _rd = (RDHBattleConfig)rdBase;

        LoadingIndicater.Instance.Deactivate();
        // The confirm wait is released before the error check, so a failed request also unblocks
        // it.
        m_waitConfirmProc = false;

        if (rdBase.IsErrorHappened())
        {
            return;
        }

        GameServer.eResult _rslt = (GameServer.eResult)_rd.resultCode;

        m_configData.autoplay = _rd.m_param.autoplay;
        m_configData.notification = _rd.m_param.notification;

		// Unlike CallbackGetConfig there is no vsCPU branch, so here the server's autoplay value
		// decides AI even in CPU battles.
		m_enablePlayerAI = m_configData.autoplay == 1;

		ChangeAutoButtonState(m_enablePlayerAI);
	}

    /// <summary>
    /// Swaps the auto button sprite for on or off. In CPU battles outside the tutorial it also
    /// stores the value in system data, which CallbackGetConfig reads for later CPU battles.
    /// </summary>
    private void ChangeAutoButtonState(bool value)
    {
		if (value)
		{
			m_spriteAutoText.spriteName = "UI_battle_ui_005";
		}
		else
		{
			m_spriteAutoText.spriteName = "UI_battle_ui_006";
		}

		if (TutorialMainManager.Instance == null && BattleEntryInfo.vsCPU)
		{
			SystemDataManager.Instance.aiONinCPU = value;

			// The save is pushed onto the proc queue rather than run at once, so it happens in
			// order with procs queued before it.
			PushProc(new PROC_Callback(() =>
			{
				LocalSaveDataManager.Instance.SaveSystem();
			}));
		}
	}


    /// <summary>
    /// Maps the regulation's side_first to the first corps: 2 gives West and any other value gives
    /// East. The effect is created only when no roulette handle is held, so repeated calls do not
    /// stack it. IsPlayingFirstmoveRouletteEffect polls that same handle.
    /// </summary>
    private void StartFirstmoveRoulette()
    {
        int _serverID = BattleEntryInfo.regulation.side_first;

        if(m_battleFMRouletteEffHandler == 0)
        {
            BattleUtil.eCorps _firstCorps = BattleUtil.eCorps.East;
            if ( _serverID==2)
            {
                _firstCorps = BattleUtil.eCorps.West;
            }
            m_battleFMRouletteEffHandler = m_animEffectManager.ActivateFirstmoveRouletteEffect(_firstCorps);
		}

        DeactiveWaitEffect();

		HideTurnUI(true, true, false);
        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
        SetMode(eMode.FirstmoveRoulette);
    }

    /// <summary>
    /// True only in CPU battles outside the tutorial, with a positive battle_id, on turn 1. A first
    /// battle forces the talk, while later battles follow the battleTalkOn setting.
    /// </summary>
    private bool IsStartBattleTalk()
    {
        bool _r = false;

        if ( TutorialMainManager.Instance==null && BattleEntryInfo.vsCPU && BattleEntryInfo.regulation.battle_id > 0 && m_turnCount == 1)
        {
            if (IsFirstBattle())
            {
                _r = true;
            }
            else
            {
                _r = SystemDataManager.Instance.battleTalkOn;
            }
        }

        return _r;
    }

    /// <summary>
    /// Finds the join-count entry for the current battle_id and stops at the first match. The
    /// result is true only when that entry's cnt is 1, so cnt 2 or no matching entry gives false,
    /// as does a null array.
    /// </summary>
    private bool IsFirstBattle()
    {
        bool _r = false;

        BattleUtil.JoinCnt[] _jc = UserDataManager.Instance.GetPlayerDataManager().battleJoinCnt;

        if ( _jc != null)
        {
            for (int i = 0; i < _jc.Length; ++i)
            {
                if (_jc[i].battle_id == BattleEntryInfo.regulation.battle_id)
                {
					if (_jc[i].cnt == 1)
					{
						_r = true;
					}
					break;
				}
			}
		}

        return _r;
    }

    // firstmove
    private void StartBattle()
    {
        
        // The start effect and its sound are triggered only when no start handle is held;
        // IsPlayingBattleStartEffect polls this handle.
        if(m_battleStartEffHandler == 0)
        {
            m_battleStartEffHandler = m_animEffectManager.ActivateStartEffect();
            SoundManager.Instance.PlaySe(16,1.0f,1.0f);
		}

        SetMode(eMode.BattleStart);
    }

    /// <summary>
    /// flg true shows the pre-start layout and hides the aim window. flg false shows the aim
    /// window, left buttons and update button.
    /// </summary>
    private void SetDispNotStartedYet(bool flg)
    {
        m_rightButtons2.SetActive(flg);

        if (flg)
        {
            PlayTween(m_rightButtons, true, TWGRP_R_Buttons);
            m_aimWindow.gameObject.SetActive(false);

            if (!watchingMode)
            {
                // A fade-in is queued only for players who are not watching, and only if the
                // battle is finished or the local turn's history exists with no actions. A null
                // history entry for localTurn queues nothing.
                if (isFinished || (turnHistories[BattleEntryInfo.localTurn] != null && 
                    (turnHistories[BattleEntryInfo.localTurn].actions == null ||
                     turnHistories[BattleEntryInfo.localTurn].actions.Length == 0)))
                {
                    PushProc(new PROC_FadeIn());
                }
            }
        }
        else
        {
            PlayTween(m_rightButtons, false, TWGRP_R_Buttons);

            m_aimWindow.gameObject.SetActive(true);

            m_leftButtons.SetActive(true);
            PlayTween(m_leftButtons, false, TWGRP_L_Buttons);
            DispUpdateButton();

        }

    }

    /// <summary>
    /// Each of the three wait effects is deactivated only if its handle is nonzero and then set to
    /// 0. This makes repeat calls no-ops and lets the guarded Activate calls create the effects
    /// again.
    /// </summary>
    public void DeactiveWaitEffect()
    {
		if (m_battleNotStartedYetEffHandler != 0)
		{
			m_animEffectManager.Deactivate(m_battleNotStartedYetEffHandler);
			m_battleNotStartedYetEffHandler = 0;
		}

		if (m_battleWillStartSoonEffHandler != 0)
		{
			m_animEffectManager.Deactivate(m_battleWillStartSoonEffHandler);
			m_battleWillStartSoonEffHandler = 0;
		}

        if(m_battleWatingTimeEffHandler != 0)
        {
			m_animEffectManager.Deactivate(m_battleWatingTimeEffHandler);
			m_battleWatingTimeEffHandler = 0;
		}
	}

    public void ActiveExclamationEffect(Vector3 pos, Vector3 scale)
    {
        // Handles accumulate in m_exclamationEff until DeactiveExclamationEffect; the effect is
        // parented under the battle effect root.
        m_exclamationEff.Add(m_animEffectManager.ActivateExclamationEffect(pos,scale, Instance.m_battleEffectRoot));
    }

    public void DeactiveExclamationEffect()
    {
		// Every stored handle is deactivated before the list is cleared, so none is lost without
		// being stopped.
		foreach(int _i in m_exclamationEff)
        {
            m_animEffectManager.Deactivate(_i);
        }
        m_exclamationEff.Clear();
	}


	/// <summary>
	/// Tears down effects from the most specific to the broadest: tracked wait, exclamation and
	/// turn-change handles, then each unit's own effects, then everything the anim manager holds.
	/// Last, any GameObject still left under the effect root is destroyed.
	/// </summary>
	public void DeleteEffect()
    {
        DeactiveWaitEffect();
        DeactiveExclamationEffect();

        if (m_battleTurnChangeEffHandler != 0)
        {
            m_animEffectManager.Deactivate(m_battleTurnChangeEffHandler);
            m_battleTurnChangeEffHandler = 0;
        }

        foreach(BattleUnit _u in m_unitManager.unitList)
        {
            _u.DeleteEffects();
        }

        m_animEffectManager.DestroyAll();

        Transform[] _childeren = m_battleEffectRoot.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform _c in _childeren)
        {
            // GetComponentsInChildren also returns the root's own Transform; skipping it keeps the
            // root so later effects can still be parented to it.
            if (_c == m_battleEffectRoot.transform) continue;

            UnityEngine.Object.Destroy(_c.gameObject);
        }
    }

    private void ResetSituation(int turn)
    {
        ResetSituation(turn, false);
    }

    /// <summary>
    /// Rebuilds the board from the stored snapshot for a turn: gauges, units, towers, an optional
    /// replay of played actions, cleared targets, resource display and turn comment. A negative
    /// turn or missing history leaves the board unchanged.
    /// </summary>
    private void ResetSituation(int turn, bool adjust)
    {
        if (turn < 0)
        {
            return;
        }
        if (turnHistories[turn] == null)
        {
            return;
        }

        if (turnHistories[turn].east_hp != null && turnHistories[turn].west_hp != null)
        {
            // Outside the tutorial the gauges are always set. Inside it they are set only on turn
            // 1 or once the tutorial has reached GAMEPLAY_PLAYER_KEY_INPUT_FIRST_ATTACK or a later
            // state.
            if (TutorialMainManager.Instance == null ||
                (TutorialMainManager.Instance != null &&
                (turn == 1 || TutorialMainManager.Instance.GetState() >= TutorialMainManager.eSTATE.GAMEPLAY_PLAYER_KEY_INPUT_FIRST_ATTACK)))
            {
                // Reads indexes 0 and 1 of each side's hp array, so both arrays need at least two
                // entries.
                m_battleStatus.SetupGage(
                    turnHistories[turn].east_hp[0],
                    turnHistories[turn].east_hp[1],
                    turnHistories[turn].west_hp[0],
                    turnHistories[turn].west_hp[1]);
            }
        }

        CreateUnits(turnHistories[turn].initial_units, turn);
        CreateTowers(turnHistories[turn].initial_towers);

        // Adjustment runs after CreateUnits and CreateTowers because AdjustProceededTurn moves and
        // recolours the units they just created.
        if (adjust)
        {
            AdjustProceededTurn(turn);
        }

        foreach (BattleUnit _u in m_unitManager.unitList)
        {
            _u.ClearTargetList();
        }

        long _startZeni = 0;
        long _startKome = 0;
        long _balanceValue = 0;
        // Totals start from 0 and are gathered for turn - 1. Turn 1 therefore asks for turn 0, and
        // ReturnToBattle instead seeds them from the controller's start values.
        GetEStateTargetTurn(ref _startZeni, ref _startKome, ref _balanceValue, turn - 1);
        m_EStateDispController.UpdateDisp((int)_balanceValue, false, false, _startZeni, _startKome);

        SetDispTurnComment(turn);
        
    }

    /// <summary>
    /// In Normal replay the unit history is cleared and the board rebuilt plainly. In any other
    /// replayMode it is rebuilt with adjust, so actions already played this turn are reapplied
    /// before the East or West start runs.
    /// </summary>
    private void StartTurn()
    {
        m_waitStartTurnProccess = false;
        m_modeTime = 0f;

        if (replayMode == eReplayMode.Normal)
        {
            // TurnStartじゃないタイミングでこれが走ると、
            // TurnStartで全部更新しているのにも関わらず、戦闘開始前の盤面に戻ってしまう。
            m_unitManager.ClearTurnHistory();
            ResetSituation(turnCount);
        }
        else
        {
            ResetSituation(turnCount, true);
        }

        // The second left button group is tweened only after turn 1, and only while it is active
        // in the hierarchy.
        if (m_leftButtons2.activeInHierarchy && m_turnCount > 1)
        {
            PlayTween(m_leftButtons2, true, TWGRP_L_Buttons2);
        }

        if (watchingMode)
        {
			foreach (BattleUnit _u in m_unitManager.unitList)
			{
				m_iconManager.Get(_u.userID, _u.deckID).SetEnableActionColor();
			}
		}

        if (BattleEntryInfo.GetTurnSide(turnCount) == BattleEntryInfo.eSide.East)
        {
            StartEastTurn();
        }
        else
        {
            StartWestTurn();
        }

        // In the tutorial, AI is forced off on the player's own turn. ChangeAutoButtonState skips
        // saving while a tutorial instance exists.
        if (TutorialMainManager.Instance != null && isMyTurn)
        {
            m_enablePlayerAI = false;
            ChangeAutoButtonState(m_enablePlayerAI);
        }



        // The fast-forward press and its barrier are reset at every turn start.
        m_bPressFF = false;
        m_BGBarrierFF.gameObject.SetActive(false);

        // Log pages are zero-based per turn, so turn 3 shows page 2.
        m_logWindow.DispPage(turnCount - 1);
        m_logWindow.UpdateInfo();

        m_unitManager.SetAllBattleIconPosOffset(BATTLEICON_OFFSET_X);

        LoadingIndicater.Instance.Deactivate();
    }


    /// <summary>
    /// The turn-change effect plays only when it is not suppressed, replayMode is not Normal, and
    /// this is not a CPU battle with AI on. The start variant plays on turn 1, on the turn the
    /// session started at, or after ReturnToBattle set the one-side flag; other turns get the
    /// change variant.
    /// </summary>
    private void StartEastTurn()
    {
        SetMode(eMode.StartEastTurn);

        PushProc(new PROC_UnselectUnit(true, false));

        UpdatePlayerMarkPos();

        if (isMyTurn == false)
        {
            m_PlayerSettingController.UpdateAllButton(true);
        }
        

        if (m_noChangeTurnEff == false && replayMode != eReplayMode.Normal)
        {
            if (BattleEntryInfo.vsCPU == true && m_enablePlayerAI == true)
            {
                // CPU戦で自軍待機（実質自軍ターン）なら演出なしで普通にターンモードを開始
            }
            else
            {
				// Unlike StartWestTurn, the black board and effect are created only when no
				// turn-change handle is held.
				if (m_battleTurnChangeEffHandler == 0 )
				{
					CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

					if (turnCount == m_startTurnCount || turnCount == 1 || m_oneSideChangeTurnEff)
					{
						m_battleTurnChangeEffHandler = m_animEffectManager.ActivateTurnStartEffect(BattleUtil.eCorps.East);
					}
					else
					{
						m_battleTurnChangeEffHandler = m_animEffectManager.ActivateTurnChangeEffect(BattleUtil.eCorps.East);
					}
				}
            }

			// Cleared whenever the effect branch is entered, including the CPU-with-AI case that
			// plays no effect.
			m_WaitSkipTouch = false;
        }

        // Both flags are reset on every call, so a suppression or one-side request affects a
        // single turn start only.
        m_noChangeTurnEff = false;
        m_oneSideChangeTurnEff = false;

        // The start-of-turn log line is added only when the turn has no log entries yet, so
        // rebuilding a turn does not duplicate it.
        if (m_logWindow.LogCount(turnCount) == 0)
        {
            LogSystem(GameMessage.Get(GameMessage.eID.BattleLog_StartEastTurn, GameMessage.eKeyword.NUM1, turnCount.ToString()));
        }
    }

    /// <summary>
    /// Mirrors StartEastTurn for the West corps with one difference: the black board and effect are
    /// created without checking for an existing turn-change handle, and the new handle overwrites
    /// it.
    /// </summary>
    private void StartWestTurn()
    {
        SetMode(eMode.StartWestTurn);

        PushProc(new PROC_UnselectUnit(true, false));

        UpdatePlayerMarkPos();

        if (isMyTurn == false)
        {
            m_PlayerSettingController.UpdateAllButton(true);
        }

        if (m_noChangeTurnEff == false && replayMode != eReplayMode.Normal)
        {
            if (BattleEntryInfo.vsCPU == true && m_enablePlayerAI == true)
            {
                // CPU戦で自軍待機（実質自軍ターン）なら演出なしで普通にターンモードを開始
            }
            else
            {
                CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

                if (turnCount == m_startTurnCount|| turnCount == 1 || m_oneSideChangeTurnEff)
                {
                    m_battleTurnChangeEffHandler = m_animEffectManager.ActivateTurnStartEffect(BattleUtil.eCorps.West);
                }
                else
                {
                    m_battleTurnChangeEffHandler = m_animEffectManager.ActivateTurnChangeEffect(BattleUtil.eCorps.West);
                }
            }
			m_WaitSkipTouch = false;
        }

        m_noChangeTurnEff = false;
        m_oneSideChangeTurnEff = false;

        if (m_logWindow.LogCount(turnCount) == 0)
        {
            LogSystem(GameMessage.Get(GameMessage.eID.BattleLog_StartWestTurn, GameMessage.eKeyword.NUM1, turnCount.ToString()));
        }
    }

    private bool IsPlayingChangeTurnEffect()
	{
        return m_animEffectManager.IsPlaying(m_battleTurnChangeEffHandler);
	}

	private bool IsPlayingFirstmoveRouletteEffect()
	{
		return m_animEffectManager.IsPlaying(m_battleFMRouletteEffHandler);
	}

	private bool IsPlayingBattleStartEffect()
	{
		return m_animEffectManager.IsPlaying(m_battleStartEffHandler);
	}

	/// <summary>
	/// Mode becomes TurnChange unless the battle has not started yet. Queued procs are aborted
	/// before the unselect is pushed, so the unselect runs on an empty queue. The last step is
	/// GetTurnInfo for the next turn.
	/// </summary>
	private void ChangeTurn()
    {
        if (mode != eMode.BattleNotStartedYet)
        {
            SetMode(eMode.TurnChange);
        }

        DeactiveWaitEffect();

        AbortProc();

        // Continuation watching keeps its replayMode and commandable state; every other case drops
        // out of replay.
        if (!watchingMode || !continuationWatch)
        {
            replayMode = eReplayMode.None;
        }

        DeleteEffect();
        CallUpImmediateAll();

        PushProc(new PROC_UnselectUnit(true, !m_enablePlayerAI));

        HideTurnUI(false, true, true);

        m_logWindow.DisableComment();

        // The loading indicator covers the turn-info request only in CPU battles.
        if (BattleEntryInfo.vsCPU) LoadingIndicater.Instance.Activate(true);

        m_updateLocalTurn = true;

        if (!watchingMode || !continuationWatch)
        {
            SetPlayerCommandable(false, true);
        }

        if (!m_skillRecordWindow.Hide())
        {
            m_waitWindowOpen = 1.0f;
        }

        GetTurnInfo();
    }

    public void ChangeTurn_proc()
    {
        ChangeTurn();
    }

    /// <summary>
    /// Replays turns startTurn..endTurn. Inside this method the name mode means the parameter, not
    /// the field that SetMode sets. endTurn is capped at a positive turn_max, so turn_max 10 with
    /// endTurn 12 gives 10, and turn_max 0 means no cap.
    /// </summary>
    public void PlayTurnHistories(int startTurn, int endTurn, eReplayMode mode)
    {
        if (endTurn > BattleEntryInfo.regulation.turn_max && BattleEntryInfo.regulation.turn_max > 0)
        {
            endTurn = BattleEntryInfo.regulation.turn_max;
        }

        if (startTurn > 0 && endTurn > 0)
        {
            replayMode = mode;
        }

        // OnlyLog leaves the board alone. Normal replay outside watching first stashes the current
        // unit state, which ReturnToBattle restores with RevertCurrentInfo, and then resets to
        // startTurn.
        if (mode != eReplayMode.OnlyLog)
        {
            if (mode == BattleMainManager.eReplayMode.Normal && !watchingMode)
            {
                m_unitManager.StashCurrentInfo();
            }

            if (mode == BattleMainManager.eReplayMode.Normal)
            {
                ResetSituation(startTurn);
            }
        }


        if (startTurn > 0 && endTurn > 0)
        {
            // Scans backward for the latest turn whose history is missing, has no actions, or is
            // incomplete (incomplete counts only below endTurn); at most one fetch is made before
            // breaking. For example, with turns 3..5 where turn 4 is incomplete and turn 5 is
            // complete, turn 4's history is requested.
            for (int _turn = endTurn; _turn >= startTurn; -- _turn)
            {
                if (turnHistories[_turn] == null || turnHistories[_turn].actions == null || (_turn != endTurn && turnHistories[_turn].incomplete))
                {
                    // When the gap is at endTurn and the next turn has no history, the current
                    // turn's info is fetched instead. This reads turnHistories at endTurn + 1, so
                    // the array must reach that index.
                    if (_turn == endTurn && turnHistories[_turn + 1] == null)
                    {
                        if (BattleEntryInfo.vsCPU) break;
                        GetTurnInfo();
                    }
                    else
                    {
                        if (TutorialMainManager.Instance != null)
                        {
                            Tutorial_Gethistory(new GameServer.Callback(CallbackGetHistory), BattleEntryInfo.battleFieldId, _turn);
                        }
                        else if (BattleEntryInfo.vsCPU)
                        {
                            VSCPU_Getturninfo(new GameServer.Callback(CallbackGetTurnInfo), BattleEntryInfo.battleFieldId, false);
                        }
                        else
                        {
                            GameServer.Battle.Gethistory(new GameServer.Callback(CallbackGetHistory), BattleEntryInfo.battleFieldId, _turn);

                            LoadingIndicater.Instance.Activate(false);
                        }
                        // The requested turn is remembered for the history callback; the CPU
                        // branch records it too, even though it requests turn info.
                        m_turnOfGetHistory = _turn;
                    }
                    break;
                }
            }
        }
        else
        {
            return;
        }

        // The playlist bounds drive playback in TurnActionsPlayRequest mode;
        // FinishContinuationReplay advances the start and FinishReplay zeroes both.
        m_playlistTurn = startTurn;
        m_playlistTurnEnd = endTurn;

        PlayBGM();

        Debug.Log("============= || Change ReplayMode to " + mode + " || =============");

        SetMode(eMode.TurnActionsPlayRequest);

        // Continuation watching skips all window and button changes below.
        if (watchingMode && continuationWatch)
        {
            return;
        }

        if (replayMode != eReplayMode.OnlyLog)
        {
            m_logWindow.DispOff();
            m_playerListWindow.DispOff();
            m_simpleLogWindow.DispOff();
            m_simpleLogWindow.Delete();

            PlayTween(m_rightButtons, true, TWGRP_R_Buttons);
            // Watching a battle still in progress keeps the left buttons and update button
            // available during replay.
            if (watchingMode && !isFinished)
            {
                PlayTween(m_leftButtons, false, TWGRP_L_Buttons);
                DispUpdateButton();
            }
            else
            {
                PlayTween(m_leftButtons, true, TWGRP_L_Buttons);
                HideUpdateButton();
            }

            PlayTween(m_rightButtons2, true, TWGRP_R_Buttons2);
            if (!m_enablePlayerAI)
            {
                PlayTween(m_bottomButtons, true, TWGRP_D_Buttons);
            }
        }

        // Continuation and Current replays open the replay window in minimum mode.
        if (replayMode == eReplayMode.Continuation || replayMode == eReplayMode.Current)
        {
            m_replayWindow.minimumMode = true;
            m_replayWindow.Open();
        }
    }

    /// <summary>
    /// Applies already-played actions to freshly created units without animating them. It is
    /// skipped for Normal replay, and missing history or actions leave the units as created.
    /// </summary>
    private void AdjustProceededTurn(int turn)
    {
        if (replayMode == eReplayMode.Normal)
        {
            return;
        }

        BattleEntryInfo.TurnHistory _history = turnHistories[turn];
        if (_history == null || _history.actions == null)
        {
            return;
        }

        // Clamps the played count to the action count, so 7 played with 5 actions becomes 5.
        if (_history.playedActionLengh > _history.actions.Length)
        {
            _history.playedActionLengh = _history.actions.Length;
        }

        if (turn == turnCount && _history.actions.Length == 0)
        {
            // When the current turn has no actions yet, player units are moved to the end of their
            // own currentAction track. A null result returns before the selection and map updates
            // below.
            BattleUnit[] _orix = GetPlayerUnit();

            if (_orix == null) return;

            foreach (BattleUnit _u in _orix)
            {
                if (_u.currentAction.tracks != null)
                {
                    _u.SetGridPos(new Vector2(
                        _u.currentAction.tracks[_u.currentAction.tracks.Length - 1].x,
                        _u.currentAction.tracks[_u.currentAction.tracks.Length - 1].y
                    ));
                }
            }
        }
        else if(isMyTurn)
        {
            for (int i = 0; i < _history.actions.Length; ++i)
            {
                RDHTypes.BattleHistory _a = _history.actions[i];
                BattleUnit _u = GetUnit(_a.playerId, _a.deckId);

                // Outside None replay only actions below playedActionLengh are applied, so a count
                // of 3 applies indices 0..2. With replayMode None every action is applied.
                if (replayMode != eReplayMode.None && i >= _history.playedActionLengh)
                {
                    continue;
                }

                // A move is applied only for units that have not executed AI, and never in the
                // tutorial. The unit is placed on the last track point, its sprite refreshed from
                // the new cell, and it is marked as acted.
                if (_u.executedAI == false && _a.tracks != null && _a.tracks.Length > 0 && TutorialMainManager.Instance == null)
                {
                    _u.SetGridPos(new Vector2(_a.tracks[_a.tracks.Length - 1].x, _a.tracks[_a.tracks.Length - 1].y));
                    _u.SetUnitSpriteType((int)(_u.GetGridPos().x), (int)_u.GetGridPos().y);

                    _u.SetActionedColor();
                    SetPlayerCommandable(_u, false);
                }

                if (_a.act == null)
                {
                    continue;
                }

                // Only codes 1 and 2 mark the unit as acted; codes 3 and 4 change nothing here.
                if (_a.act.act == 1)    // 攻撃
                {
                    _u.SetActionedColor();
                    SetPlayerCommandable(_u, false);
                }
                else if (_a.act.act == 2)   // スキル
                {
                    _u.SetActionedColor();
                    SetPlayerCommandable(_u, false);
                }
                else if (_a.act.act == 4)   // ターン終了
                {
                    continue;
                }
                else if (_a.act.act == 3)
                {
                }
            }
        }

        // Corps direction is set only for turn 0 or 1.
        if (turn <= 1)
        {
            SetCorpsDirection();
        }

        m_unitManager.SelectionEnable(true);
        m_unitManager.SelectionEnableTowers(false);

        UpdateVisibleMap(ownCorps, false);
        UpdateVisibleMap(enemyCorps, false);

        m_unitManager.SetAllBattleIconPosOffset(BATTLEICON_OFFSET_X);
    }

    /// <summary>
    /// Returns a unit's end position for a turn: the last track point of the first matching action
    /// that has tracks, or otherwise its initial position. Missing history or no match gives
    /// Vector2.zero, which looks the same as a real (0,0).
    /// </summary>
    private Vector2 GetLastPos(int turn, int userID, int deckID)
    {
        BattleEntryInfo.TurnHistory _history = turnHistories[turn];
        if (_history == null || _history.actions == null)
        {
            return Vector2.zero;
        }

        // Actions are checked in array order and the first match wins, so a unit with two moves in
        // a turn gets the end of the earlier one.
        for (int i = 0; i < _history.actions.Length; ++i)
        {
            RDHTypes.BattleHistory _a = _history.actions[i];

            // Actions without a tracks array are skipped.
            if (_a.tracks != null && _a.tracks.Length > 0 && _a.playerId == userID && _a.deckId == deckID)
            {
                return new Vector2( _a.tracks[_a.tracks.Length - 1].x, _a.tracks[_a.tracks.Length - 1].y );
            }
        }

        foreach (RDHTypes.BattleUnitData _data in _history.initial_units)
        {
            if (_data.playerId == userID && _data.deck_id == deckID)
            {
                return new Vector2(_data.x, _data.y);
            }
        }

        return Vector2.zero;
    }

    /// <summary>
    /// Shifts a unit's icon when another unit occupies (x+1,y+1), (x,y-1) or (x+1,y); otherwise the
    /// offset returns to 0. For example, a unit at (4,4) with another unit at (5,5) gets the
    /// offset.
    /// </summary>
    public void SetOffsetBattleIcon(BattleUnit unit, Vector2 pos, float offset)
    {
        BattleUnit _u;

        // 右下チェック
        _u = GetUnitByGridPos(pos + new Vector2(1, 1));
        if (_u != null && unit != _u)
        {
            m_iconManager.SetPos(unit, offset);
            return;
        }

        // 左上チェック
        _u = GetUnitByGridPos(pos + new Vector2(0, -1));
        if (_u != null && unit != _u)
        {
            m_iconManager.SetPos(unit, offset);
            return;
        }

        // 右上チェック
        _u = GetUnitByGridPos(pos + new Vector2(1, 0));
        if (_u != null && unit != _u)
        {
            m_iconManager.SetPos(unit, offset);
            return;
        }

        // 他に該当しなかったら戻す
        m_iconManager.SetPos(unit, 0.0f);
    }

    /// <summary>
    /// When pos is the unit's own cell, its icon is recomputed. Then each unit at (x-1,y-1),
    /// (x,y+1) or (x-1,y) is recomputed from its own cell, because those are the cells whose checks
    /// in SetOffsetBattleIcon look at pos. For pos (4,4), a unit at (3,3) sees (4,4) as its (+1,+1)
    /// neighbour.
    /// </summary>
    public void SetOffsetBattleIcon_TargetPos(BattleUnit unit, Vector2 pos, float offset)
    {
        // 自分の位置なら
        if (unit.GetGridPos().x == pos.x)
        {
            if (unit.GetGridPos().y == pos.y)
            {
               SetOffsetBattleIcon(unit,pos,offset);
            }
        }

        // 自分の周囲のターゲット位置にいるユニットのアイコンも動かす
        BattleUnit _u;
        
        // 右上チェック
        _u = GetUnitByGridPos(pos + new Vector2(-1, -1));
        if (_u != null && unit != _u)
        {
            SetOffsetBattleIcon(_u,_u.GetGridPos(), offset);
        }

        // 左下チェック
        _u = GetUnitByGridPos(pos + new Vector2(0, 1));
        if (_u != null && unit != _u)
        {
            SetOffsetBattleIcon( _u, _u.GetGridPos(), offset);
        }

        // 左上チェック
        _u = GetUnitByGridPos(pos + new Vector2(-1, 0));
        if (_u != null && unit != _u)
        {
            SetOffsetBattleIcon(_u, _u.GetGridPos(), offset);
        }
    }

    /// <summary>
    /// Moves the playlist to the next turn and hides all icons, except when watching without
    /// continuation. It then hands control back through TurnChange mode.
    /// </summary>
    private void FinishContinuationReplay()
    {
        m_playlistTurn++;

        if (watchingMode)
        {
            if (continuationWatch)
            {
                m_unitManager.SetAllBattleIconAlpha(m_iconManager, 0.0f);
                m_unitManager.SetAllBattleIconPosOffset(BATTLEICON_OFFSET_X);
            }
        }
        else
        {
            m_unitManager.SetAllBattleIconAlpha(m_iconManager, 0.0f);
            m_unitManager.SetAllBattleIconPosOffset(BATTLEICON_OFFSET_X);
        }

        SetMode(eMode.TurnChange);
    }

    private void FinishReplay()
    {
        replayMode = eReplayMode.None;

        // Relies on enum order: values at or above EnemyIcon restore icons selectively. EnemyIcon
        // keeps the other corps hidden, PlayerIcon keeps every unit but the player's own hidden,
        // and the player's own unit is always restored.
        if (hiddenUIMode >= ehiddenUIType.EnemyIcon)
        {
            foreach (BattleUnit _u in m_unitManager.unitList)
            {
                bool _hide = false;

                if (hiddenUIMode == ehiddenUIType.EnemyIcon && _u.corps != ownCorps)
                {
                    _hide = true;
                }
                if (hiddenUIMode == ehiddenUIType.PlayerIcon)
                {
                    _hide = true;
                }

                if (_u.isSelf)
                {
                    _hide = false;
                }

                // Units that stay hidden are not touched, so they keep whatever alpha replay left
                // them with, such as 0 from FinishContinuationReplay.
                if (_hide == false)
                {
                    m_iconManager.SetAlpha(_u, 1.0f);
                }
            }
        }
        else
        {
            m_unitManager.SetAllBattleIconAlpha(m_iconManager, 1.0f);
        }

        // The executedAI flags are cleared so the next AdjustProceededTurn applies tracked moves
        // to every unit again.
        foreach(BattleUnit _u in m_unitManager.unitList)
        {
            _u.executedAI = false;
        }

        m_playlistTurn = 0;
        m_playlistTurnEnd = 0;

        SetMode(eMode.TurnActionsFinished);

        PlayBGM();

        m_replayWindow.Close();
        m_simpleLogWindow.DispOff();

        // Unused assets are unloaded and a collection is forced once replay has ended.
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Closes effects, windows and dialogs, then asks for the result by one of three routes.
    /// Watching polls the field condition in WaitWatchingModeFinish mode, CPU battles use the local
    /// result, and other battles call the server with dialog retry.
    /// </summary>
    private void FinishBattle()
    {
        DeleteEffect();
        
        m_aimWindow.gameObject.SetActive(false);
        HideTurnUI(false,true,true);

        if (m_eastUnitStatusWindow.disp)
        {
            m_eastUnitStatusWindow.Close();
        }
        if (m_westUnitStatusWindow.disp)
        {
            m_westUnitStatusWindow.Close();
        }
        if (m_replayWindow.gameObject.activeSelf)
        {
            m_replayWindow.CloseReturnBattleButton();
            m_replayWindow.CloseBottomButton();
            m_replayWindow.CloseContentsWindow();
        }

        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

        // An open confirm window is closed together with the black board, so in that case the
        // board displayed just above is hidden again.
        if (ConfirmWindow.Instance.isOpen)
        {
            ConfirmWindow.Instance.Close();
            CommonBlackBoardController.Instance.Hide();
        }
        if (WaitConfirmWindow.Instance.isOpen)
        {
            WaitConfirmWindow.Instance.Close();
        }

        if (watchingMode)
        {
            SetMode(eMode.WaitWatchingModeFinish);

            // 勝敗決着するまで待つ
            GameServer.Battle.Getfieldcondition(new GameServer.Callback(CallbackBattleInfoByWatingModeFinish), BattleEntryInfo.battleFieldId);
        }
        else if (BattleEntryInfo.vsCPU)
        {
            VSCPU_Getresult(new GameServer.Callback(CallbackGetResult));
        }
        else
        {
            var _callBack = new GameServer.Callback(CallbackGetResult);
            var _retryType = GameServer.eRetry.DialogRetryAll;
            // These two result codes are passed as exceptions to the DialogRetryAll retry policy
            // of Getresult.
            var _exceptions = new List<GameServer.eResult>()
            {
                GameServer.eResult.BATTLE_REWARD_ALREADY_COLLECTED,
                GameServer.eResult.BATTLE_FIELD_ABORT,
            };

            GameServer.Battle.Getresult(_callBack, _retryType, _exceptions);

            LoadingIndicater.Instance.Activate(true);
		}
    }

    public void FinishBattle_Proc()
    {
        // Queues FinishBattle as a proc so it runs after the procs already queued.
        PushProc(new PROC_FinishBattle());
    }

    /// <summary>
    /// Leaves replay. The queue is unpaused and cleared, then fade-out, the rebuild callback and
    /// fade-in are queued in that order, so the board is rebuilt while the screen is faded.
    /// </summary>
    public void ReturnToBattle()
    {
        pauseProc = false;
        AbortProc();

        HideBattleAnimeIcon();

        PushProc(new PROC_FadeOut());
        PushProc(new PROC_Callback(() =>
        {
            DeleteEffect();
            CallUpImmediateAll();

            m_replayWindow.Close();
            m_UnitDetailWindow.Close();
            replayMode = eReplayMode.None;
            HideBattleAnimeIcon();
            // Makes the next East or West turn start play the start effect instead of the change
            // effect.
            m_oneSideChangeTurnEff = true;

            m_unitManager.SetAllBattleIconAlpha(m_iconManager, 1.0f);

            if (isFinished || watchingMode)
            {
                FinishBattle();
            }
            else
            {
                m_logWindow.DispOn();
                m_playerListWindow.DispOn();

                PlayTween(m_rightButtons, false, TWGRP_R_Buttons);
                PlayTween(m_leftButtons, false, TWGRP_L_Buttons);
                // Equivalent to !vsCPU || !m_enablePlayerAI: the bottom buttons return unless AI
                // is playing a CPU battle.
                if (BattleEntryInfo.vsCPU && !m_enablePlayerAI || !BattleEntryInfo.vsCPU)
                {
                    PlayTween(m_bottomButtons, false, TWGRP_D_Buttons);
                }

                DispUpdateButton();

                if (BattleEntryInfo.GetTurnSide(m_turnCount) == BattleEntryInfo.eSide.East)
                {
                    SetMode(eMode.EastTurn);
                }
                else
                {
                    SetMode(eMode.WestTurn);
                }
            }

            // Marks every action of the current turn as played. replayMode is None at this point,
            // so the adjusted ResetSituation below runs AdjustProceededTurn and applies all of
            // them.
            if (turnHistories[m_turnCount] != null && turnHistories[m_turnCount].actions != null)
            {
                turnHistories[m_turnCount].playedActionLengh = turnHistories[m_turnCount].actions.Length;
            }

            ResetSituation(m_turnCount, true);
            // Restores the unit state that PlayTurnHistories stashed before a Normal replay.
            m_unitManager.RevertCurrentInfo();

            if (!isFinished)
            {
                // OnlyLog replays the turns from the local turn to the current turn into the log
                // without touching the board. This also sets replayMode to OnlyLog when both turns
                // are positive.
                PlayTurnHistories(BattleEntryInfo.localTurn, m_turnCount, eReplayMode.OnlyLog);

                // 戦況ゲージの更新
                long _startZeni = (long)Instance.m_EStateDispController.StartZeni;
                long _startKome = (long)Instance.m_EStateDispController.StartKome;
                long _balanceValue = 0;
                Instance.GetEStateTargetTurn(ref _startZeni, ref _startKome, ref _balanceValue, m_turnCount - 1);
                Instance.m_EStateDispController.UpdateDisp((int)_balanceValue, true, false, _startZeni, _startKome);
            }
            else
            if (watchingMode == false)
            {
                // A finished battle outside watching shows the acquired treasure, zeni and kome
                // totals instead of the turn balance.
                Instance.m_EStateDispController.UpdateDisp(m_GetTreasureNum, true, false, m_GetZeniNum, m_GetKomeNum);
            }

            m_unitManager.SetAllBattleIconPosOffset(BATTLEICON_OFFSET_X);
            m_unitManager.SetAllBattleIconAlpha(m_iconManager, 1.0f);

            HideTurnUI(true,true,true);

            PlayBGM();

            Resources.UnloadUnusedAssets();
            GC.Collect();
        }));

        PushProc(new PROC_FadeIn());
    }


    private void LoadMapActParam()
    {
        // Loads the map object parameter text from the same bundle that CreateMap reads.
        AssetBundle _assetBundle= CommonAssetBundle.Instance.mGetAssetBundle(m_MapDataHandle);

        m_battlemap_objectparam = (TextAsset)_assetBundle.Load("BattleMapObjectParam");
    }

	/// <summary>
	/// Byte 0 of the map asset is the background id and the remaining bytes are the map data. For
	/// example, [7, a, b, c] gives bg 7 and data [a, b, c]. An empty asset throws at bytes[0].
	/// </summary>
	private void CreateMap(string filename)
	{
        var abh = m_MapDataHandle;
        var ab = CommonAssetBundle.Instance.mGetAssetBundle(abh);

        var map = (TextAsset)ab.Load(filename);
        var bytes = map.bytes;
        var bg = (int)bytes[0];

        var data = new byte[bytes.Length - 1];

        Array.Copy(bytes, 1,
                   data, 0, bytes.Length - 1);

        CreateMap(data, bg);
}

    /// <summary>
    /// Builds the same byte layout from a structure: width, height, one byte per cell, then three
    /// zero bytes; the background comes from backgroundId. Each value is cast to byte, keeping only
    /// its low 8 bits. A 12x10 map with 120 cells gives 125 bytes.
    /// </summary>
    private void CreateMap(BattleMapDataStructure _map)
    {
        byte[] data = new byte[_map.mapdata.Length +
                                              2 +
                                              3
                              ];

        data[0] = (byte)_map.w;
        data[1] = (byte)_map.h;

        for (int i = 0; i < _map.mapdata.Length; ++i)
        {
            data[i + 2] = (byte)_map.mapdata[i];
        }

        data[data.Length - 3] = (byte)0;
        data[data.Length - 2] = (byte)0;
        data[data.Length - 1] = (byte)0;

        CreateMap(data, _map.backgroundId);
    }
}
