/*
 * Keeps every mission's progress as an integer state in a dictionary keyed by mission ID. It
 * decides which missions become available and moves started missions to cleared when game events
 * or a polling pass find their conditions met. It saves and restores all of this as JSON.
 * Per-mission counters live in MissionData entries in m_ForwardingMissionData, and an entry under
 * eInvalid holds the running totals. Clear is the only path into eWaitComplete; it queues a clear
 * notice, re-runs CreateMissionList and rebuilds the search list. Most event handlers first add to
 * counters in one pass over the missions, then judge them in a second pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/**
 * ミッションの管理
 */

public class MissionManager {

	// 建築中・解体中を示す建物の状態値
	private const int BUILDING_STATE_WORKING = 1 ;

	// 通常のフレンド関係を示す状態値
	private const int FRIEND_STATE_NORMAL = 3 ;

	// 特殊エリアIDの開始値
	private const int SPECIAL_AREA_ID_MIN = 10000 ;

	// クリアしたがまだ通知していないミッションのキュー
	private Queue<MissionParam.eID> m_CleardMissionQueue;

	// 受注可能になった直後まだ確認していないミッションのリスト
	private List<MissionParam.eID> m_AddedMissionList;

	// データ転送用ミッションデータ
	private List<MissionData> m_ForwardingMissionData;

	// ミッションの達成状態を管理するディクショナリ
	// key:ミッションID value:ミッションの進行状況
	private Dictionary<int, int> m_MissionSuccessDictionary;

	// 建築完了ミッション確認用時間を保持するディクショナリ
	private Dictionary<BuildingParam.eID, int> m_vBuildEndDictionary;


	/**
	 * 達成状態
	 * eTimeOver:達成期間切れ eNotStart:受注可能でない eStarted:受註可能だがまだ受けていない
	 * eWaitComplete:条件は全て満たしたので達成可能 eConplete:達成した eEnd:報酬を受け取り完了したミッション
	 */
	public enum eSuccessState {
		/// <summary>
		/// States are compared as integers throughout the class, so their order matters: eTimeOver
		/// -1, eNotStart 0, eStarted 1, eWaitComplete 2, eConplete 3, eWaitSNS 4, eWaitTwitter 5,
		/// eWaitFaceBook 6, eEnd 7. GetListedMissionNum counts 1 to 3, CheckDay ignores 2 and
		/// above, and CreateMissionList treats 1 and above as already taken. Inserting a value
		/// would shift these ranges and change the meaning of saved integers.
		/// </summary>
		eTimeOver = -1,
		eNotStart,
		eStarted,
		eWaitComplete,
		eConplete,
		/// <summary>
		/// eWaitSNS is reached from GetReward or from a server reward flag. UseTwitter and
		/// UseFaceBook move it to the wait state for the other service, and the next share call
		/// ends it.
		/// </summary>
		eWaitSNS,
		eWaitTwitter,
		eWaitFaceBook,
		eEnd,
	}

	/**
	 * コンストラクタ
	 */
	public MissionManager() {
		// Holds completed-build counts per building ID between OnEndBuild and CheckBuildEnd, which
		// consumes and empties it.
		this.m_vBuildEndDictionary = new Dictionary<BuildingParam.eID, int>();
		this.m_CleardMissionQueue = new Queue<MissionParam.eID>();
		this.m_AddedMissionList = new List<MissionParam.eID>() ;
		// The list starts with one entry under eInvalid. OnUseLocation, OnUseIIneButton,
		// CheckBuildEnd and the total-count conditions fetch it with SeachMissionData(eInvalid)
		// and use it directly, so it must be present. ImportJson replaces the whole list, so after
		// a load the entry exists only if the saved data held it.
		this.m_ForwardingMissionData = new List<MissionData>() ;

		// [EVENT]イベントで配置されるイベントキャラ用のミッションデータを先に登録しておく
		this.m_ForwardingMissionData.Add(new MissionData(MissionParam.eID.eInvalid)) ;

		// Starts empty. GetSuccessState and most loops index it directly, so a missing key throws
		// KeyNotFoundException until ImportJson or CreateMissionList adds the key.
		this.m_MissionSuccessDictionary = new Dictionary<int, int> ();
	}

	/**
	 * 受注可能になったミッションが存在するかチェック
	 * return true:ある false:ない
	 */
	public bool IsAddedNewMission(){
		// Any pending ID counts, including one that has no parameter entry.
		return ( this.m_AddedMissionList.Count > 0 ) ;
	}

	/**
	 * まだ確認していないリストをクリアする
	 */
	public void ResetAddedMissionFlg(){
		// Drops every pending ID, including those from event characters. ResetAddedEventMissionFlg
		// removes only one character's IDs.
		this.m_AddedMissionList.Clear() ;
	}

	/**
	 * 受注可能のまま放置されているミッションリストを取得
	 */
	public MissionParam.eID[] GetAddedMissionList(){
		// Returns a copy, so the caller cannot change the pending list through it.
		return this.m_AddedMissionList.ToArray() ;
	}

	/**
	 * 受注可能になったミッションの中にイベントキャラのミッションがあるか検査
	 */
	public bool IsAddedNewEventMission() {

		// IDs with no parameter entry are skipped, so they never make this return true.
		foreach( MissionParam.eID mid in this.m_AddedMissionList ) {
			
			MissionParam.Element elem = MissionParam.Get( mid ) ;
			if( elem != null ) {
			
				if( elem.IsEventChara() ) {
					// 1つでもイベントキャラのミッションがあればtrue
					return( true ) ;
				}
			}
		}

		// 見つからなかった
		return( false ) ;
	}

	/**
	 * 指定したイベントキャラクターのミッションをクリアする
	 * @param[in] eventCharaId イベントキャラクターID
	 */
	public void ResetAddedEventMissionFlg( int eventCharaId ) {

		// 指定したイベントキャラ以外のミッションを残す
		List<MissionParam.eID> tmp_list = new List<MissionParam.eID>() ;

		// The list is rebuilt rather than edited in place. An ID whose parameter entry is missing
		// fails the null check and is not copied, so it is dropped along with the named
		// character's IDs.
		for( int i=0, im=this.m_AddedMissionList.Count; i<im; i++) {
			
			MissionParam.Element elem = MissionParam.Get( this.m_AddedMissionList[ i ] ) ;
			if( elem != null ) {
				if( elem.IsEventChara() == false ||
				   	elem.GetEventChara() != eventCharaId ) {
					// 指定したイベントキャラクター以外は一旦退避しておく
					tmp_list.Add( this.m_AddedMissionList[ i ] ) ;
				}
			}
		}

		// 判定リストをクリア
		this.m_AddedMissionList.Clear() ;

		// 退避させておいたやつを残しておく
		this.m_AddedMissionList = tmp_list ;


		return ;
	}

	/**
	 * 受注可能になったミッションを発行したイベントキャラクターIDのうち最小のものを取得する
	 * @return 一番ID値が小さいキャラクターID 見つからなければint.MaxValue
	 */
	public int GetAddedNewEventMissionCharaId() {

		// int.MaxValue is the "none" result. Example: pending missions from characters 5 and 3
		// give 3; with no event-character missions the sentinel comes back unchanged, so callers
		// must compare against it.
		int min_id = int.MaxValue ;

		foreach( MissionParam.eID mid in this.m_AddedMissionList ) {
			
			MissionParam.Element elem = MissionParam.Get( mid ) ;
			if( elem != null ) {
			
				if( elem.IsEventChara() ) {
					min_id = (elem.GetEventChara() < min_id)? elem.GetEventChara() : min_id ;
				}
			}
		}

		return( min_id ) ;
	}

	/**
	 * 受注可能になったミッションのうち、指定したイベントキャラクターが発行したミッションリストを取得する
	 */
	public MissionParam.eID[] GetAddedEventMissionList( int eventCharaId ) {
		
		// Keeps the order of the pending list, which is the order CreateMissionList appended them
		// in.
		List<MissionParam.eID> result_list = new List<MissionParam.eID>() ;

		for( int i=0, im=this.m_AddedMissionList.Count; i<im; i++) {
			
			MissionParam.Element elem = MissionParam.Get( this.m_AddedMissionList[ i ] ) ;
			if( elem != null ) {
				if( elem.IsEventChara() &&
				   elem.GetEventChara() == eventCharaId ) {
					// 指定したイベントキャラクターのミッションを集める
					result_list.Add( this.m_AddedMissionList[ i ] ) ;
				}
			}
		}

		return( result_list.ToArray() ) ;
	}

	/**
	 * データベースに送信するミッションリストの参照を返す
	 * return データ転送用ミッションデータリスト
	 */
	public List<MissionData> GetForwardingMissionData(){
		// Returns the live list, not a copy. Anything a caller adds or removes changes what
		// ExportJson writes and what SeachMissionData finds.
		return this.m_ForwardingMissionData;
	}

	/**
	 * ミッション達成状態のディクショナリを返す
	 * return ミッション達成状態のディクショナリ
	 */
	public Dictionary<int, int> GetMissionSuccessDictionary(){
		// Live dictionary: writes by the caller change the states this class judges.
		return this.m_MissionSuccessDictionary;
	}

	/**
	 * 指定したミッションの達成状態を返す
	 * param eID 調査するミッションのID
	 * return ミッションの達成状態
	 */
	public eSuccessState GetSuccessState( MissionParam.eID id ){
		// Uses the indexer directly, so an ID that was never added throws KeyNotFoundException.
		// The cast also accepts integers outside the enum, such as values loaded from JSON.
		return ( eSuccessState )this.m_MissionSuccessDictionary[ ( int )id ] ;
	}

	/**
	 * クリアしたがまだ通知していないミッションがあるか判断
	 * return あればtrue なければfalse
	 */
	public bool IsExistCleardMission(){
		// Compleate also takes IDs out of this queue, so an ID can leave without being dequeued
		// here.
		return this.m_CleardMissionQueue.Count > 0;
	}

	/**
	 * クリア済みのミッションを返す キュー構造
	 * returun ミッションのID
	 */
	public MissionParam.eID GetCleardMissionID(){
		// First in, first out: clears come back in the order Clear queued them. eInvalid means the
		// queue is empty.
		if( this.IsExistCleardMission() ){
			return this.m_CleardMissionQueue.Dequeue();
		} else {
			return MissionParam.eID.eInvalid;
		}
	}

	/**
	 * パーティメニューに表示する項目数を返す
	 * return 項目数
	 */
	public int GetListedMissionNum(){
		// Counts missions in states eStarted through eConplete (1 to 3) whose parameter allows
		// display. Example: four displayable missions in states 1, 2, 3 and 4 give 3. Every
		// parameter key must already be in the state dictionary.
		int result = 0 ;
		Dictionary<int, MissionParam.Element>.KeyCollection keys = MissionParam.GetKeys();
		foreach( int id in keys ){
			if( this.m_MissionSuccessDictionary[ id ] >= (int)eSuccessState.eStarted && this.m_MissionSuccessDictionary[ id ] <= (int)eSuccessState.eConplete ){
				MissionParam.Element elem = MissionParam.Get( ( MissionParam.eID )id );
				if( elem !=null && elem.m_bDispFlg == true ){
					result ++ ;
				}
			}
		}
		return result ;
	}

	/**
	 * ミッションパラムのキー順リストを作る
	 */
	private List<int> GetKeyList(){
		// The keys come from the parameter table, not from the state dictionary. A separate list
		// lets CreateMissionList sort them and gives callers a fixed snapshot to loop over while
		// Clear changes state.
		Dictionary<int, MissionParam.Element>.KeyCollection keys = MissionParam.GetKeys();
		List<int> keyList = new List<int>();
		foreach( int id in keys ){
			keyList.Add( id );
		}
		return keyList;
	}




	/**
	 * Jsonで整形したミッションの達成状態を管理するディクショナリを読み込む
	 * @param successData Jsonで整形したミッションの達成状態
	 * @param clearData Jsonで整形したディクショナリ
	 * @param addedData ミッション追加のまま放置されていたミッションデータ
	 * @param notNotifiedData ミッションクリアのまま放置されていたミッションデータ
	 */
	public void ImportJson( string successData, string clearData, string addedData, string notNotifiedData ){
		// 配布用ミッションデータ
		IList successArray = JsonMapper.ToObject<MissionDataStructureForJson[]>( successData ) ;
		// Replaces the in-memory list with the saved one. Entries not in the saved data, including
		// the eInvalid totals entry, are gone unless successData holds them.
		this.m_ForwardingMissionData = new List<MissionData>();
		foreach( MissionDataStructureForJson data in successArray ) {
			MissionDataStructure struc;
			struc = new MissionDataStructure();
			struc.m_Id = data.m_Id;
			struc.m_Param = new Dictionary<int, int>();
			// JSON object keys and values arrive as generic objects and are parsed back from their
			// text. A pair where either side is not an integer is skipped silently.
			foreach( DictionaryEntry keyValue in data.m_Param ) {
				int key, val;
				if(int.TryParse(keyValue.Key.ToString(), out key) && int.TryParse(keyValue.Value.ToString(), out val)) {
					// 有効な値でした
					struc.m_Param.Add(key, val);
				}
			}
			// The end date is restored as saved. JudgeTimeOver compares it with the clock, so a
			// mission whose limit passed while the game was closed times out on the next check.
			struc.m_bTimeLimit = data.m_bTimeLimit;
			struc.m_MissionEndDate = data.m_MissionEndDate;
			this.m_ForwardingMissionData.Add( new MissionData( struc ) );
		}

		// 達成状態を記録するディクショナリ
		Hashtable clearTable = JsonMapper.ToObject<Hashtable>( clearData );
		// ExportJson writes this dictionary as a JSON object with text keys, which is why each key
		// is parsed with int.TryParse. Two keys that parse to the same number, such as "1" and
		// "01", make Add throw ArgumentException.
		this.m_MissionSuccessDictionary = new Dictionary<int, int>();
		foreach( DictionaryEntry keyValue in clearTable ) {
			int key, val;
			if(int.TryParse(keyValue.Key.ToString(), out key) && int.TryParse(keyValue.Value.ToString(), out val)) {
				// 有効な値でした
				this.m_MissionSuccessDictionary.Add(key, val);
			}
		}
		 
		// ミッションが受注可能になったまま放置されている場合
		this.m_AddedMissionList = new List<MissionParam.eID>();
		// Each number is cast to a mission ID without checking that it exists. The helpers that
		// read the list skip IDs with no parameter entry.
		IList addedList = JsonMapper.ToObject<int[]>( addedData ) ;
		foreach( int number in addedList ) {
			this.m_AddedMissionList.Add((MissionParam.eID) number ) ;
		}
				
		// クリア通知を放置したミッション
		this.m_CleardMissionQueue = new Queue<MissionParam.eID>();
		// The queue is refilled in array order. ExportJson writes the queue front first, so the
		// notification order survives a save and load.
		addedList = JsonMapper.ToObject<int[]>( notNotifiedData ) ;
		foreach( int number in addedList ) {
			this.m_CleardMissionQueue.Enqueue((MissionParam.eID) number ) ;
		}
	}

	/**
	 * 受信格納したミッションデータをもとに整合性をチェックする
	 */
	public void CorrectSuccessState( RDHMissionGetlist rdh ){

		// Server flags are compared against enum integers, so eNotStart (0) means "not set". The
		// checks run in priority order: not cleared, then shared, then rewarded, then plain clear.
		// Only the state dictionary changes; m_ForwardingMissionData is left as is.
		RDHTypes.Mission[] arr =  rdh.missions;
		foreach( RDHTypes.Mission mission in arr ){

			// IDs the server knows but the client lacks are added as eNotStart first, so the
			// indexers below do not throw.
			if(! this.m_MissionSuccessDictionary.ContainsKey( mission.id )){
				this.m_MissionSuccessDictionary.Add( mission.id, (int)( eSuccessState.eNotStart ));
			}

			// When the server says not cleared, only local states above eWaitComplete are pulled
			// back to eStarted. Example: a local eEnd (7) becomes eStarted (1), while a local
			// eWaitComplete (2) is kept.
			if( mission.clear == (int)eSuccessState.eNotStart ){
				// サーバー側はミッション未達成 -> クライアント側が達成済みの状態なら受注状態に合致させる
				if( this.m_MissionSuccessDictionary[ mission.id ] > (int)eSuccessState.eWaitComplete ) {
					this.m_MissionSuccessDictionary[ mission.id ] = (int)eSuccessState.eStarted ;
				}

			} else if( mission.sns_post > (int)eSuccessState.eNotStart ){
				// サーバー側はミッション達成　かつ　SNS報告済み -> クライアント側は終了状態 に合致させる
				this.m_MissionSuccessDictionary[ mission.id ] = (int)eSuccessState.eEnd ;

			} else if( mission.reward > (int)eSuccessState.eNotStart ){
				// サーバー側はミッション達成　かつ　報酬受取済み -> クライアント側は報酬受取済みに合致させる
				this.m_MissionSuccessDictionary[ mission.id ] = (int)eSuccessState.eWaitSNS ;

			} else { 
				// サーバー側はミッション達成している -> クライアント側は達成状態に合致させる
				this.m_MissionSuccessDictionary[ mission.id ] = (int)eSuccessState.eConplete ;
			}
		}
	}
	

	
	/**
	 * 現在のミッションの達成状態を管理するディクショナリをJson表記に変換して返す
	 * @param successData	javascriptObjectNotation書式のミッションの達成状態を格納する文字列
	 * @param clearData		javascriptObjectNotation書式の達成状態ディクショナリを格納する文字列
	 * @param addedData		新規受注できるがまだ受けていないミッションデータ
	 * @param notNotifiedData クリアしたがまだ通知していないミッションデータ
	 */
	public void ExportJson( out string successData, out string clearData, out string addedData, out string notNotifiedData ){
		// notNotifiedData is not set here but is assigned at the end, which the compiler requires
		// for an out parameter.
		successData = string.Empty;
		clearData = string.Empty;
		addedData = string.Empty;
		
		// 現在のミッションから配布用ミッションデータ作成
		List<MissionDataStructure> sendData = new List<MissionDataStructure>();
		// Every entry goes out, the eInvalid totals entry included, so counters survive the round
		// trip through ImportJson.
		foreach( MissionData data in this.m_ForwardingMissionData ) {
			sendData.Add(data.m_Data);
		}
		// The keys become JSON text keys; ImportJson parses them back.
		successData = JsonMapper.ToJson( sendData.ToArray() );

		// 達成状況管理ディクショナリ
		clearData	= JsonMapper.ToJson( this.m_MissionSuccessDictionary );

		// ミッションが受注可能になったまま放置されている場合
		addedData	= JsonMapper.ToJson( this.m_AddedMissionList.ToArray() ) ;

		// クリア通知を放置したミッション
		notNotifiedData	= JsonMapper.ToJson( this.m_CleardMissionQueue.ToArray() );
	}

	/**
	 * 受注可能なミッションをリストアップする
	 */
	public void CreateMissionList() {
		// Sorting makes this pass, and the order in which IDs are appended to m_AddedMissionList,
		// follow ascending mission ID.
		List<int> keyList = this.GetKeyList();
		keyList.Sort();
		
		// 万が一の際の所持確認
		foreach( int key in keyList ){
			if( !this.m_MissionSuccessDictionary.ContainsKey( key ) ){
				this.m_MissionSuccessDictionary.Add( key, (int)eSuccessState.eNotStart );
			}
		}
		

		// それぞれのミッションを確認
		foreach( int key in keyList ){
			// Parameter keys should always resolve, but a null element is skipped without touching
			// its state.
			MissionParam.Element elem = MissionParam.Get( (MissionParam.eID )key );
			if( elem == null ) {
				continue;
			}

			// bJudged only decides whether the new mission is announced through
			// m_AddedMissionList. It is set when a prerequisite mission or search ID is
			// referenced, or when the condition is the ID link.
			bool bJudged = false;//ミッションを受注できるか

			// １．期間切れの確認
			if( elem.m_LimitPeriodID > 0 ) {
				// 開始終了イベントしかキャンセルの可能性がないので期間イベントのみチェック対象
				DateTime now = LocalClock.GetNowTime();
				// The comparisons are strict, so the exact start or end instant counts as outside
				// the window. Outside it, the state becomes eTimeOver whatever it was, and the
				// progress data and CPU record are removed; inside it, a timed-out mission is
				// reset to eNotStart so it can start again below.
				if( elem.m_LimitStartDateTime < now && now < elem.m_LimitEndDateTime ){
					// 有効期間内なら状態を止めずに受注可能判定継続
					if( this.m_MissionSuccessDictionary[ key ] == (int)eSuccessState.eTimeOver ){
						// 有効期間内で期限切れ状態だった時は初期化してから処理する
						MissionData data = SeachMissionData( ( MissionParam.eID )key );
						if( data != null ) {
							this.m_ForwardingMissionData.Remove( data );
						}
						this.m_MissionSuccessDictionary[ key ] = (int)eSuccessState.eNotStart ;
						this.RemoveCpuRecordData((MissionParam.eID)key);
					}
					bJudged = true;
				} else {
					// 有効期間でない場合

					// 未受注状態の物は期限切れ状態に移行
					MissionData data = SeachMissionData( ( MissionParam.eID )key );
					if( data != null ) {
						this.m_ForwardingMissionData.Remove( data );
					}
					this.m_MissionSuccessDictionary[ key ] = (int)eSuccessState.eTimeOver ;
					this.RemoveCpuRecordData((MissionParam.eID)key);

					// 受注発生判定は中断
					continue;
				}
			}
			
			// ２．受諾可能状態の確認
			if( this.m_MissionSuccessDictionary[ key ] >= (int)eSuccessState.eStarted ){
				// ｂ1 受諾可能状態の場合
				// 期間切れ確認だけして処理終了
				if( !this.CheckDay( ( MissionParam.eID )key ) ) {
					// CheckDay returns true once it has put the mission back to eNotStart for a
					// disallowed weekday; only otherwise is the time limit checked. For states
					// eWaitComplete and above both helpers return false, so those states are left
					// alone. A mission at eTimeOver with no period ID matches neither branch here
					// and stays timed out.
					this.JudgeTimeOver( ( MissionParam.eID )key );
				}
					
			} else if( this.m_MissionSuccessDictionary[ key ] == (int)eSuccessState.eNotStart ){
				// ｂ2 未受諾状態の場合 - 受註条件を満たしているか調べる

				// ｂ2-1 以下の条件を満たしていれば受注状態に移る
				// 必要レベル条件
				if( elem.m_ConditionLv <= UserDataManager.Instance.GetPlayerDataManager().level || 
						UserDataManager.Instance.GetLocationManager().IsGotSpeciality(elem.m_SpecialityIDList)) {
					// 条件ミッションで達成していないものが含まれていないか調べる
					bool bCPUClear = true;
					// Reached when the player level is high enough or a listed speciality is held.
					// Each prerequisite other than eInvalid must be at eWaitComplete or later; a
					// prerequisite missing from the dictionary does not block. Example:
					// prerequisites in states 3 and 1 block because of the second.
					foreach( MissionParam.eID mid in elem.m_MissionIDList ){
						if( mid != MissionParam.eID.eInvalid ){
							if( this.m_MissionSuccessDictionary.ContainsKey( (int)mid ) ){
								if( m_MissionSuccessDictionary[ (int)mid ] < (int)eSuccessState.eWaitComplete ){
									// クリアしていないミッションが含まれているので
									bCPUClear = false ;
								}
							}
							// 1回でもミッション条件を参照しているので、検索対象であることをbJuedgeに残す
							bJudged = true;
						}
					}
					// A blocked mission stays eNotStart and is retried on the next call. Next
					// comes the weekday rule: m_DayArray is indexed by DayOfWeek, Sunday 0 to
					// Saturday 6, so on a Wednesday element 3 must be true.
					if( bCPUClear == false ) {
						continue ;
					}
					
					// まだ受諾状態でないので期日を確認
					if( elem.m_bUseDay ){
						// 期間限定有り
						if( !elem.m_DayArray[ (int)LocalClock.GetNowTime().DayOfWeek ] ){
							// 期日外なので受容できない
							continue;
						}
					}


					// 探索条件クリアで開始できるミッションは、探索を開放していない状態だと開始しないようにしておく
					// (条件ミッションクリアで探索は最終的に開くので必ず発生する)
					if( GlobalData.GetInstance().IsSearchOpen() ) {
						// With search open, each listed search ID must be open and the main
						// tutorial finished; the first failure logs, stops the loop and holds the
						// mission back. With search closed, only missions whose condition is
						// clearing a search are held back, and the search ID list is not checked.
						bCPUClear = true;
						SearchManager search_mgr = UserDataManager.Instance.GetSearchManager();
						foreach( SearchParam.eID searchId in elem.m_SearchIDList ) {
							if( searchId != SearchParam.eID.eInvalid ) {
								if( search_mgr.IsOpenSearch( searchId ) == false  || TutorialMainManager.IsEndMainTutorial() == false ) {
									Debug.Log( "NotOpen search_id:" + searchId );
									bCPUClear = false ;
									break ;
								}
								// 1回でもミッション条件を参照しているので、検索対象であることをbJuedgeに残す
								bJudged = true;
							}
						}
						if( bCPUClear == false ) {
							continue ;
						}
					} else {
						// 探索が解放されていない間は探索クリア条件のミッションを開始しない
						if( elem.m_ConditionID == (int)MissionParam.eCondition.eID_clearSearch ) {
							bCPUClear = false ;
						}

						if( !bCPUClear ) {
							continue ;
						}
					}
					// 受注状態に移行
					this.m_MissionSuccessDictionary[ (int)key ] = (int)eSuccessState.eStarted ;
					
					// A new progress entry starts with its counters at their defaults. A
					// non-negative m_TimeLimit makes it timed, with the end at now plus that many
					// seconds: 3600 gives one hour. A limit of 0 ends at once, so the next
					// JudgeTimeOver, including the one inside Clear, times it out.
					MissionData new_mdata = new MissionData( ( MissionParam.eID )key );
					new_mdata.m_Data.m_bTimeLimit = elem.m_TimeLimit >= 0 ;
					if( new_mdata.m_Data.m_bTimeLimit ) {
						new_mdata.m_Data.m_MissionEndDate = LocalClock.GetNowTime().AddSeconds( (double)elem.m_TimeLimit ) ;
					} else {
						// An untimed mission still gets the current time as its end date.
						// JudgeTimeOver and GetTimeLimitedMission ignore it because m_bTimeLimit
						// is false.
						new_mdata.m_Data.m_MissionEndDate = LocalClock.GetNowTime() ;
					}

					// Only acts for missions whose condition is eID_cleardCPU; for others it
					// returns at once.
					this.AddCpuRecordData( new_mdata );
					
					if( this.isEnableCondition( elem ) ){
						bJudged = true ;
					}
					// From here SeachMissionData finds this entry, which the counter and judge
					// passes rely on.
					this.m_ForwardingMissionData.Add( new_mdata );

					// テーブルで表示が許可されていて、受注可能な状態＆受注可能になった通知を許可している
					if( elem.m_bDispFlg ) {
						// A displayable mission is announced only if bJudged is set or it needs a
						// level above 1. Example: a level-1 mission with no prerequisites, no
						// search IDs and no ID link becomes eStarted without being announced.
						if( bJudged || elem.m_ConditionLv > 1 ) {
							this.m_AddedMissionList.Add( (MissionParam.eID)key ) ;
						}
					}
				}
			}
		}
	}
	
	/**
	 * ミッションが受注可能通知の対象となる条件かどうか調べる 
	 */
	private bool isEnableCondition( MissionParam.Element elem ) {
		// Only the ID-link condition makes a mission announceable on its own; a null element
		// returns false.
		if( elem != null ) {
			if( elem.m_ConditionID == (int)MissionParam.eCondition.eID_linkRalbenorID ) {
				// ID連携のミッションが含まれている
				return( true );
			}
		}
		 
		return( false );
	}
	 
	
	

	/**
	 * ミッション開始時用CPU対戦保存データを保持
	 */
	private void AddCpuRecordData(MissionData data) {
		// Creates at most one CPU battle record per mission ID in the battle data manager's list;
		// an existing record for the ID is left untouched.
		bool newFlg = true;

		//キー検索
		MissionParam.Element missionDatas = MissionParam.Get(data.GetID());
		if(missionDatas == null) {
			return;
		}

		if(missionDatas.m_ConditionID != (int)MissionParam.eCondition.eID_cleardCPU) {
			return;
		}

		//データのあるなしの検索
		foreach(StartedBattleMissionStructure vmission in UserDataManager.Instance.GetBattleDataManager().cpuRecordList) {
			if(vmission.m_missionID == (int)data.GetID()) {
				newFlg = false;
				break;
			}
		}

		//データがあるなら入らない
		if(!newFlg) {
			return;
		}

		//CPU用配列作成
		int vCountID = 0;
		StartedBattleMissionStructure vrecord = new StartedBattleMissionStructure();

		//CPU初期化データ供給
		vrecord.m_missionID = (int)data.GetID();
		// Ten fixed slots. The allowed battle IDs are copied in order and unused slots stay 0,
		// which CheckClearCpuMission reads as empty. A list with more than ten IDs throws
		// IndexOutOfRangeException.
		vrecord.m_battleID = new int[10];
		foreach(int vint in missionDatas.m_ClearCPUBattleIDList) {
			vrecord.m_battleID[vCountID++] = vint;
		}

		// Target slots: 0 joins, 1 wins, 2 kills, 3 m_BattleDefeatArcher, 4 m_BattleDefeatLancer,
		// 5 m_BattleDefeatCavalry, 6 m_BattleDefeatGanner and 9 m_BattleUseSkill; slots 7 and 8
		// stay 0. These positions must match the switch in CheckClearCpuMission, which reads the
		// battle record column by slot index.
		vrecord.m_clearcount = new int[10];
		if(missionDatas.m_BattleJoin > 0) {
			vrecord.m_clearcount[0] = missionDatas.m_BattleJoin;
		}

		if(missionDatas.m_BattleWin > 0) {
			vrecord.m_clearcount[1] = missionDatas.m_BattleWin;
		}

		if(missionDatas.m_BattleDefeatUnit > 0) {
			vrecord.m_clearcount[2] = missionDatas.m_BattleDefeatUnit;
		}

		if(missionDatas.m_BattleDefeatArcher > 0) {
			vrecord.m_clearcount[3] = missionDatas.m_BattleDefeatArcher;
		}

		if(missionDatas.m_BattleDefeatLancer > 0) {
			vrecord.m_clearcount[4] = missionDatas.m_BattleDefeatLancer;
		}

		if(missionDatas.m_BattleDefeatCavalry > 0) {
			vrecord.m_clearcount[5] = missionDatas.m_BattleDefeatCavalry;
		}

		if(missionDatas.m_BattleDefeatGanner > 0) {
			vrecord.m_clearcount[6] = missionDatas.m_BattleDefeatGanner;
		}

		if(missionDatas.m_BattleUseSkill > 0) {
			vrecord.m_clearcount[9] = missionDatas.m_BattleUseSkill;
		}

		//数値系は全て初期化
		vrecord.m_count = new int[10];
		vrecord.m_clear = false;

		//登録
		UserDataManager.Instance.GetBattleDataManager().cpuRecordList.Add(vrecord);
	}

	/**
	 * ミッション開始時用CPU対戦保存データを除去
	 */
	private void RemoveCpuRecordData(MissionParam.eID id) {
		//キー検索
		MissionParam.Element missionDatas = MissionParam.Get(id);
		// Mirrors AddCpuRecordData: only eID_cleardCPU missions have a record to remove.
		if(missionDatas == null) {
			return;
		}

		if(missionDatas.m_ConditionID != (int)MissionParam.eCondition.eID_cleardCPU) {
			return;
		}

		//データ有無検索
		int vdata = -1;
		List<StartedBattleMissionStructure> vlist = UserDataManager.Instance.GetBattleDataManager().cpuRecordList;
		for(int i = 0; i < vlist.Count; i++) {
			if(vlist[i].m_missionID == (int)id) {
				vdata = i;
				break;
			}
		}

		//除去
		if(vdata != -1) {
			UserDataManager.Instance.GetBattleDataManager().cpuRecordList.RemoveAt(vdata);
		}
	}

	
	/**
	 * 指定したミッションを条件達成状態にする
	 */
	private void Clear( MissionParam.eID id ){
		// eInvalid is ignored. Because the state must be eStarted, repeated calls for the same ID
		// in one loop (once per matching card or building) act only on the first call.
		if( id == MissionParam.eID.eInvalid ){
			return;
		}

		// 受諾中の条件なら以下の処理を継続
		if( this.m_MissionSuccessDictionary[ ( int )id ] != (int)eSuccessState.eStarted ){
			return;
		}

		// クリア判定を開始

		// 時限ミッションの期限切れをチェック
		if( this.JudgeTimeOver( id ) == true ){
			// 時限ミッション有効期限が切れていたら、ここでクリア処理中断
			return;
		}

		// ミッション完了状態に移行
		this.m_MissionSuccessDictionary[ ( int )id ] = ( int )eSuccessState.eWaitComplete ;

		// 受諾中リストから探して退場させる
		for( int i = 0; i < this.m_ForwardingMissionData.Count; i++  ){
			if( this.m_ForwardingMissionData[ i ].GetID() == id ){
				this.m_ForwardingMissionData.RemoveAt( i );
				break;
			}
		}
		
		// 受注可能だけど伝えていない通知を発信するリストから退場させる
		if( this.m_AddedMissionList.Contains( id ) ) {
			this.m_AddedMissionList.Remove( id );
		}
		
		// クリア到達通知を出す
		this.m_CleardMissionQueue.Enqueue( id );

		// 新たに追加されるミッションを捜す
		this.CreateMissionList();

		// 検索条件が絡んでいる可能性があるので再判定する
		UserDataManager.Instance.GetSearchManager().CreateSearchDataList() ;
	}

	/**
	 * 指定したミッションがタイムアウト判定を受けたかどうかを返す
	 */
	private bool JudgeTimeOver( MissionParam.eID id ){
		// Returns true only when it has just moved the mission to eTimeOver; every other case
		// returns false and changes nothing.
		if( id == MissionParam.eID.eInvalid ){
			return false;
		}

		// 受注中のミッションでなければ処理中断
		if( this.m_MissionSuccessDictionary[ ( int )id ] != (int)eSuccessState.eStarted ) {
			return false;
		}

		// Only the first entry with this ID is examined. Example: end 12:00 and now 12:00 times
		// out, because the test is >=. A started mission with no entry returns false.
		for( int i = 0; i < this.m_ForwardingMissionData.Count; i++  ){
			if( this.m_ForwardingMissionData[ i ].GetID() == id ){
				if( this.m_ForwardingMissionData[ i ].m_Data.m_bTimeLimit ){
					if( LocalClock.GetNowTime() >= this.m_ForwardingMissionData[ i ].m_Data.m_MissionEndDate ){

						// 期限切れを検知したら状態をかえる
						this.m_MissionSuccessDictionary[ ( int )id ] = ( int )eSuccessState.eTimeOver ;
						
						// 転送データからも退場させる
						this.m_ForwardingMissionData.RemoveAt( i );

						//ミッション開始時用CPU対戦情報を抹消
						this.RemoveCpuRecordData( id );

						// 期限切れ判定だった
						return true;
					}
				} else {
					// 制限時間が無い -> 期限切れになることもないので検索終了
					return false;
				}
				break;
			}
		}

		return false ;
	}

	/**
	 * 曜日違いの削除
	 */
	private bool CheckDay( MissionParam.eID id ){
		// Returns true when it reset the mission; states eWaitComplete and above, and missions
		// without a weekday rule, return false.
		if( id == MissionParam.eID.eInvalid ){
			return false;
		}

		// すでにクリアしている状態なら以下の処理を中断
		if( this.m_MissionSuccessDictionary[ ( int )id ] >= (int)eSuccessState.eWaitComplete ){
			return false;
		}

		MissionParam.Element elem = MissionParam.Get( id );
		if( elem == null ) {
			return false;
		}
		
		if( elem.m_bUseDay ){
			// 期間限定有り
			if( !elem.m_DayArray[ ( int )LocalClock.GetNowTime().DayOfWeek ] ){
				// 期日外なので再受注可能にする

				// 転送データからも退場させる
				MissionData data = SeachMissionData( id );
				// The reset discards progress, so the mission starts afresh on an allowed day when
				// CreateMissionList restarts it.
				if( data != null ) {
					this.m_ForwardingMissionData.Remove( data );
				}
					
				// 状態を戻す
				this.m_MissionSuccessDictionary[ ( int )id ] = ( int )eSuccessState.eNotStart ;

				//ミッション開始時用CPU対戦情報を抹消
				this.RemoveCpuRecordData( id );

				// この時点で終了
				return true ;
			}
		}
		return false ;
	}
	
	/**
	 * 指定したミッションが達成したとユーザーに認知された場合 
	 */
	public void Compleate( MissionParam.eID id ) {
		// SNSつきシェアか報酬受け取りを求める状態にする
		this.m_MissionSuccessDictionary[ ( int )id ] = ( int )eSuccessState.eConplete ;
		
		// 未通知キューを巡回して、発見したら退場させる
		if( this.m_CleardMissionQueue.Contains( id ) == true ) {
			// Queue has no Remove, so it is rebuilt: every copy of this ID is dropped and the
			// other IDs keep their order.
			MissionParam.eID[] oldArray = this.m_CleardMissionQueue.ToArray();
			this.m_CleardMissionQueue.Clear();

			// 未通告でなくなったものを除いて再格納する
			foreach( MissionParam.eID old_id in oldArray ){
				if( old_id != id ){
					this.m_CleardMissionQueue.Enqueue( old_id );
				}
			}
		}
	}
	
	/**
	 * 指定したミッションの報酬を受け取ったと認識した場合 
	 */
	public void GetReward( MissionParam.eID id ) {
		// SNSつきシェアを求める状態にする
		this.m_MissionSuccessDictionary[ ( int )id ] = ( int )eSuccessState.eWaitSNS ;
	}

	/**
	 * ミッションのシェアボタンクリック時にツイッターを選択した場合
	 */
	public void UseTwitter( MissionParam.eID id ) {
		// From eWaitSNS a Twitter share leaves Facebook pending; from any other state it ends the
		// mission. So reward, Twitter, then Facebook ends at eEnd, and two Twitter shares in a row
		// also end it.
		if( this.m_MissionSuccessDictionary[ ( int )id ] == (int)eSuccessState.eWaitSNS ){
			this.m_MissionSuccessDictionary[ ( int )id ] = ( int )eSuccessState.eWaitFaceBook ;
		} else {
			this.End( id );
		}
	}

	/**
	 * ミッションのシェアボタンクリック時にフェイスブックを選択した場合 
	 */
	public void UseFaceBook( MissionParam.eID id ) {
		// Mirror of UseTwitter: from eWaitSNS a Facebook share leaves Twitter pending, otherwise
		// it ends the mission.
		if( this.m_MissionSuccessDictionary[ ( int )id ] == (int)eSuccessState.eWaitSNS ){
			this.m_MissionSuccessDictionary[ ( int )id ] = ( int )eSuccessState.eWaitTwitter ;
		} else {
			this.End( id );
		}
	}

	/**
	 * ミッションの完了を確認した
	 */
	public void End( MissionParam.eID id ) {
		// Sets eEnd unconditionally, the last state a mission reaches.
		this.m_MissionSuccessDictionary[ ( int )id ] = ( int )eSuccessState.eEnd ;
	}
	
	
	/**
	 * 条件の達成状態を確認する
	 */
	public void RegularJudge() {
		
		// Polls the conditions that are judged from current game state rather than counted from
		// events; only eStarted missions are checked.
		List<int> KeyList = this.GetKeyList();
		
		foreach( int key in KeyList ){
			// ミッションの発行状態でなければ処理中断
			if( this.m_MissionSuccessDictionary[ key ] != (int)eSuccessState.eStarted ) {
				continue;
			}
			
			MissionParam.Element elem = MissionParam.Get( ( MissionParam.eID )key );
			if( elem == null ) {
				continue ;
			}
				switch( elem.m_ConditionID ){
				//街に指定した建物が一定数○○建築している
				case (int)MissionParam.eCondition.eID_buildBuildingNum:
					// The ID and count lists pair up by index. Example: IDs [12, 0] with counts
					// [3, 5] need three buildings with spec ID 12 at level m_BuildingLv or above;
					// the 0 entry is ignored. An empty list clears at once.
					bool getClear = true;
					for( int i = 0; i < elem.m_BuildingIDList.Count; i++ ){
						if( elem.m_BuildingIDList[ i ] > 0 ){
							if( CountBuildingNumByID( elem.m_BuildingIDList[ i ], elem.m_BuildingLv ) < elem.m_BuildingNumList[ i ] ){
								getClear = false;
							}
						}
					}
					if( getClear ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				
				//街に指定した種類の建物が一定数○○建築している
				case (int)MissionParam.eCondition.eID_buildCooperation:
				case (int)MissionParam.eCondition.eID_buildPaddy:
				case (int)MissionParam.eCondition.eID_buildPlant:
				case (int)MissionParam.eCondition.eID_buildBarleyField:
				case (int)MissionParam.eCondition.eID_buildStore:
				case (int)MissionParam.eCondition.eID_buildCommerce:
				case (int)MissionParam.eCondition.eID_buildSpecial:
				case (int)MissionParam.eCondition.eID_buildField:
				case (int)MissionParam.eCondition.eID_buildFieldNum:
				case (int)MissionParam.eCondition.eID_buildCastle:
				case (int)MissionParam.eCondition.eID_buildBuildingNum2:
				case (int)MissionParam.eCondition.eID_buildMeal:
				case (int)MissionParam.eCondition.eID_buildStoneWall:
				case (int)MissionParam.eCondition.eID_buildHedge:
				case (int)MissionParam.eCondition.eID_buildRoad:
				case (int)MissionParam.eCondition.eID_buildWatercourse:
				case (int)MissionParam.eCondition.eID_buildRake:
				case (int)MissionParam.eCondition.eID_buildEvent1:
				case (int)MissionParam.eCondition.eID_buildEvent2:
				case (int)MissionParam.eCondition.eID_buildEvent3:
				case (int)MissionParam.eCondition.eID_buildEvent4:
				case (int)MissionParam.eCondition.eID_buildEvent5:
				case (int)MissionParam.eCondition.eID_buildEvent6:
				case (int)MissionParam.eCondition.eID_buildEvent7:
				case (int)MissionParam.eCondition.eID_buildEvent8:
				case (int)MissionParam.eCondition.eID_buildEvent9:
				case (int)MissionParam.eCondition.eID_buildEvent10:
					// One combined check serves all these conditions. Every Judge helper returns
					// true when its target is 0 or less, so only categories with positive targets
					// matter, and all of them must pass. The background and party-effect counts
					// are compared directly, without that shortcut.
					bool clear = true;
					
					// 協力施設
					if( !this.JudgeCooperBuildingNum( elem, elem.m_BuildingCooplation ) ){
						clear = false;
					}
					// 稲田
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.ePaddy, elem.m_BuildingPaddy ) ){
						clear = false;
					}
					// 植樹
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eTree, elem.m_BuildingTree ) ){
						clear = false;
					}
					// 麦畑
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eFarm, elem.m_BuildingFarm ) ){
						clear = false;
					}
					// 蔵
					if( !this.JudgeBuildingNumByItem( elem, BuildingParam.eBuildingItem.eStore, elem.m_BuildingStore ) ){
						clear = false;
					}
					// 城
					if( !this.JudgeBuildingNumByItem( elem, BuildingParam.eBuildingItem.eCastle, elem.m_buildingCastle ) ){
						clear = false;
					}
					// 商店
					if( !this.JudgeBuildingNumByItem( elem, BuildingParam.eBuildingItem.eCommerce, elem.m_BuildingCommerce ) ){
						clear = false;
					}
					// 飾り緑
					if( !this.JudgeBuildingNumByItem( elem, BuildingParam.eBuildingItem.eDecoration, elem.m_BuildingDecorate ) ){
						clear = false;
					}
					// 特殊飾り
					if( !this.JudgeBuildingNumByItem( elem, BuildingParam.eBuildingItem.eSpecial, elem.m_BuildingSpecial ) ){
						clear = false;
					}
					// 背景
					if( UserDataManager.Instance.GetBGManager().GetOwnBGNum() < elem.m_BuildingBG ){
						clear = false;
					}
					// 稲穂
					if( !this.JudgeBuildingNumByItem( elem, BuildingParam.eBuildingItem.eMeal, elem.m_BuildingMeal ) ){
						clear = false;
					}
					// パーティエフェクト
					if( UserDataManager.Instance.GetBGManager().GetOwnEffectNum() < elem.m_BuildingDirection ){
						clear = false;
					}
					// 植え込み
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eHedge, elem.m_BuildingHedge ) ){
						clear = false;
					}
					// 石垣
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eStoneWall, elem.m_BuildingStoneWall ) ){
						clear = false;
					}
					// 道路
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eRoad, elem.m_BuildingRoad ) ){
						clear = false;
					}
					// 小川
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eWatercourse, elem.m_BuildingWaterCourse ) ){
						clear = false;
					}
					// 囲い垣根
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eRake, elem.m_BuildingRake ) ){
						clear = false;
					}
					// 年中行事飾り1
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eEvent1, elem.m_BuildingEvent1 ) ){
						clear = false;
					}
					// 年中行事飾り2
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eEvent2, elem.m_BuildingEvent2 ) ){
						clear = false;
					}
					// 年中行事飾り3
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eEvent3, elem.m_BuildingEvent3 ) ){
						clear = false;
					}
					// 年中行事飾り4
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eEvent4, elem.m_BuildingEvent4 ) ){
						clear = false;
					}
					// 年中行事飾り5
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eEvent5, elem.m_BuildingEvent5 ) ){
						clear = false;
					}
					// 年中行事飾り6
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eEvent6, elem.m_BuildingEvent6 ) ){
						clear = false;
					}
					// 年中行事飾り7
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eEvent7, elem.m_BuildingEvent7 ) ){
						clear = false;
					}
					// 年中行事飾り8
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eEvent8, elem.m_BuildingEvent8 ) ){
						clear = false;
					}
					// 年中行事飾り9
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eEvent9, elem.m_BuildingEvent9 ) ){
						clear = false;
					}
					// 年中行事飾り10
					if( !this.JudgeBuildingNumByClass( elem, BuildingParam.eBuildingClass.eEvent10, elem.m_BuildingEvent10 ) ){
						clear = false;
					}
					if( clear ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				
				//特定の建物○○を建築している
				case (int)MissionParam.eCondition.eID_bulidFacility:
					// Any finished building in any castle manager at the required level or above
					// clears the mission, if its spec ID matches the first listed ID or that ID is
					// 0 or less. Later matches call Clear again, but only the first acts.
					for( int i = 0; i < UserDataManager.Instance.GetCastleDataManagerCount(); i++ ) {
						
						BuildingData[] array = UserDataManager.Instance.GetCastleDataManager( i ).GetBuildingDataArray();
						
						foreach( BuildingData data in array ){
							// 建築済みでなければ処理中断
							if( data.state == BUILDING_STATE_WORKING ){
								continue;
							}
							
							BuildingParam.Element buildingElem = BuildingParam.Get( data.GetID() );
							if( buildingElem.m_BuildingLv >= elem.m_BuildingLv ){
								if( elem.m_BuildingIDList[ 0 ] <= 0 || elem.m_BuildingIDList[ 0 ] == data.buildingSpecID ){
									Clear( ( MissionParam.eID )key );
								}
							}
						}
					}
					break;
				
				//特定の食事スペース施設を○○建築している
				case (int)MissionParam.eCondition.eID_bulidMealFacility:
					// Same scan, matching any finished building whose item category is meal
					// instead of a spec ID.
					for( int i = 0; i < UserDataManager.Instance.GetCastleDataManagerCount(); i++ ) {
						
						BuildingData[] array = UserDataManager.Instance.GetCastleDataManager( i ).GetBuildingDataArray();
						
						foreach( BuildingData data in array ){
							// 建築済みでなければ処理中断
							if( data.state == BUILDING_STATE_WORKING ){
								continue;
							}
							
							BuildingParam.Element buildingElem = BuildingParam.Get( data.GetID() );
							if( buildingElem.m_BuildingLv >= elem.m_BuildingLv && 
							   buildingElem.m_Item == BuildingParam.eBuildingItem.eMeal ){
								Clear( ( MissionParam.eID )key );
							}
						}
					}
					break;
				
				//特定の商店を○○建築している
				case (int)MissionParam.eCondition.eID_bulidCommerceFacility:
					// Same scan for the commerce item category.
					for( int i = 0; i < UserDataManager.Instance.GetCastleDataManagerCount(); i++ ) {
						
						BuildingData[] array = UserDataManager.Instance.GetCastleDataManager( i ).GetBuildingDataArray();
						
						foreach( BuildingData data in array ){
							// 建築済みでなければ処理中断
							if( data.state == BUILDING_STATE_WORKING ){
								continue;
							}
							
							BuildingParam.Element buildingElem = BuildingParam.Get( data.GetID() );
							if( buildingElem.m_BuildingLv >= elem.m_BuildingLv && 
							   buildingElem.m_Item == BuildingParam.eBuildingItem.eCommerce ){
								Clear( ( MissionParam.eID )key );
							}
						}
					}
					break;
				
				//特定の飾り建物を○○建築している
				case (int)MissionParam.eCondition.eID_bulidDecoraFacility:
					// Same scan for the decoration item category.
					for( int i = 0; i < UserDataManager.Instance.GetCastleDataManagerCount(); i++ ) {
						
						BuildingData[] array = UserDataManager.Instance.GetCastleDataManager( i ).GetBuildingDataArray();
						
						foreach( BuildingData data in array ){
							// 建築済みでなければ処理中断
							if( data.state == BUILDING_STATE_WORKING ){
								continue;
							}
							BuildingParam.Element buildingElem = BuildingParam.Get( data.GetID() );
							if( buildingElem.m_BuildingLv >= elem.m_BuildingLv && 
							   buildingElem.m_Item == BuildingParam.eBuildingItem.eDecoration ){
								Clear( ( MissionParam.eID )key );
							}
						}
					}
					break;
				case (int)MissionParam.eCondition.eID_buildingNum:
					// CountBuildingNum leaves out buildings still under construction or
					// demolition.
					if( this.CountBuildingNum() >= elem.m_TotalBuildingNum ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				case (int)MissionParam.eCondition.eID_mealCurr:
					// The currency value is cast to int before the comparison.
					int nKome = ( int )UserDataManager.Instance.GetPlayerDataManager().kome ;
					if( nKome >= elem.m_ParamMeal ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				case (int)MissionParam.eCondition.eID_zeniCurr:
					int nZeni = ( int )UserDataManager.Instance.GetPlayerDataManager().zeni;
					if( nZeni >= elem.m_ParamCommerce ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				case (int)MissionParam.eCondition.eID_ownCardNum:
					int cardNum = UserDataManager.Instance.GetCardManager().GetCardNum() ;
					if( cardNum >= elem.m_CardNum ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				case (int)MissionParam.eCondition.eID_cardLevel:
					CardData[] cards = UserDataManager.Instance.GetCardManager().GetAllCardArray() ;
					// Any single card at or above the required level is enough.
					foreach( CardData card in cards ){
						if( card.lv >= elem.m_CardLv ){
							Clear( ( MissionParam.eID )key );
						}
					}
					break;
				case (int)MissionParam.eCondition.eID_limitBrakeNum:
					if( UserDataManager.Instance.GetPlayerDataManager().limitBreakCount >= elem.m_CardLimitBreakNum ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				case (int)MissionParam.eCondition.eID_setUnitAttribute:
					// Judged per unit: one unit that contains every listed card item and rarity
					// clears the mission. Entries with an item ID of 0 or less always pass.
					foreach( CardData[] dataArray in UserDataManager.Instance.GetPlayerDataManager().unitDataArray ) {
						bool cardClear = true;
						foreach( MissionParam.CardElem cardElem in elem.m_CardList ){
							if( !this.JudgeContainsCardIDOfArray( cardElem.m_CardItem, cardElem.m_CardRarity, dataArray ) ){
								cardClear = false ;
							}
						}
						if( cardClear ){
							Clear( ( MissionParam.eID )key );
						}
					}
					
					break;
				case (int)MissionParam.eCondition.eID_setUnitFaimly:
					// A unit counts only if it is non-null, has at least six slots, and every slot
					// holds a card with a parameter entry, the required family and a non-zero
					// managementID. Example: six matching cards where one has managementID 0 fail.
					// The flag is reset after each unit, so one passing unit is enough.
					bool buildPartyClear = true ;
					
					foreach( CardData[] dataArray in UserDataManager.Instance.GetPlayerDataManager().unitDataArray ) {
						if( dataArray == null ) {
							buildPartyClear = false;
						} else if( dataArray.Length < 6 ) {
							buildPartyClear = false;
						}
						
						for( int ci = 0 ; dataArray != null && ci < dataArray.Length ; ci++ ) {
							// 全員が指定した兵科か確認する
							if( dataArray[ ci ] != null ) {
								CardParam.Element cp = CardParam.Get(dataArray[ ci ].cardID);
								if( cp != null && cp.m_Family1 != elem.m_CardFamily ){
									buildPartyClear = false;
								} else if( cp == null || dataArray[ ci ].managementID == 0 ){
									buildPartyClear = false;
								}
							} else {
								buildPartyClear = false;
							}
						}
						
						
						if( buildPartyClear ) {
							Clear( ( MissionParam.eID )key );
						}
						buildPartyClear = true ;
					}
					break;
				case (int)MissionParam.eCondition.eID_haveFriendNum:
					if( CountFriendNum() >= elem.m_FriendNum ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				case (int)MissionParam.eCondition.eID_visitFriendNum:
					// Per-mission counter that OnUseIIneButton raises only while this mission is
					// started.
					MissionData data1 = SeachMissionData( ( MissionParam.eID )key );
					int val1 = data1.GetData( MissionParam.eColumn.e_FriendGood );
					if( val1 >= elem.m_FriendGoodNum ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				case (int)MissionParam.eCondition.eID_totalFriendNum:
					// Reads the eInvalid totals entry, which counts every use of the button
					// regardless of mission.
					MissionData data5 = SeachMissionData( MissionParam.eID.eInvalid );
					int val5 = data5.GetData( MissionParam.eColumn.e_FriendGood );
					if( val5 >= elem.m_FriendGoodNum ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				case (int)MissionParam.eCondition.eID_clear1PvP:
					// OnBattleResult stores this record after each PvP battle; it stays null
					// before the first one, so the mission waits.
					RDHTypes.BattleRecord battleRecord1 = GlobalData.GetInstance().battleRecord ;
					if( battleRecord1 != null && elem.m_BattleJoin <= battleRecord1.count ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				case (int)MissionParam.eCondition.eID_winPvP:
					RDHTypes.BattleRecord battleRecord2 = GlobalData.GetInstance().battleRecord ;
					if( battleRecord2 != null && elem.m_BattleWin <= battleRecord2.win ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				case (int)MissionParam.eCondition.eID_winUnitPvP:
					RDHTypes.BattleRecord battleRecord = GlobalData.GetInstance().battleRecord ;
					if( battleRecord != null && elem.m_BattleDefeatUnit <= battleRecord.kill ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定の県のエリアにチェックインした
				case (int)MissionParam.eCondition.eID_checkInArea:
					// Every area of the prefecture below SPECIAL_AREA_ID_MIN must have been
					// visited. Example: areas 101, 102 and 10001 need only the first two. An empty
					// area list clears at once.
					List<AreaParam.eID> areaList = AreaParam.GetIDListByPrefID( elem.m_LocationPrefID ) ;
					bool get_flag = true ;
					foreach( AreaParam.eID aid in areaList ) {
						if( ( int )aid >= SPECIAL_AREA_ID_MIN ) {
							// 特殊エリアIDは無視
							continue ;
						}
						if( UserDataManager.Instance.GetLocationManager().IsGoneArea( aid ) == false ) {
							get_flag = false ;
						}
					}
					if( get_flag ) {
						Clear( ( MissionParam.eID )key ) ;
					}
					break;
				// 特定のエリアにチェックインした
				case (int)MissionParam.eCondition.eID_checkInAreas:
					bool get_flags = true ;
					// eInvalid entries pad the list and are skipped; all other listed areas must
					// have been visited.
					foreach( AreaParam.eID aid in elem.m_LocationAreaIDList ) {
						if( aid != AreaParam.eID.eInvalid ) {
							if( UserDataManager.Instance.GetLocationManager().IsGoneArea( aid ) == false ) {
								get_flags = false ;
							}
						}
					}
					if( get_flags ) {
						Clear( ( MissionParam.eID )key ) ;
					}
					break;
				// 歩行距離がXXを超えた
				case (int)MissionParam.eCondition.eID_totalMovement:
					// The stored total is divided by 1000 before it is compared with the target.
					if( GlobalData.GetInstance().playerGet.totalMovement / 1000 >= elem.m_LocationTotalMove ){
						Clear( ( MissionParam.eID )key ) ;
					}
					break;
				// 特定の地区にチェックインした
				case (int)MissionParam.eCondition.eID_checkInDistrict:
					List<AreaParam.eID> districtList = AreaParam.GetIDListByDistrictID( elem.m_LocationDistrict ) ;
					bool get_flag2 = true ;
					foreach( AreaParam.eID aid in districtList ) {
						if( ( int )aid >= SPECIAL_AREA_ID_MIN ) {
							// 特殊エリアIDは無視
							continue ;
						}
						if( UserDataManager.Instance.GetLocationManager().IsGoneArea( aid ) == false ) {
							get_flag2 = false ;
						}
					}
					if( get_flag2 ) {
						Clear( ( MissionParam.eID )key ) ;
					}
					break;
				case (int)MissionParam.eCondition.eID_checkInCount:
					// Per-mission check-in count, raised by OnUseLocation while the mission is
					// started.
					MissionData locationData4 = SeachMissionData( ( MissionParam.eID )key ) ;
					int count = locationData4.GetData( MissionParam.eColumn.e_LocatonCheckInCount ) ;
					if( count >= elem.m_LocationCheckInCount ) {
						Clear( ( MissionParam.eID )key ) ;
					}
					break;
				case (int)MissionParam.eCondition.eID_totalMovement10:
					MissionData locationData5 = SeachMissionData( ( MissionParam.eID )key ) ;
					// Integer division: 2999 stored gives 2, so a target of 3 needs 3000.
					int move5 = locationData5.GetData( MissionParam.eColumn.e_LocationTotalMove ) ;
					if( ( move5 / 1000 ) >= elem.m_LocationTotalMove ){
						Clear( ( MissionParam.eID )key ) ;
					}
					break;
				case (int)MissionParam.eCondition.eID_totalArea:
					// Uses the totals entry, so every OnUseLocation call since the entry was
					// created counts.
					MissionData locationData6 = SeachMissionData( MissionParam.eID.eInvalid ) ;
					int count6 = locationData6.GetData( MissionParam.eColumn.e_LocatonCheckInCount ) ;
					if( count6 >= elem.m_LocationCheckInCount ) {
						Clear( ( MissionParam.eID )key ) ;
					}
					break;
				// IDの連携が有効になっている
				case (int)MissionParam.eCondition.eID_linkRalbenorID:
					if( SystemDataManager.Instance.IsEnableRalbenorID() ) {
						Clear( ( MissionParam.eID )key ) ;
					}
					break;
				}
				
		}
	}
	
	
	/**
	 * 特定の建物○○を建築しているかカウントする
	 */
	public int CountBuildingNum(){
		// Counts buildings in every castle manager, skipping any in BUILDING_STATE_WORKING.
		int num = 0 ;
		for( int i = 0; i < UserDataManager.Instance.GetCastleDataManagerCount(); i++ ) {
			
			BuildingData[] array = UserDataManager.Instance.GetCastleDataManager( i ).GetBuildingDataArray();
			
			foreach( BuildingData data in array ){
				// 解体&建築中でなければカウントする
				if( data.GetDataRaw().state != BUILDING_STATE_WORKING ){
					num ++ ;
				}
			}
		}

		return num ;
	}
	
	/// <summary>
	/// Counts finished buildings whose spec ID equals id and whose parameter level is lv or higher.
	/// </summary>
	public int CountBuildingNumByID( int id, int lv ){
		int num = 0 ;
		for( int i = 0; i < UserDataManager.Instance.GetCastleDataManagerCount(); i++ ) {
			
			BuildingData[] array = UserDataManager.Instance.GetCastleDataManager( i ).GetBuildingDataArray();
			
			foreach( BuildingData data in array ){
				// 解体中でなければ以下の処理を続ける
				BuildingParam.Element param = BuildingParam.Get( data.GetID() );
				if( data.GetDataRaw().state != BUILDING_STATE_WORKING &&
				   data.buildingSpecID == id && param.m_BuildingLv >= lv ){
					num ++ ;
				}
			}
		}
		return num ;
	}
	
	/**
	 * 特定の協力建物○○を建築しているかカウントする
	 */
	public int CountCooperBuildingNum(){
		// Any finished building with a non-zero m_Cooperation counts.
		int num = 0 ;
		for( int i = 0; i < UserDataManager.Instance.GetCastleDataManagerCount(); i++ ) {
			BuildingData[] array = UserDataManager.Instance.GetCastleDataManager( i ).GetBuildingDataArray();
			foreach( BuildingData data in array ){
				if( data.GetDataRaw().state != BUILDING_STATE_WORKING ){
					BuildingParam.Element param = BuildingParam.Get( data.GetID() );
					if( param.m_Cooperation != 0 ){
						num ++ ;
					}
				}
			}
		}
		return num ;
	}
	
	/**
	 * 特定のカテゴリ建物を何個建築しているかカウントする
	 */
	public int CountBuildingNumByItem( BuildingParam.eBuildingItem item ){
		// Finished buildings whose parameter item category equals item.
		int num = 0 ;
		for( int i = 0; i < UserDataManager.Instance.GetCastleDataManagerCount(); i++ ) {
			BuildingData[] array = UserDataManager.Instance.GetCastleDataManager( i ).GetBuildingDataArray();
			foreach( BuildingData data in array ){
				if( data.GetDataRaw().state != BUILDING_STATE_WORKING ){
					BuildingParam.Element param = BuildingParam.Get( data.GetID() );
					if( param.m_Item == item ){
						num ++ ;
					}
				}
			}
		}
		return num ;
	}
	
	/**
	 * 特定のグループ建物を何個建築しているかカウントする
	 */
	public int CountBuildingNumByClass( BuildingParam.eBuildingClass cls ){
		// Finished buildings whose parameter class equals cls; buildings with no parameter entry
		// are skipped.
		int num = 0 ;
		for( int i = 0; i < UserDataManager.Instance.GetCastleDataManagerCount(); i++ ) {
			BuildingData[] array = UserDataManager.Instance.GetCastleDataManager( i ).GetBuildingDataArray();
			foreach( BuildingData data in array ){
				if( data.GetDataRaw().state != BUILDING_STATE_WORKING ){
					BuildingParam.Element param = BuildingParam.Get( data.GetID() );
					if( param != null && param.m_Class == cls ){
						num ++ ;
					}
				}
			}
		}
		return num ;
	}
	
	/**
	 * フレンド数を返す
	 */
	public int CountFriendNum(){
		// Only friendships in FRIEND_STATE_NORMAL count.
		int num = 0 ;
		List<RDHTypes.Friendship> list = GlobalData.GetInstance().friendList;
		foreach( RDHTypes.Friendship friend in list ) {
			//ステートが通常のフレンド状態ならフレンド判定
			if(friend.state == FRIEND_STATE_NORMAL) {
				num ++ ;	
			}
		}

		return num ;
	}
	
	/**
	 * 指定ミッションのCPU対戦の対象数とクリア済み数を数える
	 */
 	public int CountClearCpuMission( MissionParam.Element elem , out int num ) {
		// num receives how many positive battle IDs the mission lists, and the return value is how
		// many of those are cleared. The clear flags are indexed by ID minus one. Example: IDs [3,
		// 7, 0] give num 2 and check flags 2 and 6. With no positive IDs both are 0, so
		// eID_clear1CPU clears at once.
		int fight_num = 0 ;
		int clear_num = 0 ;
		bool[] list = UserDataManager.Instance.GetPlayerDataManager().cpuBattleClear ;

		if( elem != null ) {
			foreach( int id in elem.m_ClearCPUBattleIDList ) {
				if( id > 0 ) {
					fight_num ++ ;
					if( list[ id-1 ] ) {
						clear_num ++ ;
					}
				}
			}
		}
		num = fight_num ;

		return clear_num ;
	}
	
	private void CheckClearCpuMission(MissionParam.Element elem, RDHBattleGetresult rdh, int key, bool vsCPU) {
		// Works on an array snapshot. Because Clear can start other missions through
		// CreateMissionList and add records to the live list, the list is rebuilt from this
		// snapshot at the end.
		StartedBattleMissionStructure[] vmissions = UserDataManager.Instance.GetBattleDataManager().cpuRecordList.ToArray();
		for(int i = 0; i < vmissions.Length; i++) {

			//クリア状態はスルー
			if(vmissions[i].m_clear) {
				continue;
			}

			//IDが違うならスルー
			if(vmissions[i].m_missionID != key) {
				continue;
			}

			//バトルID判定
			bool vjudge = false;
			int vterm = 0;
			int vmarkNum = 0;
			// One pass over the ten slots: a match on rdh.fieldId makes the battle eligible, vterm
			// counts empty battle slots and vmarkNum counts positive targets.
			for(int j = 0; j < 10; j++) {
				if(rdh.fieldId == vmissions[i].m_battleID[j]) {
					vjudge = true;
				} else if(vmissions[i].m_battleID[j] == 0) {
					vterm ++;
				}
				
				//検索カウント用
				if(vmissions[i].m_clearcount[j] > 0) {
					vmarkNum ++;
				} 
			}
			//クリアIDがすべて0なら無条件で合格、それ以外はCPU戦でなければ不合格
			if(vterm == 10) {
				vjudge = true;
			} else if(!vsCPU) {
				vjudge = false;
			}

			//バトルIDがマッチしないのでスルー
			if(!vjudge) {
				continue;
			}
			
			//判定開始
			int vmark = 0;
			// This battle's record: a CPU battle's result holds it in total_record (CalcTotalRecord), a
			// server's in record, whose total_record is the player's running totals.
			RDHTypes.BattleRecord vrecord = vsCPU ? rdh.total_record : rdh.record;
			// Each positive target adds to a running count and is met once that count reaches its
			// target. Slots 7 and 8 have no case, so their counts never grow.
			for(int j = 0; j < 10; j++) {
				if(vmissions[i].m_clearcount[j] > 0) {
					switch(j) {
					// Each slot adds the matching column of this battle's record.
					case 0:
						vmissions[i].m_count[j] += vrecord.count;
						break;
					case 1:
						vmissions[i].m_count[j] += vrecord.win;
						break;
					case 2:
						vmissions[i].m_count[j] += vrecord.kill;
						break;
					case 3:
						vmissions[i].m_count[j] += vrecord.archerKill;
						break;
					case 4:
						vmissions[i].m_count[j] += vrecord.spearKill;
						break;
					case 5:
						vmissions[i].m_count[j] += vrecord.horseKill;
						break;
					case 6:
						vmissions[i].m_count[j] += vrecord.gunKill;
						break;
					case 9:
						vmissions[i].m_count[j] += vrecord.skill;
						break;
			}

					//内容を判定、クリア
					if(vmissions[i].m_count[j] >= vmissions[i].m_clearcount[j]) {
						vmark ++;
					}
				}
			}

			//クリアしたのでフラグを立てる
			if(vmark >= vmarkNum) {
				vmissions[i].m_clear = true;
				this.Clear((MissionParam.eID)key);
				break;
			}
		}

		//条件を達成しているものの除去を行う
		List<StartedBattleMissionStructure> vlistClear = new List<StartedBattleMissionStructure>();
		// Snapshot records that are still open stay, including their updated counts; cleared
		// records and mission IDs of 0 or less are dropped.
		foreach(StartedBattleMissionStructure vlist in vmissions) {
			if(!vlist.m_clear && vlist.m_missionID > 0) {
				vlistClear.Add(vlist);
			}
		}
		// Records added to the live list during this call, which are not in the snapshot, are kept
		// as well.
		foreach(StartedBattleMissionStructure vnew in UserDataManager.Instance.GetBattleDataManager().cpuRecordList) {
			bool vfound = false;
			foreach(StartedBattleMissionStructure vold in vmissions) {
				if(vold.m_missionID == vnew.m_missionID) {
					vfound = true;
					break;
				}
			}
			if(!vfound && vnew.m_missionID > 0) {
				vlistClear.Add(vnew);
			}
		}
		UserDataManager.Instance.GetBattleDataManager().cpuRecordList = vlistClear;
	}

	/**
	 * 特定の協力建物○○を特定数建築しているか
	 */
	public bool JudgeCooperBuildingNum( MissionParam.Element elem, int destNum ){
		// 必要な個数の指定がなければ常に満たしていると判定する
		if( destNum <= 0 ){
			// A target of 0 or less means the category is not required. elem is not read.
			return true;
		}
		
		// 判定ミッションの建物
		int nowNum = this.CountCooperBuildingNum();
		return nowNum >= destNum ;
	}
	
	/**
	 * 特定のカテゴリ建物を何種類建築しているか
	 */
	public bool JudgeBuildingNumByItem( MissionParam.Element elem, BuildingParam.eBuildingItem item, int destNum ){
		// 必要な個数の指定がなければ常に満たしていると判定する
		if( destNum <= 0 ){
			return true;
		}
	
		int nowNum = this.CountBuildingNumByItem( item );
		return nowNum >= destNum ;
	}
	
	/**
	 * 特定のグループ建物を何種類建築しているか
	 */
	public bool JudgeBuildingNumByClass( MissionParam.Element elem, BuildingParam.eBuildingClass cls, int destNum ){
		// 必要な個数の指定がなければ常に満たしていると判定する
		if( destNum <= 0 ){
			return true;
		}
	
		int nowNum = this.CountBuildingNumByClass( cls );
		return nowNum >= destNum ;
	}
	
	/**
	 * カードIDを含むデータがあるかを返す
	 */
	public bool JudgeContainsCardIDOfArray( int itemID, int rarity, CardData[] dataArray ){
		if( itemID <= 0 ) {
			return true ;
		}
		
		foreach( CardData data in dataArray ){
			// Null slots in a unit are skipped, and the first card that matches returns true.
			if( data == null ) {
				continue ;
			}
			if( rarity < 0 ) {
				// Card IDs pack the item and the rarity as item*1000+rarity. For example, 12003 is
				// item 12 with rarity 3. A negative rarity matches any rarity, and an itemID of 0
				// or less (padding) counts as always contained.
				if( ( int )data.cardID / 1000 == itemID ){
					return true;
				}
			} else {
				if( ( int )data.cardID / 1000 == itemID && ( int )data.cardID % 1000 == rarity ){
					return true;
				}
				
			}
		}
		return false;
	}

	/**
	 * 建築物の造成イベントを設定し、判定に回す
	 * @param[in] obj 建築物オブジェクト
	 */
	public void OnEndBuild( BuildingObject obj ){
		// Only records the build; missions are judged later, when CheckBuildEnd runs.
		this.addBuildEnd( obj.GetID() );
	}
	
	/**
	 * 建築物の解体イベントを設定し、判定に回す
	 */
	public void OnEndBuildingDestroy(){
		// Counters rise for all started destroy missions before any is judged. A mission started
		// by a Clear in the second pass therefore does not count this demolition.
		List<int> KeyList = this.GetKeyList();
		
		// 解体数で達成状況が変更される条件を処理して先に走らせる
		foreach( int key in KeyList ) {
			if( this.m_MissionSuccessDictionary[ key ] != (int)eSuccessState.eStarted ) {
				continue;
			}
			
			MissionParam.Element elem = MissionParam.Get( ( MissionParam.eID )key );
			if( elem == null ) {
				continue ;
			}
			switch( elem.m_ConditionID ){
			// 建物を特定数解体した
			case (int)MissionParam.eCondition.eID_destroyBuildingNum:
				MissionData buildData = SeachMissionData( ( MissionParam.eID )key );
				buildData.IncrementData( MissionParam.eColumn.e_TotalBuildingNum, 1 ) ;
				break;
			}
		}

		// 通常の処理を実施
		foreach( int key in KeyList ) {
			// ミッションの発行状態でなければ処理中断
			if( this.m_MissionSuccessDictionary[ key ] != (int)eSuccessState.eStarted ) {
				continue;
			}
			
			MissionParam.Element elem = MissionParam.Get( ( MissionParam.eID )key );
			if( elem == null ) {
				continue ;
			}
			
			// 建物を特定数解体した
			switch( elem.m_ConditionID ){
			case (int)MissionParam.eCondition.eID_destroyBuildingNum:
				MissionData buildData = SeachMissionData( ( MissionParam.eID )key );
				int totalNum = buildData.GetData( MissionParam.eColumn.e_TotalBuildingNum );
				if( totalNum >= elem.m_TotalBuildingNum ){
					// 指定数に達したので、ミッション達成状態へ移行
					Clear( ( MissionParam.eID )key );
				}
				break;
			}
		}
	}
	 
	/**
	 * バトル終了時イベントを設定し、判定に回す
	 * @param rdh バトル結果
	 * @param vsCPU CPU戦ならtrue
	 */
	public void OnBattleResult( RDHBattleGetresult rdh, bool vsCPU ){

		// After PvP the cumulative record is cached for RegularJudge's PvP conditions. CPU battles
		// leave the cache alone.
		List<int> KeyList = this.GetKeyList();

		// 対人戦終了時の戦績レコードを保存
		if( !vsCPU ) {
			GlobalData.GetInstance().battleRecord = rdh.total_record ;
		}
		
		foreach( int key in KeyList ) {
			// ミッションの発行状態でなければ処理中断
			if( this.m_MissionSuccessDictionary[ key ] != (int)eSuccessState.eStarted ) {
				continue;
			}
			
			MissionParam.Element elem = MissionParam.Get( ( MissionParam.eID )key );
			if( elem == null ) {
				continue ;
			}
			
			// Joins, wins and total kills are compared against total_record, a running total; the
			// other PvP conditions use record, so their targets must be reached in one battle.
			// Example: a target of 5 spear kills is not met by 3 kills in each of two battles.
			switch( elem.m_ConditionID ){
			// PvPバトル参加
			case (int)MissionParam.eCondition.eID_clear1PvP:
				if( vsCPU ) {
					break ;
				}
				if( rdh.total_record != null && elem.m_BattleJoin <= rdh.total_record.count ){
					Clear( ( MissionParam.eID )key );
				}
				break;
			// PvPバトル勝利
			case (int)MissionParam.eCondition.eID_winPvP:
				if( vsCPU ) {
					break ;
				}
				if( rdh.total_record != null && elem.m_BattleWin <= rdh.total_record.win ){
					Clear( ( MissionParam.eID )key );
				}
				break;
			// PvPバトルで1対1勝利
			case (int)MissionParam.eCondition.eID_win1To1PvP:
				if( vsCPU ) {
					break ;
				}
				if( rdh.record != null && elem.m_BattleDefeatOne <= rdh.record.kill ){
					Clear( ( MissionParam.eID )key );
				}
				break;
			// PvPバトル槍部隊を倒した
			case (int)MissionParam.eCondition.eID_winSpearPvP:
				if( vsCPU ) {
					break ;
				}
				if( rdh.record != null && elem.m_BattleDefeatLancer <= rdh.record.spearKill ){
					Clear( ( MissionParam.eID )key );
				}
				break;
			// PvPバトル銃部隊を倒した
			case (int)MissionParam.eCondition.eID_winShotPvP:
				if( vsCPU ) {
					break ;
				}
				if( rdh.record != null && elem.m_BattleDefeatGanner <= rdh.record.gunKill ){
					Clear( ( MissionParam.eID )key );
				}
				break;
			// PvPバトル弓部隊を倒した
			case (int)MissionParam.eCondition.eID_winBowPvP:
				if( vsCPU ) {
					break ;
				}
				if( rdh.record != null && elem.m_BattleDefeatArcher <= rdh.record.archerKill ){
					Clear( ( MissionParam.eID )key );
				}
				break;
			// PvPバトルで騎馬部隊を倒した
			case (int)MissionParam.eCondition.eID_winHorsePvP:
				if( vsCPU ) {
					break ;
				}
				if( rdh.record != null && elem.m_BattleDefeatCavalry <= rdh.record.horseKill ){
					Clear( ( MissionParam.eID )key );
				}
				break;
			// PvPバトルで指定した合計数の部隊を倒した
			case (int)MissionParam.eCondition.eID_winUnitPvP:
				if( vsCPU ) {
					break ;
				}
				if( rdh.total_record != null && elem.m_BattleDefeatUnit <= rdh.total_record.kill ){
					Clear( ( MissionParam.eID )key );
				}
				break;
			// PvPバトルで厩舎を建てた
			case (int)MissionParam.eCondition.eID_buildTowerPvP:
				if( vsCPU ) {
					break ;
				}
				if( rdh.record != null && elem.m_BattleBuildTower <= rdh.record.towerBuild ){
					Clear( ( MissionParam.eID )key );
				}
				break;
			// PvPバトルで厩舎を壊した
			case (int)MissionParam.eCondition.eID_destroyTowerPvP:
				if( vsCPU ) {
					break ;
				}
				if( rdh.record != null && elem.m_BattleDestroyTower <= rdh.record.towerKill ){
					Clear( ( MissionParam.eID )key );
				}
				break;
			// PvPバトルで特技を発動した
			case (int)MissionParam.eCondition.eID_useSkillPvP:
				if( vsCPU ) {
					break ;
				}
				if( rdh.record != null && elem.m_BattleUseSkill <= rdh.record.skill ){
					Clear( ( MissionParam.eID )key );
				}
				break;
			// CPUバトル勝利
			case (int)MissionParam.eCondition.eID_clear1CPU:
				if( !vsCPU ) {
					break ;
				}
				int cpuVal1 = 0;
				// Clears once every listed CPU battle is cleared.
				int cleardCnt1 = this.CountClearCpuMission( elem, out cpuVal1 );
				if( cpuVal1 == cleardCnt1 ){
					Clear( ( MissionParam.eID )key );
				}
				break;
			// ミッション開始後のCPUバトル戦績
			case (int)MissionParam.eCondition.eID_cleardCPU:
				// Judged from this battle's result and the record kept since the mission started.
				this.CheckClearCpuMission( elem, rdh, key, vsCPU );
				break;
			}
		}
	}

	/**
	 * 歩いた距離分メーター進んだ 
	 */
	public void OnUseLocation( int movement ) {
		// 探索のチェックイン回数は移動ミッションと同じ数値を流用する
		MissionData rootData = SeachMissionData( MissionParam.eID.eInvalid ) ;
		// The totals entry gains one check-in per call, whatever the movement.
		rootData.IncrementData( MissionParam.eColumn.e_LocatonCheckInCount, 1 ) ;

		List<int> KeyList = this.GetKeyList();

		// Counters are raised for every started mission before the judge pass below. A mission
		// started by a Clear there does not count this move.
		foreach( int key in KeyList ) {
			// ミッションの発行状態でなければ処理中断
			if( this.m_MissionSuccessDictionary[ key ] != (int)eSuccessState.eStarted ) {
				continue;
			}

			MissionParam.Element elem = MissionParam.Get( ( MissionParam.eID )key ) ;
			if( elem == null ) {
				continue ;
			}
			switch( elem.m_ConditionID ){
			// チェックイン回数を足し込む
			case (int)MissionParam.eCondition.eID_checkInCount:
				MissionData locationData3 = SeachMissionData( ( MissionParam.eID )key ) ;
				locationData3.IncrementData( MissionParam.eColumn.e_LocatonCheckInCount, 1 ) ;
				break;
			// 使用した移動力を足し込む
			case (int)MissionParam.eCondition.eID_totalMovement10:
				MissionData locationData2 = SeachMissionData( ( MissionParam.eID )key ) ;
				// Movement is stored raw; the judge divides by 1000.
				locationData2.IncrementData( MissionParam.eColumn.e_LocationTotalMove, movement ) ;
				break;
			}
		}

		// The judge pass repeats RegularJudge's location checks so they are decided right after
		// the move.
		foreach( int key in KeyList ) {
			// ミッションの発行状態でなければ処理中断
			if( this.m_MissionSuccessDictionary[ key ] != (int)eSuccessState.eStarted ) {
				continue;
			}
			
			MissionParam.Element elem = MissionParam.Get( ( MissionParam.eID )key );
			if( elem == null ) {
				continue ;
			}
			switch( elem.m_ConditionID ){
			// 特定の場所にチェックインした
			case (int)MissionParam.eCondition.eID_checkInLocation:
				break;
			// 特定の県のエリアにチェックインした
			case (int)MissionParam.eCondition.eID_checkInArea:
				List<AreaParam.eID> areaList = AreaParam.GetIDListByPrefID( elem.m_LocationPrefID ) ;
				bool get_flag = true ;
				foreach( AreaParam.eID aid in areaList ) {
					if( ( int )aid >= SPECIAL_AREA_ID_MIN ) {
						// 特殊エリアIDは無視
						continue ;
					}
					if( UserDataManager.Instance.GetLocationManager().IsGoneArea( aid ) == false ) {
						get_flag = false ;
					}
				}
				if( get_flag ) {
					Clear( ( MissionParam.eID )key ) ;
				}
				break;
			// 特定のエリアにチェックインした
			case (int)MissionParam.eCondition.eID_checkInAreas:
				bool get_flags = true ;
				foreach( AreaParam.eID aid in elem.m_LocationAreaIDList ) {
					if( aid != AreaParam.eID.eInvalid ) {
						if( UserDataManager.Instance.GetLocationManager().IsGoneArea( aid ) == false ) {
							get_flags = false ;
						}
					}
				}
				if( get_flags ) {
					Clear( ( MissionParam.eID )key ) ;
				}
				break;
			// 歩行距離がXXを超えた
			case (int)MissionParam.eCondition.eID_totalMovement:
				if( GlobalData.GetInstance().playerGet.totalMovement / 1000 >= elem.m_LocationTotalMove ){
					Clear( ( MissionParam.eID )key ) ;
				}
				break;
			// 特定の地区にチェックインした
			case (int)MissionParam.eCondition.eID_checkInDistrict:
				List<AreaParam.eID> districtList = AreaParam.GetIDListByDistrictID( elem.m_LocationDistrict ) ;
				bool get_flag2 = true ;
				foreach( AreaParam.eID aid in districtList ) {
					if( ( int )aid >= SPECIAL_AREA_ID_MIN ) {
						// 特殊エリアIDは無視
						continue ;
					}
					if( UserDataManager.Instance.GetLocationManager().IsGoneArea( aid ) == false ) {
						get_flag2 = false ;
					}
				}
				if( get_flag2 ) {
					Clear( ( MissionParam.eID )key ) ;
				}
				break;
			case (int)MissionParam.eCondition.eID_checkInCount:
				MissionData locationData4 = SeachMissionData( ( MissionParam.eID )key ) ;
				int count = locationData4.GetData( MissionParam.eColumn.e_LocatonCheckInCount ) ;
				if( count >= elem.m_LocationCheckInCount ) {
					Clear( ( MissionParam.eID )key ) ;
				}
				break;
				
			case (int)MissionParam.eCondition.eID_totalMovement10:
				MissionData locationData5 = SeachMissionData( ( MissionParam.eID )key ) ;
				int val5 = locationData5.GetData( MissionParam.eColumn.e_LocationTotalMove );
				if ((val5 / 1000) >= elem.m_LocationTotalMove) {
					Clear( ( MissionParam.eID )key ) ;
				}
				break;
			case (int)MissionParam.eCondition.eID_totalArea:
				MissionData locationData6 = SeachMissionData( MissionParam.eID.eInvalid ) ;
				int count6 = locationData6.GetData( MissionParam.eColumn.e_LocatonCheckInCount ) ;
				if( count6 >= elem.m_LocationCheckInCount ) {
					Clear( ( MissionParam.eID )key ) ;
				}
				break;
			}
		}
	}

	/**
	 * 「いいねボタン」使用時に呼ばれる
	 */
	public void OnUseIIneButton() {
		// The totals entry counts every press; per-mission counters count only presses made while
		// that mission is started.
		MissionData rootData = SeachMissionData( MissionParam.eID.eInvalid ) ;
		rootData.IncrementData( MissionParam.eColumn.e_FriendGood, 1 ) ;

		// いいねボタンを押すことで、いいねが必要な総数が同時に都度増えていく
		List<int> KeyList = this.GetKeyList();

		foreach( int key in KeyList ) {
			// ミッションの発行状態でなければ処理中断
			if( this.m_MissionSuccessDictionary[ key ] != (int)eSuccessState.eStarted ) {
				continue;
			}
			
			MissionParam.Element elem = MissionParam.Get( ( MissionParam.eID )key );
			if( elem == null ) {
				continue ;
			}
			switch( elem.m_ConditionID ){
			case (int)MissionParam.eCondition.eID_visitFriendNum:
				MissionData data = SeachMissionData( ( MissionParam.eID )key );
				data.IncrementData( MissionParam.eColumn.e_FriendGood, 1 );
				break;
			}
		}

		// Judged only after all counters have risen, as in the other event handlers.
		foreach( int key in KeyList ) {
			// ミッションの発行状態でなければ処理中断
			if( this.m_MissionSuccessDictionary[ key ] != (int)eSuccessState.eStarted ) {
				continue;
			}
			
			
			MissionParam.Element elem = MissionParam.Get( ( MissionParam.eID )key );
			if( elem == null ) {
				continue ;
			}
			switch( elem.m_ConditionID ){
			case (int)MissionParam.eCondition.eID_visitFriendNum:
				MissionData data1 = SeachMissionData( ( MissionParam.eID )key );
				int val1 = data1.GetData( MissionParam.eColumn.e_FriendGood );
				if( val1 >= elem.m_FriendGoodNum ){
					Clear( ( MissionParam.eID )key );
				}
				break;
			case (int)MissionParam.eCondition.eID_totalFriendNum:
				MissionData data5 = SeachMissionData( MissionParam.eID.eInvalid );
				int val5 = data5.GetData( MissionParam.eColumn.e_FriendGood );
				if( val5 >= elem.m_FriendGoodNum ){
					Clear( ( MissionParam.eID )key );
				}
				break;
			}
		}
	}
	 
	/**
	 * 探索クリア時に呼ばれる。
	 * 探索開放状態かどうかで、その後の処理を分ける
	 */
	public void OnClearSearch() {
		// 探索が開いている場合は、オープン直後ではないので、実行する
		if( GlobalData.GetInstance().IsSearchOpen() ) {
			// Nothing is judged while search is closed.
			List<int> KeyList = this.GetKeyList();

			foreach( int key in KeyList ) {
				// ミッションの発行状態でなければ処理中断
				if( this.m_MissionSuccessDictionary[ key ] != (int)eSuccessState.eStarted ) {
					continue;
				}
				
				MissionParam.Element elem = MissionParam.Get( ( MissionParam.eID )key );
				if( elem == null ) {
					continue ;
				}

				switch( elem.m_ConditionID ) {
				case (int)MissionParam.eCondition.eID_clearSearch:
					bool isClearSearch = true ;
					SearchManager search_mgr = UserDataManager.Instance.GetSearchManager();

					// Every listed search ID above 0 must be cleared; the first one that is not
					// stops the loop. A list with no positive IDs clears the mission.
					foreach( SearchParam.eID searchId in elem.m_ClearSearchIDList ) {
						// 条件に含まれていて、クリアしていない場合
						if( ( int )searchId > 0 ) {
							if( search_mgr.IsClearSearch( searchId ) == false ) {
								isClearSearch = false ;
								break ;
							}
						}
					}

					// 見つかったのでクリアにする
					if( isClearSearch ) {
						Clear( ( MissionParam.eID )key );
					}
					break;
				}
			}
		}
	}
	 


	/**
	 * 達成判定に必要な補助関数を収めているデータを取得する
	 * @param[in] id 取り出すデータのミッションID
	 */
	public MissionData SeachMissionData( MissionParam.eID id ){
		// 受注状隊で転送予約リストからデータ検索
		for( int i = 0; i < this.m_ForwardingMissionData.Count; i++  ){
			// Linear scan that returns the first entry with the ID. It returns null for missions
			// that are not started, and eInvalid returns the totals entry.
			MissionData data = this.m_ForwardingMissionData[ i ];
			if( data.GetID() == id ){
				// 取り出して終了
				return data;
			}
		}

		return null ;
	}

	/**
	 * 指定したミッションの受注状況から制限時間を調べる
	 * @return 制限時間が付属していた場合はtrue
	 */
	public bool GetTimeLimit( MissionParam.eID id, out DateTime date ) {
		// Not started or untimed gives false and default(DateTime), whose value callers must not
		// use.
		MissionData data = SeachMissionData( id );
		if( data == null || data.m_Data.m_bTimeLimit == false ) {
			// 現在受注していないミッションやタイムリミットなしの場合は指定日時を適当にエラー値を作る
			date = new DateTime();
			return false ;
		} else {
			// 期限を返却
			date = data.m_Data.m_MissionEndDate ;
			return true ;
		}
	}

	/**
	 * 受注中のうち最も近い期限のミッションIDを返す
	 * @return 見つからなければMissionParam.eID.eInvalid
	 */
	public MissionParam.eID GetTimeLimitedMission() {
		// Picks the earliest end date that is still in the future among timed missions. Ended
		// missions are skipped, and on a tie the entry earlier in the list wins.
		DateTime endDate = DateTime.MaxValue ;
		MissionParam.eID endMission = MissionParam.eID.eInvalid ;
		foreach( MissionData data in this.m_ForwardingMissionData ) {
			if( data.m_Data.m_bTimeLimit && data.m_Data.m_MissionEndDate > LocalClock.GetNowTime() && data.m_Data.m_MissionEndDate < endDate ) {
				endDate = data.m_Data.m_MissionEndDate ;
				endMission = data.GetID() ;
			}
		}

		return endMission ;
	}

	/// <summary>
	/// Rewrites counters in place in every entry, the totals entry included. It adds friend count
	/// into good count, zeroes visits, and zeroes the unused meal column. Running it twice adds the
	/// same amounts again.
	/// </summary>
	public void SaveDataRepare_1_1_2() {
		List<MissionData> array = this.m_ForwardingMissionData;
		foreach( MissionData mData in array ) {
			// フレンド人数をグッドに上書き
			int friend_num = mData.GetData( MissionParam.eColumn.e_FriendNum ) ;
			int friend_good = mData.GetData( MissionParam.eColumn.e_FriendGood ) ;
			mData.SetData( MissionParam.eColumn.e_FriendGood, friend_good + friend_num ) ;

			// フレンド訪問回数をクリアする
			mData.SetData( MissionParam.eColumn.e_FriendVisit, 0 ) ;

			// 探索ミッションに限りチェックインを移動に置き換える
			if( mData.GetID() != MissionParam.eID.eInvalid ) {
				// Only per-mission entries fold movement into the check-in count and reset the
				// prefecture ID; the totals entry keeps both columns.
				int move = mData.GetData( MissionParam.eColumn.e_LocationTotalMove ) ;

				int checkin = mData.GetData( MissionParam.eColumn.e_LocatonCheckInCount) ;
				mData.SetData( MissionParam.eColumn.e_LocatonCheckInCount, checkin + move ) ;

				// 探索場所のIDも初期化しておく
				mData.SetData( MissionParam.eColumn.e_LocationPrefID, 0 ) ;
			}

			// 建物レベルによる加算を削除
			int buildLv = mData.GetData( MissionParam.eColumn.e_BuildingLv ) ;

			int buildTotal = mData.GetData( MissionParam.eColumn.e_TotalBuildingNum ) ;
			// This writes the sum into the building total column.
			mData.SetData( MissionParam.eColumn.e_TotalBuildingNum, buildTotal + buildLv ) ;

			// 未使用値を削除
			mData.SetData( MissionParam.eColumn.e_ParamMeal, 0 ) ;
		}
	}


	/**
	 * 建築物の造成イベントを設定し、判定に回す
	 * @param[in] eID 建築物ID
	 */
	private void addBuildEnd( BuildingParam.eID eID ) {
		// Counts builds per building ID until CheckBuildEnd runs. Example: the same ID built twice
		// gives 2.
		if( this.m_vBuildEndDictionary.ContainsKey( eID ) ) {
			this.m_vBuildEndDictionary[ eID ]++ ;
		} else {
			this.m_vBuildEndDictionary.Add( eID, 1 ) ;
		}
	}

	/**
	 * 建築物の造成イベントの設定を破棄する
	 */
	public void clearBuildEnd() {
		// Also runs at the end of CheckBuildEnd, so each recorded build is processed once.
		this.m_vBuildEndDictionary.Clear() ;
	}

	/**
	 * 建築物の造成完了のミッション判定を行う
	 */
	public void CheckBuildEnd() {

		// With nothing recorded it returns before RegularJudge, so that pass runs only when a
		// build was recorded.
		if( this.m_vBuildEndDictionary.Count == 0 ) {
			return ;
		}

		List<int> KeyList = this.GetKeyList() ;
		foreach( KeyValuePair<BuildingParam.eID, int> buildKeyValue in this.m_vBuildEndDictionary ) {

			// 建設物件を更新するイベント
			BuildingParam.Element buildingParam = BuildingParam.Get( buildKeyValue.Key );
			// num is the number of builds of this ID since the last check, and each matching
			// counter grows by that amount.
			int num = buildKeyValue.Value ;

			foreach( int key in KeyList ){
				if( this.m_MissionSuccessDictionary[ key ] != (int)eSuccessState.eStarted ) {
					continue;
				}

				MissionParam.Element elem = MissionParam.Get( ( MissionParam.eID )key );
				if( elem == null ) {
					continue ;
				}
				
				switch( elem.m_ConditionID ){
				// 特定のレベルで特定の建物を○○建築している
				case (int)MissionParam.eCondition.eID_bulidBuildingNum1:
						
					 // Only level-1 buildings count for these conditions.
					 if( buildingParam.m_BuildingLv == 1 ){
						// The recorded building ID is divided by 1000 (integer) and compared with
						// the first listed ID. Example: 12003 gives 12. A listed ID of 0 or less
						// accepts any building.
						if( elem.m_BuildingIDList[ 0 ] <= 0 || elem.m_BuildingIDList[ 0 ] == (int)buildKeyValue.Key / 1000 ){
							MissionData data1 = SeachMissionData( ( MissionParam.eID )key );
							data1.IncrementData( MissionParam.eColumn.e_BuildingNum1, num ) ;
						}
					}
					break;
				// 特定のレベルで協力施設を建築している
				case (int)MissionParam.eCondition.eID_AnyCooperation:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Cooperation != 0 ){
						MissionData data2 = SeachMissionData( ( MissionParam.eID )key );
						data2.IncrementData( MissionParam.eColumn.e_BuildingCooplation, num ) ;
					}
					break;
				// 特定のレベルで稲田を建築している
				case (int)MissionParam.eCondition.eID_AnyPaddy:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.ePaddy ){
						MissionData data3 = SeachMissionData( ( MissionParam.eID )key );
						data3.IncrementData( MissionParam.eColumn.e_BuildingPaggy, num ) ;
					}
					break;
				// 特定のレベルで植樹を建築している
				case (int)MissionParam.eCondition.eID_AnyPlant:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eTree ){
						MissionData data4 = SeachMissionData( ( MissionParam.eID )key );
						data4.IncrementData( MissionParam.eColumn.e_BuildingTree, num ) ;
					}
					break;
				// 特定のレベルで麦畑を建築している
				case (int)MissionParam.eCondition.eID_AnyBarleyField:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eFarm ){
						MissionData data5 = SeachMissionData( ( MissionParam.eID )key );
						data5.IncrementData( MissionParam.eColumn.e_BuildingFarm, num ) ;
					}
					break;
				// 特定のレベルで蔵タイプの施設を建築している
				case (int)MissionParam.eCondition.eID_AnyStore:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eStore ){
						MissionData data6 = SeachMissionData( ( MissionParam.eID )key );
						data6.IncrementData( MissionParam.eColumn.e_BuildingStore, num ) ;
					}
					break;
				// 特定のレベルで商店を建築している
				case (int)MissionParam.eCondition.eID_AnyCommerce:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Item == BuildingParam.eBuildingItem.eCommerce ){
						MissionData data7 = SeachMissionData( ( MissionParam.eID )key );
						data7.IncrementData( MissionParam.eColumn.e_BuildingCommerce, num ) ;
					}
					break;
				// 特定のレベルで特殊飾り施設を建築している
				case (int)MissionParam.eCondition.eID_AnySpecial:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Item == BuildingParam.eBuildingItem.eSpecial ){
						MissionData data8 = SeachMissionData( ( MissionParam.eID )key );
						data8.IncrementData( MissionParam.eColumn.e_BuildingSpecial, num ) ;
					}
					break;
				// 特定のレベルで飾り緑を建築している
				case (int)MissionParam.eCondition.eID_AnyField:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Item == BuildingParam.eBuildingItem.eDecoration ){
						MissionData data9 = SeachMissionData( ( MissionParam.eID )key );
						data9.IncrementData( MissionParam.eColumn.e_BuildingDecorate, num ) ;
					}
					break;
				// 特定のレベルで特定の飾りを建築している
				case (int)MissionParam.eCondition.eID_AnyFieldNum:
					// ミッションの情報では建物に依存しない珍しい処理をしているので何もしない
					break;
				// 特定のレベルで城を建築している
				case (int)MissionParam.eCondition.eID_AnyCastle:
					// This condition matches parameter class value 0.
					if( buildingParam.m_BuildingLv == 1 && ( int )buildingParam.m_Class == 0 ){
						MissionData data10 = SeachMissionData( ( MissionParam.eID )key );
						data10.IncrementData( MissionParam.eColumn.e_BuildingCastle, num ) ;
					}
					break;
				// 指定したレベルの特定の建物を○○建築している
				case (int)MissionParam.eCondition.eID_bulidBuildingNum2:
					// ミッションの情報では建物に依存しない珍しい処理をしているので何もしない
					break;
				// 特定のレベルで食事施設を建築している
				case (int)MissionParam.eCondition.eID_AnyMeal:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Item == BuildingParam.eBuildingItem.eMeal ){
						MissionData data11 = SeachMissionData( ( MissionParam.eID )key );
						data11.IncrementData( MissionParam.eColumn.e_BuildingMeal, num ) ;
					}
					break;
				// 特定のレベルで石垣を建築している
				case (int)MissionParam.eCondition.eID_AnyStoneWall:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eStoneWall ){
						MissionData data12 = SeachMissionData( ( MissionParam.eID )key );
						data12.IncrementData( MissionParam.eColumn.e_BuildingStoneWall, num ) ;
					}
					break;
				// 特定のレベルで植え込みを建築している
				case (int)MissionParam.eCondition.eID_AnyHedge:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eHedge ){
						MissionData data13 = SeachMissionData( ( MissionParam.eID )key );
						data13.IncrementData( MissionParam.eColumn.e_BuildingHedge, num ) ;
					}
					break;
				// 特定のレベルで道路を建築している
				case (int)MissionParam.eCondition.eID_AnyRoad:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eRoad ){
						MissionData data14 = SeachMissionData( ( MissionParam.eID )key );
						data14.IncrementData( MissionParam.eColumn.e_BuildingRoad, num ) ;
					}
					break;
				// 特定のレベルで小川を建築している
				case (int)MissionParam.eCondition.eID_AnyWatercourse:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eWatercourse ){
						MissionData data15 = SeachMissionData( ( MissionParam.eID )key );
						data15.IncrementData( MissionParam.eColumn.e_BuildingWaterCourse, num ) ;
					}
					break;
				// 特定のレベルで囲い垣根を建築している
				case (int)MissionParam.eCondition.eID_AnyRake:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eRake ){
						MissionData data16 = SeachMissionData( ( MissionParam.eID )key );
						data16.IncrementData( MissionParam.eColumn.e_BuildingRake, num ) ;
					}
					break;
				// 特定のレベルで年中行事飾り1を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent1:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eEvent1 ){
						MissionData data17 = SeachMissionData( ( MissionParam.eID )key );
						data17.IncrementData( MissionParam.eColumn.e_BuildingEvent1, num ) ;
					}
					break;
				// 特定のレベルで年中行事飾り2を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent2:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eEvent2 ){
						MissionData data18 = SeachMissionData( ( MissionParam.eID )key );
						data18.IncrementData( MissionParam.eColumn.e_BuildingEvent2, num ) ;
					}
					break;
				// 特定のレベルで年中行事飾り3を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent3:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eEvent3 ){
						MissionData data19 = SeachMissionData( ( MissionParam.eID )key );
						data19.IncrementData( MissionParam.eColumn.e_BuildingEvent3, num ) ;
					}
					break;
				// 特定のレベルで年中行事飾り4を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent4:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eEvent4 ){
						MissionData data20 = SeachMissionData( ( MissionParam.eID )key );
						data20.IncrementData( MissionParam.eColumn.e_BuildingEvent4, num ) ;
					}
					break;
				// 特定のレベルで年中行事飾り5を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent5:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eEvent5 ){
						MissionData data21 = SeachMissionData( ( MissionParam.eID )key );
						data21.IncrementData( MissionParam.eColumn.e_BuildingEvent5, num ) ;
					}
					break;
				// 特定のレベルで年中行事飾り6を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent6:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eEvent6 ){
						MissionData data22 = SeachMissionData( ( MissionParam.eID )key );
						data22.IncrementData( MissionParam.eColumn.e_BuildingEvent6, num ) ;
					}
					break;
				// 特定のレベルで年中行事飾り7を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent7:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eEvent7 ){
						MissionData data23 = SeachMissionData( ( MissionParam.eID )key );
						data23.IncrementData( MissionParam.eColumn.e_BuildingEvent7, num ) ;
					}
					break;
				// 特定のレベルで年中行事飾り8を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent8:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eEvent8 ){
						MissionData data24 = SeachMissionData( ( MissionParam.eID )key );
						data24.IncrementData( MissionParam.eColumn.e_BuildingEvent8, num ) ;
					}
					break;
				// 特定のレベルで年中行事飾り9を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent9:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eEvent9 ){
						MissionData data25 = SeachMissionData( ( MissionParam.eID )key );
						data25.IncrementData( MissionParam.eColumn.e_BuildingEvent9, num ) ;
					}
					break;
				// 特定のレベルで年中行事飾り10を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent10:
					if( buildingParam.m_BuildingLv == 1 && buildingParam.m_Class == BuildingParam.eBuildingClass.eEvent10 ){
						MissionData data26 = SeachMissionData( ( MissionParam.eID )key );
						data26.IncrementData( MissionParam.eColumn.e_BuildingEvent10, num ) ;
					}
					break;
				}
			}

			// Each building adds to one totals column, and the first branch that matches wins.
			// Example: a cooperation building counts only in the cooperation column, whatever its
			// class.
			MissionData totalData = SeachMissionData( MissionParam.eID.eInvalid ) ;

			if( buildingParam.m_Cooperation > 0 ) {
				totalData.IncrementData( MissionParam.eColumn.e_BuildingCooplation, num ) ;
			} else if( buildingParam.m_Class == BuildingParam.eBuildingClass.ePaddy ) {
				totalData.IncrementData( MissionParam.eColumn.e_BuildingTree, num ) ;
			} else if( buildingParam.m_Class == BuildingParam.eBuildingClass.eTree ) {
				totalData.IncrementData( MissionParam.eColumn.e_BuildingTree, num ) ;
			} else if( buildingParam.m_Class == BuildingParam.eBuildingClass.eFarm ) {
				totalData.IncrementData( MissionParam.eColumn.e_BuildingFarm, num ) ;
			} else if( buildingParam.m_Item == BuildingParam.eBuildingItem.eStore ) {
				totalData.IncrementData( MissionParam.eColumn.e_BuildingStore, num ) ;
			} else if( buildingParam.m_Item == BuildingParam.eBuildingItem.eCommerce ) {
				totalData.IncrementData( MissionParam.eColumn.e_BuildingCommerce, num ) ;
			} else if( buildingParam.m_Item == BuildingParam.eBuildingItem.eSpecial ) {
				totalData.IncrementData( MissionParam.eColumn.e_BuildingSpecial, num ) ;
			} else if( buildingParam.m_Item == BuildingParam.eBuildingItem.eDecoration ) {
				totalData.IncrementData( MissionParam.eColumn.e_BuildingDecorate, num ) ;
			}
		}

			
			// Judged after every recorded build has been counted, from the per-mission counters.
			foreach( int key in KeyList ) {
				// ミッションの発行状態でなければ処理中断
				if( this.m_MissionSuccessDictionary[ key ] != (int)eSuccessState.eStarted ) {
					continue;
				}
				
				MissionParam.Element elem = MissionParam.Get( ( MissionParam.eID )key );
				if( elem == null ) {
					continue ;
				}
				
				switch( elem.m_ConditionID ){
				// 特定のレベルで特定の建物を○○建築している
				case (int)MissionParam.eCondition.eID_bulidBuildingNum1:
					MissionData data1 = SeachMissionData( ( MissionParam.eID )key );
					int val1 = data1.GetData( MissionParam.eColumn.e_BuildingNum1 );
					// Only the first entry of the count list is used as the target.
					if( val1 >= elem.m_BuildingNumList[ 0 ] ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで協力施設を建築している
				case (int)MissionParam.eCondition.eID_AnyCooperation:
					MissionData data2 = SeachMissionData( ( MissionParam.eID )key );
					int val2 = data2.GetData( MissionParam.eColumn.e_BuildingCooplation );
					if( val2 >= elem.m_BuildingCooplation ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで稲田を建築している
				case (int)MissionParam.eCondition.eID_AnyPaddy:
					MissionData data3 = SeachMissionData( ( MissionParam.eID )key );
					int val3 = data3.GetData( MissionParam.eColumn.e_BuildingPaggy );
					if( val3 >= elem.m_BuildingPaddy ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで植樹を建築している
				case (int)MissionParam.eCondition.eID_AnyPlant:
					MissionData data4 = SeachMissionData( ( MissionParam.eID )key );
					int val4 = data4.GetData( MissionParam.eColumn.e_BuildingTree );
					if( val4 >= elem.m_BuildingTree ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで麦畑を建築している
				case (int)MissionParam.eCondition.eID_AnyBarleyField:
					MissionData data5 = SeachMissionData( ( MissionParam.eID )key );
					int val5 = data5.GetData( MissionParam.eColumn.e_BuildingFarm );
					if( val5 >= elem.m_BuildingFarm ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで蔵タイプの施設を建築している
				case (int)MissionParam.eCondition.eID_AnyStore:
					MissionData data6 = SeachMissionData( ( MissionParam.eID )key );
					int val6 = data6.GetData( MissionParam.eColumn.e_BuildingStore );
					if( val6 >= elem.m_BuildingStore ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで商店を建築している
				case (int)MissionParam.eCondition.eID_AnyCommerce:
					MissionData data7 = SeachMissionData( ( MissionParam.eID )key );
					int val7 = data7.GetData( MissionParam.eColumn.e_BuildingCommerce );
					if( val7 >= elem.m_BuildingCommerce ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで特殊飾り施設を建築している
				case (int)MissionParam.eCondition.eID_AnySpecial:
					MissionData data8 = SeachMissionData( ( MissionParam.eID )key );
					int val8 = data8.GetData( MissionParam.eColumn.e_BuildingSpecial );
					if( val8 >= elem.m_BuildingSpecial ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで飾り緑を建築している
				case (int)MissionParam.eCondition.eID_AnyField:
					MissionData data9 = SeachMissionData( ( MissionParam.eID )key );
					int val9 = data9.GetData( MissionParam.eColumn.e_BuildingDecorate );
					if( val9 >= elem.m_BuildingDecorate ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで特定の飾りを建築している
				case (int)MissionParam.eCondition.eID_AnyFieldNum:
					// ミッションの情報では建物に依存しない珍しい処理をしているので何もしない
					break;
				// 特定のレベルで城を建築している
				case (int)MissionParam.eCondition.eID_AnyCastle:
					MissionData data10 = SeachMissionData( ( MissionParam.eID )key );
					int val10 = data10.GetData( MissionParam.eColumn.e_BuildingCastle );
					if( val10 >= elem.m_buildingCastle ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 指定したレベルの特定の建物を○○建築している
				case (int)MissionParam.eCondition.eID_bulidBuildingNum2:
					// ミッションの情報では建物に依存しない珍しい処理をしているので何もしない
					break;
				// 特定のレベルで食事施設を建築している
				case (int)MissionParam.eCondition.eID_AnyMeal:
					MissionData data11 = SeachMissionData( ( MissionParam.eID )key );
					int val11 = data11.GetData( MissionParam.eColumn.e_BuildingMeal );
					if( val11 >= elem.m_BuildingMeal ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで石垣を建築している
				case (int)MissionParam.eCondition.eID_AnyStoneWall:
					MissionData data12 = SeachMissionData( ( MissionParam.eID )key );
					int val12 = data12.GetData( MissionParam.eColumn.e_BuildingStoneWall );
					if( val12 >= elem.m_BuildingStoneWall ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで植え込みを建築している
				case (int)MissionParam.eCondition.eID_AnyHedge:
					MissionData data13 = SeachMissionData( ( MissionParam.eID )key );
					int val13 = data13.GetData( MissionParam.eColumn.e_BuildingHedge );
					if( val13 >= elem.m_BuildingHedge ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで道路を建築している
				case (int)MissionParam.eCondition.eID_AnyRoad:
					MissionData data14 = SeachMissionData( ( MissionParam.eID )key );
					int val14 = data14.GetData( MissionParam.eColumn.e_BuildingRoad );
					if( val14 >= elem.m_BuildingRoad ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで小川を建築している
				case (int)MissionParam.eCondition.eID_AnyWatercourse:
					MissionData data15 = SeachMissionData( ( MissionParam.eID )key );
					int val15 = data15.GetData( MissionParam.eColumn.e_BuildingWaterCourse );
					if( val15 >= elem.m_BuildingWaterCourse ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで囲い垣根を建築している
				case (int)MissionParam.eCondition.eID_AnyRake:
					MissionData data16 = SeachMissionData( ( MissionParam.eID )key );
					int val16 = data16.GetData( MissionParam.eColumn.e_BuildingRake );
					if( val16 >= elem.m_BuildingRake ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで年中行事飾り1を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent1:
					MissionData data17 = SeachMissionData( ( MissionParam.eID )key );
					int val17 = data17.GetData( MissionParam.eColumn.e_BuildingEvent1 );
					if( val17 >= elem.m_BuildingEvent1 ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで年中行事飾り2を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent2:
					MissionData data18 = SeachMissionData( ( MissionParam.eID )key );
					int val18 = data18.GetData( MissionParam.eColumn.e_BuildingEvent2 );
					if( val18 >= elem.m_BuildingEvent2 ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで年中行事飾り3を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent3:
					MissionData data19 = SeachMissionData( ( MissionParam.eID )key );
					int val19 = data19.GetData( MissionParam.eColumn.e_BuildingEvent3 );
					if( val19 >= elem.m_BuildingEvent3 ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで年中行事飾り4を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent4:
					MissionData data20 = SeachMissionData( ( MissionParam.eID )key );
					int val20 = data20.GetData( MissionParam.eColumn.e_BuildingEvent4 );
					if( val20 >= elem.m_BuildingEvent4 ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで年中行事飾り5を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent5:
					MissionData data21 = SeachMissionData( ( MissionParam.eID )key );
					int val21 = data21.GetData( MissionParam.eColumn.e_BuildingEvent5 );
					if( val21 >= elem.m_BuildingEvent5 ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで年中行事飾り6を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent6:
					MissionData data22 = SeachMissionData( ( MissionParam.eID )key );
					int val22 = data22.GetData( MissionParam.eColumn.e_BuildingEvent6 );
					if( val22 >= elem.m_BuildingEvent6 ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで年中行事飾り7を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent7:
					MissionData data23 = SeachMissionData( ( MissionParam.eID )key );
					int val23 = data23.GetData( MissionParam.eColumn.e_BuildingEvent7 );
					if( val23 >= elem.m_BuildingEvent7 ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで年中行事飾り8を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent8:
					MissionData data24 = SeachMissionData( ( MissionParam.eID )key );
					int val24 = data24.GetData( MissionParam.eColumn.e_BuildingEvent8 );
					if( val24 >= elem.m_BuildingEvent8 ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで年中行事飾り9を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent9:
					MissionData data25 = SeachMissionData( ( MissionParam.eID )key );
					int val25 = data25.GetData( MissionParam.eColumn.e_BuildingEvent9 );
					if( val25 >= elem.m_BuildingEvent9 ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				// 特定のレベルで年中行事飾り10を建築している
				case (int)MissionParam.eCondition.eID_AnyEvent10:
					MissionData data26 = SeachMissionData( ( MissionParam.eID )key );
					int val26 = data26.GetData( MissionParam.eColumn.e_BuildingEvent10 );
					if( val26 >= elem.m_BuildingEvent10 ){
						Clear( ( MissionParam.eID )key );
					}
					break;
				}
			}

		// 建物の状況が変わったので通常の達成判定も行う
		this.RegularJudge() ;

		// 判定が済んだので造成イベントを破棄する
		this.clearBuildEnd() ;
	}

}
