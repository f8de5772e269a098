/*
 * Holds one battle's data in a single BattleDataStructure, exposes its fields as pass-through
 * properties, and keeps a list of deck numbers currently in battle. ExportJson and ImportJson
 * convert the map list, entry decks and CPU mission records to and from LitJson strings. A null
 * field exports as a null string, and a null input is skipped on import. Import appends map data
 * and records to the existing lists, while decks are replaced as a whole.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;

public struct BattleMapDataStructure
{
	public int[] mapdata;
	public int h;
	public int backgroundId;
	public int mapId;
	public int w;

	/// <summary>
	/// Copies the getmap response fields and adds the caller's mapId.
	/// </summary>
	public BattleMapDataStructure(RDHBattleGetmap.ResponseParam param, int mapId)
	{
		this.mapId = mapId;
		backgroundId = param.backgroundId;
		mapdata = param.mapdata;
		h = param.h;
		w = param.w;
	}
}

/// <summary>
/// バトルデータの保持と出し入れを担当する。
/// </summary>
public class BattleDataManager
{
	public BattleDataManager()
	{
		Init();
	}

	void Init()
	{
		// Only cpuRecordList gets a list here; mapDataList and battleEntryDecks stay null until
		// assigned or imported.
		m_battleData = new BattleDataStructure();
		m_battleData.battleEntrySide = 0;
		m_battleData.localTurn = 0;
		m_battleData.turnHistories = null;
		m_battleData.mapDataList = null;
		m_battleData.battleEntryDecks = null;
		m_battleData.cpuRecordList = new List<StartedBattleMissionStructure>();
		
	}

	public BattleEntryInfo.BattleRegulationStructure battleRegulation
	{
		set{m_battleData.battleRegulation = value;}
		get{return m_battleData.battleRegulation;}
	}
	public int battleEntrySide
	{
		set{m_battleData.battleEntrySide = value;}
		get{return m_battleData.battleEntrySide;}
	}
	public int localTurn
	{
		set{m_battleData.localTurn = value;}
		get{return m_battleData.localTurn;}
	}
	public BattleEntryInfo.TurnHistory[] turnHistories
	{
		set{m_battleData.turnHistories = value;}
		get{return m_battleData.turnHistories;}
	}
	public List<BattleMapDataStructure> mapDataList
	{
		set{m_battleData.mapDataList = value;}
		get{return m_battleData.mapDataList;}
	}
	public CardData[][] battleEntryDecks
	{
		set{m_battleData.battleEntryDecks = value;}
		get{return m_battleData.battleEntryDecks;}
	}
	public List<StartedBattleMissionStructure> cpuRecordList
	{
		set{m_battleData.cpuRecordList = value;}
		get{return m_battleData.cpuRecordList;}
	}

	// デッキが使用中か判定
	public bool IsBattling(int iDeckNo)
	{
		// Linear search over the numbers given to SetBattlingList.
		return m_BattlingList.Contains(iDeckNo);
	}

	public void SetBattlingList(int[] iDecks)
	{
		// The list is cleared before iterating, so a null iDecks throws with the list already
		// empty.
		m_BattlingList.Clear();
		foreach(int deck in iDecks)
		{
			m_BattlingList.Add(deck);
		}
	}

	/// <summary>
	/// 他者に送ったcpu対戦のデータを取得する
	/// 引数は問題idであることに注意してください。
	/// </summary>
	/// <returns>The cpu record.</returns>
	/// <param name="mission_id">Mission identifier.</param>
	public StartedBattleMissionStructure GetCpuRecord(int mission_id)
	{
		// Returns the first record whose mission id matches. If none matches, a newly constructed
		// StartedBattleMissionStructure is returned instead of null.
		foreach(var record in cpuRecordList)
		{
			if(record.m_missionID == mission_id)
			{
				return record;
			}
		}

		return new StartedBattleMissionStructure();
	}


	/// <summary>
	/// データをjson化する
	/// </summary>
	/// <param name="mapJson">Map json.</param>
	/// <param name="deckJson">Deck json.</param>
	/// <param name="recordJson">Record json.</param>
	public void ExportJson(out string mapJson, out string[] deckJson, out string recordJson)
	{
		if(this.m_battleData.mapDataList != null)
		{
			mapJson = JsonMapper.ToJson(this.m_battleData.mapDataList.ToArray());
		}
		else
		{
			mapJson = null;
		}

		if(this.m_battleData.battleEntryDecks != null)
		{
			var decks       = new List<CardDataStructure>[this.m_battleData.battleEntryDecks.Length];
			var decksBuffer = new List<string>();

			for(int i = 0; i < this.m_battleData.battleEntryDecks.Length; i++)
			{
				// Export stops at the first null deck, so decks after it are left out. For decks
				// [A, null, B], only A is exported and deckJson has length 1.
				if(this.m_battleData.battleEntryDecks[i] == null)
				{
					break;
				}

				decks[i] = new List<CardDataStructure>();

				for(int j=0;j < this.m_battleData.battleEntryDecks[i].Length;j++)
				{
					if(this.m_battleData.battleEntryDecks[i][j] == null)
					{
						// A null card is written as an empty CardDataStructure, so the other cards
						// keep their positions in the deck.
						decks[i].Add(new CardDataStructure());	
					}
					else
					{
						decks[i].Add(this.m_battleData.battleEntryDecks[i][j].m_dataRaw);	
					}
				}
				decksBuffer.Add(JsonMapper.ToJson(decks[i].ToArray()));
			}
			deckJson = decksBuffer.ToArray();
		}
		else
		{
			deckJson = null;
		}

		if(this.m_battleData.cpuRecordList != null)
		{
			recordJson = JsonMapper.ToJson(this.m_battleData.cpuRecordList.ToArray());
		}
		else
		{
			recordJson = null;
		}
	}

	/// <summary>
	/// jsonからデータを作る
	/// </summary>
	/// <param name="mapJson">Map json.</param>
	/// <param name="deckJson">Deck json.</param>
	/// <param name="recordJson">Record json.</param>
	public void ImportJson(string mapJson, string[] deckJson, string recordJson)
	{
		if(deckJson != null)
		{
			// Each deck's length comes from its own JSON array, and each card is rebuilt by
			// wrapping the raw structure in a new CardData.
			this.m_battleData.battleEntryDecks = new CardData[deckJson.Length][];

			for(int i=0;i < deckJson.Length; i++)
			{
				CardDataStructure[] tempDeckRaw = JsonMapper.ToObject<CardDataStructure[]>(deckJson[i]);
				this.m_battleData.battleEntryDecks[i] = new CardData[tempDeckRaw.Length];
				
				for(int j=0; j < tempDeckRaw.Length; j++)
				{
					this.m_battleData.battleEntryDecks[i][j] = new CardData(tempDeckRaw[j]);
				}
			}
		}

		if(mapJson != null)
		{
			// Imported maps are appended to any existing list, so importing the same JSON twice
			// doubles the entries.
			if(this.m_battleData.mapDataList == null)
			{
				this.m_battleData.mapDataList = new List<BattleMapDataStructure>();	
			}

			IList<BattleMapDataStructure> mapDatas = JsonMapper.ToObject<BattleMapDataStructure[]>(mapJson);
			foreach(var map in mapDatas)
			{
				this.m_battleData.mapDataList.Add(map);
			}
		}

		if(recordJson != null)
		{
			// Records are appended the same way; GetCpuRecord then returns the earliest match for
			// a mission id.
			if(this.m_battleData.cpuRecordList == null)
			{
				this.m_battleData.cpuRecordList = new List<StartedBattleMissionStructure>();
			}

			IList<StartedBattleMissionStructure> cpuRecords = JsonMapper.ToObject<StartedBattleMissionStructure[]>(recordJson);
			foreach(var cpu in cpuRecords)
			{
				this.m_battleData.cpuRecordList.Add(cpu);
			}
		}
	}

	/// <summary>
	/// Max has the value 10, the number of members before it.
	/// </summary>
	public enum eBattleRecordType
	{
		AddNum,
		WinNum,       // 勝ち数
		KillNum,      // 倒した数
        ArcherKillNum,
        SpearKillNum,
        HorseKillNum,
        GunKillNum,
        NinjaKillNum,
        GunHorseKillNum,
		SkillUseNum,  // 絆スキルを使用した数
		Max
	}

	private BattleDataStructure m_battleData;

	private List<int> m_BattlingList = new List<int> ();
}
