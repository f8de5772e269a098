/*
 * Holds one user's game data in memory and converts it to and from a single JSON string.
 * UserDataStructure is the JSON shape, and each manager writes its own JSON strings into the
 * fields named for it. UserDataManager is a static single instance that Create replaces with fresh
 * managers and three empty castles. ExportJson gathers every manager's strings into the structure,
 * and ImportJson reads them back, skipping a part whose key field is absent.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One user's whole game data as one JSON object: each manager's own JSON strings, under the names
/// of its ExportJson/ImportJson parameters. This is what goes to the local user file and to the
/// server's Player.Save.
/// </summary>
public class UserDataStructure
{
	public string player;

	public string card;
	public string newCard;
	public string gotCard;

	/// <summary>
	/// One JSON string per castle in list order, so after an expansion the array can be longer than
	/// DEFAULT_CASTLE_NUM.
	/// </summary>
	public string[] castle;

	public string locationGone;
	public string locationTime;
	public string locationSpeciality;
	public string locationNewSpeciality;
	public string locationNewArea;

	public string buildingLock;
	public string friendBuildingLock;
	public string newBuilding;
	public string notNotifiedBuilding;
	public string notNotifiedBuildingForSpeciality;

	public string bg;
	public string oldBG;
	public string openedBG;
	public string notNotifiedBG;
	public string effect;
	public string oldEffect;
	public string openedEffect;
	public string notNotifiedEffect;

	public string missionSuccess;
	public string missionClear;
	public string missionAdded;
	public string missionNotNotified;

	public string searchClear;
	public string searchTimeOut;
	public string search;
	public string searchAdded;
	public string searchLevelup;
	public string searchSystem;

	public string buildingStore;

	public string battleMap;
	public string[] battleDeck;
	public string battleRecord;
}

/// <summary>
/// ユーザーデータ管理: owns every manager of the player's game data. Create replaces the whole set
/// with fresh managers (a new user, or before importing another user's data).
/// </summary>
public class UserDataManager
{
	// 最初から持っている城の数（増築分はAddCastleDataManagerで追加）
	public const int DEFAULT_CASTLE_NUM = 3;

	/// <summary>
	/// Stays null until Create runs, so Instance returns null before then.
	/// </summary>
	static UserDataManager m_Instance = null;
	public static UserDataManager Instance { get { return m_Instance; } }

	private PlayerDataManager m_PlayerDataManager;
	private CardManager m_CardManager;
	private List<CastleDataManager> m_CastleDataManagerList;
	private LocationSaveManager m_LocationManager;
	private BuildingLockManager m_BuildingLockManager;
	private BGManager m_BGManager;
	private MissionManager m_MissionManager;
	private SearchManager m_SearchManager;
	private BuildingStoreManager m_BuildingStoreManager;
	private BattleDataManager m_BattleDataManager;

	/// <summary>
	/// Replaces the whole instance; references that callers took to the old managers still point at
	/// the old data.
	/// </summary>
	public static void Create()
	{
		m_Instance = new UserDataManager();
	}

	private UserDataManager()
	{
		m_PlayerDataManager = new PlayerDataManager();
		m_CardManager = new CardManager();
		m_CastleDataManagerList = new List<CastleDataManager>();
		// Each fresh instance starts with DEFAULT_CASTLE_NUM empty castles, at indices 0 to 2.
		for( int i = 0; i < DEFAULT_CASTLE_NUM; i++ ) {
			m_CastleDataManagerList.Add( new CastleDataManager() );
		}
		m_LocationManager = new LocationSaveManager();
		m_BuildingLockManager = new BuildingLockManager();
		m_BGManager = new BGManager();
		m_MissionManager = new MissionManager();
		m_SearchManager = new SearchManager();
		m_BuildingStoreManager = new BuildingStoreManager();
		m_BattleDataManager = new BattleDataManager();
	}

	public PlayerDataManager GetPlayerDataManager() { return m_PlayerDataManager; }
	public CardManager GetCardManager() { return m_CardManager; }
	public LocationSaveManager GetLocationManager() { return m_LocationManager; }
	public BuildingLockManager GetBuildingLockManager() { return m_BuildingLockManager; }
	public BGManager GetBGManager() { return m_BGManager; }
	public MissionManager GetMissionManager() { return m_MissionManager; }
	public SearchManager GetSearchManager() { return m_SearchManager; }
	public BuildingStoreManager GetBuildingStoreManager() { return m_BuildingStoreManager; }
	public BattleDataManager GetBattleDataManager() { return m_BattleDataManager; }

	public int GetCastleDataManagerCount()
	{
		return m_CastleDataManagerList.Count;
	}

	public CastleDataManager GetCastleDataManager( int index )
	{
		// An out-of-range index gives null instead of throwing; for example, with three castles an
		// index of 3 or -1 returns null.
		if( index < 0 || index >= m_CastleDataManagerList.Count ) {
			return null;
		}
		return m_CastleDataManagerList[ index ];
	}

	// 選択中の城
	public CastleDataManager GetSelectedCastleDataManager()
	{
		// selectedTownID is used directly as the list index, so an ID past the list gives null.
		return GetCastleDataManager( m_PlayerDataManager.selectedTownID );
	}

	// 城の数がcastleNumになるまで空の城を足す（城下町拡張）
	public void AddCastleDataManager( int castleNum )
	{
		// The list only grows here: with five castles, a castleNum of 3 adds nothing and removes
		// nothing.
		while( m_CastleDataManagerList.Count < castleNum ) {
			m_CastleDataManagerList.Add( new CastleDataManager() );
		}
	}

	/// <summary>
	/// save is passed only to PlayerDataManager.ExportJson; every other manager exports the same
	/// way either way.
	/// </summary>
	public string ExportJson( bool save = true )
	{
		UserDataStructure data = new UserDataStructure();

		data.player = m_PlayerDataManager.ExportJson( save );
		m_CardManager.ExportJson( out data.card, out data.newCard, out data.gotCard );

		// The array is sized to the current list, so castles added by expansion are written too.
		data.castle = new string[ m_CastleDataManagerList.Count ];
		for( int i = 0; i < m_CastleDataManagerList.Count; i++ ) {
			data.castle[ i ] = m_CastleDataManagerList[ i ].ExportJson();
		}

		m_LocationManager.ExportJson( out data.locationGone, out data.locationTime, out data.locationSpeciality, out data.locationNewSpeciality, out data.locationNewArea );
		m_BuildingLockManager.ExportJson( out data.buildingLock, out data.friendBuildingLock, out data.newBuilding, out data.notNotifiedBuilding, out data.notNotifiedBuildingForSpeciality );
		m_BGManager.ExportJson( out data.bg, out data.oldBG, out data.openedBG, out data.notNotifiedBG,
			out data.effect, out data.oldEffect, out data.openedEffect, out data.notNotifiedEffect );
		m_MissionManager.ExportJson( out data.missionSuccess, out data.missionClear, out data.missionAdded, out data.missionNotNotified );
		m_SearchManager.ExportJson( out data.searchClear, out data.searchTimeOut, out data.search, out data.searchAdded, out data.searchLevelup, out data.searchSystem );
		m_BuildingStoreManager.ExportJson( out data.buildingStore );
		m_BattleDataManager.ExportJson( out data.battleMap, out data.battleDeck, out data.battleRecord );

		return JsonMapper.ToJson( data );
	}

	/// <summary>
	/// Reads what ExportJson wrote into the managers of this instance; a manager whose part is
	/// missing keeps its fresh state. Call it on an instance just made by Create.
	/// </summary>
	public void ImportJson( string json )
	{
		// A null or empty string leaves every manager in its current state and only logs a
		// message.
		if( string.IsNullOrEmpty( json ) ) {
			Debug.Log( "user data is null or empty." );
			return;
		}
		UserDataStructure data = JsonMapper.ToObject<UserDataStructure>( json );

		m_PlayerDataManager.ImportJson( data.player );
		// The card part is keyed on card alone; newCard and gotCard are passed on as found,
		// whether null or not.
		if( data.card != null ) {
			m_CardManager.ImportJson( data.card, data.newCard, data.gotCard );
		}

		if( data.castle != null ) {
			// The saved castles replace the list wholesale in saved order, so index i refers to
			// the same castle it did when exported.
			m_CastleDataManagerList.Clear();
			foreach( string castle in data.castle ) {
				CastleDataManager castleData = new CastleDataManager();
				castleData.ImportJson( castle );
				m_CastleDataManagerList.Add( castleData );
			}
			// Tops the list back up to three castles: a save with two castles gets one empty
			// castle appended, while a save with five keeps all five.
			AddCastleDataManager( DEFAULT_CASTLE_NUM );
		}

		m_LocationManager.ImportJson( data.locationGone, data.locationTime, data.locationSpeciality, data.locationNewSpeciality, data.locationNewArea );
		// Each guarded part is skipped when its key field is null, and that manager then keeps the
		// state it had before the call.
		if( data.buildingLock != null ) {
			m_BuildingLockManager.ImportJson( data.buildingLock, data.friendBuildingLock, data.newBuilding, data.notNotifiedBuilding, data.notNotifiedBuildingForSpeciality );
		}
		if( data.bg != null ) {
			m_BGManager.ImportJson( data.bg, data.oldBG, data.openedBG, data.notNotifiedBG,
				data.effect, data.oldEffect, data.openedEffect, data.notNotifiedEffect );
		}
		if( data.missionSuccess != null ) {
			m_MissionManager.ImportJson( data.missionSuccess, data.missionClear, data.missionAdded, data.missionNotNotified );
		}
		// The search part is keyed on searchSystem rather than search; the other five strings are
		// passed on as found.
		if( data.searchSystem != null ) {
			m_SearchManager.ImportJson( data.searchClear, data.searchTimeOut, data.search, data.searchAdded, data.searchLevelup, data.searchSystem );
		}
		if( data.buildingStore != null ) {
			m_BuildingStoreManager.ImportJson( data.buildingStore );
		}
		m_BattleDataManager.ImportJson( data.battleMap, data.battleDeck, data.battleRecord );
	}
}
