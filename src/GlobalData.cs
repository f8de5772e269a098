/*
 * Holds shared client state in a single lazily created instance: the login record, player,
 * merchant data, present and friend lists, animation curves, tutorial and load flags, and the
 * battle status of each deck. Many getters read fixed positions from arrays inside the login
 * record, so playerLogin must be assigned before they are called. The Update methods overwrite
 * those arrays in place when newer values arrive. InitAnimationCurve must run before
 * GetAnimationCurve. InitSPBushoList rebuilds two lists from mission progress and lookup tables.
 */
using UnityEngine;
using System;												// Array classで使用.
using System.Collections.Generic;							// List<>で使用.
using RDHTypes;												// RDHTypesのヘルパークラスで使用.

public class GlobalData {
	// 初期デッキ数.
	private const int DEFAULT_DECK_NUM = 5;
	// 1デッキの武将の数.
	private const int DECK_CARD_NUM = 6;

	/// <summary>
	/// Created on the first GetInstance call and then reused; the private constructor keeps this
	/// the only instance.
	/// </summary>
	private static GlobalData	m_Instance = null;
	private RDHPlayerLogin		m_PlayerLogin = null;		// ログインで取得したプレイヤー情報.
	private List<PresentBox>	m_PresentList = new List<PresentBox>();

	// 演出に使用するカーブ.
	private AnimationCurve[] m_AnimationCurve = null;
	// ログインボーナス演出を再生するか.
	private bool m_bPlayLoginBonusDirection = false;
	// 読んだメールの数.
	private int m_MailReadNum = 0;
	private Player m_PlayerGet = null;
	private MerchantData m_MerchantGetList = null;
	// フレンドリスト.
	private List<Friendship> m_friendList = new List<Friendship>();

	// GlobalDataクラスのインスタンス取得.
	public static GlobalData GetInstance() {
		if( m_Instance == null ) {
			m_Instance = new GlobalData();
		}
		return m_Instance;
	}

	// コンストラクタは、外部から実体を作らせないためにprivateに.
	private GlobalData() {
	}

	public RDHPlayerLogin playerLogin {
		get {
			return m_PlayerLogin;
		}

		set {
			m_PlayerLogin = value;
		}
	}

	public bool bPlayLoginBonusDirection {
		get{ return m_bPlayLoginBonusDirection; }
		set{ m_bPlayLoginBonusDirection = value; }
	}

	// カーブの設定.
	public void InitAnimationCurve() {
		// The array size comes from eCurve.Max, so every enum value before Max gets a slot. A new
		// curve needs a new enum entry placed before Max and an assignment here.
		m_AnimationCurve = new AnimationCurve[ (int)eCurve.Max ];
		m_AnimationCurve[ (int)eCurve.Liner_Normal ] = new AnimationCurve(
			new Keyframe( 0.0f, 0.0f ), new Keyframe( 1.0f, 1.0f ) );
		// The curve holds 0 until time 0.25, reaches 1 at 0.75 and then holds 1. An effect driven
		// by it waits through the first quarter and settles during the last quarter.
		m_AnimationCurve[ (int)eCurve.Liner_Wait ] = new AnimationCurve(
			new Keyframe( 0.0f, 0.0f ), new Keyframe( 0.25f, 0.0f ), new Keyframe( 0.75f, 1.0f ), new Keyframe( 1.0f, 1.0f ) );
	}
	// 設定したカーブを取得.
	public AnimationCurve GetAnimationCurve( eCurve curve ) {
		// Throws NullReferenceException if InitAnimationCurve has not run yet, and passing
		// eCurve.Max is out of range.
		return m_AnimationCurve[ (int)curve ];
	}

	// メールをどれだけよんだかの数の取得.
	public int mailReadNum {
		get { return m_MailReadNum; }
		set { m_MailReadNum = value; }
	}

	// プレイヤー情報.
	public Player playerGet {
		get { return m_PlayerGet; }
		set { m_PlayerGet = value; }
	}

	// マーチャントのデータ.
	public MerchantData merchantGetList {
		get { return m_MerchantGetList; }
		set { m_MerchantGetList = value; }
	}

	// プレゼント情報の取得.
	public List<PresentBox> presentList {
		get { return m_PresentList; }
	}
	
	// フレンドリストの取得.
	public List<Friendship> friendList {
		get { return m_friendList; }
	}
	
	// 指定プレイヤーのフレンド状態を更新.
	public void UpdateFriendState( int playerID, GameServer.eFriendState state ) {
		// Every entry with a matching ID is updated, not only the first. The state is stored as
		// the int value of the enum.
		foreach( Friendship f in m_friendList ) {
			if( playerID == f.playerId ) {
				f.state = (int)state;						// 変化させたいステータスの代入.
			}
		}
	}

	// 指定プレイヤーのフレンド情報を検索.
	public Friendship SearchFriendData( int playerID ) {
		// Linear scan that returns the first match, or null when the list is empty or no ID
		// matches.
		foreach( Friendship f in m_friendList ) {
			if( playerID == f.playerId ) {
				return f;
			}
		}
		return null;								// 見つからなかった.	
	}

	// フレンドリストの中から指定のプレイヤー情報を削除.
	public void RemoveFriendData( Friendship friendShip ) {
		foreach( Friendship f in m_friendList ) {
			// 削除したいプレイヤー情報が一致するかどうか.
			if( friendShip.playerId == f.playerId ) {
				m_friendList.Remove( f );				// 指定されていたプレイヤー情報を削除.
				// Returning right after Remove stops the foreach from moving on over the changed
				// list, which would throw InvalidOperationException.
				return;
			}
		}
	}
	
	#region 一時的に保持したい編成情報の保存

	/// <summary>
	/// Holds a formation while the server request is in progress: the CPU flag, the regulation, the
	/// entry side, and the decks as a jagged array of cards.
	/// </summary>
	public class TempBattleEntryInfo
	{
		public bool vsCPU { get; set; }
		public RDHTypes.BattleRegulation regulation { get; set; }
		public int battleEntrySide { get; set; }
		public CardData[][] m_battleEntryDecks { get; set; }
	}

	// 編成サーバ通信中に一時的に編成情報を格納するためのプロパティ.
	public TempBattleEntryInfo tempBattleEntryInfo { get; set; }

	public List<CardParam.eID> m_SPBushoList { get; private set; }
	public List<int> m_CPUBattleIDList { get; private set; }

	public void InitSPBushoList() {
		// Both lists are replaced on each call rather than appended to, so repeated calls do not
		// pile up entries.
		m_CPUBattleIDList = new List<int>();
		MissionManager mission = UserDataManager.Instance.GetMissionManager();
		var missionIDAll = MissionParam.GetKeys();
		// The keys are copied into an int array so they can be indexed by position in the loop.
		var ids = new int[missionIDAll.Count];
		missionIDAll.CopyTo( ids, 0 );
		for( int i = 0; i < missionIDAll.Count; i++ ) {
			MissionParam.eID missionID = (MissionParam.eID)ids[ i ];
			MissionParam.Element element = MissionParam.Get( missionID );
			// Only missions whose condition ID equals 601 contribute, and IDs with no table
			// element are skipped.
			if( element != null && element.m_ConditionID == 601 ) {
				MissionManager.eSuccessState missionState = mission.GetSuccessState( missionID );
				// Missions whose state is below eWaitComplete are skipped, so only missions at or
				// past that state add their CPU battles.
				if( missionState < MissionManager.eSuccessState.eWaitComplete ) {
					continue;
				}
				foreach( int CPUBattleID in element.m_ClearCPUBattleIDList ) {
					// Zero and negative IDs are not collected.
					if( CPUBattleID > 0 ) {
						m_CPUBattleIDList.Add( CPUBattleID );
					}
				}
			}
		}

		// Each collected CPU battle ID maps to zero or more rows, and every row adds its busho ID
		// cast to a card ID, with duplicates kept.
		m_SPBushoList = new List<CardParam.eID>();
		foreach( int CPUBattleID in m_CPUBattleIDList ) {
			cpu_special_busho.Element[] cpuSPBushoet = cpu_special_busho.Get( CPUBattleID );
			if( cpuSPBushoet != null && cpuSPBushoet.Length > 0 ) {
				foreach( cpu_special_busho.Element spBushoElement in cpuSPBushoet ) {
					m_SPBushoList.Add( (CardParam.eID)spBushoElement.m_bushoID );
				}
			}
		}
	}

	#endregion

	// チュートリアル終了直後か.
	public bool justTutorialEnd {
		get { return m_bJustTutorialEnd; }
		set { m_bJustTutorialEnd = value; }
	}
	private bool m_bJustTutorialEnd = false;

	// チュートリアルバトルをスキップしたか.
	public bool jampBattle {
		get { return m_bJampBattle; }
		set { m_bJampBattle = value; }
	}
	private bool m_bJampBattle = false;

	// サーバから取得した、バトルレコード情報.
	public BattleRecord battleRecord {
		get { return m_BattleRecord; }
		set { m_BattleRecord = value; }
	}
	private BattleRecord m_BattleRecord = null;

	public bool dataTransfer {
		get { return m_bDataTransfer; }
		set { m_bDataTransfer = value; }
	}
	private bool m_bDataTransfer = false;

	public bool loadFailed {
		get { return m_bLoadFailed; }
		set { m_bLoadFailed = value; }
	}
	private bool m_bLoadFailed = false;

	#region コマンダー管理
#region 戦闘
	//--------------------------------------------------------------
	// 戦闘中であるかを取得.
	public bool IsBattling( int iDeckNo ) {
		// Indices past the last received status count as not battling; for example, with 3
		// statuses, deck 5 returns false. A negative index throws.
		if( iDeckNo >= m_DeckStatusList.Count ) {
			return false;
		}
		return m_DeckStatusList[ iDeckNo ] == (int)DeckStatus.eBattle;
	}

	private enum DeckStatus {
		eNone	= 0,
		eBattle	= 1,
		eSearch	= 2,
	}
	// デッキごとのステータス(戦闘中、走破中を持つ)
	private List<int> m_DeckStatusList = new List<int>();
	public void SetDeckStatus( int[] iDeckStatus ) {
		// Clears and then copies, so the list mirrors the latest array in order, with one entry
		// per deck index.
		m_DeckStatusList.Clear();
		foreach( int status in iDeckStatus ) {
			m_DeckStatusList.Add( status );
		}
	}
#endregion

#region コマンダー拡張
	/// <summary>
	/// Indices into the login record's param array; the building storage getters also use them as
	/// positions 0, 1 and 2.
	/// </summary>
	private enum LoginGeneralParams {
		eCorpsChange = 0,
		eSearchSkip,
		eSearchContinue,
	}
	public int GetCommanderExtraCost() {
		// The commanderExtra array is read as [0] cost, [1] add count and [2] limit, the same
		// layout the town, friend and deck getters use.
		return m_PlayerLogin.commanderExtra[ 0 ];
	}
	public int GetCommanderExtraAddNum() {
		return m_PlayerLogin.commanderExtra[ 1 ];
	}
	public int GetCommanderExtraLimit() {
		return m_PlayerLogin.commanderExtra[ 2 ];;
	}
	public void UpdateCommanderExtra( int[] commanderExtra ) {
		if( commanderExtra == null )	return;
		// The loop length comes from the stored array, so the incoming array needs at least that
		// many entries; extra entries are ignored, and null leaves the stored values unchanged.
		for( int i = 0, end = m_PlayerLogin.commanderExtra.Length; i < end; i++ ) {
			m_PlayerLogin.commanderExtra[ i ] = commanderExtra[ i ];
		}
	}
#endregion

#region タウン拡張
	public int GetTownExtraCost() {
		return m_PlayerLogin.townExtra[ 0 ];
	}
	public int GetTownExtraAddNum() {
		return m_PlayerLogin.townExtra[ 1 ];
	}
	public int GetTownExtraLimit() {
		return m_PlayerLogin.townExtra[ 2 ];;
	}
	public void UpdateTownExtra( int[] townExtra ) {
		if( townExtra == null )	return;
		for( int i = 0, end = m_PlayerLogin.townExtra.Length; i < end; i++ ) {
			m_PlayerLogin.townExtra[ i ] = townExtra[ i ];
		}
	}
#endregion

#region 助っ人拡張
	public int GetFriendExtraCost() {
		return m_PlayerLogin.friendExtra[ 0 ];
	}
	public int GetFriendExtraAddNum() {
		return m_PlayerLogin.friendExtra[ 1 ];
	}
	public int GetFriendExtraLimit() {
		return m_PlayerLogin.friendExtra[ 2 ];;
	}
	public void UpdateFriendExtra( int[] friendExtra ) {
		if( friendExtra == null )	return;
		for( int i = 0, end = m_PlayerLogin.friendExtra.Length; i < end; i++ ) {
			m_PlayerLogin.friendExtra[ i ] = friendExtra[ i ];
		}
	}
#endregion

#region 倉庫拡張
	public void UpdateStorageExtra( int[] storageExtra ) {
		if( storageExtra == null )	return;
		// Writes to the same bldgStorage array as UpdateBuildingStorage.
		for( int i = 0, end = m_PlayerLogin.bldgStorage.Length; i < end; i++ ) {
			m_PlayerLogin.bldgStorage[ i ] = storageExtra[ i ];
		}
	}
#endregion

#region パラメータ群
	// 大名家変更.
	public int GetCorpsChangeCost() {
		return m_PlayerLogin.param[ (int)LoginGeneralParams.eCorpsChange ];
	}
	// 探索スキップ.
	public int GetSearchSkipCost() {
		return m_PlayerLogin.param[ (int)LoginGeneralParams.eSearchSkip ];
	}
	// 探索続行.
	public int GetSearchContinueCost() {
		return m_PlayerLogin.param[ (int)LoginGeneralParams.eSearchContinue ];
	}

	// 大名家勢力 (Player.side の値)
	public enum ePlayerSide {
		East = 1,
		West = 2,
	}

	// 自分の大名家勢力を返す.(1:東　2:西)
	public PrefParam.eCorps GetBattleCorps() {
		// playerGet must be assigned, and any side other than 1 or 2 gives e_Invalid.
		if( playerGet.side == 1 ) {
			return PrefParam.eCorps.e_East;
		}
		else if( playerGet.side == 2 ) {
			return PrefParam.eCorps.e_West;
		}
		return PrefParam.eCorps.e_Invalid;
	}
#endregion

#region 建物
	public int GetBuildingStorageCost() {
		return m_PlayerLogin.bldgStorage[ (int)LoginGeneralParams.eCorpsChange ];
	}
	public int GetBuildingStorageAddNum() {
		return m_PlayerLogin.bldgStorage[ (int)LoginGeneralParams.eSearchSkip ];
	}
	public int GetBuildingStorageLimit() {
		return m_PlayerLogin.bldgStorage[ (int)LoginGeneralParams.eSearchContinue ];
	}
	public void UpdateBuildingStorage( int[] buildingStorage ) {
		if( buildingStorage == null )	return;
		for( int i = 0, end = m_PlayerLogin.bldgStorage.Length; i < end; i++ ) {
			m_PlayerLogin.bldgStorage[ i ] = buildingStorage[ i ];
		}
	}
#endregion

	// デフォルトのデッキ数を取得.
	public int GetDefaultDeckNum() {
		return DEFAULT_DECK_NUM;
	}
	// 1デッキの武将の数を取得.
	public int GetDeckCardNum() {
		return DECK_CARD_NUM;
	}
	
	// 援軍数を取得.
	public int GetFollowerNum() {
		// A fixed 5, not read from the login data.
		return 5;
	}

	// 追加デッキ数を取得.
	public int GetAddDeckNum() {
		if( playerGet == null ) {
			return 0;
		}
		// Returns 0 until the player is known, so GetDeckNum falls back to the 5 default decks.
		return playerGet.extraDeckCapacity;
	}

	// デッキ数を取得.
	public int GetDeckNum() {
		// For example, an extraDeckCapacity of 2 gives 5 + 2 = 7 decks.
		return GetDefaultDeckNum() + GetAddDeckNum();
	}

	public int GetDeckAndHelperNum() {
		// One more slot than the deck count; for example, 7 decks give 8.
		return GetDeckNum() + 1;
	}

	// デッキ数上限を取得.
	public int GetMaxDeckNum() {
		// For example, a deck extra limit of 3 gives a ceiling of 8, regardless of how many decks
		// are already added.
		return ( GetDefaultDeckNum() + GetAddDeckExtraLimit() );
	}
	// デッキ追加の費用取得.
	public int GetAddDeckCost() {
		return m_PlayerLogin.deckExtra[ 0 ];
	}
	// 増えるデッキ数取得.
	public int GetDeckExtraAddNum() {
		return m_PlayerLogin.deckExtra[ 1 ];
	}
	// デッキ拡張上限.
	public int GetAddDeckExtraLimit() {
		return m_PlayerLogin.deckExtra[ 2 ];
	}
	// デッキ拡張を更新.
	public void UpdateDeckExtra( int[] deckExtra ) {
		if( deckExtra == null )	return;
		for( int i = 0, end = m_PlayerLogin.deckExtra.Length; i < end; i++ ) {
			m_PlayerLogin.deckExtra[ i ] = deckExtra[ i ];
		}
	}
	// 探索が開放されているかをチェック.
	public bool IsSearchOpen() {
		if( m_PlayerLogin != null ) {
			// Tests bit 1024 of the login flag, and returns false when there is no login record.
			return !( ( m_PlayerLogin.flag & 1024 ) == 0 );
		}
		return false;
	}
	// Google Mapが開放されているかをチェック.
	public bool IsGoogleMapOpen() {
		if( m_PlayerLogin != null ) {
			return !( ( m_PlayerLogin.flag & 2048 ) == 0 );
		}
		return false;
	}
	//ランキングが開放されているかをチェック.
		public bool IsOpenRanking() {
		// True when any of the six lowest bits is set, that is, when flag & 63 is nonzero; flag 40
		// (bits 8 and 32) gives true and flag 64 gives false. Unlike the checks above, there is no
		// null check, so playerLogin must be set.
		return ( ( m_PlayerLogin.flag & 1 ) != 0
						|| ( m_PlayerLogin.flag & 2 ) != 0
						|| ( m_PlayerLogin.flag & 4 ) != 0
						|| ( m_PlayerLogin.flag & 8 ) != 0
						|| ( m_PlayerLogin.flag & 16 ) != 0
						|| ( m_PlayerLogin.flag & 32 ) != 0 );
	}
	public enum eCurve {
		Liner_Normal = 0,
		Liner_Wait,
		Max,
	}
#endregion
}
