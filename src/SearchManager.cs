/*
 * Tracks the player's search expeditions in a dictionary of SearchData entries keyed by search ID.
 * CreateSearchDataList builds that dictionary from SearchParam master data, filtered by clears,
 * missions, areas, weekday and time windows. Server schedules come in through Start and
 * SyncSearchData, UpdateCastle moves entry states forward by comparing battle and return times
 * with LocalClock, and Clear records finished searches and rebuilds the list. Side lists keep
 * cleared IDs, expired IDs, unseen new searches and card level-ups for notices. ExportJson
 * flattens entries into SearchDataStruct records and ImportJson rebuilds them, while SetupBattle
 * and the confirm dialog methods prepare the move into a CPU battle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

public class SearchManager
{
	/// <summary>
	/// Level-up notice for one card. AddLevelupCard merges notices with the same m_iManagementID,
	/// keeping the first m_iPrevLv and the latest m_iNextLv.
	/// </summary>
	public struct LevelupCard
	{
		public int m_iManagementID;
		public int m_iCardID;
		public int m_iPrevLv;
		public int m_iNextLv;
	}

	/// <summary>
	/// Selects which entries CreateOpenTypeList copies. eNum matches no case in its switch, so
	/// passing it leaves the list empty.
	/// </summary>
	public enum OpenType
	{
		eNormal,
		eSpecial,

		eNum,
	}

	/// <summary>
	/// Saved and loaded as JSON by ExportJson and ImportJson.
	/// </summary>
	public struct SystemData
	{
		public int m_iSystemFlag;
	}

	/// <summary>
	/// eOpen is 1 and eMax follows at 2. IsOpenAnnounce tests the whole flag for equality with
	/// eOpen rather than testing a single bit.
	/// </summary>
	public enum SystemFlag
	{
		eOpen   = (1 << 0),
		eMax,
	}

	/// <summary>
	/// Written only by SetRewardSearchID and read by GetRewardSearchID. It starts as eInvalid.
	/// </summary>
	SearchParam.eID m_eRewardSearchID = SearchParam.eID.eInvalid;
	RDHTypes.SearchRewardData m_SearchRewardData = new RDHTypes.SearchRewardData();
	RDHTypes.SearchResultData m_SearchResultData = new RDHTypes.SearchResultData();

	/// <summary>
	/// Entries are added by addSearchData and removed by removeSearchData. The index-based getters
	/// count positions in this dictionary's enumeration order.
	/// </summary>
	Dictionary<SearchParam.eID, SearchData> m_SearchDataList;	//!< 現在選択可能な一覧

	public Dictionary<SearchParam.eID, SearchData> SearchDataList
	{
		get { return m_SearchDataList; }
	}
	SearchData					m_SelectedData;					//!< 選択中の捜索

	bool						m_bLoginCheck;					//!< ログインのチェック
	/// <summary>
	/// CancelCheckBattle reads this ID and then resets it to eInvalid.
	/// </summary>
	SearchParam.eID				m_eCheckID;						//!< ログインのチェック確認中のID

	public bool bLoginCheck
	{
		get { return m_bLoginCheck; }
		set { m_bLoginCheck = value; }
	}

	public SearchParam.eID CheckID
	{
		get { return m_eCheckID; }
		set { m_eCheckID = value; }
	}

	/// <summary>
	/// A snapshot rebuilt by CreateOpenTypeList. It does not follow later changes to
	/// m_SearchDataList.
	/// </summary>
	List<SearchData>			m_OpenTypeList;					//!< 特殊開始条件かどうかのリスト

	/// <summary>
	/// Holds search IDs as ints, without duplicates, added through addClearList and
	/// CorrectSuccessState. isEnableList reads it for parent-search prerequisites.
	/// </summary>
	List<int>					m_ClearIDList;					//!< 捜索クリアしたID一覧
	/// <summary>
	/// Once an ID is here, isEnableList refuses it. Nothing in this class removes entries apart
	/// from ImportJson replacing the whole list.
	/// </summary>
	List<int>					m_TimeOverList;					//!< 期限切れの捜索ID一覧
	/// <summary>
	/// Used only as staging while converting between entries and their JSON form in ImportJson and
	/// ExportJson.
	/// </summary>
	List<SearchDataStruct>		m_SearchDataStructList;			//!< 捜索データの保存用リスト
	List<LevelupCard>			m_LevelupCardList;				//!< カードのレベルアップを通知用リスト
	/// <summary>
	/// A value of false means the added search has not been acknowledged yet. ResetAddedSearchFlg
	/// turns every false value to true.
	/// </summary>
	Dictionary<int, bool>		m_AddedSearchDictionary;		//!< 追加された捜索の確認済みリスト
	SearchManager.SystemData	m_SystemData;					//!< システムデータ

	public RDHTypes.SearchRewardData SearchRewardData
	{
		get { return m_SearchRewardData; }
		set { m_SearchRewardData = value; }
	}

	public RDHTypes.SearchResultData SearchResultData
	{
		get { return m_SearchResultData; }
		set { m_SearchResultData = value; }
	}

	//! コンストラクタ
	public SearchManager()
	{
		// Every collection starts empty, so the getters can iterate before ImportJson runs.
		m_SearchDataList = new Dictionary<SearchParam.eID, SearchData>();
		m_OpenTypeList = new List<SearchData>();

		m_ClearIDList = new List<int>();
		m_TimeOverList = new List<int>();
		m_SearchDataStructList = new List<SearchDataStruct>();
		m_LevelupCardList = new List<LevelupCard>();
		m_AddedSearchDictionary = new Dictionary<int, bool>();

		m_bLoginCheck = false;
		m_eCheckID = SearchParam.eID.eInvalid;

		m_SystemData = new SearchManager.SystemData();
		m_SystemData.m_iSystemFlag = 0;
	}

	// レベルアップ通知があるかどうか
	public bool IsNotifiedLevelupCard()
	{
		return m_LevelupCardList.Count > 0;
	}

	/// <summary>
	/// Returns the manager's own list rather than a copy, so ClearLevelupCardDictionary also
	/// empties what callers are holding.
	/// </summary>
	public List<LevelupCard> GetLevelupCardDictionary()
	{
		return m_LevelupCardList;
	}

	public void ClearLevelupCardDictionary()
	{
		m_LevelupCardList.Clear();
	}

	public bool IsOpenAnnounce()
	{
		return m_SystemData.m_iSystemFlag == (int)SystemFlag.eOpen;
	}

	public void OpenAnnounce()
	{
		m_SystemData.m_iSystemFlag = (int)SystemFlag.eOpen;
	}

	/// <summary>
	/// Matching uses the managementID argument, but a new notice is appended as given. Example: a
	/// stored 1→2 notice plus an incoming 2→3 notice becomes 1→3.
	/// </summary>
	public void AddLevelupCard(int managementID, LevelupCard levelupCard)
	{
		// 同じ場合は上書きを行う
		for(int i = 0; i < m_LevelupCardList.Count; i++)
		{
			if(m_LevelupCardList[i].m_iManagementID == managementID)
			{
				LevelupCard pickup			    = m_LevelupCardList[i];
				pickup.m_iNextLv                = levelupCard.m_iNextLv;
				m_LevelupCardList[i] = pickup;

				return;
			}
		}

		m_LevelupCardList.Add(levelupCard);
	}

	// 捜索中の部隊数
	public int IsSearchingDeckNum()
	{
		int count = 0;
		foreach(KeyValuePair<SearchParam.eID, SearchData> pair in m_SearchDataList) {
			if (pair.Value.IsSearchNoReturn() == true) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// iIndex counts only the matching entries, in enumeration order. An index past the last match,
	/// or a negative one, gives null.
	/// </summary>
	public SearchData GetSearchingDataFromIndex(int iIndex)
	{
		int index = 0;
		foreach(KeyValuePair<SearchParam.eID, SearchData> pair in m_SearchDataList) {
			if (pair.Value.IsSearchNoReturn() == true) {
				if (index == iIndex) {
					return pair.Value;
				}
				index++;
			}
		}
		return null;
	}

	// 戦闘可能数
	public int GetBattleDeckNum()
	{
		int count = 0;
		foreach(KeyValuePair<SearchParam.eID, SearchData> pair in m_SearchDataList) {
			if (pair.Value.IsSearchBattle() == true) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Same indexing scheme as GetSearchingDataFromIndex, but over entries whose IsSearchBattle
	/// returns true.
	/// </summary>
	public SearchData GetBattleDataFromIndex(int iIndex)
	{
		int index = 0;
		foreach(KeyValuePair<SearchParam.eID, SearchData> pair in m_SearchDataList) {
			if (pair.Value.IsSearchBattle() == true) {
				if (index == iIndex) {
					return pair.Value;
				}
				index++;
			}
		}
		return null;
	}

	// 新しい捜索が追加されたか
	public bool IsAddedNewSearch()
	{
		int notifiedCount = 0;
		foreach(KeyValuePair<int, bool> pair in m_AddedSearchDictionary) {
			if(pair.Value == false) {
				notifiedCount++;
			}
		}
		return notifiedCount > 0;
	}

	// 新規解放通知用フラグを更新
	public void ResetAddedSearchFlg()
	{
		// The keys are gathered first so the dictionary is not written to while it is being
		// enumerated.
		List<int> buff = new List<int>();

		foreach(KeyValuePair<int, bool> pair in m_AddedSearchDictionary) {
			if(pair.Value == false) {
				buff.Add(pair.Key);
			}
		}
		foreach (int key in buff) {
			m_AddedSearchDictionary[key] = true;
		}
	}

	public SearchParam.eID[] GetAddedSearchList()
	{
		// The first pass counts the unacknowledged IDs so the array can be sized exactly, and the
		// second pass fills it. The flags stay unchanged; ResetAddedSearchFlg is what marks them
		// seen.
		int notifiedCount = 0;
		foreach(KeyValuePair<int, bool> pair in m_AddedSearchDictionary) {
			if(pair.Value == false) {
				notifiedCount++;
			}
		}

		SearchParam.eID[] ret = new SearchParam.eID[notifiedCount];

		notifiedCount = 0;
		foreach(KeyValuePair<int, bool> pair in m_AddedSearchDictionary) {
			if(pair.Value == false) {
				ret[notifiedCount] = (SearchParam.eID)pair.Key;
				notifiedCount++;
			}
		}
		return ret;
	}

	/*! 戦闘中の捜索がないか検査する
	 *
	 *	@return	見つかった戦闘中のID、ない場合はSearchParam.eID.eInvalidを返す
	 */
	public SearchParam.eID CheckHappenBattle()
	{
		// Returns the first entry found in the Battle state, in enumeration order.
		foreach(KeyValuePair<SearchParam.eID, SearchData> pair in m_SearchDataList) {
			if (pair.Value.eState == SearchData.State.Battle) {
				return pair.Key;
			}
		}
		return SearchParam.eID.eInvalid;
	}

	// クリア済みの捜索か
	public bool IsClearSearch(SearchParam.eID eID)
	{
		return m_ClearIDList.Contains((int)eID);
	}

	// 開放済みか
	public bool IsOpenSearch(SearchParam.eID eID)
	{
		return m_SearchDataList.ContainsKey(eID);
	}

	// 戦闘をキャンセル
	public void CancelCheckBattle()
	{
		// GetData returns null for an unlisted ID, so m_eCheckID must name a listed search when
		// this is called.
		SearchData data = GetData(m_eCheckID);
		data.CancelBattle();
		m_eCheckID = SearchParam.eID.eInvalid;
	}

	// 捜索情報を同期
	public void SyncSearchData(RDHSearchGet_Status_List list)
	{
		// 現在時刻を更新
		LocalClock.UpdateNowTime();

		// Pass one applies each server schedule to its entry, creating the entry if it is missing.
		if ( list.searchs != null ) {
			foreach (RDHTypes.SearchScheduleData shcedule in list.searchs) {
				SearchData data = GetData((SearchParam.eID)shcedule.search_id);
				if (data == null) {
					// 持ってない捜索があった場合は作成する
					addSearchData((SearchParam.eID)shcedule.search_id);
					data = GetData((SearchParam.eID)shcedule.search_id);
					if (data == null) {
						continue;
					}
				}

				// 受信したスケジュールを反映
				data.iDeckNo		= shcedule.deck_id;
				data.ReturnDate		= shcedule.return_time;
				data.iLevel			= shcedule.count;
				// A battle ID of zero or less is stored as -1.
				data.eCPUBattleID	= (cpu_battle_list.eID)(shcedule.battle_id > 0 ? shcedule.battle_id : -1);
				// ステートを捜索中にしておく
				if (data.eState == SearchData.State.None) {
					data.eState			= SearchData.State.Started;
				// 捜索終了していたら帰還したとみなす
				} else if (data.eState == SearchData.State.End) {
					Debug.Log("=================================");
					Debug.Log("ReturnDate" + data.ReturnDate + " GetNowTime" + LocalClock.GetNowTime());
					Debug.Log("=================================");
					if (data.ReturnDate > LocalClock.GetNowTime()) {
						if (data.eCPUBattleID != cpu_battle_list.eID.eInvalid) {
							data.eState = SearchData.State.Battle_End;					
						} else {
							data.eState = SearchData.State.Started;
						}
					}
				}
			}
		}

		// スケジュールがないデータはステートをなしにする
		foreach(KeyValuePair<SearchParam.eID, SearchData> pair in m_SearchDataList) {

			if (pair.Value.eState != SearchData.State.None) {
				bool findFlag = false;
				if ( list.searchs != null ) {
					foreach (RDHTypes.SearchScheduleData shcedule in list.searchs) {
						if (shcedule.search_id == (int)pair.Key) {
							findFlag = true;
						}
					}
				}
				if (findFlag == false) {
					pair.Value.eState = SearchData.State.None;
				}
			}
		}
	}

	// 捜索の選択肢を作り直す
	public void CreateSearchDataList()
	{
		// ボタンを解放しているかチェック
		if (GlobalData.GetInstance().IsSearchOpen() == true) {
			List<int> key_list = SearchParam.GetKeyList();
			key_list.Sort();

			foreach (int pair in key_list) {
				SearchParam.eID id = (SearchParam.eID)pair;

				// isEnableList can also record the ID in m_TimeOverList as a side effect.
				if (isEnableList(id) == true ) {
					SearchData data = GetData(id);
					if (data == null) {
						addSearchData(id);
					}
				} else {
					SearchData data = GetData(id);
					if (data != null) {
						removeSearchData(id);
					}
				}
			}
		}
	}

	// 選択中の捜索を作り直す
	public void AddSelectSearchData(SearchParam.eID eID)
	{
			// Adds an entry only for eID, and only if SearchParam lists that ID. It skips the
			// eligibility checks that isEnableList applies.
			List<int> key_list = SearchParam.GetKeyList();
			key_list.Sort();

			foreach (int pair in key_list) {
				SearchParam.eID id = (SearchParam.eID)pair;

				if (eID != id) {
					continue;
				}
					SearchData data = GetData(id);
					if (data == null) {
						addSearchData(id);
					}
			}
	}
	// 特殊開始条件かどうかのリストを作る
	public void CreateOpenTypeList(OpenType eOpenType)
	{
		// Cleared first, so the list holds only the entries matching the latest eOpenType.
		m_OpenTypeList.Clear();
		foreach( KeyValuePair<SearchParam.eID, SearchData> item in m_SearchDataList ) {
			bool bSpecial = item.Value.IsSpecial();
			switch( eOpenType ) {
			case OpenType.eNormal:
				if( bSpecial ==    false ) m_OpenTypeList.Add( item.Value );
				break;
			case OpenType.eSpecial:
				if( bSpecial == true ) m_OpenTypeList.Add( item.Value );
				break;
			}
		}
	}

	public int GetOpenTypeListCount()
	{
		return m_OpenTypeList.Count;
	}

	public SearchData GetOpenTypeData( int iIndex )
	{
		// Only the upper bound is checked, so callers must pass a non-negative index.
		if( iIndex < m_OpenTypeList.Count ) {
			return m_OpenTypeList[iIndex];
		}
		return null;
	}

	public SearchData GetData(SearchParam.eID id)
	{
		if (m_SearchDataList.ContainsKey(id) == true) {
			return m_SearchDataList[id];
		}
		return null;
	}

	public SearchData GetSearchDataFromDeck(int iDeckNo)
	{
		foreach(KeyValuePair<SearchParam.eID, SearchData> item in m_SearchDataList) {
			if(item.Value.iDeckNo == iDeckNo) {
				return item.Value;
			}
		}
		return null;
	}

	public SearchData GetAt(int index)
	{
		// An index past the last entry returns null, either here or by falling out of the loop
		// below.
		if (m_SearchDataList.Count < index) {
			return null;
		}

		int count = 0;
		foreach(KeyValuePair<SearchParam.eID, SearchData> item in m_SearchDataList) {
			if (count == index) {
				return item.Value;
			}
			count++;
		}
		return null;
	}

	/*!	ひとつの捜索を開始する
	 * 	@param	scheduleData	起動する捜索の開始部隊番号
	 */
	public void Start(RDHTypes.SearchScheduleData scheduleData)
	{
		SearchParam.eID eID = (SearchParam.eID)scheduleData.search_id;

		// The dictionary indexer throws if eID has no entry, so the search must already be listed.
		m_SearchDataList[eID].eState = SearchData.State.Started;
		m_SearchDataList[eID].iDeckNo = scheduleData.deck_id;
		m_SearchDataList[eID].iLevel = scheduleData.count;
		m_SearchDataList[eID].ReturnDate = scheduleData.return_time;

		// 戦闘があるか
		if (scheduleData.battle_id > 0) {
			SearchParam.Element elem = SearchParam.Get(eID);
			// Root data is looked up at iLevel - 1, so the schedule's count is 1-based.
			SearchParam.RootData root = elem.m_RootDataList[m_SearchDataList[eID].iLevel - 1];

			m_SearchDataList[eID].eCPUBattleID = (cpu_battle_list.eID)scheduleData.battle_id;
			// The battle time is now plus a random number of minutes between 0 and m_SearchTime,
			// shifted back by LocalClock.GetDifference seconds. Example: a roll of 25 with a
			// difference of 10 gives now + 25 min − 10 s.
			m_SearchDataList[eID].BattleDate = DateTime.Now.AddMinutes(MathFunc.RandomRange(0, root.m_SearchTime)).AddSeconds(-LocalClock.GetDifference());
		} else {
			m_SearchDataList[eID].eCPUBattleID = cpu_battle_list.eID.eInvalid;
		}
	}

	/*!	捜索を終了させる
	 *	@param	dataSet	報酬データ
	 */
	public void Clear(RDHTypes.SearchRewardData searchRewardData)
	{
		// クリア系のリストを更新
		if (searchRewardData.count == 5) {
			addClearList((SearchParam.eID)searchRewardData.search_id);
		}

		m_SearchDataList[(SearchParam.eID)searchRewardData.search_id].Cancel();
		CreateSearchDataList();
	}

	// 捜索中かどうか
	public bool IsSearching(int iDeckNo)
	{
		foreach(KeyValuePair<SearchParam.eID, SearchData> item in m_SearchDataList) {
			if (item.Value.iDeckNo == iDeckNo) {
				// Answers from the first entry holding that deck number. If no entry holds it, the
				// result is false.
				return item.Value.IsSearching();
			}
		}
		return false;
	}

	// 捜索が最後まで進んでいるのかどうか
	public bool IsFinal(SearchParam.eID eID)
	{
		// Throws if eID is not listed.
		return m_SearchDataList[eID].iLevel >= 5;
	}

	// 捜索中の数
	public int GetSearchingCount(int iDeckNo)
	{
		int count = 0;

		foreach(KeyValuePair<SearchParam.eID, SearchData> item in m_SearchDataList) {
			// Counts the entries whose deck number is anything other than -1.
			if (item.Value.iDeckNo != -1) {
				count++;
			}
		}

		return count;
	}

	/*!	表示する捜索の件数を返す
	 *	@return	捜索の件数
	 */
	public int GetListCount()
	{
		return m_SearchDataList.Count;
	}

	// 捜索情報をセットアップ
	public void SetSelectedData(SearchData data)
	{
		m_SelectedData = data;
	}

	// 選択中の捜索情報を取得
	public SearchData GetSelectedData()
	{
		return m_SelectedData;
	}

	public void ResetSelectedData()
	{
		m_SelectedData = null;
	}

	/// 同時に捜索できる数
	public int GetMaxSelectNum()
	{
		return 1;
	}

	//! メニューボタンに付加する未受け取りバッジの表示数を取得
	// 報酬を受け取れていない捜索の数を返す
	// 派遣先に行くとこれが消される
	public int GetBadgeNum()
	{
		// Counts the entries in the GetReward, End or Battle state.
		int iNum = 0;
		foreach(KeyValuePair<SearchParam.eID, SearchData> item in m_SearchDataList) {
			if (item.Value.eState == SearchData.State.GetReward ||
				item.Value.eState == SearchData.State.End ||
				item.Value.eState == SearchData.State.Battle) {
				iNum++;
			}
		}
		return iNum;
	}

	// お城を一回押したときに発生する処理
	public void UpdateCastle()
	{
		// 捜索ボタンに捜索終了を通知するための
		foreach(KeyValuePair<SearchParam.eID, SearchData> item in m_SearchDataList) {
			// A Started entry with a battle becomes Battle once BattleDate passes. A Started entry
			// without a battle becomes End once ReturnDate passes. Battle_End becomes End at
			// ReturnDate. A Started entry with a battle pending stays Started even after its
			// return time.
			switch (item.Value.eState) {
			case SearchData.State.Started:
				if (isBattle(item.Value) == true) {
					item.Value.eState = SearchData.State.Battle;
				} else if(item.Value.eCPUBattleID == cpu_battle_list.eID.eInvalid && isEnd(item.Value) == true) {
					item.Value.eState = SearchData.State.End;
				}
				break;
			case SearchData.State.Battle_End:
				if (isEnd(item.Value) == true) {
					item.Value.eState = SearchData.State.End;
				}
				break;
			}
		}
	}

	// 期間限定の捜索かどうか
	public bool GetTimeLimit(SearchParam.eID id, out DateTime date)
	{
		// Returns false with a default date when the entry is missing or has no time limit.
		SearchData data = GetData(id);
		if (data == null || data.bTimeLimit == false) {
			date = new DateTime();
			return false;
		}
		date = data.EndDate;

		return true;
	}

	// 表示できる限定捜索が存在し最も開催までに時間を有する限定捜索
	public SearchParam.eID GetTimeLimitedSearch()
	{
		// 最も時間が開くIDを探す
		DateTime max = DateTime.MaxValue;
		SearchParam.eID maxID = SearchParam.eID.eInvalid;
		foreach (var item in m_SearchDataList) {
			// Keeps the time-limited entry whose EndDate is the soonest one still in the future,
			// so the result is the search that ends first. The result is eInvalid if there is
			// none.
			if (item.Value.bTimeLimit == true && item.Value.EndDate > LocalClock.GetNowTime() && item.Value.EndDate < max ) {
				maxID = item.Key;
				max = item.Value.EndDate;
			}
		}

		return maxID;
	}

	//! 報酬ウィンドウ表示にて使われる捜索IDをセットする
	public void SetRewardSearchID(SearchParam.eID eID)
	{
		m_eRewardSearchID = eID;
	}
	//! 報酬ウィンドウ表示にて使われる捜索IDを取得する
	public SearchParam.eID GetRewardSearchID()
	{
		return m_eRewardSearchID;
	}

	//! 失敗した履歴があるがクリアすることができているものを修正する
	public void CorrectSuccessState(RDHSearchGet_Histories rdh)
	{
		// 履歴の捜索ステータスを見て、クリアしていれば完全クリアにしておく
		foreach(var history in rdh.histories) {
			// A history depth of 5 counts as a full clear, and the ID is added only once.
			if (history.depth == 5 && m_ClearIDList.Contains(history.search_id) == false) {
				m_ClearIDList.Add(history.search_id);
			}
		}
	}

	/* 帰還にかかる時間分の文字列を取得
	 */
	public string GetReturnStr(SearchParam.eID eID, int count)
	{
		string res = string.Empty;

		SearchParam.Element elem = SearchParam.Get(eID);
		// The span is built from whole minutes. Example: 90 gives "\n1"+HOUR+"30"+MIN. 1500 gives
		// "\n1"+DAY+"01"+HOUR. The minute branch always shows "00" seconds.
		TimeSpan time = new TimeSpan(0, elem.m_RootDataList[count - 1].m_SearchTime, 0);

		if (time.Days > 0) {
			res += "\n" + time.Days.ToString() + clsCommonDefine.STRING_DAY + time.Hours.ToString("D2") + clsCommonDefine.STRING_HOUR;
		} else if (time.Hours > 0) {
			res += "\n" + time.Hours.ToString() + clsCommonDefine.STRING_HOUR + time.Minutes.ToString("D2") + clsCommonDefine.STRING_MIN;
		} else {
			res += "\n" + time.Minutes.ToString() + clsCommonDefine.STRING_MIN + time.Seconds.ToString("D2") + clsCommonDefine.STRING_SEC;
		}

		return res;
	}

	/// 武将が発見されているか
	public bool IsFindRewardCommander()
	{
		// A null or empty commander list means no commander was found.
		if (m_SearchResultData.commanders == null) {
			return false;
		}

		return m_SearchResultData.commanders.Length != 0;
	}

	/// 宝物が発見されているか
	public bool IsFindRewardTreasure()
	{
		// Any single nonzero amount counts as treasure found.
		if (m_SearchResultData.food != 0 ||
			m_SearchResultData.zeni != 0 ||
			m_SearchResultData.ryo != 0 || 
			m_SearchResultData.card_exp != 0 ||
			m_SearchResultData.exp != 0) {
			return true;
		}

		return false;
	}

	/// 捜索を選択肢から表示するかどうか
	bool isEnableList(SearchParam.eID eID)
	{
		// An entry that is already listed and busy (state not None) stays listed whatever the
		// other rules say. An idle time-limited entry past its EndDate is recorded as expired and
		// dropped.
		if (m_SearchDataList.ContainsKey(eID) == true) {
			SearchData data = m_SearchDataList[eID];

			if (data.eState != SearchData.State.None) {
				return true;
			}
			if (data.bTimeLimit == true && LocalClock.GetNowTime() >= data.EndDate) {
				// 期限が切れたIDを管理
				if (m_TimeOverList.Contains((int)eID) == false) {
					m_TimeOverList.Add((int)eID);
				}

				return false;
			}
		}

		// The master checks run in order, and the first failing one rejects the ID. In the
		// prerequisite lists, eInvalid and IDs of zero or less are ignored.
		SearchParam.Element elem = SearchParam.Get(eID);

		// 非表示の条件かどうか
		if (isEnableTimeLimit(elem) == false) {
			return false;
		}
		// 時間切れの捜索に入っていたら除外する
		if (m_TimeOverList.Contains((int)eID) == true) {
			return false;
		}
		// 親の捜索が終わっていない
		foreach (var id in elem.m_SearchIDList) {
			if (id != SearchParam.eID.eInvalid && id > 0) {
				if (m_ClearIDList.Contains((int)id) == false) {
					return false;
				}
			}
		}
		// 親のミッションが終わっていない
		foreach (var id in elem.m_MissionIDList) {
			if (id != MissionParam.eID.eInvalid && id > 0) {
				if (isCleardMission(id) == false) {
					return false;
				}
			}
		}
		// 親のエリアが解放されていない
		foreach (var id in elem.m_AreaIDList) {
			if (id != AreaParam.eID.eInvalid && id > 0) {
				// Each listed area must already have been visited, according to the location
				// manager.
				if (UserDataManager.Instance.GetLocationManager().IsGoneArea(id) == false) {
					return false;
				}
			}
		}
		// 解放する曜日かどうか
		if (isEnableDay(elem) == false) {
			return false;
		}
		// 捜索リストで表示されているかどうか
		if (elem.m_bDispFlg == false) {
			return false;
		}

		return true;
	}

	void updateDataListFromSaveList()
	{
		foreach (var data in m_SearchDataStructList) {
			// Dictionary.Add throws on an ID that is already present, so this expects the
			// dictionary to lack every saved ID.
			SearchData newData = new SearchData((SearchParam.eID)data.m_eID);
			newData.eState = (SearchData.State)data.m_eState;
			newData.iDeckNo = data.m_iDeckNo;
			newData.iLevel = data.m_iLevel;
			newData.EndDate = UnixTime.FromUnixTime(data.m_EndDate);
			newData.ReturnDate = UnixTime.FromUnixTime(data.m_ReturnDate);
			newData.eCPUBattleID = (cpu_battle_list.eID)data.m_eCPUBattleID;
			newData.BattleDate = UnixTime.FromUnixTime(data.m_BattleDate);
			newData.bTimeLimit = data.m_bTimeLimit;
			m_SearchDataList.Add((SearchParam.eID)data.m_eID, newData);
		}
	}

	void updateSaveListFromDataList()
	{
		// Cleared first so the export reflects only the current entries.
		m_SearchDataStructList.Clear();
		foreach (var pair in m_SearchDataList) {
			SearchDataStruct data;
			data = new SearchDataStruct();
			data.m_eID = (int)pair.Value.eID;
			data.m_eState = (int)pair.Value.eState;
			data.m_iDeckNo = pair.Value.iDeckNo;
			data.m_iLevel = pair.Value.iLevel;
			data.m_EndDate = UnixTime.ToUnixTime(pair.Value.EndDate);
			data.m_ReturnDate = UnixTime.ToUnixTime(pair.Value.ReturnDate);
			data.m_eCPUBattleID = (int)pair.Value.eCPUBattleID;
			data.m_BattleDate = UnixTime.ToUnixTime(pair.Value.BattleDate);
			data.m_bTimeLimit = pair.Value.bTimeLimit;
			m_SearchDataStructList.Add(data);
		}
	}

	void addClearList(SearchParam.eID eID)
	{
		int id = (int)eID;
		if (m_ClearIDList.Contains(id) == false) {
			m_ClearIDList.Add(id);
		}
	}

	// ミッションをクリアしているかどうか
	bool isCleardMission(MissionParam.eID eID)
	{
		int eNo = (int)eID;
		// Only the listed success states count as cleared. An absent mission or any other state
		// gives false.
		Dictionary<int, int> collect = UserDataManager.Instance.GetMissionManager().GetMissionSuccessDictionary();
		if (collect.ContainsKey(eNo) == true) {
		 	switch ((MissionManager.eSuccessState)collect[eNo]) {
 		 	case MissionManager.eSuccessState.eWaitComplete:
 		 	case MissionManager.eSuccessState.eConplete:
 		 	case MissionManager.eSuccessState.eWaitSNS:
 		 	case MissionManager.eSuccessState.eWaitTwitter:
 		 	case MissionManager.eSuccessState.eWaitFaceBook:
 		 	case MissionManager.eSuccessState.eEnd:
				break;
			default:
				return false;
			}
		} else {
			return false;
		}

		return true;
	}

	// 有効期間内かどうか
	bool isEnableDay(SearchParam.Element elem)
	{
		if (elem.m_bUseDay == true) {
			// m_DayArray is indexed by DayOfWeek, Sunday 0 through Saturday 6, so it needs seven
			// slots.
			if (elem.m_DayArray[(int)LocalClock.GetNowTime().DayOfWeek] == false) {
				return false;
			}
		}
		return true;
	}

	// 期間内かどうか
	bool isEnableTimeLimit(SearchParam.Element elem)
	{
		if (elem.m_LimitPeriodID > 0) {
			DateTime now = LocalClock.GetNowTime();

			// Both ends of the window are exclusive, so a search is open only when start < now <
			// end. The check applies only when m_LimitPeriodID is above 0.
			if (elem.m_LimitStartDateTime >= now || now >= elem.m_LimitEndDateTime) {
				return false;
			}
		}
		return true;
	}

	void addSearchData(SearchParam.eID eID)
	{
		SearchData data = new SearchData(eID);
		SearchParam.Element elem = SearchParam.Get(eID);

		// nullチェック
		if (elem == null) {
			return;
		}

		//　表示期限まで
		if (elem.m_TimeLimit >= 0) {
			data.EndDate = DateTime.Now.AddSeconds(elem.m_TimeLimit).AddSeconds(-LocalClock.GetDifference());
			data.bTimeLimit = true;
		} else {
			data.EndDate = DateTime.Now;
		}

		m_SearchDataList.Add(eID, data);

		// The notice flag is created only the first time. removeSearchData drops it only for
		// weekday searches, so only those notify again when they are re-added.
		if( m_AddedSearchDictionary.ContainsKey((int)eID) == false) {
			m_AddedSearchDictionary.Add((int)eID, false);
		}
	}

	void removeSearchData(SearchParam.eID eID)
	{
		SearchParam.Element elem = SearchParam.Get(eID);

		// Only searches that use weekdays lose their notice flag when removed.
		if (elem.m_bUseDay == true) {
			m_AddedSearchDictionary.Remove((int)eID);
		}

		m_SearchDataList.Remove(eID);
	}

	// 戦闘に発展しているかどうか
	bool isBattle(SearchData data)
	{
		if (data.eCPUBattleID == cpu_battle_list.eID.eInvalid) {
			return false;
		}

		// The comparison is inclusive, so the battle is reached exactly at BattleDate.
		return data.BattleDate <= LocalClock.GetNowTime();
	}

	// 帰還したかどうか
	bool isEnd(SearchData data)
	{
		// The comparison is inclusive, so the search counts as returned at ReturnDate.
		return data.ReturnDate <= LocalClock.GetNowTime();
	}

	// 捜索のJSON読み込み
	public void ImportJson(string clearData, string timeOutData, string searchData, string addedData, string levelupData, string systemData)
	{
		JsonUtil.ImportList(clearData, out m_ClearIDList);
		JsonUtil.ImportList(timeOutData, out m_TimeOverList);
		// Saved structs are appended to the staging list and must be loaded before
		// updateDataListFromSaveList turns them into entries.
		if(searchData != null) {
			var collect = JsonMapper.ToObject<SearchDataStruct[]>(searchData);
			foreach (var pair in collect) {
				m_SearchDataStructList.Add(pair);
			}
		}
		if(levelupData != null) {
			var collect = JsonMapper.ToObject<LevelupCard[]>(levelupData);
			foreach (var pair in collect) {
				m_LevelupCardList.Add(pair);
			}
		}
		JsonUtil.ImportDictionary(addedData, out m_AddedSearchDictionary);
		m_SystemData = JsonMapper.ToObject<SearchManager.SystemData>(systemData);


		updateDataListFromSaveList();
	}

	// 捜索のJSON書き出し
	public void ExportJson(out string clearData, out string timeOutData, out string searchData, out string addedData, out string levelupData, out string systemData)
	{
		// Refreshes the structs from the live entries before serializing them.
		updateSaveListFromDataList();

		JsonUtil.ExportList(m_ClearIDList, out clearData);
		JsonUtil.ExportList(m_TimeOverList, out timeOutData);
		searchData = JsonMapper.ToJson(m_SearchDataStructList.ToArray());
		JsonUtil.ExportDictionary(m_AddedSearchDictionary, out addedData);
		levelupData = JsonMapper.ToJson(m_LevelupCardList.ToArray());
		systemData = JsonMapper.ToJson(m_SystemData);
	}

	// リリースしたデータをリペアするやつ
	public void SaveDataRepare_2_0_0()
	{
		// For Started entries with a battle, BattleDate is clamped to ReturnDate. Since such
		// entries reach End only by way of Battle, this keeps UpdateCastle from holding them past
		// their return.
		foreach(var pair in m_SearchDataList) {
			switch(pair.Value.eState) {
			case SearchData.State.Started:				
				SearchData data = pair.Value;
				if (data.eCPUBattleID != cpu_battle_list.eID.eInvalid) {
					if (data.BattleDate > data.ReturnDate) {
						data.BattleDate = data.ReturnDate;
					}
				}
				break;
			default:
				break;
			}
		}
	}

	//! 捜索から戦闘へ遷移する際の初期化処理
	public void SetupBattle(SearchParam.eID eID)
	{
		SearchData data = GetData(eID);
		// Requires the entry to exist and to carry a CPU battle ID, because both lookups are used
		// without null checks.
		cpu_battle_list.Element elem = cpu_battle_list.Get(data.eCPUBattleID);

		// 戦闘エントリー情報をクリア
		BattleEntryInfo.Clear(false);


		// バトルエントリー情報を設定し直す
		PrefParam.Element pref = PrefParam.Get((PrefParam.eID)UserDataManager.Instance.GetPlayerDataManager().pref);
		// The entry side is 1 for the East corps and 2 otherwise.
		if (GlobalData.GetInstance().GetBattleCorps() == PrefParam.eCorps.e_East) {
			BattleEntryInfo.battleEntrySide = 1;
		} else {
			BattleEntryInfo.battleEntrySide = 2;
		}

		// 自分の部隊を戦闘エントリーに設定
		BattleEntryInfo.regulation = BattleTableManager.CreateBattleRegulationFromID(data.eCPUBattleID);
		BattleEntryInfo.vsCPU = true;
		BattleEntryInfo.enemyAILevel = elem.m_Intelligence;
		BattleEntryInfo.enemyFactorTypeID = elem.m_enemyFactorTypeID;
		BattleEntryInfo.playerFactorTypeID = elem.m_playerFactorTypeID;
		BattleEntryInfo.settingBGMnumber = elem.m_setBGMnumber;
		BattleEntryInfo.playBGMnumber = elem.m_playBGMnumber;
		BattleEntryInfo.isEntry = true;

		// 対CPUのエントリーデッキ情報を設定
		BattleEntryInfo.battleEntryDecks = BattleUnitSelectManager.CreateBattleEntryDecks(data.iDeckNo);
		// The same deck array is shared between BattleEntryInfo and the battle data manager.
		UserDataManager.Instance.GetBattleDataManager().battleEntryDecks = BattleEntryInfo.battleEntryDecks;

		UserDataManager.Instance.GetPlayerDataManager().battleHelper = null;

		SearchData searchData = UserDataManager.Instance.GetSearchManager().GetData(eID);
		// The entry's battle is cancelled before the player data is stored and the game saved.
		searchData.CancelBattle();

		// 選択したデッキ情報をデッキ情報に保存
		BattleEntryInfo.StoreToPlayerData();

		// ゲーム中データをセーブ
		LocalSaveDataManager.Instance.Save(0);
	}

	//! 出撃確認ダイアログを開く
	public void OpenBattleConfirm(SearchParam.eID eID)
	{
		// The entry is read through the UserDataManager's search manager, but the dialog used is
		// this instance's m_Dialog.
		SearchManager search = UserDataManager.Instance.GetSearchManager();
		SearchData data = search.GetData(eID);
		ConfirmWindowLight.DIALOG_ARG arg;
		arg = new ConfirmWindowLight.DIALOG_ARG();
		arg.m_strSubTitle	= GameMessage.Get(GameMessage.eID.SearchText_CheckBattle_Confirm_Sub);
		// The commander name comes from the entry's deck number.
		arg.m_strText		= GameMessage.Get(GameMessage.eID.SearchText_CheckBattle_Confirm_Text, GameMessage.eKeyword.STR1, UserDataManager.Instance.GetPlayerDataManager().GetCommanderName(data.iDeckNo));
		arg.m_size			= ConfirmWindowLight.DEFAULT_TEXT_SIZE;
		arg.m_strYesText	= GameMessage.Get(GameMessage.eID.SearchText_CheckBattle_Confirm_Btn_Yes);
		arg.m_strNoText		= GameMessage.Get(GameMessage.eID.SearchText_CheckBattle_Confirm_Btn_No);
		arg.m_bChangeBG	= false;

		// Setup must come before Open. After that, UpdateBattleConfirm runs until
		// IsEndBattleConfirm is true, and then GetAnswerBattleConfirm reads the choice.
		m_Dialog.Setup(arg);
		m_Dialog.Open();
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
	}

	//! 出撃確認ダイアログの更新
	public void UpdateBattleConfirm()
	{
		m_Dialog.UpdateMain();
	}

	//! 出撃確認ダイアログが終了しているかどうかを取得
	public bool IsEndBattleConfirm()
	{
		return m_Dialog.IsEnd();
	}

	// ダイアログに設定してあるデータを取得
	public ConfirmWindow.eAnswer GetAnswerBattleConfirm()
	{
		return m_Dialog.GetAnswer();
	}

	/// <summary>
	/// Created together with the manager and reused for every battle confirmation.
	/// </summary>
	ConfirmWindowLight			m_Dialog = new ConfirmWindowLight();					//!< 出撃確認ダイアログクラスのインスタンス
}
