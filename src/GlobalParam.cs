// 本体のグローバルパラメータ.

public static class GlobalParam {

	public const int ROW_START = 0; // パラメータは0行目から
	public static int komeMax { get; private set;}
	public static int zeniMax { get; private set; }

	private static string s_DBDir = "xlsDB/";
	private static readonly string s_DBFile = "GlobalParam";

	// Call this when loading DB.
	public static void Load() {
		// Load must run before komeMax or zeniMax are read; until then both stay 0.
		UnicodeCSVReader reader = new UnicodeCSVReader( s_DBDir + s_DBFile );
		LoadParam( reader );
		reader = null;
	}

	private static void LoadParam( UnicodeCSVReader reader ) {
		int iCnt = 0;
		// iCnt and the eParam offset advance together, so komeMax reads position (0,0) and zeniMax
		// reads (1,1).
		komeMax = reader.getInt( iCnt++, ROW_START + (int)eParam.komeMax );
		zeniMax = reader.getInt( iCnt++, ROW_START + (int)eParam.zeniMax );
	}

    public enum eParam {
		komeMax = 0,				// 米の所持数の上限
		zeniMax = 1,				// 銭の所持数の上限

		Max,
	}
}
