/*
 * Reads CSV rows of type, level and value into a dictionary keyed by type whose entries map level
 * to value, and GetParam looks one value up from it. Either Load overload must run before
 * GetParam, since m_DB stays null until LoadParam sets it.
 */
using System.Collections.Generic;	// Dictionary.

////////////////////////////////////////////////////////////////////////////
//! カードの数値係数取得
////////////////////////////////////////////////////////////////////////////
public class CardParamCurveParam
{
    //! コンストラクタ
    public CardParamCurveParam()
    {
    }

	//! DB
	static Dictionary<int, Dictionary<int, float>> m_DB;

	//! DAT
	private static readonly string m_DBFile = "xlsDB/commander_param_curve";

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
		// Each load builds a new table, so rows from an earlier load are dropped.
		m_DB = new Dictionary<int,Dictionary<int, float>>();

		int rowSize = reader.getRowSize();
		for (int nowRow = 0; nowRow < rowSize; ++nowRow)
		{
			int type = reader.getInt(nowRow, (int)eColumn.e_Type);
			int lv = reader.getInt(nowRow, (int)eColumn.e_Lv);
			float val = reader.getFloat(nowRow, (int)eColumn.e_Val);

			// The inner dictionary for a type is made the first time that type appears; if a type
			// and level pair repeats, the later row's value wins.
			if (!m_DB.ContainsKey (type)) {
				m_DB[type] = new Dictionary<int, float>();
			}
			
			m_DB[type][lv] = val;
		}
    }

    //! IDで要素を取得
	public static float GetParam(int type, int lv)
    {
		Dictionary<int, float> dic = null;

		// A missing type or level logs a warning and returns 0, so callers cannot tell it apart
		// from a stored 0.
		if (!m_DB.TryGetValue(type, out dic)) {
			UnityEngine.Debug.LogWarning("param type:" + type.ToString () + " is not exist!");
			return 0.0f;
		}

		float val = 0.0f;
		if (!dic.TryGetValue(lv, out val)) {
			UnityEngine.Debug.LogWarning("param type:" + type.ToString () + " lv:" + lv.ToString () + " is not exist!");
			return 0.0f;
		}
		UnityEngine.Debug.LogWarning("param type:" + type.ToString () + " lv:" + lv.ToString () + " " + val);

        return val;
    }

    //! 項目
    enum eColumn
    {
		e_Type = 0,
		e_Lv,
		e_Val,
    };

    //! 要素
    public class Element
    {
		public int m_Type;
		public int m_Lv;
		public float m_Val;
    }
};
