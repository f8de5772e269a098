/*
 * Loads search-quest definitions from CSV text into a static dictionary keyed by each row's
 * integer enum value, and answers lookups from it. Either Load overload builds a UnicodeCSVReader
 * and hands it to LoadParam, which replaces the whole dictionary, so Get, GetKeys, GetKeyList and
 * GetDictionary work only after a Load has run; until then m_DB is null. Each row becomes an
 * Element holding fixed-size appearance ID lists, a seven-day flag array, limited-period settings
 * and five RootData entries, each with its own battle group and reward block. Column positions
 * come from eColumn, and repeated groups are reached by adding a fixed stride times the group
 * index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;//文字列分解用.

//SearchのDBクラス.
public class SearchParam
{
	/// <summary>
	/// Sets how many RootData entries and subtitles each row gets; each is read from its own run of
	/// consecutive columns, and eColumn defines exactly five columns per run, so a larger value
	/// would read into the next group's columns.
	/// </summary>
	public const int SEARCH_COUNT_MAX = 5;		//1回の最大索敵回数.
	/// <summary>
	/// Width of one reward block: 80 - 70 = 10. Reward field f of entry j sits at column f1 + 10*j;
	/// for example, RewardRyo of the third entry (j=2) is 78 + 20 = 98, which is e_RewardRyo3.
	/// </summary>
	public const int REWARD_OFFSET_COL = (int)(eColumn.e_RewardZeni2-eColumn.e_RewardZeni1);		//10.

	public const int BATTLE_PARAM_ID_NUM	= 5;	//バトル設定.
	/// <summary>
	/// Width of one battle group: 46 - 40 = 6, five IDs plus one rate column. Battle ID k of entry
	/// j is at 40 + k + 6*j; for example, j=4 and k=4 give 40 + 4 + 24 = 68, which is
	/// e_CPUBattleID5_5.
	/// </summary>
	public const int BATTLE_OFFSET_COL = ((int)eColumn.e_CPUBattleID2_1 - (int)eColumn.e_CPUBattleID1_1);

	/// <summary>
	/// Each count must equal the number of consecutive columns in its eColumn group, because the
	/// loader reads that many columns starting at the group's first member.
	/// </summary>
	public const int APPEAR_SEARCH_ID_NUM	= 5;//出現クエスト設定.
	public const int APPEAR_MISSION_ID_NUM = 5;
	public const int APPEAR_AREA_ID_NUM	= 5;

	//CSVファイル中の順番であること.
	public enum eColumn
	{
		/// <summary>
		/// Values are raw column indices passed straight to the reader. The loader relies on each
		/// group being contiguous and on battle and reward blocks repeating at fixed strides, so
		/// inserting a column means renumbering everything after it and rechecking both offset
		/// constants.
		/// </summary>
		e_Enum				= 0,	//!< .

		e_EnumValue			= 1,	//!< 列挙子値.
		e_Name				= 2,	//!< 名称.
		e_DispFlg			= 3,

		e_SearchID1			= 4,	//!< 出現IDリスト.
		e_SearchID2			= 5,	//!< .
		e_SearchID3			= 6,	//!< .
		e_SearchID4			= 7,	//!< .
		e_SearchID5			= 8,	//!< .

		e_MissionID1		= 9,		//!< 出現IDリスト.
		e_MissionID2		= 10,		//!< .
		e_MissionID3		= 11,		//!< .
		e_MissionID4		= 12,		//!< .
		e_MissionID5		= 13,		//!< .

		e_AreaID1			= 14,		//!< 出現IDリスト.
		e_AreaID2			= 15,		//!< .
		e_AreaID3			= 16,		//!< .
		e_AreaID4			= 17,		//!< .
		e_AreaID5			= 18,		//!< .

		e_Day1				= 19,		//!< 出現する曜日.
		e_Day2				= 20,		//!< 出現する曜日.
		e_Day3				= 21,		//!< 出現する曜日.
		e_Day4				= 22,		//!< 出現する曜日.
		e_Day5				= 23,		//!< 出現する曜日.
		e_Day6				= 24,		//!< 出現する曜日.
		e_Day7				= 25,		//!< 出現する曜日.

		e_LimitPeriodID		= 26,		//!< 期間限定クエスト.
		e_LimitStartDateTime= 27,		
		e_LimitEndDateTime	= 28,		
		e_TimeLimit			= 29,		//!< クエスト制限時間（サーバ処理と幅合わせ）.

		e_Probability1		= 30,		//!< 確率ロット.
		e_Probability2		= 31,		//!< 確率ロット.
		e_Probability3		= 32,		//!< 確率ロット.
		e_Probability4		= 33,		//!< 確率ロット.
		e_Probability5		= 34,		//!< 確率ロット.

		e_SearchTime1		= 35,		//!< 結果までの時間.
		e_SearchTime2		= 36,		//!< 結果までの時間.
		e_SearchTime3		= 37,		//!< 結果までの時間.
		e_SearchTime4		= 38,		//!< 結果までの時間.
		e_SearchTime5		= 39,		//!< 結果までの時間.


		e_CPUBattleID1_1	= 40,		//!< バトルIDリスト.
		e_CPUBattleID1_2	= 41,		//!< バトルIDリスト.
		e_CPUBattleID1_3	= 42,		//!< バトルIDリスト.
		e_CPUBattleID1_4	= 43,		//!< バトルIDリスト.
		e_CPUBattleID1_5	= 44,		//!< バトルIDリスト.
		e_CPUBattleRate1	= 45,		//!< バトル発生確率.


		e_CPUBattleID2_1	= 46,		//!< バトルIDリスト.
		e_CPUBattleID2_2	= 47,		//!< バトルIDリスト.
		e_CPUBattleID2_3	= 48,		//!< バトルIDリスト.
		e_CPUBattleID2_4	= 49,		//!< バトルIDリスト.
		e_CPUBattleID2_5	= 50,		//!< バトルIDリスト.
		e_CPUBattleRate2	= 51,		//!< バトル発生確率.


		e_CPUBattleID3_1	= 52,		//!< バトルIDリスト.
		e_CPUBattleID3_2	= 53,		//!< バトルIDリスト.
		e_CPUBattleID3_3	= 54,		//!< バトルIDリスト.
		e_CPUBattleID3_4	= 55,		//!< バトルIDリスト.
		e_CPUBattleID3_5	= 56,		//!< バトルIDリスト.
		e_CPUBattleRate3	= 57,		//!< バトル発生確率.


		e_CPUBattleID4_1	= 58,		//!< バトルIDリスト.
		e_CPUBattleID4_2	= 59,		//!< バトルIDリスト.
		e_CPUBattleID4_3	= 60,		//!< バトルIDリスト.
		e_CPUBattleID4_4	= 61,		//!< バトルIDリスト.
		e_CPUBattleID4_5	= 62,		//!< バトルIDリスト.
		e_CPUBattleRate4	= 63,		//!< バトル発生確率.


		e_CPUBattleID5_1	= 64,		//!< バトルIDリスト.
		e_CPUBattleID5_2	= 65,		//!< バトルIDリスト.
		e_CPUBattleID5_3	= 66,		//!< バトルIDリスト.
		e_CPUBattleID5_4	= 67,		//!< バトルIDリスト.
		e_CPUBattleID5_5	= 68,		//!< バトルIDリスト.
		e_CPUBattleRate5	= 69,		//!< バトル発生確率.

		e_RewardZeni1		= 70,		//!< 報酬値.
		e_RewardRice1		= 71,		//!< .
		e_RewardEXP1		= 72,		//!< .
		e_RewardFreeGacha1	= 73,		//!< .
		e_RewardCardID1		= 74,		//!< .
		e_RewardBuildingID1	= 75,		//!< .
		e_RewardBGID1		= 76,		//!< .
		e_RewardEffectID1	= 77,		//!< .
		e_RewardRyo1		= 78,		//!< .
		e_RewardCardExp1	= 79,		//!< .

		e_RewardZeni2		= 80,		//!< 報酬値.
		e_RewardRice2		= 81,		//!< .
		e_RewardEXP2		= 82,		//!< .
		e_RewardFreeGacha2	= 83,		//!< .
		e_RewardCardID2		= 84,		//!< .
		e_RewardBuildingID2	= 85,		//!< .
		e_RewardBGID2		= 86,		//!< .
		e_RewardEffectID2	= 87,		//!< .
		e_RewardRyo2		= 88,		//!< .
		e_RewardCardExp2	= 89,		//!< .

		e_RewardZeni3		= 90,		//!< 報酬値.
		e_RewardRice3		= 91,		//!< .
		e_RewardEXP3		= 92,		//!< .
		e_RewardFreeGacha3	= 93,		//!< .
		e_RewardCardID3		= 94,		//!< .
		e_RewardBuildingID3	= 95,		//!< .
		e_RewardBGID3		= 96,		//!< .
		e_RewardEffectID3	= 97,		//!< .
		e_RewardRyo3		= 98,		//!< .
		e_RewardCardExp3	= 99,		//!< .

		e_RewardZeni4		= 100,		//!< 報酬値.
		e_RewardRice4		= 101,		//!< .
		e_RewardEXP4		= 102,		//!< .
		e_RewardFreeGacha4	= 103,		//!< .
		e_RewardCardID4		= 104,		//!< .
		e_RewardBuildingID4	= 105,		//!< .
		e_RewardBGID4		= 106,		//!< .
		e_RewardEffectID4	= 107,		//!< .
		e_RewardRyo4		= 108,		//!< .
		e_RewardCardExp4	= 109,		//!< .

		e_RewardZeni5		= 110,		//!< 報酬値.
		e_RewardRice5		= 111,		//!< .
		e_RewardEXP5		= 112,		//!< .
		e_RewardFreeGacha5	= 113,		//!< .
		e_RewardCardID5		= 114,		//!< .
		e_RewardBuildingID5	= 115,		//!< .
		e_RewardBGID5		= 116,		//!< .
		e_RewardEffectID5	= 117,		//!< .
		e_RewardRyo5		= 118,		//!< .
		e_RewardCardExp5	= 119,		//!< .

		e_SubTitle1			= 120,		//!< サブタイトル.
		e_SubTitle2			= 121,		//!< .
		e_SubTitle3			= 122,		//!< .
		e_SubTitle4			= 123,		//!< .
		e_SubTitle5			= 124,		//!< .
		e_InfoText			= 125,		//!< テキスト情報.

		/// <summary>
		/// Resolves to 126, one past the last column index.
		/// </summary>
		eMax				//!< 要素数最大.
	};

	//ID.
	public enum eID
	{
		/// <summary>
		/// The loader stores rows under the CSV's EnumValue column, so Get finds an ID only if some
		/// row carried that same integer.
		/// </summary>
		eInvalid=-1,	//!< 無効値.
		eSearch_00024=24,
		eSearch_00025=25,
		eSearch_00026=26,
		eSearch_00027=27,
		eSearch_00028=28,
		eSearch_00029=29,
		eSearch_00030=30,
		eSearch_00031=31,
		eSearch_00032=32,
		eSearch_00033=33,
		eSearch_00034=34,
		eSearch_00035=35,
		eSearch_00036=36,
		eSearch_00037=37,
		eSearch_00038=38,
		eSearch_00039=39,
		eSearch_00040=40,
		eSearch_00041=41,
		eSearch_00042=42,
		eSearch_00043=43,
		eSearch_00044=44,
		eSearch_00045=45,
		eSearch_00046=46,
		eSearch_00047=47,
		eSearch_00048=48,
		eSearch_00049=49,
		eSearch_00050=50,
		eSearch_00051=51,
		eSearch_00052=52,
		eSearch_00053=53,
		eSearch_00054=54,
		eSearch_00055=55,
		eSearch_00056=56,
		eSearch_00057=57,
		eSearch_00058=58,
		eSearch_00059=59,
		eSearch_00060=60,
		eSearch_00061=61,
		eSearch_00062=62,
		eSearch_00063=63,
		eSearch_00064=64,
		eSearch_00065=65,
		eSearch_00066=66,
		eSearch_00067=67,
		eSearch_00068=68,
		eSearch_00069=69,
		eSearch_00070=70,
		eSearch_00071=71,
		eSearch_00072=72,
		eSearch_00073=73,
		eSearch_00074=74,
		eSearch_00075=75,
		eSearch_00076=76,
		eSearch_00077=77,
		eSearch_00078=78,
		eSearch_00079=79,
		eSearch_00080=80,
		eSearch_00081=81,
		eSearch_00082=82,
		/// <summary>
		/// Resolves to 83, one past the last named ID.
		/// </summary>
		eMax,	//!< 要素数最大.
	};
			
	//データ.
	public class Element
	{
		public string				m_Name;				//!< クエスト名称.
		public bool					m_bDispFlg;

		public List<eID>			m_SearchIDList;		//!< 出現クエストIDリスト.
		public List<MissionParam.eID> m_MissionIDList;	//!< 条件ミッションで出現するクエストID.
		public List<AreaParam.eID> m_AreaIDList;		//!< 条件エリアで出現するクエストID.

		/// <summary>
		/// Set only when at least one of the seven day columns is nonzero; when every day column is
		/// zero it is false and m_DayArray is all false.
		/// </summary>
		public bool					m_bUseDay;			//出現曜日を判定するか.
		/// <summary>
		/// Always seven entries, with index 0 read from e_Day1 through index 6 from e_Day7.
		/// </summary>
		public bool[]				m_DayArray;			//出現曜日.

		public int					m_LimitPeriodID;		//!< 期間限定ID.
		/// <summary>
		/// When the cell does not parse, TryParseExact leaves this at default(DateTime).
		/// </summary>
		public DateTime				m_LimitStartDateTime;	//!< 期間限定開始日時.
		public DateTime				m_LimitEndDateTime;		//!< 期間限定終了日時.
		public int					m_TimeLimit;			//!< クエスト制限時間（サーバ処理と幅合わせ）.

		public List<RootData>		m_RootDataList;		//!< 確率ロット確率.
		
		public List<string>			m_SubTitle;			//!< 結果駒のサブタイトル.
		public string				m_InfoText;			//!< テキスト情報.
		
		//========================================
		//制限時間が存在するか.
		public bool IsTimeLimit()
		{
			// Zero counts as having a limit; only negative values mean none.
			return m_TimeLimit>=0;
		}
	}

	//============================
	public class SearchBattleData
	{
		/// <summary>
		/// Always BATTLE_PARAM_ID_NUM entries, taken from one battle group's columns.
		/// </summary>
		public cpu_battle_list.eID[]	m_BattleID;		//バトルのID.

		public int					m_BattleRate;		//バトルの発生確率.
	}

	//============================
	public class RootData
	{
		/// <summary>
		/// One RootData per search count; its position in m_RootDataList matches the column group
		/// index it was read from.
		/// </summary>
		public int					m_Probability;		//!< 確率ロット確率.
		public int					m_SearchTime;		//!< 結果までの時間.
		
		public SearchBattleData		m_BattleData;	//!<バトルデータ.

		public int					m_RewardZeni;		//!< 報酬ゼニー量.
		public int					m_RewardRice;		//!< 報酬米量.
		public int					m_RewardEXP;		//!< 報酬必要経験値.
		public int					m_RewardFreeGacha;	//!< 報酬無料ガチャ.
		public CardParam.eID		m_RewardCardID;		//!< 報酬カードID.
		public BuildingParam.eID	m_RewardBuildingID;	//!< 報酬建物ID.
		public BGParam.eID			m_RewardBGID;		//!< 報酬日常背景ID.
		public CastleEffectParam.eID	m_RewardEffectID;	//!< 報酬エフェクトID.
		public int					m_RewardRyo;		//!< 報酬両.
		public int					m_CardExp;			//!< カードの経験値.	
	}

	//============================
	private static Dictionary<int, Element> m_DB;

	// CSVファイルのパス名
	private static readonly string m_DBFile = "xlsDB/SearchParam";


	//ロード(configのセットアップ時等で).
	public static void Load(TextAsset text){
		// The reader reads the asset's contents in its constructor, so no separate parse step is
		// made here.
		UnicodeCSVReader hReader = new UnicodeCSVReader(text);
		LoadParam(hReader);
		hReader = null;
	}
	//ロード(configのセットアップ時等で).
	public static void Load(string text){
		UnicodeCSVReader hReader = new UnicodeCSVReader();
		// The string overload must call textparse before LoadParam, because the reader was created
		// empty.
		hReader.textparse(text);
		LoadParam(hReader);
		hReader = null;
	}

	//ロード.
	static private void LoadParam( UnicodeCSVReader reader ){
		//中身を空にする.
		m_DB = new Dictionary<int, Element>();

		// The dictionary has just been replaced, so a second Load drops every entry from the
		// previous one.
		int rows = reader.getRowSize();
Debug.Log("LoadParam rows:" + rows);
		for( int i = 0; i < rows; i++ )
		{
			// Rows with an empty first column are skipped entirely, so blank or separator lines
			// produce no entry.
			if (reader.get(i, (int)eColumn.e_Enum) == string.Empty) {
				continue;
			}

			// This integer, not the row position, becomes the dictionary key.
			int EnumValue			= reader.getInt(i, (int)eColumn.e_EnumValue);

			Element p = new Element();
			p.m_Name				= reader.get(i, (int)eColumn.e_Name);
			// Any nonzero integer counts as true.
			p.m_bDispFlg			= reader.getInt(i, (int)eColumn.e_DispFlg ) != 0;

			//何かのクエストからの出現ID.
			p.m_SearchIDList		= new List<eID>();
			for(int j=0; j<APPEAR_SEARCH_ID_NUM; j++ ){
				// The cast keeps whatever integer the cell holds, even when no named eID has that
				// value.
				p.m_SearchIDList.Add( (eID)(reader.getInt(i, (int)eColumn.e_SearchID1+j)) );
			}

			//何かのミッションからの出現ID.
			p.m_MissionIDList		= new List<MissionParam.eID>();
			for(int j=0; j<APPEAR_MISSION_ID_NUM; j++ ){
				p.m_MissionIDList.Add( (MissionParam.eID)(reader.getInt(i, (int)eColumn.e_MissionID1+j)) );
			}
			//何かのエリアからの出現ID.
			p.m_AreaIDList			= new List<AreaParam.eID>();
			for(int j=0; j<APPEAR_AREA_ID_NUM; j++ ){
				p.m_AreaIDList.Add( (AreaParam.eID)(reader.getInt(i, (int)eColumn.e_AreaID1+j)) );
			}
			
			//出現曜日.
			int work=0;
			p.m_DayArray			= new bool[7];
			for(int j=0; j<7; j++ ){
				// work counts the set days so m_bUseDay can be derived after the loop.
				p.m_DayArray[j]		= ( reader.getInt(i, (int)eColumn.e_Day1+j) != 0 );
				if( p.m_DayArray[j] == true ){
					work++;
				}
			}
			p.m_bUseDay = (work>0);

			//期間限定設定.
			p.m_LimitPeriodID		= reader.getInt(i, (int)eColumn.e_LimitPeriodID );
			string	dt_st			= reader.get( i, (int)eColumn.e_LimitStartDateTime );
			// Accepts one- or two-digit month, day and hour with two-digit minutes and seconds,
			// parsed with the invariant culture. The empty body means a failed parse does not stop
			// the row from loading.
			if( DateTime.TryParseExact(dt_st, "yyyy/M/d H:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out p.m_LimitStartDateTime) == false ){
			}
			string	dt_ed			= reader.get( i, (int)eColumn.e_LimitEndDateTime );
			if( DateTime.TryParseExact(dt_ed, "yyyy/M/d H:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out p.m_LimitEndDateTime) == false ){
			}

			//クエスト制限時間（サーバ処理と幅合わせ）.
			p.m_TimeLimit			= reader.getInt(i, (int)eColumn.e_TimeLimit );

			//確率ロットリスト.
			p.m_RootDataList		= new List<RootData>();
			// Builds exactly SEARCH_COUNT_MAX entries, even when a group's columns are zero or
			// empty.
			for(int j=0; j<SEARCH_COUNT_MAX; j++ ){
				RootData work_root		= new RootData();
				work_root.m_Probability	= reader.getInt(i, (int)eColumn.e_Probability1 + j );
				work_root.m_SearchTime	= reader.getInt(i, (int)eColumn.e_SearchTime1 + j );
				
				work_root.m_BattleData = new SearchBattleData();

				work_root.m_BattleData.m_BattleID = new cpu_battle_list.eID[BATTLE_PARAM_ID_NUM];
				for(int k=0; k<BATTLE_PARAM_ID_NUM; k++ ){			
					// Each entry has its own SearchBattleData and ID array, so no two entries
					// share battle data.
					work_root.m_BattleData.m_BattleID[k] = (cpu_battle_list.eID)reader.getInt(i, (int)eColumn.e_CPUBattleID1_1 + k + BATTLE_OFFSET_COL*j);
				}
				// Rate column for entry j is 45 + 6*j; j=1 gives 51, which is e_CPUBattleRate2.
				work_root.m_BattleData.m_BattleRate	= reader.getInt(i, (int)eColumn.e_CPUBattleRate1 + BATTLE_OFFSET_COL*j );

				// Every reward field uses the same stride of 10; j=3 reads Zeni from column 70 +
				// 30 = 100.
				work_root.m_RewardZeni			= reader.getInt(i, (int)eColumn.e_RewardZeni1	+ REWARD_OFFSET_COL*j );
				work_root.m_RewardRice			= reader.getInt(i, (int)eColumn.e_RewardRice1	+ REWARD_OFFSET_COL*j );
				work_root.m_RewardEXP			= reader.getInt(i, (int)eColumn.e_RewardEXP1	+ REWARD_OFFSET_COL*j );
				work_root.m_RewardFreeGacha		= reader.getInt(i, (int)eColumn.e_RewardFreeGacha1+ REWARD_OFFSET_COL*j );
				work_root.m_RewardCardID		= (CardParam.eID)reader.getInt(i, (int)eColumn.e_RewardCardID1+ REWARD_OFFSET_COL*j );
				work_root.m_RewardBuildingID	= (BuildingParam.eID)reader.getInt(i, (int)eColumn.e_RewardBuildingID1+ REWARD_OFFSET_COL*j );
				work_root.m_RewardBGID			= (BGParam.eID)reader.getInt(i, (int)eColumn.e_RewardBGID1	+ REWARD_OFFSET_COL*j );
				work_root.m_RewardEffectID		= (CastleEffectParam.eID)reader.getInt(i, (int)eColumn.e_RewardEffectID1+ REWARD_OFFSET_COL*j );
				work_root.m_RewardRyo			= reader.getInt(i, (int)eColumn.e_RewardRyo1	+ REWARD_OFFSET_COL*j );
				work_root.m_CardExp				= reader.getInt(i, (int)eColumn.e_RewardCardExp1+ REWARD_OFFSET_COL*j );

				// Added in loop order, so list index j corresponds to column group j+1.
				p.m_RootDataList.Add( work_root );
			}

			//結果の駒になるサブタイトル.
			p.m_SubTitle			= new List<string>();
			for(int j=0; j<SEARCH_COUNT_MAX; j++ ){
				// Read as raw strings; unlike m_InfoText, no markup replacement is applied here.
				p.m_SubTitle.Add( reader.get(i, (int)eColumn.e_SubTitle1+j) );
			}
			p.m_InfoText			= reader.get(i, (int)eColumn.e_InfoText );
			
			// Turns the literal <br> tag in the cell into a newline for display.
			p.m_InfoText			= p.m_InfoText.Replace( "<br>", "\n" );//特殊文字.

			// Indexer assignment overwrites rather than throwing, so when two rows share an
			// EnumValue the later row wins.
			m_DB[ EnumValue ] = p;
		}
Debug.Log("LoadEnd");
	}

	// 要素を取得
	static public Element Get( eID id ) {
		Element param;
		// Returns null for an ID with no loaded row, so callers must check the result.
		if( m_DB.TryGetValue((int)id, out param) == false )
		{
			param = null;
		}
		return param;
	}

	// キーの列挙を取得
	static public Dictionary<int, Element>.KeyCollection GetKeys() {
		// Returns a view of the current dictionary; after a later Load it still refers to the
		// replaced dictionary, not the new one.
		return m_DB.Keys;
	}

	//リストで取得.
	static public List<int> GetKeyList(){
		// Copies the keys into a new list, so callers can change it without touching m_DB; order
		// follows the dictionary's enumeration.
		Dictionary<int, Element>.KeyCollection work_DB = GetKeys();
		List<int> ret = new List<int>();
		foreach( int key in work_DB ){
			ret.Add(key);
		}
		return ret;
	}

	// 全体を取得.
	static public Dictionary<int, Element> GetDictionary(){
		// Hands out the shared dictionary itself, so changes a caller makes to it are seen by
		// every later Get.
		return m_DB;
	}

}
