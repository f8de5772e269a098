/*
 * Runs timed battle presentation steps as nested process classes: a camera sweep over the map, a
 * doom countdown on one unit, a recovery display for one corps, a plain zoom, and an asset bundle
 * load. Each class sets its starting values in the constructor and makes one-time UI changes in
 * Init. ExecLocal then advances a small state enum by Time.deltaTime, and isFinished reports true
 * once the final state is reached. All of them work through the shared static s_battleMgr. Several
 * disable m_bgPanel and set the grid's NoClipAdjust while they run, then restore both before
 * finishing. Three classes offer Skip, which jumps ahead and applies end results at once.
 */
using UnityEngine;
using System.Collections.Generic;

using RDHTypes;

// 各クラス名、.cs ファイル名は同じというルールに従う

/// <summary>
/// バトルメインマネージャ
/// </summary>
public partial class BattleMainManager : MonoBehaviour 
{
	//---------------------------------------------------
	// プロセス の部品(の様なクラス)　継承 or 実体化 用

	/// <summary>
	/// 全体見回しプロセス
	/// </summary>
	private class PROC_WholeMapViewing : ProcessBase
	{
		/// <summary>
		/// Phases run in declared order: zoom in, pan through each point in m_grid, zoom back to
		/// the starting scale, then done.
		/// </summary>
		private enum eLocalState
		{
			WaitScaling,	// (少し)待ち：スケーリング
			WaitViewing,	// 見回し
			WaitScaling2,
			FinishedViewing,
		}
        
		private eLocalState m_localState;
		
		private Vector2 m_bgMoveStartPos;
		private Vector2 m_bgMoveEndPos;

		/// <summary>
		/// Seconds spent in the current phase. It is reset at each phase change and at each new pan
		/// target, so every ease starts from zero.
		/// </summary>
		private float viewingW;   		// 見回し用のウェイトカウンタ
	
		/// <summary>
		/// Screen fractions used both as the point the pans bring a cell to and as the zoom pivot.
		/// With 0.5 and 0.35, that is half the width and about a third of the height.
		/// </summary>
		private float m_offsetX;
		private float m_offsetY;

		// 見回し関係
		private Vector2[] m_grid = new Vector2[5];

		/// <summary>
		/// Index into m_grid of the current pan target; it starts at 0 by field default.
		/// </summary>
		private int m_index;

		/// <summary>
		/// Start and end scale of the running zoom. They are swapped when the pan phase ends, so
		/// the second zoom returns to the scale the sweep began with.
		/// </summary>
		private float m_startGridScale;
		private float m_endGridScale;
        
		/// <summary>
		/// When set, the panel is never moved and the pan phase ends after its first 1.4 second
		/// wait.
		/// </summary>
		private bool m_notScaling;
		
		//-----------------------------------------


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PROC_WholeMapViewing()
		{
			m_localState = eLocalState.WaitScaling;
			viewingW = 0;
        
			// 見回す座標を決定
			int x = (int)(s_battleMgr.m_GridManager.gridX / 3.3);
			// The four corner points sit about 30 percent in from each edge. For a 20 by 15 grid,
			// x = (int)(20 / 3.3) = 6 and y = (int)(15 / 3.3) = 4, giving (6,4), (14,4), (14,11)
			// and (6,11).
			int y = (int)(s_battleMgr.m_GridManager.gridY / 3.3);

			m_grid[0] = new Vector2(x, y);
			m_grid[1] = new Vector2(s_battleMgr.m_GridManager.gridX - x, y);
			m_grid[2] = new Vector2(s_battleMgr.m_GridManager.gridX - x, s_battleMgr.m_GridManager.gridY - y);
			m_grid[3] = new Vector2(x, s_battleMgr.m_GridManager.gridY - y);

			// The fifth and last point is the first player unit's cell, so the sweep ends on it.
			// If that entry is null, the slot keeps Vector2.zero.
			BattleUnit p = s_battleMgr.GetPlayerUnit()[0];
			if (p != null)
			{
				m_grid[4] = p.GetGridPos();
			}
		
			// 見回し用オフセット値
			m_offsetX = 0.5f;
			m_offsetY = 0.35f;

			//処理終了信号を置いておく
			s_battleMgr.centeringEnd = false;

			// 見回し用スケーリング設定
			m_startGridScale = s_battleMgr.GetGridManager().currentScale;
            m_endGridScale = 3.0f;
            
            // Both dimensions must be 12 or less; a 12 by 20 map still pans.
            if ( s_battleMgr.m_GridManager.gridX <= 12 && s_battleMgr.m_GridManager.gridY <= 12)
            {
            	m_notScaling = true;
            }
		}

		/// <summary>
		/// 初期化時 オーバーライド
		/// </summary>
		protected override void Init()
		{
			// Hides the common blackboard and disables the upper barrier collider before the
			// sweep. The timer is cleared so the first zoom starts from zero.
			CommonBlackBoardController.Instance.Hide();
			s_battleMgr.m_BGBarrierHi.DisableCollider();

			viewingW = 0;
        }

		/// <summary>
		/// スキップする
		/// </summary>
		public void Skip()
		{
			// Only the pan phase reacts. It jumps to the last point and restarts the pan timer, so
			// the next ExecLocal eases toward that point. A second Skip on the last point, or a
			// Skip in any other phase, does nothing.
			eLocalState state = m_localState;

			switch (state)
			{
			case eLocalState.WaitViewing:
				if (m_index != (m_grid.Length - 1))
				{
					m_index = (m_grid.Length - 1);
					m_offsetY = UNIT_CENTERING_SEC;	// ここで真ん中にいってもらう
					CalcGridPos();
					viewingW = 0;
				}
				break;
			}
		}

		/// <summary>
		/// Stores the panel's present local position as the pan start. The pan end is that position
		/// shifted so the current m_grid point lands on the offset screen point.
		/// </summary>
		private void CalcGridPos()
		{
			Vector2 pos = s_battleMgr.GetGridManager().GridPosToScreenPos(m_grid[m_index]);

			Vector2 scrRate = Vector2.zero;
			// Screen-pixel distances are converted to panel units by the ratio of the restrict
			// panel's clip size (z, w) to the screen size. For example, a clip width of 960 on a
			// 1920-wide screen halves every x offset.
			scrRate.x = (s_battleMgr.GetGridManager().m_RistrictPanel.clipRange.z / Screen.width);
			scrRate.y = (s_battleMgr.GetGridManager().m_RistrictPanel.clipRange.w / Screen.height);

            Vector2 gridCenterOffset = new Vector2(Screen.width * m_offsetX, Screen.height * m_offsetY);
			
			// The difference is target minus current, so adding it to the panel position carries
			// the point onto the target.
			Vector2 diff = gridCenterOffset - pos;
			diff.x *= scrRate.x;
			diff.y *= scrRate.y;
			Vector2 movePos = new Vector2(s_battleMgr.m_bgPanel.transform.localPosition.x + diff.x,
				s_battleMgr.m_bgPanel.transform.localPosition.y + diff.y);

			m_bgMoveStartPos = s_battleMgr.m_bgPanel.transform.localPosition;
			m_bgMoveEndPos = movePos;
		}

		/// <summary>
		/// メイン処理
		/// </summary>
		protected override void ExecLocal()
		{	
			switch (m_localState)
			{
            case eLocalState.WaitScaling:
            	{
			      		// Zoom phase: over 0.6 seconds the scale eases from the start value to 3.0
			      		// around the offset point. sin(t * pi / 2) starts fast and slows to a
			      		// stop; at 0.3 seconds t is 0.5 and the eased value is about 0.71.
			      		viewingW += Time.deltaTime;
			
			    		// 移動と伸縮
			    		float limit = 0.6f;				// 待ち時間
			    		float timeRate = viewingW / limit;	// 進行度
			    		timeRate = Mathf.Clamp(timeRate, 0.0f, 1.0f);
                        timeRate = Mathf.Sin(timeRate * 0.5f * Mathf.PI);
			
						float currentScale = Mathf.Lerp(m_startGridScale, m_endGridScale, timeRate);
						Vector2 gridPos = new Vector2(Screen.width * m_offsetX, Screen.height * m_offsetY);
						s_battleMgr.GetGridManager().Scaling(currentScale, gridPos);
			
			    		// The first pan target is computed only after the last Scaling call, so it
			    		// reads the panel position the zoom left behind.
			    		if (viewingW >= limit)
			    		{
			    			m_localState = eLocalState.WaitViewing;
							
							// 座標計算
							CalcGridPos();
							
							// 動かす時間
							viewingW = 0;
			    		}
            		}
                break;

			case eLocalState.WaitViewing:
					{
						// Pan phase: each target gets 1.4 seconds of the same sine ease from
						// m_bgMoveStartPos to m_bgMoveEndPos.
						viewingW += Time.deltaTime;

	        			// 移動と伸縮
	        			float wait = 1.4f;				// 待ち時間
						float timeRate = viewingW / wait;	// 進行度
						timeRate = Mathf.Clamp(timeRate, 0.0f, 1.0f);
						timeRate = Mathf.Sin(timeRate * 0.5f * Mathf.PI);

						if ( !m_notScaling )
						{
							Vector2 pos = Vector2.Lerp(m_bgMoveStartPos, m_bgMoveEndPos, timeRate);
					
							s_battleMgr.m_bgPanel.transform.localPosition = pos;

							//--------------------------------------------
							// クリッピングエリアの補正
						
							UIPanel panel = s_battleMgr.m_bgPanel.GetComponent<UIPanel>();
							Vector4 p = panel.clipRange;
						
							// The clip range is set to the negated panel position, so the clipped
							// window moves opposite to the panel content.
							p.x = -pos.x;
							p.y = -pos.y;
						
							panel.clipRange = p;
						}

						// 待ち時間が過ぎたら次へ
						if (viewingW >= wait)
						{
							// After the fifth point, the index reaches 5 and the phase ends; on
							// small maps it ends after the first wait. The scales are swapped so
							// the next zoom runs from the current scale back to the one read in
							// the constructor.
							m_index++;
							if (m_index >= m_grid.Length || m_notScaling)									// ５回目の移動が終了したら
	        				{
	        					m_localState = eLocalState.WaitScaling2;
	        					m_endGridScale = m_startGridScale;
	        					m_startGridScale = s_battleMgr.GetGridManager().currentScale;
	        					viewingW = 0;
	        				}
	        				else
	        				{
	        					// When the next target is the last point, the vertical aim is
	        					// changed before its move is computed.
	        					if (m_index == (m_grid.Length-1))
	        					{
									m_offsetY = UNIT_CENTERING_SEC;		// ここで真ん中にもどってもらう
								}
	        					// 座標計算
								CalcGridPos();
                    			
	        					// 動かす時間
	        					viewingW = 0;
	        				}
						}
					}
                break;
			case eLocalState.WaitScaling2:
				{
		      		// Return zoom: the same 0.6 second ease, after which the sweep finishes and
		      		// centeringEnd is set true, pairing with the false set in the constructor.
		      		viewingW += Time.deltaTime;
		
		    		// 移動と伸縮
		    		float limit = 0.6f;				// 待ち時間
		    		float timeRate = viewingW / limit;	// 進行度
		    		timeRate = Mathf.Clamp(timeRate, 0.0f, 1.0f);
                    timeRate = Mathf.Sin(timeRate * 0.5f * Mathf.PI);
		
					float currentScale = Mathf.Lerp(m_startGridScale, m_endGridScale, timeRate);
					Vector2 gridPos = new Vector2(Screen.width * m_offsetX, Screen.height * m_offsetY);
					s_battleMgr.GetGridManager().Scaling(currentScale, gridPos);
		
		    		if (viewingW >= limit)
		    		{
		    			m_localState = eLocalState.FinishedViewing;
						s_battleMgr.centeringEnd = true;
		    		}
				}
				break;
			}
		}

		/// <summary>
		/// クリアしてよいかどうか
		/// </summary>
		public override bool isFinished
		{
			get
			{	
				if ( m_localState == eLocalState.FinishedViewing)
				{
					return true;
				}
				return false;
			}
		}
	}
    //---------------------------------------------------
	/// <summary>
	/// カウントダウンプロセス
	/// </summary>
	private class PROC_DoomCountDown : ProcessBase
	{
		/// <summary>
		/// Effects start 0.5 seconds into the process, and the death sequence ends at 3.5 seconds.
		/// </summary>
		private const float CountDownCnt = 0.5f;
		private const float DieCnt = CountDownCnt + 3.0f;

		private enum eLocalState
        {
			WaitCountDown,			// 待ち
			WaitCancel,				// 封印解除
			WaitDie,				// 破壊
			Finished,				// 通り過ぎた
        }

		private eLocalState m_localState;
		private float m_stateCnt;

		private BattleUnit m_unit;
		/// <summary>
		/// Handle of the running animation effect, where 0 means none. The states use it to start
		/// an effect only once and to finish only after one was started.
		/// </summary>
		private int m_EffectHandle;

		private BattleUnitEffect_ChangeTolerance m_unitEffect_ct;
        private bool[] m_bPlayedEffectSe = new bool[2];

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PROC_DoomCountDown(BattleUnit unit, bool cancel = false)
		{
			m_unit = unit;
			StatusChange status = m_unit.GetStatusChange();
			// A unit at the die count is held at 1 HP while the sequence runs. Delete and the
			// WaitDie finish set it to 0.
			if ( status.doomCnt == BattleSkillParam.DoomCnt_DieNum )
			{
				//HP	(現時点で死ぬか判定を受け付けないため)
				unit.HP = 1;
			}
			m_stateCnt = 0;
			m_EffectHandle = 0;
			if (cancel)
			{
				m_localState = eLocalState.WaitCancel;
			}
			else if ( status.doomCnt > 0 )
			{
				m_localState = eLocalState.WaitCountDown;
			}
			else if( status.doomCnt == BattleSkillParam.DoomCnt_DieNum )
			{
				m_localState = eLocalState.WaitDie;
			}

		}

		/// <summary>
		/// 初期化時実行関数
		/// </summary>
		protected override void Init()
        {
			// Takes over the view: hides the blackboard, disables the barrier collider, makes the
			// unit icon opaque, disables the background panel and suspends clip adjustment. Every
			// path into Finished re-enables the panel and clip adjustment.
			CommonBlackBoardController.Instance.Hide();
			s_battleMgr.m_BGBarrierHi.DisableCollider();
			s_battleMgr.m_iconManager.SetAlpha(m_unit, 1.0f);
			s_battleMgr.m_bgPanel.enabled = false;
			s_battleMgr.GetGridManager().NoClipAdjust = true;
			
		}
		
		/// <summary>
		/// 強制終了
		/// </summary>
		public override void Abort()
		{
			// Aborting runs Delete, so the view and the unit are restored as on a normal finish.
			base.Abort();
			Delete();
		}
		
		/// <summary>
        /// スキップする
		/// </summary>
		public void Skip()
		{	
			// 次の演出
			if( m_localState == eLocalState.WaitDie
			&& m_unit.GetState() == BattleUnit.eState.Idle)
			{
			}
			else
			{
				// Skip is ignored while the death sequence waits on an idle unit, so Die is still
				// reached. In any other case, Delete ends the process at once.
				Delete();
			}
		}
		
		/// <summary>
        /// 開始前状態へ戻す
		/// </summary>
		private void Delete()
		{
			// Restores the panel and clip adjustment, zeroes HP if the death sequence was running,
			// clears the doom count, stops any effect and marks the process finished. A repeat
			// call only repeats the restores.
			s_battleMgr.m_bgPanel.enabled = true;
			s_battleMgr.GetGridManager().NoClipAdjust = false;
			if(m_localState == eLocalState.WaitDie)
			{
				m_unit.HP = 0;
			}

			m_unit.SetDoomCnt(0);
			if ( m_EffectHandle != 0 )
			{
				s_battleMgr.m_animEffectManager.Deactivate(m_EffectHandle);
				m_EffectHandle = 0;
			}
			m_localState = eLocalState.Finished;
		}

		/// <summary>
		/// 実行関数
		/// </summary>
		protected override void ExecLocal()
		{
			// One counter spans the whole process, because the state changes only to finish. Every
			// threshold below is measured in seconds since the first frame.
			m_stateCnt += Time.deltaTime;
			switch (m_localState)
			{
			case eLocalState.WaitCountDown:
				// Countdown step: after 0.5 seconds the doom count is cleared and the view
				// restored, with no effect played.
				if ( m_stateCnt >= CountDownCnt )
				{
					m_unit.SetDoomCnt(0);
					s_battleMgr.m_bgPanel.enabled = true;
					s_battleMgr.GetGridManager().NoClipAdjust = false;
					m_localState = eLocalState.Finished;
				}
				break;

			case eLocalState.WaitDie:
				// Death sequence timeline: at 0.5 s the doom effect starts at the unit's position
				// and current zoom. From 1.75 s, Die is called while the unit is idle. At 3.5 s HP
				// goes to 0, the effect stops and the view is restored.
				if ( m_stateCnt >= CountDownCnt && m_EffectHandle == 0 )
				{
					m_unit.SetDoomCnt(0);
					m_EffectHandle = s_battleMgr.m_animEffectManager.ActivateDoomEffect(
						m_unit.transform.position,
						s_battleMgr.m_BGZoomController.GetCurrentValue());
				}
                if (m_stateCnt >= (CountDownCnt + 1.25f) && m_unit.GetState() == BattleUnit.eState.Idle)
                {
                    m_unit.Die();
                }
				if ( m_stateCnt >= DieCnt && m_EffectHandle != 0)
				{
					s_battleMgr.m_bgPanel.enabled = true;
					s_battleMgr.GetGridManager().NoClipAdjust = false;
					m_unit.HP = 0;
					s_battleMgr.m_animEffectManager.Deactivate(m_EffectHandle);
					m_EffectHandle = 0;
					m_localState = eLocalState.Finished;
				}
				break;
			case eLocalState.WaitCancel:
				// Cancel timeline: at 0.5 s the tolerance-change effect starts. From 1.5 s, each
				// frame zeroes the doom count in the status, writes it back and refreshes the
				// icon. At 2.0 s the effect stops and the view is restored.
				if ( m_stateCnt >= CountDownCnt && m_EffectHandle == 0)
				{
					m_EffectHandle = s_battleMgr.m_animEffectManager.ActivateChangeToleranceEffect(
					ref m_unitEffect_ct,
					m_unit.transform.position,
					s_battleMgr.m_BGZoomController.GetCurrentValue(),
					null,
					BattleSkillParam.eDispUnitEffect.CancelState,
					m_unit.GetStatusChange(),
					m_unit.GetStatusChange());
				}
				if ( m_stateCnt >= (CountDownCnt + 1.0f) )
				{
                   	// The zeroed status is written back through SetStatusChange and then passed to
                   	// the icon manager.
                   	StatusChange status = m_unit.GetStatusChange();
                   	status.doomCnt = 0;
                                        
					// 戻す	
					m_unit.SetStatusChange(status);
					s_battleMgr.GetIconManager().SetPUPIcon(m_unit, status);
                	m_unit.SetDoomCnt(0);
				}
				if ( m_stateCnt >= (CountDownCnt + 1.5f) && m_EffectHandle != 0)
				{
					s_battleMgr.m_bgPanel.enabled = true;
					s_battleMgr.GetGridManager().NoClipAdjust = false;
					s_battleMgr.m_animEffectManager.Deactivate(m_EffectHandle);
					m_EffectHandle = 0;
					m_localState = eLocalState.Finished;
				}
				break;
			}
		}

		public override bool isFinished
		{
			get
			{
				if (m_localState == eLocalState.Finished)
				{	
					return true;
				}
				return false;
			}
		}
	}

	//---------------------------------------------------
	/// <summary>
	/// 全体回復プロセス
	/// </summary>
	private class PROC_WholeRecovery : ProcessBase
	{
		/// <summary>
		/// States run as WaitScaling, WaitFocusing, WaitRecovery, FinishedWholeRecovery, which
		/// differs from the declared order.
		/// </summary>
		private enum eLocalState
		{
			WaitFocusing,			// 対象の大元ユニットにフォーカスする
			WaitScaling,			// スケーリング
			WaitRecovery,			// 回復演出待ち
			FinishedWholeRecovery,	// 終了
		}

		private eLocalState m_localState;
		/// <summary>
		/// Child focusing process, created when the zoom ends and executed from ExecLocal until it
		/// reports finished.
		/// </summary>
		private ProcessBase m_focusProc;
		/// <summary>
		/// Center of the bounding box around all targets, used as the focus cell.
		/// </summary>
		private Vector2 m_grid;			// フォーカスしているグリッド
		
		private float m_stateCnt;		// 内部カウンタ
		private float m_offsetX;
		private float m_offsetY;
		
		private float m_startGridScale;
		private float m_endGridScale;
		
		/// <summary>
		/// Parallel lists: m_UnitHP[i] holds the HP of m_targetUnit[i] when focusing ends, and that
		/// value is put back when the gauges are raised.
		/// </summary>
		private List<BattleUnit> m_targetUnit = new List<BattleUnit>();
		private List<int> m_UnitHP = new List<int>();
		
		/// <summary>
		/// Index 0 marks the first sound; index 1 marks the gauge raise with the second sound. Both
		/// are cleared when the recovery display starts.
		/// </summary>
		private bool[] m_bPlayedEffectSe = new bool[2];
		
		//-----------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PROC_WholeRecovery(BattleUtil.eCorps corps)
		{
			// 対象ユニットの範囲
			int width_min = BattleMapData.instance.mapWidth;
			// Bounds start inverted, with min at map size and max at 0, so the first target sets
			// all four. For example, targets at (3,5) and (9,2) give x from 3 to 9 and y from 2 to
			// 5.
			int height_min = BattleMapData.instance.mapHeight;
			int width_max = 0;
			int height_max = 0;
			
			List<BattleUnit> allUnit = s_battleMgr.GetUnitManager().unitList;
            // Recovery applies only from turn 2 through the regulation's last turn (a turn_max of 0
            // or less is no limit). Outside that range no targets are collected and the process
            // finishes at once.
            if ((s_battleMgr.m_turnCount <= BattleEntryInfo.regulation.turn_max || BattleEntryInfo.regulation.turn_max <= 0) && s_battleMgr.m_turnCount > 1)
			{
				foreach (BattleUnit unit in allUnit)
				{
					// A target must be in the given corps, alive, and have a recovery rate above
					// zero.
					if ( unit.corps != corps || unit.isDead || unit.GetStatusChange().recovery <= 0 )	continue;
					m_targetUnit.Add(unit);

					if (unit.GetGridPos().x <= width_min)
					{
						width_min = (int)unit.GetGridPos().x;
					}
					if (unit.GetGridPos().y <= height_min)
					{
						height_min = (int)unit.GetGridPos().y;
					}
					
					if (unit.GetGridPos().x >= width_max)
					{
						width_max = (int)unit.GetGridPos().x;
					}
					if (unit.GetGridPos().y >= height_max)
					{
						height_max = (int)unit.GetGridPos().y;
					}
				}
			}
		

			// 見回し対象が存在しない 以外のパターン
			if ( m_targetUnit.Count > 0 )
			{	
				// Integer halving rounds down: for x 3 to 9 and y 2 to 5, the center is (3 + 3, 2
				// + 1) = (6, 3).
				m_grid = new Vector2(width_min + (width_max - width_min) / 2,
					height_min + (height_max - height_min) / 2);

	       
				// 状態
				m_stateCnt = 0;


				// 見回し用スケーリング設定
				m_startGridScale = s_battleMgr.GetGridManager().currentScale;
				m_endGridScale = 3.0f;
			

				// 状態を変更
				m_localState = eLocalState.WaitScaling;
			}

			// 対象ユニットが存在しない！？
			else
			{
				// With no targets, the process is finished from the start and Init leaves the view
				// untouched.
				m_localState = eLocalState.FinishedWholeRecovery;
			}
		}

		/// <summary>
		/// 初期化時 オーバーライド
		/// </summary>
		protected override void Init()
		{
			if (m_localState == eLocalState.FinishedWholeRecovery)	return;
			
			CommonBlackBoardController.Instance.Hide();
			s_battleMgr.m_BGBarrierHi.DisableCollider();
			s_battleMgr.m_bgPanel.enabled = false;
			s_battleMgr.GetGridManager().NoClipAdjust = true;
		}

		/// <summary>
		/// スキップする
		/// </summary>
		public void Skip()
		{
			// Before the display starts, Skip shows the numbers at once and ends without changing
			// HP. During the display, it completes the gauges and forces the timer past the end so
			// the next ExecLocal wraps up.
			switch (m_localState)
			{
			case eLocalState.WaitFocusing:
			case eLocalState.WaitScaling:
				// 値をここですべて入れる
                foreach (BattleUnit unit in m_targetUnit)
                {
					// The shown amount is the recovery rate times max HP, truncated, or 0 if
					// recovery is disabled. For example, 0.25 of 130 max HP shows 32.
					int value = (int)(unit.GetStatusChange().recovery * unit.maxHP);
					if ( unit.GetStatusChange().disable_recovery == 1 )
					{
						value = 0;
					}
					// 回復エフェクト(AP)
					Vector3 pos = BattleMainManager.Instance.GetGridManager().GridPosToBGPos(unit.GetGridPos());
					Vector3 offset = (BattleMainManager.Instance.GetGridManager().xAxis
						+ BattleMainManager.Instance.GetGridManager().yAxis) * 0.5f;	// マスの真ん中にいるように調整
					pos += offset;
					BattleAnimEffectManager.Instance.ActivateNumericsEffect(value,0,pos, BattleMainManager.Instance.m_battleEffectRoot, NumericsEffect.eNumColor.Recovery, 0.125f );
					s_battleMgr.GetIconManager().SetHPGageDisp(unit);
				}
				foreach(BattleUnit unit in m_targetUnit)
				{
					unit.SkipUnitEffect(true);
				}
		
                s_battleMgr.m_bgPanel.enabled = true;
                s_battleMgr.GetGridManager().NoClipAdjust = false;
                m_localState = eLocalState.FinishedWholeRecovery;	// 終了時間を早める
				break;
			case eLocalState.WaitRecovery:
				// The first sound is marked as played so it does not start after the skip. The
				// gauge raise runs only if it has not already happened.
				m_bPlayedEffectSe[0] = true;
				if (!m_bPlayedEffectSe[1])
					{
						m_bPlayedEffectSe[1] = true;
						
						// ゲージ変える
			        	for(int i = 0, max = m_targetUnit.Count; i < max; ++i)
			        	{
			        		m_targetUnit[i].HP = m_UnitHP[i];
							s_battleMgr.GetIconManager().ChangeGageDisp(m_targetUnit[i]);
	
			        	}
	 				SoundManager.Instance.PlaySe(15, 1.0f, 1.0f);
				}
				foreach(BattleUnit unit in m_targetUnit)
				{
					unit.SkipUnitEffect(false);
					unit.UnDispActMessage();
				}		
				// 5.0 is above the 4.0 second cap in WaitRecovery, so the next frame ends the
				// process whatever state the units are in.
				m_stateCnt = 5.0f;
				break;
			}
		}

		/// <summary>
		/// メイン処理
		/// </summary>
		protected override void ExecLocal()
		{
			switch (m_localState)
			{
			case eLocalState.WaitScaling:
			{
				// Zoom phase: the scale eases to 3.0 over 0.6 seconds. A focusing process on the
				// box center then starts, with centeringEnd cleared.
				m_stateCnt += Time.deltaTime;
				float limit = 0.6f;
				float timeRate = m_stateCnt / limit;
				timeRate = Mathf.Clamp(timeRate, 0.0f, 1.0f);
                timeRate = Mathf.Sin(timeRate * 0.5f * Mathf.PI);
				
				float currentScale = Mathf.Lerp(m_startGridScale, m_endGridScale, timeRate);
				Vector2 gridPos = new Vector2(Screen.width * m_offsetX, Screen.height * m_offsetY);
				s_battleMgr.GetGridManager().Scaling(currentScale, gridPos);
					
								
				if (m_stateCnt >= limit)
				{
					m_focusProc = new PROC_GridFocusing(m_grid, 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC);
					s_battleMgr.centeringEnd = false;
					m_localState = eLocalState.WaitFocusing;
				}
            }
			
			break;
			
			case eLocalState.WaitFocusing:
				// The child runs only through this call until it finishes. Then each target's
				// current HP is saved, its HP is set back to HP_beforeRecovery for display, and
				// its effect starts.
				if (m_focusProc.isFinished)
				{
					s_battleMgr.centeringEnd = true;
					//値をここですべて入れる
                    foreach (BattleUnit unit in m_targetUnit)
                    {
						// 多重演出に対応させるためリストに入れておく
						m_UnitHP.Add(unit.HP);
						// The gauge first shows the pre-recovery HP; 2.5 seconds into WaitRecovery
						// the saved HP is put back, so the gauge moves up.
						unit.HP = unit.HP_beforeRecovery;
						s_battleMgr.GetIconManager().SetHPGageDisp(unit);
						int value = (int)(unit.maxHP * unit.GetStatusChange().recovery);
						if ( unit.GetStatusChange().disable_recovery == 1 )
						{
							value = 0;
							unit.UnitMessage("回復無効！", 2.0f, BattleUtil.LABELCOLOR_DOWN, 8.0f);
						}
						unit.UnitEffect(value, 3.5f);
					}
					m_bPlayedEffectSe[0] = false;
					m_bPlayedEffectSe[1] = false;			
	                m_stateCnt = 0;
                    m_localState = eLocalState.WaitRecovery;
					
				
				}
				else
				{
					m_focusProc.Exec();
				}
				break;
			case eLocalState.WaitRecovery:	
				// 全員のエフェクトが消えるのを待つ	
				int count = 0;
            	// Counts targets in the Idle, Disappear or Dead state.
            	for (int i = 0, max = m_targetUnit.Count; i < max; ++i)
            	{
            		if (m_targetUnit[i].GetState() == BattleUnit.eState.Idle || m_targetUnit[i].GetState() == BattleUnit.eState.Disappear || m_targetUnit[i].GetState() == BattleUnit.eState.Dead )
            		{
            			++count;
            		}
            	}
            	
            	m_stateCnt += Time.deltaTime;
            	
				// Timeline from the start of this phase: sound 21 plays after 0.1 s, and the
				// gauges rise to the saved HP with sound 15 after 2.5 s.
				if (!m_bPlayedEffectSe[0] && m_stateCnt > 0.1f)
				{
					SoundManager.Instance.PlaySe(21, 1.0f, 1.0f);
					m_bPlayedEffectSe[0] = true;
				}

				if (!m_bPlayedEffectSe[1] && m_stateCnt > 2.5f)
				{
					m_bPlayedEffectSe[1] = true;
					
					// ゲージ変える
			        for(int i = 0, max = m_targetUnit.Count; i < max; ++i)
			        {
			        	m_targetUnit[i].HP = m_UnitHP[i];
						s_battleMgr.GetIconManager().ChangeGageDisp(m_targetUnit[i]);

			        }
	 				SoundManager.Instance.PlaySe(15, 1.0f, 1.0f);
				}

            	
            	// Ends after 3 seconds once every target is counted, or after 4 seconds
            	// regardless. A unit still busy at 3.2 s delays the end until it settles or until
            	// 4 s.
            	if (( count >= m_targetUnit.Count && m_stateCnt > 3.0f ) || m_stateCnt > 4.0f)
				{
					foreach (BattleUnit unit in m_targetUnit)
					{
						// All effect handles on a unit are stopped and cleared, and a unit still
						// in UnitEffect is forced out of it.
						foreach(int i in unit.effectHandle)
						{
						s_battleMgr.m_animEffectManager.Deactivate(i);
						}
						unit.effectHandle.Clear();
						if(unit.GetState() == BattleUnit.eState.UnitEffect)
							unit.SkipUnitEffect(true);
						unit.UnDispActMessage();

					}
					s_battleMgr.m_bgPanel.enabled = true;
					s_battleMgr.GetGridManager().NoClipAdjust = false;
					
					m_localState = eLocalState.FinishedWholeRecovery;
				}
				break;
			}
		}

		/// <summary>
		/// クリアしてよいかどうか
		/// </summary>
		public override bool isFinished
		{
			get
			{	
				if ( m_localState == eLocalState.FinishedWholeRecovery)
				{
					return true;
				}
				return false;
			}
		}
	}


	//---------------------------------------------------
		/// <summary>
		/// グリッドスケーリングプロセス
		/// </summary>
	private class PROC_GridScaling : ProcessBase
	{
		private enum eLocalState
		{
			WaitScaling,	// 待ち：スケーリング
			FinishedScaling,
		}
		
        private eLocalState m_localState;
		
		/// <summary>
		/// Seconds elapsed in the zoom.
		/// </summary>
		private float scalingW;   		
		private float m_startGridScale;
		private float m_endGridScale;
		//-----------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PROC_GridScaling(float scale)
		{
			m_localState = eLocalState.WaitScaling;
			scalingW = 0;
			
			// The start scale is read at construction, not when the process first runs.
			m_startGridScale = s_battleMgr.GetGridManager().currentScale;
			m_endGridScale = scale;
		}

		/// <summary>
		/// 初期化時 オーバーライド
		/// </summary>
		protected override void Init()
		{
			CommonBlackBoardController.Instance.Hide();
			
			scalingW = 0;
		}


		/// <summary>
		/// メイン処理
		/// </summary>
		protected override void ExecLocal()
		{
			switch (m_localState)
			{
            case eLocalState.WaitScaling:
            	{
			      		// Eases the scale to the requested value over 0.6 seconds around the
			      		// screen center, using the same sine curve.
			      		scalingW += Time.deltaTime;
			
			    		// 移動と伸縮
			    		float limit = 0.6f;				// 待ち時間
			    		float timeRate = scalingW / limit;	// 進行度
			    		timeRate = Mathf.Clamp(timeRate, 0.0f, 1.0f);
                        timeRate = Mathf.Sin(timeRate * 0.5f * Mathf.PI);
			
						float currentScale = Mathf.Lerp(m_startGridScale, m_endGridScale, timeRate);
						float x = 0.5f;
						float y = 0.5f;
						Vector2 gridPos = new Vector2(Screen.width * x, Screen.height * y);
						s_battleMgr.GetGridManager().Scaling(currentScale, gridPos);
			
			    		if (scalingW >= limit)
			    		{
			    			m_localState = eLocalState.FinishedScaling;
			    		}
            		}
                break;
			}
		}

		/// <summary>
		/// クリアしてよいかどうか
		/// </summary>
		public override bool isFinished
		{
			get
			{	
				if ( m_localState == eLocalState.FinishedScaling)
				{
					return true;
				}
				return false;
			}
		}
	}
	
	
	//---------------------------------------------------
		/// <summary>
		/// アセットバンドル読み込みプロセス
		/// </summary>
	private class PROC_ABLoading : ProcessBase
	{
		protected enum eLocalState
		{
			WaitLoading,		// (読み込みを)待つ
			FinishedLoading,	// 読み込み完了
			Error,				// 読み込みしくった
		}

		protected eLocalState m_localState;
		/// <summary>
		/// Seconds to pause before polling again; set to 1 after a retry so the downloader is not
		/// read at once.
		/// </summary>
		protected float m_waitCnt;
		/// <summary>
		/// List of bundle IDs, kept so a retry can run Setup again with the same list.
		/// </summary>
		protected List<ABVersionParam.eID> m_cardList;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PROC_ABLoading(List<ABVersionParam.eID> list)
		{
			m_cardList = list;
			
			// A Setup result above zero means there is something to download. Otherwise the
			// process is finished from the start and Init starts nothing.
			if (s_battleMgr.m_ABLoader.Setup(m_cardList) > 0)
			{
				m_localState = eLocalState.WaitLoading;
			}
			else
			{
				m_localState = eLocalState.FinishedLoading;
			}
		}

		/// <summary>
		/// This overload is finished at once, for callers with nothing to load.
		/// </summary>
		public PROC_ABLoading()
		{
			m_localState = eLocalState.FinishedLoading;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Init()
		{
			switch (m_localState)
			{
			case eLocalState.WaitLoading:
					{
						s_battleMgr.m_ABLoader.Download();
					}
				break;
			}
		}

		/// <summary>
		/// 実行
		/// </summary>
		protected override void ExecLocal()
		{
			if (m_waitCnt > 0)
			{
				m_waitCnt -= Time.deltaTime;
				return;
			}
			
			switch (m_localState)
			{
				
			case eLocalState.WaitLoading:
					{
						// Any answer other than done or error keeps the state waiting for the next
						// poll.
						SpecifiedAssetBundleDownloader.eAnswer answer = s_battleMgr.m_ABLoader.GetAnswer();
						if (answer == SpecifiedAssetBundleDownloader.eAnswer.eDone)
						{
							m_localState = eLocalState.FinishedLoading;
						}
						else if (answer == SpecifiedAssetBundleDownloader.eAnswer.eError)
						{
							// エラーダイアログ表示
							CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);	//コモンブラックボード
							// In the tutorial, the error window retries on its button press.
							// Elsewhere, a yes/no dialog lets the player retry or return to the
							// castle town.
							if(TutorialMainManager.Instance != null)
			                {
				        		ErrorWindow.Instance.SetText("通信エラーが発生しました。\n再試行します。");
				        		ErrorWindow.Instance.Open();
				        	}
				        	else
				        	{
				        		ConfirmWindow.Instance.SetText("通信エラーが発生しました。\n再試行しますか？\n※いいえを選ぶと城下町へ戻ります。");
				        		ConfirmWindow.Instance.SetSubTitle("確認");
				        		ConfirmWindow.Instance.Open();

				        	}

							m_localState = eLocalState.Error;
						}
					}
				break;
            case eLocalState.Error:
					{
						if(TutorialMainManager.Instance != null)
		                {
			        		if(ErrorWindow.Instance.IsPushButton())
			        		{
								CommonBlackBoardController.Instance.Hide();
			        			ErrorWindow.Instance.Close();
 								
 								// A retry runs Setup again. If nothing remains, the process
 								// finishes; otherwise the download restarts and polling pauses for
 								// 1 second.
 								if (s_battleMgr.m_ABLoader.Setup(m_cardList) > 0)
								{
									m_localState = eLocalState.WaitLoading;
									s_battleMgr.m_ABLoader.Download();
									m_waitCnt = 1f;
								}
								else
								{
									m_localState = eLocalState.FinishedLoading;
								}
							}
						}
			        	else
			        	{
			        		// Until the dialog is answered, this state repeats each frame without
			        		// change.
			        		ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
			        		switch (answer)
							{
							case ConfirmWindow.eAnswer.eYes:
									{
										CommonBlackBoardController.Instance.Hide();
			        					ConfirmWindow.Instance.Close();
										
										if (s_battleMgr.m_ABLoader.Setup(m_cardList) > 0)
										{
											m_localState = eLocalState.WaitLoading;
											s_battleMgr.m_ABLoader.Download();
											m_waitCnt = 1f;
										}
										else
										{
											m_localState = eLocalState.FinishedLoading;
										}
									}
								break;
							case ConfirmWindow.eAnswer.eNo:
									{
										// 城下町に帰る
										CommonBlackBoardController.Instance.Hide();
			        					ConfirmWindow.Instance.Close();
			        					
			        					// Choosing no returns to the castle and also marks the
			        					// process finished, so isFinished becomes true.
			        					s_battleMgr.ReturnToCastle(true);
										m_localState = eLocalState.FinishedLoading;
									}
								break;
							}
			        	}
					}
            	break;
			}
		}

		/// <summary>
		/// クリアしてよいかどうか
		/// </summary>
		public override bool isFinished
		{
			get
			{	
				if ( m_localState == eLocalState.FinishedLoading)
				{
					return true;
				}
				return false;
			}
		}
	}


	//-----------------------------------------------------


	//-----------------------------------------------------


}
