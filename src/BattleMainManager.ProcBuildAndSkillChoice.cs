/*
 * Implements the steps of the battle manager's process stack that settle a build command and pick,
 * aim and send a unit's skill. Each step is a ProcessBase subclass. Each reports an eState, and
 * some report isFinished as well. Each acts on the shared s_battleMgr and on the current unit. The
 * skill steps pass data through that unit: PROC_OnClickSkillGeneral sets battleSkillParam, and
 * sets skillTargetPos for self-targeted skills. PROC_OnClickSkillRange overwrites skillTargetPos
 * with the chosen square, and PROC_OnClickSkillDecision sends it to the server. The build and
 * skill decisions handle the server's answer the same way: on success the unit is marked as done,
 * on other results its move is undone, and a cancel step restores the earlier UI.
 */
using UnityEngine;
using System.Collections.Generic;

//
//  ゲーム全体で対戦のシーケンスを管理する
//  動作モードにはon/offラインで使われるローカルモードと、
//  勝利判定やデータ受信のタイミングで適宜ネットワークして不正防止を図る通信対戦モードがある。
//  そもそも対戦システムに必要な情報には通信の必要があるため通信はほぼ必須といえる。
//	【ポイント】
//	・部隊の移動は部隊単位で行う
//	・部隊の移動はロジック的にはユニットの移動を意味する。
//	・移動コマンドを済ませていなければ自由にキャンセルが可能。
//	・移動コマンド実行後はユニット情報の細かいステータスのみ可能。
//
public partial class BattleMainManager : MonoBehaviour
{
    //--------------------------
    // コマンド決定後、確定メッセージを表示しリクエスト
    //--------------------------
    private partial class PROC_OnClickDecideBuild : ProcessBase
    {
        /// <summary>
        /// Only FinishedNetworkConnection makes isFinished true. Error holds the process open while
        /// ExecLocal polls the confirm window for an answer.
        /// </summary>
        private enum eLocalState
        {
            Confirm,
            WaitNetworkConnection,
            Error,
            FinishedNetworkConnection,
        }

        /// <summary>
        /// Handles the server's reply to the build action. Network errors go to
        /// s_battleMgr.SetError without changing m_localState, so isFinished stays false in that
        /// case. Any result code sets FinishedNetworkConnection first, and then the switch picks
        /// the follow-up.
        /// </summary>
        public void BattleSetActCallback(RDHBase rdBase)
        {
            // The loading indicator is hidden before the error check, so it disappears on every
            // outcome, including a network error.
            LoadingIndicater.Instance.Deactivate();

            if (rdBase.IsErrorHappened())
            {
                s_battleMgr.SetError(rdBase.GetNetErrorMsg());
                return;
            }

            GameServer.eResult eresult;

            // The cast assumes the reply came from a battle set-act request. The result code is
            // then read as a GameServer.eResult so the switch below can branch on it.
            RDHBattleSetact cast = (RDHBattleSetact)rdBase;
            eresult = (GameServer.eResult)cast.resultCode;

            string str = string.Empty;

            // The string built here only goes to Debug.Log. It lists each target's player ID,
            // damage, max and remaining troop strength, or says that actResult was null.
            str += "BattleSetActCallback\n";
            str += "リザルトコード " + cast.resultCode + ":" + eresult.ToDebugString() + "\n";
            if (cast.actResult != null)
            {
                foreach (RDHTypes.ActResult result in cast.actResult)
                {
                    str += "対象プレイヤーID:" + result.playerId + "\n";
                    str += "　　ダメージ:" + result.damage + "\n";
                    str += "　　MAX兵力:" + result.hp + "\n";
                    str += "　　残り兵力:" + result.remainHp + "\n";
                }
            }
            else
                str += "actResult is null\n";
            Debug.Log(str);

            // This is set before the switch so that success, closed entry and plain aborts all
            // finish the process. Only the move-failed case sets it back to Error.
            m_localState = eLocalState.FinishedNetworkConnection;

            switch (eresult)
            {
                // The battle field no longer takes entries. The build range is hidden and the
                // battle is ended instead of the unit being returned.
                case GameServer.eResult.BATTLE_FIELD_ENTRY_CLOSEED:
                    s_battleMgr.HideBuildRange();
                    s_battleMgr.FinishBattle();
                    break;

                case GameServer.eResult.SUCCESS:
                    {
                        // On success the unit counts as both moved and acted for this turn, so it
                        // can't be commanded again. Selection goes back to the grid and the unit
                        // is unselected with PROC_UnselectUnit(false, true), where Abort passes
                        // true as the first argument.
                        s_battleMgr.HideBuildRange(true);
                        m_unit.enteredMove = true;
                        m_unit.enteredAction = true;
                        s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);
                        s_battleMgr.PushProc(new PROC_UnselectUnit(false, true));
                        s_battleMgr.DispTurnUI();
                        s_battleMgr.SetPlayerCommandable(m_unit, false);
                        s_battleMgr.GetIconManager().StopTweenAnime(m_unit);

                        // ローカルセーブ
                        if (!BattleEntryInfo.vsCPU)
                            s_battleMgr.Save();

                        // At night (sight limited), sight is recomputed from the unit's new position
                        // so newly seen squares show up.
                        if (BattleEntryInfo.regulation.environment == (int)GameServer.eBattleEnvironment.Night)
                            s_battleMgr.UpdateVisibleMap(s_battleMgr.ownCorps, false);

                        // Under the Occupy rule, towers stop being selectable once this unit has
                        // acted.
                        if (BattleEntryInfo.regulation.rule == (int)GameServer.eBattleRule.Occupy)
                            s_battleMgr.GetUnitManager().SelectionEnableTowers(false);
                    }
                    break;

                // The process stays open in Error until the player answers the dialog in
                // ExecLocal. In the tutorial no dialog is shown and the move is undone at once.
                case GameServer.eResult.BATTLE_UNIT_MOVE_FAILED:
                    m_localState = eLocalState.Error;

                    if (TutorialMainManager.Instance == null)
                    {
                        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
                        // 確認ウィンドウを出して、待機状態へ移行
                        ConfirmWindow.Instance.SetSubTitle(GameMessage.eID.BattleOverlappedPos);
                        ConfirmWindow.Instance.SetText(GameMessage.eID.BattleConfirmOverlappedPos);
                        ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
                        ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
                        ConfirmWindow.Instance.Open();
                    }
                    else
                    {
                        // テキスト不要。つまりディスプレイがなくても自動で入力の代わりが可能
                        Abort();
                    }
                    break;

                case GameServer.eResult.BATTLE_SKILL_POINT_SHORTAGE:
                // A skill point shortage and any code not listed above both undo the move through
                // Abort, without showing a message.
                default:
                    Abort();
                    break;
            }
        }

        /// <summary>
        /// Does work only in Error, where it polls the confirm window each frame. While there is no
        /// answer yet it does nothing, so the process keeps waiting. Yes and No both undo the move,
        /// close the window and finish. Yes also sets m_notConfirm and m_noChangeTurnEff and asks
        /// for turn info again.
        /// </summary>
        protected override void ExecLocal()
        {
            if (m_localState == eLocalState.Error)
            {
                var answer = ConfirmWindow.Instance.GetAnswer();
                switch (answer)
                {
                    case ConfirmWindow.eAnswer.eYes:
                        Abort();
                        ConfirmWindow.Instance.Close();
                        CommonBlackBoardController.Instance.Hide();
                        m_localState = eLocalState.FinishedNetworkConnection;
                        //回避用に実装
                        s_battleMgr.m_notConfirm = true;
                        s_battleMgr.m_noChangeTurnEff = true;
                        s_battleMgr.GetTurnInfo();
                        break;

                    case ConfirmWindow.eAnswer.eNo:
                        Abort();
                        ConfirmWindow.Instance.Close();
                        CommonBlackBoardController.Instance.Hide();
                        m_localState = eLocalState.FinishedNetworkConnection;
                        break;
                }
            }
        }

        /// <summary>
        /// Undoes the unit's pending move and returns the UI to grid selection with the unit
        /// unselected and no longer commandable. The grid position is read before CancelMoving.
        /// SetOffsetBattleIcon_TargetPos is then called with that position and again with the
        /// position after the cancel, so the icon offset is applied to both squares.
        /// </summary>
        public override void Abort()
        {
            base.Abort();

            s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);
            s_battleMgr.PushProc(new PROC_UnselectUnit(true, true));
            s_battleMgr.DispTurnUI();
            s_battleMgr.SetPlayerCommandable(m_unit, false);
            s_battleMgr.GetIconManager().StopTweenAnime(m_unit);
            var tmp = m_unit.GetGridPos();

            m_unit.CancelMoving();

            s_battleMgr.SetOffsetBattleIcon_TargetPos(m_unit, tmp, BATTLEICON_OFFSET_X);
            s_battleMgr.SetOffsetBattleIcon_TargetPos(m_unit, m_unit.GetGridPos(), BATTLEICON_OFFSET_X);
        }

        /// <summary>
        /// While this process is on top, the manager is in the wait-for-build-decision state.
        /// </summary>
        public override eState state
        {
            get
            {
                return eState.WaitBuildDecision;
            }
        }

        public override bool isFinished
        {
            get
            {
                return m_localState == eLocalState.FinishedNetworkConnection;
            }
        }
    }


    //--------------------------
    // 建設コマンドを解除
    //--------------------------
    private class PROC_OnClickCancelBuild : ProcessBase
    {
        /// <summary>
        /// Has no state of its own: Init does all the work, and the process sits at WaitCommand.
        /// </summary>
        public PROC_OnClickCancelBuild()
        {
        }

        /// <summary>
        /// Removes the build range and the decide/cancel buttons, then pushes PROC_WaitAfterMove so
        /// the unit is back to choosing a command after its move.
        /// </summary>
        protected override void Init()
        {
            s_battleMgr.HideBuildRange();
            s_battleMgr.HideDecideCancelCommand();
            s_battleMgr.PushProc(new PROC_WaitAfterMove());
        }

        public override eState state
        {
            get
            {
                return eState.WaitCommand;
            }
        }
    }


    //--------------------------
    // スキルボタンを押して、スキルの説明があるウィンドウを表示する
    // ノースキルでの場合
    //--------------------------
    private class PROC_OnClickNoSkillGeneral : ProcessBase
    {
        /// <summary>
        /// Is set to FinishedConfirm in the constructor, so the process is finished as soon as it
        /// is built.
        /// </summary>
        private eLocalState m_localState;
        private enum eLocalState
        {
            Confirm,
            FinishedConfirm,
        }

        /// <summary>
        /// A usableTurn of -1 means the unit has no usable skill. The window then shows an empty
        /// name and the no-skill message in place of the level text. Any other value shows the
        /// given name and text. The skill button is removed from the root command list, and the
        /// skill message is still shown for the skill found by the unit's skill ID and
        /// intelligence.
        /// </summary>
        public PROC_OnClickNoSkillGeneral(string name, string ex, int usableTurn)
        {
            float posX = s_battleMgr.m_commandSkill.transform.localPosition.x;
            string skill = string.Empty;
            string skilllv = string.Empty;


            if (usableTurn == -1)
                skilllv = GameMessage.Get(GameMessage.eID.BattleNoSkill);
            else
            {
                skill = name;
                skilllv = ex;
            }
            s_battleMgr.DispSkillInfoWindow(posX, skill, skilllv, usableTurn);

            s_battleMgr.HideRootCommandList(eCommandButton.Skill);

            var skillparam
                = BattleSkillParam.GetByIntelligence(s_battleMgr.GetCurrentUnit().GetBattleSkillID(),
                                                     s_battleMgr.GetCurrentUnit().intelligence);
            s_battleMgr.DispSkillMessage(skillparam, s_battleMgr.GetCurrentUnit().GetStatusChange());
            m_localState = eLocalState.FinishedConfirm;
        }

        /// <summary>
        /// Is always true after construction, so this process only shows the detail window and
        /// waits under WaitSkillDetail.
        /// </summary>
        public override bool isFinished
        {
            get
            {
                return m_localState == eLocalState.FinishedConfirm;
            }
        }

        public override eState state
        {
            get
            {
                return eState.WaitSkillDetail;
            }
        }
    }


    //--------------------------
    // スキルコマンド決定後、確定メッセージを表示しリクエスト
    // 必要MPの表示を行う
    //--------------------------
    private class PROC_OnClickSkillGeneral : ProcessBase
    {
        /// <summary>
        /// These are the unit and IDs the skill was opened for. m_unit is also the unit that Abort
        /// returns to its earlier position.
        /// </summary>
        private BattleUnit m_unit;
        private BattleSkillParam.eID m_skillid;
        private CardParam.eID m_cardid;

        private eLocalState m_localState;
        /// <summary>
        /// Focusing runs the grid focus. BGZoom waits for the background zoom to reach Idle.
        /// FinishedProc ends the process, and it is also reached at once when no skill is found or
        /// an all-range skill has no targets.
        /// </summary>
        private enum eLocalState
        {
            Focusing,
            BGZoom,
            FinishedProc,
        }
        /// <summary>
        /// m_nextScale is only read for self-range skills that aren't all-range, and the
        /// constructor sets it to 1.0 on that path. m_focusPos is either the unit's square or the
        /// mean square of the targets.
        /// </summary>
        private ProcessBase m_focusProc;
        private float m_nextScale;
        private int m_skillRange;
        private int m_areaID;
        private Vector2 m_focusPos;

        /// <summary>
        /// Looks up the skill element by ID and the unit's intelligence and stores it on the unit.
        /// It then reads the unit's skillRange and skillAreaID after that assignment, shows the
        /// skill info window and sets up a focus on the chosen position. If the lookup returns
        /// null, the process finishes at once.
        /// </summary>
        public PROC_OnClickSkillGeneral(BattleSkillParam.eID skillid, CardParam.eID cardid)
        {
            m_skillid = skillid;
            m_cardid = cardid;

            m_unit = s_battleMgr.GetCurrentUnit();

            BattleSkillParam.Element skill = BattleSkillParam.GetByIntelligence(skillid, m_unit.intelligence);
            s_battleMgr.HideRootCommandList(eCommandButton.Skill);
            if (skill != null)
            {
                m_unit.battleSkillParam = skill;

                m_skillRange = m_unit.skillRange;
                m_areaID = m_unit.skillAreaID;

                float posX = s_battleMgr.m_commandSkill.transform.localPosition.x;
                // The usable-turn value sent to the window is -1 for ranged skills and 0 for
                // self-range skills, and it is forced to -1 when no target lies in the skill area
                // at the unit's square. For example, range 3 gives -1, range 0 with a target gives
                // 0, and range 0 without a target gives -1.
                int skillusableTurn = (m_skillRange > 0) ? -1 : 0;
                if (s_battleMgr.IsTargetExistInSkillArea(m_unit, m_unit.GetGridPos()))
                {
                    s_battleMgr.DispSkillInfoWindow(posX, skill.m_Name + " Lv." + skill.m_Lv, skill.m_Explanation, skillusableTurn);
                }
                else
                {
                    s_battleMgr.DispSkillInfoWindow(posX, skill.m_Name + " Lv." + skill.m_Lv, skill.m_Explanation, -1);
                }

                // 対象が味方or敵、予め判定したければここでm_areaIdを弄る必要がある
                // ※0~3がすでに予約済みなので、それ以降の数値で挙動を分け
                //   ここでm_TargetType（敵か味方かそれ以外か）と足しているので
                //   ここで差し替えている
                if (m_areaID == BattleSkillParam.SkillAllRange_All)
                {
                    // All-range skills add the skill's target type to the area ID. The adjusted
                    // value is what ExecLocal checks against the range SkillAllRange_All to
                    // SkillAllRange_PWithOutOwn, and what DispSkillArea receives.
                    m_areaID += (int)skill.m_TargetType;

                    // 自身を対象から除外（ないと残念な挙動になるので・・・）
                    m_unit.skillTargetPos = m_unit.GetGridPos();

                    // 対象ユニット(敵か味方)の中央部を割り出す
                    int num = 0;
                    // GetMeanPos_TargetUnits returns the mean position of the matching targets and
                    // reports their count through num. With zero targets the process ends before
                    // any focus process is made, so ExecLocal never reaches Focusing.
                    m_focusPos = s_battleMgr.GetMeanPos_TargetUnits(m_areaID, m_unit, skill, ref num);
                    if (num == 0)
                    {
                        m_localState = eLocalState.FinishedProc;
                        return;
                    }
                }
                else
                {
                    // Skills that aren't all-range show their message at once. Self-range skills
                    // also target the unit's own square, so no square has to be chosen later.
                    s_battleMgr.DispSkillMessage(skill, m_unit.GetStatusChange());

                    if (m_skillRange <= 0)
                    {
                        m_nextScale = 1.0f;

                        // ターゲットは自分自身です
                        m_unit.skillTargetPos = m_unit.GetGridPos();
                    }

                    m_focusPos = m_unit.GetGridPos();
                }

                // The camera focus is made here and run step by step from ExecLocal. It is created
                // only on paths that go on to Focusing.
                m_focusProc = new PROC_GridFocusing(m_focusPos, 0.5f, 0.4f, UNIT_CENTERING_SEC);

                m_localState = eLocalState.Focusing;
            }
            else
            {
                m_localState = eLocalState.FinishedProc;
            }
        }

        /// <summary>
        /// Runs the focus process each frame until it ends. A ranged skill then shows its range
        /// grid and finishes, and the player picks a square while the state is WaitSkillSelect. A
        /// skill with no range instead starts a background zoom: to scale 0.4 on the targets' mean
        /// position for all-range skills, or to m_nextScale on the unit otherwise. After the zoom
        /// the process moves to BGZoom.
        /// </summary>
        protected override void ExecLocal()
        {
            switch (m_localState)
            {
                case eLocalState.Focusing:
                    if (m_focusProc.isFinished)
                    {
                        if (m_skillRange > 0)
                        {
                            s_battleMgr.DispSkillRange(m_skillRange, m_areaID);
                            m_localState = eLocalState.FinishedProc;
                        }
                        else
                        {
                            if (m_areaID >= BattleSkillParam.SkillAllRange_All
                                && m_areaID <= BattleSkillParam.SkillAllRange_PWithOutOwn)
                            {
                                s_battleMgr.m_BGZoomController.SetUpValue(0.4f, 0.5f, m_focusPos);
                            }
                            else
                            {
                                s_battleMgr.m_BGZoomController.SetUpValue(m_nextScale, 0.5f, m_unit);
                            }

                            m_localState = eLocalState.BGZoom;
                        }
                    }
                    else
                    {
                        m_focusProc.Exec();
                    }
                    break;

                case eLocalState.BGZoom:
                    // Waits until the zoom controller is Idle. It then fades every battle icon to
                    // alpha 0, draws the skill area around the unit and ends the process. In the
                    // tutorial it also advances the tutorial's state.
                    if (s_battleMgr.m_BGZoomController.GetState() == BattleBGZoomController.eState.Idle)
                    {
                        // 全体にかける系の場合alphaを0に
                        s_battleMgr.GetUnitManager().SetAllBattleIconAlpha(s_battleMgr.GetIconManager(), 0.0f);

                        s_battleMgr.DispSkillArea(m_areaID, m_unit.GetGridPos(), true, m_unit.battleSkillParam);
                        m_localState = eLocalState.FinishedProc;

                        if (TutorialMainManager.Instance != null)
                        {
                            TutorialMainManager.Instance.gotoNextState();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Puts the unit back where it was before its pending move. The old grid position is kept
        /// so the icon offset can be set on both the old and the restored square.
        /// </summary>
        public override void Abort()
        {
            base.Abort();

            var tmp = m_unit.GetGridPos();

            m_unit.CancelMoving();
            s_battleMgr.SetOffsetBattleIcon_TargetPos(m_unit, tmp, BATTLEICON_OFFSET_X);
            s_battleMgr.SetOffsetBattleIcon_TargetPos(m_unit, m_unit.GetGridPos(), BATTLEICON_OFFSET_X);
        }

        public override bool isFinished
        {
            get
            {
                return m_localState == eLocalState.FinishedProc;
            }
        }

        /// <summary>
        /// A skill with range 0 or less needs no target choice, so it goes straight to
        /// WaitSkillDecision. Ranged skills wait for a square to be picked.
        /// </summary>
        public override eState state
        {
            get
            {
                // スキルタイプによって戻り値が異なる
                if (m_skillRange <= 0)
                    return eState.WaitSkillDecision;
                return eState.WaitSkillSelect;
            }
        }
    }


    //--------------------------
    // カーソルで範囲を決定（コマンド決定）
    //--------------------------
    private class PROC_OnClickSkillRange : ProcessBase
    {
        int m_areaID;
        Vector2 m_pos;
        BattleUnit m_target;

        /// <summary>
        /// Writes the chosen square into the current unit's skillTargetPos as soon as the process
        /// is built. PROC_OnClickSkillDecision later sends this value to the server.
        /// </summary>
        public PROC_OnClickSkillRange(int areaID, Vector2 pos, BattleUnit target)
        {
            m_areaID = areaID;
            m_pos = pos;
            m_target = target;

            s_battleMgr.GetCurrentUnit().skillTargetPos = pos;
        }

        /// <summary>
        /// Swaps the range display for the area display at the chosen square and turns the unit to
        /// face it. It then fades all icons and shows the decide/cancel buttons. The unit's own
        /// status and the target's status are shown only if the area ID is below 2, a target unit
        /// was given, and the skill deals damage at either rate.
        /// </summary>
        protected override void Init()
        {
            s_battleMgr.HideSkillRange();
            s_battleMgr.HideSkillInfoWindow();
            s_battleMgr.HideRootCommandList();

            // 全体にかける系の場合alphaを0に
            s_battleMgr.GetUnitManager().SetAllBattleIconAlpha(s_battleMgr.GetIconManager(), 0.0f);

            BattleUnit unit = s_battleMgr.GetCurrentUnit();
            unit.SetDirection(m_pos);

            s_battleMgr.DispSkillArea(m_areaID, m_pos, true, s_battleMgr.GetCurrentUnit().battleSkillParam);

            s_battleMgr.DispDecideCancelCommand();

            if (m_areaID < 2 && m_target != null)
            {
                // 実験として、敵にカーソルを合わせたら、ダメージ表示がでるみたいなことをやってみる
                if (s_battleMgr.GetCurrentUnit().battleSkillParam.m_DamageRate > 0.0f
                    || s_battleMgr.GetCurrentUnit().battleSkillParam.m_PDamageRate > 0.0f)
                {
                    // 自分
                    s_battleMgr.DispUnitStatus(s_battleMgr.GetCurrentUnit(), false, true);
                    // 対象
                    s_battleMgr.SetCurrentTargetUnit(m_target);
                    s_battleMgr.DispTargetUnitStatus(m_target, false);
                }
            }
        }

        /// <summary>
        /// After a square is chosen, the manager waits for the player to confirm or cancel the
        /// skill.
        /// </summary>
        public override eState state
        {
            get
            {
                return eState.WaitSkillDecision;
            }
        }
    }

    
    //--------------------------
    // スキルコマンドキャンセル（コマンド決定前）
    //--------------------------
    private class PROC_OnClickCancelSkill : ProcessBase
    {
        public PROC_OnClickCancelSkill()
        {
        }

        /// <summary>
        /// Undoes PROC_OnClickSkillRange: the area, the buttons and both status panels are hidden,
        /// and the current target is cleared. The skill info window comes back with the same
        /// usable-turn rule by range (-1 if ranged, else 0), but with no target check. The root
        /// command list is shown without the skill button, and the range grid is drawn again from
        /// m_SkillRangeArray so a new square can be picked.
        /// </summary>
        protected override void Init()
        {
            s_battleMgr.HideSkillArea();
            s_battleMgr.HideDecideCancelCommand();

            s_battleMgr.HideUnitStatus(s_battleMgr.GetCurrentUnit(), false);
            s_battleMgr.HideTargetUnitStatus();
            s_battleMgr.SetCurrentTargetUnit(null);

            float posX = s_battleMgr.m_commandSkill.transform.localPosition.x;
            var skill = s_battleMgr.GetCurrentUnit().battleSkillParam;
            int usableTurn = (s_battleMgr.GetCurrentUnit().skillRange > 0) ? -1 : 0;
            s_battleMgr.DispSkillInfoWindow(posX, skill.m_Name + " Lv." + skill.m_Lv, skill.m_Explanation, usableTurn);

            s_battleMgr.DispRootCommandList(eCommandType.All);
            s_battleMgr.HideRootCommandList(eCommandButton.Skill);
            s_battleMgr.DispSkillRange(s_battleMgr.m_SkillRangeArray);
        }

        public override eState state
        {
            get
            {
                return eState.WaitSkillSelect;
            }
        }
    }


    //--------------------------
    // スキル決定後、スキル（コマンド）決定を通知
    //--------------------------
    private partial class PROC_OnClickSkillDecision : ProcessBase
    {
        private BattleUnit m_unit;

        private BattleSkillParam.eID m_skillid;
        private CardParam.eID m_cardid;

        /// <summary>
        /// Starts in WaitCallBack, which is held until the server callback or the local shortcuts
        /// move it on. WaitDialog is the sealed-skill error window, and Error is the move-failed
        /// confirm window.
        /// </summary>
        private eLocalState m_localState;
        private enum eLocalState
        {
            WaitDialog,
            Error,
            WaitCallBack,
            FinishedCallBack,
        }

        /// <summary>
        /// Only stores the unit and IDs. The request itself is sent in Init.
        /// </summary>
        public PROC_OnClickSkillDecision(BattleSkillParam.eID skillid, CardParam.eID cardid)
        {
            m_unit = s_battleMgr.GetCurrentUnit();

            m_skillid = skillid;
            m_cardid = cardid;
            m_localState = eLocalState.WaitCallBack;
        }

        /// <summary>
        /// A sealed skill shows an error window and sends nothing. Otherwise the skill UI is hidden
        /// and the skill is run through one of three paths. In debug mode against a player it is
        /// applied locally. In the tutorial it is counted as done at once and the turn changes. In
        /// all other cases RequestSkill records the target, and a set-act request goes to the CPU
        /// match handler or to the game server.
        /// </summary>
        protected override void Init()
        {
            if (m_unit.GetStatusChange().seal_skill > 0)
            {
                CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
                ErrorWindow.Instance.SetText("スキルが封印されているため\n使用できません。");
                ErrorWindow.Instance.Open();
                m_localState = eLocalState.WaitDialog;
                return;
            }

            // 各種UIを非表示に
            s_battleMgr.HideSkillInfoWindow();
            s_battleMgr.HideSkillArea();

            s_battleMgr.HideDecideCancelCommand();

            // Debug mode against a player skips the server: UseSkill applies the skill locally,
            // and the process finishes with no callback.
            if (debugBattleMode && !(BattleEntryInfo.vsCPU))
            {
                // デバッグ時は通信なしでOKにする
                m_unit.UseSkill(m_cardid, m_skillid);
                m_localState = eLocalState.FinishedCallBack;
                return;
            }

            // 情報をservetに送る
            m_unit.RequestSkill((int)m_skillid, (int)m_cardid, m_unit.skillTargetPos);

            if (TutorialMainManager.Instance != null)
            {
                // チュートリアルの場合ここで行動完了とします
                m_localState = eLocalState.FinishedCallBack;

                m_unit.enteredMove = true;
                m_unit.enteredAction = true;
                s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);
                s_battleMgr.PushProc(new PROC_UnselectUnit(true, true));
                s_battleMgr.DispTurnUI();
                s_battleMgr.SetPlayerCommandable(m_unit, false);
                s_battleMgr.GetIconManager().StopTweenAnime(m_unit);
                s_battleMgr.ChangeTurn();

                TutorialMainManager.Instance.gotoNextState();

                return;
            }

            if (BattleEntryInfo.vsCPU)
            {
                // In a CPU match the action goes to the manager's own handler along with the
                // player ID. The same callback handles the reply.
                s_battleMgr.VSCPU_Setact(new GameServer.Callback(BattleSetActCallback), s_battleMgr.playerID,
                        m_unit.deckID, BattleEntryInfo.battleFieldId,
                        m_unit.currentAction.tracks, m_unit.currentAction.act, turn);
            }
            else
            {
                // Against another player the action is sent with no retry, along with a list of
                // four result codes. The callback's switch has a case for three of them.
                GameServer.Battle.Setact(new GameServer.Callback(BattleSetActCallback), m_unit.deckID, BattleEntryInfo.battleFieldId,
                        m_unit.currentAction.tracks, m_unit.currentAction.act, turn, GameServer.eRetry.None,
                        new List<GameServer.eResult> { GameServer.eResult.BATTLE_FIELD_ENTRY_CLOSEED,
                                                       GameServer.eResult.BATTLE_UNIT_MOVE_FAILED,
                                                       GameServer.eResult.BATTLE_SKILL_POINT_SHORTAGE,
                                                       GameServer.eResult.BATTLE_TURN_ENDED });

                // ローディング
                LoadingIndicater.Instance.Activate();
            }
        }



        /// <summary>
        /// Works like the build decision's callback. The log lists each target's status changes
        /// instead of damage, and a closed entry hides the skill area instead of the build range.
        /// Network errors leave the state at WaitCallBack.
        /// </summary>
        public void BattleSetActCallback(RDHBase rdBase)
        {
            LoadingIndicater.Instance.Deactivate();

            if (rdBase.IsErrorHappened())
            {
                s_battleMgr.SetError(rdBase.GetNetErrorMsg());
                return;
            }

            GameServer.eResult eresult;

            RDHBattleSetact cast = (RDHBattleSetact)rdBase;
            eresult = (GameServer.eResult)cast.resultCode;

            string str = string.Empty;

            str += "BattleSetActCallback\n";
            str += "リザルトコード " + cast.resultCode + ":" + eresult.ToDebugString() + "\n";
            if (cast.actResult != null)
            {
                foreach (RDHTypes.ActResult result in cast.actResult)
                {
                    str += "対象プレイヤーID:" + result.playerId + "\n";
                    str += "スキル結果　ステータス変化:\n";
                    var statusChange = result.statusChange;
                    str += "Atk　:" + statusChange.atk + "\n";
                    str += "def　:" + statusChange.def + "\n";
                    str += "Archer　:" + statusChange.archer + "\n";
                    str += "Spear　:" + statusChange.spear + "\n";
                    str += "Horse　:" + statusChange.horse + "\n";
                    str += "Gun　:" + statusChange.gun + "\n";
                    str += "Int　:" + statusChange.intll + "\n";
                    str += "move　:" + statusChange.mobility + "\n";
                    str += "Range　:" + statusChange.range + "\n";
                    str += "Recovery　:" + statusChange.recovery + "\n";
                    str += "兵力　:" + statusChange.str + "\n";
                    str += "塔攻撃　:" + statusChange.tower_damage + "\n";
                    str += "塔建設　:" + statusChange.tower_build + "\n";
                    str += "攻撃矢倉　:" + statusChange.tower_atk_build + "\n";
                    str += "防衛矢倉　:" + statusChange.tower_def_build + "\n";
                    str += "　　残り兵力:" + result.remainHp + "\n";
                }
            }
            else
                str += "actResult is null\n";
            Debug.Log(str);

            // This is set before the switch so that every handled result ends the process. The
            // move-failed case changes it back to Error to wait for the dialog.
            m_localState = eLocalState.FinishedCallBack;

            switch (eresult)
            {
                case GameServer.eResult.BATTLE_FIELD_ENTRY_CLOSEED:
                    s_battleMgr.HideSkillArea();
                    s_battleMgr.FinishBattle();
                    break;

                case GameServer.eResult.SUCCESS:
                    {
                        // On success the unit has spent both its move and its action for this
                        // turn, and it is unselected without a commandable icon. The local save is
                        // written only outside CPU matches.
                        m_unit.enteredMove = true;
                        m_unit.enteredAction = true;
                        s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);
                        s_battleMgr.PushProc(new PROC_UnselectUnit(false, true));
                        s_battleMgr.DispTurnUI();
                        s_battleMgr.SetPlayerCommandable(m_unit, false);
                        s_battleMgr.GetIconManager().StopTweenAnime(m_unit);

                        // ローカルセーブ
                        if (!BattleEntryInfo.vsCPU)
                            s_battleMgr.Save();

                        // At night, sight is worked out again for the player's corps from the
                        // unit's new position. Under the Occupy rule, towers can no longer be
                        // selected once the action has gone through.
                        if (BattleEntryInfo.regulation.environment == (int)GameServer.eBattleEnvironment.Night)
                            s_battleMgr.UpdateVisibleMap(s_battleMgr.ownCorps, false);

                        if (BattleEntryInfo.regulation.rule == (int)GameServer.eBattleRule.Occupy)
                            s_battleMgr.GetUnitManager().SelectionEnableTowers(false);
                    }
                    break;

                case GameServer.eResult.BATTLE_UNIT_MOVE_FAILED:
                    // Outside the tutorial a confirm window asks the player how to go on, and
                    // ExecLocal handles the answer. In the tutorial the move is undone at once.
                    m_localState = eLocalState.Error;

                    if (TutorialMainManager.Instance == null)
                    {
                        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
                        // 確認ウィンドウを出して、待機状態へ移行
                        ConfirmWindow.Instance.SetSubTitle(GameMessage.eID.BattleOverlappedPos);
                        ConfirmWindow.Instance.SetText(GameMessage.eID.BattleConfirmOverlappedPos);
                        ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
                        ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
                        ConfirmWindow.Instance.Open();
                    }
                    else
                    {
                        // テキスト不要。つまりディスプレイがなくても自動で入力の代わりが可能
                        Abort();
                    }
                    break;

                case GameServer.eResult.BATTLE_SKILL_POINT_SHORTAGE:
                default:
                    Abort();
                    break;
            }
        }

        /// <summary>
        /// WaitDialog waits for the sealed-skill error window to be closed, then pushes
        /// PROC_WaitAfterMove so the unit can pick another command. Error handles the move-failed
        /// dialog the same way the build decision does. Yes also sets the two manager flags and
        /// asks for turn info again.
        /// </summary>
        protected override void ExecLocal()
        {
            eLocalState l = m_localState;

            switch (l)
            {
                case eLocalState.WaitDialog:
                    // ダイアログのチェック
                    if (ErrorWindow.Instance.IsPushButton())
                    {
                        CommonBlackBoardController.Instance.Hide();
                        ErrorWindow.Instance.Close();
                        m_localState = eLocalState.FinishedCallBack;
                        s_battleMgr.PushProc(new PROC_WaitAfterMove());
                    }
                    break;

                case eLocalState.Error:
                    var answer = ConfirmWindow.Instance.GetAnswer();
                    switch (answer)
                    {
                        case ConfirmWindow.eAnswer.eYes:
                            Abort();
                            ConfirmWindow.Instance.Close();
                            CommonBlackBoardController.Instance.Hide();
                            m_localState = eLocalState.FinishedCallBack;
                            //回避用に実装
                            s_battleMgr.m_notConfirm = true;
                            s_battleMgr.m_noChangeTurnEff = true;
                            s_battleMgr.GetTurnInfo();
                            break;

                        case ConfirmWindow.eAnswer.eNo:
                            Abort();
                            ConfirmWindow.Instance.Close();
                            CommonBlackBoardController.Instance.Hide();
                            m_localState = eLocalState.FinishedCallBack;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// The blackboard is hidden and the error window closed only while the process hasn't
        /// reached FinishedCallBack. So aborts from the callback's default case leave them as they
        /// are, but the tutorial's move-failed path, which is still in Error, closes them. The move
        /// is undone only outside the tutorial.
        /// </summary>
        public override void Abort()
        {
            base.Abort();

            if (m_localState != eLocalState.FinishedCallBack)
            {
                CommonBlackBoardController.Instance.Hide();
                ErrorWindow.Instance.Close();
            }

            s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);
            s_battleMgr.PushProc(new PROC_UnselectUnit(true, true));
            s_battleMgr.DispTurnUI();
            s_battleMgr.SetPlayerCommandable(m_unit, false);
            s_battleMgr.GetIconManager().StopTweenAnime(m_unit);

            if (TutorialMainManager.Instance == null)
            {
                // The position is read before CancelMoving, so the icon offset is applied to both
                // the square the unit leaves and the one it returns to.
                var tmp = m_unit.GetGridPos();

                m_unit.CancelMoving();

                s_battleMgr.SetOffsetBattleIcon_TargetPos(m_unit, tmp, BATTLEICON_OFFSET_X);
                s_battleMgr.SetOffsetBattleIcon_TargetPos(m_unit, m_unit.GetGridPos(), BATTLEICON_OFFSET_X);
            }
        }
    }
}
