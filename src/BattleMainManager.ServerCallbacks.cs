/*
 * Handles the server responses for the battle scene and moves it from login through the first load
 * into turn play and the result. CallbackLogin stores the session and calls LoadBattleInfo.
 * CallbackLoadBattleInfo reads the field condition, loads the map, enters WaitFirstLoadTurnInfo
 * and asks for turn info. CallbackGetTurnInfo syncs m_turnCount with BattleEntryInfo.localTurn and
 * caches history in turnHistories. It then walks back through earlier turns with Gethistory, and
 * CallbackGetHistory calls GetTurnInfo again once no turn has a gap. GetTurnInfoBackground polls
 * for new chat messages, and CallbackGetResult settles rewards; most handlers ignore a response
 * that arrives after mode is BattleFinish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class BattleMainManager : MonoBehaviour
{
    /// <summary>
    /// On success the session id from the login response goes onto the shared web client before
    /// LoadBattleInfo, so the battle requests that follow are sent with it. On a network error
    /// SetError is called and the load chain stops.
    /// </summary>
    void CallbackLogin(RDHBase rdBase)
    {
        if (rdBase.IsErrorHappened())
        {
            SetError(rdBase.GetNetErrorMsg());
            return;
        }

        RDHPlayerLogin rdLogin = (RDHPlayerLogin)rdBase;
        BBwww.Instance.sessionID = rdLogin.sessionId;

        LoadBattleInfo();
    }

    /// <summary>
    /// Polls the field condition while waiting for the battle to end. Only a SUCCESS result records
    /// the winner and the reason and switches to BattleFinish; any other result code is dropped,
    /// and the mode stays as it was so a later poll can try again.
    /// </summary>
    void CallbackBattleInfoByWatingModeFinish(RDHBase rdBase)
    {
        // A response that arrives after the battle has already finished is ignored, so the finish
        // state is not entered a second time.
        if (mode == eMode.BattleFinish)
        {
            return;
        }

        if (rdBase.IsErrorHappened())
        {
            SetError(rdBase.GetNetErrorMsg());
            return;
        }

        // The cast assumes this callback was only registered for a field-condition request.
        RDHBattleGetfieldcondition rdGetFieldCondition = (RDHBattleGetfieldcondition)rdBase;
        GameServer.eResult resultCode = (GameServer.eResult)rdGetFieldCondition.resultCode;

        switch (resultCode)
        {
            case GameServer.eResult.SUCCESS:
                break;

            default:
                return;
        }

        // The raw result and result_reason integers are cast straight to the win-side and reason
        // enums; no range check is made.
        m_winSide = (GameServer.eBattleWinSide)rdGetFieldCondition.result;
        m_resultReason = (GameServer.eBattleResultReason)rdGetFieldCondition.result_reason;

        SetMode(eMode.BattleFinish);
    }

    /// <summary>
    /// Handles the first field-condition load. On SUCCESS it stores the map id, requests the map,
    /// enters WaitFirstLoadTurnInfo and, outside CPU battles, requests turn info. The turn info
    /// callback then builds the rest of the scene.
    /// </summary>
    void CallbackLoadBattleInfo(RDHBase rdBase)
    {
        if (mode == eMode.BattleFinish)
        {
            return;
        }

        if (rdBase.IsErrorHappened())
        {
            SetError(rdBase.GetNetErrorMsg());
            return;
        }

        RDHBattleGetfieldcondition rdGetFieldCondition = (RDHBattleGetfieldcondition)rdBase;
        GameServer.eResult resultCode = (GameServer.eResult)rdGetFieldCondition.resultCode;

        switch (resultCode)
        {
            case GameServer.eResult.SUCCESS:
                break;

            default:
                return;
        }

        // m_mapID has to be set before LoadMapData, because CallbackGetMapData builds the map
        // structure with this id.
        m_mapID = rdGetFieldCondition.map_id;

        m_winSide = (GameServer.eBattleWinSide)rdGetFieldCondition.result;
        m_resultReason = (GameServer.eBattleResultReason)rdGetFieldCondition.result_reason;

        LoadMapData();

        // A device with no local progress is moved to turn 1 once the server has started. For
        // example, with local turn 0 and server turn 5, localTurn becomes 1, and
        // CallbackGetTurnInfo later sees 1 < 5 and offers to replay the missing history.
        if (BattleEntryInfo.localTurn == 0 && rdGetFieldCondition.turn > 0)
        {
            BattleEntryInfo.localTurn = 1;
        }

        // The mode is set before the turn info request, so CallbackGetTurnInfo runs its first-load
        // branch.
        SetMode(eMode.WaitFirstLoadTurnInfo);

        // ターン数情報
        //   ローカルでのターン数情報と取得したターン数をここでは変えない。
        //   ターンリバート後あるいはローカルのターン数を取得したターン数に設定した後にgetturninfo()で辻褄を合わす

        if(!BattleEntryInfo.vsCPU)
        GetTurnInfo();

        // Debug dump of the field condition; it has no effect on state.
        string str = string.Empty;
        str += "Getfieldcondition\nリザルトコード " + rdGetFieldCondition.resultCode.ToString() + ":" + resultCode.ToDebugString() + "\n";
        str += "レギュレーションID:" + rdGetFieldCondition.battle_id + "\n";
        str += "東軍参加者数      :" + rdGetFieldCondition.east_entries + "\n";
        str += "西軍参加者数      :" + rdGetFieldCondition.west_entries + "\n";
        str += "経過ターン        :" + rdGetFieldCondition.turn + "\n";
        str += "東軍ユニット数    :" + rdGetFieldCondition.east_units + "\n";
        str += "西軍ユニット数    :" + rdGetFieldCondition.west_units + "\n";
        str += "東軍支配エリア数  :" + rdGetFieldCondition.east_areas + "\n";
        str += "西軍支配エリア数  :" + rdGetFieldCondition.west_areas + "\n";
        Debug.Log(str);
    }

    /// <summary>
    /// Periodic background poll. In CPU battles no request is made and the next poll is set 10
    /// seconds away. Online, the poll is skipped with no retry when another request is in progress,
    /// so it never overlaps a foreground call.
    /// </summary>
    void GetTurnInfoBackground()
    {
        if (BattleEntryInfo.vsCPU)
        {
            // A fixed 10-second interval is used because no server sends a wait time in CPU
            // battles.
            m_waitBackgroundTime = 10f;
        }
        else
        {
            // 他プロセスがサーバーにアクセスしていたら
            if (GameServer.IsCalcRequest()) {
                return;
            }

            // No retry is asked for, so a failed background poll raises no retry dialog. The
            // callback still reschedules the next poll.
            GameServer.Battle.Getturninfo(
                CallbackGetTurnInfoBackground,
                BattleEntryInfo.battleFieldId,
                GameServer.eRetry.None
                );
        }
    }

    /// <summary>
    /// Shows newly arrived chat messages for the current turn without replaying the whole turn. It
    /// compares the number of message entries with m_dispedLogLengh[m_turnCount], which holds how
    /// many were already shown, and handles only the entries after that point.
    /// </summary>
    void CallbackGetTurnInfoBackground(RDHBase rdBase)
    {
        RDHBattleGetturninfo rdGetTurnInfo = (RDHBattleGetturninfo)rdBase;
        LoadingIndicater.Instance.Deactivate();
        // The wait time is set from the previously stored m_turnInfo before the error check, so
        // the next poll is scheduled even on an error or a non-success result. The fresh value is
        // applied further down.
        m_waitBackgroundTime = m_turnInfo.wait_time;

        if (rdBase.IsErrorHappened())
        {
            SetError(rdBase.GetNetErrorMsg());
            return;
        }

        if (mode == eMode.BattleFinish)
        {
            return;
        }

        // m_turnInfo is replaced before the result code is checked, so a non-success response
        // still overwrites it.
        m_turnInfo = rdGetTurnInfo.m_param;
        GameServer.eResult resultCode = (GameServer.eResult)rdGetTurnInfo.resultCode;

        switch (resultCode)
        {
            case GameServer.eResult.SUCCESS:
                break;

            default:
                return;
        }

        // Reschedules the next poll with the wait time from the response just received.
        m_waitBackgroundTime = m_turnInfo.wait_time;

        // All icon messages go back to white; backgroundCreateTurnProc then turns only the newly
        // arrived own-side messages green.
        m_iconManager.SetAllMessageColor(Color.white);

        if (rdGetTurnInfo.history == null || rdGetTurnInfo.history.Length == 0)
        {
            return;
        }

        // Counts the entries that carry a message and finds where the unseen ones start. index is
        // the slot after the message whose running count equals the number already shown. For
        // example, with 2 shown and messages at entries 0, 3 and 5, count reaches 2 at h=3, so
        // index is 4 and count ends at 3. With 0 shown, index stays 0.
        int count = 0;
        int index = 0;
        for (int h = 0; h < rdGetTurnInfo.history.Length; ++h)
        {
            RDHTypes.BattleHistory rdHistory = rdGetTurnInfo.history[h];
            if (!string.IsNullOrEmpty(rdHistory.message))
            {
                ++count;
                if (count == m_dispedLogLengh[m_turnCount])
                {
                    index = h + 1;
                }
            }
        }

        // New messages are handled only when the client is on the server's current turn. This
        // keeps a device that is behind from mixing chat from turns it has not replayed.
        if (m_turnCount > 0 && // 1ターン目以降で
            m_turnCount == BattleEntryInfo.localTurn && // 取得したターン数がローカルののターン数と等しく
            m_dispedLogLengh[m_turnCount] < count // 新しいログが存在するとき
            )
        {
            // When watching and following live, messages go straight onto the icons. Otherwise
            // they are queued as background comment procs.
            if (watchingMode && continuationWatch)
            {
                // 更新でリプレイが始まった
                for (int h = index; h < rdGetTurnInfo.history.Length; ++h)
                {
                    RDHTypes.BattleHistory rdHistory = rdGetTurnInfo.history[h];
                    // The player's own entries are skipped.
                    if (rdHistory.playerId == playerID)
                    {
                        continue;
                    }

                    // The unit is looked up by player and deck and is dereferenced with no null
                    // check, so every history entry must match a unit that exists.
                    var unit = m_unitManager.GetUnit(rdHistory.playerId, rdHistory.deckId)
                        ;
                    if (    // ユーザーがユニットで発言を済ませていて
                        !string.IsNullOrEmpty(rdHistory.message) &&
                        ownCorps == unit.corps // かつユーザーと同じ軍のユニットは後で再描画されるため
                        )
                    {
                        // The message is set only for units in the viewer's own corps.
                        m_iconManager.SetMessage(unit, rdHistory.message, m_updateMessageInGetTurnInfo);
                    }
                }
            }
            else
            {
                // Queues comment procs starting at the first unseen message.
                backgroundPlayTurnHistories(rdGetTurnInfo.history, m_turnCount, index);
            }
            // Stores the new count, so the next poll treats only later messages as new.
            m_dispedLogLengh[m_turnCount] = count;
        }

    }

    /// <summary>
    /// Public entry point for background history playback; it forwards unchanged to
    /// backgroundCreateTurnProc.
    /// </summary>
    public void backgroundPlayTurnHistories(RDHTypes.BattleHistory[] history, int currentTurn, int index)
    {
        backgroundCreateTurnProc(history, currentTurn, index);
    }


    /// <summary>
    /// Queues comment bubbles for own-corps units whose history entries, from index on, carry a
    /// message. It also marks their icons green. When the regulation's environment is 1, the fog
    /// visibility is refreshed for the own corps first.
    /// </summary>
    void backgroundCreateTurnProc(RDHTypes.BattleHistory[] history, int currentTurn, int index)
    {
        // 戦場濃霧効果 : 画面効果（モザイク）
        if (BattleEntryInfo.regulation.environment == 1)
        {
            // The visibility update runs before the comments are queued, so a bubble does not show
            // through fog that is out of date.
            UpdateVisibleMap((ownCorps), false);
        }

        eReplayMode replayMode = this.replayMode;

        if (history != null && history.Length > 0)
        {
            List<RDHTypes.BattleHistory> tmpHistory = new List<RDHTypes.BattleHistory>(history);

            List<RDHTypes.BattleHistory> sizes = new List<RDHTypes.BattleHistory>();
            List<RDHTypes.BattleHistory> move = new List<RDHTypes.BattleHistory>();
            List<RDHTypes.BattleHistory> battle = new List<RDHTypes.BattleHistory>();
            List<RDHTypes.BattleHistory> coward = new List<RDHTypes.BattleHistory>();
            List<RDHTypes.BattleHistory> statusCure = new List<RDHTypes.BattleHistory>();
            List<RDHTypes.BattleHistory> skillDmg = new List<RDHTypes.BattleHistory>();
            List<RDHTypes.BattleHistory> skill = new List<RDHTypes.BattleHistory>();
            List<RDHTypes.BattleHistory> finalize = new List<RDHTypes.BattleHistory>();
            List<List<RDHTypes.BattleHistory>> duels = new List<List<RDHTypes.BattleHistory>>();
            List<List<RDHTypes.BattleHistory>> towerAttacks = new List<List<RDHTypes.BattleHistory>>();
            List<RDHTypes.BattleHistory> comments = new List<RDHTypes.BattleHistory>();
            List<RDHTypes.BattleHistory> dead = new List<RDHTypes.BattleHistory>();

            // 先に全てのキャラクターのコメントを描画
            PushProcBackground(currentTurn, new PROC_Callback(() => {}));

            // The loop starts at index, so messages already shown are not queued again.
            for (int h = index; h < tmpHistory.Count; ++h)
            {
                var history1 = tmpHistory[h];

                if (string.IsNullOrEmpty(history1.message))
                {
                    continue;
                }

                var unit = GetUnit(history1.playerId, history1.deckId);
                // Messages from other corps are skipped and are never shown here.
                if (unit.corps != ownCorps)
                {
                    continue;
                }

                // The parallel push lets all the new comments display together instead of one
                // after another.
                PushProcBackgroundParallel(currentTurn, new PROC_Comment(unit, history1.message, true));

                BattleUnitIcon icon = m_iconManager.Get(unit);
                // An icon may be missing for a unit, so the colour change is guarded.
                if(icon != null)
                {
                    icon.SetMessageColor(Color.green);
                }
            }
        }
    }

    /// <summary>
    /// Requests the current turn state. CPU battles use the local VSCPU_Getturninfo with
    /// m_updateLocalTurn. Online requests use dialog retry and pass the four battle-field result
    /// codes that CallbackGetTurnInfo handles itself in its switch.
    /// </summary>
    void GetTurnInfo()
    {
        if (BattleEntryInfo.vsCPU)
        {
            VSCPU_Getturninfo(
                CallbackGetTurnInfo,
                BattleEntryInfo.battleFieldId,
                m_updateLocalTurn
                );
        }
        else
        {
            int battleFieldId = BattleEntryInfo.battleFieldId;

            List<GameServer.eResult> handledResults = new List<GameServer.eResult>();
            handledResults.Add(GameServer.eResult.BATTLE_FIELD_CLOSED);
            handledResults.Add(GameServer.eResult.BATTLE_FIELD_ABORT);
            handledResults.Add(GameServer.eResult.BATTLE_FIELD_NOT_STARTED);
            handledResults.Add(GameServer.eResult.BATTLE_FIELD_TURN_ADVANCE_PROCESSING);

            GameServer.Battle.Getturninfo(
                CallbackGetTurnInfo,
                battleFieldId,
                GameServer.eRetry.DialogRetry,
                handledResults
                );
            // The loading indicator is turned on only for the online request. CallbackGetTurnInfo
            // turns it off on most of its paths.
            LoadingIndicater.Instance.Activate(false);
        }
    }

    /// <summary>
    /// Re-sends the turn info request after a random delay of 0.8 to 2.0 seconds while the server
    /// is still advancing the turn. It passes the same handled codes and the same callback, so the
    /// handling repeats until the server returns another result code.
    /// </summary>
    IEnumerator RegetTurnInfo()
    {
        // 再取得
        var waitTime = Random.Range(0.8f, 2.0f);
        // A random delay spreads out the retries from many clients so they do not all call again
        // at the same moment.
        yield return new WaitForSeconds(waitTime);

        List<GameServer.eResult> handledResults = new List<GameServer.eResult>();
        handledResults.Add(GameServer.eResult.BATTLE_FIELD_CLOSED);
        handledResults.Add(GameServer.eResult.BATTLE_FIELD_ABORT);
        handledResults.Add(GameServer.eResult.BATTLE_FIELD_NOT_STARTED);
        handledResults.Add(GameServer.eResult.BATTLE_FIELD_TURN_ADVANCE_PROCESSING);

        GameServer.Battle.Getturninfo(
            CallbackGetTurnInfo,
            BattleEntryInfo.battleFieldId,
            GameServer.eRetry.DialogRetry,
            handledResults
            );
    }

    /// <summary>
    /// Main handler for turn info. It syncs the turn counters, stores the current turn's history
    /// and fetches any missing earlier turns through CallbackGetHistory. Then it picks the next
    /// mode: first-load setup, watching replay, catch-up replay, history confirmation, or the
    /// side's turn. It ends by refreshing which units the player can command and saving.
    /// </summary>
    void CallbackGetTurnInfo(RDHBase rdBase)
    {
        if (mode == eMode.BattleFinish)
        {
            return;
        }
        RDHBattleGetturninfo rdGetTurnInfo = (RDHBattleGetturninfo)rdBase;

        if (rdBase.IsErrorHappened())
        {
            LoadingIndicater.Instance.Deactivate();
            SetError(rdBase.GetNetErrorMsg());
            return;
        }

        // Turn info and player data are applied before the result code is checked, so they are
        // stored for each result code the switch passes.
        m_turnInfo = rdGetTurnInfo.m_param;
        BattleEntryInfo.SetPlayerData(rdGetTurnInfo.players);

        GameServer.eResult resultCode = (GameServer.eResult)rdGetTurnInfo.resultCode;

        // CLOSED and ABORT mark the battle finished but carry on, so the final history is stored
        // as complete. NOT_STARTED zeroes both turn counters. TURN_ADVANCE_PROCESSING schedules a
        // re-fetch. Any other code stops here.
        switch (resultCode)
        {
            case GameServer.eResult.BATTLE_FIELD_CLOSED:    // 閉じています(終わったタイマーが進んでいたら出る, 観戦可能がfalseだったら観戦したらエラー)
            case GameServer.eResult.BATTLE_FIELD_ABORT:     // 以下のどれかの状態のときに操作系統で返る .... ABORT は 自分が負けたことを表す
                isFinished = true;
                break;

            case GameServer.eResult.BATTLE_FIELD_NOT_STARTED:   // 開始前だと返る
                // The chained assignment zeroes m_turnCount and the local turn together.
                m_turnCount = BattleEntryInfo.localTurn = 0;
                if (watchingMode)
                {
                    Debug.LogError("No way! Even though watching mode.");
                }
                break;

            case GameServer.eResult.BATTLE_FIELD_TURN_ADVANCE_PROCESSING:    // ターン遷移処理中ですので、数秒待ってから取得してください
                // Returns without turning off the loading indicator, so it stays up until the
                // retried request's callback runs.
                StartCoroutine(RegetTurnInfo());
                return;

            case GameServer.eResult.SUCCESS:    // ターンが動いたら返る
                break;

            default:
                LoadingIndicater.Instance.Deactivate();
                return;
        }
        LoadingIndicater.Instance.Deactivate();

        bool updateTurn = false;
        // -1 marks the start turn as not yet recorded; only the first response while playing, not
        // watching, sets it.
        if (m_startTurnCount == -1 && !watchingMode)
        {
            m_startTurnCount = rdGetTurnInfo.turn;
        }

        // m_turnCount only ever grows, so an older response cannot move the displayed turn back.
        if (m_turnCount < rdGetTurnInfo.turn)
        {
            m_turnCount = rdGetTurnInfo.turn;
            updateTurn = true;
        }

        // The local turn is clamped down to the server turn. For example, local 7 and server 5
        // give local 5.
        if (BattleEntryInfo.localTurn > m_turnCount)
        {
            BattleEntryInfo.localTurn = m_turnCount;
        }

        // Same bump as in the first load: a started battle never leaves the local turn at 0.
        if (BattleEntryInfo.localTurn == 0 && rdGetTurnInfo.turn > 0)
        {
            BattleEntryInfo.localTurn = 1;
        }

        // The end time of the turn is looked up from the synced m_turnCount.
        m_turnChangeTime = BattleEntryInfo.getTurnEndTime(m_turnCount);

        // skipCount counts entries in the stored history for the current turn that are not
        // replayed: the player's own actions and comment-only waits. The comparison further down
        // uses it.
        int skipCount = 0;
        if (rdGetTurnInfo.history != null)
        {
            // A turn info response holds the history of the server's current turn, so that turn is
            // the slot it fills.
            int targetIndex = rdGetTurnInfo.turn;

            // This applies only when the player is on the current turn, it is their side's turn,
            // and the server now holds more actions than were played locally. This is the re-fetch
            // after the player's own action.
            if (targetIndex > 0 &&
                targetIndex == BattleEntryInfo.localTurn &&
                isMyTurn && // 自分の行動が終わった直後の再取得の場合
                turnHistories[targetIndex] != null &&
                turnHistories[targetIndex].actions != null &&
                turnHistories[targetIndex].playedActionLengh < rdGetTurnInfo.history.Length
                )
            {

                // Counts the stored actions that are skipped. For example, stored [own move, ally
                // comment with no tracks, enemy attack] gives skipCount 2.
                for (int h = 0; h < turnHistories[targetIndex].actions.Length; ++h)
                {
                    RDHTypes.BattleHistory rdHistory = turnHistories[targetIndex].actions[h];

                    // 自分の行動は無条件スキップ
                    if (rdHistory.playerId == playerID)
                    {
                        skipCount++;
                        continue;
                    }

                    // 待機or発言だったとき
                    if (rdHistory.act == null || rdHistory.act.act == 0)
                    {
                        if ((rdHistory.tracks == null || rdHistory.tracks.Length == 0) && !string.IsNullOrEmpty(rdHistory.message)){
                            skipCount++;
                        }
                    }
                }

                // With no stored actions, the played count is used as the skip count. With stored
                // actions but none marked played, all of them are treated as played.
                if (turnHistories[targetIndex].actions.Length == 0)
                {
                    skipCount = turnHistories[targetIndex].playedActionLengh;
                }
                else if (turnHistories[targetIndex].playedActionLengh == 0)
                {
                    turnHistories[targetIndex].playedActionLengh = turnHistories[targetIndex].actions.Length;
                }
            }

            // When a tutorial manager exists and the turn is past 1, the response fills the
            // current slot as complete. targetIndex then drops by one, so the same data is also
            // written into the slot of the previous turn below.
            if (TutorialMainManager.Instance != null &&
                targetIndex > 1)
            {
                if (turnHistories[targetIndex] == null)
                {
                    turnHistories[targetIndex] = new BattleEntryInfo.TurnHistory();
                }

                turnHistories[targetIndex].actions = rdGetTurnInfo.history;
                turnHistories[targetIndex].east_hp = rdGetTurnInfo.east_hp;
                turnHistories[targetIndex].west_hp = rdGetTurnInfo.west_hp;
                turnHistories[targetIndex].initial_towers = rdGetTurnInfo.initial_towers;

                if (turnHistories[targetIndex].initial_units == null)
                {
                    turnHistories[targetIndex].initial_units = rdGetTurnInfo.initial_units;
                }

                turnHistories[targetIndex].incomplete = false;

                --targetIndex;
            }

            // Slots are created lazily; turnHistories must be large enough for the index.
            if (turnHistories[targetIndex] == null)
            {
                turnHistories[targetIndex] = new BattleEntryInfo.TurnHistory();
            }

            turnHistories[targetIndex].actions = rdGetTurnInfo.history;
            turnHistories[targetIndex].east_hp = rdGetTurnInfo.east_hp;
            turnHistories[targetIndex].west_hp = rdGetTurnInfo.west_hp;
            turnHistories[targetIndex].initial_towers = rdGetTurnInfo.initial_towers;

            // initial_units is kept from the first time the slot is filled, so the starting
            // positions are not overwritten by later responses.
            if (turnHistories[targetIndex].initial_units == null)
            {
                turnHistories[targetIndex].initial_units = rdGetTurnInfo.initial_units;
            }

            // In a tutorial the slot is always marked complete. Otherwise it stays incomplete
            // until the battle is finished, so the current turn's history is fetched again later.
            if (TutorialMainManager.Instance != null) {
                turnHistories[targetIndex].incomplete = false;
            }
            else {
                turnHistories[targetIndex].incomplete = isFinished ? false : true;
            }
        }

        {
            // Online only, walks down from the previous turn to turn 1 and requests the first turn
            // whose slot is missing, empty or incomplete. It remembers that turn and returns;
            // CallbackGetHistory goes on down and then calls GetTurnInfo again. For example, with
            // server turn 4, turn 3 stored and turn 2 missing, turn 2 is fetched, then turn 1 is
            // checked.
            if (!BattleEntryInfo.vsCPU) // CPU戦では取ってしまうとなにかぐだぐだ
            {
                for (int i = rdGetTurnInfo.turn - 1; i > 0; --i)
                {
                    if (turnHistories[i] == null ||
                        turnHistories[i].actions == null ||
                        turnHistories[i].incomplete)
                    {
                        GameServer.Battle.Gethistory(CallbackGetHistory, BattleEntryInfo.battleFieldId, i, GameServer.eRetry.DialogRetryAll);
                        LoadingIndicater.Instance.Activate(false);

                        m_turnOfGetHistory = i;
                        return;
                    }
                } 
            }
        }


        // First load after entering the scene.
        if (m_mode == eMode.WaitFirstLoadTurnInfo)
        {
            LoadingIndicater.Instance.Deactivate();

            // Turn 0 means the battle has not started. Units and towers are built from the
            // response, then loading, fade-in and, for a playing user with units, a camera focus
            // on their first unit are queued. The return skips all turn handling below.
            if (m_turnCount == 0)
            {
                SetMode(eMode.BattleNotStartedYet);

                CreateUnits(rdGetTurnInfo.units, 0);
                CreateTowers(rdGetTurnInfo.towers);

                PushProc(new PROC_CardABLoading());
                PushProc(new PROC_FadeIn());

                if (!watchingMode && GetPlayerUnit() != null)
                {
                    PushProc(
                        new PROC_GridFocusing(
                            GetPlayerUnit()[0].GetGridPos(),
                            0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC
                            )
                        );
                }
                return;
            }
            else
            {
                // A battle already under way is rebuilt at the local turn, so any later turns can
                // be replayed on top of it.
                ResetSituation(BattleEntryInfo.localTurn);

                PushProc(new PROC_CardABLoading());
                // Fade-in is queued here only when playing; the watching path below starts a
                // replay instead.
                if(!watchingMode) PushProc(new PROC_FadeIn());

                SetDispNotStartedYet(true);
                DeactiveWaitEffect();
            }
        }

        // In watching mode a replay always follows. The replay window is opened at once when
        // m_GetTurnHistoryWatching is set; otherwise OnClickReplay is queued behind the pending
        // procs. Neither path reaches the command or save steps below.
        if (watchingMode)
        {
            if (m_GetTurnHistoryWatching)
            {
                m_GetTurnHistoryWatching = false;
                OnClickReplay();
                // The window is closed at once before it opens, so it starts fresh.
                m_replayWindow.CloseImmediate();
                m_replayWindow.Open();
                SetMode(eMode.Replay);
            }
            else
            {
                PushProc(new PROC_Callback(OnClickReplay));
            }
            return;
        }
        else
        {
            m_focusBeforeUnitMove = true;

            // Exactly one turn behind: the unplayed turn is played back continuously. For example,
            // server 6 and local 5 call PlayTurnHistories(5, 5, Continuation).
            if (m_turnCount > 1 &&
                m_turnCount == BattleEntryInfo.localTurn + 1
                )
            {
                PlayTurnHistories(BattleEntryInfo.localTurn, m_turnCount - 1, eReplayMode.Continuation);
            }
            else if (m_turnCount > 1 &&
                    m_turnCount > BattleEntryInfo.localTurn
                    )
            {
                // ２ターン目以降で 前ターンまでの履歴を再生していないとき
                // ローカルターン数を同期するための履歴再生確認モードに移行

                SetMode(eMode.ConfirmPlayHistory);

                // More than one turn behind: the player is asked to confirm the history replay,
                // and the fade-in is queued so the confirmation is visible.
                PushProc(new PROC_FadeIn());
            }
            else if (
                m_turnCount > 0 &&
                m_turnCount == BattleEntryInfo.localTurn &&
                isMyTurn && // 自分の行動が終わった直後の再取得の場合
                turnHistories[m_turnCount] != null &&
                turnHistories[m_turnCount].actions != null &&
                turnHistories[m_turnCount].playedActionLengh < turnHistories[m_turnCount].actions.Length
                )
            {
                // Acts only when this response is not the one right after the player's own action,
                // or when more than one action has been added. A single new action after setact is
                // left to normal play.
                if (!m_getTurnInfoAfterSetAct || // setact後のgetturninfoではなく
                    turnHistories[m_turnCount].playedActionLengh + 1 < turnHistories[m_turnCount].actions.Length // 1行動分のみ増えていたら履歴の再取得を行わない
                    )
                {
                    // 未再生の履歴が存在するがターンの再生を行わない
                    // （ターンの静観状態に入れておきたい）

                    // 自分の行動を除いた履歴の数をカウント
                    BattleEntryInfo.TurnHistory hist = turnHistories[m_turnCount];
                    // skipNum counts the same kinds of entries as skipCount, but over the history
                    // just stored from this response rather than the one held before it.
                    int skipNum = 0;
                    {
                        for (int h = 0; h < hist.actions.Length; ++h)
                        {
                            RDHTypes.BattleHistory rdHistory = hist.actions[h];

                            // 自分の行動は無条件スキップ
                            if (rdHistory.playerId == playerID)
                            {
                                skipNum++;
                                continue;
                            }

                            // 待機or発言だったとき
                            if (rdHistory.act == null || rdHistory.act.act == 0)
                            {
                                if ((rdHistory.tracks == null || rdHistory.tracks.Length == 0) && !string.IsNullOrEmpty(rdHistory.message)){
                                    skipNum++;
                                }
                            }
                        }
                    }

                    // GetTurnInfo内のローカルターン補正処理は通信を行う性質のものなのでOFF
                    m_noChangeTurnEff = true;

                    // Compares the played actions with the new ones, leaving out skipped entries.
                    // For example, played 3 with skipCount 1 leaves 2; new actions 5 with skipNum
                    // 2 leave 3. Since 2 < 3, the user is asked to confirm playing the rest.
                    if (turnHistories[m_turnCount].playedActionLengh - skipCount < turnHistories[m_turnCount].actions.Length - skipNum)
                    {
                        // 全て再生しきれていない場合は履歴再生確認へ
                        SetMode(eMode.ConfirmPlayHistoryCurrent);
                    }
                    else
                    {

                        // Everything has been seen, so only the log is refreshed. The up-to-date
                        // notice appears if the user asked for an update.
                        PlayTurnHistories(m_turnCount, m_turnCount, eReplayMode.OnlyLog);
                        if (m_confirmUpdate)
                        {
                            m_confirmUpdate = false;
                            PushProc(new PROC_BattleIsUpToDate());
                        }

                    }


                }
                // The flag is cleared whether or not playback happened, so it affects only the one
                // response after setact.
                m_getTurnInfoAfterSetAct = false;
            }
            else if (m_turnCount > 0 && // 1ターン目以降で
                m_mode == eMode.WaitFirstLoadTurnInfo)
            {
                // TMS対策
                // TMSでターン数が16で送られてきたとき ターン数が16で 履歴（localTurn）が１４、１５
                // のとき 履歴が再生されないため 履歴の再生を行うように
                PlayTurnHistories(m_turnCount, m_turnCount, eReplayMode.OnlyLog);
            }
            else
            {
                // Nothing to replay: either the up-to-date notice is shown or the mode moves to
                // the side whose turn it is. The return skips the command refresh and the save
                // below.
                if (m_confirmUpdate)
                {
                    m_confirmUpdate = false;
                    PushProc(new PROC_BattleIsUpToDate());
                }
                else
                {
                    // GetTurnSide decides whether East or West acts on this turn.
                    if (BattleEntryInfo.GetTurnSide(m_turnCount) == BattleEntryInfo.eSide.East)
                    {
                        SetMode(eMode.EastTurn);
                    }
                    else
                    {
                        SetMode(eMode.WestTurn);
                    }
                }

                return;
            }
        }

        // Reached only after a replay or history-confirm branch, so a pending update request is
        // marked as handled.
        if (m_confirmUpdate)
        {
            m_confirmUpdate = false;
        }

        // The wait-for-confirmation flag is cleared because the turn has now been processed.
        m_waitConfirmProc = false;


        // The wait effect is turned off once the turn has been processed.
        DeactiveWaitEffect();

        // Unit turn flags are cleared, then rebuilt from the server history, so the moved and
        // acted state matches what the server recorded.
        m_unitManager.ClearTurnHistory();
        if (isMyTurn)
        {
            if (rdGetTurnInfo.history != null)
            {
                bool setMessage = false;
                foreach (RDHTypes.BattleHistory bh in rdGetTurnInfo.history)
                {
                    // The unit is used with no null check, so each history entry must match a unit
                    // that exists.
                    var unit = GetUnit(bh.playerId, bh.deckId);

                    if (!string.IsNullOrEmpty(bh.message))
                    {
                        if (bh.playerId == playerID)
                        {
                            setMessage = true;
                        }

                        // 自分と「同じ」陣営のユニット
                        if (ownCorps == unit.corps)
                        {
                            // Messages are copied only onto units of the player's own corps.
                            unit.message = bh.message;
                        }
                    } // if ( ! String.IsNullOrEmpty( bh.message ) )

                    // A unit belongs to the player when its userID matches the player id in the
                    // local save data.
                    bool isMyUnit = unit.userID == LocalSaveDataManager.Instance.GetSystemData().playerID;
                    if (bh.act != null &&
                        bh.act.act != 0)
                    {
                        unit.enteredAction = true;
                    }

                    if (bh.tracks != null &&
                        bh.tracks.Length > 0)
                    {
                        unit.enteredMove = true;
                    }
                    if (isMyUnit)
                    {
                        // A unit of the player's stays commandable only while it has neither moved
                        // nor acted this turn.
                        SetPlayerCommandable(unit, !(unit.enteredMove || unit.enteredAction));
                    }
                }
            }
        }
        else
        {
            // Outside the player's turn, commands are disabled for every unit.
            SetPlayerCommandable(false, true);
        }

        // turn info をチェックした直後でのセーブ
        Save(false);
    }

    /// <summary>
    /// Stores one past turn's history, fetched while filling gaps, into slot m_turnOfGetHistory. It
    /// then carries on the downward walk, and once no gap is left it calls GetTurnInfo again.
    /// </summary>
    void CallbackGetHistory(RDHBase rdBase)
    {
        if (mode == eMode.BattleFinish)
        {
            return;
        }
        LoadingIndicater.Instance.Deactivate();

        if (rdBase.IsErrorHappened())
        {
            SetError(rdBase.GetNetErrorMsg());
            return;
        }

        // Outside tutorials the response is a Gethistory result. In a tutorial the same callback
        // gets a turn info result and is cast to that type.
        if (TutorialMainManager.Instance == null) {
            RDHBattleGethistory rdHistory = (RDHBattleGethistory)rdBase;
            GameServer.eResult resultCode = (GameServer.eResult)rdHistory.resultCode;

            // Debug dump of each history entry: actor, action, tracks, results and message.
            string str = string.Empty;
            str += "CallbackGetHistory\nリザルトコード " + rdHistory.resultCode.ToString() + ":" + resultCode.ToDebugString() + "\n";
            int c = 0;
            if (rdHistory.history != null)
                foreach (RDHTypes.BattleHistory hist in rdHistory.history)
                {
                    str += "履歴[" + (c++) + "]\n";
                    str += "  playerId:" + hist.playerId + "\n";
                    if (hist.act != null)
                    {
                        GameServer.eAct act = (GameServer.eAct)hist.act.act;
                        str += "  act:" + act.ToString() + " [" + hist.act.x + "," + hist.act.y + "] param:" + hist.act.actParam + "\n";
                    }
                    if (hist.tracks != null)
                    {
                        foreach (RDHTypes.TrackData track in hist.tracks)
                        {
                            str += "  track: [" + track.x + "," + track.y + "]\n";
                        }
                    }
                    if (hist.results != null)
                    {
                        foreach (RDHTypes.ActResult result in hist.results)
                        {
                            str += "  result: plID[" + result.playerId + "] dmg:[" + result.damage + "] hp:" + result.remainHp + "\n";
                        }
                    }
                    if (!string.IsNullOrEmpty(hist.message))
                    {
                        str += "  message:" + hist.message + "\n";
                    }
                    str += "  date:" + hist.date + "\n";
                }
            Debug.Log(str);

            // The slot is filled only when the response holds history; otherwise the slot keeps
            // its old contents apart from being created.
            if (turnHistories[m_turnOfGetHistory] == null)
            {
                turnHistories[m_turnOfGetHistory] = new BattleEntryInfo.TurnHistory();
            }

            if (rdHistory.history != null)
            {
                turnHistories[m_turnOfGetHistory].actions = rdHistory.history;
                turnHistories[m_turnOfGetHistory].east_hp = rdHistory.east_hp;
                turnHistories[m_turnOfGetHistory].west_hp = rdHistory.west_hp;
                turnHistories[m_turnOfGetHistory].initial_towers = rdHistory.initial_towers;

                if (turnHistories[m_turnOfGetHistory].initial_units == null)
                {
                    turnHistories[m_turnOfGetHistory].initial_units = rdHistory.initial_units;
                }
            }
        }else{
            RDHBattleGetturninfo rdHistory = (RDHBattleGetturninfo)rdBase;

            if (turnHistories[m_turnOfGetHistory] == null)
            {
                turnHistories[m_turnOfGetHistory] = new BattleEntryInfo.TurnHistory();
            }

            if (rdHistory.history != null)
            {
                turnHistories[m_turnOfGetHistory].actions = rdHistory.history;
                turnHistories[m_turnOfGetHistory].east_hp = rdHistory.east_hp;
                turnHistories[m_turnOfGetHistory].west_hp = rdHistory.west_hp;
                turnHistories[m_turnOfGetHistory].initial_towers = rdHistory.initial_towers;

                if (turnHistories[m_turnOfGetHistory].initial_units == null)
                {
                    turnHistories[m_turnOfGetHistory].initial_units = rdHistory.initial_units;
                }
            }

        }



        // A turn counts as complete once the slot after it exists. For example, fetching turn 2
        // while turn 3 is stored marks turn 2 complete; this reads one index past the fetched
        // turn.
        if (turnHistories[m_turnOfGetHistory + 1] != null)
        {
            turnHistories[m_turnOfGetHistory].incomplete = false;
        }

        // Goes on down from the turn below the one just fetched, with the same missing, empty or
        // incomplete test as CallbackGetTurnInfo. Turn 0 is never requested.
        if (!BattleEntryInfo.vsCPU) // CPU戦では取ってしまうとなにかぐだぐだ
        {
            for (int i = m_turnOfGetHistory - 1; i > 0; --i)  // InitialへのCALLBACKはしない
            {
                if (turnHistories[i] == null ||
                    turnHistories[i].actions == null ||
                    turnHistories[i].incomplete)
                {
                    GameServer.Battle.Gethistory(CallbackGetHistory, BattleEntryInfo.battleFieldId, i, GameServer.eRetry.DialogRetryAll);
                    LoadingIndicater.Instance.Activate(false);

                    m_turnOfGetHistory = i;
                    return;
                }
            }
        }

        // With no gap left, turn info is requested again, so CallbackGetTurnInfo runs with every
        // earlier turn cached.
        GetTurnInfo();
    }

    /// <summary>
    /// Builds the map structure from the response with m_mapID, which CallbackLoadBattleInfo set.
    /// The map is added to the shared map list and then built; the result code is read but not
    /// checked before building.
    /// </summary>
    void CallbackGetMapData(RDHBase rdBase)
    {
        if (mode == eMode.BattleFinish)
        {
            return;
        }

        RDHBattleGetmap rdGetMap = (RDHBattleGetmap)rdBase;
        LoadingIndicater.Instance.Deactivate();

        if (rdBase.IsErrorHappened())
        {
            SetError(rdBase.GetNetErrorMsg());
            return;
        }

        GameServer.eResult resultCode = (GameServer.eResult)rdGetMap.resultCode;

        BattleMapDataStructure mapData = new BattleMapDataStructure(rdGetMap.m_param, m_mapID);
        BattleEntryInfo.mapDataList.Add(mapData);
        CreateMap(mapData);
    }

    /// <summary>
    /// Applies the battle result. It records the winner, updates the result window and missions,
    /// and queues the switch to BattleFinish. Rewards, level and cards are applied only on SUCCESS.
    /// </summary>
    void CallbackGetResult(RDHBase rdBase)
    {
        if (mode == eMode.BattleFinish)
        {
            return;
        }

        RDHBattleGetresult rdGetResult = (RDHBattleGetresult)rdBase;
        LoadingIndicater.Instance.Deactivate();

        if (rdBase.IsErrorHappened())
        {
            SetError(rdBase.GetNetErrorMsg());
            return;
        }

        GameServer.eResult resultCode = (GameServer.eResult)rdGetResult.resultCode;

        // Debug summary of the result, logged only outside tutorials.
        if (TutorialMainManager.Instance == null)
        {
            string str = string.Empty;
            str += "リザルトコード " + rdGetResult.resultCode.ToString() + ":" + resultCode.ToDebugString() + "\n";
            str += "勝敗                :" + (rdGetResult.result == 0 ? "<<勝利>>" : "<<敗北>>") + "\n";
            str += "ドロップ獲得米      :" + rdGetResult.dropKome + "\n";
            str += "ドロップ獲得銭      :" + rdGetResult.dropZeni + "\n";
            str += "合戦場の報酬米:" + rdGetResult.rewardKome + "\n";
            str += "合戦場の報酬銭:" + rdGetResult.rewardZeni + "\n";
            Debug.Log(str);
        }
        // result 0 is a win for the local side and 1 a loss; any other value leaves a draw. Entry
        // side 1 is East, so with side 1 and result 1, West wins.
        m_winSide = GameServer.eBattleWinSide.Draw;

        if (rdGetResult.result == 0)
        {
            m_winSide = BattleEntryInfo.battleEntrySide == 1 ? GameServer.eBattleWinSide.East : GameServer.eBattleWinSide.West;

            // A CPU battle win with battle_id above 0 sets slot battle_id - 1 of cpuBattleClear,
            // saving only the first time.
            if (BattleEntryInfo.vsCPU &&
                BattleEntryInfo.regulation.battle_id > 0)
            {
                bool[] cpuBattleClear = UserDataManager.Instance.GetPlayerDataManager().cpuBattleClear;
                if (!cpuBattleClear[(BattleEntryInfo.regulation.battle_id) - 1])
                {
                    UserDataManager.Instance.GetPlayerDataManager().cpuBattleClear[(BattleEntryInfo.regulation.battle_id) - 1] = true;
                    LocalSaveDataManager.Instance.Save(0);
                }
            }
        }
        else if (rdGetResult.result == 1)
        {
            m_winSide = BattleEntryInfo.battleEntrySide == 1 ? GameServer.eBattleWinSide.West : GameServer.eBattleWinSide.East;
        }
        m_resultReason = (GameServer.eBattleResultReason)rdGetResult.reason;

        // The result window and missions get the data before the result code is checked, so they
        // run for every code that passes the error check.
        m_resultWindow.SetResult(rdGetResult.m_param);

        UserDataManager.Instance.GetMissionManager().OnBattleResult(rdGetResult, BattleEntryInfo.vsCPU);

        // WaitProcess lets the queued procs finish; the queued callback then enters BattleFinish,
        // after which the guards above ignore any late response.
        SetMode(eMode.WaitProcess);
        PushProc(new PROC_Callback(delegate() { 
            SetMode(eMode.BattleFinish); 
        }));


        // 早送り：決着がついたためOFFに。
        m_bPressFF = false;
        // Fast-forward is turned off because the battle is decided.
        m_BGBarrierFF.gameObject.SetActive(false);

        // Only SUCCESS goes on to grant rewards. Already-collected rewards are not granted again,
        // and BATTLE_NOT_FINISHED clears isFinished.
        switch (resultCode)
        {
            case GameServer.eResult.BATTLE_REWARD_ALREADY_COLLECTED:
                return;

            case GameServer.eResult.SUCCESS:
                break;

            case GameServer.eResult.BATTLE_NOT_FINISHED:
                isFinished = false;
                Debug.LogError("get result : BATTLE_NOT_FINISHED");
                return;

            default:
                return;
        }

        // ①レベル
        if (!BattleEntryInfo.vsCPU && rdGetResult.lv > 0)
        {
            // Level and exp come from the server only in online battles, and only when a level
            // greater than 0 is returned.
            UserDataManager.Instance.GetPlayerDataManager().level = rdGetResult.lv;
            UserDataManager.Instance.GetPlayerDataManager().exp = rdGetResult.exp;
        }

        // ②銭米
        UserDataManager.Instance.GetPlayerDataManager().ryo += rdGetResult.lvupRyo;
        // The level parameters are read after the level update, so the caps use the new level. For
        // example, kome 900 with drop 50 and reward 100 reaches 1050 and is capped to a food_max
        // of 1000.
        LevelParam.Element lv = LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level);
        UserDataManager.Instance.GetPlayerDataManager().kome += rdGetResult.dropKome;
        UserDataManager.Instance.GetPlayerDataManager().kome += rdGetResult.rewardKome;
        if (UserDataManager.Instance.GetPlayerDataManager().kome > lv.food_max)
        {
            UserDataManager.Instance.GetPlayerDataManager().kome = lv.food_max;
        }
        UserDataManager.Instance.GetPlayerDataManager().zeni += rdGetResult.dropZeni;
        UserDataManager.Instance.GetPlayerDataManager().zeni += rdGetResult.rewardZeni;
        if (UserDataManager.Instance.GetPlayerDataManager().zeni > lv.trade_max)
        {
            UserDataManager.Instance.GetPlayerDataManager().zeni = lv.trade_max;
        }

        // ③武将カード

        // dropコマンダー
        if (rdGetResult.dropCommanders != null)
        {
            for (int q = 0; q < rdGetResult.dropCommanders.Length; q++)
            {
                // Each dropped commander becomes a card in the card manager.
                CardData card = new CardData(rdGetResult.dropCommanders[q]);
                UserDataManager.Instance.GetCardManager().Add(card);

                Debug.Log("~~~~~~~~ || カード入手：" + card.cardID + " || ~~~~~~~~");
            }
        }
        // rewardコマンダー
        if (rdGetResult.rewardCommanders != null)
        {
            for (int q = 0; q < rdGetResult.rewardCommanders.Length; q++)
            {
                // Reward commanders are added the same way as dropped ones.
                CardData card = new CardData(rdGetResult.rewardCommanders[q]);
                UserDataManager.Instance.GetCardManager().Add(card);

                Debug.Log("~~~~~~~~ || カード入手：" + card.cardID + " || ~~~~~~~~");
            }
        }


        // CPU battles clear the battle's player data. Online battles reset the saved regulation
        // and also save the battle state.
        if (BattleEntryInfo.vsCPU)
        {
            BattleEntryInfo.ClearPlayerData();
            LocalSaveDataManager.Instance.Save(0);
        }
        else
        {
            UserDataManager.Instance.GetPlayerDataManager().battleRegulation = new BattleEntryInfo.BattleRegulationStructure();

            LocalSaveDataManager.Instance.Save(0);
            Save(false);
        }

        // The shown totals are the amounts before the caps. For example, dropZeni 30 and
        // rewardZeni 70 show 100 even if zeni was capped.
        m_GetZeniNum = rdGetResult.dropZeni + rdGetResult.rewardZeni;
        m_GetKomeNum = rdGetResult.dropKome + rdGetResult.rewardKome;
        m_GetTreasureNum = 0;
        if (rdGetResult.dropCommanders != null)
        {
            m_GetTreasureNum += rdGetResult.dropCommanders.Length;
        }
        if (rdGetResult.rewardCommanders != null)
        {
            m_GetTreasureNum += rdGetResult.rewardCommanders.Length;
        }

        // In a tutorial the result step advances the tutorial state.
        if (TutorialMainManager.Instance != null) {
            TutorialMainManager.Instance.gotoNextState();
        }
    }
}
