/*
 * These are the step processes that BattleMainManager queues for battle flow: status display,
 * facing, unit transformation, treasure drops, turn and battle start, fades, comments, damage and
 * waits. Each derives from ProcessBase and works through Init, ExecLocal and isFinished, reaching
 * the manager through the shared s_battleMgr. Many steps make one manager call in Init and then
 * wait for a manager query or a timer to report completion. The longer steps keep an eLocalState
 * and drive a child process, such as PROC_GridFocusing or a fade, by calling its Exec each frame
 * until it finishes. Some steps change shared manager flags (m_bgPanel.enabled, NoClipAdjust,
 * m_WaitSkipTouch, pauseProc), and those that disable something restore it on completion or in
 * Abort.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 対戦メインマネージャー
/// </summary>
public partial class BattleMainManager : MonoBehaviour
{
	/********************************************************************************/
	/*　　Process classes (Start)
	/********************************************************************************/

	private partial class PROC_OnClickSkillDecision : ProcessBase
	{
		/// <summary>
		/// Completes only when m_localState reaches FinishedCallBack; base.isFinished is not
		/// consulted here.
		/// </summary>
		public override bool isFinished
		{
			get
			{
				return (m_localState == eLocalState.FinishedCallBack);
			}
		}

		/// <summary>
		/// Reports WaitSkill to the manager as the current state while this process is running.
		/// </summary>
		public override eState state
		{
			get { return eState.WaitSkill; }
		}

	}

	/// <summary>
	/// 情報表示
	/// </summary>
	private class PROC_DispUnitStatus : ProcessBase
	{
		BattleUnit m_unit;
		bool m_reset;
		/// <summary>
		/// Latch that is set once the manager confirms the unit's status is displayed, so the query
		/// is not repeated.
		/// </summary>
		bool m_finished;

		public PROC_DispUnitStatus(BattleUnit unit, bool reset)
		{
			m_unit = unit;
			m_reset = reset;
		}

		/// <summary>
		/// Opens the status panel for m_unit, passing the reset flag through, and also sets that
		/// unit's HP gauge display.
		/// </summary>
		protected override void Init()
		{
			s_battleMgr.DispUnitStatus(m_unit, m_reset);
			s_battleMgr.GetIconManager().SetHPGageDisp(m_unit);
		}

		/// <summary>
		/// Polls IsDispUnitStatus on every frame until it first returns true.
		/// </summary>
		protected override void ExecLocal()
		{
			if (m_finished) return;

			// 表示フラグセット
			if (s_battleMgr.IsDispUnitStatus(m_unit))
			{
				m_finished = true;
			}
		}

		/// <summary>
		/// Needs both the base completion and the display latch before the next process may run.
		/// </summary>
		public override bool isFinished
		{
			get { return base.isFinished && m_finished; }
		}
	}

	/// <summary>
	/// 情報表示
	/// </summary>
	private class PROC_DispTargetUnitStatus : ProcessBase
	{
		BattleUnit m_unit;
		bool m_reset;

		public PROC_DispTargetUnitStatus(BattleUnit unit, bool reset)
		{
			m_unit = unit;
			m_reset = reset;
		}

		protected override void Init()
		{
			s_battleMgr.DispTargetUnitStatus(m_unit, m_reset);
		}

		/// <summary>
		/// Unlike PROC_DispUnitStatus there is no latch, so IsDispTargetUnitStatus is queried each
		/// time completion is read.
		/// </summary>
		public override bool isFinished
		{
			get { return base.isFinished && s_battleMgr.IsDispTargetUnitStatus(m_unit); }
		}
	}

	/// <summary>
	/// 隠す
	/// </summary>
	private class PROC_HideUnitStatus : ProcessBase
	{
		public PROC_HideUnitStatus()
		{
		}

		/// <summary>
		/// One-shot step: the hide request is issued in Init, and completion is left to the base
		/// class.
		/// </summary>
		protected override void Init()
		{
			s_battleMgr.HideUnitStatus();
		}
	}

	/// <summary>
	/// 隠す
	/// </summary>
	private class PROC_HideTargetUnitStatus : ProcessBase
	{
		public PROC_HideTargetUnitStatus()
		{
		}

		protected override void Init()
		{
			s_battleMgr.HideTargetUnitStatus();
		}
	}

	/// <summary>
	/// セットする
	/// </summary>
	private class PROC_SetCurrentUnit : ProcessBase
	{
		BattleUnit m_unit;

		public PROC_SetCurrentUnit(BattleUnit unit)
		{
			m_unit = unit;
		}

		/// <summary>
		/// One-shot step that makes m_unit the manager's current unit; completion is left to the
		/// base class.
		/// </summary>
		protected override void Init()
		{
			s_battleMgr.SetCurrentUnit(m_unit);
		}
	}

	/// <summary>
	/// セットする
	/// </summary>
	private class PROC_SetCurrentTargetUnit : ProcessBase
	{
		BattleUnit m_unit;

		public PROC_SetCurrentTargetUnit(BattleUnit unit)
		{
			m_unit = unit;
		}

		protected override void Init()
		{
			// One-shot step that makes m_unit the manager's current target unit.
			s_battleMgr.SetCurrentTargetUnit(m_unit);
		}
	}

	/// <summary>
	/// ユニット向き変更
	/// </summary>
	private class PROC_SetDirection : ProcessBase
	{
		BattleUnit m_unit;
		BattleUnit m_target;
		Vector2 m_tarGrid;

		/// <summary>
		/// Faces m_unit toward a fixed grid cell.
		/// </summary>
		public PROC_SetDirection(BattleUnit unit, Vector2 tarGrid)
		{
			m_unit = unit;
			m_tarGrid = tarGrid;
		}

		/// <summary>
		/// Faces m_unit toward a unit; that unit's grid position is read only in Init, so a move
		/// made before the step runs is still taken into account.
		/// </summary>
		public PROC_SetDirection(BattleUnit unit, BattleUnit target)
		{
			m_unit = unit;
			m_target = target;
		}

		protected override void Init()
		{
			if (m_target != null)
			{
				m_tarGrid = m_target.GetGridPos();
			}

			// Both cells are converted to background coordinates before subtracting, so the
			// direction vector GetDirection turns into a facing is in background space, not in
			// grid space.
			Vector2 dir = s_battleMgr.m_GridManager.GridPosToBGPos(m_tarGrid) - s_battleMgr.m_GridManager.GridPosToBGPos(m_unit.GetGridPos());
			m_unit.SetDirection(GridManager.GetDirection(dir));
		}
	}

	/// <summary>
	/// ユニット変身処理
	/// </summary>
	private class PROC_TransfarUnit : ProcessBase
	{
		/// <summary>
		/// The step focuses the camera on the unit, applies the change, and then holds for a short
		/// recovery time.
		/// </summary>
		enum eLocalState
		{
			WaitFocus,
			WaitRecovery,
			FinishedTranfar,
		}
		BattleUnit m_unit;
		RDHTypes.ActData m_act;
		ProcessBase m_focusProc;
		eLocalState m_localState;
		/// <summary>
		/// Seconds accumulated in WaitRecovery.
		/// </summary>
		float m_Cnt;

		public PROC_TransfarUnit(BattleUnit unit, RDHTypes.ActData act)
		{
			m_unit = unit;
			m_act = act;
		}

		/// <summary>
		/// The background panel is disabled and NoClipAdjust is set until the change is applied in
		/// ExecLocal, or until Abort restores them.
		/// </summary>
		protected override void Init()
		{
			s_battleMgr.m_bgPanel.enabled = false;
			s_battleMgr.GetGridManager().NoClipAdjust = true;
			m_localState = eLocalState.WaitFocus;
			// 表示中心位置の変更
			m_focusProc = new PROC_GridFocusing(m_unit.GetGridPos(), 0.5f,
												UNIT_CENTERING_SEC, UNIT_CENTERING_SEC);
		}

		protected override void ExecLocal()
		{
			switch (m_localState)
			{
				// While the focus process is still running, it is advanced once per frame; the
				// change happens on the first frame after it finishes.
				case eLocalState.WaitFocus:
					if (!m_focusProc.isFinished)
					{
						m_focusProc.Exec();
					}
					else
					{
						s_battleMgr.HideUnitStatus();
						// After Transfar, the corps flip below maps 0 to 1 and any other value to
						// 0, and HP is set to maxHP / 2 with integer division, e.g. maxHP 7 gives
						// HP 3.
						s_battleMgr.GetUnitManager().Transfar(m_unit);

						// 陣営反転
						m_unit.corps = (BattleUtil.eCorps)((int)m_unit.corps == 0 ? 1 : 0);

						// HP半分回復
						m_unit.HP = m_unit.maxHP / 2;
						// Caps HP to maxHP.
						if (m_unit.HP > m_unit.maxHP)
						{ // 上限を超える場合は最大値に補正
							m_unit.HP = m_unit.maxHP;
						}

						// 陣営反転反映
						s_battleMgr.GetIconManager().SetAlpha(m_unit, 1);
						// The icon's corps, gauge and sprite are refreshed only after the flip, so
						// they show the new side.
						s_battleMgr.GetIconManager().SetCorps(m_unit, m_unit.corps);
						s_battleMgr.GetIconManager().ChangeGageDisp(m_unit);
						// The sprite name is indexed by the new corps value, so
						// BUILDING_SPRITE_NAME needs an entry for both 0 and 1.
						m_unit.m_Sprite.spriteName = s_battleMgr.GetGridManager().m_ObjectBuilder.BUILDING_SPRITE_NAME[(int)m_unit.corps];
						m_unit.m_Sprite.MakePixelPerfect();

						SoundManager.Instance.PlaySe(15, 1, 1);

						s_battleMgr.DispUnitStatus();

						// Restores the panel and clip flag changed in Init, so Abort does not need
						// to do this after this point.
						s_battleMgr.m_bgPanel.enabled = true;
						s_battleMgr.GetGridManager().NoClipAdjust = false;
						m_Cnt = 0;

						m_localState = eLocalState.WaitRecovery;
					}
					break;

				case eLocalState.WaitRecovery:
					// Frame time is summed until it passes 2 seconds, and then the process reports
					// finished.
					m_Cnt += Time.deltaTime;
					if (m_Cnt > 2)
					{
						m_localState = eLocalState.FinishedTranfar;
					}
					break;
			}
		}

		public override eState state
		{
			// Reports WaitBuild to the manager as the state during this step.
			get { return eState.WaitBuild; }
		}

		public override bool isFinished
		{
			get { return (m_localState == eLocalState.FinishedTranfar); }
		}

		/// <summary>
		/// Restores the panel and clip flag only while focusing is still under way; after that the
		/// transform has already restored them.
		/// </summary>
		public override void Abort()
		{
			base.Abort();
			if (m_localState == eLocalState.WaitFocus)
			{
				s_battleMgr.m_bgPanel.enabled = true;
				s_battleMgr.GetGridManager().NoClipAdjust = false;
			}
		}
	}

	/// <summary>
	/// 宝箱出現
	/// </summary>
	private class PROC_ReflectDrop : ProcessBase
	{
		/// <summary>
		/// ローカルProcess状態
		/// </summary>
		enum eLocalState
		{
			Init,
			LoadAnimation,
			WaitTreasureBox,
			WaitGetTreasure,
			FinishedGetTreasure,
		}

		BattleUnit m_unit;
		/// <summary>
		/// Effect handles from m_animEffectManager; a handle is set to 0 after it is deactivated.
		/// </summary>
		int m_TreasureBoxHandle;
		int m_GetTreasureHandle;
		long m_zeni; //銭
		long m_kome; //米
		int m_cardNum; //取得ガチャ券枚数
		/// <summary>
		/// Frame counter, not seconds; each state resets it to 0 before handing over to the next
		/// state.
		/// </summary>
		int m_stateCnt;
		ProcessBase m_focusProc;
		eLocalState m_localState;
		/// <summary>
		/// Filled by ActivateGetTreasureEffect through ref and read in WaitTreasureBox.
		/// </summary>
		BattleGetTreasureEffect m_bgt_eff = null;

		/// <summary>
		/// Totals the drop, counting each category only when it is positive. A positive cardId
		/// counts as one card whatever its value. Example: kome 0, zeni 100, cardId 0 gives m_zeni
		/// 100 and LoadAnimation. Null or all-zero drops start in FinishedGetTreasure, so the step
		/// finishes at once.
		/// </summary>
		public PROC_ReflectDrop(RDHTypes.DropData drops, BattleUnit unit)
		{
			m_unit = unit;
			m_kome = 0;
			m_zeni = 0;
			m_cardNum = 0;
			m_stateCnt = 0;

			//------drop内容の集計------
			if (drops != null)
			{
				//米
				if (drops.kome > 0)
				{
					m_kome += drops.kome;
				}
				//銭
				if (drops.zeni > 0)
				{
					m_zeni += drops.zeni;
				}
				//カード
				if (drops.cardId > 0)
				{
					m_cardNum++;
				}
				if (m_kome == 0 && m_zeni == 0 && m_cardNum == 0)
				{
					//なにももらえませんでした
					m_localState = eLocalState.FinishedGetTreasure;
				}
				else
				{
					//演出
					m_localState = eLocalState.LoadAnimation;
				}
			}
			else
			{
				//何も貰わない
				m_localState = eLocalState.FinishedGetTreasure;
			}
		}

		protected override void Init()
		{
			// In auto (AI) mode the totals are added to the bottom display and the step ends with
			// no animation, even when the drop was empty and only zeros are added.
			if (s_battleMgr.m_enablePlayerAI)
			{
				//おまかせモードの場合
				//数値だけ足して終わる
				s_battleMgr.m_EStateDispController.UpdateDisp(
					(int)s_battleMgr.m_EStateDispController.BaseTreasureNum + m_cardNum,
						true, true,
					(long)s_battleMgr.m_EStateDispController.BaseMoneyNum + m_zeni,
					(long)s_battleMgr.m_EStateDispController.BaseRiceNum + m_kome);
				m_localState = eLocalState.FinishedGetTreasure;
			}
			else if (m_localState == eLocalState.LoadAnimation)
			{
				// Only the animated path hides the status and raises the background barrier;
				// m_focusProc exists only on this path, which is the only one that enters
				// LoadAnimation.
				s_battleMgr.HideUnitStatus(false, false);
				s_battleMgr.m_BGBarrier.gameObject.SetActive(true);
				// 表示中心位置の変更
				m_focusProc = new PROC_GridFocusing(m_unit.GetGridPos(), 0.5f, 
													UNIT_CENTERING_SEC, UNIT_CENTERING_SEC);
			}
		}

		protected override void ExecLocal()
		{

			switch (m_localState)
			{
				case eLocalState.LoadAnimation:
					if (!m_focusProc.isFinished)
					{
						m_focusProc.Exec();
					}
					else
					{
						// Counts frames after focusing ends: frame 15 may pause for the tutorial,
						// and frame 20 shows the black board.
						++m_stateCnt;

						//------チュートリアル------
						if (m_stateCnt == 15 && TutorialMainManager.Instance != null &&
							TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eBattle_17_Explanation)
						{
							s_battleMgr.pauseProc = true;
						}

						if (m_stateCnt == 20)
						{
							CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
						}
						//------------------------

						if (s_battleMgr.m_WaitSkipTouch || s_battleMgr.pressFF) //演出飛ばし処理
						{
							// A skip counts only after frame 20, so the black board is always
							// shown first. It then jumps to 40, so the check below passes on the
							// same frame; for example, a skip at frame 25 spawns the box at once.
							s_battleMgr.m_WaitSkipTouch = false;
							if (m_stateCnt > 20) m_stateCnt = 40;
						}

						// Without a skip, the box appears on frame 36 after focusing ends.
						if (m_stateCnt > 35)
						{
							m_stateCnt = 0;
							//宝箱の出現演出呼び出し
							m_TreasureBoxHandle = s_battleMgr.m_animEffectManager.ActivateTreasureBoxEffect(
										((Component)m_unit).transform.position, s_battleMgr.m_BGZoomController.GetCurrentValue());
							// Later checks override earlier ones, so the shown type follows card
							// over kome over zeni. Example: zeni 100, kome 50, no card gives Kome
							// with num 50.
							BattleGetTreasureEffect.eTreasureType treasureType = BattleGetTreasureEffect.eTreasureType.Card;
							long num = 0;
							if (m_zeni > 0)
							{
								num = m_zeni;
								treasureType = BattleGetTreasureEffect.eTreasureType.Zeni;
							}
							if (m_kome > 0)
							{
								num = m_kome;
								treasureType = BattleGetTreasureEffect.eTreasureType.Kome;
							}
							if (m_cardNum > 0)
							{
								num = m_cardNum;
								treasureType = BattleGetTreasureEffect.eTreasureType.Card;
							}
							m_GetTreasureHandle = s_battleMgr.m_animEffectManager.ActivateGetTreasureEffect(ref m_bgt_eff, treasureType, num);
							m_localState = eLocalState.WaitTreasureBox;
						}
		            }
					break;

				case eLocalState.WaitTreasureBox: //宝箱が出現している間
					// A skip after frame 10 jumps the counter to 55 and removes the box effect
					// early.
					m_stateCnt += 1;
					if (s_battleMgr.m_WaitSkipTouch || s_battleMgr.pressFF) //演出飛ばし処理
					{
						s_battleMgr.m_WaitSkipTouch = false;
						if (m_stateCnt > 10)
						{
							m_stateCnt = 55;
							if (s_battleMgr.m_animEffectManager.IsPlaying(m_TreasureBoxHandle))
							{
								s_battleMgr.m_animEffectManager.Deactivate(m_TreasureBoxHandle);
								m_TreasureBoxHandle = 0;
							}
						}
					}
					// Moves on after frame 50 only once the get-treasure effect reports
					// isStartProc, and then sets startAct to start its action.
					if (m_stateCnt > 50 && m_bgt_eff.isStartProc) //終了待機
					{
						m_stateCnt = 0;
						m_bgt_eff.startAct = true;
						if (s_battleMgr.m_animEffectManager.IsPlaying(m_TreasureBoxHandle))
						{
							s_battleMgr.m_animEffectManager.Deactivate(m_TreasureBoxHandle);
							m_TreasureBoxHandle = 0;
						}
						m_localState = eLocalState.WaitGetTreasure;
					}
					break;

				case eLocalState.WaitGetTreasure:
					// A skip after frame 10 jumps the counter to TWGRP_ReplayReturnBattle.
					if (s_battleMgr.m_WaitSkipTouch || s_battleMgr.pressFF) //演出飛ばし処理
					{
						s_battleMgr.m_WaitSkipTouch = false;
						if (m_stateCnt > 10)
						{
							m_stateCnt = TWGRP_ReplayReturnBattle;
						}
					}
					m_stateCnt += 1;
					// A sound effect plays once on frame 15, chosen by whether a card was part of
					// the drop.
					if (m_stateCnt == 15)
					{
						if (m_cardNum > 0)
						{
							SoundManager.Instance.PlaySe(41, 1, 1);
						}
						else
						{
							SoundManager.Instance.PlaySe(40, 1, 1);
						}
					}
					// Ends when the counter passes TWGRP_WindowOpen or when the get-treasure
					// effect has stopped playing.
					if (m_stateCnt > TWGRP_WindowOpen || (!s_battleMgr.m_animEffectManager.IsPlaying(m_GetTreasureHandle)))
					{
						s_battleMgr.m_WaitSkipTouch = false;
						//メッセージ削除演出
						CommonBlackBoardController.Instance.Hide();

						// Drops the effect reference and handle, then adds this drop onto the
						// display's base totals.
						m_bgt_eff = null;
						s_battleMgr.m_animEffectManager.Deactivate(m_GetTreasureHandle);
						//画面下に加算モード
						s_battleMgr.m_EStateDispController.UpdateDisp(
							(int)s_battleMgr.m_EStateDispController.BaseTreasureNum + m_cardNum,
								true, true,
							(long)s_battleMgr.m_EStateDispController.BaseMoneyNum + m_zeni,
							(long)s_battleMgr.m_EStateDispController.BaseRiceNum + m_kome);
						//------チュートリアル------
						if (TutorialMainManager.Instance != null && TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eBattle_19_Explanation)
						{
							s_battleMgr.pauseProc = true;
						}
						//----------------------
						s_battleMgr.m_BGBarrier.gameObject.SetActive(false);
						m_localState = eLocalState.FinishedGetTreasure;
				    }
					break;
			}
		}

		public override eState state
		{
			// Reports WaitTreasureBox to the manager as the state during this step.
			get { return eState.WaitTreasureBox; }
		}

		public override bool isFinished
		{
			get { return (m_localState == eLocalState.FinishedGetTreasure); }
		}

		//----------------
		public override void Abort()
		{
			// If aborted before finishing, deactivates both handles (either may be 0), still
			// credits the totals with the second display flag false, lowers the barrier and hides
			// the black board.
			base.Abort();
			if (m_localState != eLocalState.FinishedGetTreasure)
			{
				s_battleMgr.m_animEffectManager.Deactivate(m_TreasureBoxHandle);
				s_battleMgr.m_animEffectManager.Deactivate(m_GetTreasureHandle);
				s_battleMgr.m_EStateDispController.UpdateDisp(
					(int)s_battleMgr.m_EStateDispController.BaseTreasureNum + m_cardNum,
					true, false,
					(long)s_battleMgr.m_EStateDispController.BaseMoneyNum + m_zeni,
					(long)s_battleMgr.m_EStateDispController.BaseRiceNum + m_kome);
                //BGのブロック解除
                s_battleMgr.m_BGBarrier.gameObject.SetActive(false);
                //メッセージ削除演出
                CommonBlackBoardController.Instance.Hide();
            }
		}
	}

	/// <summary>
	///	対戦終了
	/// </summary>
	private class PROC_FinishBattle : ProcessBase
	{
		public PROC_FinishBattle()
		{
		}

		protected override void Init()
		{
			// One-shot step that tells the manager to end the battle.
			s_battleMgr.FinishBattle();
		}
	}

	/// <summary>
	/// 先攻後攻ルーレット演出スタート
	/// </summary>
	private class PROC_FirstmoveRoulette : ProcessBase
	{
		public PROC_FirstmoveRoulette()
		{
		}

		protected override void Init()
		{
			s_battleMgr.StartFirstmoveRoulette();
		}

		/// <summary>
		/// Finished after Init has run and the roulette effect has stopped playing.
		/// </summary>
		public override bool isFinished
		{
			//演出終了
			get { return (m_init && !s_battleMgr.IsPlayingFirstmoveRouletteEffect()); }
		}
	}

	/// <summary>
	///	対戦スタート
	/// </summary>
	private class PROC_StartBattle : ProcessBase
	{
		public PROC_StartBattle()
		{
		}

		protected override void Init()
		{
			s_battleMgr.StartBattle();
		}

		/// <summary>
		/// Same pattern as the roulette, waiting for the battle start effect instead.
		/// </summary>
		public override bool isFinished
		{
			//演出終了
			get { return (m_init && !s_battleMgr.IsPlayingBattleStartEffect()); }
		}
	}

	/// <summary>
	///	ターンスタート
	/// </summary>
	private class PROC_StartTurn : ProcessBase
	{
		public PROC_StartTurn()
		{
		}

		protected override void Init()
		{
			s_battleMgr.StartTurn();
		}

		/// <summary>
		/// Same pattern, waiting for the turn-change effect that StartTurn plays.
		/// </summary>
		public override bool isFinished
		{
			//演出終了
			get { return (m_init && !s_battleMgr.IsPlayingChangeTurnEffect()); }
		}
	}

	/// <summary>
	///	リプレイ時ターンスタート
	/// </summary>
	private class PROC_RestartTurn : ProcessBase
	{
		private enum eLocalState
		{
			FadeOut,
			FadeIn,
			Finished
		}

		eLocalState m_localState;
		ProcessBase m_fadeProc;

		public PROC_RestartTurn()
		{
		}

		/// <summary>
		/// Begins with a fade-out child process.
		/// </summary>
		protected override void Init()
		{
			m_fadeProc = new PROC_FadeOut();
			m_localState = eLocalState.FadeOut;
		}

		protected override void ExecLocal()
		{
			// StartTurn and closing the replay window happen while the screen is faded out; then a
			// fade-in is started.
			if (m_localState == eLocalState.FadeOut)
			{
				if (m_fadeProc.isFinished)
				{
					s_battleMgr.StartTurn();
					s_battleMgr.m_replayWindow.Close();
					m_fadeProc = new PROC_FadeIn();
					m_localState = eLocalState.FadeIn;
				}
				else
				{
					m_fadeProc.Exec();
				}
			}
			else if (m_localState == eLocalState.FadeIn)
			{
				if (m_fadeProc.isFinished)
				{
					m_localState = eLocalState.Finished;
				}
				else
				{
					m_fadeProc.Exec();
				}
			}
		}

		public override bool isFinished
		{
			// Also waits for the turn-change effect started by StartTurn, which may outlast the
			// fade-in.
			get { return (m_init && m_localState == eLocalState.Finished &&
							!s_battleMgr.IsPlayingChangeTurnEffect()); }
		}
	}

	/// <summary>
	/// エフェクト終了待ち
	/// </summary>
	private class PROC_WaitEffect : ProcessBase
	{
		int m_effHandler;

		public PROC_WaitEffect(int effHandler)
		{
			m_effHandler = effHandler;
		}

		/// <summary>
		/// There is no Init override; completion waits for Init to have run and for the effect
		/// handle to stop playing.
		/// </summary>
		public override bool isFinished
		{
			// フレーム終了チェック
			get { return m_init && !s_battleMgr.m_animEffectManager.IsPlaying(m_effHandler); }
		}
	}

	/// <summary>
	/// ガチャ券使用確認
	/// </summary>
	private class PROC_ConfirmContinue : ProcessBase
	{
		private enum eLocalState
		{
			WaitDialog,
			WaitNetworkConnection,
			FinishedNetworkConnection,
		}

		eLocalState m_localState;

		public PROC_ConfirmContinue()
		{
		}

		/// <summary>
		/// Sends the revive request and shows the loading indicator; progress then depends only on
		/// the callback.
		/// </summary>
		protected override void Init()
		{
			// The continue revives the player's lead deck (deck 0).
			GameServer.Battle.Revive(new GameServer.Callback(CallbackRevive), 0);
			LoadingIndicater.Instance.Activate(true);
			m_localState = eLocalState.WaitNetworkConnection;
		}

		/// <summary>
		/// Nothing happens per frame; the callback alone moves the state forward.
		/// </summary>
		protected override void ExecLocal()
		{
		}

		/// <summary>
		/// On a network error the manager error is set and the state is left unchanged, so the step
		/// never reports finished. Any result code otherwise finishes it.
		/// </summary>
		private void CallbackRevive(RDHBase rdBase)
		{
			LoadingIndicater.Instance.Deactivate();
			RDHBattleRevive rd = (RDHBattleRevive)rdBase;

			// エラーが発生してたら、エラー扱い
			if (rdBase.IsErrorHappened())
			{
				s_battleMgr.SetError(rdBase.GetNetErrorMsg());
				return;
			}

			GameServer.eResult result = (GameServer.eResult)rd.resultCode;
			m_localState = eLocalState.FinishedNetworkConnection;

            switch (result)
            {
				case GameServer.eResult.SUCCESS:
					break;

				default:
					break;
			}
		}

		public override bool isFinished
		{
			// フレーム終了チェック
			get { return (m_localState == eLocalState.FinishedNetworkConnection); }
		}
	}

	/// <summary>
	/// コメント
	/// </summary>
	private class PROC_Comment : ProcessBase
	{
		BattleUnit m_unit;
		string m_message;
		bool m_withAnime;

		public PROC_Comment(BattleUnit unit, string msg, bool withAnime = false)
		{
			m_unit = unit;
			m_message = msg;
			m_withAnime = withAnime;
		}

		protected override void Init()
		{
			// One-shot step that writes the unit's message to the comment log, animated if
			// requested.
			s_battleMgr.LogComment(m_unit, m_message, m_withAnime);
		}
	}

	/// <summary>
	/// コメント送信
	/// </summary>
	private class PROC_SendComment : ProcessBase
	{
		private enum eLocalState
		{
			WaitNetworkConnection,
			FinishedNetworkConnection,
		}

		BattleUnit m_unit;
		eLocalState m_localState;
		string m_message;

		public PROC_SendComment(BattleUnit unit, string msg)
		{
			m_unit = unit;
			m_message = msg;
		}

		protected override void Init()
		{
			// In an offline CPU battle outside the tutorial the message is answered locally at once.
			m_localState = eLocalState.WaitNetworkConnection;

			//☆☆チュートリアルバージョン☆☆
			if (TutorialMainManager.Instance != null) //チュートリアルのみ
			{
				// The tutorial path uses Tutorial_Setmessage; only the online path shows the
				// loading indicator.
				Tutorial_Setmessage(new GameServer.Callback(CallbackSetmessage), m_message, m_unit.deckID);

			}
			else if (!BattleEntryInfo.vsCPU) //本フローのオンライン対戦のみ
			{
				GameServer.Battle.Setmessage(new GameServer.Callback(CallbackSetmessage), m_message, m_unit.deckID);
				LoadingIndicater.Instance.Activate(true);
			}
			else
			{
				s_battleMgr.VSCPU_Setmessage(new GameServer.Callback(CallbackSetmessage), m_message, m_unit.deckID);
			}
		}

		/// <summary>
		/// Errors leave the step unfinished, as in PROC_ConfirmContinue. A non-success code
		/// finishes the step without storing, saving or logging. On success the message is stored
		/// on the unit, saved, and then logged.
		/// </summary>
		private void CallbackSetmessage(RDHBase rdBase)
		{
			LoadingIndicater.Instance.Deactivate();
			RDHBattleSetmessage rd = (RDHBattleSetmessage)rdBase;

			// エラーが発生してたら、エラー扱い
			if (rdBase.IsErrorHappened())
			{
				s_battleMgr.SetError(rdBase.GetNetErrorMsg());
				return;
			}

			GameServer.eResult result = (GameServer.eResult)rd.resultCode;
			m_localState = eLocalState.FinishedNetworkConnection;

			switch (result)
			{
				case GameServer.eResult.SUCCESS:
					m_unit.message = m_message;
					break;

				default:
					return;
			}

			// 手動のバックアップ
			s_battleMgr.Save(false);

			s_battleMgr.LogComment(m_unit, m_message);
		}

		public override bool isFinished
		{
			// フレーム終了チェック
			get { return (m_localState == eLocalState.FinishedNetworkConnection); }
		}
	}

	/// <summary>
	/// 東国ダメージ
	/// </summary>
	private class PROC_EastDamage : ProcessBase
	{

		int m_value;
		float m_cnt;
		int m_max;

		public PROC_EastDamage(int value)
		{
			m_value = value;
			// -1 marks "no max", which makes Init use DamageToEast rather than DamageToEastDirect.
			m_max = -1;
		}

		public PROC_EastDamage(int value, int max)
		{
			m_value = value;
			m_max = max;
		}

		protected override void Init()
		{
			if (m_max == -1)
			{
				s_battleMgr.m_battleStatus.DamageToEast(m_value);
			} 
			else
			{
				s_battleMgr.m_battleStatus.DamageToEastDirect(m_value, m_max);
			}
		}

		protected override void ExecLocal()
		{ 
			// A fixed display wait: the step finishes once more than 2 seconds of frame time have
			// passed, whatever the damage.
			m_cnt += Time.deltaTime;
		}

		public override bool isFinished
		{
			get { return m_cnt > 2; }
		}
	}

	/// <summary>
	/// 西国ダメージ
	/// </summary>
	private class PROC_WestDamage : ProcessBase
	{
		int m_value;
		float m_cnt;
		int m_max;

		public PROC_WestDamage(int value)
		{
			m_value = value;
			// -1 marks "no max", which makes Init use DamageToWest rather than DamageToWestDirect.
			m_max = -1;
		}

		public PROC_WestDamage(int value, int max)
		{
			m_value = value;
			m_max = max;
		}

		protected override void Init()
		{
			if (m_max == -1)
			{
				s_battleMgr.m_battleStatus.DamageToWest(m_value);
			}
			else
			{
				s_battleMgr.m_battleStatus.DamageToWestDirect(m_value, m_max);
			}
		}

		protected override void ExecLocal()
		{
			// Same 2-second hold as the east damage step.
			m_cnt += Time.deltaTime;
		}

		public override bool isFinished
		{
			get { return m_cnt > 2; }
		}
	}

	/// <summary>
	/// リバイブ[戦国ガチャ券にて復活]
	/// </summary>
	private class PROC_Revive : ProcessBase
	{
		BattleUnit m_unit;
		Vector2 m_pos;

		public PROC_Revive(BattleUnit unit, Vector2 pos)
		{
			m_unit = unit;
			m_pos = pos;
		}

		protected override void Init()
		{
			// One-shot step that revives m_unit at m_pos.
			m_unit.Revive(m_pos);
		}
	}

	/// <summary>
	/// 待ち時間
	/// </summary>
	private class PROC_WaitTime : ProcessBase
	{
		float m_time;
		float m_cnt;

		public PROC_WaitTime(float time)
		{
			m_time = time;
			m_cnt = 0;
		}

		protected override void ExecLocal()
		{
			// Sums frame time; completion needs it to exceed m_time strictly, so a time of 0 ends
			// after the first frame with a positive delta.
			m_cnt += Time.deltaTime;
		}

		public override bool isFinished
		{
			get { return m_cnt > m_time; }
		}
	}

	/// <summary>
	/// フェードアウト処理
	/// </summary>
	private class PROC_FadeOut : ProcessBase
	{
		public PROC_FadeOut()
		{
		}

		protected override void Init()
		{
			s_battleMgr.FadeOut();
		}

		public override bool isFinished
		{
			// Needs base completion and the manager's fade state; PROC_RestartTurn runs this as a
			// child process.
			get { return base.isFinished && s_battleMgr.IsFinishedFade(); }
		}
	}

	/// <summary>
	/// フェードイン開始
	/// </summary>
	private class PROC_FadeIn : ProcessBase
	{
		public PROC_FadeIn()
		{
		}

		protected override void Init()
		{
			s_battleMgr.FadeIn();
		}

		public override bool isFinished
		{
			// Same completion rule as the fade-out, after FadeIn is requested.
			get { return base.isFinished && s_battleMgr.IsFinishedFade(); }
		}
	}
	/// <summary>
	/// 会話制御
	/// </summary>
	private partial class PROC_Talk : ProcessBase
	{
		/// <summary>
		/// Dialogue lines for this talk id; replaced by null when talk is turned off.
		/// </summary>
		private List<cpu_talk.Element> m_talkElem = new List<cpu_talk.Element>();

		/// <summary>
		/// 前回の状態
		/// </summary>
		private eLocalState m_prelocalState;
		/// <summary>
		/// ローカルProcess状態
		/// </summary>
		private eLocalState m_localState = eLocalState.StartProc;
		/// <summary>
		/// カメラ制御Proc
		/// </summary>
		ProcessBase m_focusProc = null;
		/// <summary>
		/// セリフ抽出用インデックス
		/// </summary>
		int m_talkIndex = 0;
		/// <summary>
		/// メッセージID
		/// </summary>
		int m_mesId = 0;
		/// <summary>
		/// 会話記録読込用ハンドル
		/// </summary>
		uint m_ABHandle = 0;
		/// <summary>
		/// 会話記録用要素
		/// </summary>
		ABVersionParam.Element m_ABElem = null;
		/// <summary>
		/// 一つ前のステートの経過時間
		/// </summary>
		float m_StateCnt = 0;
		/// <summary>
		/// 待機時間
		/// </summary>
		float m_WaitCnt = 0;
		/// <summary>
		/// 次の楽曲
		/// </summary>
		int m_CurrentBGM = 0;
		/// <summary>
		/// 出陣バトルかどうか
		/// </summary>
		bool m_startBattle = false;

		/// <summary>
		/// Loads the talk lines for id. Outside the first battle, the battleTalkOn setting can
		/// discard them, while the first battle always keeps them. Null or empty data starts in
		/// EndProc.
		/// </summary>
		public PROC_Talk(int id, bool startBattle)
		{
			//--------- 会話データ作成
			m_talkElem = cpu_talk.Get(id);
			m_startBattle = startBattle;
			if (!s_battleMgr.IsFirstBattle() && !SystemDataManager.Instance.battleTalkOn)
			{
				m_talkElem = null;
			}
			if (m_talkElem == null || m_talkElem.Count == 0)
			{
				m_localState = eLocalState.EndProc;
			}
			else
			{
				m_localState = eLocalState.StartProc;
			}
		}

		protected override void Init()
		{
			// In EndProc, Init returns before touching any UI or flags, so nothing needs to be
			// restored.
			if (m_localState == eLocalState.EndProc)
			{//即時終了
				return;
			}

			m_CurrentBGM = 0;

			s_battleMgr.HideTurnUI(true, true, true);
			PlayTween(s_battleMgr.m_leftButtons2, true, TWGRP_L_Buttons2);
		
			// The skip button is offered only outside the first battle.
			if (!s_battleMgr.IsFirstBattle())
			{//演出スキップボタン出現
				s_battleMgr.m_buttonSkipBTalk.gameObject.SetActive(true);
				s_battleMgr.m_buttonSkipBTalk.GetComponent<UIPanel>().alpha = 1;
			}

			// The background panel and clip adjust are changed before SetNextStep chooses the
			// first talk state.
			s_battleMgr.m_bgPanel.enabled = false;
			s_battleMgr.GetGridManager().NoClipAdjust = true;

			//最初のステート設定
			SetNextStep();
		}
	}

	/********************************************************************************/
	/*　　Process classes (End)
	/********************************************************************************/
}
