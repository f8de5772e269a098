/*
 * Keeps the one battle the player has entered in static fields read by many screens. Clear resets
 * them, keeping turn records, drops, map data and localTurn unless forced. StoreToPlayerData and
 * LoadFromPlayerData carry them to and from PlayerDataManager and BattleDataManager, with vsCPU
 * choosing which player fields are used, so vsCPU has to be set before a store. The turn helpers
 * derive sides and times from regulation's side_first, battle_start_date, turn_time and turn_max,
 * and GetCommanderInfo reads the players handed to SetPlayerData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// バトル開始情報: the battle the player has entered, shared by the castle, the battle screen and
/// the save. StoreToPlayerData copies it into the player data (vsCPU battles into their own
/// fields) and LoadFromPlayerData reads it back after a restart.
/// </summary>
public static class BattleEntryInfo
{
	// ターン記録の数（ターンは1から数える）
	public const int TURN_HISTORY_NUM = 101;

	// 陣営。battleEntrySideと同じく東が1、西が2
	public enum eSide
	{
		/// <summary>
		/// The values equal battleEntrySide's codes, so IsMyTurn compares the cast side with it
		/// directly.
		/// </summary>
		East = 1,
		West = 2,
	}

	/// <summary>
	/// The saved form of RDHTypes.BattleRegulation, field for field under the same names.
	/// </summary>
	public struct BattleRegulationStructure
	{
		public int id;
		public int battle_id;
		public string name;
		public string description;
		public string saletext;
		public int type;
		public int rule;
		public int environment;
		public int map_id;
		public int initPosID;
		public int status;
		public int result;
		public int result_reason;
		public DateTime start_date;
		public DateTime end_date;
		public DateTime battle_start_date;
		public DateTime battle_end_date;
		/// <summary>
		/// turn_time is in seconds, as it feeds AddSeconds; turn_max caps nowTurn, with 0 or less
		/// meaning no cap.
		/// </summary>
		public int turn;
		public int turn_max;
		public int turn_time;
		/// <summary>
		/// 2 makes West move on odd turns; any other value, 0 included, makes East.
		/// </summary>
		public int side_first;
		public int lv_min;
		public int lv_max;
		public int count_min;
		public int count_max;
		public int cost;
		public int clan1;
		public int clan2;
		public int east_type;
		public int east_areas;
		public int east_units;
		public int east_unit_max;
		public int east_entries;
		public int east_entries_min;
		public int east_entries_max;
		public int west_type;
		public int west_areas;
		public int west_units;
		public int west_unit_max;
		public int west_entries;
		public int west_entries_min;
		public int west_entries_max;
		public int card_id;
		public int building_id;
		public int specialities_id;
		public int gacha_ticket_id;
		public int ryo;
		public int zeni;
		public int kome;
		public int exp;
	}

	// 1ターン分の戦闘記録
	public class TurnHistory
	{
		public RDHTypes.BattleHistory[] actions;
		public int[] east_hp;
		public int[] west_hp;
		public RDHTypes.TowerData[] initial_towers;
		public RDHTypes.BattleUnitData[] initial_units;
		public bool incomplete;				// 記録が途中まで
		public int playedActionLengh;		// 再生済みの行動数
	}

	// TurnHistoryの保存形
	public class TurnHistoryStructure
	{
		public RDHTypes.BattleHistory[] actions;
		public int[] east_hp;
		public int[] west_hp;
		public RDHTypes.TowerData[] initial_towers;
		public RDHTypes.BattleUnitData[] initial_units;
		public bool incomplete;
		public int playedActionLengh;
	}

	// CPU戦で落とした報酬
	public class DropData_vsCPU
	{
		public int partyID;
		public int cardID;
		public int kome;
		public int ryo;
	}

	public static RDHTypes.BattleRegulation regulation = new RDHTypes.BattleRegulation();
	public static int battleEntrySide = 0;		// 1:東 2:西
	/// <summary>
	/// Only Clear(true) resets this; a plain Clear leaves it for the next store.
	/// </summary>
	public static int localTurn = 0;			// 撤退時点のターン数
	public static bool vsCPU = false;
	public static bool isEntry = false;
	/// <summary>
	/// Set from regulation.id on load; BattleMainManager passes it with the field condition
	/// request.
	/// </summary>
	public static int battleFieldId = 0;
	public static int m_ReferenceFieldID = 0;
	public static int enemyAILevel = 0;
	public static int playerFactorTypeID = 0;
	public static int enemyFactorTypeID = 0;
	public static int settingBGMnumber = 0;
	public static int playBGMnumber = 0;
	public static TurnHistory[] turnHistories = null;
	/// <summary>
	/// One row per index 0 to 100; each row stays null until filled, and Clear(true) or a PvP load
	/// replaces the whole array.
	/// </summary>
	public static DropData_vsCPU[][] dropData_vsCPU = new DropData_vsCPU[TURN_HISTORY_NUM][];
	public static List<BattleMapDataStructure> mapDataList = new List<BattleMapDataStructure>();
	public static CardData[][] battleEntryDecks = null;

	/// <summary>
	/// Read by GetCommanderInfo; null until SetPlayerData.
	/// </summary>
	private static RDHTypes.BattlePlayerData[] s_Players = null;

	/// <summary>
	/// Drops the entry. ForceClear also drops the battle's progress: turn records, drops and
	/// the map data read for it.
	/// </summary>
	public static void Clear( bool ForceClear = false )
	{
		regulation = new RDHTypes.BattleRegulation();
		battleEntrySide = 0;
		vsCPU = false;
		isEntry = false;
		battleFieldId = 0;
		m_ReferenceFieldID = 0;
		enemyAILevel = 0;
		playerFactorTypeID = 0;
		enemyFactorTypeID = 0;
		settingBGMnumber = 0;
		playBGMnumber = 0;
		battleEntryDecks = null;
		s_Players = null;

		// Without ForceClear the progress fields keep their values, and a later StoreToPlayerData
		// writes them together with the emptied entry.
		if( ForceClear ) {
			localTurn = 0;
			turnHistories = null;
			dropData_vsCPU = new DropData_vsCPU[TURN_HISTORY_NUM][];
			mapDataList = new List<BattleMapDataStructure>();
		}
	}

	public static void StoreToPlayerData()
	{
		PlayerDataManager player = UserDataManager.Instance.GetPlayerDataManager();
		player.vsCPU = vsCPU;
		// Turn records and drops are saved only for CPU battles; the PvP branch leaves the
		// player's vsCPU fields as they were.
		if( vsCPU ) {
			player.battleRegulation_vsCPU = ToStructure( regulation );
			player.battleEntrySide_vsCPU = battleEntrySide;
			player.localTurn_vsCPU = localTurn;
			player.turnHistories = ToStructure( turnHistories );
			player.dropData_vsCPU = dropData_vsCPU;
		} else {
			player.battleRegulation = ToStructure( regulation );
			player.battleEntrySide = battleEntrySide;
			player.localTurn = localTurn;
		}

		BattleDataManager battleData = UserDataManager.Instance.GetBattleDataManager();
		// Map data and decks are saved in both modes, by reference.
		battleData.mapDataList = mapDataList;
		battleData.battleEntryDecks = battleEntryDecks;
	}

	public static void LoadFromPlayerData()
	{
		PlayerDataManager player = UserDataManager.Instance.GetPlayerDataManager();
		vsCPU = player.vsCPU;
		if( vsCPU ) {
			regulation = ToRegulation( player.battleRegulation_vsCPU );
			battleEntrySide = player.battleEntrySide_vsCPU;
			localTurn = player.localTurn_vsCPU;
			turnHistories = ToTurnHistory( player.turnHistories );
			// A save without drops gets fresh rows, so after either branch the outer array is not
			// null.
			dropData_vsCPU = player.dropData_vsCPU ?? new DropData_vsCPU[TURN_HISTORY_NUM][];
		} else {
			regulation = ToRegulation( player.battleRegulation );
			battleEntrySide = player.battleEntrySide;
			localTurn = player.localTurn;
			// PvP loads start with no turn records and empty drops.
			turnHistories = null;
			dropData_vsCPU = new DropData_vsCPU[TURN_HISTORY_NUM][];
		}
		// A default regulation (id 0, battle_id 0) means no entry; either ID above 0 counts.
		isEntry = ( regulation.id > 0 || regulation.battle_id > 0 );
		battleFieldId = regulation.id;

		BattleDataManager battleData = UserDataManager.Instance.GetBattleDataManager();
		mapDataList = battleData.mapDataList ?? new List<BattleMapDataStructure>();
		battleEntryDecks = battleData.battleEntryDecks;

		// Runs after isEntry and vsCPU are set, since it checks both.
		SetBattleParam();
	}

	// 対人戦のBGMはエントリー時と同じ固定値（CPU戦の設定はエントリー時に戦の表から入れる）
	private static void SetBattleParam()
	{
		if( !isEntry || vsCPU ) {
			return;
		}
		settingBGMnumber = 7;	// キャッスルの通常BGM
		playBGMnumber = 10;		// 対人戦BGM
	}

	// 戦闘参加者の情報（大将武将）
	public static void SetPlayerData( RDHTypes.BattlePlayerData[] players )
	{
		s_Players = players;
	}

	public static void ClearPlayerData()
	{
		s_Players = null;
	}

	/// <summary>
	/// The town commander of a battle player: [0] card ID (0 when none), [1] level, [2] break count.
	/// </summary>
	public static int[] GetCommanderInfo( int playerID )
	{
		// Zero-filled, so no players, no matching player or a missing townCommander gives {0, 0,
		// 0}; a shorter townCommander leaves the tail 0, and only the first matching player is
		// read.
		int[] info = new int[3];
		if( s_Players == null ) {
			return info;
		}
		foreach( RDHTypes.BattlePlayerData player in s_Players ) {
			if( player == null || player.playerId != playerID || player.townCommander == null ) {
				continue;
			}
			for( int i = 0; i < info.Length && i < player.townCommander.Length; i++ ) {
				info[ i ] = player.townCommander[ i ];
			}
			break;
		}
		return info;
	}

	// 奇数ターンは先攻（side_first 2が西、それ以外は東）、偶数ターンは後攻
	public static eSide GetTurnSide( int turn )
	{
		eSide first = ( regulation.side_first == 2 ) ? eSide.West : eSide.East;
		eSide second = ( first == eSide.East ) ? eSide.West : eSide.East;
		// Example: with side_first 2, turn 3 is odd, so West moves; turn 4 gives East.
		return ( ( turn & 1 ) == 1 ) ? first : second;
	}

	public static BattleUtil.eCorps GetTurnCorps( int turn )
	{
		return ( GetTurnSide( turn ) == eSide.East ) ? BattleUtil.eCorps.East : BattleUtil.eCorps.West;
	}

	public static bool IsMyTurn( int turn )
	{
		// With battleEntrySide 0 after Clear this is false for every turn.
		return (int)GetTurnSide( turn ) == battleEntrySide;
	}

	// ターンturnの開始時刻（1ターン目が合戦開始）
	public static DateTime getTurnStartTime( int turn )
	{
		// Example: with turn_time 600, turn 3 starts 1200 s after battle_start_date and ends at
		// 1800 s, where turn 4 starts.
		return regulation.battle_start_date.AddSeconds( (double)( turn - 1 ) * regulation.turn_time );
	}

	public static DateTime getTurnEndTime( int turn )
	{
		return regulation.battle_start_date.AddSeconds( (double)turn * regulation.turn_time );
	}

	public static DateTime getBattleEndTime()
	{
		return regulation.battle_end_date;
	}

	// 今のターン（合戦開始前は0、最後のターンを過ぎてもturn_max）
	public static int nowTurn
	{
		get
		{
			DateTime now = LocalClock.GetNowTime();
			// A turn_time of 0 or less is handled like the time before the start and gives 0.
			if( now < regulation.battle_start_date || regulation.turn_time <= 0 ) {
				return 0;
			}
			// Example: 1250 s after the start with turn_time 600 gives 2.08, truncated to 2, plus
			// 1 for turn 3.
			int turn = (int)( ( now - regulation.battle_start_date ).TotalSeconds / regulation.turn_time ) + 1;
			if( regulation.turn_max > 0 && turn > regulation.turn_max ) {
				turn = regulation.turn_max;
			}
			return turn;
		}
	}

	// 同名のフィールドどうしを写す
	private static BattleRegulationStructure ToStructure( RDHTypes.BattleRegulation src )
	{
		if( src == null ) {
			// A null regulation becomes an all-default struct, whose zero IDs later load back as
			// no entry.
			return new BattleRegulationStructure();
		}
		return JsonMapper.ToObject<BattleRegulationStructure>( JsonMapper.ToJson( src ) );
	}

	private static RDHTypes.BattleRegulation ToRegulation( BattleRegulationStructure src )
	{
		return JsonMapper.ToObject<RDHTypes.BattleRegulation>( JsonMapper.ToJson( src ) );
	}

	private static TurnHistoryStructure[] ToStructure( TurnHistory[] src )
	{
		if( src == null ) {
			return null;
		}
		TurnHistoryStructure[] dst = new TurnHistoryStructure[ src.Length ];
		for( int i = 0; i < src.Length; i++ ) {
			// A null record stays null at the same index, so each record keeps its position.
			if( src[ i ] == null ) {
				continue;
			}
			dst[ i ] = new TurnHistoryStructure();
			// Only the array references are copied, so the stored structure and the live record
			// share the same arrays.
			dst[ i ].actions = src[ i ].actions;
			dst[ i ].east_hp = src[ i ].east_hp;
			dst[ i ].west_hp = src[ i ].west_hp;
			dst[ i ].initial_towers = src[ i ].initial_towers;
			dst[ i ].initial_units = src[ i ].initial_units;
			dst[ i ].incomplete = src[ i ].incomplete;
			dst[ i ].playedActionLengh = src[ i ].playedActionLengh;
		}
		return dst;
	}

	private static TurnHistory[] ToTurnHistory( TurnHistoryStructure[] src )
	{
		if( src == null ) {
			return null;
		}
		TurnHistory[] dst = new TurnHistory[ src.Length ];
		for( int i = 0; i < src.Length; i++ ) {
			if( src[ i ] == null ) {
				continue;
			}
			dst[ i ] = new TurnHistory();
			dst[ i ].actions = src[ i ].actions;
			dst[ i ].east_hp = src[ i ].east_hp;
			dst[ i ].west_hp = src[ i ].west_hp;
			dst[ i ].initial_towers = src[ i ].initial_towers;
			dst[ i ].initial_units = src[ i ].initial_units;
			dst[ i ].incomplete = src[ i ].incomplete;
			dst[ i ].playedActionLengh = src[ i ].playedActionLengh;
		}
		return dst;
	}
}
