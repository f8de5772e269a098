/*
 * Runs the steps of a battle attack as separate processes that BattleMainManager steps frame by
 * frame: confirming an attack with the server, playing the attack, playing a death or
 * structure-fall scene, and preparing skill data. Each process class keeps a small local state
 * enum, moves it forward in ExecLocal, and reports isFinished once it reaches its finished value.
 * PROC_OnClickDecideAttack sends the chosen action through the tutorial, CPU or server Setact path
 * and reacts to the result code in BattleSetActCallback. PROC_AttackToTarget and PROC_DeadAnime
 * wait on unit and animation state and can be cut short by the fast-forward input. PROC_UseSkill's
 * constructors turn server hit data into per-target damage, deadly-blow and prevent-state arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleMainManager : MonoBehaviour
{ 
	private partial class PROC_SelectTargetUnit : ProcessBase
	{
		public override eState state
		{
			get
			{
				// While m_attackEnable is set, this process reports WaitAttackDecision instead of
				// the base state.
				return m_attackEnable? eState.WaitAttackDecision : base.state;
			}
		}
	};
	/// <summary>
	/// Confirms an attack after the player picks a target: hides selection UI, sends the action,
	/// and waits for the reply in BattleSetActCallback before it reports finished.
	/// </summary>
	private class PROC_OnClickDecideAttack : ProcessBase
	{
		private enum eLocalState
		{
			Confirm,
			WaitAttacking,
			Error,
			FinishedAttacking,
		};

		/// <summary>
		/// Starts in Confirm, which neither ExecLocal nor isFinished acts on, so the process stays
		/// open until the callback or the debug path changes the state.
		/// </summary>
		public PROC_OnClickDecideAttack(BattleUnit unit, BattleUnit target)
		{
			m_localState = eLocalState.Confirm;
			m_unit = unit;
			m_target = target;
		}

		/// <summary>
		/// Runs once: tears down the target-selection UI first so no status or range panels stay on
		/// screen while the request is pending.
		/// </summary>
		protected override void Init()
		{
			s_battleMgr.HideDecideCancelCommand();
			s_battleMgr.HideAttackRange();
			s_battleMgr.HideUnitStatus();
			m_target.CallUpMembers();
			m_target.SetTargetDisp(false);
			s_battleMgr.GetIconManager().SetTargetDisp(m_target, false);
			s_battleMgr.HideTargetUnitStatus(false);

			s_battleMgr.m_NoMoveAttack = false;
			// In a tutorial only the tutorial state advances here; the request below is still
			// sent.
			if (TutorialMainManager.Instance != null)
			{
				TutorialMainManager.Instance.gotoNextState();
			}
			else
			{
				// Debug mode against a human opponent attacks locally with no request to the
				// server and finishes the process at once, skipping all Setact handling.
				if (BattleMainManager.debugBattleMode)
				{
					if (BattleEntryInfo.vsCPU == false)
					{
						m_localState = eLocalState.FinishedAttacking;
						m_unit.Attack(m_target, m_target.GetGridPos(), UnityEngine.Random.Range(0, TWGRP_StateWnd));
						s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);
						s_battleMgr.PushProc(new PROC_UnselectUnit(true, true));
						s_battleMgr.DispTurnUI();
						s_battleMgr.SetPlayerCommandable(m_unit, false);
						s_battleMgr.GetIconManager().StopTweenAnime(m_unit);

						return;
					}
				}
			}
			// The attack is queued on the unit before the Setact call, since the calls below read
			// the track and act data from the current unit's currentAction.
			m_unit.RequestAttack(m_target);
			{
				// One of three routes is chosen, and each route reports back through
				// BattleSetActCallback: tutorial first, then vs CPU, then the real server.
				if (TutorialMainManager.Instance != null) 
					Tutorial_Setact(
						BattleSetActCallback,
						s_battleMgr.playerID,
						m_unit.deckID,
						BattleEntryInfo.battleFieldId,
						s_battleMgr.GetCurrentUnit().currentAction.tracks,
						s_battleMgr.GetCurrentUnit().currentAction.act,
						turn
						);
				else
				{
					if (BattleEntryInfo.vsCPU)
						s_battleMgr.VSCPU_Setact(
						BattleSetActCallback,
						s_battleMgr.playerID,
						m_unit.deckID,
						BattleEntryInfo.battleFieldId,
						s_battleMgr.GetCurrentUnit().currentAction.tracks,
						s_battleMgr.GetCurrentUnit().currentAction.act,
						turn
							);
					else
					{
						// The four result codes passed in the list are exactly the ones the
						// callback's switch handles by name.
						GameServer.Battle.Setact(
								BattleSetActCallback,	// Callback
								m_unit.deckID,		// デッキID
								BattleEntryInfo.battleFieldId,	// 戦場ID
								s_battleMgr.GetCurrentUnit().currentAction.tracks, // トラック
								s_battleMgr.GetCurrentUnit().currentAction.act,	// アクト
								turn, // ターン番号,
								GameServer.eRetry.DialogRetry,
								new List<GameServer.eResult>() 
								{
									GameServer.eResult.BATTLE_FIELD_ENTRY_CLOSEED,
									GameServer.eResult.BATTLE_UNIT_MOVE_FAILED,
									GameServer.eResult.BATTLE_SKILL_POINT_SHORTAGE,
									GameServer.eResult.BATTLE_TURN_ENDED,
								}
								);

						// Only the server route turns on the loading indicator, but the callback
						// turns it off for every route.
						LoadingIndicater.Instance.Activate(true);	// 通信エフェクト生成
					}
				}
			}
		}

		/// <summary>
		/// Handles the Setact reply. A network error is passed to SetError and leaves the local
		/// state untouched, so this process does not report finished from that branch.
		/// </summary>
		public void BattleSetActCallback(RDHBase rdBase)
		{
			LoadingIndicater.Instance.Deactivate();	// 通信エフェクト破棄

			if (rdBase.IsErrorHappened())
			{
				s_battleMgr.SetError(rdBase.GetNetErrorMsg());
			}
			else
			{
				RDHBattleSetact rd = (RDHBattleSetact)rdBase;
                // The raw resultCode is cast to the enum once and used both for the debug text and
                // for the switch.
                GameServer.eResult resultCode = (GameServer.eResult)rd.resultCode;

				// デバッグ表示
				{
					// Builds one log string with the result code and, for each ActResult, the
					// player id, damage, max HP and remaining HP.
					string index = string.Empty;
					index += "BattleSetActCallback\n";
					index += "リザルトコード " + rd.resultCode.ToString() + ":" + resultCode.ToDebugString() + "\n";
					if (rd.actResult != null)
					{
						foreach (RDHTypes.ActResult actResult in rd.actResult)
						{
							index += "対象プレイヤーID:" + actResult.playerId.ToString() + "\n";
							index += "　　ダメージ:" + actResult.damage.ToString() + "\n";
							index += "　　MAX兵力:" + actResult.hp.ToString() + "\n";
							index += "　　残り兵力:" + actResult.remainHp.ToString() + "\n";
						}
					}
					else
					{
						index += "actResult is null\n";
					}
					Debug.Log(index);
				}

				// 通信ACTリザルトコード別の処理
				m_localState = eLocalState.FinishedAttacking;
				// The state is set to FinishedAttacking before the switch so that every case ends
				// the process unless it sets another state, as the move-failed case does.
				switch (resultCode)
				{
					// The battlefield has closed, so the battle is ended instead of the attack
					// being applied.
					case GameServer.eResult.BATTLE_FIELD_ENTRY_CLOSEED:
					{
						// 戦場が終了しているのリザルト
						s_battleMgr.FinishBattle();
						return;
					}
					// Success marks the unit as having both moved and acted, returns input to grid
					// selection, and removes the unit from the commandable set.
					case GameServer.eResult.SUCCESS:
					{
						// 戦場進行可能リザルト

						// 移動
						m_unit.enteredMove = true;
						m_unit.enteredAction = true;
						s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);
						s_battleMgr.PushProc(new PROC_UnselectUnit(false, true));
						s_battleMgr.DispTurnUI();
						s_battleMgr.SetPlayerCommandable(m_unit, false);
						s_battleMgr.GetIconManager().StopTweenAnime(m_unit);

						// Only games against a human save here; regulation environment 1 also
						// refreshes the visible map for the player's corps, and rule 2 turns off
						// tower selection.
						if (BattleEntryInfo.vsCPU == false)
							s_battleMgr.Save(false);
						if (BattleEntryInfo.regulation.environment == 1)
							s_battleMgr.UpdateVisibleMap(s_battleMgr.ownCorps);
						if (BattleEntryInfo.regulation.rule == 2)
							s_battleMgr.GetUnitManager().SelectionEnableTowers(false);
						return;
					}
					// Move failure switches to Error so ExecLocal polls the confirm window; in a
					// tutorial no window is opened and the move is aborted straight away.
					case GameServer.eResult.BATTLE_UNIT_MOVE_FAILED:
					{
						// 移動に失敗しているのリザルト
						m_localState = eLocalState.Error;

						if (TutorialMainManager.Instance == null)
						{
							CommonBlackBoardController bbc = CommonBlackBoardController.Instance;
							bbc.Disp(clsCommonDefine.eLayer.NguiHeightGame);
							ConfirmWindow.Instance.SetSubTitle(GameMessage.eID.BattleOverlappedPos);
							ConfirmWindow.Instance.SetText(GameMessage.eID.BattleConfirmOverlappedPos);
							ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
							ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
							ConfirmWindow.Instance.Open();
						}
						else
							Abort();
						return;
					}
					case GameServer.eResult.BATTLE_TURN_ENDED:
					case GameServer.eResult.BATTLE_SKILL_POINT_SHORTAGE:
					// Turn-ended, skill-point shortage and any code not handled above all cancel
					// the move through Abort.
					default:
					{
						Abort();
						return;
					}
				}
			}
		}

		/// <summary>
		/// Acts only in the Error state and polls the confirm window every frame; as long as there
		/// is no yes or no answer, it keeps waiting.
		/// </summary>
		protected override void ExecLocal()
		{
			switch (m_localState)
			{
				case eLocalState.Error:
				{
					switch (ConfirmWindow.Instance.GetAnswer())
					{
						case ConfirmWindow.eAnswer.eYes:
						{
							// エラーを止めてバトルの流れは中断
							Abort();

							ConfirmWindow.Instance.Close();
							CommonBlackBoardController.Instance.Hide();
							m_localState = eLocalState.FinishedAttacking;

							// エラー起きたら戻すようにしないと
							s_battleMgr.m_notConfirm = true;
							s_battleMgr.m_noChangeTurnEff = true;		// 見切れターン進行はしていないので
							s_battleMgr.GetTurnInfo();
						}
						break;
						// A No answer cancels and closes the window, but unlike Yes it does not
						// set the flags or request turn info.
						case ConfirmWindow.eAnswer.eNo:
						{
							// エラーを止めてバトルの流れは中断
							Abort();

							ConfirmWindow.Instance.Close();
							CommonBlackBoardController.Instance.Hide();
							m_localState = eLocalState.FinishedAttacking;
						}
						break;
					}
				}
				break;
			}
		}

		/// <summary>
		/// Cancels the planned move and returns to grid selection with the same UI calls as the
		/// success path, except that the unit is unselected with PROC_UnselectUnit(true, true).
		/// </summary>
		public override void Abort()
		{
			// 移動予定をキャンセル
			base.Abort();
			s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);
			s_battleMgr.PushProc(new PROC_UnselectUnit(true, true));
			s_battleMgr.DispTurnUI();
			s_battleMgr.SetPlayerCommandable(m_unit, false);
			s_battleMgr.GetIconManager().StopTweenAnime(m_unit);

			// 歯抜けバグ対策

			if ((TutorialMainManager.Instance == null))
			{
				// The grid position is read before CancelMoving so the icon can be offset at both
				// the old and the restored position.
				Vector2 gridPos = m_unit.GetGridPos();
				m_unit.CancelMoving();		// 移動キャンセルを実行
				s_battleMgr.SetOffsetBattleIcon_TargetPos(m_unit, gridPos, BATTLEICON_OFFSET_X);	// 座標ずれはないので無駄かもしれないが
				s_battleMgr.SetOffsetBattleIcon_TargetPos(m_unit, m_unit.GetGridPos(), BATTLEICON_OFFSET_X);	// 座標ずれをなくす
			}
		}

		/// <summary>
		/// Reports WaitAttack for the whole life of the process, whatever the local state.
		/// </summary>
		public override eState state
		{
			get
			{
				return eState.WaitAttack;
			}
		}

		public override bool isFinished
		{
			get
			{
				return m_localState == eLocalState.FinishedAttacking;
			}
		}

		/// <summary>
		/// The acting unit and the target chosen in the constructor, used by Init, the callback and
		/// Abort.
		/// </summary>
		private BattleUnit m_unit;
		private BattleUnit m_target;
		private eLocalState m_localState;
	};
	/// <summary>
	/// Plays one attack from the server's ActResult: deploys the attacker if needed, runs the
	/// attack, waits for the unit to go idle and be called back, then may show a blocked-counter
	/// message on the target.
	/// </summary>
	private class PROC_AttackToTarget : ProcessBase
	{
		private enum eLocalState
		{
			WaitDeploying,
			WaitAttacking,
			WaitCallUp,
			FinishedAttacking,
		};

		/// <summary>
		/// m_localState is not set here; Init always sets it, either through StateToAttack or to
		/// WaitDeploying.
		/// </summary>
		public PROC_AttackToTarget(BattleUnit unit, BattleUnit target, Vector2 targetPos, RDHTypes.ActResult result)
		{
			m_unit = unit;
			m_target = target;
			m_targetPos = targetPos;
			m_result = result;
			m_WaitSecond = 0.0f;
			m_stateCnt = 0.0f;
		}

		/// <summary>
		/// An attacker that is not yet deployed is deployed first, and ExecLocal starts the attack
		/// once m_unit.deployed turns true.
		/// </summary>
		protected override void Init()
		{
			if (m_unit.deployed)
			{
				StateToAttack();
			}
			else
			{
				m_unit.DeployMembers();
				m_localState = eLocalState.WaitDeploying;
			}
		}

		/// <summary>
		/// Sets every battle icon to alpha 0 and then shows only the attacker and the target, so
		/// the attack scene shows just those two.
		/// </summary>
		private void StateToAttack()
		{
			s_battleMgr.GetUnitManager().SetAllBattleIconAlpha(s_battleMgr.GetIconManager(), 0.0f);
			s_battleMgr.GetIconManager().SetPos(m_unit, 0.0f);
			s_battleMgr.GetIconManager().SetAlpha(m_unit, 1.0f);
			s_battleMgr.GetIconManager().SetPos(m_target, 0.0f);
			s_battleMgr.GetIconManager().SetAlpha(m_target, 1.0f);
			s_battleMgr.DispBattleAnimeIcon();
            PlayTween(s_battleMgr.m_3wayDLMark.gameObject, false, TWGRP_3wayDLMark);

			// The attacker's damage and the target's max HP both come from the server result, not
			// from local calculation.
			m_unit.Attack(m_target, m_targetPos, m_result.damage);	// 通常攻撃ではここでダメージ入り
			m_target.maxHP = m_result.hp;

			s_battleMgr.LogDamage(turn, m_unit, m_target, m_result.damage);

			m_localState = eLocalState.WaitAttacking;
		}

		/// <summary>
		/// Moves through WaitDeploying, WaitAttacking, WaitCallUp and then FinishedAttacking,
		/// checking one condition per frame.
		/// </summary>
		protected override void ExecLocal()
		{
			switch (m_localState)
			{
				case eLocalState.WaitDeploying:
				{
					if (m_unit.deployed)
					{
						StateToAttack();
					}
					break;
				}
				case eLocalState.WaitAttacking:
				{
					// m_stateCnt counts time in WaitAttacking; fast-forward can skip only after
					// more than 0.5 s, and the counter is reset after each skip attempt.
					m_stateCnt += Time.deltaTime;
					// 状態がNormalになった
					if (m_unit.GetState() == BattleUnit.eState.Idle)
					{
						m_unit.CallUpMembers();
						m_localState = eLocalState.WaitCallUp;
						m_WaitSecond = 0.75f;	// 予備時間
					}
					else if (s_battleMgr.pressFF && m_stateCnt > 0.5f)
					{
						m_stateCnt = 0.0f;
						Skip();
					}
					break;
				}
				case eLocalState.WaitCallUp:
				{
					// Counts down from 0.75 s; both this delay and the unit leaving the deployed
					// state are needed before the process moves on.
					m_WaitSecond -= Time.deltaTime;
					// 帰投モーションが終了した
					if (m_unit.deployed == false && m_WaitSecond <= 0.0f)
					{
						s_battleMgr.GetIconManager().SetAlpha(m_unit, 0.0f);
						s_battleMgr.GetIconManager().SetAlpha(m_target, 0.0f);
						s_battleMgr.HideBattleAnimeIcon();
                        // The 3-way DL mark hidden in StateToAttack is shown again only when
                        // hiddenUIMode is below ThreeWayDL.
                        if (s_battleMgr.hiddenUIMode < ehiddenUIType.ThreeWayDL)
                            PlayTween(s_battleMgr.m_3wayDLMark.gameObject, true, TWGRP_3wayDLMark);

						// The blocked-counter animation plays only when the target has
						// disable_counter or disable_attack set, it is the attacker's corps' turn,
						// the target still has HP, and the attacker is in the target's attack
						// range.
						if ((m_target.GetStatusChange().disable_counter == 1 || m_target.GetStatusChange().disable_attack == 1)
							&& (BattleEntryInfo.GetTurnCorps(s_battleMgr.turnCount) == m_unit.corps)	// 相手探索は戦闘が発生したサイド
							&& (m_target.HP > 0)
							&& (m_target.IsAttackable(m_unit.GetGridPos(), m_target.GetGridPos(), m_target.GetSize())))	// 相手が隣接しているかどうか
						{
							m_target.SetDirection(m_unit);
							m_target.PlayAttackAnim_inSkill();
							// When both flags are set, the attack-banned message is shown rather
							// than the counter-banned one.
							if (m_target.GetStatusChange().disable_attack == 1)
							{
								m_target.UnitMessage("攻撃禁止！",
									0.5f,
									BattleUtil.LABELCOLOR_DOWN,
									8.0f);
							}
							else
							{
								m_target.UnitMessage("反撃禁止！",
									0.5f,
									BattleUtil.LABELCOLOR_DOWN,
									8.0f);
							}
						}

						m_localState = eLocalState.FinishedAttacking;
					}
					break;
				}
			}
		}

		/// <summary>
		/// Fast-forward only acts during WaitAttacking, and only for Normal units that are not
		/// idle; it forces the attack to end and moves straight to call-up with the same 0.75 s
		/// delay.
		/// </summary>
		public void Skip()
		{
			switch (m_localState)
			{
				case eLocalState.WaitDeploying:
				case eLocalState.WaitCallUp:
				{
					// 何もしない
					break;
				}
				case eLocalState.WaitAttacking:
				{
					if ((m_unit.UnitType == BattleUnit.eUnitType.Normal) && (m_unit.GetState() != BattleUnit.eState.Idle))
					{
						// バトルアニメを強制終了
						m_unit.SkipAttackState();

						// 帰投モーションへ
						m_unit.CallUpMembers();
						m_localState = eLocalState.WaitCallUp;
						m_WaitSecond = 0.75f;	// 予備時間
					}
					break;
				}
			}
		}

		public override eState state
		{
			get
			{
				return eState.WaitAttack;
			}
		}

		public override bool isFinished
		{
			get
			{
				return m_localState == eLocalState.FinishedAttacking;
			}
		}

		private BattleUnit m_unit;
		private BattleUnit m_target;
		private Vector2 m_targetPos;
		private eLocalState m_localState;
		private float m_WaitSecond;
		private float m_stateCnt;
		private RDHTypes.ActResult m_result;
	};
	/// <summary>
	/// Plays the defeat scene for one unit: a death animation for Normal units, or a scrolling text
	/// banner for any other unit type, then hides the blackboard and finishes.
	/// </summary>
	private class PROC_DeadAnime : ProcessBase
	{
		private enum eLocalState
		{
			WaitDeadAnime,
			FinishedDeadAnime,
		};

		/// <summary>
		/// Any unit type other than Normal takes the building path. m_localState is never assigned
		/// here, so it starts at its default, WaitDeadAnime.
		/// </summary>
		public PROC_DeadAnime(BattleUnit unit, bool isAnnihilation = false)
		{
			m_unit = unit;
			m_isAnnihilation = isAnnihilation;

			// 本陣か矢倉か兵糧庫まできたら建造物モードにする
			if (m_unit.UnitType == BattleUnit.eUnitType.Normal)
			{
				m_isBuilding = false;
			}
			else
			{
				m_isBuilding = true;
			}
		}

		/// <summary>
		/// Shows the blackboard layer for both paths; ExecLocal, Skip and Abort all hide it again.
		/// </summary>
		protected override void Init()
		{
			m_time = 0.0f;

			// 反撃などでBattleIconも非表示にしてしまうことがあり、BattleIconが表示されないのでOptionを追加
			s_battleMgr.HideUnitStatus(m_unit, false, false);

			CommonBlackBoardController bbc = CommonBlackBoardController.Instance;
			bbc.Disp(clsCommonDefine.eLayer.NguiHeightGame);

			if (m_isBuilding == false)
			{
				// The effect manager returns a handle and fills m_anim by ref; ExecLocal polls
				// m_anim's state and the handle is released once with Deactivate, after which it
				// is set to 0.
				m_animHandle = s_battleMgr.m_animEffectManager.ActivateDeadAnimeEffect(ref m_anim, m_unit, (CardParam.eID)m_unit.unitID, m_isAnnihilation);	// 兵科の数値が同じ
			}
			else
			{
				string message = string.Empty;
				// The banner text depends on whether the fallen structure belongs to the player's
				// corps; a Tower of the Neutral corps counts as the player's side, and other types
				// leave the message empty.
				switch (m_unit.UnitType)
				{
					case BattleUnit.eUnitType.Headquarters:
					{
						if (m_unit.corps == s_battleMgr.ownCorps)
							message += "本陣が落とされました。";
						else
							message += "本陣を落としました。";
						break;
					}
					case BattleUnit.eUnitType.FoodStorehouse:
					{
						if (m_unit.corps == s_battleMgr.ownCorps)
							message += "兵糧庫が破壊されました。";
						else
							message += "兵糧庫を破壊しました。";
						break;
					}
					case BattleUnit.eUnitType.Tower:
					{
						if (m_unit.corps == s_battleMgr.ownCorps || m_unit.corps == BattleUtil.eCorps.Neutral)
							message += "矢倉を制圧しました。";
						else
							message += "矢倉が制圧されました。";
						break;
					}
				}
				// The scroll banner shows only the middle text, with the sprite text turned off,
				// and then starts.
				ScrollDirectionController.Instance.SetForwardText(string.Empty, -355.0f);
				ScrollDirectionController.Instance.SetMiddleText(message, -190.0f);
				ScrollDirectionController.Instance.SetEndText(string.Empty, -15.0f);
				ScrollDirectionController.Instance.m_SpriteText.gameObject.SetActive(false);
				ScrollDirectionController.Instance.SetPos(new Vector3(0.0f, 195.0f, 0.0f));
				ScrollDirectionController.Instance.Begin(false, true);
			}
		}

		/// <summary>
		/// Only WaitDeadAnime does any work; FinishedDeadAnime is a terminal state with nothing to
		/// do.
		/// </summary>
		protected override void ExecLocal()
		{
			switch (m_localState)
			{
				case eLocalState.WaitDeadAnime:

					m_time += Time.deltaTime;
					// Units wait for the animation to return to idle, or can be skipped by
					// fast-forward after 0.5 s; buildings just end after a fixed 3 s.
					if (m_isBuilding == false)
					{
						// 死亡アニメの終了を待つ
						if (m_anim.state == BattleDeadAnimeController.eState.idle)
						{
							if (m_animHandle != 0)
							{
								s_battleMgr.m_animEffectManager.Deactivate(m_animHandle);
								m_animHandle = 0;
							}
							CommonBlackBoardController.Instance.Hide();
							m_localState = eLocalState.FinishedDeadAnime;
						}
						else if (s_battleMgr.pressFF && m_time > 0.5f)
						{
							Skip();
						}
					}
					else
					{
						// 本陣、兵糧庫、矢倉は手前に出すだけのテキスト表示なのであまり時間を使わない
						if (m_time > 3.0f)
						{
							ScrollDirectionController.Instance.PauseOff();
							CommonBlackBoardController.Instance.Hide();
							m_localState = eLocalState.FinishedDeadAnime;
						}
					}
					break;
				case eLocalState.FinishedDeadAnime:
					break;
			}
		}
		
		/// <summary>
		/// Returns without acting until the blackboard is displayed, the animation controller
		/// exists and the animation is not idle, so a skip pressed too early is ignored.
		/// </summary>
		public void Skip()
		{
			// アニメーションの土台が生成される前にスキップさせると、ロジック内からもらうCommonBlackBoardControllerが止まってしまう
			if (CommonBlackBoardController.Instance.GetState() != CommonBlackBoardController.eState.eDisp)
				return;

			// アニメーションの土台になるクラスが生成されているかどうか
			if (m_anim == null)
				return;

			if (m_anim.state == BattleDeadAnimeController.eState.idle)
				return;
				
			// 死亡アニメを強制終了
			if (m_anim.state != BattleDeadAnimeController.eState.idle)
			{
				if (m_animHandle != 0)
				{
					s_battleMgr.m_animEffectManager.Deactivate(m_animHandle);
					m_animHandle = 0;
				}
				if (ScrollDirectionController.Instance.IsDisp())
				{
					ScrollDirectionController.Instance.PauseOff();
				}
				ScrollDirectionController.Instance.EndImmediate();
				CommonBlackBoardController.Instance.Hide();
				m_localState = eLocalState.FinishedDeadAnime;
			}
		}

		public override eState state
		{
			get
			{
				return eState.WaitDeadAnime;
			}
		}

		public override bool isFinished
		{
			get
			{
				return m_localState == eLocalState.FinishedDeadAnime;
			}
		}

		/// <summary>
		/// Releases the same resources as Skip, so an aborted process does not leave the effect,
		/// the banner or the blackboard on screen.
		/// </summary>
		public override void Abort()
		{
			base.Abort();

			// Abortでの安全ルートに対応
			if (m_animHandle != 0)
			{
				s_battleMgr.m_animEffectManager.Deactivate(m_animHandle);
				m_animHandle = 0;
			}
			if (ScrollDirectionController.Instance.IsDisp())
			{
				ScrollDirectionController.Instance.PauseOff();
			}
			CommonBlackBoardController.Instance.Hide();
			ScrollDirectionController.Instance.EndImmediate();
		}

		/// <summary>
		/// Handle from the effect manager; 0 means no effect is active or it has already been
		/// released.
		/// </summary>
		private int m_animHandle;
		private float m_time;
		private bool m_isAnnihilation;
		private bool m_isBuilding;
		private BattleDeadAnimeController m_anim;
		private eLocalState m_localState;
		private BattleUnit m_unit;
	};
	private partial class PROC_UseSkill : ProcessBase
	{
		/// <summary>
		/// Builds skill data from flat arrays in which each target owns m_AttackNum consecutive
		/// entries, so entry j of target i is at index i * m_AttackNum + j.
		/// </summary>
		public PROC_UseSkill(BattleUnit unit, BattleUnit[] targets, RDHTypes.StatusChange[] sc_array, int[] damages, RDHTypes.ActData act, Vector2 targetPos)
		{
			m_unit = unit;
			m_targetNum = targets.Length;
			m_targets = targets;
			m_act = act;
			m_skillElem = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)m_act.actParam, m_unit.intelligence);

			List<RDHTypes.StatusChange> tempStatusChangeList = new List<RDHTypes.StatusChange>();
			m_AttackNum = m_skillElem.m_AttackNum;
			// If the server sent more damage values than targets times the base hit count, the
			// maximum hit count is used instead; for example, 2 targets with 3 hits and 8 damages
			// gives 8 > 6, so m_AttackNumMax is used.
			if (damages.Length > m_targetNum * m_AttackNum)
			{
				m_AttackNum = m_skillElem.m_AttackNumMax;
			}
			// Only targets times hits values are copied into m_damage; any damage values beyond
			// that are dropped.
			m_damage = new int[m_targetNum * m_AttackNum];
			for (int i = 0; i < m_damage.Length; i++)
			{
				m_damage[i] = damages[i];
			}
			m_multiDamage = null;
			m_bDeadlyBlow = new bool[m_targetNum];
			m_PreventDeadlyBlow = new BattleSkillParam.ePreventState[m_targetNum][];
			for (int i = 0; i < m_targetNum; i++)
			{
				m_PreventDeadlyBlow[i] = new BattleSkillParam.ePreventState[m_AttackNum];
				int preventStateCnt = 0;
				// j walks target i's slice of sc_array, while preventStateCnt counts only the
				// non-null entries, so null entries do not use up a slot in
				// m_PreventDeadlyBlow[i].
				for (int j = m_AttackNum * i; j < m_AttackNum * (i + 1); j++)
				{
					m_PreventDeadlyBlow[i][preventStateCnt] = BattleSkillParam.ePreventState.None;
					if (sc_array[j] != null)
					{
						// The deadly-blow flag is overwritten by each non-null entry, so the last
						// non-null entry in the target's slice decides it.
						if (sc_array[j].deadly_blow == 1)
						{
							m_bDeadlyBlow[i] = true;
						}
						else
						{
							m_bDeadlyBlow[i] = false;
						}
						// Only the last entry of each target's slice goes into m_statusChange, and
						// only when it is non-null.
						if (j == (m_AttackNum * (i + 1)) - 1)
						{
							tempStatusChangeList.Add(sc_array[j]);
						}

						// The first hit is compared with the target's current prevent_deadly_blow;
						// a drop to 0 is Prevent_End and a smaller nonzero value is Prevent. For
						// example, a current value of 2 followed by hit values 1 and 0 gives
						// Prevent, then Prevent_End.
						if (preventStateCnt == 0)
						{
							if (m_targets[i].GetStatusChange().prevent_deadly_blow > 0
								&& sc_array[j].prevent_deadly_blow < m_targets[i].GetStatusChange().prevent_deadly_blow)
							{
								if (sc_array[j].prevent_deadly_blow == 0)
								{
									m_PreventDeadlyBlow[i][preventStateCnt] = BattleSkillParam.ePreventState.Prevent_End;
								}
								else
								{
									m_PreventDeadlyBlow[i][preventStateCnt] = BattleSkillParam.ePreventState.Prevent;
								}
							}
						}
						else
						{
							// Later hits are compared with the previous sc_array entry instead of
							// the target's current status.
							if (sc_array[j - 1].prevent_deadly_blow > 0
								&& sc_array[j].prevent_deadly_blow < sc_array[j - 1].prevent_deadly_blow)
							{
								if (sc_array[j].prevent_deadly_blow == 0)
								{
									m_PreventDeadlyBlow[i][preventStateCnt] = BattleSkillParam.ePreventState.Prevent_End;
								}
								else
								{
									m_PreventDeadlyBlow[i][preventStateCnt] = BattleSkillParam.ePreventState.Prevent;
								}
							}
						}
						preventStateCnt++;
					}
				}
			}
			// After the loops, m_damage is in use and m_multiDamage stays null; the jagged
			// constructor fills the opposite one.
			m_statusChange = tempStatusChangeList.ToArray();
			m_targetPos = targetPos;
			m_localState = eLocalState.None;
		}

		/// <summary>
		/// Variant for jagged damage, in which each target can have its own number of hits.
		/// </summary>
		public PROC_UseSkill(BattleUnit unit, BattleUnit[] targets, RDHTypes.StatusChange[] sc_array, int[][] damages, RDHTypes.ActData act, Vector2 targetPos)
		{
			m_unit = unit;
			m_targetNum = targets.Length;
			m_targets = targets;
			m_act = act;
			m_skillElem = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)m_act.actParam, m_unit.intelligence);
			List<RDHTypes.StatusChange> scList = new List<RDHTypes.StatusChange>();
			// Null status changes are removed before indexing, so scList[i] is the i-th non-null
			// entry and not the entry at position i.
			foreach (RDHTypes.StatusChange sc in sc_array)
			{
				if (sc != null)
				{
					scList.Add(sc);
				}
			}
			m_statusChange = scList.ToArray();
			m_bDeadlyBlow = new bool[m_targetNum];
			for (int i = 0; i < m_targetNum; i++)
			{
				if (scList[i].deadly_blow == 1)
				{
					m_bDeadlyBlow[i] = true;
				}
				else
				{
					m_bDeadlyBlow[i] = false;
				}
			}
			m_damage = null;
			m_multiDamage = damages;
			// m_AttackNum becomes the longest per-target hit list, so each prevent array can hold
			// every hit of any target.
			int max = 0;
			for (int i = 0; i < m_multiDamage.Length; i++)
			{
				if (max < m_multiDamage[i].Length)
				{
					max = m_multiDamage[i].Length;
				}
			}
			m_AttackNum = max;
			m_PreventDeadlyBlow = new BattleSkillParam.ePreventState[m_targetNum][];
			for (int i = 0; i < m_targetNum; i++)
			{
				m_PreventDeadlyBlow[i] = new BattleSkillParam.ePreventState[m_AttackNum];
				int preventStateCnt = 0;
				// Hits loop up to this target's own count, so in shorter rows the slots past that
				// count keep their default value.
				for (int j = 0; j < m_multiDamage[i].Length; j++)
				{
					m_PreventDeadlyBlow[i][preventStateCnt] = BattleSkillParam.ePreventState.None;
					if (sc_array[j] != null)
					{
						if (preventStateCnt == 0)
						{
							if (m_targets[i].GetStatusChange().prevent_deadly_blow > 0
								&& sc_array[j].prevent_deadly_blow < m_targets[i].GetStatusChange().prevent_deadly_blow)
							{
								if (sc_array[j].prevent_deadly_blow == 0)
								{
									m_PreventDeadlyBlow[i][preventStateCnt] = BattleSkillParam.ePreventState.Prevent_End;
								}
								else
								{
									m_PreventDeadlyBlow[i][preventStateCnt] = BattleSkillParam.ePreventState.Prevent;
								}
							}
						}
						else
						{
							if (sc_array[j - 1].prevent_deadly_blow > 0
								&& sc_array[j].prevent_deadly_blow < sc_array[j - 1].prevent_deadly_blow)
							{
								if (sc_array[j].prevent_deadly_blow == 0)
								{
									m_PreventDeadlyBlow[i][preventStateCnt] = BattleSkillParam.ePreventState.Prevent_End;
								}
								else
								{
									m_PreventDeadlyBlow[i][preventStateCnt] = BattleSkillParam.ePreventState.Prevent;
								}
							}
						}
						preventStateCnt++;
					}
				}
			}
			m_targetPos = targetPos;
			m_localState = eLocalState.None;
		}

		private BattleUnit m_unit;
		private BattleUnit[] m_targets;
		private int m_targetNum;
		/// <summary>
		/// Flat damage values laid out per target and per hit; null when the jagged constructor was
		/// used.
		/// </summary>
		private int[] m_damage;
		private int[][] m_multiDamage;
		private Vector2 m_targetPos;
		private RDHTypes.StatusChange[] m_statusChange;
		private RDHTypes.ActData m_act;
		private float m_stateCnt;
		private float m_waitCnt;
		private float m_QuakeCnt;
		private float m_allWaitCnt;
		/// <summary>
		/// Time counters used by the skill's update steps; their use is not part of this file.
		/// </summary>
		private float[] m_StartDamageCnt;
		private BattleMainManager.ProcessBase m_focusProc;
		private BattleSkillParam.Element m_skillElem;
		private eLocalState m_localState = eLocalState.Setup;
		/// <summary>
		/// Fixed four effect-handle slots.
		/// </summary>
		private int[] m_SkillEffectHandle = new int[4];
		private int m_ConcentrateEffectHandle;
		private List<int> m_PreventEffectHandle = new List<int>();
		private float m_centerOffsetY;
		private bool m_bQuake;
		private bool m_bSelfInTargets;
		private bool[] m_bDeadlyBlow;
		/// <summary>
		/// One array per target and one entry per hit, holding None, Prevent or Prevent_End as set
		/// in the constructors.
		/// </summary>
		private BattleSkillParam.ePreventState[][] m_PreventDeadlyBlow;
		private bool m_bSkipEffect;			// true:スキル演出中にスキップしようとしてきた時の処理
		private bool m_bSkillDamageInUnitEffect;	// スキル効果 v2：スキル演出中にバトルユニットの方でダメージ処理をしてほしい
		private bool m_Offsetting;			// このバトルユニットのバトルアイコンがオフセット変更中かどうか
		private bool m_bDelayAttackEffect;	// 演出Newバージョン用の許可フラグ
		/// <summary>
		/// Fixed table of float rows; one row has three values, and rows declared as new float[1]
		/// hold a single 0.
		/// </summary>
		private readonly float[][] DAMAGE_CNT = new float[][]{
			new float[]{0.3f},
			new float[]{0.25f},
			new float[]{0.2f},
			new float[]{0.08f,0.12f,0.9f},
			new float[]{0.1f},
			new float[]{0.3f},
			new float[]{0.4f},
			new float[]{0.4f},
			new float[]{0.3f},
			new float[1],
			new float[]{0.3f},
			new float[]{0.4f},
			new float[]{0.1f},
			new float[]{0.4f},
			new float[]{0.25f},
			new float[]{0.25f},
			new float[]{0.25f},
			new float[]{0.25f},
			new float[]{0.25f},
			new float[1],
			new float[]{0.5f},
			new float[]{0.35f},
			new float[]{0.3f},
			new float[1],
			new float[]{0.7f},
			new float[]{0.4f},
		};
		/// <summary>
		/// Two flags, one per sound-effect slot.
		/// </summary>
		private bool[] m_bPlayedEffectSe = new bool[2];
		private UnityEngine.AudioSource m_loopSe;
		private int m_AttackNum;				// 1回で与えるダメージ回数
		private int m_CAttackCnt;				// CAttackでの1波ごとの進行番号
		private List<BattleSkillParam.eDispUnitEffect> m_unitEffectState = new List<BattleSkillParam.eDispUnitEffect>();
		private List<float> m_unitEffectState_waitCnt = new List<float>();
		private int m_unitEffectState_index;
	};
}
