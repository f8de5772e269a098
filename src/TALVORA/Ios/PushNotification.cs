using UnityEngine;
using System;
using System.Collections.Generic;

namespace TALVORA.Ios
{
	/// <summary>
	/// ローカル通知: the notices set when the app goes to the background or quits (the player's
	/// next battle turn, a reminder to come back, a search party's return) and dropped when it comes
	/// back. Each notice is kept with its time and text until Clear.
	/// </summary>
	public static class PushNotification
	{
		// 放置リマインドまでの時間
		private const int REMIND_HOURS = 24;

		private struct LocalPush
		{
			public DateTime fireDate;
			public string message;
		}

		private static List<LocalPush> s_PushList = new List<LocalPush>();

		public static void Clear()
		{
			s_PushList.Clear();
		}

		// 対人戦：合戦開始か、次の自分のターンの開始
		public static void SetLocalPushBattle()
		{
			if( !BattleEntryInfo.isEntry || BattleEntryInfo.vsCPU ) {
				return;
			}
			DateTime now = LocalClock.GetNowTime();
			if( BattleEntryInfo.getBattleEndTime() <= now ) {
				return;
			}
			int turn = BattleEntryInfo.nowTurn;
			if( turn == 0 ) {
				Add( BattleEntryInfo.getTurnStartTime( 1 ), GameMessage.Get( GameMessage.eID.LocalPushBattleStart ) );
				return;
			}
			for( int next = turn + 1; next <= BattleEntryInfo.regulation.turn_max; next++ ) {
				if( BattleEntryInfo.IsMyTurn( next ) ) {
					Add( BattleEntryInfo.getTurnStartTime( next ), GameMessage.Get( GameMessage.eID.LocalPushTurnStart ) );
					break;
				}
			}
		}

		// 放置リマインド（城主の性別で文言が変わる）; a player not signed up yet has no lord to remind
		public static void SetLocalPushRemind()
		{
			if( UserDataManager.Instance == null || SystemDataManager.Instance.playerID == 0 ) {
				return;
			}
			PlayerDataManager player = UserDataManager.Instance.GetPlayerDataManager();
			GameMessage.eID id = ( player.gender == 1 ) ? GameMessage.eID.LocalPushRemind1M : GameMessage.eID.LocalPushRemind1F;
			Add( LocalClock.GetNowTime().AddHours( REMIND_HOURS ), GameMessage.Get( id, GameMessage.eKeyword.NAME, player.name ) );
		}

		// 偵察：戦闘の発生か帰還
		public static void SetLocalPushSearch()
		{
			if( UserDataManager.Instance == null ) {
				return;
			}
			DateTime now = LocalClock.GetNowTime();
			foreach( SearchData data in UserDataManager.Instance.GetSearchManager().SearchDataList.Values ) {
				if( data.eState != SearchData.State.Started ) {
					continue;
				}
				if( data.eCPUBattleID != cpu_battle_list.eID.eInvalid && data.BattleDate > now ) {
					Add( data.BattleDate, GameMessage.Get( GameMessage.eID.SearchText_LocalPush_Battle ) );
				} else if( data.ReturnDate > now ) {
					Add( data.ReturnDate, GameMessage.Get( GameMessage.eID.SearchText_LocalPush_Return ) );
				}
			}
		}

		private static void Add( DateTime fireDate, string message )
		{
			if( fireDate <= LocalClock.GetNowTime() ) {
				return;
			}
			LocalPush push = new LocalPush();
			push.fireDate = fireDate;
			push.message = message;
			s_PushList.Add( push );
			Debug.Log( "LocalPush " + fireDate + " : " + message );
		}
	}
}
