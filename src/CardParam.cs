using System.Collections.Generic;	// Dictionary.

////////////////////////////////////////////////////////////////////////////
//! カードの初期値データ
////////////////////////////////////////////////////////////////////////////
public class CardParam
{
    //! コンストラクタ
    public CardParam()
    {
    }

	//! DB
	static Dictionary<int, Element> m_DB;

	//! DAT
	private static readonly string m_DBFile = "xlsDB/ItemParam";

    //! ロード
	public static void Load(UnityEngine.TextAsset text)
	{
		UnicodeCSVReader UCSVR = new UnicodeCSVReader(text);
        LoadParam(UCSVR);
        UCSVR = null;
    }

	//! ロード
	public static void Load(string text)
	{
		UnicodeCSVReader UCSVR = new UnicodeCSVReader();
		UCSVR.textparse(text);
		LoadParam(UCSVR);
		UCSVR = null;
	}

    //! ロード
    static void LoadParam(UnicodeCSVReader reader)
    {
		LoadParam(reader, ref m_DB);
    }

	public static void LoadParam(UnicodeCSVReader reader, ref Dictionary<int, Element> dictionary)
	{
		// Each load builds a fresh table and assigns it to the caller's reference, so rows from an
		// earlier load never carry over.
		dictionary = new Dictionary<int, Element>();
		int rowSize = reader.getRowSize();
		for (int nowRow = 0; nowRow < rowSize; ++nowRow)
		{
			// A row with an empty first column is skipped whole, so blank spacer or note rows need
			// no id value.
			if (reader.get(nowRow, (int)eColumn.e_CardEnum) == string.Empty)
			{
				continue;
			}

			// The key is the numeric id column, not the enum name in the first column, so the two
			// columns must agree for Get by eID to find the row.
			int id = reader.getInt(nowRow, (int)eColumn.e_CardEnumValue);
			Element elem = new Element();
			elem.m_Name = reader.get(nowRow, (int)eColumn.e_name);
			elem.m_Kana = reader.get(nowRow, (int)eColumn.e_Kana);
			// Only the value 1 means male; 0, blank or any other number gives female, so a typo in
			// this column silently flips the sex.
			elem.m_Sex = (reader.getInt(nowRow, (int)eColumn.e_Sex) == 1) ? eSex.eMale : eSex.eFemale;
			elem.m_Rarity = reader.getInt(nowRow, (int)eColumn.e_rarity);
			elem.m_Cost = reader.getInt(nowRow, (int)eColumn.e_cost);
			// The cast does no range check; a family number past Akechi still loads and becomes an
			// enum value with no name.
			elem.m_Family1 = (eFamily)reader.getInt(nowRow, (int)eColumn.e_Family1);
			elem.m_Family2 = (eFamily)reader.getInt(nowRow, (int)eColumn.e_Family2);
			elem.m_UnitName = reader.get(nowRow, (int)eColumn.e_UnitName);
			elem.m_EmblemID = reader.getInt(nowRow, (int)eColumn.e_EmblemID);
			elem.m_MaxLv = reader.getInt(nowRow, (int)eColumn.e_MaxLv);
			elem.m_Soldier = reader.getInt(nowRow, (int)eColumn.e_Soldier);
			// Columns are read by enum index, not by header, so a column added or moved in the
			// sheet must be matched by the same change in eColumn.
			elem.m_SoldierCoefficient = reader.getFloat(nowRow, (int)eColumn.e_SoldierCoefficient);
			elem.m_SoldierGrow = reader.getInt(nowRow, (int)eColumn.e_SoldierGrow);
			elem.m_Attack = reader.getInt(nowRow, (int)eColumn.e_Attack);
			elem.m_AttackCoefficient = reader.getFloat(nowRow, (int)eColumn.e_AttackCoefficient);
			elem.m_AttackGrow = reader.getInt(nowRow, (int)eColumn.e_AttackGrow);
			elem.m_Defence = reader.getInt(nowRow, (int)eColumn.e_Defence);
			elem.m_DefenceCoefficient = reader.getFloat(nowRow, (int)eColumn.e_DefenceCoefficient);
			elem.m_DefenceGrow = reader.getInt(nowRow, (int)eColumn.e_DefenceGrow);
			elem.m_Intelligence = reader.getInt(nowRow, (int)eColumn.e_Intelligence);
			elem.m_IntelligenceCoefficient = reader.getFloat(nowRow, (int)eColumn.e_IntelligenceCoefficient);
			elem.m_IntelligenceGrow = reader.getInt(nowRow, (int)eColumn.e_IntelligenceGrow);
			elem.m_Politics = reader.getInt(nowRow, (int)eColumn.e_Politics);
			elem.m_PoliticsCoefficient = reader.getFloat(nowRow, (int)eColumn.e_PoliticsCoefficient);
			elem.m_PoliticsGrow = reader.getInt(nowRow, (int)eColumn.e_PoliticsGrow);
			elem.m_JobType = (eJobType)reader.getInt(nowRow, (int)eColumn.e_JobType);
			elem.m_JobLv = reader.getInt(nowRow, (int)eColumn.e_JobLv);
			// Skill ids are cast straight to the skill enums without checking that a matching
			// entry exists.
			elem.m_BattleSkill1 = (BattleSkillParam.eID)reader.getInt(nowRow, (int)eColumn.e_BattleSkill1);
			elem.m_BattleSkill2 = (BattleSkillParam.eID)reader.getInt(nowRow, (int)eColumn.e_BattleSkill2);
			elem.m_PoliticsSkill1 = (CitySkillParam.eID)reader.getInt(nowRow, (int)eColumn.e_PolliticsSkill1);
			elem.m_PoliticsSkill2 = (CitySkillParam.eID)reader.getInt(nowRow, (int)eColumn.e_PolliticsSkill2);
			elem.m_BattleEquip1 = reader.getInt(nowRow, (int)eColumn.e_BattleEquip1);
			elem.m_BattleEquip2 = reader.getInt(nowRow, (int)eColumn.e_BattleEquip2);
			elem.m_PoliticsEquip1 = reader.getInt(nowRow, (int)eColumn.e_PolliticsEquip1);
			elem.m_PoliticsEquip2 = reader.getInt(nowRow, (int)eColumn.e_PolliticsEquip2);
			elem.m_SynthBaseEXP = reader.getInt(nowRow, (int)eColumn.e_SynthBaseEXP);
			elem.m_SaleBaseMoney = reader.getInt(nowRow, (int)eColumn.e_SaleBaseMoney);
			// The limit break flag is read into the job type enum, so any number is kept as it
			// stands, with no true or false meaning applied here.
			elem.m_LimitBreakFlg = (eJobType)reader.getInt(nowRow, (int)eColumn.e_LimitBreakFlg);
			elem.m_DispPos = reader.getInt(nowRow, (int)eColumn.e_DispPos);
			elem.m_Title = reader.get(nowRow, (int)eColumn.e_Title);
			elem.m_Explanation = reader.get(nowRow, (int)eColumn.e_Explanation);
			// The column is named for a texture name but is read as an integer, so the sheet must
			// hold numeric ids here.
			elem.m_IconTextureID = reader.getInt(nowRow, (int)eColumn.e_IconTextureName);
			elem.m_CardTextureID = (ABVersionParam.eID)reader.getInt(nowRow, (int)eColumn.e_CardTextureName);
			// Only 1 sets the flag; every other value leaves it false.
			elem.m_DropDisable = (reader.getInt(nowRow, (int)eColumn.e_DropDisable) == 1);
			// A repeated id overwrites the earlier row, so the last row with that id wins and no
			// duplicate is reported.
			dictionary[id] = elem;

			// The replace runs after the element is stored, which still works because the table
			// holds the same element object; each "<br>" becomes a newline, so "a<br>b" shows as
			// two lines.
			elem.m_Explanation = elem.m_Explanation.Replace("<br>", "\n");
		}
	}

    //! IDで要素を取得
    public static Element Get(eID id)
    {
		Element elem = null;
		// Before any Load call the table is null and this throws; after loading, an unknown id
		// gives null, so callers must check the result.
		bool ret = m_DB.TryGetValue((int)id, out elem);
		if (!ret)
		{
			elem = null;
		}
		return elem;
    }

	//! 存在するIDを全て取得.
	public static Dictionary<int, Element>.KeyCollection GetKeys()
	{
		// This is the live key view of the table; after a reload it still points to the old table,
		// so callers must fetch it again.
		return m_DB.Keys;
	}

    //! 性別
    public enum eSex
    {
        eMale = 0,
        /// <summary>
        /// Equal to 1, while the loader maps the sheet value 1 to eMale, so the sheet code and the
        /// enum value differ.
        /// </summary>
        eFemale,
    }

    //! 家系
    public enum eFamily
    {
		/// <summary>
		/// The values follow declaration order from 0 and are stored as numbers in the sheet, so
		/// entries may only be added at the end.
		/// </summary>
		None = 0,
		Takeda,
		Uesugi,
		Oda,
		Tokugawa,
		Hojo,
		Toyotomi,
		Ashikaga,
		Imagawa,
		Miyoshi,
		Saito,
		Ukita,
		Tyosokabe,
		Otomo,
		Ryuzoji,
		shimazu,
		Date,
		Satake,
		Asai,
		Asakura,
		Mogami,
		Tugaru,
		Nanbu,
		Amago,
		Mori,
		Hyoho,
		Ikkosyu,
		Sanada,
		Kato,
		Hosokawa,
		Kuroda,
		Hukushima,
		Ishida,
		Asano,
		Ashigaru,
		Ninja,
		Jii,
		Ise,
		Tourai,
		Ouchi,
		Akechi,
    }

    //! 職業
    public enum eJobType
    {
      	eInvalid = -1,

		/// <summary>
		/// The values start at 0 after eInvalid; the sheet stores these numbers, so inserting a
		/// name shifts every later job.
		/// </summary>
		eArcher,
		eLancer,
		eCavalry,
		eArtillery,
		eNinja,
		eGunCavalry,
        eHead,
		eTower,
		eFoodStorehouse,

        /// <summary>
        /// eMax equals eHead, so a loop up to eMax covers only the jobs declared before eHead and
        /// leaves out eHead, eTower and eFoodStorehouse.
        /// </summary>
        eMax = eHead,
    }

    //! 要素
    public class Element
    {
        public string m_Name;                   //!< 名前
        public string m_Kana;                   //!< かな
        public eSex m_Sex;                      //!< 性別
        public int m_Rarity;                    //!< レアリティ
        public int m_Cost;                      //!< コスト
        public eFamily m_Family1;               //!< 家系1
        public eFamily m_Family2;               //!< 家系2
        public string m_UnitName;               //!< 部隊名
        public int m_EmblemID;                  //!< 家紋ID
        public int m_MaxLv;                     //!< 最大レベル
        public int m_Soldier;                   //!< 士
        public float m_SoldierCoefficient;      //!< 士係数
        public int m_SoldierGrow;               //!< 士成長値
        public int m_Attack;                    //!< 攻
        public float m_AttackCoefficient;       //!< 攻係数
        public int m_AttackGrow;                //!< 攻成長値
        public int m_Defence;                   //!< 防
        public float m_DefenceCoefficient;      //!< 防係数
        public int m_DefenceGrow;               //!< 防成長値
        public int m_Intelligence;              //!< 知
        public float m_IntelligenceCoefficient; //!< 知係数
		public int m_IntelligenceGrow;          //!< 知成長値
		public int m_Politics;					//!< 政治力
		public float m_PoliticsCoefficient;		//!< 政治力係数
		public int m_PoliticsGrow;				//!< 政治力成長値
		public eJobType m_JobType;              //!< 兵科
		public int m_JobLv;                     //!< 兵科Lv
        public BattleSkillParam.eID m_BattleSkill1; //!< 戦闘スキル1
        public BattleSkillParam.eID m_BattleSkill2; //!< 戦闘スキル2
        public CitySkillParam.eID m_PoliticsSkill1; //!< 政治スキル1
		public CitySkillParam.eID m_PoliticsSkill2; //!< 政治スキル2
        public int m_BattleEquip1;              //!< 戦闘設備1
        public int m_BattleEquip2;              //!< 戦闘設備2
        public int m_PoliticsEquip1;            //!< 政庁設備1
        public int m_PoliticsEquip2;            //!< 政庁設備2
        public int m_SynthBaseEXP;              //!< 合成する際の素体貢献度
        public int m_SaleBaseMoney;             //!< 売る際の価値
        public eJobType m_LimitBreakFlg;        //!< 限界突破フラグ
        public int m_DispPos;                   //!< 表示位置
        public string m_Title;                  //!< タイトル
        public string m_Explanation;            //!< 説明文
        public int m_IconTextureID;             //!< アイコンテクスチャID
        public ABVersionParam.eID m_CardTextureID; //!< カードテクスチャID
        public bool m_DropDisable;              //! ドロップフラグ
    }

    //! カード
	public enum eID
    {
		eInvalid = -1,

		/// <summary>
		/// Each value matches the numeric id column of the sheet, so changing a value breaks the
		/// lookup for that card.
		/// </summary>
		eCommander_00001_000 = 1000,	// 武田33-0
		eCommander_00001_003 = 1003,	// 武田33-3
		eCommander_00001_004 = 1004,	// 武田33-4
		eCommander_00001_005 = 1005,	// 武田33-5
		eCommander_00002_001 = 2001,	// 織田1-1
		eCommander_00002_002 = 2002,	// 織田1-2
		eCommander_00002_004 = 2004,	// 織田1-4
		eCommander_00003_001 = 3001,	// 今川9-1
		eCommander_00003_002 = 3002,	// 今川9-2
		eCommander_00003_004 = 3004,	// 今川9-4
		eCommander_00003_005 = 3005,	// 今川9-5
		eCommander_00004_002 = 4002,	// 三好13-2
		eCommander_00004_003 = 4003,	// 三好13-3
		eCommander_00004_004 = 4004,	// 三好13-4
		eCommander_00004_005 = 4005,	// 三好13-5
		eCommander_00005_001 = 5001,	// 斎藤6-1
		eCommander_00005_002 = 5002,	// 斎藤6-2
		eCommander_00005_004 = 5004,	// 斎藤6-4
		eCommander_00006_000 = 6000,	// 宇喜多19-0
		eCommander_00006_003 = 6003,	// 宇喜多19-3
		eCommander_00006_004 = 6004,	// 宇喜多19-4
		eCommander_00006_005 = 6005,	// 宇喜多19-5
		eCommander_00007_001 = 7001,	// 長宗我部２-1
		eCommander_00007_002 = 7002,	// 長宗我部２-2
		eCommander_00007_004 = 7004,	// 長宗我部２-4
		eCommander_00007_005 = 7005,	// 長宗我部２-5
		eCommander_00008_001 = 8001,	// 大友宗麟29-1
		eCommander_00008_002 = 8002,	// 大友宗麟29-2
		eCommander_00008_004 = 8004,	// 大友宗麟29-4
		eCommander_00009_000 = 9000,	// 龍造寺23-0
		eCommander_00009_002 = 9002,	// 龍造寺隆信23-2
		eCommander_00009_003 = 9003,	// 龍造寺23-3
		eCommander_00009_004 = 9004,	// 龍造寺23-4
		eCommander_00009_005 = 9005,	// 龍造寺23-5
		eCommander_00010_001 = 10001,	// 島津義久30-1
		eCommander_00010_002 = 10002,	// 島津義久30-2
		eCommander_00011_001 = 11001,	// 伊達29-1
		eCommander_00011_002 = 11002,	// 伊達29-2
		eCommander_00011_003 = 11003,	// 伊達29-3
		eCommander_00011_004 = 11004,	// 伊達29-4
		eCommander_00012_001 = 12001,	// 佐竹義重17-1
		eCommander_00012_002 = 12002,	// 佐竹義重17-2
		eCommander_00012_003 = 12003,	// 佐竹義重17-3
		eCommander_00012_004 = 12004,	// 佐竹義重17-4
		eCommander_00012_005 = 12005,	// 佐竹義重17-5
		eCommander_00013_002 = 13002,	// 浅井30-2
		eCommander_00013_003 = 13003,	// 浅井30-3
		eCommander_00013_004 = 13004,	// 浅井30-4
		eCommander_00013_005 = 13005,	// 浅井30-5
		eCommander_00014_000 = 14000,	// 浅倉19-0
		eCommander_00014_001 = 14001,	// 浅倉義景19-1
		eCommander_00014_003 = 14003,	// 浅倉19-3
		eCommander_00015_000 = 15000,	// 上杉39-0
		eCommander_00015_002 = 15002,	// 上杉謙信39-2
		eCommander_00015_003 = 15003,	// 上杉39-3
		eCommander_00015_004 = 15004,	// 上杉39-4
		eCommander_00015_005 = 15005,	// 上杉39-5
		eCommander_00016_002 = 16002,	// 村上29-2
		eCommander_00016_003 = 16003,	// 村上29-3
		eCommander_00016_004 = 16004,	// 村上29-4
		eCommander_00017_002 = 17002,	// 最上14-2
		eCommander_00017_003 = 17003,	// 最上14-3
		eCommander_00017_004 = 17004,	// 最上14-4
		eCommander_00018_002 = 18002,	// 津軽10-2
		eCommander_00018_003 = 18003,	// 津軽10-3
		eCommander_00018_004 = 18004,	// 津軽10-4
		eCommander_00019_001 = 19001,	// 南部22-1
		eCommander_00019_002 = 19002,	// 南部22-2
		eCommander_00019_003 = 19003,	// 南部22-3
		eCommander_00021_003 = 21003,	// 尼子21-3
		eCommander_00021_004 = 21004,	// 尼子21-4
		eCommander_00021_005 = 21005,	// 尼子21-5
		eCommander_00022_001 = 22001,	// 毛利31-1
		eCommander_00022_002 = 22002,	// 毛利31-2
		eCommander_00022_004 = 22004,	// 毛利31-4
		eCommander_00023_000 = 23000,	// 兵庫助31-0
		eCommander_00023_002 = 23002,	// 兵庫助31-2
		eCommander_00023_003 = 23003,	// 兵庫助31-3
		eCommander_00023_004 = 23004,	// 兵庫助31-4
		eCommander_00023_005 = 23005,	// 兵庫助31-5
		eCommander_00024_000 = 24000,	// 一揆衆33-0
		eCommander_00024_003 = 24003,	// 一揆衆33-3
		eCommander_00025_001 = 25001,	// 真田28-1
		eCommander_00025_002 = 25002,	// 真田28-2
		eCommander_00025_003 = 25003,	// 真田28-3
		eCommander_00025_004 = 25004,	// 真田28-4
		eCommander_00027_001 = 27001,	// 加藤細27-1
		eCommander_00027_002 = 27002,	// 加藤細27-2
		eCommander_00027_003 = 27003,	// 加藤細27-3
		eCommander_00027_004 = 27004,	// 加藤細27-4
		eCommander_00028_002 = 28002,	// 細川ガラシャ20-2
		eCommander_00028_003 = 28003,	// 細川ガラシャ20-3
		eCommander_00028_004 = 28004,	// 細川ガラシャ20-4
		eCommander_00028_005 = 28005,	// 細川幽斎20-5
		eCommander_00029_002 = 29002,	// 黒田14-2
		eCommander_00029_003 = 29003,	// 黒田14-3
		eCommander_00029_004 = 29004,	// 黒田14-4
		eCommander_00029_005 = 29005,	// 黒田14-5
		eCommander_00031_001 = 31001,	// 福島19-1
		eCommander_00031_002 = 31002,	// 福島19-2
		eCommander_00031_003 = 31003,	// 福島19-3
		eCommander_00031_004 = 31004,	// 福島19-4
		eCommander_00032_002 = 32002,	// 石田17-2
		eCommander_00032_003 = 32003,	// 石田17-3
		eCommander_00032_004 = 32004,	// 石田17-4
		eCommander_00032_005 = 32005,	// 石田17-5
		eCommander_00033_002 = 33002,	// 浅野12-2
		eCommander_00033_003 = 33003,	// 浅野12-3
		eCommander_00033_004 = 33004,	// 浅野12-4
		eCommander_00034_002 = 34002,	// 鉄砲足軽24-2
		eCommander_00034_003 = 34003,	// 鉄砲足軽24-3
		eCommander_00034_004 = 34004,	// 鉄砲足軽24-4
		eCommander_00035_003 = 35003,	// 忍者27-3
		eCommander_00035_004 = 35004,	// 忍者27-4
		eCommander_00035_005 = 35005,	// 忍者27-5
		eCommander_00037_001 = 37001,	// 応仁21-1
		eCommander_00037_003 = 37003,	// 応仁21-3
		eCommander_00038_002 = 38002,	// 伊勢16-2
		eCommander_00038_003 = 38003,	// 伊勢16-3
		eCommander_00038_004 = 38004,	// 伊勢16-4
		eCommander_00038_005 = 38005,	// 伊勢16-5
		eCommander_00039_002 = 39002,	// 渡来人14-2
		eCommander_00039_003 = 39003,	// 渡来人14-3
		eCommander_00039_004 = 39004,	// 渡来人14-4
		eCommander_00039_005 = 39005,	// 渡来人14-5
		eCommander_00040_003 = 40003,	// 能登27-3
		eCommander_00040_004 = 40004,	// 能登27-4
		eCommander_00040_005 = 40005,	// 能登27-5
		eCommander_00044_001 = 44001,	// 河内32-1
		eCommander_00045_002 = 45002,	// 雑賀孫一26-2
		eCommander_00045_003 = 45003,	// 雑賀孫一26-3
		eCommander_00045_004 = 45004,	// 雑賀孫一26-4
		eCommander_00045_005 = 45005,	// 雑賀孫一26-5
		eCommander_00046_003 = 46003,	// 上泉29-3
		eCommander_00046_004 = 46004,	// 上泉29-4
		eCommander_00047_003 = 47003,	// 上泉32-3
		eCommander_00047_004 = 47004,	// 上泉32-4
		eCommander_00048_003 = 48003,	// 吉川25-3
		eCommander_00048_004 = 48004,	// 吉川25-4
		eCommander_00049_003 = 49003,	// 筒井20-3
		eCommander_00049_004 = 49004,	// 筒井20-4
		eCommander_00050_002 = 50002,	// 大内43-2
		eCommander_00050_003 = 50003,	// 大内43-3
		eCommander_00050_004 = 50004,	// 大内43-4
		eCommander_00050_005 = 50005,	// 大内43-5
		eCommander_00051_001 = 51001,	// 猿飛小助16-1
		eCommander_00051_002 = 51002,	// 猿飛小助16-2
		eCommander_00051_003 = 51003,	// 猿飛小助16-3
		eCommander_00051_004 = 51004,	// 猿飛小助16-4
		eCommander_00051_005 = 51005,	// 猿飛小助16-5
		eCommander_00052_001 = 52001,	// 於国女19-1
		eCommander_00052_002 = 52002,	// 於国女19-2
		eCommander_00053_000 = 53000,	// 旗本34-0
		eCommander_00053_001 = 53001,	// 足軽33-1
		eCommander_00054_000 = 54000,	// 明智23-0
		eCommander_00054_003 = 54003,	// 明智23-3
		eCommander_00054_004 = 54004,	// 明智23-4
		eCommander_00054_005 = 54005,	// 明智23-5
		eCommander_00055_001 = 55001,	// 竹千代11-1
		eCommander_00055_002 = 55002,	// 竹千代11-2
		eCommander_00055_003 = 55003,	// 竹千代11-3
		eCommander_00055_004 = 55004,	// 竹千代11-4
		eCommander_00057_001 = 57001,	// 博多商人
		eCommander_00057_002 = 57002,	// 堺商人
		eCommander_00057_003 = 57003,	// 京商人
		eCommander_00057_004 = 57004,	// 草津商人
		eCommander_00058_000 = 58000,	// 呂宋助左衛門９－０
		eCommander_00058_001 = 58001,	// 呂宋助左衛門9-1
		eCommander_00058_004 = 58004,	// 呂宋助左衛門9-4
		eCommander_00059_001 = 59001,	// 出雲阿国19-1
		eCommander_00059_003 = 59003,	// 出雲阿国19-3
		eCommander_00060_002 = 60002,	// 楠木26-2
		eCommander_00060_003 = 60003,	// 楠木26-3
		eCommander_00060_004 = 60004,	// 楠木26-4
		eCommander_00061_001 = 61001,	// 花緑17-1
		eCommander_00061_002 = 61002,	// 花緑17-2
		eCommander_00061_004 = 61004,	// 花緑17-4
		eCommander_00062_002 = 62002,	// 前田27-2
		eCommander_00062_003 = 62003,	// 前田27-3
		eCommander_00062_004 = 62004,	// 前田27-4
		eCommander_00062_005 = 62005,	// 前田27-5
		eCommander_00064_002 = 64002,	// 松永24-2
		eCommander_00064_003 = 64003,	// 松永24-3
		eCommander_00064_004 = 64004,	// 松永24-4
		eCommander_00065_002 = 65002,	// 徳川20-2
		eCommander_00065_003 = 65003,	// 徳川20-3
		eCommander_00065_004 = 65004,	// 徳川20-4
		eCommander_00065_005 = 65005,	// 徳川20-5
		eCommander_00066_000 = 66000,	// 牢人22-0
		eCommander_00067_001 = 67001,	// 武田信繁35-1
		eCommander_00068_002 = 68002,	// 北条女6-2
		eCommander_00068_003 = 68003,	// 北条女6-3
		eCommander_00068_004 = 68004,	// 北条女6-4
		eCommander_00069_002 = 69002,	// 北条58-2
		eCommander_00069_003 = 69003,	// 北条58-3
		eCommander_00069_004 = 69004,	// 北条58-4
		eCommander_00069_005 = 69005,	// 北条58-5
		eCommander_00070_000 = 70000,	// 富田15-0
		eCommander_00070_001 = 70001,	// 富田15-1
		eCommander_00070_002 = 70002,	// 富田15-2
		eCommander_00071_000 = 71000,	// 多聞院20-0
		eCommander_00071_001 = 71001,	// 多聞院日順20-1
		eCommander_00071_002 = 71002,	// 多聞院20-2
		eCommander_00072_000 = 72000,	// 木曽19-0
		eCommander_00072_001 = 72001,	// 木曽義昌19-1
		eCommander_00072_002 = 72002,	// 木曽19-2
		eCommander_00073_000 = 73000,	// 北条16-0
		eCommander_00073_001 = 73001,	// 北条氏規16-1
		eCommander_00073_002 = 73002,	// 北条16-2
		eCommander_00074_000 = 74000,	// イエズス会25-0
		eCommander_00075_000 = 75000,	// 朝倉義賢29-0
		eCommander_00075_003 = 75003,	// 朝倉義賢29-3
		eCommander_00076_000 = 76000,	// 足利23-0
		eCommander_00076_003 = 76003,	// 足利義昭23-3
		eCommander_00076_004 = 76004,	// 足利23-4
		eCommander_00077_003 = 77003,	// 義昭奉公衆24-3
		eCommander_00078_004 = 78004,	// 義昭奉公衆24-4
		eCommander_00078_005 = 78005,	// 義昭奉公衆24-5
		/// <summary>
		/// These values go past the five-digit pattern above, for example 1000001, and stay well
		/// inside the int range.
		/// </summary>
		eCommander_01000_001 = 1000001,
		eCommander_01000_002 = 1000002,
		eCommander_01000_003 = 1000003,
		eCommander_10000_002 = 10000002,
		eCommander_10001_003 = 10001003,
		eCommander_10002_002 = 10002002,
		eCommander_10002_003 = 10002003,
		eCommander_10003_002 = 10003002,
		eCommander_10003_003 = 10003003,
		eCommander_10004_002 = 10004002,
		eCommander_10004_003 = 10004003,
		eCommander_10005_002 = 10005002,
		eCommander_10005_003 = 10005003,
		eCommander_10006_002 = 10006002,
		eCommander_10007_002 = 10007002,
		eCommander_10007_003 = 10007003,
		eCommander_10008_002 = 10008002,
		eCommander_10008_003 = 10008003,
		eCommander_10009_000 = 10009000,
		eCommander_10009_001 = 10009001,
		eCommander_10009_002 = 10009002,
		eCommander_10010_000 = 10010000,
		eCommander_10010_001 = 10010001,
		eCommander_10010_002 = 10010002,
		eCommander_20000_004 = 20000004, // 武田33-4
		eCommander_20001_004 = 20001004, // 上杉39-4
		eCommander_20002_003 = 20002003, // 織田1-3
		eCommander_20003_003 = 20003003, // 徳川20-3
		eCommander_20004_002 = 20004002, // 北条女6-2
		eCommander_20004_003 = 20004003, // 北条女6-3
		eCommander_20005_002 = 20005002, // 北条16-2
		eCommander_20005_003 = 20005003, // 北条16-3
		eCommander_20006_003 = 20006003, // 北条58-3
		eCommander_20006_004 = 20006004, // 北条58-4
		eCommander_20007_003 = 20007003, // 豊臣29-3
		eCommander_20007_004 = 20007004, // 豊臣29-4
		eCommander_20008_002 = 20008002, // 今川9-2
		eCommander_20009_002 = 20009002, // 三好13-2
		eCommander_20009_003 = 20009003, // 三好13-3
		eCommander_20010_004 = 20010004, // 斎藤6-4
		eCommander_20010_005 = 20010005, // 斎藤6-5
		eCommander_20011_002 = 20011002, // 宇喜多19-2
		eCommander_20012_002 = 20012002, // 長曽我部２-2
		eCommander_20013_003 = 20013003, // 大友宗麟29-3
		eCommander_20014_003 = 20014003, // 龍造寺23-3
		eCommander_20014_004 = 20014004, // 龍造寺23-4
		eCommander_20015_002 = 20015002, // 島津義久30-2
		eCommander_20015_003 = 20015003, // 島津義久30-3
		eCommander_20016_002 = 20016002, // 伊達29-2
		eCommander_20017_003 = 20017003, // 佐竹義重17-3
		eCommander_20018_002 = 20018002, // 浅井30-2
		eCommander_20018_003 = 20018003, // 浅井30-3
		eCommander_20019_002 = 20019002, // 浅倉19-2
		eCommander_20019_003 = 20019003, // 浅倉義景19-3
		eCommander_20020_004 = 20020004, // 毛利31-4
		eCommander_20020_005 = 20020005, // 毛利31-5
		eCommander_20021_003 = 20021003, // 尼子21-3
		eCommander_20021_004 = 20021004, // 尼子21-4
		eCommander_20022_003 = 20022003, // 村上29-3
		eCommander_20022_004 = 20022004, // 村上29-4
		eCommander_20023_004 = 20023004, // 兵庫助31-4
		eCommander_20024_003 = 20024003, // 最上14-3
		eCommander_20024_004 = 20024004, // 最上14-4
		eCommander_20025_002 = 20025002, // 津軽10-2
		eCommander_20025_003 = 20025003, // 津軽10-3
		eCommander_20026_003 = 20026003, // 細川ガラシャ20-3
		eCommander_20027_004 = 20027004, // 真田28-4
		eCommander_20028_003 = 20028003, // 細川ガラシャ20-3
		eCommander_20028_004 = 20028004, // 細川幽斎20-4
		eCommander_20029_004 = 20029004, // 南部22-4
		eCommander_20030_004 = 20030004, // 応仁21-4
		eCommander_20031_002 = 20031002, // 石田17-2
		eCommander_20032_002 = 20032002, // 伊勢16-2
		eCommander_20032_003 = 20032003, // 伊勢16-3
		eCommander_20033_003 = 20033003, // 黒田14-3
		eCommander_20034_002 = 20034002, // 筒井1-2
		eCommander_20034_003 = 20034003, // 筒井1-3
		eCommander_20035_003 = 20035003, // 前田27-3
		eCommander_20035_004 = 20035004, // 前田27-4
		eCommander_20036_004 = 20036004, // 加藤27-4
		eCommander_20037_004 = 20037004, // 吉川25-4
		eCommander_20038_004 = 20038004, // 足軽24-4
		eCommander_20039_003 = 20039003, // 足利23-3
		eCommander_20040_002 = 20040002, // 伊達29-2
		eCommander_20040_004 = 20040004, // 伊達29-4
		eCommander_20041_003 = 20041003, // 吉川33-3
		eCommander_20042_004 = 20042004, // 真田28-4
		eCommander_20043_003 = 20043003, // 誾千代14-3
		eCommander_20044_003 = 20044003, // 大内43-3
		eCommander_20045_004 = 20045004, // 筒井20-4
		eCommander_20046_004 = 20046004, // 的場助兵衛17-4
		eCommander_20046_005 = 20046005, // 的場助兵衛17-5
		eCommander_20047_003 = 20047003, // 雑賀孫一26-3
		eCommander_20047_004 = 20047004, // 雑賀孫一26-4
		eCommander_20048_004 = 20048004, // 猿飛佐助16-4
		eCommander_20048_005 = 20048005, // 猿飛佐助16-5
		eCommander_20049_003 = 20049003, // 上泉信綱29-3
		eCommander_20050_002 = 20050002, // 明智23-2
		eCommander_20050_003 = 20050003, // 明智23-3
		eCommander_20051_004 = 20051004, // 能登17-4
		eCommander_20052_003 = 20052003, // 鉄砲足軽24-3
		eCommander_20053_003 = 20053003, // 鬼姫義久-3
		eCommander_20053_004 = 20053004, // 鬼姫義久-4
		eCommander_20054_002 = 20054002, // 義元将軍2-2
		eCommander_20055_003 = 20055003, // 旗本34-3
		eCommander_20055_004 = 20055004, // 旗本34-4
		eCommander_20056_004 = 20056004, // 楠木26-4
		eCommander_20057_003 = 20057003, // 阿国9-3
		eCommander_20058_003 = 20058003, // 阿国19-3
		eCommander_20059_004 = 20059004, // 石川美技-4
		eCommander_20060_004 = 20060004, // 堺商人-4
		eCommander_20061_004 = 20061004, // 日順-4
		eCommander_20062_003 = 20062003, // 北条-3
		eCommander_20062_004 = 20062004, // 北条-4
		eCommander_20063_003 = 20063003, // 北条-3
		eCommander_20064_004 = 20064004, // 富田15
		eCommander_20065_003 = 20065003, // 応仁-3
		eCommander_20066_003 = 20066003, // 足軽-3
		eCommander_20066_004 = 20066004, // 足軽-4
		eCommander_20067_004 = 20067004, // 草津商人-4
		eCommander_20068_003 = 20068003, // 楠木-3
		eCommander_20069_003 = 20069003, // 楠木-3
		eCommander_20070_004 = 20070004, // 呂蒲助左衛門-4
		eCommander_20071_003 = 20071003, // 北条-3
		eCommander_20072_003 = 20072003, // 楠木-3
		eCommander_20073_004 = 20073004, // 兵庫助-4
		eCommander_20074_004 = 20074004, // 一揆-4
		eCommander_20075_003 = 20075003, // 織田-3
		eCommander_20076_003 = 20076003, // 本願寺-3
		eCommander_20077_003 = 20077003, // 義元将軍-3
		eCommander_20078_003 = 20078003, // 可児才蔵-3
		eCommander_20079_004 = 20079004, // 河内寺内-4
		eCommander_20080_004 = 20080004, // のっぽ権兵衛-4
		eCommander_20081_003 = 20081003, // 長島一揆-4
		eCommander_20081_004 = 20081004, // 長島一揆-3
		eCommander_20082_004 = 20082004, // 缶太郎-4
		eCommander_20083_004 = 20083004, // 滝川一益-4
		eCommander_20084_003 = 20084003, // 武田義信-3
		eCommander_20085_003 = 20085003, // 武田義信-3
		eCommander_20086_003 = 20086003, // 武田勝頼-3
		eCommander_20087_004 = 20087004, // 武田勝頼-4
		eCommander_20088_003 = 20088003, // 武田勝頼-3
		eCommander_20089_003 = 20089003, // 武田勝頼-3
		eCommander_20090_002 = 20090002, // 穴山梅雪-2
		eCommander_20091_003 = 20091003, // 武田義昌-3
		eCommander_20091_004 = 20091004, // 武田義昌-4
		eCommander_20092_003 = 20092003, // 武田信虎-3
		eCommander_20093_003 = 20093003, // 秋山虎繁-3
		eCommander_20094_003 = 20094003, // 飯富虎昌-3
		eCommander_20095_004 = 20095004, // 典厩信繁-4
		eCommander_20096_003 = 20096003, // 小畠虎盛-3
		eCommander_20097_004 = 20097004, // 山本勘助-4
		eCommander_20098_003 = 20098003, // 上杉房能-3
		eCommander_20099_003 = 20099003, // 真田昌幸-3
		eCommander_20100_002 = 20100002, // 加賀一向一揆-2
		eCommander_20101_002 = 20101002, // 真柄直隆-2
		eCommander_20102_003 = 20102003, // 上杉謙信-3
		eCommander_20103_005 = 20103005, // 上杉謙信-5
		eCommander_20104_005 = 20104005, // 上杉謙信-5
		eCommander_20105_004 = 20105004, // 上杉謙信-4
		eCommander_20106_005 = 20106005, // 上杉謙信-5
		eCommander_20107_003 = 20107003, // 徳川家康-3
		eCommander_20108_002 = 20108002, // 今川氏真-2
		eCommander_20109_003 = 20109003, // 徳川家康-3
		eCommander_20110_003 = 20110003, // 徳川家康-3
		eCommander_20111_005 = 20111005, // 徳川家康-5
		eCommander_20112_003 = 20112003, // 織田信長-3
		eCommander_20113_004 = 20113004, // 織田信長-4
		eCommander_20114_003 = 20114003, // 織田信長-3
		eCommander_20115_003 = 20115003, // 織田信長-3
		eCommander_20116_003 = 20116003, // 織田信長-3
		eCommander_20117_004 = 20117004, // 織田信長-4
		eCommander_20118_004 = 20118004, // 織田信長-4
		eCommander_20119_003 = 20119003, // 織田信忠-3
		eCommander_20120_003 = 20120003, // 佐久間信盛-3
		eCommander_20121_003 = 20121003, // 丹羽長秀-3
		eCommander_20122_003 = 20122003, // 織田信雄-3
		eCommander_20123_004 = 20123004, // 織田信雄-4
		eCommander_20124_004 = 20124004, // 織田信雄-4
		eCommander_20125_005 = 20125005, // 織田信雄-5
		eCommander_20126_003 = 20126003, // 柴田勝家-3
		eCommander_20127_003 = 20127003, // 柴田勝家-3
		eCommander_20128_003 = 20128003, // 柴田勝家-3
		eCommander_20129_004 = 20129004, // 柴田勝家-4
		eCommander_20129_005 = 20129005, // 柴田勝家-5
		eCommander_20130_004 = 20130004, // 柊田千代-4
		eCommander_20131_003 = 20131003, // 細川忠興-3
		eCommander_20132_004 = 20132004, // 細川忠興-4
		eCommander_20133_004 = 20133004, // 加藤清正-4
		eCommander_20134_004 = 20134004, // 加藤清正-4
		eCommander_20135_004 = 20135004, // 加藤清正-4
		eCommander_20136_004 = 20136004, // 加藤清正-4
		eCommander_20138_003 = 20138003, // 山本勘助-3
		eCommander_20139_003 = 20139003, // 柴田勝家-3
		eCommander_21000_003 = 21000003, // 豊臣秀吉-3
		eCommander_21001_004 = 21001004, // 豊臣秀吉-4
		eCommander_21002_003 = 21002003, // 黒田孝高-3
		eCommander_21003_003 = 21003003, // 蜂須賀正勝-3
		eCommander_21004_004 = 21004004, // 石田三成-4
		eCommander_21005_003 = 21005003, // 豊臣秀長-3
		eCommander_21005_004 = 21005004, // 豊臣秀長-4
		eCommander_21006_003 = 21006003, // 豊臣秀俊-3
		eCommander_21007_004 = 21007004, // 豊臣秀次-4
		eCommander_21008_003 = 21008003, // 秀頼-3
		eCommander_21008_004 = 21008004, // 秀頼-4
		eCommander_21009_003 = 21009003, // 毛利輝元-3
		eCommander_21010_004 = 21010004, // 浅野長政-4
		eCommander_21010_005 = 21010005, // 浅野長政-5
		eCommander_21011_003 = 21011003, // 片桐且元-3
		eCommander_50004_004 = 50004004, // 坂内尚斉-4
		eCommander_50005_004 = 50005004, // 狂言師・小五郎-4
		eCommander_50020_002 = 50020002, // 御館方武将-2
		eCommander_50021_002 = 50021002, // 御館方武将-2
		eCommander_50022_002 = 50022002, // 御館方武将-2
		eCommander_50023_002 = 50023002, // 御館方武将-2
		eCommander_50042_005 = 50042005, // 明石-5
		eCommander_50044_002 = 50044002, // 小野お通-2
		eCommander_50045_002 = 50045002, // 春日局-2
		eCommander_50054_003 = 50054003, // 竹中-3
		eCommander_50057_000 = 50057000,	// 堺衆
		eCommander_50057_001 = 50057001,	// 堺衆
		eCommander_50057_002 = 50057002,	// 堺衆
		eCommander_50058_000 = 50058000,	// 雑賀衆
		eCommander_50058_001 = 50058001,	// 雑賀衆
		eCommander_50058_002 = 50058002,	// 雑賀衆
		eCommander_50059_000 = 50059000,	// 根来衆
		eCommander_50059_001 = 50059001,	// 根来衆
		eCommander_50059_002 = 50059002,	// 根来衆
		eCommander_50060_000 = 50060000,	// 伊賀衆
		eCommander_50060_001 = 50060001,	// 伊賀衆
		eCommander_50060_002 = 50060002,	// 伊賀衆
		eCommander_50061_000 = 50061000,	// 甲賀衆
		eCommander_50061_001 = 50061001,	// 甲賀衆
		eCommander_50061_002 = 50061002,	// 甲賀衆
		eCommander_50062_000 = 50062000,	// 薩摩兵
		eCommander_50062_001 = 50062001,	// 薩摩兵
		eCommander_50062_002 = 50062002,	// 薩摩兵
		eCommander_50082_005 = 50082005,	// 可児才蔵
		eCommander_50083_003 = 50083003,	// 川中島-3
		eCommander_50084_005 = 50084005,	// お松-5
		eCommander_50085_005 = 50085005,	// 真田昌幸-5
		eCommander_50086_004 = 50086004,	// 武田勝頼-4
		eCommander_50087_004 = 50087004,	// 伊達政宗-4
		eCommander_50088_005 = 50088005,	// 前田利家-5
		eCommander_50089_005 = 50089005,	// 立花宗茂-5
		eCommander_50090_005 = 50090005,	// ガラシャ-5

		/// <summary>
		/// eMax follows the last entry and so equals 50090006; it is not a count of cards.
		/// </summary>
		eMax

    };

    //! CSVの列
    private enum eColumn
    {
		/// <summary>
		/// 武将ID
		/// </summary>
		e_CardEnum = 0,
		
		/// <summary>
		/// 武将ID
		/// </summary>
		e_CardEnumValue,

		/// <summary>
		/// 名前
		/// </summary>
		e_name,

		/// <summary>
		/// フリガナ
		/// </summary>
		e_Kana,

		/// <summary>
		/// 性別 1:男/それ以外:女
		/// </summary>
		e_Sex,

		/// <summary>
		/// レアリティ
		/// </summary>
		e_rarity,

		/// <summary>
		/// コスト
		/// </summary>
		e_cost,

		/// <summary>
		/// 家系０
		/// </summary>
		e_Family1,

		/// <summary>
		/// 家系1
		/// </summary>
		e_Family2,

		/// <summary>
		/// 部隊名
		/// </summary>
		e_UnitName,

		/// <summary>
		/// 家紋ID
		/// </summary>
		e_EmblemID,

		/// <summary>
		/// 最大レベル
		/// </summary>
		e_MaxLv,

		/// <summary>
		/// 士
		/// </summary>
		e_Soldier,

		/// <summary>
		/// 攻
		/// </summary>
		e_Attack,

		/// <summary>
		/// 防
		/// </summary>
		e_Defence,

		/// <summary>
		/// 知
		/// </summary>
		e_Intelligence,

		/// <summary>
		/// 士係数
		/// </summary>
		e_SoldierCoefficient,

		/// <summary>
		/// 攻係数
		/// </summary>
		e_AttackCoefficient,

		/// <summary>
		/// 防係数
		/// </summary>
		e_DefenceCoefficient,

		/// <summary>
		/// 知係数
		/// </summary>
		e_IntelligenceCoefficient,

		/// <summary>
		/// 士成長値
		/// </summary>
		e_SoldierGrow,

		/// <summary>
		/// 攻成長値
		/// </summary>
		e_AttackGrow,

		/// <summary>
		/// 防成長値
		/// </summary>
		e_DefenceGrow,

		/// <summary>
		/// 知成長値
		/// </summary>
		e_IntelligenceGrow,

		/// <summary>
		/// 政治力
		/// </summary>
		e_Politics,

		/// <summary>
		/// 政治力係数
		/// </summary>
		e_PoliticsCoefficient,

		/// <summary>
		/// 政治力成長値
		/// </summary>
		e_PoliticsGrow,

		/// <summary>
		/// 兵科
		/// </summary>
		e_JobType,

		/// <summary>
		/// 兵科Lv
		/// </summary>
		e_JobLv,
		
		/// <summary>
		/// 戦闘スキルID１
		/// </summary>
		e_BattleSkill1,

		/// <summary>
		/// 戦闘スキルID2
		/// </summary>
		e_BattleSkill2,

		/// <summary>
		/// 政治スキルID1
		/// </summary>
		e_PolliticsSkill1,
		
		/// <summary>
		/// 政治スキルID2
		/// </summary>
		e_PolliticsSkill2,

		/// <summary>
		/// 戦闘設備1
		/// </summary>
		e_BattleEquip1,

		/// <summary>
		/// 戦闘設備2
		/// </summary>
		e_BattleEquip2,

		/// <summary>
		/// 政治設備1
		/// </summary>
		e_PolliticsEquip1,

		/// <summary>
		/// 政治設備2
		/// </summary>
		e_PolliticsEquip2,

		/// <summary>
		/// 素体経験値
		/// </summary>
		e_SynthBaseEXP,

		/// <summary>
		/// 売却金額
		/// </summary>
		e_SaleBaseMoney,

		/// <summary>
		/// 限界突破フラグ
		/// </summary>
		e_LimitBreakFlg,

		/// <summary>
		/// 表示順
		/// </summary>
		e_DispPos,

		/// <summary>
		/// タイトル
		/// </summary>
		e_Title,

		/// <summary>
		/// 説明文
		/// </summary>
		e_Explanation,

		/// <summary>
		/// アイコンテクスチャの名前
		/// </summary>
		e_IconTextureName,

		/// <summary>
		/// カードテクスチャの名前
		/// </summary>
		e_CardTextureName,

		/// <summary>
		/// 限界突破ビフォーアフターパターン名
		/// </summary>
		e_LimitBreakName,

		/// <summary>
		/// ドロップしない(0:しない 1:する)
		/// </summary>
		e_DropDisable,
    }
};
