/*
 * Implements the vs-CPU side of BattleMainManager's battle requests by building RDH response
 * objects from "{}" and filling their fields from local battle state. CreateUnitsForVsCPU places
 * the CPU parties, the Headquarters and Tower buildings when rule 2 is set, and the player's deck
 * units, registering each with the grid, icon and unit managers. During play, VSCPU_Setact appends
 * each action to m_actionHistories and the current turn's history, and VSCPU_Getturninfo snapshots
 * HP and death flags before starting ThinkThread on a new thread. At the end, VSCPU_Getresult
 * decides the outcome, fills rewards and the record through CalcTotalRecord, and queues card
 * requests. Their responses, CallbackGetcard and CallbackGetBattleCard, drain m_getCardList and
 * m_getbattleCardList, and the one that finds both queues empty hands m_rdhBattleGetresultData to
 * the stored m_getresultCallback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public partial class BattleMainManager : MonoBehaviour
{
	/// <summary>
	/// Prepares the CPU's turn. The tutorial path fills m_rdhBattleGetturninfoData synchronously
	/// and sets m_endedVSCPU_Getturninfo. The normal path only sets the waiting flags, then hands
	/// rdhBase to ThinkThread on a new thread without setting m_endedVSCPU_Getturninfo here.
	/// </summary>
	private void VSCPU_Getturninfo(GameServer.Callback callback, int fieldId, bool toNnextTurn = false)
	{
		m_waitVSCPU_Getturninfo = true;
		m_toNextTurn_Getturninfo = toNnextTurn;

		RDHBattleGetturninfo rdhBase = new RDHBattleGetturninfo("{}", null);

		if (TutorialMainManager.Instance != null)
		{
			m_rdhBattleGetturninfoData = Tutorial_Getturninfo(fieldId, false, m_turnCount);
			m_endedVSCPU_Getturninfo = true;
			return;
		}

		// The acting corps comes from the turn count and its own units are always included.
		// Neutral units join the list only when the acting corps is not the player's, so they are
		// prepared together with the CPU side.
		BattleUtil.eCorps cpuCorps = BattleEntryInfo.GetTurnCorps(turnCount);
		List<BattleUnit> cpuList = new List<BattleUnit>();
		if (cpuCorps == BattleUtil.eCorps.East)
		{
			cpuList.AddRange(m_unitManager.eastUnitList);
		}
		else
		{
			cpuList.AddRange(m_unitManager.westUnitList);
		}
		if (cpuCorps != ownCorps)
		{
			cpuList.AddRange(m_unitManager.neutralUnitList);
		}
		// NoMove units get their attack range from where they stand. Other units first compute
		// their movable area and pass it to GetAllAttackRange, so their ranges are built from that
		// area. Target lists are cleared so no target from an earlier turn carries over.
		foreach (BattleUnit u in cpuList)
		{
			if (u.AIType == cpu_battle_list.eAIType.NoMove)
			{
				u.GetAttackRange(true);
			}
			else
			{
				int[][] range = u.GetMovableArea(true, true);
				u.GetAllAttackRange(range);
			}
			u.ClearTargetList();
		}
		// HP and death are copied into the AI fields for every unit, not just the acting side, and
		// this happens before the thread starts.
		foreach (BattleUnit u in m_unitManager.unitList)
		{
			u.HPinAI = u.HP;
			u.DeadinAI = u.isDeadTSafe;
		}

		LoadingIndicater.Instance.Activate(true);
		thread = new Thread(ThinkThread);
		thread.Start(rdhBase);
	}

	/// <summary>
	/// Decides win, loss or draw, fills in rewards and the battle record, and asks the server for
	/// dropped and raid cards. The callback runs at once only when no drop-card or raid requests were
	/// queued; otherwise it runs from CallbackGetcard or CallbackGetBattleCard once both queues are
	/// empty.
	/// </summary>
	private void VSCPU_Getresult(GameServer.Callback callback)
	{
		Save(false);
		RDHBattleGetresult rdhBase = new RDHBattleGetresult("{}", null);

		bool IsPlayerReofend = false;		//プレイヤーの自城が生きているか
		bool IsEnemyReofend = false;		//敵の自城が生きているか
		bool isPlayerDead = false;		//自分が全滅しているか？
		bool isEnemyDead = false;		//敵が全滅しているか？
		int playerUnitNum = 0;
		int enemyUnitNum = 0;
		int playerDeadNum = 0;		//死亡した数
		int enemyDeadNum = 0;		//死亡した数
		// In these counts East is the player and West the enemy. A unit counts as dead when
		// isDeadTSafe is set or GetTurnHP for the current turn is zero or less. Only Normal units
		// are counted and tallied as dead; a dead Headquarters sets the Reofend flag instead.
		if (TutorialMainManager.Instance == null)
		{
			//チュートリアルでは飛ばす
			foreach (BattleUnit u in m_unitManager.eastUnitList)
			{
				if (u.UnitType == BattleUnit.eUnitType.Normal)
				{
					playerUnitNum++;
				}
				if (u.isDeadTSafe || GetTurnHP(u.userID, u.deckID, turnCount) <= 0)
				{
					if (u.UnitType == BattleUnit.eUnitType.Headquarters)
					{
						IsPlayerReofend = true;
					}
					else if (u.UnitType == BattleUnit.eUnitType.Normal)
					{
						playerDeadNum++;
					}
				}

			}
			foreach (BattleUnit u in m_unitManager.westUnitList)
			{
				if (u.UnitType == BattleUnit.eUnitType.Normal)
				{
					enemyUnitNum++;
				}
				if (u.isDeadTSafe || GetTurnHP(u.userID, u.deckID, turnCount) <= 0)
				{
					if (u.UnitType == BattleUnit.eUnitType.Headquarters)
					{
						IsEnemyReofend = true;
					}
					else if (u.UnitType == BattleUnit.eUnitType.Normal)
					{
						enemyDeadNum++;
					}
				}
			}
		}
		else
		{
			// The tutorial fixes both sides at two units and marks one side fully dead. With
			// battleEntrySide 1 the West side is wiped out, and with any other side the East side
			// is. Both cases end in result 0 below.
			playerUnitNum = enemyUnitNum = 2;
			if (BattleEntryInfo.battleEntrySide == 1)
			{
				enemyDeadNum = 2;
			}
			else
			{
				playerDeadNum = 2;
			}
		}

		// The > 0 guard keeps a side with no Normal units from counting as wiped out, since 0 == 0
		// would otherwise pass. Example: 3 East Normal units with all 3 dead sets isPlayerDead; 3
		// with 2 dead does not.
		if (playerDeadNum > 0 && playerDeadNum == playerUnitNum)
		{
			isPlayerDead = true;
		}
		if (enemyDeadNum > 0 && enemyDeadNum == enemyUnitNum)
		{
			isEnemyDead = true;
		}

		//defaultは、引き分け
		rdhBase.m_param.resultCode = 0;
		// Result 2 with reason 1 is kept only when none of the branches below apply.
		rdhBase.m_param.reason = 1;
		rdhBase.m_param.result = 2;        //引き分け

		// battleEntrySide 1 puts the player on East (see CreateUnitsForVsCPU), so an East wipe-out
		// is a loss for side 1 and a win otherwise. When both sides are wiped out, only reason
		// changes here and result stays 2.
		if (isPlayerDead)
		{
			if (isEnemyDead)
			{
				rdhBase.m_param.reason = 2;
			}
			else
			{
				rdhBase.m_param.reason = 2;
				if (BattleEntryInfo.battleEntrySide == 1)
				{
					rdhBase.m_param.result = 1; //負け
				}
				else
				{
					rdhBase.m_param.result = 0; //勝ち
				}
			}
		}
		else if (BattleEntryInfo.regulation.rule == 2)   //自城モード	
		{
			// This branch is reached only when East is not wiped out, so it fires on a downed East
			// Headquarters: reason 3, with the result following battleEntrySide.
			if (isPlayerDead || IsPlayerReofend)
			{
				rdhBase.m_param.reason = 3;
				if (BattleEntryInfo.battleEntrySide == 1)
				{
					if (isPlayerDead && !IsPlayerReofend)
					{
						rdhBase.m_param.reason = 2;
					}
					rdhBase.m_param.result = 1; //負け
				}
				else
				{
					rdhBase.m_param.result = 0; //勝ち
				}
			}
		}

		// The enemy-side checks run after the player-side ones and can overwrite both result and
		// reason.
		if (isEnemyDead && !isPlayerDead)
		{
			rdhBase.m_param.reason = 2;
			if (BattleEntryInfo.battleEntrySide == 1)
			{
				rdhBase.m_param.result = 0; //勝ち
			}
			else
			{
				rdhBase.m_param.result = 1; //負け
			}
		}
		else if (BattleEntryInfo.regulation.rule == 2)   //自城モード	
		{
			// Fires on a downed West Headquarters or, when both sides are wiped out, on the West
			// wipe-out itself. In either case reason becomes 3 and the result follows
			// battleEntrySide.
			if (isEnemyDead || IsEnemyReofend)
			{
				rdhBase.m_param.reason = 3;
				if (BattleEntryInfo.battleEntrySide == 1)
				{
					rdhBase.m_param.result = 0; //勝ち
				}
				else
				{
					if (isEnemyDead && !IsEnemyReofend)
					{
						rdhBase.m_param.reason = 2;
					}
					rdhBase.m_param.result = 1; //負け
				}
			}
		}

		// Only result 0 counts as a win. Draws and losses get no reward Kome or Zeni, and dropped
		// Kome and Zeni are summed only on a win outside the tutorial.
		bool isWin = rdhBase.m_param.result == 0;
		//報酬計算
		rdhBase.m_param.dropKome = 0;
		rdhBase.m_param.rewardKome = isWin ? m_currentCPUBattle.m_Kome : 0;
		rdhBase.m_param.dropZeni = 0;
		rdhBase.m_param.rewardZeni = isWin ? m_currentCPUBattle.m_Zeni : 0;
		rdhBase.m_param.fieldId = BattleEntryInfo.regulation.battle_id;

		//戦績計算
		CalcTotalRecord(ref rdhBase.m_param.total_record, isWin);
		// The result object is stored before any card request goes out, because both card
		// callbacks write their card arrays into m_rdhBattleGetresultData and pass it on.
		m_rdhBattleGetresultData = rdhBase;
		//取得カードリスト
		m_getCardList.Clear();
		// Both request queues and both collected card lists are reset, since the callbacks use the
		// queue counts to tell when every response is in.
		m_CPU_DropCardList.Clear();
		//報酬武将カードリスト
		m_getbattleCardList.Clear();
		m_CPU_RewardCardList.Clear();
		if (TutorialMainManager.Instance == null)
		{
			//勝利時の報酬計算
			if (isWin)
			{
				// dropData_vsCPU is read by turn number from 1 through turnCount, skipping turns
				// with no entry. Each entry with a positive cardID and partyID becomes one
				// single-card request, its level from GetDropCardLevel. Positive kome and ryo add
				// to dropKome and dropZeni. Example: 30 ryo on turn 2 and 20 on turn 4 give
				// dropZeni 50.
				for (int i = 1; i <= turnCount; i++)
				{
					BattleEntryInfo.DropData_vsCPU[] turnDatas = BattleEntryInfo.dropData_vsCPU[i];
					if (turnDatas == null)
					{
						continue;
					}
					for (int j = 0; j < turnDatas.Length; j++)
					{
						BattleEntryInfo.DropData_vsCPU data = turnDatas[j];
						if (data.cardID > 0 && data.partyID > 0)
						{
							GameServer.Local_Battle.Getcard_With_LevelParam param = new GameServer.Local_Battle.Getcard_With_LevelParam();
							param.partyId = data.partyID;
							param.cardIds = new int[] { data.cardID };
							int lv = GetDropCardLevel(data.partyID, data.cardID);
							param.cardLvs = new int[] { lv };
							m_getCardList.Add(param);
						}
						if (data.kome > 0)
						{
							rdhBase.m_param.dropKome += data.kome;
						}
						if (data.ryo > 0)
						{
							rdhBase.m_param.dropZeni += data.ryo;
						}
					}
				}
			}
		}
		else
		{
			// In the tutorial the leader of the first CPU party is requested whatever the outcome,
			// and TWGRP_StateWnd is added to dropZeni.
			cpu_party_list.Element cpuParty = cpu_party_list.Get((cpu_party_list.eID)m_currentCPUBattle.m_Party[0]);
			GameServer.Local_Battle.Getcard_With_LevelParam param = new GameServer.Local_Battle.Getcard_With_LevelParam();
			param.partyId = m_currentCPUBattle.m_Party[0];
			param.cardIds = new int[] { cpuParty.m_LeaderID};
			int lv = GetDropCardLevel(param.partyId, cpuParty.m_LeaderID);
			param.cardLvs = new int[] { lv };
			m_getCardList.Add(param);
			rdhBase.m_param.dropZeni += TWGRP_StateWnd;
		}
		//レイド戦
		if (isWin && BattleEntryInfo.regulation.card_id != 0)
		{
			// A raid card is requested only on a win when the regulation names a non-zero card_id.
			// It is queued in m_getbattleCardList and sent before the drop-card requests.
			GameServer.Local_Battle.GetbattlecardParam param2 = new GameServer.Local_Battle.GetbattlecardParam();
			param2.battleId = BattleEntryInfo.regulation.battle_id;

			param2.cardIds = new int[] { BattleEntryInfo.regulation.card_id };
			m_getbattleCardList.Add(param2);
			GameServer.Local_Battle.Getbattlecard(this.CallbackGetBattleCard, param2, GameServer.eRetry.DialogRetry);
		}
		// One request goes out per queued entry. The log reads index 0 of cardIds and cardLvs,
		// which hold exactly one value each here.
		foreach (GameServer.Local_Battle.Getcard_With_LevelParam param in m_getCardList)
		{
			Debug.Log("Getcard_With_Level param:: partyId=" + param.partyId + ", cardId=" + param.cardIds[0] + ", cardLv=" + param.cardLvs[0]);
			GameServer.Local_Battle.Getcard_With_Level(this.CallbackGetcard, param, GameServer.eRetry.DialogRetry);
		}
		// The callback is kept so the card callback that drains the last queue can invoke it.
		m_getresultCallback = callback;

		// With nothing queued the result is delivered right away. Otherwise the loading indicator
		// stays on until a card response turns it off.
		if (m_getCardList.Count == 0 && m_getbattleCardList.Count == 0)
		{
			callback.Invoke(rdhBase);
		}
		else
		{
			LoadingIndicater.Instance.Activate(true);
		}
	}

	/// <summary>
	/// Builds a fresh one-battle record and assigns it to record, so earlier contents of
	/// total_record are replaced rather than added to. count is always 1, and win is 1 or 0.
	/// </summary>
	private void CalcTotalRecord(ref RDHTypes.BattleRecord record, bool win)
	{
		RDHTypes.BattleRecord total = new RDHTypes.BattleRecord();
		total.count = 1;
		total.win = win ? 1 : 0;

		//Killの計算
		if (win)
		{
			// Kills count only on a win. Every dead enemy adds 1 to kill; archers, lancers,
			// cavalry and artillery also add to their own counter, while Ninja, GunCavalry and
			// other jobs add only to kill. Example: two dead archers and one dead ninja give kill
			// 3 and archerKill 2.
			List<BattleUnit> enemies = m_unitManager.GetEnemyList(ownCorps);
			foreach (BattleUnit u in enemies)
			{
				if (u.isDead)
				{
					switch (u.jobType)
					{
						case CardParam.eJobType.eArcher:
							total.archerKill++;
							break;
						case CardParam.eJobType.eLancer:
							total.spearKill++;
							break;
						case CardParam.eJobType.eCavalry:
							total.horseKill++;
							break;
						case CardParam.eJobType.eArtillery:
							total.gunKill++;
							break;
						case CardParam.eJobType.eNinja:
							break;
						case CardParam.eJobType.eGunCavalry:
							break;
						default:
							break;
					}
					total.kill++;
				}
			}
		}
		//Skillの計算
		foreach (BattleEntryInfo.TurnHistory history in turnHistories)
		{
			if (history == null)
			{
				continue;
			}
			foreach (RDHTypes.BattleHistory bh in history.actions)
			{
				// Skills count on wins and losses alike. Each recorded Skill act by a unit of the
				// player's corps with at least one result adds 1, and actions whose unit GetUnit
				// cannot find are skipped.
				BattleUnit u = GetUnit(bh.playerId, bh.deckId);
				RDHTypes.ActData ad = bh.act;
				RDHTypes.ActResult[] results = bh.results;
				if (u != null && u.corps == ownCorps && ad.act == (int)GameServer.eAct.Skill && results.Length > 0)
				{
					total.skill++;
				}
			}
		}
		record = total;
	}

	/// <summary>
	/// Handles one Getbattlecard response by adding its commanders to m_CPU_RewardCardList and
	/// removing the first queued request. Once that queue is empty it writes rewardCommanders. It
	/// invokes the stored result callback only if the drop-card queue is also empty, so the
	/// callback comes from whichever queue finishes last.
	/// </summary>
	private void CallbackGetBattleCard(RDHBase rdBase)
	{
		RDHLocal_BattleGetbattlecard data = (RDHLocal_BattleGetbattlecard)rdBase;

		// The indicator is turned off on each response, even while other requests are still
		// pending.
		LoadingIndicater.Instance.Deactivate();

		if (rdBase.IsErrorHappened())
		{
		}
		GameServer.eResult result = (GameServer.eResult)data.resultCode;

		// A response that arrives with an empty queue removes nothing but still falls through to
		// the completion check.
		if (m_getbattleCardList.Count > 0)
		{
			if (data.commanders != null && data.commanders.Length > 0)
			{
				foreach (RDHTypes.DeckCard card in data.commanders)
				{
					m_CPU_RewardCardList.Add(card);
				}
			}
			m_getbattleCardList.RemoveAt(0);
		}
		if (m_getbattleCardList.Count == 0)
		{
			m_rdhBattleGetresultData.m_param.rewardCommanders = m_CPU_RewardCardList.ToArray();
			if (m_getCardList.Count == 0)
			{
				m_getresultCallback(m_rdhBattleGetresultData);
			}
		}
	}

	/// <summary>
	/// Drop-card counterpart of CallbackGetBattleCard, filling m_CPU_DropCardList and
	/// dropCommanders. Once mode is None the response is ignored entirely: the queue and the
	/// indicator are left as they are, and the result callback is not invoked from here.
	/// </summary>
	private void CallbackGetcard(RDHBase rdBase)
	{
		if (mode == eMode.None)
		{
			//ゲートボール強制終了などで、画面が切り替わったあとのコールバックのエラーチェック無効(9/20追加)
			return;
		}

		RDHLocal_BattleGetcard_With_Level data = (RDHLocal_BattleGetcard_With_Level)rdBase;
		LoadingIndicater.Instance.Deactivate();
		if (rdBase.IsErrorHappened())
		{
		}
		GameServer.eResult result = (GameServer.eResult)data.resultCode;
		if (m_getCardList.Count > 0)
		{
			if (data.commanders != null && data.commanders.Length > 0)
			{
				foreach (RDHTypes.DeckCard card in data.commanders)
				{
					m_CPU_DropCardList.Add(card);
				}
			}
			m_getCardList.RemoveAt(0);
		}
		if (m_getCardList.Count == 0)
		{
			m_rdhBattleGetresultData.m_param.dropCommanders = m_CPU_DropCardList.ToArray();
			if (m_getbattleCardList.Count == 0)
			{
				m_getresultCallback(m_rdhBattleGetresultData);
			}
		}
	}

	/// <summary>
	/// パレット履歴取得
	/// </summary>
	/// <param name="turn"></param>
	private void VSCPU_Gethistory(GameServer.Callback callback, int fieldId, int turn)
	{
		// Delegates to VSCPU_Getturninfo with toNnextTurn false, so a history request starts the
		// same CPU turn preparation.
		VSCPU_Getturninfo(callback, fieldId, false);
	}

	/// <summary>
	/// メッセージをサーバーに送ります。
	/// </summary>
	/// <param name="message"></param>
	public void VSCPU_Setmessage(GameServer.Callback callback, string message, int deckId)
	{
		// Answers at once with a response built from "{}"; no request is sent.
		RDHBattleSetmessage rdhBase = new RDHBattleSetmessage("{}", null);

		callback(rdhBase);
	}

	/// <summary>
	/// プレイヤーの行動を渡せば、履歴を更新してくれます。
	/// </summary>
	/// <param name="callback"></param>
	/// <param name="playerId"></param>
	/// <param name="deckId"></param>
	/// <param name="fieldId"></param>
	/// <param name="tracks"></param>
	/// <param name="act"></param>
	/// <param name="turn"></param>
	public void VSCPU_Setact(GameServer.Callback callback, int playerId, int deckId, int fieldId, RDHTypes.TrackData[] tracks, RDHTypes.ActData act, int turn)
	{
		// Records a player's action locally and answers the callback at once with an
		// RDHBattleSetact built from "{}".
		RDHBattleSetact rdhBase = new RDHBattleSetact("{}", null);
		RDHTypes.BattleHistory history = new RDHTypes.BattleHistory();
		history.act = act;
		history.deckId = deckId;
		history.playerId = playerId;
		// tracks is copied into a new array, so later element changes in the caller's array do not
		// reach the stored history. Null or empty input becomes a zero-length array, never null.
		if (tracks != null && tracks.Length > 0)
		{
			history.tracks = new RDHTypes.TrackData[tracks.Length];
			Array.Copy(tracks, history.tracks, tracks.Length);
		}
		else
		{
			history.tracks = new RDHTypes.TrackData[0];
		}

		switch ((GameServer.eAct)act.act)
		{
			case GameServer.eAct.Attack:
				break;
			case GameServer.eAct.Skill:
				break;
			case GameServer.eAct.Tower:
				break;
		}
		// m_actionHistories accumulates actions, and after each call the current turn's actions
		// are replaced with a ToArray snapshot of the whole list. If turnHistories has no entry
		// for turnCount, the action is still kept in m_actionHistories.
		m_actionHistories.Add(history);
		if (turnHistories[turnCount] != null)
		{
			BattleEntryInfo.TurnHistory turn_hstory = turnHistories[turnCount];
			turn_hstory.actions = m_actionHistories.ToArray();
		}
		// The callback may be null, and it runs before the local save.
		if (callback != null)
		{
			callback.Invoke(rdhBase);
		}

		//ローカルセーブ追加(10/9)
		if (isMyTurn && !m_enablePlayerAI && (BattleEntryInfo.regulation.environment == 1) && BattleEntryInfo.vsCPU)
		{
			// Saves only on the player's own turn, with the player AI off, environment 1 and a
			// vs-CPU battle.
			Save(false);
		}
	}

	/// <summary>
	/// Creates units in a fixed order: CPU parties, then in rule 2 the two Headquarters and the
	/// Towers, then the player's deck units or, in debugBattleMode, at most five temporary units.
	/// m_battleUnit is reused to hold the unit being set up, and each unit is registered with the
	/// icon, grid and unit managers.
	/// </summary>
	private void CreateUnitsForVsCPU()
	{
		BattleObjectBuilder battleObjectBuilder = m_GridManager.m_ObjectBuilder;
		m_unitManager.SetScale(m_mapScale, m_unitScale);

		// battleEntrySide 1 puts the player on East and any other value on West. playerUnitCorps
		// then equals ownCorps, and cpuUnitCorps is the other side.
		if (BattleEntryInfo.battleEntrySide == 1)
		{
			//プレイヤー側は東軍でなくても、常に守攻側固定
			ownCorps = BattleUtil.eCorps.East;
		}
		else
		{
			ownCorps = BattleUtil.eCorps.West;
		}

		// Base ID for generated units. CPU parties use playerID + slot index, the Headquarters +
		// 25 and + 26, and Towers + 27 onward, so these IDs stay apart while the party slot index
		// stays below 25.
		int playerID = LocalSaveDataManager.Instance.GetSystemData().playerID + TWGRP_StateWnd;
		cpu_battle_list.Element cpuBattle = m_currentCPUBattle;
		//プレイヤー側の軍
		BattleUtil.eCorps playerUnitCorps = BattleUtil.eCorps.East;
		if (ownCorps == BattleUtil.eCorps.West)
		{
			playerUnitCorps = BattleUtil.eCorps.West;
		}

		//CPU側の軍
		BattleUtil.eCorps cpuUnitCorps = BattleUtil.eCorps.East;
		if (ownCorps == BattleUtil.eCorps.East)
		{
			cpuUnitCorps = BattleUtil.eCorps.West;
		}
		// Each party slot i keeps start position i, so an empty or missing party leaves its
		// position unused instead of shifting later parties up.
		for (int i = 0; i < cpuBattle.m_Party.Length; i++)
		{
			int prtyID = cpuBattle.m_Party[i];
			if (prtyID == 0)
			{
				//パーティ登録なし
				continue;
			}
			cpu_party_list.Element party = cpu_party_list.Get((cpu_party_list.eID)prtyID);
			if (party == null)
			{
				//パーティ無効
				continue;
			}
			GameObject obj = battleObjectBuilder.CreateUnit(party.m_LeaderID, cpuUnitCorps, BattleUnit.eUnitType.Normal);
			m_battleUnit = obj.GetComponent<BattleUnit>();
			// With clan2 set to 1 the CPU always takes the West start positions facing eRB.
			// Otherwise the positions and facing follow cpuUnitCorps.
			if (BattleEntryInfo.regulation.clan2 == 1)
			{
				m_battleUnit.SetGridPos(BattleMapData.instance.initPosWest[i]);
				m_battleUnit.SetDirection(GridableObject.eDirection.eRB);
			}
			else
			{
				if (cpuUnitCorps == BattleUtil.eCorps.West)
				{
					m_battleUnit.SetGridPos(BattleMapData.instance.initPosWest[i]);
					m_battleUnit.SetDirection(GridableObject.eDirection.eRB);
				}
				else
				{
					m_battleUnit.SetGridPos(BattleMapData.instance.initPosEast[i]);
					m_battleUnit.SetDirection(GridableObject.eDirection.eLT);
				}
			}
			m_battleUnit.userID = playerID + i;
			m_battleUnit.userLv = TWGRP_BattleAnimeIcon;
			m_battleUnit.deckID = 0;
			m_battleUnit.unitLv = party.m_LeaderLv;
			m_battleUnit.userName = party.m_Name;
			// HP from the leader card's m_Soldier is an interim value; it is overwritten with
			// maxHP once SetupMembers has run on the member arrays filled below.
			m_battleUnit.HP = CardParam.Get((CardParam.eID)m_battleUnit.unitID).m_Soldier;
			m_battleUnit.skillpoint = 0;
			m_battleUnit.skills = null;
			m_battleUnit.partyID = prtyID;
			m_battleUnit.membersID = new int[party.m_CommanderID.Length];
			// membersBreakCnt is one longer than the member arrays: index 0 is the leader and
			// index j + 1 belongs to member j. Every CPU limit-break count is zero.
			m_battleUnit.membersBreakCnt = new int[party.m_CommanderID.Length + 1];
			m_battleUnit.membersBreakCnt[0] = 0;
			m_battleUnit.membersLv = new int[party.m_CommanderID.Length];
			for (int j = 0; j < party.m_CommanderID.Length; j++)
			{
				m_battleUnit.membersID[j] = party.m_CommanderID[j];
				m_battleUnit.membersBreakCnt[j + 1] = 0;
				m_battleUnit.membersLv[j] = party.m_CommanderLv[j];
			}
			m_iconManager.CreateIcon(m_battleUnit);
			m_battleUnit.SetupMembers();
			m_battleUnit.HP = m_battleUnit.maxHP;
			m_GridManager.AddObject(m_battleUnit);
			m_unitManager.Add(m_battleUnit);
		}

		//ここから本城
		if (BattleEntryInfo.regulation.rule == 2)
		{
			// Rule 2 adds buildings. u 0 is the player's Headquarters and u 1 the CPU's, each
			// taking its head unit ID from the CPU battle entry.
			for (int u = 0; u < 2; u++)
			{
				BattleUtil.eCorps corps = u == 0 ? playerUnitCorps : cpuUnitCorps;
				cpu_building_unit.eID headID = (u == 0) ? cpuBattle.m_playerHeadUnitID : cpuBattle.m_enemyHeadUnitID;

				GameObject obj = battleObjectBuilder.CreateUnit(0, corps, BattleUnit.eUnitType.Headquarters);
				m_battleUnit = obj.GetComponent<BattleUnit>();
				var unitElem = cpu_building_unit.Get(headID);
				m_battleUnit.BuildingElem = unitElem;
				// The grid scale becomes the footprint in cells as width by height; for example
				// Two_horizon is 2 by 1 and Six is 3 by 3. A scale not listed here leaves SetSize
				// uncalled.
				switch (unitElem.m_GridScale)
				{
					case BattleUtil.eGridScale.One:
						m_battleUnit.SetSize(new Vector2(1, 1)); break;
					case BattleUtil.eGridScale.Two_horizon:
						m_battleUnit.SetSize(new Vector2(2, 1)); break;
					case BattleUtil.eGridScale.Two_vertical:
						m_battleUnit.SetSize(new Vector2(1, 2)); break;
					case BattleUtil.eGridScale.Four:
						m_battleUnit.SetSize(new Vector2(2, 2)); break;
					case BattleUtil.eGridScale.Three_horizon:
						m_battleUnit.SetSize(new Vector2(3, 1)); break;
					case BattleUtil.eGridScale.Three_vertical:
						m_battleUnit.SetSize(new Vector2(1, 3)); break;
					case BattleUtil.eGridScale.Six:
						m_battleUnit.SetSize(new Vector2(3, 3)); break;
				}
				m_battleUnit.userID = playerID + 25 + u;
				m_battleUnit.userLv = TWGRP_BattleAnimeIcon;
				m_battleUnit.partyID = 0;
				m_battleUnit.deckID = 0;
				m_battleUnit.unitLv = 1;
				m_battleUnit.userName = unitElem.m_Name;

				//戦闘アニメで移動したユニットであれば、初期配置から移動
				bool init = false;
				// The match key is userID, which is set just above, together with deck_id 0 and
				// job_type -1; the first match wins. Facing comes from the Headquarters start list
				// at the index whose position equals the saved one, and stays unset if the saved
				// position is not in that list.
				if (turnHistories[1] != null && turnHistories[1].initial_units != null)
				{
					foreach (RDHTypes.BattleUnitData ud in turnHistories[1].initial_units)
					{
						if (ud.playerId == m_battleUnit.userID && ud.deck_id == 0 && ud.job_type == -1)
						{
							init = true;
							m_battleUnit.SetGridPos(new Vector2(ud.x, ud.y));
							List<Vector2> initposlist = corps == BattleUtil.eCorps.West ? BattleMapData.instance.initPosWestHead : BattleMapData.instance.initPosEastHead;
							for (int idx = 0; idx < initposlist.Count; idx++)
							{
								if (initposlist[idx].x == ud.x && initposlist[idx].y == ud.y)
								{
									List<GridableObject.eDirection> initdirlist = corps == BattleUtil.eCorps.West ? BattleMapData.instance.initDirWestHead : BattleMapData.instance.initDirEastHead;
									m_battleUnit.SetDirection(initdirlist[idx]);
								}
							}
							break;
						}
					}
				}
				if (!init)
				{
					// With clan2 set to 1 the player's Headquarters always uses the East lists and
					// the CPU's the West lists; otherwise the lists follow the corps. Position and
					// facing share one random index, so both come from the same entry.
					if (BattleEntryInfo.regulation.clan2 == 1)
					{
						//クラン戦拠点配置
						if (corps == ownCorps)
						{
							int rnd = MathFunc.RandomRange(0, BattleMapData.instance.initPosEastHead.Count - 1);
							m_battleUnit.SetGridPos(BattleMapData.instance.initPosEastHead[rnd]);
							m_battleUnit.SetDirection(BattleMapData.instance.initDirEastHead[rnd]);
						}
						else
						{
							int rnd = MathFunc.RandomRange(0, BattleMapData.instance.initPosWestHead.Count - 1);
							m_battleUnit.SetGridPos(BattleMapData.instance.initPosWestHead[rnd]);
							m_battleUnit.SetDirection(BattleMapData.instance.initDirWestHead[rnd]);
						}
					}
					else
					{
						if (corps == BattleUtil.eCorps.West)
						{
							int rnd = MathFunc.RandomRange(0, BattleMapData.instance.initPosWestHead.Count - 1);
							m_battleUnit.SetGridPos(BattleMapData.instance.initPosWestHead[rnd]);
							m_battleUnit.SetDirection(BattleMapData.instance.initDirWestHead[rnd]);
						}
						else
						{
							int rnd = MathFunc.RandomRange(0, BattleMapData.instance.initPosEastHead.Count - 1);
							m_battleUnit.SetGridPos(BattleMapData.instance.initPosEastHead[rnd]);
							m_battleUnit.SetDirection(BattleMapData.instance.initDirEastHead[rnd]);
						}
					}
				}

				m_battleUnit.skillpoint = 0;
				m_battleUnit.skills = null;
				m_battleUnit.membersID = new int[0];
				m_battleUnit.membersBreakCnt = new int[1];
				m_battleUnit.membersLv = new int[0];
				m_iconManager.CreateIcon(m_battleUnit);
				m_battleUnit.SetupMembers();
				// Building stats are assigned after SetupMembers, with maxHP and HP both set to
				// m_Soldier.
				m_battleUnit.maxHP = m_battleUnit.HP = unitElem.m_Soldier;
				m_battleUnit.attack = unitElem.m_Attack;
				m_battleUnit.defence = unitElem.m_Defence;
				m_battleUnit.intelligence = unitElem.m_Intelligence;
				m_GridManager.AddObject(m_battleUnit);
				m_unitManager.Add(m_battleUnit);
			}

			//TowerUnit
			for (int u = 0; u < cpuBattle.m_playerTowerNum + cpuBattle.m_enemyTowerNum; u++)
			{
				// The first m_playerTowerNum towers belong to the player and the rest to the CPU.
				// Example: 2 player and 3 enemy towers give u 0 to 1 on the player side and u 2 to
				// 4 on the CPU side, with userIDs playerID + 27 through + 31.
				BattleUtil.eCorps corps = u < cpuBattle.m_playerTowerNum ? playerUnitCorps : cpuUnitCorps;
				cpu_building_unit.eID towerID = (corps == cpuUnitCorps) ? cpuBattle.m_enemyTowerUnitID : cpuBattle.m_playerTowerUnitID;
				GameObject obj = battleObjectBuilder.CreateUnit(0, corps, BattleUnit.eUnitType.Tower);
				m_battleUnit = obj.GetComponent<BattleUnit>();
				var unitElem = cpu_building_unit.Get(towerID);
				m_battleUnit.BuildingElem = unitElem;
				m_battleUnit.userID = playerID + 27 + u;
				m_battleUnit.userLv = TWGRP_BattleAnimeIcon;
				m_battleUnit.deckID = 0;
				m_battleUnit.unitLv = 1;
				m_battleUnit.userName = unitElem.m_Name;

				//戦闘アニメで移動したユニットであれば、初期配置から移動
				bool init = false;
				// A restored tower gets only its saved position; its facing is not set here.
				if (turnHistories[1] != null && turnHistories[1].initial_units != null)
				{
					foreach (RDHTypes.BattleUnitData ud in turnHistories[1].initial_units)
					{
						if (ud.playerId == m_battleUnit.userID && ud.deck_id == 0 && ud.job_type == -1)
						{
							init = true;
							m_battleUnit.SetGridPos(new Vector2(ud.x, ud.y));
							break;
						}
					}
				}
				if (!init)
				{
					Vector2 pos;
					int id = 0;
					// Random start cells are drawn until GetObjectByGridPos finds the cell empty,
					// which keeps towers off cells that already hold an object. After more than
					// 10000 occupied draws the loop gives up without calling SetGridPos for this
					// tower.
					while (true)
					{
						if (BattleEntryInfo.regulation.clan2 == 1)
						{
							if (corps == ownCorps)
							{
								int rnd = MathFunc.RandomRange(0, BattleMapData.instance.initPosEastTower.Count - 1);
								pos = BattleMapData.instance.initPosEastTower[rnd];
							}
							else
							{
								int rnd = MathFunc.RandomRange(0, BattleMapData.instance.initPosWestTower.Count - 1);
								pos = BattleMapData.instance.initPosWestTower[rnd];
							}
						}
						else
						{
							if (corps == BattleUtil.eCorps.East)
							{
								int rnd = MathFunc.RandomRange(0, BattleMapData.instance.initPosEastTower.Count - 1);
								pos = BattleMapData.instance.initPosEastTower[rnd];
							}
							else
							{
								int rnd = MathFunc.RandomRange(0, BattleMapData.instance.initPosWestTower.Count - 1);
								pos = BattleMapData.instance.initPosWestTower[rnd];
							}
						}
						if (m_GridManager.GetObjectByGridPos(pos) == null)
						{
							m_battleUnit.SetGridPos(pos);
							break;
						}
						id++;
						if (id > 10000)
						{
							//安全装置
							break;
						}
					}
				}
				m_battleUnit.skillpoint = 0;
				m_battleUnit.skills = null;
				m_battleUnit.membersID = new int[0];
				m_battleUnit.membersBreakCnt = new int[1];
				m_battleUnit.membersLv = new int[0];
				m_iconManager.CreateIcon(m_battleUnit);
				m_battleUnit.SetupMembers();
				m_battleUnit.maxHP = m_battleUnit.HP = unitElem.m_Soldier;
				m_battleUnit.attack = unitElem.m_Attack;
				m_battleUnit.defence = unitElem.m_Defence;
				m_battleUnit.intelligence = unitElem.m_Intelligence;
				m_GridManager.AddObject(m_battleUnit);
				m_unitManager.Add(m_battleUnit);
			}
		}

		// Normal play builds one unit per battle entry deck whose leader card in slot 0 is set. A
		// deck with an empty leader is skipped without using a start position, because iCnt
		// advances only for placed units.
		if (!debugBattleMode)
		{
			var decks = UserDataManager.Instance.GetBattleDataManager().battleEntryDecks;
			RDHTypes.Friendship friendship = UserDataManager.Instance.GetPlayerDataManager().battleHelper;

			int iCnt = 0;
			int deckCnt = 0;
			for (int i = 0; i < decks.Length; i++)
			{
				if (decks[i][0].cardID == 0)
				{
					continue;
				}
				GameObject obj = battleObjectBuilder.CreateUnit(decks[i][0].cardID, playerUnitCorps, BattleUnit.eUnitType.Normal);
				m_battleUnit = obj.GetComponent<BattleUnit>();
				// With clan2 set to 1 the player always uses the East start positions facing eLT,
				// which matches the CPU's fixed West side above.
				if (BattleEntryInfo.regulation.clan2 == 1)
				{
					m_battleUnit.SetGridPos(BattleMapData.instance.initPosEast[iCnt]);
					m_battleUnit.SetDirection(GridableObject.eDirection.eLT);
				}
				else
				{
					if (playerUnitCorps == BattleUtil.eCorps.East)
					{
						m_battleUnit.SetGridPos(BattleMapData.instance.initPosEast[iCnt]);
						m_battleUnit.SetDirection(GridableObject.eDirection.eLT);
					}
					else
					{
						m_battleUnit.SetGridPos(BattleMapData.instance.initPosWest[iCnt]);
						m_battleUnit.SetDirection(GridableObject.eDirection.eRB);
					}
				}
				iCnt++;
				m_battleUnit.userID = LocalSaveDataManager.Instance.GetSystemData().playerID;
				m_battleUnit.unitLv = decks[i][0].lv;
				m_battleUnit.deckID = deckCnt;
				m_battleUnit.partyID = 0;
				m_battleUnit.isSelf = true;
				// The deck at index GetDeckAndHelperNum() - 1 is the helper: it is marked isAllied
				// and shows the friend's level and name from battleHelper, while every other deck
				// shows the player's own. The raw index i is compared, so skipped decks do not
				// shift it.
				if (i == GlobalData.GetInstance().GetDeckAndHelperNum() - 1)
				{
					m_battleUnit.isAllied = true;
					m_battleUnit.userLv = friendship.level;
					m_battleUnit.userName = friendship.name;
				}
				else
				{
					m_battleUnit.isAllied = false;
					m_battleUnit.userLv = UserDataManager.Instance.GetPlayerDataManager().level;
					m_battleUnit.userName = UserDataManager.Instance.GetPlayerDataManager().name;
				}
				// As with CPU units, HP 15 is replaced by maxHP after SetupMembers.
				m_battleUnit.HP = 15;
				m_battleUnit.skillpoint = 0;
				m_battleUnit.skills = null;
				int decknum = 0;
				// Members are slots 1 to GetDeckCardNum() - 1. The first pass counts filled slots
				// so the arrays are sized exactly, and the second pass packs them with j_cnt.
				// Example: slots 1 and 3 filled give members at 0 and 1, with break counts at 1
				// and 2.
				for (int j = 1; j < GlobalData.GetInstance().GetDeckCardNum(); j++)
				{
					if (decks[i][j] != null && decks[i][j].cardID != 0)
					{
						decknum += 1;
					}
				}
				m_battleUnit.membersID = new int[decknum];
				m_battleUnit.membersBreakCnt = new int[decknum + 1];
				m_battleUnit.membersBreakCnt[0] = decks[i][0].limitBreakNum;
				m_battleUnit.membersLv = new int[decknum];
				int j_cnt = 0;
				// This loop runs over the whole deck size, so a member that sits after an empty
				// slot is still copied.
				for (int j = 1; j < GlobalData.GetInstance().GetDeckCardNum(); j++)
				{
					if (decks[i][j] != null && decks[i][j].cardID != 0)
					{
						m_battleUnit.membersID[j_cnt] = (int)decks[i][j].cardID;
						m_battleUnit.membersBreakCnt[j_cnt+1] = decks[i][j].limitBreakNum;
						m_battleUnit.membersLv[j_cnt] = decks[i][j].lv;
						j_cnt++;
					}
				}
				m_iconManager.CreateIcon(m_battleUnit);
				m_battleUnit.SetupMembers();
				m_battleUnit.HP = m_battleUnit.maxHP;
				m_GridManager.AddObject(m_battleUnit);
				m_unitManager.Add(m_battleUnit);
				deckCnt++;
			}
		}
		else
		{
			// debugBattleMode creates up to five temporary units with IDs from GetTempUnitID,
			// level 1 members and zero limit breaks. The count is capped by the size of the East
			// start position list.
			for (int i = 0; i < BattleMapData.instance.initPosEast.Count && i < 5; i++)
			{
				GameObject obj = battleObjectBuilder.CreateUnit(GetTempUnitID(CardParam.eJobType.eInvalid), playerUnitCorps, BattleUnit.eUnitType.Normal);
				m_battleUnit = obj.GetComponent<BattleUnit>();
				if (playerUnitCorps == BattleUtil.eCorps.East)
				{
					m_battleUnit.SetGridPos(BattleMapData.instance.initPosEast[i]);
				}
				else
				{
					m_battleUnit.SetGridPos(BattleMapData.instance.initPosWest[i]);
				}
				m_battleUnit.SetDirection(GridableObject.eDirection.eLT);
				m_battleUnit.userID = playerID + i;
				m_battleUnit.userLv = UserDataManager.Instance.GetPlayerDataManager().level;
				m_battleUnit.deckID = i;
				m_battleUnit.isSelf = true;
				m_battleUnit.isAllied = false;
				m_battleUnit.unitLv = 1;
				m_battleUnit.userName = UserDataManager.Instance.GetPlayerDataManager().name;
				m_battleUnit.HP = 15;
				m_battleUnit.skillpoint = 0;
				m_battleUnit.skills = null;
				m_battleUnit.membersID = new int[5] { GetTempUnitID(CardParam.eJobType.eInvalid), GetTempUnitID(CardParam.eJobType.eInvalid), GetTempUnitID(CardParam.eJobType.eInvalid), GetTempUnitID(CardParam.eJobType.eInvalid), GetTempUnitID(CardParam.eJobType.eInvalid) };
				m_battleUnit.membersBreakCnt = new int[6];
				m_battleUnit.membersLv = new int[5] { 1, 1, 1, 1, 1 };
				m_iconManager.CreateIcon(m_battleUnit);
				m_battleUnit.SetupMembers();
				m_battleUnit.HP = m_battleUnit.maxHP;
				m_GridManager.AddObject(m_battleUnit);
				m_unitManager.Add(m_battleUnit);
			}
		}
		// m_battleUnit is cleared once setup is done, so it no longer refers to the last unit
		// created.
		m_battleUnit = null;
		// The player list, marks, player settings and icon numbering are set up only after all
		// units exist.
		if (ownCorps == BattleUtil.eCorps.East)
		{
			m_playerListWindow.Setup(PlayerListWindow.eMode.EastList);
		}
		else if (ownCorps == BattleUtil.eCorps.West)
		{
			m_playerListWindow.Setup(PlayerListWindow.eMode.WestList);
		}
		InitPlayerMark();

		m_PlayerSettingController.Init();
		m_iconManager.SetPlayerNumbers();
		m_unitManager.SetAllBattleIconPosOffset(BATTLEICON_OFFSET_X);
	}
}
