/*
 * Builds the queue of playback steps that replays turns 1 through m_playlistTurnEnd from
 * turnHistories, then decides what the queue does after its last replayed turn. Each turn gets a
 * mode from replayMode; turns before m_playlistTurn drop to OnlyLog. The turn's BattleHistory
 * entries are sorted by act code into buckets for messages, moves, revives, skills, attack groups,
 * tower-attack groups and doom. The buckets become PROC_ steps through PushProc and
 * PushProcParallel in a fixed order: revives, messages, moves, skills and skill deaths, attacks,
 * tower attacks, doom countdowns, HP bars and closing steps. The tail queues a finish, the next
 * turn or a watching-mode hand-off, then switches to eMode.TurnActionsPlaying.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RDHTypes;

public partial class BattleMainManager : MonoBehaviour
{
    /// <summary>
    /// Reads turnHistories by turn number from 1 to m_playlistTurnEnd, so the array must have an
    /// index for each of those turns. A null entry skips only that turn's action playback. The icon
    /// resets at the top run at once, but the replayed animations, camera moves and status windows
    /// are only queued as PROC_ objects and play after SetMode(eMode.TurnActionsPlaying) at the
    /// end. m_playlistTurn marks the first turn to animate; earlier turns are logged, or skipped if
    /// the log already holds lines for them.
    /// </summary>
    private void CreateTurnProc()
    {

        // Captured before the loop because a Continuation turn rewrites the replayMode field to
        // Normal. The closing switch must see the mode this call started with, so it reads this
        // copy and not the field.
        var localReplayMode = replayMode;

        // Object selection mode, a cleared player mark and white message colour on every icon are
        // set right away, before any replay step is queued.
        ChangeSelectionMode( eSelectionMode.Object , true );

        PlayerMarkDeactivate();

        m_iconManager.SetAllMessageColor(Color.white);

        // Log-only replays skip the HUD refresh below, including the update of m_turnChangeTime.
        // In OnlyLog mode timeSpan is then computed from the value the field already held.
        if (replayMode != eReplayMode.OnlyLog)
        {
            // This flag gates both the own-unit refresh here and the message phase of each turn.
            // The method sets it to true at the end, so once any call finishes, later calls always
            // refresh.
            if (m_updateMessageInGetTurnInfo)
            {
                // Only living own-corps units of eUnitType.Normal are reset to normal display,
                // idle animation, an opaque icon, the enabled action colour and an empty message.
                // Units of other types, dead units and the other corps keep their current look.
                foreach (BattleUnit aryUnit in m_unitManager.unitList)
                {
                    if (aryUnit.corps == ownCorps)
                    {
                        if (!aryUnit.isDead && aryUnit.UnitType == BattleUnit.eUnitType.Normal )
                        {
                            aryUnit.SetUnitDisp(BattleUnit.eUnitDisp.Normal, true, true);
                            aryUnit.PlayIdleAnim();
                            m_iconManager.SetAlpha(aryUnit, 1f);
                            m_iconManager.Get(aryUnit.userID, aryUnit.deckID).SetEnableActionColor();

                            m_iconManager.SetMessage(aryUnit, null, false);
                        }
                    }

                }
            

                // The comment shown is for the previous turn, unless this is the latest turn and
                // the battle is still running. With turnCount 5: latest and unfinished shows 5; a
                // finished battle or an older turn shows 4.
                int dispComment = turnCount - 1;
                if (isLatestTurn && !isFinished)
                {
                    dispComment = turnCount;
                }

                SetDispTurnComment( dispComment );
            }

  
            
            // End time of turn m_turnCount. timeSpan is derived from it, and in log-only turns it
            // decides whether the other corps' current-turn actions are written to the log.
            m_turnChangeTime = BattleEntryInfo.getTurnEndTime(m_turnCount);
        }

        // The visible map is rebuilt for ownCorps only when the regulation's environment value
        // equals 1; any other value leaves the map as it is here.
        if (BattleEntryInfo.regulation.environment == 1)
        {
            UpdateVisibleMap(ownCorps);
        }

        //　ターンUI表示
        if (replayMode != eReplayMode.OnlyLog)
        {
            
            // Turn UI appears only in animated modes and only when no hidden-UI type is active.
            if (hiddenUIMode == ehiddenUIType.None)
            {
                DispTurnUI();
            }
        }

        // Computed once for the whole loop. In OnlyLog mode, for turn t equal to m_turnCount,
        // moves, skills and attacks by units outside ownCorps are left out of the log while
        // TotalSeconds is positive.
        TimeSpan timeSpan = LocalClock.CalcTimeDiff(m_turnChangeTime);


      


        //　ターン履歴表示
        for (int t = 1; t <= m_playlistTurnEnd; t++)
        {
            // Entries are read by turn number, so index 0 is never read here. A null entry still
            // gets its start step, log line and closing steps; only its action playback is
            // skipped.
            BattleEntryInfo.TurnHistory cTurnHistory = turnHistories[t];

            // Per-turn mode. It starts from the field, which a Continuation turn earlier in this
            // loop may already have switched to Normal.
            eReplayMode turnProcMode = replayMode;


            // Turns before m_playlistTurn are only logged. If the log window already has lines for
            // turn t, the whole turn is skipped, so a turn that was logged earlier is not logged
            // twice.
            if ( m_playlistTurn > t )
            {
                turnProcMode = eReplayMode.OnlyLog;
                if ( m_logWindow.LogCount( t ) > 0 )
                {
                    continue;
                }
            }

            //　ターン制御
            if (turnProcMode == eReplayMode.Normal)
            {
                // Only Normal turns queue PROC_StartTurn; the other modes go straight to their log
                // line and playback.
                PushProc(t, new PROC_StartTurn());
            }
            else if (turnProcMode == eReplayMode.Continuation)
            {
                // Changes the shared field, not turnProcMode. This turn keeps its Continuation
                // handling, while every later turn in the loop, and the field after the call, is
                // Normal.
                replayMode = eReplayMode.Normal;
            }


            //　ログ
            if (turnProcMode == eReplayMode.Continuation || turnProcMode == eReplayMode.OnlyLog || turnProcMode == eReplayMode.Current )
            {
                // Every mode except Normal writes a start-of-turn system log line naming the side
                // whose turn t is, with t filled into NUM1.
                if (BattleEntryInfo.GetTurnSide(t) == BattleEntryInfo.eSide.East)
                {
                    LogSystem(t, GameMessage.Get(
                        GameMessage.eID.BattleLog_StartEastTurn,
                        GameMessage.eKeyword.NUM1, t.ToString()
                    ));
                }
                else
                {
                    LogSystem(t, GameMessage.Get(
                        GameMessage.eID.BattleLog_StartWestTurn,
                        GameMessage.eKeyword.NUM1, t.ToString()
                    ));
                }
            }


            // Animated modes queue the side mode for turn t. This PushProc takes no turn index,
            // unlike most steps queued in this loop.
            if (turnProcMode != eReplayMode.OnlyLog)
            {
                if (BattleEntryInfo.GetTurnSide(t) == BattleEntryInfo.eSide.East)
                {
                    PushProc( new PROC_Callback(delegate { SetMode(eMode.EastTurn); }) );
                }
                else
                {
                    PushProc( new PROC_Callback(delegate { SetMode(eMode.WestTurn); }) );
                }
                // In Normal mode the last playlist turn of a running battle stops here, after its
                // start and side-mode steps. Its actions, HP bars and closing steps are not queued
                // by this call.
                if ( turnProcMode == eReplayMode.Normal && t == m_playlistTurnEnd && !isFinished )
                {
                    continue;
                }
            }

            // Action playback needs a non-null history with at least one action; otherwise the
            // turn goes straight to its closing steps.
            if ( cTurnHistory    != null )  
            {
                if ( cTurnHistory.actions.Length > 0)
                {
                    BattleUnit eventTakeUnit;
                    BattleUnit actUnit;

                    //　行動ログ
                    List<BattleHistory> liAllActions = new List<BattleHistory>(cTurnHistory.actions);

                    //　動作シーケンス用に、出来るだけ同時に行われている行動をまとめていく

                    List<BattleHistory> moveActions = new List<BattleHistory>();
                    List<BattleHistory> eventTakeActions = new List<BattleHistory>();
                    List<BattleHistory> reviveActions = new List<BattleHistory>();
                    List<BattleHistory> spSkillActions = new List<BattleHistory>();
                    List<BattleHistory> deadActions = new List<BattleHistory>();
                    List<BattleHistory> transferTowerActions = new List<BattleHistory>();
                    List<BattleHistory> doomActions = new List<BattleHistory>();

                    // Each inner list is one playback group. The attack and tower loops treat a
                    // group as one beat: camera focus and status windows come from its first
                    // entry, and deaths are checked once the whole group has been queued.
                    List<List<BattleHistory>> attackGropuActions = new List<List<BattleHistory>>();
                    List<List<BattleHistory>> towerAttackGropuActions = new List<List<BattleHistory>>();
                    



                    // Entries added to messageActions or moveActions can stay in liAllActions, so
                    // one BattleHistory can show a message, move and also act in a later bucket.
                    List<BattleHistory> messageActions = new List<BattleHistory>();


                    //  メッセージ表示

                    for ( int a = 0 ; a < liAllActions.Count ; a ++ )
                    {
                        BattleHistory playlist = liAllActions[a];

                        // Any entry with a message is collected for the message phase. It leaves
                        // liAllActions only when it has an act with code 0 and no tracks; an entry
                        // that also moves or acts stays for the later passes.
                        if ( !string.IsNullOrEmpty( playlist.message ) )
                        {
                            messageActions.Add(playlist);

                            if ( playlist.act != null && playlist.act.act == 0 && ( playlist.tracks == null || playlist.tracks.Length == 0 ) )
                            {
                                // RemoveAt shifts the remaining entries left, so a is stepped back
                                // to read the new element at the same index. Every pass below uses
                                // the same pattern.
                                liAllActions.RemoveAt(a);
                                a--;
                                continue;
                            }
                        }
                    }


                    //  移動
    
                    for ( int a = 0 ; a < liAllActions.Count ; a ++ )
                    {
                        BattleHistory playlist = liAllActions[a];

                        // Any entry with at least one track point is a move. It leaves
                        // liAllActions only when its act code is 0 or 7, so a move carrying any
                        // other act code is also played in that act's bucket.
                        if ( playlist.tracks != null && playlist.tracks.Length > 0 )
                        {
                            moveActions.Add(playlist);
                            if ( playlist.act != null && ( playlist.act.act == 0 || playlist.act.act == 7 ) )
                            {
                                liAllActions.RemoveAt(a);
                                a--;
                                continue;
                            }
                        }
                    }

                    // Drops whatever the message and move passes left with no act or with act code
                    // 0. From here on every remaining entry has a non-null act, which the passes
                    // below rely on when they read playlist.act.act.
                    for (int a = 0; a < liAllActions.Count; a++)
                    {
                        BattleHistory playlist = liAllActions[a];
                        if (playlist.act == null || playlist.act.act == 0)
                        {
                            liAllActions.RemoveAt(a);
                            a--;
                            continue;
                        }
                    }


                    //　蘇生

                    for (int a = 0 ; a < liAllActions.Count; a++)
                    {
                        BattleHistory playlist = liAllActions[a];

                        // Revive entries are queued only inside the Normal and Continuation block
                        // below, ahead of messages and moves.
                        if (playlist.act.act == (int)GameServer.eAct.Revive)
                        {
                            reviveActions.Add(playlist);
                            liAllActions.RemoveAt(a);
                            a--;
                            continue;
                        }
                    }
                    for (int a = 0; a < liAllActions.Count; a++)
                    {
                        BattleHistory playlist = liAllActions[a];
                        // Act code 3 entries go to eventTakeActions. Only their count is used, at
                        // the end of the turn, to add a CallUpMembersAll step.
                        if (playlist.act.act == 3)
                        {
                            eventTakeActions.Add(playlist);
                            liAllActions.RemoveAt(a);
                            a--;
                            continue;
                        }
                    }

                    for (int a = 0; a < liAllActions.Count; a++)
                    {
                        BattleHistory playlist = liAllActions[a];

                        // Act code 5 entries go to transferTowerActions. The death checks search
                        // this list for an eAct.Transfer entry whose actor is a destroyed tower.
                        if (playlist.act.act == 5)
                        {
                            transferTowerActions.Add(playlist);
                            liAllActions.RemoveAt(a);
                            a--;
                            continue;
                        }
                    }

                    //　Doom解除
                    for (int a = 0; a < liAllActions.Count; a++)
                    {
                        BattleHistory playlist = liAllActions[a];

                        // DoomCancel entries drive the countdown steps queued near the end of the
                        // turn.
                        if (playlist.act.act == (int)GameServer.eAct.DoomCancel)
                        {
                            doomActions.Add(playlist);
                            liAllActions.RemoveAt(a);
                            a--;
                            continue;
                        }
                    }



                    //　SPスキル

                    if (turnProcMode == eReplayMode.Continuation || turnProcMode == eReplayMode.Normal)
                    {
                        // This block, covering skill collection, tower and attack grouping and the
                        // revive steps, runs only in Normal and Continuation turns. In other modes
                        // those entries stay in liAllActions, and the skill and attack buckets
                        // stay empty.
                        for (int a = 0; a < liAllActions.Count; a++)
                        {
                            BattleHistory playlist = liAllActions[a];

                            // Act code 2 entries go to spSkillActions; the skill loops later act
                            // only on those whose code equals eAct.Skill.
                            if (playlist.act.act == 2)
                            {
                                spSkillActions.Add(playlist);
                                liAllActions.RemoveAt(a);
                                a--;
                                continue;
                            }
                        }
                    
                        //　タワー攻撃
                        for (int a = 0; a < liAllActions.Count; a ++)
                        {
                            BattleHistory playlist = liAllActions[a];
                            // GetUnit runs for every remaining entry's actor, so each one must
                            // resolve to a unit here. Tower attacks are grouped by attacking
                            // tower: the first tower Attack starts a group, and every later Attack
                            // by a tower with the same userID and deckID joins it.
                            eventTakeUnit = GetUnit(playlist.playerId, playlist.deckId);
                            if (playlist.act.act == (int)GameServer.eAct.Attack && eventTakeUnit.UnitType == BattleUnit.eUnitType.Tower)
                            {
                                List<BattleHistory> sameGroup = new List<BattleHistory>();
                                sameGroup.Add(playlist);

                                // The starting entry is removed first, so the inner scan begins at
                                // a, which now holds the entry that followed it.
                                liAllActions.RemoveAt(a);
                                for (int a2 = a; a2 < liAllActions.Count; a2++)
                                {
                                    BattleHistory playlist2 = liAllActions[a2];
                                    BattleUnit eventTakeUnit2 = GetUnit(playlist2.playerId, playlist2.deckId);
                                    // Matching is by the attacker's userID and deckID, not by
                                    // target, so one tower's shots at different units share a
                                    // group.
                                    if (eventTakeUnit.userID == eventTakeUnit2.userID && eventTakeUnit.deckID == eventTakeUnit2.deckID
                                        && playlist2.act.act == (int)GameServer.eAct.Attack && eventTakeUnit2.UnitType == BattleUnit.eUnitType.Tower)
                                    {
                                        sameGroup.Add(playlist2);
                                        liAllActions.RemoveAt(a2);
                                        a2--;
                                    }
                                }
                    
                                towerAttackGropuActions.Add(sameGroup);

                                // After a group is formed the outer loop restarts from the front;
                                // the increment turns -1 into 0. It ends once a full pass finds no
                                // tower Attack left.
                                a = -1;
                            }
                        }
                

                        //　攻撃
                        for (int a = 0; a < liAllActions.Count; a ++)
                        {
                            BattleHistory playlist = liAllActions[a];

                            // Non-tower Attack entries are grouped by the target of their first
                            // result. With A, B and C all hitting X first, the first of them
                            // starts the group and the other two join it.
                            if (playlist.act.act == (int)GameServer.eAct.Attack)
                            {
                                eventTakeUnit = GetUnit(playlist.playerId, playlist.deckId);

                                if (eventTakeUnit.UnitType != BattleUnit.eUnitType.Tower)
                                {

                                    List<BattleHistory> sameGroup = new List<BattleHistory>();
                                    sameGroup.Add(playlist);
                                    liAllActions.RemoveAt(a);

                                    // An Attack with no results has already been removed above and
                                    // is placed in no group, so it queues nothing.
                                    if (playlist.results != null && playlist.results.Length > 0)
                                    {
                                        // key identifies the target shared by the group.
                                        // targetPos, the attack cell of the group's first entry,
                                        // is used only for the position math in the loop below.
                                        ActResult key = playlist.results[0];
                                        Vector2 targetPos = new Vector2(playlist.act.x, playlist.act.y);

                                        //　同一グループ検出

                                        for (int a2 = a; a2 < liAllActions.Count; a2 ++)
                                        {
                                            BattleHistory playlist2 = liAllActions[a2];
                                            // Only later Attack entries with results are compared,
                                            // and only their first result's target counts.
                                            if (playlist2.act.act == (int)GameServer.eAct.Attack && playlist2.results.Length > 0)
                                            {
                                                ActResult key2 = playlist2.results[0];
                                                if (key.playerId == key2.playerId && key.deckId == key2.deckId)
                                                {
                                                    sameGroup.Add(playlist2);
                                                    liAllActions.RemoveAt(a2);
                                                    a2--;
                                                }
                                            }
                                        }

                                        //　移動中ユニットスキャン
                                    

                                        List<BattleHistory> moveUnitActions = new List<BattleHistory>();
                                        // After grouping, any remaining entry whose actor is the
                                        // group's target is pulled out. Each becomes its own
                                        // one-entry group after the attacks on it; in the playback
                                        // loop only those with an Attack act queue anything.
                                        for (int a2 = a; a2 < liAllActions.Count; a2 ++)
                                        {
                                            BattleHistory playlist2 = liAllActions[a2];
                                            if (playlist2.playerId == key.playerId && playlist2.deckId == key.deckId)
                                            {
                                                //  移動を検出
                                                moveUnitActions.Add(playlist2);
                                                liAllActions.RemoveAt(a2);
                                                a2 --;
                                            }
                                        }
                                
                                        //　とどめを刺す攻撃は後回しにする
                                        List<BattleHistory> preActions = new List<BattleHistory>();
                                        // keepBack holds at most one killing attack: the first
                                        // group member with a result of positive damage and
                                        // remainHp at or below 0. It is searched for only when the
                                        // target has no entries of its own in moveUnitActions.
                                        BattleHistory keepBack = null;
                                        for (int i = 0; i < sameGroup.Count; i ++)
                                        {
                                            BattleHistory h = sameGroup[i];
                                            Vector2 sourcePos = GetLastPos(t, h.playerId, h.deckId);
                                            Vector2 diff = targetPos - sourcePos;

                                            if (keepBack == null && moveUnitActions.Count == 0)
                                            {
                                                for (int ii = 0; ii < h.results.Length; ii++)
                                                {
                                                    ActResult damageResult = h.results[ii];
                                                    if (damageResult.remainHp <= 0 && damageResult.damage > 0)
                                                    {
                                                        keepBack = h;
                                                        break;
                                                    }
                                                }
                                                if (keepBack != null)
                                                {
                                                    // The killing entry leaves the group so that it can
                                                    // be queued after it. Example: A, B and C hit X and
                                                    // B's result leaves X at 0; the groups become [A, C]
                                                    // and then [B], and X's death is checked after B's
                                                    // attack.
                                                    sameGroup.RemoveAt(i);
                                                    i--;
                                                    continue;
                                                }
                                            }
                                        }
                                        // An empty group is not added. This happens when the only
                                        // member was the killing blow; keepBack is then queued
                                        // alone.
                                        if (sameGroup.Count > 0)
                                        {
                                            attackGropuActions.Add(sameGroup);
                                        }

                                        if (preActions.Count > 0)
                                        {
                                            attackGropuActions.Add(preActions);
                                        }



                                        // Each of the target's own entries becomes a separate
                                        // group after the attacks on it. keepBack is never set
                                        // when this list is non-empty, so both lists are never
                                        // queued for the same group.
                                        for (int i = 0; i < moveUnitActions.Count; i++)
                                        {
                                            BattleHistory m = moveUnitActions[i];
                                            List<BattleHistory> g = new List<BattleHistory>();
                                            g.Add(m);
                                            attackGropuActions.Add(g);
                                        }
                                        if (keepBack != null)
                                        {
                                            List<BattleHistory> g = new List<BattleHistory>();
                                            g.Add(keepBack);
                                            attackGropuActions.Add(g);
                                        }
                                    }

                                    // Undoes the loop increment because the entry at a was
                                    // removed. Every non-tower Attack that reaches this point
                                    // leaves liAllActions, with or without results.
                                    a--;
                                }
                            }
                        }

                        for (int a = 0; a < reviveActions.Count; a++)
                        {
                            BattleHistory playlist = reviveActions[a];
                            if (playlist.act.act == (int)GameServer.eAct.Revive)
                            {
                                // For each revive, in order: the reviving unit is selected, the
                                // camera focuses on the act cell, then PROC_Revive places the unit
                                // there. The unit comes from the entry's own playerId and deckId.
                                eventTakeUnit = GetUnit(playlist.playerId, playlist.deckId);
                                if (turnProcMode == eReplayMode.Normal || turnProcMode == eReplayMode.Continuation
                                    || turnProcMode == eReplayMode.Current)
                                {
                                    PushProc(t, new PROC_SelectUnit(playlist.playerId, playlist.deckId, true, true));
                                }

                                PushProc(t, new PROC_GridFocusing(new Vector2(playlist.act.x, playlist.act.y),
                                0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));

                                PushProc(t, new PROC_Revive(eventTakeUnit, new Vector2(playlist.act.x, playlist.act.y) ));
                            }
                        }

                        if (turnProcMode != eReplayMode.OnlyLog)
                        {
                            // A 0.3 s pause follows the revives, and only when at least one was
                            // queued.
                            if (reviveActions.Count > 0)
                            {
                                PushProc(t, new PROC_WaitTime(0.3F));
                            }
                        }
                    }

                    //　メッセージ表示
                    if (m_updateMessageInGetTurnInfo)
                    {
                        // Only messages from ownCorps units are shown. Animated modes queue a
                        // PROC_Comment, while OnlyLog writes a log comment instead.
                        for (int a = 0; a < messageActions.Count; a ++)
                        {
                            BattleHistory playlist = messageActions[a];
                            var eventUnit = GetUnit(playlist.playerId, playlist.deckId);

                            var isOwnCorps = eventUnit.corps == this.ownCorps;

                            if (turnProcMode == eReplayMode.Normal || turnProcMode == eReplayMode.Continuation
                                || turnProcMode == eReplayMode.Current)
                            {
                                if (isOwnCorps)
                                {
                                    // The message at index 0 goes through PushProc and every later
                                    // one through PushProcParallel. The test uses the list index,
                                    // so if index 0 belongs to the other corps, every own-corps
                                    // comment goes through PushProcParallel.
                                    if (a == 0)
                                    {
                                        PushProc(t, new PROC_Comment(eventUnit,playlist.message,false));
                                    }
                                    else
                                    {
                                        PushProcParallel(t, new PROC_Comment(eventUnit, playlist.message, false));
                                    }
                                }

                            }else
                            if (turnProcMode == eReplayMode.OnlyLog)
                            {
                                if (isOwnCorps)
                                {
                                    LogComment(t, eventUnit, playlist.message, false);
                                }
                            }
                        }
                        // Resets the displayed-log counter for m_turnCount, the current turn, not
                        // for the replayed turn t.
                        m_dispedLogLengh[m_turnCount] = 0;
                    }   



                    //　移動モーション

                    bool firstMove = false;
                    bool firstFocus = false;
                    List<BattleUnit> movedMembers = new List<BattleUnit>();
                    // Queued in every mode, OnlyLog included, ahead of the move steps of turn t.
                    // The callback clears the fast-forward press flag, shows the fast-forward
                    // barrier and hides the common black board.
                    this.PushProc(t, new PROC_Callback(() =>
                    {
                        this.m_bPressFF = false;
                        this.m_BGBarrierFF.gameObject.SetActive(true);
                        CommonBlackBoardController.Instance.Hide();
                    }));


                    for (int a = 0; a < moveActions.Count; a++)
                    {
                        BattleHistory playlist = moveActions[a];
                        eventTakeUnit = GetUnit(playlist.playerId, playlist.deckId);

                        // A unit already in eState.Move when this queue is built is skipped in
                        // every mode, the log included.
                        if (eventTakeUnit.GetState() == BattleUnit.eState.Move)
                        {
                            continue;
                        }
                    
                        if (turnProcMode == eReplayMode.Normal || turnProcMode == eReplayMode.Continuation
                            || turnProcMode == eReplayMode.Current)
                        {
                            // The camera focuses at most once per turn, on the first unit whose
                            // current grid position differs from its last track point. The focus
                            // target is that unit's GetNextGridPos, not the end of its track.
                            if ( m_focusBeforeUnitMove && !firstFocus )
                            {
                                if ( playlist.tracks.Length > 0 )
                                {
                                    if ( (eventTakeUnit.GetGridPos().x != playlist.tracks[playlist.tracks.Length-1].x ||
                                        eventTakeUnit.GetGridPos().y != playlist.tracks[playlist.tracks.Length - 1].y ) )
                                    {
                                        this.PushProc(t,new  PROC_GridFocusing( eventTakeUnit.GetNextGridPos(),
                                            0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));
                                        firstFocus = true;

                                    }
                                }
                            }

                            // The first move goes through PushProc and every later one through
                            // PushProcParallel. In the tutorial only tracks[0] is passed as a
                            // single destination; otherwise the whole track is passed, with
                            // moveEvent set when actParam equals CollideEnemy.
                            if (!firstMove)
                            {
                                if (TutorialMainManager.Instance != null)
                                {
                                    PushProc(t, new PROC_MoveUnit(playlist.playerId
                                        , playlist.deckId, new Vector2(playlist.tracks[0].x, playlist.tracks[0].y)));
                                }
                                else
                                {

                                    bool moveEvent = false;
                                    if (playlist.act != null)
                                    {
                                        if (playlist.act.actParam == (int)GameServer.eMoveEventParam.CollideEnemy)
                                        {
                                            moveEvent = true;
                                        }
                                    }
                                    PushProc(t, new PROC_MoveUnit(playlist.playerId, playlist.deckId, playlist.tracks, moveEvent));
                                }
                            }
                            else
                            {
                                if (TutorialMainManager.Instance != null)
                                {
                                    PushProcParallel(t, new PROC_MoveUnit(playlist.playerId
                                        , playlist.deckId, new Vector2(playlist.tracks[0].x, playlist.tracks[0].y)));
                                }
                                else
                                {
                                    bool moveEvent = false;
                                    if (playlist.act != null)
                                    {
                                        if (playlist.act.actParam == (int)GameServer.eMoveEventParam.CollideEnemy)
                                        {
                                            moveEvent = true;
                                        }
                                    }
                                    PushProcParallel(t, new PROC_MoveUnit(playlist.playerId, playlist.deckId, playlist.tracks, moveEvent));
                                }
                            }

                            // Collected so that each moved unit gets a CallUpMembers callback once
                            // all the turn's moves are queued.
                            movedMembers.Add(eventTakeUnit);
                            firstMove = true;
                        }
                        else if (turnProcMode == eReplayMode.OnlyLog)
                        {
                            // Log-only moves are written for every unit except units of the other
                            // corps in the current turn while timeSpan is positive.
                            if (t == m_turnCount)
                            {
                                if (eventTakeUnit.corps != this.ownCorps )
                                {
                                    if ( timeSpan.TotalSeconds > 0 )
                                    {
                                        continue;
                                    }
                                }
                            }
                            LogMove(t, eventTakeUnit);

                        }
                    }
                    // After at least one animated move: a 0.3 s wait, one CallUpMembers callback
                    // per moved unit through PushProcParallel and, on the player's own turn, a
                    // visible-map refresh for ownCorps with the exclamation effect switched off.
                    if (firstMove)
                    {
                        PushProc(t, new PROC_WaitTime(0.3F));

                        for ( int i = 0 ; i < movedMembers.Count ; i ++ )
                        {
                            PushProcParallel(t,new PROC_Callback(movedMembers[i].CallUpMembers));
                        }

                        if ( isMyTurn )
                        {
                            PushProc( t , new PROC_Callback( () => {
                                UpdateVisibleMap( ownCorps , false , null , 1 );
                                DeactiveExclamationEffect();
                            }) );
                        }
                    }

                    // Counts queued skill uses across the whole loop. The check that uses it sits
                    // inside the loop, so once any skill is queued, every later skill entry also
                    // adds its pause, CallUpMembersAll and pause steps.
                    int callUpCnt = 0;
                    for (int a = 0 ; a < spSkillActions.Count ; a++ )
                    {
                        BattleHistory playlist = spSkillActions[a];
                        if (playlist.act.act == (int)GameServer.eAct.Skill)
                        {
                            var skillUnit = GetUnit(playlist.playerId, playlist.deckId);
                            // Skill data comes from the skill ID in actParam and the user's
                            // intelligence.
                            int skillID = playlist.act.actParam;
                            BattleSkillParam.Element skillParam = 
                                BattleSkillParam.GetByIntelligence( (BattleSkillParam.eID)skillID , skillUnit.intelligence );


                            //　同時にスキルでヒットするユニットをまとめる
                            int allHitCnt = playlist.results.Length;
                            List<BattleUnit> targets = new List<BattleUnit>();
                            List<StatusChange> targetStatus = new List<StatusChange>();
                            // damages keeps result positions. A result whose unit is not found
                            // leaves 0 in its slot and adds nothing to targets or targetStatus.
                            int[] damages = new int[allHitCnt];

                            for (int r = 0; r < allHitCnt; r++)
                            {

                                var key = playlist.results[r];
                                BattleUnit target = GetUnit(key.playerId, key.deckId);

                                if (target != null)
                                {
                                    targets.Add(target);
                                    targetStatus.Add(key.statusChange);
                                    damages[r] = key.damage;
                                }
                            }

                            if (targets.Count > 0)
                            {
                                switch (turnProcMode)
                                { 
                                    case eReplayMode.Normal:
                                    case eReplayMode.Continuation:
                                        // The four area and continuous types are skipped in this
                                        // pass; the second skill loop queues them together with
                                        // their death steps. Every other type gets the user's
                                        // first battle talk, if any, which is then passed to
                                        // SaveTalk, and then PROC_UseSkill.
                                        if (
                                            skillParam.m_Type == BattleSkillParam.eSkillType.ContinuousAttack ||
                                            skillParam.m_Type == BattleSkillParam.eSkillType.AreaAttack_Bow ||
                                            skillParam.m_Type == BattleSkillParam.eSkillType.AreaAttack_CloseRange ||
                                            skillParam.m_Type == BattleSkillParam.eSkillType.AreaAttack_Gun
                                        )
                                        {
                                            //これらのスキルは通常攻撃で処理
                                        }
                                        else
                                        {
                                            var eventTalkId = this.GetFirstBattleTalk(new BattleUnit[] { skillUnit });
                                            if (eventTalkId > 0)
                                            {
                                                PushProc(new PROC_Talk(eventTalkId, false));
                                                SaveTalk(eventTalkId);

                                            }

                                            PushProc(t, new PROC_UseSkill(skillUnit, targets.ToArray(), targetStatus.ToArray(), damages, playlist.act,
                                                new Vector2(playlist.act.x, playlist.act.y)));

                                            callUpCnt++;
                                        }
                                        break;

                                    case eReplayMode.Current:
                                        PushProcParallel(t, new PROC_Callback( ()=> {
                                            skillUnit.RequestSkill(targets[0], skillID , skillUnit.unitID , new Vector2(playlist.act.x, playlist.act.y));
                                        }));
                                        callUpCnt ++;
                                        break;

                                    case eReplayMode.OnlyLog:
                                        if (t == m_turnCount)
                                        {
                                            if (skillUnit.corps != this.ownCorps)
                                            {
                                                if (timeSpan.TotalSeconds > 0)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                        LogSkill(t, skillUnit, targets.ToArray(), skillID);
                                        break;
                                }
                            }
                        }
                        if (callUpCnt > 0)
                        {
                            PushProc(t, new PROC_WaitTime(.1F));
                            PushProcParallel(t, new PROC_Callback(CallUpMembersAll));
                            PushProc(t, new PROC_WaitTime(.1F));
                        }

                        // Outside the tutorial, a callback re-enables the background panel and
                        // turns grid clip adjustment back on. It is queued once per skill entry,
                        // and the skill death loop below does the same.
                        if (TutorialMainManager.Instance == null)
                        {
                            PushProc(t, new PROC_Callback(() =>
                            {
                                this.m_bgPanel.enabled = true;
                                m_GridManager.NoClipAdjust = false;
                            }));
                        }
                    }

                    // Set when a skill kills a tower. The next skill entry then stops the loop, so
                    // later skills of the turn queue nothing, while the current entry still
                    // finishes its steps.
                    bool HaveTowerDeadMembers = false;
                    int deadCallupCnt = 0;
                    for (int ss = 0 ; ss < spSkillActions.Count ; ss ++ )
                    {
                        if (HaveTowerDeadMembers)
                        {
                            break;
                        }
                        BattleHistory playlist = spSkillActions[ss];
                        if (playlist.act.act == (int)GameServer.eAct.Skill)
                        {
                            var skillUnit = GetUnit(playlist.playerId, playlist.deckId);
                            int skillID = playlist.act.actParam;
                            BattleSkillParam.Element skillParam =
                                BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)skillID, skillUnit.intelligence);


                            //　今回のスキルでヒットするユニットを重複無しリストにする
                            int allHitCnt = playlist.results.Length;
                            List<BattleUnit> targets = new List<BattleUnit>();
                            List<StatusChange> targetStatus = new List<StatusChange>();

                            for (int r = 0; r < allHitCnt; r++)
                            {

                                var key = playlist.results[r];
                                BattleUnit target = GetUnit(key.playerId, key.deckId);

                                if (target != null)
                                {
                                    // Targets are de-duplicated here, so a unit hit several times
                                    // appears once, while targetStatus still gets one status
                                    // change per resolved result.
                                    if (!targets.Contains(target))
                                    {
                                        targets.Add(target);
                                    }
                                    targetStatus.Add(key.statusChange);
                                }
                            }

                            if (turnProcMode == eReplayMode.Normal || turnProcMode == eReplayMode.Continuation
                                || turnProcMode == eReplayMode.Current) {

                                if (
                                    skillParam.m_Type == BattleSkillParam.eSkillType.ContinuousAttack ||
                                    skillParam.m_Type == BattleSkillParam.eSkillType.AreaAttack_Bow ||
                                    skillParam.m_Type == BattleSkillParam.eSkillType.AreaAttack_CloseRange ||
                                    skillParam.m_Type == BattleSkillParam.eSkillType.AreaAttack_Gun
                                )
                                {

                                    // For the four area types, animated modes first select the
                                    // user. The target's status window is also shown when
                                    // skillAreaID is below 2, there is at least one target and
                                    // GetCnt_StatusChange counts no status changes for the skill.
                                    PushProc(t, new PROC_SelectUnit(playlist.playerId, playlist.deckId, true, true));

                                    if ( skillUnit.skillAreaID < 2 && (targets.Count >= 1) && 
                                        (BattleSkillParam.GetCnt_StatusChange(skillParam, true) == 0))
                                    {
                                        //　連鎖系スキルのみ、
                                        //　相手が動かない対象で行われているなら、相手のパラメータウィンドウを表示
                                        PushProc(t, new PROC_DispTargetUnitStatus(targets[0], true));
                                    }
                                }
                            }
                            if (turnProcMode == eReplayMode.Normal || turnProcMode == eReplayMode.Continuation)
                            {
                     
                                //　死ぬユニットリストを用意

                                List<BattleUnit> deadMembers = new List<BattleUnit>();

                                if (
                                    skillParam.m_Type == BattleSkillParam.eSkillType.ContinuousAttack ||
                                    skillParam.m_Type == BattleSkillParam.eSkillType.AreaAttack_Bow ||
                                    skillParam.m_Type == BattleSkillParam.eSkillType.AreaAttack_CloseRange ||
                                    skillParam.m_Type == BattleSkillParam.eSkillType.AreaAttack_Gun
                                )
                                {
                                    // Area skills with no resolved target queue nothing more in
                                    // this loop.
                                    if ( targets.Count > 0 )
                                    {
                                        var eventTalkId = this.GetFirstBattleTalk(new BattleUnit[] { skillUnit });
                                        if (eventTalkId > 0)
                                        {
                                            PushProc(new PROC_Talk(eventTalkId, false));
                                            SaveTalk(eventTalkId);
                                        }


                                        // Random, roulette or rate-based multi-hit skills get one
                                        // damage list per distinct target: that target's result
                                        // damages with hp above 0, in result order. Example:
                                        // results X 30, Y 20, X 25 give targets [X, Y] and damages
                                        // [[30, 25], [20]].
                                        if (skillParam.m_AttackNumMaxRate > 0 || skillParam.m_SPMultiAtkID == (int)BattleSkillParam.eSPMultiAtkID.Random 
                                            || skillParam.m_SPMultiAtkID == (int)BattleSkillParam.eSPMultiAtkID.Roulette)
                                        {
                                            int[][] damages = new int[targets.Count][];
                                            for ( int dmgC = 0 ; dmgC < targets.Count ; dmgC ++ )
                                            {
                                                List<int> dList = new List<int>();
                                                for (int x = 0; x < playlist.results.Length; x++)
                                                {
                                                    if (playlist.results[x].playerId == targets[dmgC].userID && 
                                                        playlist.results[x].deckId == targets[dmgC].deckID &&
                                                        playlist.results[x].hp > 0 )
                                                    {
                                                        dList.Add(playlist.results[x].damage);
                                                    }
                                                }
                                                damages[dmgC] = dList.ToArray();
                                            }

                                            PushProc(t, new PROC_UseSkill(skillUnit, targets.ToArray(), targetStatus.ToArray(), damages, playlist.act,
                                                new Vector2(playlist.act.x, playlist.act.y)));

                                        }else if ( skillParam.m_SPMultiAtkID == (int)BattleSkillParam.eSPMultiAtkID.FixedDamagePerHit )
                                        {
                                            var damages = new int[allHitCnt];
                                            for (int x = 0; x < allHitCnt; x++)
                                            {
                                                damages[x] = playlist.results[x].damage;
                                            }
                                            PushProc(t, new PROC_UseSkill(skillUnit, targets.ToArray(), targetStatus.ToArray(), damages, playlist.act,
                                                new Vector2(playlist.act.x, playlist.act.y)));

                                        }

                                        // A unit counts as killed by this skill when one of its
                                        // results has positive damage, hp above 0 and remainHp at
                                        // or below 0. Each unit is listed once, even when several
                                        // hits qualify.
                                        for ( int x = 0 ; x < playlist.results.Length ; x ++ )
                                        {
                                            var key = playlist.results[x];
                                            var target = GetUnit(key.playerId, key.deckId);

                                            if (key.damage > 0)
                                            {
                                                if (playlist.results[x].hp > 0 && playlist.results[x].remainHp <= 0)
                                                {
                                                    bool skip = false;
                                                    foreach (BattleUnit t1 in deadMembers)
                                                    {
                                                        if (t1.userID == target.userID && t1.deckID == target.deckID)
                                                        {
                                                            skip = true;
                                                            break;
                                                        }
                                                    }
                                                
                                                    if (!skip)
                                                    {
                                                        deadMembers.Add(target);
                                                    }

                                                }
                                            }
                                        }

                                        foreach (BattleUnit key  in deadMembers)
                                        {
                                            // Each death gets its own sequence: auto clip off,
                                            // focus on the unit, its death talk if any, Die, a 0.1
                                            // s wait, the death animation unless m_enablePlayerAI
                                            // is set, and a matching drop. Auto clip is turned
                                            // back on once, after all deaths of this skill.
                                            PushProc(t, new PROC_Callback(() =>
                                            {
                                                SetAutoClipSetting(false);
                                            }));
                                            PushProc(t, new PROC_GridFocusing(key.GetNextGridPos(), 
                                                0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));

                                            var eventId = this.GetDeadBattleTalk(key);
                                            if (eventId > 0)
                                            {
                                                PushProc(new PROC_Talk(eventId, false));
                                            }
                                            PushProc(t, new PROC_Callback(key.Die));
                                            PushProc(t, new PROC_WaitTime(.1F));

                                            if (!m_enablePlayerAI )
                                            {
                                                PushProc(t, new PROC_DeadAnime(key));
                                            }

                                            // Drops are reflected only when the skill user isSelf,
                                            // and only the first drop whose playerId and deckId
                                            // match the dead unit.
                                            if ( skillUnit.isSelf && playlist.drops != null && playlist.drops.Length > 0 )
                                            {
                                                foreach ( DropData drop in playlist.drops )
                                                {
                                                    if (drop.playerId == key.userID && drop.deckId == key.deckID)
                                                    {
                                                        PushProc(t, new PROC_ReflectDrop(drop, key));
                                                        break;
                                                    }
                                                }

                                            }

                                            //　タワーが死んだら後続起動しない
                                            if (key.UnitType == BattleUnit.eUnitType.Tower)
                                            {
                                                // A dead tower stops the skill loop at its next
                                                // entry; the remaining deaths of this skill are
                                                // still queued.
                                                HaveTowerDeadMembers = true;
                                            }
                                        }

                                    
                                        PushProc(t, new PROC_Callback(() =>
                                        {
                                            SetAutoClipSetting(true);
                                        }));
                                        PushProc(t, new PROC_WaitTime(.3F));
                                    }
                                }
                            }
                        }
                        if ( deadCallupCnt > 0)
                        {
                            PushProc(t, new PROC_WaitTime(.2F));
                            PushProcParallel(t, new PROC_Callback(CallUpMembersAll));
                        }

                        if (TutorialMainManager.Instance == null)
                        {
                            PushProc(t, new PROC_Callback(() =>
                            {
                                this.m_bgPanel.enabled = true;
                                m_GridManager.NoClipAdjust = false;
                            }));
                        }
                        // A 0.2 s pause is queued after each skill entry that the loop reaches,
                        // whether or not it played anything.
                        PushProc(t, new PROC_WaitTime(.2F));

                    }

                    //　攻撃モーション
                    bool HaveTowerDeadEnemys = false;
                    // Kills found during one group are collected here and cleared after that
                    // group's death check. Drop arrays in getDrops persist until a death uses
                    // them.
                    List<ActResult> deadEnemysMarkPray = new List<ActResult>();
                    List<DropData[]> getDrops = new List<DropData[]>();

                    // Groups play in list order. Within a group, each Attack entry plays every
                    // result whose unit resolves, and non-Attack entries queue nothing.
                    for (int a = 0; a < attackGropuActions.Count; a ++)
                    {

                        List<BattleHistory> groupPlayList = attackGropuActions[a];

                        for (int g = 0; g < attackGropuActions[a].Count; g ++)
                        {

                            // Once a tower has died in an earlier group, every later group's inner
                            // loop stops at its first entry, so no more attacks are queued; each
                            // group still gets its hide steps in animated modes and its auto-clip
                            // callback.
                            if (HaveTowerDeadEnemys)
                            {
                                break;
                            }
                            BattleHistory playlist = attackGropuActions[a][g];

                            Vector2 targetPos = new Vector2(playlist.act.x, playlist.act.y);

                            if (playlist.act.act == (int)GameServer.eAct.Attack)
                            {
                                eventTakeUnit = GetUnit(playlist.playerId, playlist.deckId);
                                // actUnit stays the attacker, while eventTakeUnit is reused for
                                // each result's target.
                                actUnit = eventTakeUnit;
                                for (int r = 0; r < playlist.results.Length; r ++)
                                {
                                    var key = playlist.results[r];
                                    eventTakeUnit = GetUnit(key.playerId, key.deckId);
                                    if (eventTakeUnit == null)
                                    {
                                        continue;
                                    }

                                    // The current-unit and current-target markers are set once per
                                    // group, from the first entry's first result. If that result's
                                    // unit does not resolve, no markers are set for the group.
                                    if (g == 0 && r == 0)
                                    {
                                        PushProc(t, new PROC_SetCurrentUnit(actUnit));
                                        PushProc(t, new PROC_SetCurrentTargetUnit(eventTakeUnit));
                                    }

                                    switch (turnProcMode)
                                    {
                                     
                                        case eReplayMode.Normal:
                                        case eReplayMode.Continuation:
                                            // Only the group's first entry focuses the camera on
                                            // its attack cell and opens both status windows with a
                                            // 0.2 s wait. The first result of every entry turns a
                                            // Normal-type attacker toward its target.
                                            if (r == 0)
                                            {
                                                BattleUnitStatusWindow parameterWindow = GetUnitStatusWindow(eventTakeUnit);

                                                if (g == 0)
                                                {
                                                    PushProc(t, new PROC_GridFocusing(
                                                        new Vector2(playlist.act.x, playlist.act.y),
                                                        0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));

                                                    PushProc(t, new PROC_DispUnitStatus(actUnit, true));
                                                    PushProc(t, new PROC_DispTargetUnitStatus(eventTakeUnit, true));
                                                    PushProc(t, new PROC_WaitTime(.2F));
                                                }

                                                if (actUnit.UnitType == BattleUnit.eUnitType.Normal)
                                                {
                                                    PushProcParallel(t, new PROC_SetDirection(actUnit, eventTakeUnit));
                                                }

                                            }
                                            // The attacker's first battle talk is looked up for
                                            // every result. With a talk, the attack is queued with
                                            // PushProc after the status window, a callback for the
                                            // battle anime icon and 3-way DL mark tween, and the
                                            // talk. Without one, it goes through PushProcParallel.
                                            int talkId = this.GetFirstBattleTalk(new BattleUnit[] { actUnit });
                                            if (talkId > 0)
                                            {
                                                PushProc(t, new PROC_DispUnitStatus(actUnit, true));
                                                PushProc(
                                                new PROC_Callback(
                                                    () =>
                                                    {
                                                        DispBattleAnimeIcon();
                                                        PlayTween(m_3wayDLMark.gameObject, false, TWGRP_3wayDLMark);
                                                    })
                                                );
                                                PushProc(new PROC_Talk(talkId, false));
                                                PushProc(t, new PROC_AttackToTarget(actUnit, eventTakeUnit, targetPos, key));
                                                SaveTalk(talkId);

                                            }
                                            else
                                            {
                                                PushProcParallel(t, new PROC_AttackToTarget(actUnit, eventTakeUnit, targetPos, key));
                                            }

                                            // Killing results are recorded once per target. No
                                            // unit dies in the middle of a group; deaths are
                                            // queued after the whole group.
                                            if (key.remainHp <= 0 && key.damage > 0)
                                            {
                                                bool skip = false;
                                                foreach (ActResult t1 in deadEnemysMarkPray)
                                                {
                                                    if (t1.playerId == key.playerId && t1.deckId == key.deckId)
                                                    {
                                                        skip = true;
                                                        break;
                                                    }
                                                }
                                                if (!skip)
                                                {
                                                    deadEnemysMarkPray.Add(key);
                                                }


                                            }

                                            break;

                                        case eReplayMode.Current:
                                            PushProc(t, new PROC_DispUnitStatus(actUnit, true));
                                            PushProc(t, new PROC_DispTargetUnitStatus(eventTakeUnit, true));
                                            if (actUnit.UnitType == BattleUnit.eUnitType.Normal)
                                            {
                                                PushProcParallel(t, new PROC_SetDirection(actUnit, eventTakeUnit));
                                            }
                                            PushProcParallel(t, new PROC_Callback( ()=> {
                                                actUnit.RequestAttack(eventTakeUnit);
                                            }));
                                            break;

                                        case eReplayMode.OnlyLog:
                                            if (t == m_turnCount)
                                            {
                                                if (actUnit.corps != this.ownCorps)
                                                {
                                                    if (timeSpan.TotalSeconds > 0)
                                                    {
                                                        continue;
                                                    }
                                                }
                                            }
                                            LogDamage(t, actUnit, eventTakeUnit, key.damage);
                                            break;


                                    }

                                }

                                // Outside watching mode, drop arrays from isSelf attackers are
                                // collected per entry, whether or not anything died. They are used
                                // at the next death check that finds a death, in this group or a
                                // later one.
                                if (!watchingMode)
                                {

                                    //　ドロップをこのタイミングで回収しておく
                                    if (actUnit.isSelf && playlist.drops != null && playlist.drops.Length > 0)
                                    {
                                        getDrops.Add(playlist.drops);
                                    }
                                }

                            }


                        }

                        // Animated modes close each group by hiding both status windows and
                        // waiting 0.2 s before its deaths play.
                        if (turnProcMode != eReplayMode.OnlyLog)
                        {
                            PushProc(t, new PROC_HideUnitStatus());
                            PushProc(t, new PROC_HideTargetUnitStatus());
                            PushProc(t, new PROC_WaitTime(.2F));
                        }





                        //死亡チェック

                        for (int i = 0; i < deadEnemysMarkPray.Count; i++)
                        {
                            var key = deadEnemysMarkPray[i];
                            bool nextExist = true;

                            //　次のグループで連続して攻撃される場合は死なない
                            if ((a + 1) < attackGropuActions.Count)
                            {
                                if (attackGropuActions[a + 1].Count > 0)
                                {

                                    var nextActs = attackGropuActions[a + 1][0];

                                    for ( int out1 = 0 ; out1 < nextActs.results.Length ; out1 ++ )
                                    {
                                        ActResult nextA = nextActs.results[out1];
                                        if (nextA.playerId == key.playerId && nextA.deckId == key.deckId)
                                        {
                                            nextExist = false;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!nextExist)
                            {
                                continue;
                            }

                            // Each death: auto clip off, focus on the unit's next grid position,
                            // its death talk if any, then a tower transfer or Die, a 0.5 s wait
                            // and, for towers or when m_enablePlayerAI is off, the death
                            // animation.
                            BattleUnit deadEnemy = GetUnit(key.playerId, key.deckId);

                            PushProc(t, new PROC_Callback(() =>
                            {
                                SetAutoClipSetting(false);
                            }));
                            PushProc(t, new PROC_GridFocusing(
                            deadEnemy.GetNextGridPos()
                                , 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));

                            var eventId = this.GetDeadBattleTalk(deadEnemy);
                            if( eventId > 0 )
                            {
                                PushProc(new PROC_Talk(eventId, false));
                            }

                            // A dead tower never calls Die. It plays a transfer only in animated
                            // modes, and only when transferTowerActions holds a Transfer entry
                            // whose actor is that tower.
                            if (deadEnemy.UnitType == BattleUnit.eUnitType.Tower)
                            {
                                for (int s = 0; s < transferTowerActions.Count; s++)
                                {
                                    BattleHistory log = transferTowerActions[s];
                                    if (log.act.act == (int)GameServer.eAct.Transfer && log.playerId == deadEnemy.userID && log.deckId == deadEnemy.deckID)
                                    {
                                        if (turnProcMode == eReplayMode.Normal || turnProcMode == eReplayMode.Continuation
                                          || turnProcMode == eReplayMode.Current)
                                        {
                                            PushProc(t, new PROC_SelectUnit(deadEnemy, true, true));
                                            PushProc(t, new PROC_TransfarUnit(deadEnemy, log.act));
                                        }
                                        break;
                                    }
                                }

                            }
                            else
                            {
                                PushProc(t, new PROC_Callback(deadEnemy.Die));
                            }
                            PushProc(t, new PROC_WaitTime(.5F));

                            if (deadEnemy.UnitType == BattleUnit.eUnitType.Tower || !m_enablePlayerAI)
                            {
                                PushProc(t, new PROC_DeadAnime(deadEnemy));
                            }

                            // In the tutorial, with battleRegulation.rule equal to 1, each death
                            // also queues PROC_EastDamage or PROC_WestDamage for the dead unit's
                            // corps, with its maxHP.
                            if (TutorialMainManager.Instance != null)
                            {
                                if (UserDataManager.Instance.GetPlayerDataManager().battleRegulation.rule == 1) 
                                {
                                    if (deadEnemy.corps == BattleUtil.eCorps.East)
                                    {
                                        PushProc(t, new PROC_EastDamage(deadEnemy.maxHP));
                                    }
                                    else
                                    {
                                        PushProc(t, new PROC_WestDamage(deadEnemy.maxHP));
                                    }

                                }
                            }
                            // Every collected drop array gives its first element to this death,
                            // then the list is emptied, so a second death in the same check gets
                            // no drops.
                            foreach (DropData[] dropGroup in getDrops)
                            {
                                DropData currentDrop = dropGroup[0];
                                PushProc( t , new PROC_ReflectDrop(currentDrop, deadEnemy));

                            }
                            getDrops.Clear();

                            //　死亡敵に重複があるので（２人から攻撃を受けてるなど）
                            //　タワーが死んだらこの行動グループで後続は起動しない
                            if (deadEnemy.UnitType == BattleUnit.eUnitType.Tower)
                            {
                                // The flag is never cleared in this turn, so it holds for every
                                // later attack group.
                                HaveTowerDeadEnemys = true;
                            }
                        }

                        // Auto clip is turned back on after every group, even one without deaths,
                        // and the mark list is emptied for the next group.
                        PushProc(t, new PROC_Callback(() =>
                        {
                            SetAutoClipSetting(true);
                        }));


                        deadEnemysMarkPray.Clear();
                    }

                    //　タワー攻撃モーション

                    bool HaveTower = false;

                    List<ActResult> genericDeadEnemysMarkPray = new List<ActResult>();
                    // Tower attacks play after all ordinary attack groups. A tower death in one
                    // group stops this loop before the next group.
                    for (int a = 0; a < towerAttackGropuActions.Count; a++)
                    {
                        if (HaveTower)
                        {
                            break;
                        }

                        List<BattleHistory> groupPlayList = towerAttackGropuActions[a];

                        for (int g = 0; g < towerAttackGropuActions[a].Count; g++)
                        {

                            BattleHistory playlist = towerAttackGropuActions[a][g];

                            Vector2 targetPos = new Vector2(playlist.act.x, playlist.act.y);

                            if (playlist.act.act == (int)GameServer.eAct.Attack)
                            {
                                eventTakeUnit = GetUnit(playlist.playerId, playlist.deckId);
                                actUnit = eventTakeUnit;
                                for (int r = 0; r < playlist.results.Length; r++)
                                {
                                    var key = playlist.results[r];
                                    eventTakeUnit = GetUnit(key.playerId, key.deckId);
                                    if (eventTakeUnit == null)
                                    {
                                        continue;
                                    }

                                    if (g == 0 && r == 0)
                                    {
                                        PushProc(t, new PROC_SetCurrentUnit(actUnit));
                                        PushProc(t, new PROC_SetCurrentTargetUnit(eventTakeUnit));
                                    }

                                    switch (turnProcMode)
                                    {

                                        case eReplayMode.Normal:
                                        case eReplayMode.Continuation:
                                            // Here the camera focuses on the attacking tower's
                                            // grid position, not on the attack cell. With one
                                            // entry in the group the target's status window is
                                            // shown; with several it is hidden.
                                            if (r == 0 && g == 0)
                                            {
                                                PushProc(t, new PROC_GridFocusing(
                                                    new Vector2(actUnit.GetGridPos().x, actUnit.GetGridPos().y),
                                                    0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));

                                                PushProc(t, new PROC_DispUnitStatus(actUnit, true));
                                                if ( towerAttackGropuActions[a].Count == 1 )
                                                {
                                                    PushProc(t, new PROC_DispTargetUnitStatus(eventTakeUnit, true));
                                                }else
                                                {
                                                    PushProc(t, new PROC_HideTargetUnitStatus());
                                                }
                                                
                                                PushProc(t, new PROC_WaitTime(.2F));


                                            }
                                            // Each result's attack and a 0.5 s wait go through
                                            // PushProcParallel, aimed at the target's current grid
                                            // position rather than the act cell.
                                            PushProcParallel(t, new PROC_AttackToTarget(actUnit, eventTakeUnit, eventTakeUnit.GetGridPos(), key));
                                            PushProcParallel(t, new PROC_WaitTime(.5F));

                                            // Kills are recorded once per unit. Unlike ordinary
                                            // attacks there is no deferral to the next group, so
                                            // every recorded kill plays right after its group.
                                            if (key.remainHp <= 0 && key.damage > 0)
                                            {
                                                bool skip = false;
                                                foreach (ActResult t1 in genericDeadEnemysMarkPray)
                                                {
                                                    if (t1.playerId == key.playerId && t1.deckId == key.deckId)
                                                    {
                                                        skip = true;
                                                        break;
                                                    }
                                                }
                                                if (!skip)
                                                {
                                                    genericDeadEnemysMarkPray.Add(key);
                                                }


                                            }
                                            break;

                                        case eReplayMode.Current:
                                            if ( r == 0 && g == 0 && towerAttackGropuActions[a].Count == 1 )
                                            {
                                                PushProc(t, new PROC_DispTargetUnitStatus(eventTakeUnit, true));
                                            }else
                                            {
                                                PushProc(t, new PROC_HideTargetUnitStatus());
                                            }
                                            PushProcParallel(t, new PROC_Callback(()=> {
                                                actUnit.RequestAttack( eventTakeUnit );
                                            }));
                                            break;

                                        case eReplayMode.OnlyLog:
                                            if (t == m_turnCount)
                                            {
                                                if (actUnit.corps != this.ownCorps)
                                                {
                                                    if (timeSpan.TotalSeconds > 0)
                                                    {
                                                        continue;
                                                    }
                                                }
                                            }
                                            LogDamage(t, actUnit, eventTakeUnit, key.damage);
                                            break;


                                    }

                                }

                            }


                        }

                        if (turnProcMode != eReplayMode.OnlyLog)
                        {
                            PushProc(t, new PROC_HideUnitStatus());
                            PushProc(t, new PROC_HideTargetUnitStatus());
                            PushProc(t, new PROC_WaitTime(.2F));
                        }



                        //死亡チェック

                        for (int i = 0; i < genericDeadEnemysMarkPray.Count; i++)
                        {
                            var key = genericDeadEnemysMarkPray[i];

                            // Tower-attack deaths follow the same sequence as ordinary ones,
                            // except that auto clip is not toggled, no death talk plays and no
                            // drops are reflected.
                            BattleUnit deadEnemy = GetUnit(key.playerId, key.deckId);

                                PushProc(t, new PROC_GridFocusing(deadEnemy.GetNextGridPos()
                                    , 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));


                            if (deadEnemy.UnitType == BattleUnit.eUnitType.Tower)
                            {
                                for (int s = 0; s < transferTowerActions.Count; s++)
                                {
                                    BattleHistory log = transferTowerActions[s];
                                    if (log.act.act == (int)GameServer.eAct.Transfer && log.playerId == deadEnemy.userID && log.deckId == deadEnemy.deckID)
                                    {
                                        if (turnProcMode == eReplayMode.Normal || turnProcMode == eReplayMode.Continuation
                                          || turnProcMode == eReplayMode.Current)
                                        {
                                            PushProc(t, new PROC_SelectUnit(deadEnemy, true, true));
                                            PushProc(t, new PROC_TransfarUnit(deadEnemy, log.act));
                                        }
                                        break;
                                    }
                                }

                            }
                            else
                            {
                                PushProc(t, new PROC_Callback(deadEnemy.Die));
                            }
                            PushProc(t, new PROC_WaitTime(.5F));

                            if (deadEnemy.UnitType == BattleUnit.eUnitType.Tower || !m_enablePlayerAI)
                            {
                                PushProc(t, new PROC_DeadAnime(deadEnemy));
                            }

                            if (TutorialMainManager.Instance != null)
                            {
                                if (UserDataManager.Instance.GetPlayerDataManager().battleRegulation.rule == 1)
                                {
                                    if (deadEnemy.corps == BattleUtil.eCorps.East)
                                    {
                                        PushProc(t, new PROC_EastDamage(deadEnemy.maxHP));
                                    }
                                    else
                                    {
                                        PushProc(t, new PROC_WestDamage(deadEnemy.maxHP));
                                    }

                                }
                            }
                        
                            //　死亡敵に重複があるので（２人から攻撃を受けてるなど）
                            //　タワーが死んだらこの行動グループで後続は起動しない
                            if (deadEnemy.UnitType == BattleUnit.eUnitType.Tower)
                            {
                                // Stops the tower loop before the next group; the remaining deaths
                                // marked in this group still finish.
                                HaveTower = true;
                            }
                        }
                        genericDeadEnemysMarkPray.Clear();
                    }
                


                    //  Doomカウントダウン
                    for (int a = 0; a < doomActions.Count; a ++)
                    {
                        BattleHistory playlist = doomActions[a];

                        // Units whose HPinAI is 0 or less, or that are already flagged dead, get
                        // no countdown.
                        var doomUnit = GetUnit(playlist.playerId, playlist.deckId);
                        if ( doomUnit.HPinAI <= 0 || doomUnit.isDead )
                        {
                            continue;
                        }

                        // Animated modes mark the unit as current, focus on it and play
                        // PROC_DoomCountDown; log-only turns write nothing for doom.
                        if (turnProcMode == eReplayMode.Normal || turnProcMode == eReplayMode.Continuation
                            || turnProcMode == eReplayMode.Current)
                        {
                            PushProc(t, new PROC_SetCurrentUnit(doomUnit));
                            PushProc(t, new PROC_GridFocusing(doomUnit.GetNextGridPos(),
                                    0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC));

                            PushProc(t, new PROC_DoomCountDown(doomUnit, true));
                        }
                    }

                    // Turn wrap-up in animated modes: if there are any eventTakeActions, a 0.2 s
                    // wait and a CallUpMembersAll callback, then a final 0.2 s wait in any case.
                    if (turnProcMode != eReplayMode.OnlyLog)
                    {
                        if (eventTakeActions.Count > 0)
                        {
                            PushProc(t, new PROC_WaitTime(.2F));
                            PushProcParallel(t, new PROC_Callback(CallUpMembersAll));
                        }
                        PushProc(t, new PROC_WaitTime(.2F));
                    }
                }
            }

            //　継続ログの終了
            if (turnProcMode == eReplayMode.Normal || turnProcMode == eReplayMode.Continuation)
            {
                // turnHistories[t+1] is read only when the array is longer than t + 1. The side HP
                // totals are compared with the next turn's values, and the HP bar drops only when
                // that side lost HP. For example, east 100 then 80 gives EastDamage(80, max).
                if (turnHistories.Length > t + 1 )
                {
                    // Each side is checked on its own, so both bars can drop in one turn. Index 0
                    // is compared, and index 1 is passed as the second argument.
                    if (turnHistories[t+1] != null &&
                        turnHistories[t].east_hp[0] > turnHistories[t+1].east_hp[0] )
                    {
                        PushProc(t, new PROC_EastDamage(
                            turnHistories[t+1].east_hp[0],
                            turnHistories[t+1].east_hp[1]
                        ));
                    }
                    if (turnHistories[t+1] != null &&
                    turnHistories[t].west_hp[0] > turnHistories[t+1].west_hp[0])
                    {
                        PushProc(t, new PROC_WestDamage(
                            turnHistories[t+1].west_hp[0],
                            turnHistories[t+1].west_hp[1]
                        ));
                    }
                }

                // Normal and Continuation turns close with FinishContinuationReplay and both
                // status windows hidden, including turns whose history entry is null.
                PushProc(t, new PROC_Callback(this.FinishContinuationReplay));
                PushProc(t, new PROC_HideUnitStatus());
                PushProc(t, new PROC_HideTargetUnitStatus());
            }

            // Queued without a turn index for every turn that reaches this point: clears every
            // unit's target list.
            PushProc(new PROC_Callback(() =>
            {
                foreach (BattleUnit member in m_unitManager.unitList)
                {
                    member.ClearTargetList();
                }
            }));

        }

        //　最終処理
        m_updateMessageInGetTurnInfo = true;
        // Runs once after the loop and chooses what follows the last replayed turn.
        // m_updateMessageInGetTurnInfo has just been set, so the next call refreshes own units and
        // messages.
        if (watchingMode)
        {
            if (isFinished)
            {
                // localTurn is set now. The finish callback, queued under m_playlistTurnEnd,
                // returns replayMode to Normal, waits in WaitWatchingModeFinish and asks the
                // server for the field condition, which CallbackBattleInfoByWatingModeFinish
                // handles.
                BattleEntryInfo.localTurn = m_turnCount;
                // ターン履歴表示完了時の処理を追加
                PushProc(m_playlistTurnEnd, new PROC_Callback(() =>
                {
                    replayMode = eReplayMode.Normal;

                    // 通信演出完了待ち
                    SetMode(eMode.WaitWatchingModeFinish);

                    // 戦闘終了状態を確認する
                    GameServer.Battle.Getfieldcondition(CallbackBattleInfoByWatingModeFinish, BattleEntryInfo.battleFieldId, GameServer.eRetry.DialogRetryAll);
                })
                );

                // ターン履歴表示再生処理
                SetMode(eMode.TurnActionsPlaying);
            }
            else
            {
                // continuationWatch is set by the hand-off callback below, so this path runs only
                // on calls after a hand-off. It syncs localTurn through a callback and starts the
                // next turn after the last replayed one.
                if (continuationWatch)
                {
                    PushProc(new PROC_Callback(() =>
                    {
                        BattleEntryInfo.localTurn = m_turnCount;
                    }));
                    Debug.Log("PushProc PROC_StartTurn");
                    PushProc(m_playlistTurnEnd, new PROC_StartTurn());

                    SetMode(eMode.TurnActionsPlaying);
                }
                else
                {
                    //二人視点で継き行う場合、元の処理に戻る
                    foreach (BattleUnit unit in Instance.GetUnitManager().unitList)
                    {
                        // First hand-off from watching: icons are moved to each unit's grid
                        // position with BATTLEICON_OFFSET_X and made opaque right away, before the
                        // queue runs.
                        Instance.SetOffsetBattleIcon_TargetPos(unit, unit.GetGridPos(), BATTLEICON_OFFSET_X);
                        Instance.GetIconManager().SetAlpha(unit, 1);
                    }
                    PushProc(new PROC_Callback(() =>
                    {
                        // The hand-off callback runs at the end of the queue. It syncs the local
                        // turn and playlist start with m_turnCount, refreshes the turn end time
                        // and takes the corps from GlobalData.
                        BattleEntryInfo.localTurn = m_turnCount;
                        m_playlistTurn = m_turnCount;
                        m_turnChangeTime = BattleEntryInfo.getTurnEndTime(m_turnCount);

                        //　ターンから引数として受け取る次に戦闘に参加の陣営を取得する
                        BattleEntryInfo.battleEntrySide = (int)GlobalData.GetInstance().GetBattleCorps() == (int)BattleUtil.eCorps.East ? 1 : 2;
                        // battleEntrySide becomes 1 for East and 2 for any other corps, and
                        // ownCorps follows the same East-or-West choice.
                        ownCorps = (BattleUtil.eCorps)((int)GlobalData.GetInstance().GetBattleCorps() == (int)BattleUtil.eCorps.East ? (int)BattleUtil.eCorps.East : (int)BattleUtil.eCorps.West);

                        //　行動済みフラグをそのターンまでの追跡で坦当
                        BattleEntryInfo.TurnHistory history = turnHistories[m_turnCount];
                        // Requires a non-null history for m_turnCount and a unit for every actor.
                        // Units that acted with anything other than Wait, or moved, are flagged
                        // and their icons dimmed, so the live turn starts with their state.
                        List<BattleHistory> allActions = new List<BattleHistory>(history.actions);
                        for (int a = 0; a < allActions.Count; a++)
                        {
                            BattleHistory action = allActions[a];
                            BattleUnit actUnit = GetUnit(action.playerId, action.deckId);
                            if (action.act != null && action.act.act != (int)GameServer.eAct.Wait)
                            {
                                actUnit.enteredAction = true;
                            }
                            if (action.tracks != null && action.tracks.Length > 0)
                            {
                                actUnit.enteredMove = true;
                            }

                            if (actUnit.enteredMove || actUnit.enteredAction)
                            {
                                m_iconManager.Get(actUnit.userID, actUnit.deckID).SetDisableActionColor();
                            }
                        }
                        // The touch-skip wait is cleared and continuationWatch is set, so later
                        // calls take the branch above. The mode then follows the side of
                        // m_turnCount.
                        m_WaitSkipTouch = false;

                        continuationWatch = true;

                        // 通常再生モードに戻して再生を続ける
                        if (BattleEntryInfo.GetTurnSide(m_turnCount) == BattleEntryInfo.eSide.East)
                        {
                            SetMode(eMode.EastTurn);
                        }
                        else
                        {
                            SetMode(eMode.WestTurn);
                        }
                    }));

                    SetMode(eMode.TurnActionsPlaying);
                }
            }
        }
        else
        {
            // Non-watching: FinishReplay is queued under the last replayed turn, followed by
            // either the battle finish or the step chosen by the starting mode.
            PushProc(m_playlistTurnEnd, new PROC_Callback(this.FinishReplay));
            if (isFinished)
            {
                PushProc(m_playlistTurnEnd, new PROC_FinishBattle());
            }
            else
            {
                if (localReplayMode == eReplayMode.Current)
                {
                    // In Current mode every action of the current turn is marked as played, by
                    // setting playedActionLengh to the action count.
                    turnHistories[m_turnCount].playedActionLengh = turnHistories[m_turnCount].actions.Length;

                }
                switch (localReplayMode)
                {
                    case eReplayMode.OnlyLog:
                    case eReplayMode.Continuation:
                    case eReplayMode.Current:

                        // If the battle start is still pending, the first turn opens with the
                        // whole-map view against a CPU and then the first-move roulette, both
                        // queued under m_turnCount, and the pending flag is cleared. Otherwise the
                        // next turn starts after the last replayed one.
                        if (m_waitedBattleStart)
                        {
                            if (BattleEntryInfo.vsCPU)
                            {
                                //　落下開始からの全体視点
                                PushProc(m_turnCount,new PROC_WholeMapViewing());
                            }
                            //　開始前ルーレット
                            PushProc(m_turnCount,new PROC_FirstmoveRoulette());

                            m_waitedBattleStart = false;

                        }
                        else
                        {
                            PushProc(m_playlistTurnEnd,new PROC_StartTurn());
                        }
                        break;

                    // A Normal starting mode, or any other value, returns to the battle instead of
                    // starting a turn.
                    default:
                        PushProc(m_playlistTurnEnd,new PROC_Callback(ReturnToBattle));
                        break;
                }

            }

            // Queued last, without a turn index: turns on m_updateLocalTurn and calls Save with
            // false.
            PushProc(new PROC_Callback(() =>
            {
                m_updateLocalTurn = true;
                this.Save(false);
            }));

            // ターン履歴表示再生処理
            SetMode(eMode.TurnActionsPlaying);
        }
    }

}
