/*
 * Collects constants and enums that the rest of the game shares: audio levels, render order
 * values, Unity layer numbers, shop and storage enums, time-unit strings, BGM and SE indices, a
 * storage requirement, weekdays and the GPS check-in interval.
 */
using UnityEngine;

public class clsCommonDefine{

	//	--------------------------------------------------------------------------------------------
	//	volum,ptich関係定数

	public const float VolumMax = 1.0f;
	public const float VolumHalf = 0.5f;
	public const float VolumOff = 0.0f;
	public const float PitchNormal = 1.0f;

	//	--------------------------------------------------------------------------------------------
	
	public enum eRenderOrder{
		
		/// <summary>
		/// Several members share a value (TitleTexLow, CastleTexLow and BattleTexLow are all 2100),
		/// so they compare equal, and converting 2100 back to a name can yield any of them.
		/// </summary>
		BackGround = 1000,
		MapChip = 1100, 
		BuildingBaseLow = 1200, 
		BuildingBaseLowSelect = 1210, 

		CommonTexLow = 2000,
		TitleTexLow = 2100,
		CastleTexLow = 2100,
		BattleTexLow = 2100,

		GachaLow = 3000,
		GeneralBackLow = 3100,
		GeneralIconLow = 3110,
		GeneralRareEffect = 3120,
		GeneralFrameLow = 3130,
		BuildingUILow = 3200,
		SpecialiteLow = 3200,
		CharactersLow = 3200,
		GeneralAddLow = 3210,
		EffectLow = 3300,
		GameFontLow = 4000,
		SystemFontLow = 4100,
		CutInLow = 4200,

		CommonTexHeight = 5000,
		TitleTexHeight = 5100,
		CastleTexHeight = 5100,
		BattleTexHeight = 5100,
		
		GachaHeight = 6000,
		GeneralBackHeight = 6100,
		GeneralIconHeight = 6200,
		GeneralFrameHeight = 6110,
		BuildingUIHeight = 6200,
		SpecialiteHeight = 6200,
		CharactersHeight = 6200,
		GeneralAddHeight = 6210,
		EffectHeight = 6300,
		GameFontHeight = 7000,
		SystemFontHeight = 7100,
		CutInHeight = 7200,
		FadeTexFront = 8000,
	};


	//	--------------------------------------------------------------------------------------------
	//	レイヤー定義

	public enum eLayer{
		
		/// <summary>
		/// Invalid (-1) marks "no layer"; CommonBlackBoardController uses it when no overlay object
		/// is in use.
		/// </summary>
		Invalid = -1,

		//	EDIT
		NguiLowestEdit = 9,
		NguiLowEdit = 10,
		EffectMiddleEdit = 11,
		NguiHeightEdit = 12,
		EffectFrontEdit = 13,
		NguiFrontEdit = 14,
		/// <summary>
		/// Shares 13 with EffectFrontEdit, so both names refer to the same layer.
		/// </summary>
		Edit = 13,		//	MCDMCameraのデバッグ中の設定で参照してるのでなくさないでください。

		//	GAME
		NguiLowGame = 15,
		EffectMiddleGame = 16,
		NguiHeightGame = 17,
		EffectFrontGame = 18,
		NguiFrontGame = 19,
		AnimMiddleGame = 20,
		NguiLowestGame = 21,
		AnimFrontGame = 22,

		/// <summary>
		/// The middle pair sits at 23 and 24, after the other Game layers.
		/// </summary>
		NguiMiddleEdit = 23,	//	上下に余裕を左右に追加したもの、GUIの上下下層用
		NguiMiddleGame = 24,
	};
	
	//	--------------------------------------------------------------------------------------------
	//	店で使うやつら

	public enum eExchangeRate{		//	戦や米と時間の交換率

		eKome = 0,
		eRyo, 
		eTime,
	};

	public static readonly string STRING_DAY = "日";
	public static readonly string STRING_HOUR = "時間";
	public static readonly string STRING_MIN = "分";
	public static readonly string STRING_SEC = "秒";

	public enum eBuildingStoreInfo{		//	建物の貯蔵の情報

		eRyoCost = 0,
		eCapacityIncrease,
		eCapacityMax,
	};

	public const int INITIAL_BUILDING_STORE_CAPACITY = 8;	//	初期貯蔵量

	public const int PLAYER_LV_MAX = 100;

	/// <summary>
	/// A small tolerance used when rounding up. The sample log above shows values just past a whole
	/// number, such as 120.00006, that appeared in the rice-to-time conversion.
	/// </summary>
	public const float CEIL_MARGIN = 0.0001f;	//	切り上げ時のマージン
												//	米→時間などで以下の様な現象が出ていた
												//	もし無限ループだったら上げてください。
												//	 219	2016/2/26 18:49:56	米121 →120	 消費量1.0000005収穫量1.0000005グラフ上限値120.00006
												//	 220	2016/2/26 18:49:57	米120 →119	 消費量1.0000005収穫量1.0000005グラフ上限値120.00006
   

	//	--------------------------------------------------------------------------------------------
	//	SE・BGM関連
	public enum eBgmIdx{
		/// <summary>
		/// Numbering starts at 1, so the ten tracks are 1 to 10 and bgm_Max is 11.
		/// </summary>
		Title = 1	,
		TownDay,
		TownNight,
		TownDayTest,
		TownNightTest,
		Battle,
		Battle02,
		Event01,
		bgm_09,
		Battle03,
		bgm_Max,
	};
	public enum eSeIdx{
		SysOk = 0,
		SysCancel,	
	};

	/// <summary>
	/// Given in megabytes, while CommonAssetBundle's cache limit is given in bytes.
	/// </summary>
	public const int REQUIRE_STRAGE_SIZE = 500;	// 必要容量 [MB]

	//	--------------------------------------------------------------------

	public enum eDay{

		/// <summary>
		/// Sunday = 0 through Saturday = 6 follows the same order as System.DayOfWeek; eMax is 7.
		/// </summary>
		eSunday = 0,
		eMonday,
		eTuesday,
		eWednesday,
		eThursday,
		eFriday,
		eSaturday,
		eMax,
	};
	/// <summary>
	/// TimeSpan(0, 3, 0) is hours, minutes, seconds, so the interval is three minutes.
	/// </summary>
	public static readonly System.TimeSpan GPS_CHECKIN_INTERVAL = new System.TimeSpan (0, 3, 0);	//	GPSのチェックイン時間の間隔（起動時、再起動時には限らない）

}
