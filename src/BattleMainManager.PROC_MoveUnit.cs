/*
 * Runs one unit's move as a per-frame state machine. It waits for the unit to be deployed, starts
 * it along m_tracks or toward m_destPos, and moves the camera with it. When the unit stops, it
 * either settles the unit at its goal or, if the unit stopped short, shows an exclamation effect
 * and handles the forced stop. Camera centering is handed to a PROC_GridFocusing held in
 * m_focusProc, which the WaitScrolling state steps. isFinished turns true only at FinishedMoving,
 * and Resume, ResumePlay and Abort act on the same unit and state from outside the frame loop.
 */
using UnityEngine;

public partial class BattleMainManager : MonoBehaviour
{
	partial class PROC_MoveUnit : ProcessBase
	{
		/// <summary>
		/// WaitMoving moves on to WaitScrolling, or goes straight to FinishedMoving in replay mode.
		/// </summary>
		enum eLocalState
		{
			WaitDeploying = 0,
			WaitMoving,
			WaitHitEnemyCallback,
			WaitScrolling,
			FinishedMoving,
		}

		protected override void ExecLocal()
		{
			switch (m_localState) 
			{
			case eLocalState.WaitDeploying:
				// Until the unit reports deployed, this case does nothing each frame. A non-null
				// m_tracks path takes precedence over the single m_destPos target.
				if ( m_unit.deployed ) 
				{
					if ( m_tracks != null )
					{
						m_unit.BeginMoving( m_tracks );
					}
					else
					{
					    m_unit.BeginMoving( m_destPos );
					}

					// The battle icon is hidden during travel. m_stateCnt restarts here, so the
					// fast-forward skip below measures time from the start of the move.
					s_battleMgr.GetIconManager().SetAlpha( m_unit, 0.0f );
					m_stateCnt = 0.0f;
					m_localState = eLocalState.WaitMoving;
				}
				break;

            case eLocalState.WaitMoving:
				m_stateCnt += Time.deltaTime;
				// Leaving the Move state means the unit has stopped, either at its goal or short
				// of it.
				if ( m_unit.GetState() != BattleUnit.eState.Move ) 
				{
                    s_battleMgr.m_bPressFF = false;
                    if (m_collideEnemy == false )
                    {
                        // The stop counts as a collision when the grid position differs from the
                        // last track point (when tracks exist) or from m_destPos. A m_collideEnemy
                        // that is already true stays true.
                        if( ( m_tracks != null && 
						    ( m_unit.GetGridPos() != new Vector2(m_tracks[m_tracks.Length-1].x, m_tracks[m_tracks.Length-1].y) ) ) ||
						    ( m_unit.GetGridPos() != m_destPos ) ) 
					    {
						    m_collideEnemy = true;
					    }
                    }

					if ( m_collideEnemy )
					{
						// 移動中に何かにぶつかって目的地に行けなかった場合、吹き出しを出す。

						// ぶつかったポジションを求める。
						float scale = ( m_unit.jobType == CardParam.eJobType.eCavalry || m_unit.jobType == CardParam.eJobType.eGunCavalry ) ? 1.5f : 1.0f;
						// The effect sits above the cell: offset = (2*xAxis + 3*yAxis)/2, then y
						// += xAxis.y*scale and x += xAxis.x*0.5. Example: xAxis (2,1), yAxis
						// (-2,1), cavalry scale 1.5 gives (-1,2.5), then y 4 and x 0.
						Vector3 effectPos = (Vector3)BattleMainManager.Instance.GetGridManager().GridPosToBGPos(m_unit.GetGridPos());
                        Vector3 offset = (Vector3)(BattleMainManager.Instance.GetGridManager().xAxis*2 + BattleMainManager.Instance.GetGridManager().yAxis * 3f)/2;
                        offset.y += BattleMainManager.Instance.GetGridManager().xAxis.y * scale;
						offset.x += BattleMainManager.Instance.GetGridManager().xAxis.x * 0.5f;
						effectPos += offset;

                        // The effect is sized by the current background zoom on x and y.
                        Vector3 size = new Vector3(s_battleMgr.m_BGZoomController.GetCurrentValue(), s_battleMgr.m_BGZoomController.GetCurrentValue(), 0);
                        s_battleMgr.ActiveExclamationEffect(effectPos, size);

                        // Outside replay, a collision ends this case early. The break skips the
                        // icon and member updates below, and WaitScrolling completes the forced
                        // stop after a 0.2 s camera move. In replay the code falls through and
                        // treats the stop like an arrival.
                        if (s_battleMgr.replayMode == eReplayMode.None)
                        {
                            // １．強制停止フラグオン
                            m_forceStop = true;
                            m_waitCnt = 0.2F;
                            m_localState = eLocalState.WaitScrolling;

                            // ２．当たった位置への移動に遷移
                            m_focusProc = new PROC_GridFocusing(m_unit.GetGridPos(), 0.5f, 0.2f, UNIT_CENTERING_SEC);

                            break;
                        }
					}

					// Icon offsets are recomputed for both the cell the unit left and m_destPos.
					// The members are then redeployed and the current direction is reapplied.
					s_battleMgr.SetOffsetBattleIcon_TargetPos( m_unit, m_unit.GetGridPosBeforeMove(), BATTLEICON_OFFSET_X );
					s_battleMgr.SetOffsetBattleIcon_TargetPos( m_unit, m_destPos, BATTLEICON_OFFSET_X );
					m_unit.RedeployMembers(true);
                    m_unit.SetDirection(m_unit.GetDirection());

                    if (TutorialMainManager.Instance != null)
                    {
                        s_battleMgr.m_bgPanel.enabled = false;
                        s_battleMgr.GetGridManager().NoClipAdjust = true;

                        if (s_battleMgr.replayMode != eReplayMode.None && s_battleMgr.isMyTurn)
                        {
                            s_battleMgr.pauseProc = true;
                        }
                    }

                    // Replays finish at once. Live play instead waits 0.3 s while the camera
                    // centers on the unit.
                    if (s_battleMgr.replayMode != eReplayMode.None)
                    {
                        m_localState = eLocalState.FinishedMoving;
                    }
                    else
                    {
                        m_waitCnt = 0.3f;
                        m_focusProc = new PROC_GridFocusing( m_unit.GetGridPos(), 0.5f, UNIT_CENTERING_SEC, UNIT_CENTERING_SEC );
					    m_localState = eLocalState.WaitScrolling;
                    }
				} 
				else
				{
				    // && binds tighter than ||, so m_forceFollow on its own enables following,
				    // whatever the AI, CPU and replay settings are.
				    if( s_battleMgr.m_enablePlayerAI == false && BattleEntryInfo.vsCPU == true && s_battleMgr.replayMode == eReplayMode.None || m_forceFollow ) 
				    {
					    // 自機はカメラ視点が先行する
						Vector2 screenPos = (Vector2)m_unit.GetScreenPos();
						Vector2 scrPos = Vector2.zero;
				   		// The camera is nudged so the unit stays within the middle third
				   		// horizontally and is pulled toward the height/3 line vertically. Example:
				   		// Screen.width 1200 and unit x 300 gives 400 - 300 = 100, halved to 50.
				   		// Screen.width / 3 is integer division.
				   		if ( Screen.width / 3 > screenPos.x )
					    {
						    scrPos.x = Screen.width / 3 - screenPos.x;
					    }
					    if ( Screen.width / 3 * 2 < screenPos.x )
					    {
						    scrPos.x = Screen.width / 3 * 2 - screenPos.x;
					    }

					    if ( Screen.height / 3  > screenPos.y )
					    {
						    scrPos.y = Screen.height / 3 - screenPos.y;
					    }

					    if ( Screen.height / 3  < screenPos.y )
					    {
						    scrPos.y = Screen.height / 3 - screenPos.y;
					    }

						// Halving moves the camera half the remaining distance each frame, which
						// smooths the follow.
						scrPos.x /= 2.0f;
						scrPos.y /= 2.0f;


					    s_battleMgr.GetGridManager().Move(scrPos);
				    }
					else if ( s_battleMgr.pressFF && s_battleMgr.replayMode != eReplayMode.None &&  m_stateCnt > 0.5f )
					{
						// In replay with fast-forward pressed, the move is skipped once it has run
						// for more than 0.5 s.
						m_unit.SkipMoving();
					}
				}
				break;

			case eLocalState.WaitScrolling:
				// m_waitCnt counts down even while focusing runs, so the wait overlaps the camera
				// move rather than following it.
				m_waitCnt -= Time.deltaTime;

				if ( m_focusProc.isFinished == false ) 
				{
					m_focusProc.Exec();
				}
				else if ( m_waitCnt <= 0.0f )
				{
					// 強制停止処理
					if( m_forceStop  ) 
					{
                        if (s_battleMgr.replayMode == eReplayMode.None)
                        {
							if( BattleEntryInfo.vsCPU == true ) 
							{
								s_battleMgr.PushProc(new PROC_OnClickDecideDest(true));
							} 
							else 
							{
								m_unit.enteredMove = true;
								s_battleMgr.ChangeSelectionMode(eSelectionMode.Grid);
								s_battleMgr.UpdateVisibleMap( s_battleMgr.ownCorps, false, null );
								s_battleMgr.PushProc(new PROC_WaitTime(1.0f));
								// After the 1 s wait, the callback puts the unit on the last
								// hit-after track point, if any exist, then refreshes visibility
								// again.
								s_battleMgr.PushProc(new PROC_Callback(() => 
								{
									RDHTypes.TrackData[] hitAfterTracks = m_unit.GetHitAfterTracks();
									if ( hitAfterTracks != null && hitAfterTracks.Length > 0 )
									{
										m_unit.SetGridPos( new Vector2(hitAfterTracks[hitAfterTracks.Length-1].x, hitAfterTracks[hitAfterTracks.Length-1].y) );
									}

									s_battleMgr.UpdateVisibleMap( s_battleMgr.ownCorps, false, null );	// （人対人）全滅していたら表示非表示を初期化
								}));
								s_battleMgr.PushProc( new PROC_UnselectUnit(false, true) );
								s_battleMgr.DispTurnUI();
								s_battleMgr.SetPlayerCommandable( m_unit, false );
								s_battleMgr.GetIconManager().StopTweenAnime( m_unit, false );
								if (BattleEntryInfo.regulation.rule == (int)GameServer.eBattleRule.Occupy)
								{
									s_battleMgr.GetUnitManager().SelectionEnableTowers(false);	// 守りの陣の城門防衛の城門選択不可設定
								}
								s_battleMgr.PushProc(new PROC_PlayActions_GetTurnInfo(false));
							}
						}
                        else
                        {
                            // In replay the unit is snapped to m_endPos, which also becomes
                            // m_destPos, and its icon is shown again.
                            m_unit.SetGridPos(m_endPos);
                            m_destPos = m_endPos;
                            s_battleMgr.SetOffsetBattleIcon_TargetPos(m_unit, m_unit.GetGridPosBeforeMove(), BATTLEICON_OFFSET_X);
                            s_battleMgr.SetOffsetBattleIcon_TargetPos(m_unit, m_destPos, BATTLEICON_OFFSET_X);

                            s_battleMgr.GetIconManager().SetAlpha(m_unit, 1.0f);
                        }
					}

					m_localState = eLocalState.FinishedMoving;
				}
			    break;
			} 
		}

		public bool IsForceStop()
		{
			return m_forceStop;
		}

		public override eState state
		{
			get{ return eState.WaitMoveUnit; }
		}
		
		public override bool isFinished
		{
			get{ return ( m_localState == eLocalState.FinishedMoving ); }
		}
		
		/// <summary>
		/// Once past WaitDeploying, the move is jumped to its end and the icon position is reset.
		/// Before deployment nothing has started, so nothing is skipped.
		/// </summary>
		public void Resume()
		{
			switch (m_localState) 
			{
			case eLocalState.WaitDeploying:
				break;

			default:
				m_unit.SkipMoving();
				s_battleMgr.GetIconManager().SetPos(m_unit, 0);
				break;

			}
		}

        /// <summary>
        /// Hides the icon again if play resumes before the move has started, as WaitDeploying does.
        /// </summary>
        public void ResumePlay()
        {
            switch( m_localState )
            {
                case eLocalState.WaitDeploying:
                    s_battleMgr.GetIconManager().SetAlpha(m_unit, 0.0f);
                    break;
            }
        }
		public override void Abort() 
		{
			base.Abort();

			// With no unit, the error is logged after base.Abort and nothing is cancelled.
			if ( m_unit == null )
			{
				Debug.LogError("Error : PROC_MoveUnit::Abort");
				return;
			}

			// The position is captured before CancelMoving so icon offsets can be recomputed for
			// both the interrupted cell and the cell the unit holds after cancellation.
			Vector2 pos = m_unit.GetGridPos();
			m_unit.CancelMoving();

			m_unit.ClearHitInfo();

			s_battleMgr.SetOffsetBattleIcon_TargetPos( m_unit, pos, BATTLEICON_OFFSET_X );
			s_battleMgr.SetOffsetBattleIcon_TargetPos( m_unit, m_unit.GetGridPos(), BATTLEICON_OFFSET_X );
		}
	}
}
