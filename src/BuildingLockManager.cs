/*
 * Keeps the player's set of unlocked buildings, plus side lists for buildings marked new and for
 * unlocks still waiting to be announced, split by level, speciality and friend sources. ImportJson
 * restores five of the lists from saved JSON, and ExportJson writes the same five back. The two
 * friend notification lists are never saved and are rebuilt by CreateFriendBuildingList.
 * Initialize should run after ImportJson, because the import clears the opened and friend lists
 * and would discard what Initialize added. Event handlers for level-up, specialities, missions,
 * searches and presents grow the opened list, while the Correct methods resync it with server data
 * without marking buildings new. Callers read pending notifications through the Get methods, which
 * return null when empty, and then call the matching Clear method.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class BuildingLockManager
{
	/// <summary>
	/// Every add path except ImportJson checks Contains first, keeping entries unique; ImportJson
	/// copies whatever the JSON holds.
	/// </summary>
	List<BuildingParam.eID> m_OpenedBuildingList                = new List<BuildingParam.eID>();        // [ 建物開放リスト ]                  開放[済み]な建物のリストです
	List<BuildingParam.eID> m_NotNotifiedBuildingList           = new List<BuildingParam.eID>();        // [ 未通知建物リスト ]                開放されたが未通知な建物のリストです
	List<BuildingParam.eID> m_NotNotifiedBuildingListForSpeciality = new List<BuildingParam.eID>();     // [ 職業獲得未通知建物リスト ]        開放されたが職業を開放されたことで未通知な建物のリストです
	List<BuildingParam.eID> m_OpenedByFriendBuildingList        = new List<BuildingParam.eID>();        // [ フレンド開放建物リスト ]          開放[済み]なフレンドの建物のリストです
	List<BuildingParam.eID> m_NotNotifiedOpenedBuildingListOfFriend  = new List<BuildingParam.eID>();   // [ フレンド開放未通知建物リスト]     開放されたが未通知なフレンドの建物のリストです
	List<BuildingParam.eID> m_NotNotifiedClosedBuildingListOfFriend = new List<BuildingParam.eID>();    // [ フレンド開放未通知建物リスト]     閉鎖されたが未通知なフレンドの建物のリストです
	/// <summary>
	/// Only MarkNewBuilding, MarkOldBuilding and ImportJson change this list. It backs
	/// IsNewBuilding and both new-building counts.
	/// </summary>
	List<BuildingParam.eID> m_NewBuildingList                   = new List<BuildingParam.eID>();        // [ 新規開放建物リスト ]              開放されたが未通知な建物リストです

	/// <summary>
	/// Json読み込み
	/// </summary>
	public void ImportJson( string buildingString, string friendBuildingString, string newBuilding, string notNotfiedString, string notNotifiedStringForSpeciality )
	{
		//開放建物
		IList<BuildingParam.eID> buildingList = JsonMapper.ToObject<BuildingParam.eID[]>( buildingString );
		// Clearing first makes the import a replacement, not a merge with what is already in
		// memory.
		m_OpenedBuildingList.Clear();
		foreach ( BuildingParam.eID buildingID in buildingList )
		{
			m_OpenedBuildingList.Add( buildingID );
		}
		//開放フレンド建物
		IList<BuildingParam.eID> friendBuildingList = JsonMapper.ToObject<BuildingParam.eID[]>( friendBuildingString );
		m_OpenedByFriendBuildingList.Clear();
		foreach ( BuildingParam.eID buildingID in friendBuildingList )
		{
			m_OpenedByFriendBuildingList.Add( buildingID );
		}

		//新規開放建物
		IList<BuildingParam.eID> newBuildingList = JsonMapper.ToObject<BuildingParam.eID[]>( newBuilding );
		m_NewBuildingList.Clear();
		foreach ( BuildingParam.eID buildingID in newBuildingList )
		{
			m_NewBuildingList.Add( buildingID );
		}

		//未通知
		IList<BuildingParam.eID> notNotifiedBuildingList = JsonMapper.ToObject<BuildingParam.eID[]>( notNotfiedString );
		m_NotNotifiedBuildingList.Clear();
		//空であることが分かった UnityEditor上だとnullになっているが実データ内だと[]
		if( notNotifiedBuildingList != null )
		{
			// Reached only when the JSON decoded to an array; a null result leaves the list empty
			// after the Clear above.
			foreach ( BuildingParam.eID buildingID in notNotifiedBuildingList )
			{
				m_NotNotifiedBuildingList.Add( buildingID );
			}
		}

		//職業未通知
		IList<BuildingParam.eID> notNotifiedBuildingListForSpeciality = JsonMapper.ToObject<BuildingParam.eID[]> ( notNotifiedStringForSpeciality );
		m_NotNotifiedBuildingListForSpeciality.Clear();
		//空であることが分かった UnityEditor上だとnullになっているが実データ内だと[]
		if( notNotifiedBuildingListForSpeciality != null )
		{
			foreach ( BuildingParam.eID buildingID in notNotifiedBuildingListForSpeciality )
			{
				m_NotNotifiedBuildingListForSpeciality.Add( buildingID );
			}
		}
	}
	
	/// <summary>
	/// Json出力
	/// </summary>
	public void ExportJson( out string buildingString, out string friendBuildingString, out string newBuildingString, out string notNotifiedBuildingString, out string notNotifiedBuildingStringForSpeciality )
	{
		// Each list becomes a JSON array of enum values. The two friend notification lists are not
		// exported, so they live only until cleared or rebuilt.
		buildingString = JsonMapper.ToJson( m_OpenedBuildingList.ToArray() );
		friendBuildingString = JsonMapper.ToJson( m_OpenedByFriendBuildingList.ToArray() );
		newBuildingString = JsonMapper.ToJson( m_NewBuildingList.ToArray() );
		notNotifiedBuildingString = JsonMapper.ToJson ( m_NotNotifiedBuildingList.ToArray() );
		notNotifiedBuildingStringForSpeciality = JsonMapper.ToJson( m_NotNotifiedBuildingListForSpeciality.ToArray() );
	}

	//==============================================
    // 共通
    //==============================================
	/// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
	{
		// Runs before CreateFriendBuildingList so that buildings unlocked by the current level are
		// already in m_OpenedBuildingList and are not announced as friend unlocks.
		OnLevelUp( UserDataManager.Instance.GetPlayerDataManager().level );
		CreateFriendBuildingList();
	}

	/// <summary>
    /// フレンド建物リストの作成
    /// </summary>
	public void CreateFriendBuildingList()
	{
		// The foreach below casts each int to SpecialityParam.eID.
		List<int> friendSpecialityIDList = UserDataManager.Instance.GetLocationManager().GetFriendSpecialityIDList();
		List<BuildingParam.eID> unduplicatedFriendBuildingList = new List<BuildingParam.eID>();
		foreach( SpecialityParam.eID specialityID in friendSpecialityIDList )
		{
			SpecialityParam.Element param = SpecialityParam.Get( specialityID );
			if ( param == null )
			{
				continue;
			}
			if ( param.m_BuildingID == BuildingParam.eID.eInvalid )
			{
				continue;
			}
			// Several friends may share a speciality's building; only its first occurrence is
			// kept.
			if ( unduplicatedFriendBuildingList.Contains( param.m_BuildingID ) )
			{
				continue;
			}
			unduplicatedFriendBuildingList.Add( param.m_BuildingID );
			// Compared against the friend list from before this call. For example, with an old
			// list of {A,B}, friends now giving {B,C}, and none opened by the player, C is queued
			// here.
			if ( !(m_OpenedByFriendBuildingList.Contains( param.m_BuildingID ) || m_OpenedBuildingList.Contains(param.m_BuildingID)) )
			{
				m_NotNotifiedOpenedBuildingListOfFriend.Add( param.m_BuildingID );
			}
		}

		// Continuing that example, no friend provides A any longer and the player lacks it, so A
		// is queued as closed.
		foreach( BuildingParam.eID bldId in m_OpenedByFriendBuildingList )
		{
			if ( !unduplicatedFriendBuildingList.Contains( bldId ) && !m_OpenedBuildingList.Contains( bldId ))
			{
				m_NotNotifiedClosedBuildingListOfFriend.Add( bldId );
			}
		}

		// Replaced only after both loops, since both compare against the old list. A repeat call
		// with unchanged friends then queues nothing new.
		m_OpenedByFriendBuildingList = unduplicatedFriendBuildingList;
	}

	//==============================================
    // レベータ〜ップ
    //==============================================

	/// <summary>
    /// レベルアップ
    /// @param lv レベル
    /// </summary>
	public void OnLevelUp( int lv )
	{
		// Scans every building, not only those whose threshold equals lv, so calling it with the
		// current level catches up any unlock missed earlier.
		List<BuildingParam.eID> idList = BuildingParam.GetIDList();
		foreach( BuildingParam.eID id in idList )
		{
			BuildingParam.Element param = BuildingParam.Get( id );
			// Buildings with m_DispFlag false are never opened by level.
			if( !param.m_DispFlag )
			{
				continue;
			}
			// A negative m_OpenLordLv means no level unlock. With a threshold of 5, lv 5 opens the
			// building and lv 4 does not.
			if ( param.m_OpenLordLv >= 0 && param.m_OpenLordLv <= lv && !m_OpenedBuildingList.Contains( id ) )
			{
				m_OpenedBuildingList.Add( id );
				MarkNewBuilding( id );

				// 未通知
				if ( param.m_OpenLordLv > 1 && param.m_DispFlag && !m_OpenedByFriendBuildingList.Contains( id ) )
				{
					// Buildings with a threshold of 0 or 1 are opened and marked new but never
					// queued, and neither are ones a friend already provides.
					m_NotNotifiedBuildingList.Add( id );
				}
			}
		}
	}

	//==============================================
    // 職業
    // 未通知とかはスキップ
    //==============================================
	/// <summary>
    /// 職業獲得
    /// @param id 職業ID
    /// </summary>
	public void OnGetSpecialty( SpecialityParam.eID id )
	{
		// 職業パラメータ
		SpecialityParam.Element specialityParam = SpecialityParam.Get( id );
		// An unknown speciality or building ID returns with no change to any list.
		if (specialityParam == null)
		{
		    return;
		}

		// 建物パラメータ
		BuildingParam.Element buildingParam = BuildingParam.Get(specialityParam.m_BuildingID);
		if (buildingParam == null) 
		{	
		    return;
		}
		
		// An already opened building gets no new mark and no notification.
		if ( 
			!m_OpenedBuildingList.Contains( specialityParam.m_BuildingID )  
			)
		{
			m_OpenedBuildingList.Add( specialityParam.m_BuildingID );
			MarkNewBuilding( specialityParam.m_BuildingID );

			if ( buildingParam.m_DispFlag )
			{
				// Queued on the speciality list, not m_NotNotifiedBuildingList, and only for
				// displayable buildings.
				m_NotNotifiedBuildingListForSpeciality.Add( specialityParam.m_BuildingID );
			}
		}
	}

	/// <summary>
    /// プレゼントで職業獲得
    /// @param id 職業ID
    /// </summary>
	public void OnGetSpecialtyByPresent( SpecialityParam.eID id )
	{
		// 職業パラメータ
		SpecialityParam.Element specialityParam = SpecialityParam.Get( id );
		if (specialityParam == null)
		{
		    return;
		}

		// 建物パラメータ
		BuildingParam.Element buildingParam = BuildingParam.Get(specialityParam.m_BuildingID);
		if (buildingParam == null) 
		{	
		    return;
		}
		
		// Differs from OnGetSpecialty only in never queuing a notification; the building is still
		// marked new.
		if ( 
			!m_OpenedBuildingList.Contains( specialityParam.m_BuildingID )  
			)
		{
			m_OpenedBuildingList.Add( specialityParam.m_BuildingID );
			MarkNewBuilding( specialityParam.m_BuildingID );
		}
	}

	/// <summary>
    /// 職業を解放済みの物に
    /// 誕生日で2人目からのスペシャリティはサーバ側から消されているので調整
    /// </summary>
	public void CorrectGotSpeciality( int[] idArray )
	{
		// invalidList gathers the buildings of specialities that the location data has but idArray
		// lacks. vaildList gathers the buildings of every speciality in idArray.
		List<BuildingParam.eID> invalidList = new List<BuildingParam.eID>();
		List<BuildingParam.eID> vaildList = new List<BuildingParam.eID>();

		List<int> locationSpecialityList = UserDataManager.Instance.GetLocationManager().GetSpecialityIDList();
		List<int> sbList = new List<int>( idArray );

		// 解放済みの職業でない物はログイン時に計算された物
		foreach( int locId in locationSpecialityList )
		{
			if( locId == ( int )SpecialityParam.eID.eInvalid )
			{
				continue;
			}

			if( sbList.Contains( locId ) == false )
			{
				SpecialityParam.Element locSpParam = SpecialityParam.Get( ( SpecialityParam.eID )locId );
				if( locSpParam != null )
				{
					// May add eInvalid when the speciality has no building; the last loop skips
					// that value.
					invalidList.Add( locSpParam.m_BuildingID );
				}
			}
		}

		// 職業解放の正しパラメータで再計算
		foreach( SpecialityParam.eID id in idArray )
		{
			SpecialityParam.Element specialityParam = SpecialityParam.Get( id );
			if (specialityParam == null)
			{
			    continue;
			}

			// 建物パラメータ
			BuildingParam.Element buildingParam = BuildingParam.Get(specialityParam.m_BuildingID);
			if (buildingParam == null) 
			{	
			    continue;
			}

			if( !vaildList.Contains( specialityParam.m_BuildingID ) )
			{
				vaildList.Add( specialityParam.m_BuildingID );
			}
			// Opened silently, with no new mark and no notification.
			if( !m_OpenedBuildingList.Contains( specialityParam.m_BuildingID ) )
			{
				m_OpenedBuildingList.Add( specialityParam.m_BuildingID );
			}
		}

		// なし判定
		foreach( BuildingParam.eID bildID in invalidList )
		{
			if( bildID == BuildingParam.eID.eInvalid )
			{
				continue;
			}

			// A building survives if any speciality in idArray still provides it. For example, if
			// two specialities share building X and only one is dropped, X stays opened.
			if( vaildList.Contains( bildID ) == false )
			{
				// 建物削る
				if( m_OpenedBuildingList.Contains( bildID ) )
				{
					m_OpenedBuildingList.Remove( bildID );
				}

				// Clears the new mark even when the building was not in the opened list.
				MarkOldBuilding( bildID );
			}
		}
	}

	//==============================================
    // ミッション
    //==============================================
	
	
	/// <summary>
    /// ミッション報酬獲得
    /// @param rdh ミッション報酬獲得のルートデータハンドラ
    /// </summary>
	public void OnGetMissionReward( RDHMissionGetreward rdh )
	{
		// 建物パラメータ
		BuildingParam.Element buildingParam = BuildingParam.Get((BuildingParam.eID)rdh.buildingId);
		// An ID with no building parameter leaves every list untouched.
		if (buildingParam == null) 
		{	
		    return;
		}
		if ( !m_OpenedBuildingList.Contains( (BuildingParam.eID)rdh.buildingId ) )
		{
			m_OpenedBuildingList.Add( (BuildingParam.eID)rdh.buildingId );
			MarkNewBuilding( (BuildingParam.eID)rdh.buildingId );
		}
	}

	/// <summary>
	/// ミッション報酬獲得 (多)
	/// @param rdh 探索報酬獲得ルートデータハンドラ
	/// </summary>
	public void OnGetMissionReward( RDHTypes.SearchRewardData rdh)
	{
		// IDs are handled in array order, and each is opened and marked new the first time it is
		// seen.
		foreach(int buildingId in rdh.buildingIds)
		{
			// 建物パラメータ
			BuildingParam.Element buildingParam = BuildingParam.Get((BuildingParam.eID)buildingId);
			if (buildingParam == null) 
			{	
				return;
			}
			if ( !m_OpenedBuildingList.Contains( (BuildingParam.eID)buildingId ) )
			{
				m_OpenedBuildingList.Add( (BuildingParam.eID)buildingId );
				MarkNewBuilding( (BuildingParam.eID)buildingId );
			}
		}
		return;
	}

	/// <summary>
    /// ミッションクリアの矢先にログの矢先が来た時の対策
    /// 毎回回すとuserdataに不都合が出るので、最初だけ回す
    /// </summary>
	public void CorrectMissionClear( RDHMissionGetlist rdh )
	{
		// Only missions whose reward status is RECEIVE_COMPLETE restore their building, and it is
		// added without a new mark.
		foreach ( RDHTypes.Mission mission in rdh.missions )
		{
			MissionParam.Element param = MissionParam.Get( (MissionParam.eID)mission.id );
			if ( param == null )
			{
				continue;
			}
			if( param.m_RewardBuildingID == BuildingParam.eID.eInvalid )
			{
				continue;
			}

			// ミッション状態
			if( mission.reward == ( int )MissionParam.eRewardStatus.RECEIVE_COMPLETE )
			{
				// 報酬はひとつ
				if( !m_OpenedBuildingList.Contains( param.m_RewardBuildingID ) )
				{
					m_OpenedBuildingList.Add( param.m_RewardBuildingID );
				}
			}
		}
	}
	/// <summary>
    /// ミッションクリアの矢先にログの矢先が来た時の対策
    /// 毎回回すとuserdataに不都合が出るので、最初だけ回す
    /// </summary>
	public void CorrectMissionClear( MissionParam.eID id )
	{
		// Unlike the list overload, no reward status is checked here; any mission with a reward
		// building opens it.
		MissionParam.Element param = MissionParam.Get( id );
		if ( param == null )
		{
			return;
		}
		if( param.m_RewardBuildingID == BuildingParam.eID.eInvalid )
		{
			return;
		}

		// とりあえず個別で判定
		if( !m_OpenedBuildingList.Contains( param.m_RewardBuildingID ) )
		{
			m_OpenedBuildingList.Add( param.m_RewardBuildingID );
		}
	}

	/// <summary>
    /// 探索クリアの矢先にログの矢先が来た時の対策
    /// 探索ロッドの解放すべてサーバー頼みなので、ログで来たものをベースに対応
    /// </summary>
	public void CorrectSearchClear( RDHSearchGet_Histories rdh )
	{
		foreach ( RDHTypes.SearchHistory searchResult in rdh.histories )
		{
			SearchParam.Element param = SearchParam.Get( (SearchParam.eID)searchResult.search_id );
			// Walks the first depth root entries of the search; depth 3 checks indices 0, 1 and 2,
			// restoring each reward building silently.
			for( int i=0; i<searchResult.depth; ++i )
			{
				SearchParam.RootData rootData = param.m_RootDataList[ i ];
				if( rootData.m_RewardBuildingID == BuildingParam.eID.eInvalid )
				{
					continue;
				}
				// 報酬はひとつ
				if( !m_OpenedBuildingList.Contains( rootData.m_RewardBuildingID ) )
				{
					m_OpenedBuildingList.Add( rootData.m_RewardBuildingID );
				}
			}
		}
	}

	//==============================================
    // プレゼント
    //==============================================
	/// <summary>
    /// プレゼント獲得
    /// @param rdh プレゼント受け取りのルートデータハンドラ
    /// </summary>
	public void OnGetPresent( RDHPresent_BoxTake rdh )
	{
		// 建物パラメータ
		BuildingParam.Element buildingParam = BuildingParam.Get((BuildingParam.eID)rdh.buildingId);
		if (buildingParam == null) 
		{	
		    return;
		}
		// Opened and marked new, but not queued for notification.
		if ( !m_OpenedBuildingList.Contains( (BuildingParam.eID)rdh.buildingId ) )
		{
			m_OpenedBuildingList.Add( (BuildingParam.eID)rdh.buildingId );
			MarkNewBuilding( (BuildingParam.eID)rdh.buildingId );
		}
	}

	/// <summary>
    /// 開放済みか
    /// @param id 建物ID
    /// </summary>
	public bool IsOpend( BuildingParam.eID id )
	{
		// A building counts as open if the player or a friend provides it, so this can be true for
		// a building that GetOpenedNum does not count.
		return m_OpenedBuildingList.Contains( id ) || m_OpenedByFriendBuildingList.Contains( id );
	}

	/// <summary>
    /// 未通知の開放した建物情報の受取
    /// </summary>
	public BuildingParam.eID[] GetNotNotifiedBuildingData()
	{
		// Returns null rather than an empty array when nothing is pending, so callers must check
		// for null.
		if ( m_NotNotifiedBuildingList.Count <= 0 )
		{
			return null;
		}

		// ToArray yields a copy, so a later ClearNotNotifiedBuildingData does not empty an array
		// already handed out.
		return m_NotNotifiedBuildingList.ToArray();
	}

	/// <summary>
    /// 未通知の開放した建物情報の受取
    /// </summary>
	public BuildingParam.eID[] GetNotNotifiedBuildingDataForSpeciality()
	{
		if ( m_NotNotifiedBuildingListForSpeciality.Count <= 0 )
		{
			return null;
		}

		return m_NotNotifiedBuildingListForSpeciality.ToArray();
	}

	/// <summary>
    /// 未通知の開放リストのクリア
    /// </summary>
	public void ClearNotNotifiedBuildingData()
	{
		if ( m_NotNotifiedBuildingList.Count > 0 )
		{
			m_NotNotifiedBuildingList.Clear();
		}
	}

	/// <summary>
    /// 未通知の開放リストのクリア
    /// </summary>
	public void ClearNotNotifiedBuildingDataForSpeciality()
	{
		if ( m_NotNotifiedBuildingListForSpeciality.Count > 0 )
		{
			m_NotNotifiedBuildingListForSpeciality.Clear();
		}
	}
	
	/// <summary>
    /// 未通知の開放した建物情報の受取
    /// </summary>
	public BuildingParam.eID[] GetNotNotifiedOpendFriendBuildingData()
	{
		// Filled only by CreateFriendBuildingList and never saved, so it stays empty after an
		// import until that method runs.
		if ( m_NotNotifiedOpenedBuildingListOfFriend.Count <= 0 )
		{
			return null;
		}

		return m_NotNotifiedOpenedBuildingListOfFriend.ToArray();
	}

	/// <summary>
    /// 未通知の開放リストのクリア
    /// </summary>
	public void ClearNotNotifiedOpendFriendBuildingData()
	{
		if ( m_NotNotifiedOpenedBuildingListOfFriend.Count > 0 )
		{
			m_NotNotifiedOpenedBuildingListOfFriend.Clear();
		}
	}

		/// <summary>
    /// 未通知の閉鎖した建物情報の受取
    /// </summary>
	public BuildingParam.eID[] GetNotNotifiedClosedFriendBuildingData()
	{
		// Follows the same null-when-empty rule as the other notification getters.
		if ( m_NotNotifiedClosedBuildingListOfFriend.Count <= 0 )
		{
			return null;
		}

		return m_NotNotifiedClosedBuildingListOfFriend.ToArray();
	}

	/// <summary>
    /// 未通知の閉鎖リストのクリア
    /// </summary>
	public void ClearNotNotifiedClosedFriendBuildingData()
	{
		if ( m_NotNotifiedClosedBuildingListOfFriend.Count > 0 )
		{
			m_NotNotifiedClosedBuildingListOfFriend.Clear();
		}
	}

	/// <summary>
    /// 開放済み建物数取得
    /// </summary>
	public int GetOpenedNum()
	{
		return m_OpenedBuildingList.Count;
	}

	/// <summary>
    /// フレンドによる開放済み建物数取得
    /// </summary>
	public int GetOpenedByFriendNum()
	{
		return m_OpenedByFriendBuildingList.Count;
	}

	/// <summary>
    /// 城改装が実質開放されているか
    /// 固定城か、初期城以外の職業見習い探偵解除
    /// </summary>
	public bool IsShopCastleMenuOpened()
	{
		int castleOpendNum = 0;
		List < BuildingParam.eID > castleList = BuildingParam.GetIDListByItem( BuildingParam.eBuildingItem.eCastle );
		foreach( BuildingParam.eID castleID in castleList )
		{
			BuildingParam.Element param = BuildingParam.Get( castleID );
			if( !param.m_DispFlag )
			{
				continue;
			}

			if( IsOpend( castleID ) )
			{
				castleOpendNum++;
				// Counts displayed castles that the player or a friend has opened, and stops at
				// the second. One open castle returns false; two or more return true.
				if( castleOpendNum > 1 )
				{
					break;
				}
			}
		}

		return castleOpendNum > 1;
	}

	//==================
	// New
	//==================

	/// <summary>
    /// 新規開放指定
    /// @param id 新規開放したい建物ID
    /// </summary>
	private void MarkNewBuilding( BuildingParam.eID id )
	{
		// Keeps each ID at most once, so repeated unlock events do not inflate GetNewBuildingNum.
		if ( !m_NewBuildingList.Contains( id ) )
		{
			m_NewBuildingList.Add( id );
		}
	}
	/// <summary>
    /// 新規開放指定解除
    /// @param id 新規開放指定を解除したい建物ID
    /// </summary>
	public void MarkOldBuilding( BuildingParam.eID id )
	{
		// Removing an ID that is not marked does nothing.
		if ( m_NewBuildingList.Contains( id ) )
		{
			m_NewBuildingList.Remove( id );
		}
	}

	/// <summary>
    /// ニューフラグの存在チェック
    /// </summary>
	public bool IsNewBuilding( BuildingParam.eID id )
	{
		return m_NewBuildingList.Contains( id );
	}

	public int GetNewBuildingNum()
	{
		// Counts every marked ID, including ones that have no building parameter.
		return m_NewBuildingList.Count;
	}

	/// <summary>
    /// タグをつけている建物数取得
    /// </summary>
	public int GetNewBuildingNumByItem( BuildingParam.eBuildingItem item )
	{
		int result = 0;
		foreach( BuildingParam.eID id in m_NewBuildingList )
		{
			BuildingParam.Element param = BuildingParam.Get( id );
			// IDs with no parameter are skipped, so summing this over all items can come out lower
			// than GetNewBuildingNum.
			if( param != null )
			{
				if( param.m_Item == item )
				{
					result++;
				}
			}
		}
		return result;
	}
}
