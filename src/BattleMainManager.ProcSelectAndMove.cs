/*
 * Runs the battle's unit-selection and move steps as small process objects that share the static
 * s_battleMgr and read or change its current unit and current target. Selecting a unit centres the
 * camera on it, deploys its members, and then pushes either the move step or the info step. The
 * move step shows the movable area and switches taps to grid selection. A grid tap then runs a
 * camera focus followed by PROC_MoveUnit, and for some regulations it first waits on a server
 * Setact reply. Unselecting undoes every selection visual, and a separate process sets up an
 * attack on a target without moving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleMainManager : MonoBehaviour
{
    private partial class PROC_SelectUnit : BattleMainManager.ProcessBase
    {
        /// <summary>
        /// Local steps of the selection process. ExecLocal only advances WaitUnitCentering to
        /// WaitDeploying and then to WaitCommand; the other values matter through the state and
        /// isFinished mappings below.
        /// </summary>
        private enum eLocalState
        {
            WaitUnitCentering,
            WaitDeploying,
            WaitCommand,
            WaitTentativeMove,
            SelectedTarget,
            SelectedUnit
        }
        /// <summary>
        /// Reports WaitSelectUnit to the manager while the unit is being centred or deployed and in
        /// the two Selected states. WaitCommand and WaitTentativeMove both report WaitCommand.
        /// </summary>
        public override BattleMainManager.eState state
        {
            get
            {
                switch (this.m_localState)
                {
                    case BattleMainManager.PROC_SelectUnit.eLocalState.WaitUnitCentering:
                    case BattleMainManager.PROC_SelectUnit.eLocalState.WaitDeploying:
                    case BattleMainManager.PROC_SelectUnit.eLocalState.SelectedTarget:
                    case BattleMainManager.PROC_SelectUnit.eLocalState.SelectedUnit:
                        return BattleMainManager.eState.WaitSelectUnit;
                    default:
                        return BattleMainManager.eState.WaitCommand;
                }
            }
        }
        /// <summary>
        /// The process counts as done once it reaches WaitCommand, SelectedTarget or SelectedUnit.
        /// WaitUnitCentering, WaitDeploying and WaitTentativeMove keep it running.
        /// </summary>
        public override bool isFinished
        {
            get
            {
                return this.m_localState == BattleMainManager.PROC_SelectUnit.eLocalState.SelectedTarget || this.m_localState == BattleMainManager.PROC_SelectUnit.eLocalState.SelectedUnit || this.m_localState == BattleMainManager.PROC_SelectUnit.eLocalState.WaitCommand;
            }
        }
        /// <summary>
        /// Does nothing beyond hiding the blackboard when m_unit is null. Otherwise it selects the
        /// unit, shows or hides the turn UI depending on whether the unit can act, and plays the
        /// unit's select sound.
        /// </summary>
        protected override void Init()
        {
            CommonBlackBoardController.Instance.Hide();
            if (this.m_unit != null)
            {
                // Must be set before SelectUnit, which reads m_bActionable to decide whether the
                // unit status panel is shown.
                this.m_bActionable = BattleMainManager.ProcessBase.s_battleMgr.IsUnitActionable(this.m_unit);
                this.SelectUnit();
                if (this.m_bActionable)
                {
                    BattleMainManager.ProcessBase.s_battleMgr.HideTurnUI(false, false, false);
                }
                else
                {
                    BattleMainManager.ProcessBase.s_battleMgr.DispTurnUI();
                }
                this.m_unit.PlaySelectSe();
                // The tutorial circle scope is hidden only when replayMode is Normal and a
                // tutorial manager exists.
                if (BattleMainManager.ProcessBase.s_battleMgr.replayMode == BattleMainManager.eReplayMode.Normal && TutorialMainManager.Instance != null)
                {
                    TutorialMainManager.Instance.HideCircleScope(true);
                }
            }
        }
        /// <summary>
        /// Makes m_unit the manager's current unit and sets up the selection visuals. The focus
        /// process it may create is what ExecLocal waits on in WaitUnitCentering.
        /// </summary>
        private void SelectUnit()
        {
            // Calls HideTargetUnitStatus with false when either a target or a current unit is
            // already set, and with the default arguments when neither is set.
            if (BattleMainManager.ProcessBase.s_battleMgr.GetCurrentTargetUnit() != null || BattleMainManager.ProcessBase.s_battleMgr.GetCurrentUnit() != null)
            {
                BattleMainManager.ProcessBase.s_battleMgr.HideTargetUnitStatus(false);
            }
            else
            {
                BattleMainManager.ProcessBase.s_battleMgr.HideTargetUnitStatus();
            }
            // The comparison has to run before SetCurrentUnit replaces the current unit. Otherwise
            // it could never detect that a different unit was selected, and m_resetDispState would
            // never be raised.
            if (BattleMainManager.ProcessBase.s_battleMgr.GetCurrentUnit() != this.m_unit)
            {
                this.m_resetDispState = true;
            }
            BattleMainManager.ProcessBase.s_battleMgr.SetCurrentUnit(this.m_unit);
            this.m_unit.SetSelected(true);
            // A dead unit is still made current and marked selected, but it gets no status panel,
            // button tween, camera focus or icon animation.
            if (!this.m_unit.isDead)
            {
                // The status panel needs both m_bDispStatus and m_bActionable. A unit that cannot
                // act has its panel hidden even when display is requested.
                if (this.m_bDispStatus && this.m_bActionable)
                {
                    BattleMainManager.ProcessBase.s_battleMgr.DispUnitStatus();
                }
                else
                {
                    BattleMainManager.ProcessBase.s_battleMgr.HideUnitStatus();
                }
                BattleMainManager.PlayTween(BattleMainManager.ProcessBase.s_battleMgr.m_leftButtons2, true, BattleMainManager.TWGRP_L_Buttons2);
                // With m_bFocus false, m_focusProc is null, so ExecLocal skips the centring wait
                // and deploys straight away.
                if (this.m_bFocus)
                {
                    this.m_focusProc = new BattleMainManager.PROC_GridFocusing(this.m_unit.GetGridPos(), 0.5f, BattleMainManager.UNIT_CENTERING_SEC, BattleMainManager.UNIT_CENTERING_SEC);
                }
                else
                {
                    this.m_focusProc = null;
                }
                // The icon tween and the player-setting button light are started only in Normal
                // replay mode. PROC_UnselectUnit stops the same tween and, for the local player's
                // unit, clears the light.
                if (BattleMainManager.ProcessBase.s_battleMgr.replayMode == BattleMainManager.eReplayMode.Normal)
                {
                    BattleMainManager.ProcessBase.s_battleMgr.GetIconManager().StartTweenAnime(this.m_unit, true);
                    BattleMainManager.ProcessBase.s_battleMgr.m_PlayerSettingController.UpdateButtonLight(this.m_unit, true);
                }
            }
        }
        /// <summary>
        /// Called each frame. WaitUnitCentering either moves on at once (no focus process) or waits
        /// for the camera focus, and WaitDeploying polls until the unit reports that it is
        /// deployed.
        /// </summary>
        protected override void ExecLocal()
        {
            switch (this.m_localState)
            {
                case BattleMainManager.PROC_SelectUnit.eLocalState.WaitUnitCentering:
                    {
                        // No camera focus was requested, so the next step is started on this same
                        // frame without any delay.
                        if (this.m_focusProc == null)
                        {
                            this.m_localState = BattleMainManager.PROC_SelectUnit.eLocalState.WaitDeploying;
                            // Here DeployMembers runs only for an undeployed unit, and
                            // WaitDeploying then finishes on the next frame whichever branch was
                            // taken.
                            if (!this.m_unit.deployed)
                            {
                                this.m_unit.DeployMembers();
                            }
                            // In Normal replay mode an actionable unit goes on to the move step
                            // and any other unit to the info panel. Other modes just show the unit
                            // status and push nothing.
                            if (BattleMainManager.ProcessBase.s_battleMgr.replayMode == BattleMainManager.eReplayMode.Normal)
                            {
                                if (this.m_bActionable)
                                {
                                    BattleMainManager.ProcessBase.s_battleMgr.PushProc(new BattleMainManager.PROC_OnClickMove());
                                }
                                else
                                {
                                    BattleMainManager.ProcessBase.s_battleMgr.PushProc(new BattleMainManager.PROC_OnClickInfo(false));
                                }
                            }
                            else
                            {
                                BattleMainManager.ProcessBase.s_battleMgr.DispUnitStatus();
                            }
                        }
                        else
                        {
                            // The focus process is not run until 0.16 seconds have built up. At 60
                            // frames per second (deltaTime about 0.0167) that is roughly ten
                            // frames in which the camera stays still after the tap.
                            this.m_StateCnt += Time.deltaTime;
                            if (this.m_StateCnt >= 0.16f)
                            {
                                if (this.m_focusProc.isFinished)
                                {
                                    this.m_localState = BattleMainManager.PROC_SelectUnit.eLocalState.WaitDeploying;
                                    // Unlike the no-focus branch, this path calls DeployMembers
                                    // without first checking deployed.
                                    this.m_unit.DeployMembers();
                                    if (BattleMainManager.ProcessBase.s_battleMgr.replayMode == BattleMainManager.eReplayMode.Normal)
                                    {
                                        if (this.m_bActionable)
                                        {
                                            BattleMainManager.ProcessBase.s_battleMgr.PushProc(new BattleMainManager.PROC_OnClickMove());
                                        }
                                        else
                                        {
                                            BattleMainManager.ProcessBase.s_battleMgr.PushProc(new BattleMainManager.PROC_OnClickInfo(false));
                                        }
                                    }
                                    else
                                    {
                                        BattleMainManager.ProcessBase.s_battleMgr.DispUnitStatus();
                                    }
                                    // The tutorial is moved on only on the focused path. The
                                    // no-focus branch above does not call gotoNextState.
                                    if (BattleMainManager.ProcessBase.s_battleMgr.replayMode == BattleMainManager.eReplayMode.Normal && TutorialMainManager.Instance != null)
                                    {
                                        TutorialMainManager.Instance.gotoNextState();
                                    }
                                }
                                else
                                {
                                    this.m_focusProc.Exec();
                                }
                            }
                        }
                        break;
                    }
                // Waits for DeployMembers to finish. Reaching WaitCommand makes isFinished true
                // and the reported state WaitCommand.
                case BattleMainManager.PROC_SelectUnit.eLocalState.WaitDeploying:
                    {
                        if (this.m_unit.deployed)
                        {
                            this.m_localState = BattleMainManager.PROC_SelectUnit.eLocalState.WaitCommand;
                        }
                        break;
                    }
            }
        }
    }
    /// <summary>
    /// Clears the current target and current unit and restores every selection visual, then returns
    /// taps to object selection. The work can run at once in the constructor or on the first
    /// ExecLocal.
    /// </summary>
    private class PROC_UnselectUnit : BattleMainManager.ProcessBase
    {
        private enum eLocalState
        {
            UpdatingProc,
            FinishedProc
        }
        private BattleMainManager.PROC_UnselectUnit.eLocalState m_localState;

        /// <summary>
        /// Passed to the hide calls for attack range, movable area and skill windows. When set, it
        /// also resets all battle icon offsets at the end.
        /// </summary>
        private bool m_HideWithUpdateIcon;
        public override bool isFinished
        {
            get
            {
                return this.m_localState == BattleMainManager.PROC_UnselectUnit.eLocalState.FinishedProc;
            }
        }
        /// <summary>
        /// Always reports Main, whether or not the clean-up has run yet.
        /// </summary>
        public override BattleMainManager.eState state
        {
            get
            {
                return BattleMainManager.eState.Main;
            }
        }
        /// <summary>
        /// With InitInConstructor true, proc runs right here and the process is already finished
        /// when it is pushed. This relies on s_battleMgr already being set when the object is
        /// constructed.
        /// </summary>
        public PROC_UnselectUnit(bool InitInConstructor, bool hideWithUpdateIcon = false)
        {
            this.m_HideWithUpdateIcon = hideWithUpdateIcon;
            if (InitInConstructor)
            {
                this.proc();
                this.m_localState = BattleMainManager.PROC_UnselectUnit.eLocalState.FinishedProc;
            }
            else
            {
                this.m_localState = BattleMainManager.PROC_UnselectUnit.eLocalState.UpdatingProc;
            }
        }
        /// <summary>
        /// Deferred path: the clean-up runs once on the first frame and the process then finishes.
        /// </summary>
        protected override void ExecLocal()
        {
            if (this.m_localState == BattleMainManager.PROC_UnselectUnit.eLocalState.UpdatingProc)
            {
                this.proc();
                this.m_localState = BattleMainManager.PROC_UnselectUnit.eLocalState.FinishedProc;
            }
        }
        /// <summary>
        /// Hides command, status, range, skill and detail UI. It then undoes the target's visuals
        /// before the current unit's, clears both from the manager, and finally switches selection
        /// back to objects.
        /// </summary>
        private void proc()
        {
            BattleMainManager.ProcessBase.s_battleMgr.HideRootCommandList();
            BattleMainManager.ProcessBase.s_battleMgr.HideUnitStatus();
            BattleMainManager.ProcessBase.s_battleMgr.HideTargetUnitStatus();
            BattleMainManager.ProcessBase.s_battleMgr.HideAttackRange(this.m_HideWithUpdateIcon);
            BattleMainManager.ProcessBase.s_battleMgr.HideMovableArea(this.m_HideWithUpdateIcon);
            BattleMainManager.ProcessBase.s_battleMgr.HideBattleAnimeIcon();
            // This is a numeric enum comparison, so the 3-way mark tween is played only for
            // hiddenUIMode values ordered before ThreeWayDL.
            if (BattleMainManager.ProcessBase.s_battleMgr.hiddenUIMode < ehiddenUIType.ThreeWayDL)
            {
                BattleMainManager.PlayTween(BattleMainManager.ProcessBase.s_battleMgr.m_3wayDLMark.gameObject, true, BattleMainManager.TWGRP_3wayDLMark);
            }
            BattleMainManager.ProcessBase.s_battleMgr.HideUnitDetailWindow();
            BattleMainManager.ProcessBase.s_battleMgr.HideSkillArea(this.m_HideWithUpdateIcon);
            BattleMainManager.ProcessBase.s_battleMgr.HideSkillInfoWindow(this.m_HideWithUpdateIcon);
            // The target's commander scale tween is stopped and its scale forced to one, so a
            // tween frozen mid-pulse does not leave the model enlarged.
            BattleUnit currentTargetUnit = BattleMainManager.ProcessBase.s_battleMgr.GetCurrentTargetUnit();
            if (currentTargetUnit != null)
            {
                currentTargetUnit.m_Commander.GetComponent<TweenScale>().Reset();
                currentTargetUnit.m_Commander.GetComponent<TweenScale>().enabled = false;
                currentTargetUnit.m_Commander.transform.localScale = Vector3.one;
                currentTargetUnit.ResetColor();
                // Icon alpha and target markers are touched only in Normal replay mode with no UI
                // hidden. The unit itself is deselected and cleared in every mode.
                if (BattleMainManager.ProcessBase.s_battleMgr.replayMode == BattleMainManager.eReplayMode.Normal && BattleMainManager.ProcessBase.s_battleMgr.hiddenUIMode == ehiddenUIType.None)
                {
                    BattleMainManager.ProcessBase.s_battleMgr.GetIconManager().SetAlpha(currentTargetUnit, 1f);
                    currentTargetUnit.SetTargetDisp(false, false);
                    BattleMainManager.ProcessBase.s_battleMgr.GetIconManager().SetTargetDisp(currentTargetUnit, false, false);
                }
                currentTargetUnit.SetSelected(false);
                BattleMainManager.ProcessBase.s_battleMgr.SetCurrentTargetUnit(null);
            }
            BattleUnit currentUnit = BattleMainManager.ProcessBase.s_battleMgr.GetCurrentUnit();
            if (currentUnit != null)
            {
                // The button light and the player mark sprite exist only for the local player's
                // units, so both are gated on the unit's userID matching the saved playerID.
                if (currentUnit.userID == LocalSaveDataManager.Instance.GetSystemData().playerID)
                {
                    BattleMainManager.ProcessBase.s_battleMgr.m_PlayerSettingController.UpdateButtonLight(currentUnit, false);
                }
                currentUnit.m_Commander.GetComponent<TweenScale>().Reset();
                currentUnit.m_Commander.GetComponent<TweenScale>().enabled = false;
                currentUnit.m_Commander.transform.localScale = Vector3.one;
                currentUnit.ResetColor();
                if (BattleMainManager.ProcessBase.s_battleMgr.replayMode == BattleMainManager.eReplayMode.Normal && BattleMainManager.ProcessBase.s_battleMgr.hiddenUIMode == ehiddenUIType.None)
                {
                    BattleMainManager.ProcessBase.s_battleMgr.GetIconManager().SetAlpha(currentUnit, 1f);
                }
                BattleMainManager.ProcessBase.s_battleMgr.GetIconManager().StopTweenAnime(currentUnit, true);
                if (currentUnit.userID == LocalSaveDataManager.Instance.GetSystemData().playerID)
                {
                    // m_PlayerMarkSprites is indexed by deckID. This stops the blink that
                    // PROC_OnClickMove starts and leaves the mark fully opaque.
                    BattleMainManager.ProcessBase.s_battleMgr.m_PlayerMarkSprites[currentUnit.deckID].GetComponent<TweenAlpha>().enabled = false;
                    BattleMainManager.ProcessBase.s_battleMgr.m_PlayerMarkSprites[currentUnit.deckID].alpha = 1f;
                }
                // Pending skill and target data are dropped, and battleTargetPos is reset to (-1,
                // -1).
                currentUnit.battleSkillParam = null;
                currentUnit.battleTargetPos = new Vector2(-1f, -1f);
                currentUnit.UnDispActMessage();
                BattleUnitIcon battleUnitIcon = BattleMainManager.ProcessBase.s_battleMgr.GetIconManager().Get(currentUnit.userID, currentUnit.deckID);
                battleUnitIcon.ResetMessage();
                currentUnit.SetSelected(false);
                BattleMainManager.ProcessBase.s_battleMgr.SetCurrentUnit(null);
                // This is the counterpart of the left-button tween played with true in SelectUnit.
                // It is skipped once the battle is finished.
                if (!BattleMainManager.ProcessBase.s_battleMgr.isFinished)
                {
                    BattleMainManager.PlayTween(BattleMainManager.ProcessBase.s_battleMgr.m_leftButtons2, false, BattleMainManager.TWGRP_L_Buttons2);
                }
                // The skill target falls back to the unit's own tile, so a later skill starts from
                // where the unit stands.
                currentUnit.skillTargetPos = currentUnit.GetGridPos();
            }
            BattleMainManager.ProcessBase.s_battleMgr.DeactiveExclamationEffect();
            BattleMainManager.ProcessBase.s_battleMgr.HideMessageHandle();
            if (this.m_HideWithUpdateIcon)
            {
                BattleMainManager.ProcessBase.s_battleMgr.GetUnitManager().SetAllBattleIconPosOffset(BattleMainManager.BATTLEICON_OFFSET_X);
            }
            // Taps go back to picking objects after the grid mode that PROC_OnClickMove turned on.
            BattleMainManager.ProcessBase.s_battleMgr.ChangeSelectionMode(BattleMainManager.eSelectionMode.Object);
        }
    }
    /// <summary>
    /// Enters tentative-move mode for the current unit. It relies on the base class for isFinished.
    /// </summary>
    private class PROC_OnClickMove : BattleMainManager.ProcessBase
    {
        public override BattleMainManager.eState state
        {
            get
            {
                return BattleMainManager.eState.WaitTentativeMove;
            }
        }
        public PROC_OnClickMove()
        {
        }
        protected override void Init()
        {
            // Shows the tiles the current unit can reach and moves the bottom buttons with false;
            // PROC_OnClickDestGrid plays the same group with true.
            BattleMainManager.ProcessBase.s_battleMgr.DispMovableArea(true, false);
            BattleMainManager.PlayTween(BattleMainManager.ProcessBase.s_battleMgr.m_bottomButtons, false, BattleMainManager.TWGRP_D_Buttons);
            BattleUnit currentUnit = BattleMainManager.ProcessBase.s_battleMgr.GetCurrentUnit();
            // Only the local player's mark sprite is reset and set blinking, and PROC_UnselectUnit
            // later disables that blink again.
            if (currentUnit != null && currentUnit.userID == LocalSaveDataManager.Instance.GetSystemData().playerID)
            {
                BattleMainManager.ProcessBase.s_battleMgr.m_PlayerMarkSprites[currentUnit.deckID].GetComponent<TweenAlpha>().Reset();
                BattleMainManager.ProcessBase.s_battleMgr.m_PlayerMarkSprites[currentUnit.deckID].GetComponent<TweenAlpha>().enabled = true;
            }
            // The own corps' towers are made unselectable and selection switches to Grid, so the
            // next tap is read as a destination tile and handled by PROC_OnClickDestGrid.
            BattleMainManager.ProcessBase.s_battleMgr.GetUnitManager().SelectionEnableCorpsTowers(BattleMainManager.ProcessBase.s_battleMgr.ownCorps, false);
            BattleMainManager.ProcessBase.s_battleMgr.ChangeSelectionMode(BattleMainManager.eSelectionMode.Grid);
        }
    }
    /// <summary>
    /// Handles a tap on a destination tile. It checks the tile, may ask the server to confirm a
    /// move through hidden enemies, then runs a camera focus followed by a move, and ends waiting
    /// for the move decision.
    /// </summary>
    private class PROC_OnClickDestGrid : BattleMainManager.ProcessBase
    {
        /// <summary>
        /// WaitTentativeMove is the first value, so it is the state of a fresh process until Init
        /// or a server reply changes it.
        /// </summary>
        private enum eLocalState
        {
            WaitTentativeMove,
            WaitMoveDecision,
            Finish,
            Error
        }
        private BattleMainManager.PROC_OnClickDestGrid.eLocalState m_localState;

        /// <summary>
        /// Stays null until SetMoveState runs; ExecLocal does nothing while it is null, which
        /// covers the time spent waiting for the Setact reply.
        /// </summary>
        private BattleMainManager.ProcessBase m_moveProc;

        private Vector2 m_touchPos;

        private Vector2 m_gridPos;

        /// <summary>
        /// Camera focus on the unit's starting tile, run to completion before m_moveProc is
        /// stepped.
        /// </summary>
        private BattleMainManager.ProcessBase m_focusProcBefore;

        private BattleUnit m_unit;

        /// <summary>
        /// Filled through the ref argument of IsCollideInvisibleEnemyToDestGrid and sent with the
        /// Setact request.
        /// </summary>
        private RDHTypes.TrackData[] m_tracks;
        /// <summary>
        /// Error reports WaitTentativeMove, so the manager stays in destination-picking mode. Every
        /// other local state reports WaitMoveUnit.
        /// </summary>
        public override BattleMainManager.eState state
        {
            get
            {
                if (this.m_localState == BattleMainManager.PROC_OnClickDestGrid.eLocalState.Error)
                {
                    return BattleMainManager.eState.WaitTentativeMove;
                }
                return BattleMainManager.eState.WaitMoveUnit;
            }
        }
        /// <summary>
        /// WaitMoveDecision counts as finished, so this process ends as soon as the move completes
        /// or the unit's own tile is tapped. The follow-up is left to the pushed
        /// PROC_WaitAfterMove.
        /// </summary>
        public override bool isFinished
        {
            get
            {
                return this.m_localState == BattleMainManager.PROC_OnClickDestGrid.eLocalState.Error || this.m_localState == BattleMainManager.PROC_OnClickDestGrid.eLocalState.Finish || this.m_localState == BattleMainManager.PROC_OnClickDestGrid.eLocalState.WaitMoveDecision;
            }
        }
        /// <summary>
        /// The tap position is captured when the process is created rather than in Init, so Init
        /// uses the touch that created it.
        /// </summary>
        public PROC_OnClickDestGrid()
        {
            this.m_touchPos = UICamera.currentTouch.pos;
        }
        /// <summary>
        /// Converts the stored tap to a grid position and acts on it. A movable tile starts a move
        /// (after a server check in some cases), the unit's own tile skips to the move decision,
        /// and any other tile is an error.
        /// </summary>
        protected override void Init()
        {
            Vector2 vector = this.m_touchPos;
            this.m_gridPos = BattleMainManager.ProcessBase.s_battleMgr.m_GridManager.ScreenPosToGridPos(vector);
            this.m_unit = BattleMainManager.ProcessBase.s_battleMgr.GetCurrentUnit();
            BattleMainManager.PlayTween(BattleMainManager.ProcessBase.s_battleMgr.m_bottomButtons, true, BattleMainManager.TWGRP_D_Buttons);
            // In the tutorial the tapped tile is ignored, and the destination is the unit's tile
            // plus a scripted offset chosen by turn count.
            if (TutorialMainManager.Instance != null)
            {
                Vector2 gridPos = BattleMainManager.ProcessBase.s_battleMgr.GetCurrentUnit().GetGridPos();
                int num = 0;
                int num2 = 0;
                // West flips the sign of both offsets. With offsets of 2 and -1 and West as own
                // corps, a unit on (5,5) would be sent to (3,6).
                int num3 = 1;
                if (BattleMainManager.ProcessBase.s_battleMgr.ownCorps == BattleUtil.eCorps.West)
                {
                    num3 = -1;
                }
                // Only turns 1 and 3 have offsets. On any other turn both stay 0, so the
                // destination becomes the unit's own tile.
                switch (BattleMainManager.ProcessBase.s_battleMgr.turnCount)
                {
                    case 1:
                        num = TutorialMainManager.STATIC_BATTLE01_EASTTURN01_MOVE_OFFSET_X * num3;
                        num2 = TutorialMainManager.STATIC_BATTLE01_EASTTURN01_MOVE_OFFSET_Y * num3;
                        break;
                    case 3:
                        num = TutorialMainManager.STATIC_BATTLE01_EASTTURN02_MOVE_OFFSET_X * num3;
                        num2 = TutorialMainManager.STATIC_BATTLE01_EASTTURN02_MOVE_OFFSET_Y * num3;
                        break;
                    case 5:
                    case 7:
                        break;
                }
                this.m_gridPos.x = gridPos.x + (float)num;
                this.m_gridPos.y = gridPos.y + (float)num2;
            }
            if (BattleMainManager.ProcessBase.s_battleMgr.IsMovableGrid(this.m_gridPos))
            {
                // Only when regulation environment is 1 and the battle is not against the CPU is
                // the path checked for hidden enemies. Other cases move straight away.
                if (BattleEntryInfo.regulation.environment == 1 && !BattleEntryInfo.vsCPU)
                {
                    // A collision means the move must be confirmed by the server. KickSetAct sends
                    // the collected tracks, and the reply later calls SetMoveState(true).
                    if (this.m_unit.IsCollideInvisibleEnemyToDestGrid(this.m_gridPos, ref this.m_tracks))
                    {
                        this.KickSetAct();
                    }
                    else
                    {
                        this.SetMoveState(false);
                    }
                }
                else
                {
                    this.SetMoveState(false);
                    if (TutorialMainManager.Instance != null)
                    {
                        TutorialMainManager.Instance.HideCircleScope(true);
                    }
                }
            }
            else
            {
                // Tapping the unit's own tile counts as staying in place. No move process is made,
                // and PROC_WaitAfterMove is pushed directly.
                if (this.m_unit != null && this.m_unit.GetGridPos() == this.m_gridPos)
                {
                    this.m_localState = BattleMainManager.PROC_OnClickDestGrid.eLocalState.WaitMoveDecision;
                    BattleMainManager.ProcessBase.s_battleMgr.PushProc(new BattleMainManager.PROC_WaitAfterMove());
                    if (TutorialMainManager.Instance != null)
                    {
                        TutorialMainManager.Instance.gotoNextState();
                        return;
                    }
                }
                else
                {
                    // Outside the tutorial an invalid tile ends selection. The unselect is built
                    // with InitInConstructor true, so it runs immediately with icon updating, and
                    // the turn UI comes back.
                    if (TutorialMainManager.Instance == null)
                    {
                        this.m_localState = BattleMainManager.PROC_OnClickDestGrid.eLocalState.Error;
                        BattleMainManager.ProcessBase.s_battleMgr.PushProc(new BattleMainManager.PROC_UnselectUnit(true, true));
                        BattleMainManager.ProcessBase.s_battleMgr.DispTurnUI();
                        return;
                    }
                    // In the tutorial the error state is set but the unit stays selected, and
                    // state reports WaitTentativeMove so another tile can be picked.
                    this.m_localState = BattleMainManager.PROC_OnClickDestGrid.eLocalState.Error;
                }
            }
        }
        /// <summary>
        /// Creating m_moveProc here is what lets ExecLocal start. The camera first focuses on the
        /// starting tile, then PROC_MoveUnit moves the unit with forceFollow set and the given
        /// collision flag.
        /// </summary>
        private void SetMoveState(bool collideEnemy)
        {
            this.m_focusProcBefore = new BattleMainManager.PROC_GridFocusing(this.m_unit.GetGridPos(), 0.5f, BattleMainManager.UNIT_CENTERING_SEC, BattleMainManager.UNIT_CENTERING_SEC);
            this.m_moveProc = new BattleMainManager.PROC_MoveUnit(this.m_unit, this.m_gridPos, collideEnemy, true);
            BattleMainManager.ProcessBase.s_battleMgr.HideUnitStatus(false, false);
            BattleMainManager.ProcessBase.s_battleMgr.HideDecideCancelCommand();
            this.m_unit.ResetColor();
        }
        /// <summary>
        /// Builds the response object from a fixed JSON string and passes it straight to
        /// HitEnemyCallback, with no server round trip.
        /// </summary>
        private void KickHitEnemy()
        {
            RDHBattleHitenemy netInstance = new RDHBattleHitenemy("{\"serverTime\":\"09/18/2013 20:49:38\",\"serverVersion\":0,\"resultCode\":0}", string.Empty);
            this.HitEnemyCallback(netInstance);
        }
        private void HitEnemyCallback(RDHBase rdBase)
        {
            if (rdBase.IsErrorHappened())
            {
            }
            RDHBattleHitenemy rDHBattleHitenemy = (RDHBattleHitenemy)rdBase;
            GameServer.eResult eResult = (GameServer.eResult)rDHBattleHitenemy.resultCode;
            eResult = GameServer.eResult.SUCCESS;
            switch (eResult)
            {
                case GameServer.eResult.SUCCESS:
                    {
                        this.KickSetAct();
                        return;
                    }
                case GameServer.eResult.BATTLE_ALREADY_HIT_THE_ENEMY:
                    {
                        this.GetTurnInfo();
                        return;
                    }
                case GameServer.eResult.BATTLE_FIELD_ENTRY_CLOSEED:
                    {
                        BattleMainManager.ProcessBase.s_battleMgr.FinishBattle();
                        return;
                    }
            }
            this.Abort();
        }
        /// <summary>
        /// Abort runs first, so the unit's pending move is cancelled and its icon realigned before
        /// the unselect is pushed and fresh turn info is requested.
        /// </summary>
        private void GetTurnInfo()
        {
            this.Abort();
            BattleMainManager.ProcessBase.s_battleMgr.PushProc_UnSelectUnit(true);
            BattleMainManager.ProcessBase.s_battleMgr.m_confirmUpdate = true;
            BattleMainManager.ProcessBase.s_battleMgr.GetTurnInfo();
        }
        /// <summary>
        /// Sends a Setact request with act 0, the destination tile, the collected tracks and the
        /// current turn. BattleSetActCallback receives the reply.
        /// </summary>
        private void KickSetAct()
        {
            RDHTypes.ActData actData = new RDHTypes.ActData();
            actData.act = 0;
            // The float grid coordinates are cut to ints, so (3.0, 7.0) is sent as x=3, y=7.
            actData.x = (int)this.m_gridPos.x;
            actData.y = (int)this.m_gridPos.y;
            GameServer.Callback callback = new GameServer.Callback(this.BattleSetActCallback);
            int deckID = this.m_unit.deckID;
            int battleFieldId = BattleEntryInfo.battleFieldId;
            RDHTypes.TrackData[] tracks = this.m_tracks;
            RDHTypes.ActData act = actData;
            int turn = this.turn;
            int retry = 1;
            // These three result codes are passed along with the request. The callback below
            // handles the first two by name, and BATTLE_TURN_ENDED falls into its default branch.
            List<GameServer.eResult> list = new List<GameServer.eResult>();
            list.Add(GameServer.eResult.BATTLE_FIELD_ENTRY_CLOSEED);
            list.Add(GameServer.eResult.BATTLE_UNIT_MOVE_FAILED);
            list.Add(GameServer.eResult.BATTLE_TURN_ENDED);
            GameServer.Battle.Setact(callback, deckID, battleFieldId, tracks, act, turn, (GameServer.eRetry)retry, list);
        }
        /// <summary>
        /// Continues the move only on SUCCESS. A network error is reported to the manager and
        /// leaves this process waiting with no move process.
        /// </summary>
        public void BattleSetActCallback(RDHBase rdBase)
        {
            if (rdBase.IsErrorHappened())
            {
                BattleMainManager.ProcessBase.s_battleMgr.SetError(rdBase.GetNetErrorMsg());
                return;
            }
            RDHTypes.TrackData[] tracks = null;
            RDHBattleSetact rDHBattleSetact = (RDHBattleSetact)rdBase;
            tracks = rDHBattleSetact.tracks;
            GameServer.eResult eResult = (GameServer.eResult)rDHBattleSetact.resultCode;
            switch (eResult)
            {
                case GameServer.eResult.SUCCESS:
                    {
                        // Earlier hit info and actions are cleared before any tracks returned by
                        // the server are applied. The move is then started with collideEnemy true.
                        this.m_unit.ClearHitInfo();
                        this.m_unit.CancelAction();
                        if (tracks != null)
                        {
                            this.m_unit.SetHitAfterTracks(tracks);
                        }
                        this.SetMoveState(true);
                        return;
                    }
                case GameServer.eResult.BATTLE_UNIT_MOVE_FAILED:
                    {
                        this.GetTurnInfo();
                        return;
                    }
                case GameServer.eResult.BATTLE_FIELD_ENTRY_CLOSEED:
                    {
                        BattleMainManager.ProcessBase.s_battleMgr.FinishBattle();
                        return;
                    }
                // Any other result code, including BATTLE_TURN_ENDED, aborts the process.
                default:
                    {
                        this.Abort();
                        return;
                    }
            }
        }
        /// <summary>
        /// Each frame it steps the focus process until it finishes and then steps the move. When
        /// the move ends it sets WaitMoveDecision, which finishes this process.
        /// </summary>
        protected override void ExecLocal()
        {
            if (this.m_moveProc == null)
            {
                return;
            }
            if (!this.m_focusProcBefore.isFinished)
            {
                this.m_focusProcBefore.Exec();
                return;
            }
            if (this.m_moveProc.isFinished)
            {
                this.m_localState = BattleMainManager.PROC_OnClickDestGrid.eLocalState.WaitMoveDecision;
                // A move that was force-stopped ends in WaitMoveDecision with no after-move
                // process pushed and no tutorial advance.
                if (!((BattleMainManager.PROC_MoveUnit)this.m_moveProc).IsForceStop())
                {
                    // The after-move prompt and colour blink happen only in live play (replayMode None).
                    if (BattleMainManager.ProcessBase.s_battleMgr.replayMode == BattleMainManager.eReplayMode.None)
                    {
                        BattleMainManager.ProcessBase.s_battleMgr.PushProc(new BattleMainManager.PROC_WaitAfterMove());
                        this.m_unit.StartColorTween();
                    }
                    if (TutorialMainManager.Instance != null)
                    {
                        TutorialMainManager.Instance.gotoNextState();
                    }
                }
            }
            else
            {
                this.m_moveProc.Exec();
            }
        }
        /// <summary>
        /// The grid position is read before CancelMoving, so icon offsets are recomputed for both
        /// the tile the unit was on and the tile it is on after cancelling.
        /// </summary>
        public override void Abort()
        {
            base.Abort();
            Vector2 gridPos = this.m_unit.GetGridPos();
            this.m_unit.CancelMoving();
            BattleMainManager.ProcessBase.s_battleMgr.SetOffsetBattleIcon_TargetPos(this.m_unit, gridPos, BattleMainManager.BATTLEICON_OFFSET_X);
            BattleMainManager.ProcessBase.s_battleMgr.SetOffsetBattleIcon_TargetPos(this.m_unit, this.m_unit.GetGridPos(), BattleMainManager.BATTLEICON_OFFSET_X);
        }
    }
    /// <summary>
    /// Sets up an attack on a target in range without moving. It marks and focuses the target,
    /// faces the attacker toward it, and then shows the decide/cancel commands.
    /// </summary>
    private class PROC_NoMoveAttackEnemy : BattleMainManager.ProcessBase
    {
        private enum eLocalState
        {
            WaitUnitCentering,
            WaitCommand
        }
        private BattleMainManager.PROC_NoMoveAttackEnemy.eLocalState m_localState;

        private BattleUnit m_unit;

        private BattleUnit m_target;

        private BattleMainManager.ProcessBase m_focusProc;
        public override bool isFinished
        {
            get
            {
                return this.m_localState == BattleMainManager.PROC_NoMoveAttackEnemy.eLocalState.WaitCommand;
            }
        }
        public override BattleMainManager.eState state
        {
            get
            {
                return BattleMainManager.eState.WaitAttackDecision;
            }
        }
        public PROC_NoMoveAttackEnemy(BattleUnit unit, BattleUnit target)
        {
            this.m_unit = unit;
            this.m_target = target;
        }
        protected override void Init()
        {
            // Sets the manager-wide m_NoMoveAttack flag. This process never clears it.
            BattleMainManager.ProcessBase.s_battleMgr.m_NoMoveAttack = true;
            this.m_target.SetTargetDisp(true);
            BattleMainManager.ProcessBase.s_battleMgr.ChangeSelectionMode(BattleMainManager.eSelectionMode.UnitOnAttackRange);
            BattleMainManager.ProcessBase.s_battleMgr.DispAttackRange(false);
            BattleMainManager.ProcessBase.s_battleMgr.GetIconManager().SetTargetDisp(this.m_target, true, true);
            BattleMainManager.ProcessBase.s_battleMgr.SetCurrentTargetUnit(this.m_target);
            BattleMainManager.ProcessBase.s_battleMgr.SetDispWithoutTarget(this.m_target, 0f);
            BattleMainManager.ProcessBase.s_battleMgr.DispUnitStatus(this.m_unit, false);
            BattleMainManager.ProcessBase.s_battleMgr.DispTargetUnitStatus(this.m_target, true);
            BattleMainManager.ProcessBase.s_battleMgr.DispBattleAnimeIcon();
            BattleMainManager.PlayTween(BattleMainManager.ProcessBase.s_battleMgr.m_3wayDLMark.gameObject, false, BattleMainManager.TWGRP_3wayDLMark);
            // The facing is worked out from background-space positions, target minus attacker, so
            // the attacker turns toward the target.
            Vector2 vector = BattleMainManager.ProcessBase.s_battleMgr.m_GridManager.GridPosToBGPos(this.m_target.GetGridPos()) - BattleMainManager.ProcessBase.s_battleMgr.m_GridManager.GridPosToBGPos(this.m_unit.GetGridPos());
            this.m_unit.SetDirection(GridManager.GetDirection(vector));
            BattleMainManager.ProcessBase.s_battleMgr.GetCurrentTargetUnit().PlaySelectSe();
            // The camera centres on the target, not on the attacking unit.
            this.m_focusProc = new BattleMainManager.PROC_GridFocusing(BattleMainManager.ProcessBase.s_battleMgr.GetCurrentTargetUnit().GetGridPos(), 0.5f, BattleMainManager.UNIT_CENTERING_SEC, BattleMainManager.UNIT_CENTERING_SEC);
            this.m_localState = BattleMainManager.PROC_NoMoveAttackEnemy.eLocalState.WaitUnitCentering;
        }
        /// <summary>
        /// Only WaitUnitCentering does work. Once the focus finishes it shows the decide/cancel
        /// list and the bottom buttons, and moves to WaitCommand, which is finished.
        /// </summary>
        protected override void ExecLocal()
        {
            BattleMainManager.PROC_NoMoveAttackEnemy.eLocalState eLocalState = this.m_localState;
            if (eLocalState != BattleMainManager.PROC_NoMoveAttackEnemy.eLocalState.WaitUnitCentering)
            {
                return;
            }
            if (this.m_focusProc == null)
            {
                return;
            }
            if (this.m_focusProc.isFinished)
            {
                BattleMainManager.ProcessBase.s_battleMgr.DispDecideCancelCommand(true, true, BattleMainManager.TWGRP_DecideCancelCommandList_UP);
                BattleMainManager.PlayTween(BattleMainManager.ProcessBase.s_battleMgr.m_bottomButtons, true, BattleMainManager.TWGRP_D_Buttons);
                this.m_localState = BattleMainManager.PROC_NoMoveAttackEnemy.eLocalState.WaitCommand;
                return;
            }
            this.m_focusProc.Exec();
        }
    }
    private partial class PROC_MoveUnit : BattleMainManager.ProcessBase
    {
        private BattleUnit m_unit;

        private BattleMainManager.PROC_MoveUnit.eLocalState m_localState;

        private BattleMainManager.ProcessBase m_focusProc;

        private Vector2 m_destPos;

        private Vector2 m_endPos;

        private float m_stateCnt;

        private float m_waitCnt;

        /// <summary>
        /// Set only by the track-based constructor; the other constructors leave it null, so Init
        /// then sets no facing.
        /// </summary>
        private RDHTypes.TrackData[] m_tracks;

        private bool m_forceFollow;

        private bool m_forceStop;

        private bool m_collideEnemy;
        /// <summary>
        /// Looks the unit up by user and deck and starts with no collision flag.
        /// </summary>
        public PROC_MoveUnit(int userID, int deckID, Vector2 gridPos, bool forceFollow = false)
        {
            this.m_unit = BattleMainManager.ProcessBase.s_battleMgr.GetUnit(userID, deckID);
            this.m_destPos = gridPos;
            this.m_localState = BattleMainManager.PROC_MoveUnit.eLocalState.WaitMoving;
            this.m_forceFollow = forceFollow;
            this.m_collideEnemy = false;
        }
        /// <summary>
        /// Takes the unit directly. PROC_OnClickDestGrid uses this form with forceFollow true.
        /// </summary>
        public PROC_MoveUnit(BattleUnit unit, Vector2 gridPos, bool collideEnemy, bool forceFollow = false)
        {
            this.m_unit = unit;
            this.m_destPos = gridPos;
            this.m_localState = BattleMainManager.PROC_MoveUnit.eLocalState.WaitMoving;
            this.m_forceFollow = forceFollow;
            this.m_collideEnemy = collideEnemy;
        }
        /// <summary>
        /// The destination is the last track entry, so the array must hold at least one entry. For
        /// tracks (3,4),(4,4),(5,4) the destination is (5,4).
        /// </summary>
        public PROC_MoveUnit(int userID, int deckID, RDHTypes.TrackData[] tracks, bool collideEnemy)
        {
            this.m_unit = BattleMainManager.ProcessBase.s_battleMgr.GetUnit(userID, deckID);
            this.m_tracks = tracks;
            this.m_destPos = new Vector2((float)tracks[tracks.Length - 1].x, (float)tracks[tracks.Length - 1].y);
            this.m_localState = BattleMainManager.PROC_MoveUnit.eLocalState.WaitMoving;
            this.m_forceFollow = false;
            this.m_collideEnemy = collideEnemy;
            // The tracks are also stored on the unit's current action, so the unit holds the same
            // path as this process.
            this.m_unit.currentAction.tracks = tracks;
        }
        /// <summary>
        /// A destination under half a tile away finishes the move at once. Otherwise the unit is
        /// faced along its first track step, its members are deployed, and its icon is hidden while
        /// it moves.
        /// </summary>
        protected override void Init()
        {
            Vector2 vector = this.m_destPos - this.m_unit.GetGridPos();
            // Grid positions are whole tiles, so only the unit's own tile falls below 0.5. From
            // (2,3) to (2,3) the length is 0, while (2,4) gives 1.
            if (vector.magnitude < 0.5f)
            {
                this.m_localState = BattleMainManager.PROC_MoveUnit.eLocalState.FinishedMoving;
                return;
            }
            // At least two entries are needed for a direction. The facing comes from the
            // background-space step from tracks[0] to tracks[1].
            if (this.m_tracks != null && this.m_tracks.Length > 1)
            {
                Vector2 vector2 = BattleMainManager.ProcessBase.s_battleMgr.GetGridManager().GridPosToBGPos(new Vector2((float)this.m_tracks[1].x, (float)this.m_tracks[1].y)) - BattleMainManager.ProcessBase.s_battleMgr.GetGridManager().GridPosToBGPos(new Vector2((float)this.m_tracks[0].x, (float)this.m_tracks[0].y));
                this.m_unit.SetDirection(GridManager.GetDirection(vector2));
            }
            bool flag = this.m_unit.DeployMembers();
            if (!flag)
            {
            }
            this.m_localState = BattleMainManager.PROC_MoveUnit.eLocalState.WaitDeploying;
            // Alpha 0 hides the unit's battle icon for the move, and PROC_UnselectUnit sets it
            // back to 1.
            BattleMainManager.ProcessBase.s_battleMgr.GetIconManager().SetAlpha(this.m_unit, 0f);
            // In the tutorial the background panel is enabled and NoClipAdjust is cleared on the
            // grid manager.
            if (TutorialMainManager.Instance != null)
            {
                BattleMainManager.ProcessBase.s_battleMgr.m_bgPanel.enabled = true;
                BattleMainManager.ProcessBase.s_battleMgr.GetGridManager().NoClipAdjust = false;
            }
        }
    }
}
