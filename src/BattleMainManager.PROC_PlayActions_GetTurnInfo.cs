/*
 * Fetches the current turn state from the server and replays what happened. Init sends the
 * request, and CallbackGetTurnInfo filters errors and result codes, updates the turn counters and
 * stores the returned history under its turn number. In watching mode it hands off to
 * OnClickReplay. Otherwise it rebuilds each unit's entered flags and commandability, then calls
 * PlayTurnHistories from localTurn to m_turnCount. isFinished becomes true only when the
 * non-watching path completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleMainManager : MonoBehaviour
{
	class PROC_PlayActions_GetTurnInfo : ProcessBase
	{
		enum eLocalState
		{
			WaitCallGetTurnInfo = 0,
			FinishedProcess,
		}

		eLocalState	m_localState;
		bool m_focus;

		public PROC_PlayActions_GetTurnInfo( bool focus )
		{
			m_focus = focus;
		}

		protected override void Init()
		{
			// 対戦情報の取得
			GameServer.Battle.Getturninfo( new GameServer.Callback(CallbackGetTurnInfo), BattleEntryInfo.battleFieldId, GameServer.eRetry.DialogRetry, new List<GameServer.eResult>()
			{
				GameServer.eResult.BATTLE_FIELD_CLOSED,
				GameServer.eResult.BATTLE_FIELD_ABORT,
				GameServer.eResult.BATTLE_FIELD_NOT_STARTED,
				GameServer.eResult.BATTLE_FIELD_TURN_ADVANCE_PROCESSING
			} );

			LoadingIndicater.Instance.Activate(false);
			m_localState = eLocalState.WaitCallGetTurnInfo;
		}

		IEnumerator RegetTurnInfo()		// 再取得コールバック
		{
			// Retries after a random delay of 0.8 to 2.0 seconds, using the same result-code list
			// as Init.
			float waitTime = UnityEngine.Random.Range(0.8f,2.0f);
			yield return new WaitForSeconds(waitTime);

			GameServer.Battle.Getturninfo( new GameServer.Callback(CallbackGetTurnInfo), BattleEntryInfo.battleFieldId, GameServer.eRetry.DialogRetry, new List<GameServer.eResult>()
			{
				GameServer.eResult.BATTLE_FIELD_CLOSED,
				GameServer.eResult.BATTLE_FIELD_ABORT,
				GameServer.eResult.BATTLE_FIELD_NOT_STARTED,
				GameServer.eResult.BATTLE_FIELD_TURN_ADVANCE_PROCESSING
			} );
		}

		private void CallbackGetTurnInfo( RDHBase rdBase )
		{
			RDHBattleGetturninfo rd = (RDHBattleGetturninfo)rdBase;

			// 通信エラーのチェック
			if ( rdBase.IsErrorHappened() == true )
			{
				// On a network error the message is reported and m_localState stays
				// WaitCallGetTurnInfo, so this process does not finish here.
				LoadingIndicater.Instance.Deactivate();
				s_battleMgr.SetError(rdBase.GetNetErrorMsg());
				return;
			}

			// 対戦情報を格納しておく
			s_battleMgr.m_turnInfo = rd.m_param;

			// サーバレスポンスのチェック
			GameServer.eResult result = (GameServer.eResult)rd.resultCode;
			// Closed or aborted fields set isFinished and still go on to process the history.
			// NOT_STARTED resets both turn counters to 0 and continues. TURN_ADVANCE_PROCESSING
			// starts RegetTurnInfo on the manager and returns. Any other code returns and leaves
			// the process unfinished.
			switch (result)
			{
				case GameServer.eResult.BATTLE_FIELD_CLOSED:
				case GameServer.eResult.BATTLE_FIELD_ABORT:
					// 終了して、閉じられた・中止された
					s_battleMgr.isFinished = true;
					break;
				case GameServer.eResult.BATTLE_FIELD_NOT_STARTED:
					// 終了していない・開始できない
					s_battleMgr.m_turnCount = BattleEntryInfo.localTurn = 0;
					if ( s_battleMgr.watchingMode == true )
					{
						Debug.LogError("No way! Even though watching mode.");
					}
					break;
				case GameServer.eResult.BATTLE_FIELD_TURN_ADVANCE_PROCESSING:
					// 終了しているがターン交替処理中
					s_battleMgr.StartCoroutine(RegetTurnInfo());	// 再取得を行う
					return;
				case GameServer.eResult.SUCCESS:
					// 成功の場合は、そのまま処理を続行
					break;
				default:
					LoadingIndicater.Instance.Deactivate();
					return;
			}

			LoadingIndicater.Instance.Deactivate();
			bool changed = false;

			// m_startTurnCount is recorded only while it is still -1 and only outside watching
			// mode.
			if ( s_battleMgr.m_startTurnCount == -1 && s_battleMgr.watchingMode == false )
			{
				s_battleMgr.m_startTurnCount = rd.turn;
			}

			// ターン番号が更新されているか
			if ( s_battleMgr.m_turnCount < rd.turn )
			{
				s_battleMgr.m_turnCount = rd.turn;
				changed = true;
			}

			if ( BattleEntryInfo.localTurn > s_battleMgr.m_turnCount )
			{
				BattleEntryInfo.localTurn = s_battleMgr.m_turnCount;
			}

			if ( BattleEntryInfo.localTurn == 0 && rd.turn > 0 )		// 初手だけ。 WatchModeはDeploy前にターン数がわかっている。
			{
				BattleEntryInfo.localTurn = 1;
			}

			s_battleMgr.m_turnChangeTime = BattleEntryInfo.getTurnEndTime( s_battleMgr.m_turnCount );

			int historyNum = 0;
			// The history is stored at index rd.turn, with the entry created if it is missing, and
			// replaces any earlier data for that turn.
			if ( rd.history != null )
			{
				int num = rd.turn;
				if ( s_battleMgr.turnHistories[num] == null )
				{
					s_battleMgr.turnHistories[num] = new BattleEntryInfo.TurnHistory();
				}

				// 始めて読んだターン数
				s_battleMgr.turnHistories[num].actions = rd.history;
				s_battleMgr.turnHistories[num].east_hp = rd.east_hp;
				s_battleMgr.turnHistories[num].west_hp = rd.west_hp;
				s_battleMgr.turnHistories[num].initial_towers = rd.initial_towers;
				s_battleMgr.turnHistories[num].initial_units = rd.initial_units;

				if (TutorialMainManager.Instance != null)
				{
					s_battleMgr.turnHistories[num].incomplete = false;  // チュートリアル
				}
				else
				{
					// Marked incomplete unless the battle has already finished (closed or
					// aborted).
					s_battleMgr.turnHistories[num].incomplete = s_battleMgr.isFinished ? false : true;
				}
			}

			// Watching mode returns without setting FinishedProcess. The first reply calls
			// OnClickReplay directly and reopens the replay window; later replies push
			// OnClickReplay as a PROC_Callback.
			if ( s_battleMgr.watchingMode == true )
			{
				if ( s_battleMgr.m_GetTurnHistoryWatching == true )	// 観戦1回目（自動でボタンが押されない）
				{
					s_battleMgr.m_GetTurnHistoryWatching = false;
					s_battleMgr.OnClickReplay();	// ボタン押下とForceで遷移するのがProc

					s_battleMgr.m_replayWindow.CloseImmediate();	// ついシームレスに再生中に表示されてしまうので、閉じます。
					s_battleMgr.m_replayWindow.Open();
					s_battleMgr.SetMode( eMode.Replay );
				}
				else
				{
					s_battleMgr.PushProc( new PROC_Callback(s_battleMgr.OnClickReplay) );	// 2回目以降
				}
				return;
			}
			else
			{
				// プレイヤー情報を最新に更新
				s_battleMgr.m_confirmUpdate = false;
				s_battleMgr.m_waitConfirmProc = false;
				s_battleMgr.DeactiveWaitEffect();

				// The unit manager's turn history is cleared before the per-unit flags are
				// rebuilt.
				s_battleMgr.m_unitManager.ClearTurnHistory();

				// turnHistoriesを見て、エントリーしているか更新する
				if (s_battleMgr.isMyTurn)
				{
					bool others_comment = false;
					for (int i = 0; i < rd.history.Length; ++i)
					{
						BattleUnit unit = s_battleMgr.GetUnit( rd.history[i].playerId, rd.history[i].deckId );
						if ( string.IsNullOrEmpty(rd.history[i].message) == false )
						{
							if ( rd.history[i].playerId == s_battleMgr.playerID )
							{
								others_comment = true;
							}

							if ( s_battleMgr.ownCorps == unit.corps )
							{
								unit.message = rd.history[i].message;
							}
						}

						bool mine = unit.userID == LocalSaveDataManager.Instance.GetSystemData().playerID;
						if ( rd.history[i].act != null && rd.history[i].act.act != (int)GameServer.eAct.Wait )
						{
							unit.enteredAction = true;
						}

						if ( rd.history[i].tracks != null && rd.history[i].tracks.Length > 0 )
						{
							unit.enteredMove = true;
						}

						if ( mine )
						{
							s_battleMgr.SetPlayerCommandable(unit, !( unit.enteredMove | unit.enteredAction ));
						}
					}
				}
				else
				{
					s_battleMgr.SetPlayerCommandable(false, true);
				}

				s_battleMgr.Save(false);
                s_battleMgr.m_updateLocalTurn = false;
                // m_focus is stored on the manager as m_focusBeforeUnitMove before playback, which
                // covers localTurn through m_turnCount.
                s_battleMgr.m_focusBeforeUnitMove = m_focus;
				s_battleMgr.PlayTurnHistories( BattleEntryInfo.localTurn, s_battleMgr.m_turnCount, eReplayMode.Current );	// 再現
			}
			m_localState = eLocalState.FinishedProcess;
		}

		public override bool isFinished
		{
			get{ return ( m_localState == eLocalState.FinishedProcess ); }
		}

	}
}
