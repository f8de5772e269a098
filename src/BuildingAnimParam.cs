/*
 * Parses a CSV table of building sprite animations into a static dictionary keyed by the integer
 * ID in each row, plus a list of those IDs in row order. Either Load overload builds a
 * UnicodeCSVReader and hands it to LoadParam, which replaces both containers outright, so a Load
 * must run before Get, GetIDList or GetDictionary return data. Each row becomes an Element holding
 * up to ten texture names, their frame counts wrapped in clsAnimSet, and a random-playback flag.
 * The containers are shared static state handed out by reference, so every caller sees the same
 * loaded data.
 */
using System.Collections.Generic;

using UnityEngine;

public class BuildingAnimParam
{
	// [0]はEnum値
	// [1]ともにはIDが入る
	enum eColumn : int {
		/// <summary>
		/// Column indexes into each CSV row; column 0 only marks whether a row is used, and an
		/// empty cell there makes LoadParam skip the row.
		/// </summary>
		e_Enum = 0,
		/// <summary>
		/// Column 1 holds the integer key that becomes the dictionary key and is cast to eID.
		/// </summary>
		e_EnumValue,
		/// <summary>
		/// Texture and frame columns alternate from here: texture slot k sits at column 2 + 2k and
		/// its frame count at 3 + 2k, so the tenth slot ends at columns 20 and 21; LoadParam
		/// computes these offsets from the first pair rather than naming each column.
		/// </summary>
		e_AnimationTextureID1,
		e_AnimationFrameNum1,
		e_AnimationTextureID2,
		e_AnimationFrameNum2,
		e_AnimationTextureID3,
		e_AnimationFrameNum3,
		e_AnimationTextureID4,
		e_AnimationFrameNum4,
		e_AnimationTextureID5,
		e_AnimationFrameNum5,
		e_AnimationTextureID6,
		e_AnimationFrameNum6,
		e_AnimationTextureID7,
		e_AnimationFrameNum7,
		e_AnimationTextureID8,
		e_AnimationFrameNum8,
		e_AnimationTextureID9,
		e_AnimationFrameNum9,
		e_AnimationTextureID10,
		e_AnimationFrameNum10,
		/// <summary>
		/// Column 22, right after the last frame column; any nonzero integer turns on random
		/// playback.
		/// </summary>
		e_RandamAnimFlg,
	}; // enum eColumn


	/// <summary>
	/// 列挙型名は別に実装しているのでなくても動くが、何かの役に立つかもしれないので実装
	/// </summary>

	public enum eID {
		eInvalid= -1,                                   // @field
		/// <summary>
		/// Member values equal the integers expected in column 1, so casting the parsed int lands
		/// on the matching member; a row whose value has no member still loads and is cast to an
		/// unnamed eID value.
		/// </summary>
		eBuildingAnim_00500_001 = 500001,               // @field
		eBuildingAnim_00503_001 = 503001,               // @field
		eBuildingAnim_00504_001 = 504001,               // @field
		eBuildingAnim_00505_001 = 505001,               // @field
		eBuildingAnim_00508_001 = 508001,               // @field
		eBuildingAnim_00509_001 = 509001,               // @field
		eBuildingAnim_00512_001 = 512001,               // @field
		eBuildingAnim_00513_001 = 513001,               // @field
		eBuildingAnim_00517_001 = 517001,               // @field
		eBuildingAnim_00519_001 = 519001,               // @field
		eBuildingAnim_00521_001 = 521001,               // @field
		eBuildingAnim_00522_001 = 522001,               // @field
		eBuildingAnim_00525_001 = 525001,               // @field
		eBuildingAnim_00526_001 = 526001,               // @field
		eBuildingAnim_00528_001 = 528001,               // @field
		eBuildingAnim_00529_001 = 529001,               // @field
		eBuildingAnim_00532_001 = 532001,               // @field
		eBuildingAnim_00535_001 = 535001,               // @field
		eBuildingAnim_02401_001 = 2401001,              // @field
		eBuildingAnim_02402_001 = 2402001,              // @field
		eBuildingAnim_02403_001 = 2403001,              // @field
		eBuildingAnim_02404_001 = 2404001,              // @field
		eBuildingAnim_02405_001 = 2405001,              // @field
		eBuildingAnim_02406_001 = 2406001,              // @field
		eBuildingAnim_02407_001 = 2407001,              // @field
		eBuildingAnim_02408_001 = 2408001,              // @field
		eBuildingAnim_02409_001 = 2409001,              // @field
		eBuildingAnim_02410_001 = 2410001,              // @field
		eBuildingAnim_02411_001 = 2411001,              // @field
		eBuildingAnim_02412_001 = 2412001,              // @field
		eBuildingAnim_02413_001 = 2413001,              // @field
		eBuildingAnim_02414_001 = 2414001,              // @field
		eBuildingAnim_02415_001 = 2415001,              // @field
		eBuildingAnim_02416_001 = 2416001,              // @field
		eBuildingAnim_02417_001 = 2417001,              // @field
		eBuildingAnim_02801_001 = 2801001,              // @field
		eBuildingAnim_02802_001 = 2802001,              // @field
		eBuildingAnim_02803_001 = 2803001,              // @field
		eBuildingAnim_02804_001 = 2804001,              // @field
		eBuildingAnim_02805_001 = 2805001,              // @field
		eBuildingAnim_02806_001 = 2806001,              // @field
		eBuildingAnim_02807_001 = 2807001,              // @field
		eBuildingAnim_02808_001 = 2808001,              // @field
		eBuildingAnim_02809_001 = 2809001,              // @field
		eBuildingAnim_02810_001 = 2810001,              // @field
		eBuildingAnim_02811_001 = 2811001,              // @field
		eBuildingAnim_02812_001 = 2812001,              // @field
		eBuildingAnim_02813_001 = 2813001,              // @field
		eBuildingAnim_02814_001 = 2814001,              // @field
		eBuildingAnim_02815_001 = 2815001,              // @field
		eBuildingAnim_02816_001 = 2816001,              // @field
		eBuildingAnim_02817_001 = 2817001,              // @field
		eBuildingAnim_02818_001 = 2818001,              // @field
		eBuildingAnim_02819_001 = 2819001,              // @field
		eBuildingAnim_02820_001 = 2820001,              // @field
		eBuildingAnim_02821_001 = 2821001,              // @field
		eBuildingAnim_02822_001 = 2822001,              // @field
		eBuildingAnim_02823_001 = 2823001,              // @field
		eBuildingAnim_02824_001 = 2824001,              // @field
		eBuildingAnim_02825_001 = 2825001,              // @field
		eBuildingAnim_02826_001 = 2826001,              // @field
		eBuildingAnim_02827_001 = 2827001,              // @field
		eBuildingAnim_02828_001 = 2828001,              // @field
		eBuildingAnim_02829_001 = 2829001,              // @field
		eBuildingAnim_02830_001 = 2830001,              // @field
		eBuildingAnim_02831_001 = 2831001,              // @field
		eBuildingAnim_02832_001 = 2832001,              // @field
		eBuildingAnim_02833_001 = 2833001,              // @field
		eBuildingAnim_02834_001 = 2834001,              // @field
		eBuildingAnim_02835_001 = 2835001,              // @field
		eBuildingAnim_02836_001 = 2836001,              // @field
		eBuildingAnim_02837_001 = 2837001,              // @field
		eBuildingAnim_02838_001 = 2838001,              // @field
		eBuildingAnim_02839_001 = 2839001,              // @field
		eBuildingAnim_02840_001 = 2840001,              // @field
		eBuildingAnim_02841_001 = 2841001,              // @field
		eBuildingAnim_02842_001 = 2842001,              // @field
		eBuildingAnim_02843_001 = 2843001,              // @field
		eBuildingAnim_02844_001 = 2844001,              // @field
		eBuildingAnim_02845_001 = 2845001,              // @field
		eBuildingAnim_02846_001 = 2846001,              // @field
		eBuildingAnim_02847_001 = 2847001,              // @field
		eBuildingAnim_02848_001 = 2848001,              // @field
		eBuildingAnim_01044_001 = 1044001,              // @field
		eBuildingAnim_10003_001 = 10003001,             // @field
		eBuildingAnim_10004_001 = 10004001,             // @field
		eBuildingAnim_10005_001 = 10005001,             // @field
		eBuildingAnim_10006_001 = 10006001,             // @field
		eBuildingAnim_10007_001 = 10007001,             // @field
		eBuildingAnim_10008_001 = 10008001,             // @field
		eBuildingAnim_10009_001 = 10009001,             // @field
		eBuildingAnim_10010_001 = 10010001,             // @field
		eBuildingAnim_10011_001 = 10011001,             // @field
		eBuildingAnim_10015_001 = 10015001,             // @field
		eBuildingAnim_10016_001 = 10016001,             // @field
		eBuildingAnim_10017_001 = 10017001,             // @field
		eBuildingAnim_10018_001 = 10018001,             // @field
		eBuildingAnim_10019_001 = 10019001,             // @field
		eBuildingAnim_10021_001 = 10021001,             // @field
		eBuildingAnim_10028_001 = 10028001,             // @field
		eBuildingAnim_10029_001 = 10029001,             // @field
		eBuildingAnim_10035_001 = 10035001,             // @field
		eBuildingAnim_10051_001 = 10051001,             // @field
		eBuildingAnim_10052_001 = 10052001,             // @field
		eBuildingAnim_10054_001 = 10054001,             // @field
		eBuildingAnim_10057_001 = 10057001,             // @field
		eBuildingAnim_10063_001 = 10063001,             // @field
		eBuildingAnim_10069_001 = 10069001,             // @field
		eBuildingAnim_10071_001 = 10071001,             // @field
		eBuildingAnim_10074_001 = 10074001,             // @field
		eBuildingAnim_10078_001 = 10078001,             // @field
		eBuildingAnim_10083_001 = 10083001,             // @field
		eBuildingAnim_10086_001 = 10086001,             // @field
		eBuildingAnim_10087_001 = 10087001,             // @field
		eBuildingAnim_10088_001 = 10088001,             // @field
		eBuildingAnim_10089_001 = 10089001,             // @field
		eBuildingAnim_10090_001 = 10090001,             // @field
		eBuildingAnim_10097_001 = 10097001,             // @field
		eBuildingAnim_10100_001 = 10100001,             // @field
		eBuildingAnim_10102_001 = 10102001,             // @field
		eBuildingAnim_10103_001 = 10103001,             // @field
		eBuildingAnim_10104_001 = 10104001,             // @field
		eBuildingAnim_01054_001 = 1054001,             // @field
		eBuildingAnim_01055_001 = 1055001,             // @field
		eBuildingAnim_01056_001 = 1056001,             // @field
		eBuildingAnim_10105_001 = 10105001,             // @field
		eBuildingAnim_10106_001 = 10106001,             // @field
		eBuildingAnim_10107_001 = 10107001,             // @field
		eBuildingAnim_10111_001 = 10111001,             // @field
		eBuildingAnim_10112_001 = 10112001,             // @field
		eBuildingAnim_10126_001 = 10126001,             // @field
		eBuildingAnim_10127_001 = 10127001,             // @field
		eBuildingAnim_10128_001 = 10128001,             // @field
		eBuildingAnim_10132_001 = 10132001,             // @field
		eBuildingAnim_10133_001 = 10133001,             // @field
		eBuildingAnim_10134_001 = 10134001,             // @field
		eBuildingAnim_10135_001 = 10135001,             // @field
		eBuildingAnim_10136_001 = 10136001,             // @field
		eBuildingAnim_10140_001 = 10140001,             // @field
		eBuildingAnim_10141_001 = 10141001,             // @field
		eBuildingAnim_10142_001 = 10142001,             // @field
		eBuildingAnim_10143_001 = 10143001,             // @field
		eBuildingAnim_10144_001 = 10144001,             // @field
		eBuildingAnim_10145_001 = 10145001,             // @field
		eBuildingAnim_10146_001 = 10146001,             // @field
		eBuildingAnim_10147_001 = 10147001,             // @field
		eBuildingAnim_10148_001 = 10148001,             // @field
		eBuildingAnim_10149_001 = 10149001,             // @field
		eBuildingAnim_10151_001 = 10151001,             // @field
		eBuildingAnim_10154_001 = 10154001,             // @field
		eBuildingAnim_10155_001 = 10155001,             // @field
		eBuildingAnim_10156_001 = 10156001,             // @field
		eBuildingAnim_10157_001 = 10157001,             // @field
		eBuildingAnim_10158_001 = 10158001,             // @field
		eBuildingAnim_10159_001 = 10159001,             // @field
		eBuildingAnim_10160_001 = 10160001,             // @field
		eBuildingAnim_03001_001 = 3001001,             // @field
		eBuildingAnim_03002_001 = 3002001,             // @field
		eBuildingAnim_03003_001 = 3003001,             // @field
		eBuildingAnim_03004_001 = 3004001,             // @field
		eBuildingAnim_03101_001 = 3101001,             // @field
		eBuildingAnim_03102_001 = 3102001,             // @field
		eBuildingAnim_03103_001 = 3103001,             // @field
		eBuildingAnim_03104_001 = 3104001,             // @field
		eBuildingAnim_03201_001 = 3201001,             // @field
		eBuildingAnim_03202_001 = 3202001,             // @field
		eBuildingAnim_03203_001 = 3203001,             // @field
		eBuildingAnim_03204_001 = 3204001,             // @field
		eBuildingAnim_03301_001 = 3301001,             // @field
		eBuildingAnim_03302_001 = 3302001,             // @field
		eBuildingAnim_03303_001 = 3303001,             // @field
		eBuildingAnim_03304_001 = 3304001,             // @field
		eBuildingAnim_03401_001 = 3401001,             // @field
		eBuildingAnim_03402_001 = 3402001,             // @field
		eBuildingAnim_03403_001 = 3403001,             // @field
		eBuildingAnim_03404_001 = 3404001,             // @field
		eBuildingAnim_03501_001 = 3501001,             // @field
		eBuildingAnim_03502_001 = 3502001,             // @field
		eBuildingAnim_03503_001 = 3503001,             // @field
		eBuildingAnim_03504_001 = 3504001,             // @field
		eBuildingAnim_03601_001 = 3601001,             // @field
		eBuildingAnim_03602_001 = 3602001,             // @field
		eBuildingAnim_03603_001 = 3603001,             // @field
		eBuildingAnim_03604_001 = 3604001,             // @field
		eBuildingAnim_03701_001 = 3701001,             // @field
		eBuildingAnim_03702_001 = 3702001,             // @field
		eBuildingAnim_03703_001 = 3703001,             // @field
		eBuildingAnim_03704_001 = 3704001,             // @field
		eBuildingAnim_03801_001 = 3801001,             // @field
		eBuildingAnim_03802_001 = 3802001,             // @field
		eBuildingAnim_03803_001 = 3803001,             // @field
		eBuildingAnim_03804_001 = 3804001,             // @field
		eBuildingAnim_03901_001 = 3901001,             // @field
		eBuildingAnim_03902_001 = 3902001,             // @field
		eBuildingAnim_03903_001 = 3903001,             // @field
		eBuildingAnim_03904_001 = 3904001,             // @field
		eBuildingAnim_04001_001 = 4001001,             // @field
		eBuildingAnim_04002_001 = 4002001,             // @field
		eBuildingAnim_04003_001 = 4003001,             // @field
		eBuildingAnim_04004_001 = 4004001,             // @field
		eBuildingAnim_04101_001 = 4101001,             // @field
		eBuildingAnim_04102_001 = 4102001,             // @field
		eBuildingAnim_04103_001 = 4103001,             // @field
		eBuildingAnim_04104_001 = 4104001,             // @field
		/// <summary>
		/// Value 4104002 is one above eBuildingAnim_04104_001, while the 10xxxxxx members are
		/// larger than it.
		/// </summary>
		eMax = 4104002,					// @field
	}; // enum eID

	/// <summary>
	/// One parsed row; its two arrays are filled by separate loops, so their lengths can differ.
	/// </summary>
	public class Element 
	{
		/// <summary>
		/// Texture names in slot order with every "-1" cell dropped; set to a possibly empty array,
		/// never null, by LoadParam.
		/// </summary>
		public string[]							m_BuildingAnimationTextureNameArray;
		/// <summary>
		/// One entry per accepted frame slot; LoadParam sets only m_FrameFront on each entry.
		/// </summary>
		public MeteoAnimationNotEditor.clsAnimSet[]	m_BuildingAnimationFrameArray;
		/// <summary>
		/// True when the row's column 22 is nonzero.
		/// </summary>
		public bool								m_bRandamAnim;
	}	// public class Element 

	///////////////////////////////////////////////////////////////////////////////
	/// !! 以下はコードで固定の処理のため、触る必要がないかもしれません !! ///////
	///////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// <para>Param読み込み</para>
	/// <para>(ストリーム・バイナリは従来はParamManagerで行っていたが、</para>
	/// <para>  Param毎に必要なものを読み込むので、ここで行う)</para>
	/// </summary>
	/// <param name='text'>Text.</param>
	public static void Load(TextAsset text)
	{
		// Builds the reader from the asset, then LoadParam fills the static m_DB and m_DBKeyList
		// from it.
		UnicodeCSVReader		CSVReader = new UnicodeCSVReader(text);

		LoadParam(CSVReader);
	}	// public static void Load(TextAsset text)

	/// <summary>
	/// テキストで直接LOADを行う
	/// </summary>
	/// <param name='text'>Text.</param>
	public static void Load(string text)
	{
		UnicodeCSVReader		CSVReader = new UnicodeCSVReader();
		// The parameterless reader is given the text through textparse before LoadParam reads its
		// rows.
		CSVReader.textparse(text);

		LoadParam(CSVReader);
	}	// public static void Load(string text)

	/// <summary>
	/// 実際の配列をパースする
	/// </summary>
	/// <param name='reader'>Reader.</param>
	private static void LoadParam(UnicodeCSVReader reader)
	{
		// Passes the static fields by ref so the public overload can replace them; anything loaded
		// earlier is dropped.
		LoadParam(reader, ref m_DB, ref m_DBKeyList);

	}	// private static void LoadParam(UnicodeCSVReader reader)

	/// <summary>
	/// リフレクション専用パラメタ別ローダー
	/// </summary>
	/// <param name="reader">Reader.</param>
	/// <param name="dictionary">Dictionary.</param>
	/// <param name="idList">Identifier list.</param>
	public static void LoadParam(UnicodeCSVReader reader, ref Dictionary<int, Element> dictionary, ref List<eID> idList)
	{
		// Fresh containers on every call: the ref targets are overwritten rather than merged, so
		// loading a second table replaces the first instead of adding to it.
		dictionary = new Dictionary<int, Element>();
		idList = new List<eID>();

		// 行回し
		int		length = reader.getRowSize();
		for(int i=0; i < length; i ++)
		{
			// 空行は飛ばす
			if (reader.get(i, (int)eColumn.e_Enum) == string.Empty) continue;

			// データ取得
			// ID
			int		id = reader.getInt(i, (int)eColumn.e_EnumValue);

			// The ID is recorded in row order; a repeated ID appears twice in this list while the
			// dictionary keeps only the later row's Element.
			idList.Add((eID)id);

			Element		param = new Element();

			// 抽出するだけなので、string→数値変換はせずに、Sprite名を別配列に詰めておく


			//--------------------
			// アニメーションのIDを配列に詰める
			//--------------------
			List<string>		AnimTextureList = new List<string>();
			// Ten slots, matching e_AnimationTextureID1 through e_AnimationTextureID10.
			int		columnMax_tex = 10;
			for (int column_tex=0; column_tex<columnMax_tex; column_tex++) {
				// アニメーションのIDを先に配列に詰める
				int		column = (int)eColumn.e_AnimationTextureID1;	// 2
				// Slot k maps to column 2 + 2k: k = 0 gives column 2, k = 9 gives column 20.
				column	+= 2*column_tex;
				string	texName = reader.get(i, column);

				// "-1"ならば、詰めません
				if (texName != "-1") {
					// Only the exact text "-1" is left out; any other cell, including an empty
					// one, is kept as a name.
					AnimTextureList.Add(texName);
				}
			}
			param.m_BuildingAnimationTextureNameArray	= AnimTextureList.ToArray();


			//--------------------
			// アニメーションのフレーム数を配列に詰める
			//--------------------	
			List<MeteoAnimationNotEditor.clsAnimSet>	AnimFrameSetList = new List<MeteoAnimationNotEditor.clsAnimSet>();

			int		columnMax_frame = 10;
			for (int column_frame=0; column_frame<columnMax_frame; column_frame++) {
				// アニメーションフレーム数を配列に詰める
				int		column = (int)eColumn.e_AnimationFrameNum1;	// 3
				// Frame slot k maps to column 3 + 2k, the cell right after its texture: k = 0
				// gives 3, k = 9 gives 21.
				column	+= 2*column_frame;

				// 数値はint
				int	nFrame = reader.getInt(i, column);

				// 0以下ならば、詰めません、またTextureの配列数と比較して少なかったら、見放します
				if (nFrame > 0 && AnimTextureList.Count > column_frame) {
					// A frame entry is kept only when its count is positive and the kept-texture
					// count exceeds the slot index. Example: textures in slots 0 and 2 with slot 1
					// set to "-1" give a texture list of 2; frame slots 0 and 1 pass if positive,
					// slot 2 fails since 2 > 2 is false, so the second frame entry comes from slot
					// 1 while the second texture comes from slot 2.
					MeteoAnimationNotEditor.clsAnimSet	AnimeFrame = new MeteoAnimationNotEditor.clsAnimSet();
					AnimeFrame.m_FrameFront	= nFrame;
					AnimFrameSetList.Add(AnimeFrame);
				}
			}
			// Can be shorter than the texture array, for instance when a count is 0 or negative.
			param.m_BuildingAnimationFrameArray	= AnimFrameSetList.ToArray();


			//--------------------
			// ランダム再生するかどうか
			//--------------------
			bool		bRandam = (reader.getInt(i, (int)eColumn.e_RandamAnimFlg)==0)? false: true;
			// Any nonzero value, such as 2 or -1, gives true.
			param.m_bRandamAnim	= bRandam;


			// Indexer assignment, so a duplicate ID replaces the earlier Element without throwing.
			dictionary[id] = param;
		}	// for(int i=0; i < length; i ++)

	}	// public static void LoadParam(UnicodeCSVReader reader, ref Dictionary<int, Element> dictionary, ref List<eID> idList)
		
	/// <summary>
	/// パラメータ取得処理
	/// </summary>
	/// <returns>データ</returns>
	/// <param name="id">検索データID</param>
	public static Element Get(eID id)
	{
		Element param;

		// The lookup key is the enum's integer value, the same number read from column 1.
		int key = (int)id;

		// m_DB stays null until a Load call, so calling Get before loading throws
		// NullReferenceException here.
		bool rslt = m_DB.TryGetValue(key, out param);

		if (rslt == false)
		{
			// A miss yields null, so callers must handle a null Element for any ID absent from the
			// loaded table.
			param = null;
		}

		return param;
	}	// public static Element Get(eID id)

	public static List<eID> GetIDList()
	{
		// Returns the stored list itself, in row order and with any duplicate IDs; null before
		// loading, and edits made through it change the shared state.
		return m_DBKeyList;
	}	// public static List<eID> GetIDList()

	public static Dictionary<int, Element> GetDictionary()
	{
		// Returns the live dictionary, null before any Load; edits through it are seen by Get.
		return m_DB;
	}	// public static Dictionary<int, Element> GetDictionary()

	/// <summary>
	/// Keyをindexとして扱うDictionaryデータ
	/// </summary>
	private static Dictionary<int, Element> m_DB = null;

	/// <summary>
	/// Replaced, not cleared, on each load, so references obtained earlier keep pointing at the old
	/// list.
	/// </summary>
	private static List<eID> m_DBKeyList;                    // 読み込んだ行のIDリスト


}	// public class BuildingAnimParam
