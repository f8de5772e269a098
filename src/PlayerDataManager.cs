/*
 * Holds one player's profile, currencies, deck cards, tutorial progress, battle state and friend
 * lists in a single PlayerDataStructure, and converts it to and from JSON with LitJson for saving.
 * Most properties read and write that structure directly, but deck cards and the two friend ID
 * lists are kept in separate working fields. ExportJson copies those working fields into the
 * structure before serializing. ImportJson replaces the structure and rebuilds the working fields
 * from it. Zeni and kome changes made through the Update and Add methods are capped by level
 * limits from LevelParam.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class PlayerDataManager : SaveDataManager
{
	/// <summary>
	/// Backing record that is serialized whole; every simple property below reads and writes it.
	/// </summary>
	PlayerDataStructure m_PlayerData;
	/// <summary>
	/// Live deck cards as CardData, indexed by deck and then slot; the serialized copy in
	/// m_PlayerData.unitDataArray is rebuilt from this on export and converted back on import.
	/// </summary>
	CardData[][] m_unitDataArray;
	/// <summary>
	/// Working list of old-friend player IDs; add and remove skip duplicates and mirror the list
	/// into m_PlayerData.oldFriendIDArray.
	/// </summary>
	List<int> m_OldFriendIDList;
	List<int> m_FavoriteFriendIDList;

	public PlayerDataManager()
	{
		Init();
	}

	private void Init()
	{
		// Starts from a fresh structure; fields not assigned here, such as friendPoint,
		// battleRegulation and the warehouse and search tutorial states, keep whatever defaults
		// PlayerDataStructure gives them.
		m_PlayerData = new PlayerDataStructure();
		m_PlayerData.name = "no name";
		m_PlayerData.gender = 1;
		m_PlayerData.pref = -1;
		m_PlayerData.level = 1;
		m_PlayerData.notifiedLevel = 1;
		m_PlayerData.exp = 0;
		m_PlayerData.zeni = 0;
		m_PlayerData.kome = 0;
		m_PlayerData.ryo = 0;
		m_PlayerData.selectedTownID = 0;
		m_PlayerData.unitDataArray = null;
		m_PlayerData.selectedUnitID = 0;
		m_PlayerData.battleEntrySide = 0;
		m_PlayerData.selectedCommanderID = 0;
		m_PlayerData.localTurn = 0;
		m_PlayerData.vsCPU = false;

		m_PlayerData.tutorialState = 0;
		// Fixed-size buffers are allocated up front so they can be indexed before any save is
		// imported; an import replaces them with whatever the JSON holds.
		m_PlayerData.turnHistories = new BattleEntryInfo.TurnHistoryStructure[101];
		m_PlayerData.dropData_vsCPU = new BattleEntryInfo.DropData_vsCPU[101][];

		m_PlayerData.battleRegulation_vsCPU = new BattleEntryInfo.BattleRegulationStructure();
		m_PlayerData.battleEntrySide_vsCPU = 0;
		m_PlayerData.localTurn_vsCPU = 0;
		m_PlayerData.waitNotConfirm = false;
		m_PlayerData.makeJointlyTutorialState = 0;
		m_PlayerData.gpsTutorialState = 0;
		m_PlayerData.friendCastleTutorialState = 0;
		m_PlayerData.enpowerTutorialState = 0;
		m_PlayerData.newCastleTutorialState = 0;
		m_PlayerData.specialBushoTutorialState = 0;
		m_PlayerData.limitBreakCount = 0;

		m_PlayerData.cpuBattleClear = new bool[10000];

		m_PlayerData.battleHelper = null;
		m_PlayerData.finishedBattleTalk = null;
		m_PlayerData.battleJoinCnt = null;

		m_unitDataArray = null;
		// Must run after m_PlayerData is created, because the selectedUnitIDArray setter writes
		// into it.
		ResetSelectedUnitIDArray();
		m_OldFriendIDList = new List<int>();
		m_FavoriteFriendIDList = new List<int>();
	}

	public string name { get { return m_PlayerData.name;  } set { m_PlayerData.name = value; } }
	public int gender { get { return m_PlayerData.gender; } set { m_PlayerData.gender = value; } }
	public int pref { get { return m_PlayerData.pref; } set { m_PlayerData.pref = value; } }
	public int level { get { return m_PlayerData.level; } set { m_PlayerData.level = value; } }
	public int notifiedLevel { get { return m_PlayerData.notifiedLevel; } set { m_PlayerData.notifiedLevel = value; } }
	public int exp { get { return m_PlayerData.exp; } set { m_PlayerData.exp = value; } }
	public long zeni { get { return m_PlayerData.zeni; } set { m_PlayerData.zeni = value; } }
	public long kome { get { return m_PlayerData.kome; } set { m_PlayerData.kome = value; } }
	public int ryo { get { return m_PlayerData.ryo; } set { m_PlayerData.ryo = value; } }
	public int friendPoint { get { return m_PlayerData.friendPoint; } set { m_PlayerData.friendPoint = value; } }
	public int limitBreakCount { get { return m_PlayerData.limitBreakCount; } set { m_PlayerData.limitBreakCount = value; } }
	public int selectedCommanderID { get { return m_PlayerData.selectedCommanderID; } set { m_PlayerData.selectedCommanderID = value; } }
	public int selectedTownID { get { return m_PlayerData.selectedTownID; } set { m_PlayerData.selectedTownID = value; } }
	public CardData[][] unitDataArray { get { return m_unitDataArray; } set { m_unitDataArray = value; } }
	/// <summary>
	/// Serialized form of the decks; between exports it may not match unitDataArray, since only
	/// ExportJson and ImportJson convert between the two.
	/// </summary>
	public CardDataStructure[][] playerDataUnitDataArray { get { return m_PlayerData.unitDataArray; } set { m_PlayerData.unitDataArray = value; } }
	public int selectedUnitID { get { return m_PlayerData.selectedUnitID; } set { m_PlayerData.selectedUnitID = value; } }
	public int[] selectedUnitIDArray { get { return m_PlayerData.selectedUnitIDArray; } set { m_PlayerData.selectedUnitIDArray = value; } }

	public BattleEntryInfo.BattleRegulationStructure battleRegulation { get { return m_PlayerData.battleRegulation; } set { m_PlayerData.battleRegulation = value; } }
	public int battleEntrySide { get { return m_PlayerData.battleEntrySide; } set { m_PlayerData.battleEntrySide = value; } }
	public int localTurn { get { return m_PlayerData.localTurn; } set { m_PlayerData.localTurn = value; } }

	public BattleEntryInfo.BattleRegulationStructure battleRegulation_vsCPU { get { return m_PlayerData.battleRegulation_vsCPU; } set { m_PlayerData.battleRegulation_vsCPU = value; } }
	public int battleEntrySide_vsCPU { get { return m_PlayerData.battleEntrySide_vsCPU; } set { m_PlayerData.battleEntrySide_vsCPU = value; } }
	public int localTurn_vsCPU { get { return m_PlayerData.localTurn_vsCPU; } set { m_PlayerData.localTurn_vsCPU = value; } }
	public bool vsCPU { get { return m_PlayerData.vsCPU; } set { m_PlayerData.vsCPU = value; } }

	public BattleEntryInfo.TurnHistoryStructure[] turnHistories { get { return m_PlayerData.turnHistories; } set { m_PlayerData.turnHistories = value; } }
	public BattleEntryInfo.DropData_vsCPU[][] dropData_vsCPU { get { return m_PlayerData.dropData_vsCPU; } set { m_PlayerData.dropData_vsCPU = value; } }
	public bool waitNotConfirm { get { return m_PlayerData.waitNotConfirm; } set { m_PlayerData.waitNotConfirm = value; } }

	public int tutorialState { get { return m_PlayerData.tutorialState; } set { m_PlayerData.tutorialState = value; } }
	public int makeJointlyTutorialState { get { return m_PlayerData.makeJointlyTutorialState; } set { m_PlayerData.makeJointlyTutorialState = value; } }
	public int gpsTutorialState { get { return m_PlayerData.gpsTutorialState; } set { m_PlayerData.gpsTutorialState = value; } }
	public int friendCastleTutorialState { get { return m_PlayerData.friendCastleTutorialState; } set { m_PlayerData.friendCastleTutorialState = value; } }
	public int enpowerTutorialState { get { return m_PlayerData.enpowerTutorialState; } set { m_PlayerData.enpowerTutorialState = value; } }
	public int newCastleTutorialState { get { return m_PlayerData.newCastleTutorialState; } set { m_PlayerData.newCastleTutorialState = value; } }
	public int specialBushoTutorialState { get { return m_PlayerData.specialBushoTutorialState; } set { m_PlayerData.specialBushoTutorialState = value; } }
	public int warehouseTutorialState { get { return m_PlayerData.warehouseTutorialState; } set { m_PlayerData.warehouseTutorialState = value; } }
	public int searchTutorialState { get { return m_PlayerData.searchTutorialState; } set { m_PlayerData.searchTutorialState = value; } }


	public bool[] cpuBattleClear { get { return m_PlayerData.cpuBattleClear; } set { m_PlayerData.cpuBattleClear = value; } }
	public RDHTypes.Friendship battleHelper { get { return m_PlayerData.battleHelper; } set { m_PlayerData.battleHelper = value; } }
	public bool[] finishedBattleTalk { get { return m_PlayerData.finishedBattleTalk;}set{m_PlayerData.finishedBattleTalk = value;}}

	public BattleUtil.JoinCnt[] battleJoinCnt { get { return m_PlayerData.battleJoinCnt; } set { m_PlayerData.battleJoinCnt = value; } }

	
	/// <summary>
	/// Copies server values straight into the properties, so zeni and kome are not capped here the
	/// way UpdateZeni and UpdateKome cap them. Ryo is stored as one total: limitedRyo 30 plus
	/// unlimitedRyo 70 gives ryo 100.
	/// </summary>
	public void ImportPlayerData(RDHTypes.Player data)
	{
		zeni = data.zeni;
		kome = data.food;
		level = data.level;
		exp = data.exp;
		ryo = data.limitedRyo + data.unlimitedRyo;
		friendPoint = data.friendPoint;
		name = data.name;
		gender = data.gender;
	}

	public override string ExportJson(bool save = true)
	{
		// A null deck array exports as null, and a null deck row stays null, so the saved array
		// has the same shape as the live one.
		if (m_unitDataArray == null)
		{
			m_PlayerData.unitDataArray = null;
		}
		else
		{
			m_PlayerData.unitDataArray = new CardDataStructure[m_unitDataArray.Length][];
			for (int i = 0; i < m_unitDataArray.Length; i++)
			{
				if (m_unitDataArray[i] == null)
				{
					m_PlayerData.unitDataArray[i] = null;
				}
				else
				{
					m_PlayerData.unitDataArray[i] = new CardDataStructure[m_unitDataArray[i].Length];
					for (int j = 0; j < m_unitDataArray[i].Length; j++)
					{
						// Empty slots are skipped and left at the new array's default value.
						if (m_unitDataArray[i][j] == null) continue;
						m_PlayerData.unitDataArray[i][j] = m_unitDataArray[i][j].m_dataRaw;
					}
				}
			}

		}
		
		
		// Friend lists are turned into arrays here so the JSON reflects changes made directly on
		// the lists, for example by SyncFavoriteFriend.
		m_PlayerData.oldFriendIDArray = m_OldFriendIDList.ToArray();
		m_PlayerData.favoriteFriendIDArray = m_FavoriteFriendIDList.ToArray();

		string jsonString;

		// With save false, turnHistories is set to null before serializing whenever the CPU battle
		// regulation has no positive battle_id; for example, battle_id 0 writes turnHistories as
		// null.
		if (save)
		{
			jsonString = JsonMapper.ToJson(m_PlayerData);
		}
		else
		{
			PlayerDataStructure plDS = new PlayerDataStructure();
			plDS = m_PlayerData;
			if (plDS.battleRegulation_vsCPU.battle_id <= 0)
			{
				plDS.turnHistories = null;
			}
			jsonString = JsonMapper.ToJson(plDS);
		}

        

		return jsonString;
	}

	public override void ImportJson(string json)
	{
		// Empty input only logs a message and leaves all current state as it was.
		if (string.IsNullOrEmpty(json))
		{
			Debug.Log("json data is null or empty.");
		}
		else
		{
			// Replaces the whole structure, so every property now reports the imported values; the
			// working deck and friend fields are rebuilt from it below.
			m_PlayerData = JsonMapper.ToObject<PlayerDataStructure>(json);

			if (m_PlayerData.unitDataArray == null)
			{
				m_unitDataArray = null;
			}
			else
			{
				m_unitDataArray = new CardData[m_PlayerData.unitDataArray.Length][];
				for (int i = 0; i < m_PlayerData.unitDataArray.Length; i++)
				{
					if (m_PlayerData.unitDataArray[i] == null)
					{
						m_unitDataArray[i] = null;
					}
					else
					{
						m_unitDataArray[i] = new CardData[m_PlayerData.unitDataArray[i].Length];
						for (int j = 0; j < m_PlayerData.unitDataArray[i].Length; j++)
						{
							// Each serialized slot is wrapped in a new CardData, so the rebuilt
							// rows have the same lengths as the saved ones.
							m_unitDataArray[i][j] = new CardData(m_PlayerData.unitDataArray[i][j]);
						}
					}
				}
			}

			// The old-friend list is always cleared and refilled from the imported array.
			m_OldFriendIDList.Clear();
			foreach (int oldFriendID in m_PlayerData.oldFriendIDArray)
			{
				m_OldFriendIDList.Add(oldFriendID);
			}

			// When the saved data has no favorites array, the favorites already in memory are kept
			// rather than cleared.
			if (m_PlayerData.favoriteFriendIDArray != null)
			{
				m_FavoriteFriendIDList.Clear();
				foreach (int favoriteFriendID in m_PlayerData.favoriteFriendIDArray)
				{
					m_FavoriteFriendIDList.Add(favoriteFriendID);
				}
			}
		}
	}

	/// <summary>
	/// Resets the selection to a one-element array holding -1, the same value Init starts with.
	/// </summary>
	public void ResetSelectedUnitIDArray()
	{
		int[] unitIDArray = new int[1];
		for (int i = 0; i < unitIDArray.Length; i++)
		{
			unitIDArray[i] = -1;
		}
		selectedUnitIDArray = unitIDArray;
	}

	public void UpdateZeni(long newZeni)
	{
		// Caps the new amount at trade_max for the current level. Only the upper bound is applied,
		// so values below zero are stored as given. Example: with trade_max 1000, newZeni 1200
		// stores 1000, while newZeni 800 stores 800.
		LevelParam.Element levelElement = LevelParam.Get(level);
		if (newZeni > levelElement.trade_max)
		{
			zeni = levelElement.trade_max;
		}
		else
		{
			zeni = newZeni;
		}
	}

	public void AddZeni(long addZeni)
	{
		// Adds to the current amount and lets UpdateZeni apply the cap: zeni 900 plus 300 with
		// trade_max 1000 ends at 1000.
		UpdateZeni(zeni + addZeni);
	}

	public void UpdateKome(long newKome)
	{
		// Same capping as UpdateZeni, but against food_max for the current level.
		LevelParam.Element levelElement = LevelParam.Get(level);
		if (newKome > levelElement.food_max)
		{
			kome = levelElement.food_max;
		}
		else
		{
			kome = newKome;
		}
	}

	public void AddKome(long addKome)
	{
		UpdateKome(kome + addKome);
	}

	/// <summary>
	/// Adding an ID already present changes nothing; the serialized array is refreshed either way
	/// so it stays equal to the list.
	/// </summary>
	public void AddOldFriend(int playerID)
	{
		if (!m_OldFriendIDList.Contains(playerID))
		{
			m_OldFriendIDList.Add(playerID);
		}
		m_PlayerData.oldFriendIDArray = m_OldFriendIDList.ToArray();
	}

	public void RemoveOldFriend(int playerID)
	{
		// IDs not in the list are ignored; the serialized array is refreshed either way.
		if (m_OldFriendIDList.Contains(playerID))
		{
			m_OldFriendIDList.Remove(playerID);
		}
		m_PlayerData.oldFriendIDArray = m_OldFriendIDList.ToArray();
	}

	public bool IsOldFriend(int playerID)
	{
		return m_OldFriendIDList.Contains(playerID);
	}

	public void AddFavoriteFriend(int playerID)
	{
		if (!m_FavoriteFriendIDList.Contains(playerID))
		{
			m_FavoriteFriendIDList.Add(playerID);
		}
		m_PlayerData.favoriteFriendIDArray = m_FavoriteFriendIDList.ToArray();
	}

	public void RemoveFavoriteFriend(int playerID)
	{
		if (m_FavoriteFriendIDList.Contains(playerID))
		{
			m_FavoriteFriendIDList.Remove(playerID);
		}
		m_PlayerData.favoriteFriendIDArray = m_FavoriteFriendIDList.ToArray();
	}

	public bool IsFavoriteFriend(int playerID)
	{
		return m_FavoriteFriendIDList.Contains(playerID);
	}

	/// <summary>
	/// Keeps only favorites whose ID appears as playerId in the given friendships, in their
	/// existing order: favorites [5, 8, 2] with friendships for 2 and 5 become [5, 2]. The
	/// serialized favorites array is not updated here; it is refreshed on the next ExportJson or
	/// add/remove call.
	/// </summary>
	public void SyncFavoriteFriend(RDHTypes.Friendship[] friendships)
	{
		List<int> favoriteList = new List<int>();
		foreach (int playerID in m_FavoriteFriendIDList)
		{
			foreach (RDHTypes.Friendship friendship in friendships)
			{
				if (playerID == friendship.playerId)
				{
					favoriteList.Add(playerID);
					break;
				}
			}
		}
		m_FavoriteFriendIDList = favoriteList;
	}


	public string GetCommanderName(int deckNo)
	{
		// Takes slot 0 of the given deck as the commander and looks up its name in CardParam;
		// deckNo must index an existing, non-null deck row that has a card in slot 0.
		CardData cd = m_unitDataArray[deckNo][0];
		CardParam.Element cp = CardParam.Get(cd.cardID);
		return cp.m_Name;
	}

	// デッキ容量拡張
	public void UpdateDeckCapacity( int extraDeckCapacity )
	{
		// Target deck count and slot count are read from GlobalData.
		int new_deck_num = GlobalData.GetInstance().GetDeckNum();
		int new_deck_card_num = GlobalData.GetInstance().GetDeckCardNum();

		// 配列の拡張
		if( m_unitDataArray.Length < new_deck_num )
		{
			// Grows only when more decks are needed, and m_unitDataArray must be non-null. Every
			// deck in the new array first gets new_deck_card_num fresh CardData slots.
			CardData[][] newUnitDataArray = new CardData[new_deck_num][];
			for (int i = 0; i < new_deck_num; i++ )
			{
				newUnitDataArray[i] = new CardData[new_deck_card_num];
				for (int j = 0; j < new_deck_card_num; j++)
				{
					newUnitDataArray[i][j] = new CardData();
				}
			}
			// Existing rows are then put back by reference over the fresh ones, so old decks keep
			// their own slot count and contents: growing 3 decks to 5 leaves decks 3 and 4 filled
			// with new empty cards.
			for( int i = 0 ; i < m_unitDataArray.Length ; i++ )
			{
				newUnitDataArray[i] = m_unitDataArray[i];
			}
			m_unitDataArray = newUnitDataArray;
		}
	}
}
