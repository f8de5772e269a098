/*
 * Loads the commander evolution CSV, from a TextAsset or raw text, into a static dictionary keyed
 * by the Id column. Get returns a row by commander_evolution id. CardData reaches it with rarity
 * plus one for sell price, food cost and its experience table id. Load must run first, because Get
 * and GetKeys dereference the dictionary it creates.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardEvolutionParam
{
	/// <summary>
	/// Values count from 0 in declaration order and act as CSV column indexes, so inserting a
	/// member shifts every later column.
	/// </summary>
	private enum eColumn
	{
		e_Name = 0,
		e_Enum,
		e_Id,
		e_LvRequire,
		e_LvMax,
		e_CardId,
		e_hp,
		e_atk,
		e_def,
		e_int,
		e_curve,	//攻撃力曲線
		e_synth_exp_factor, // 錬成時の経験値補正値
		e_sell_price_factor, // 売却時の金額上昇補正値
		e_needs_food, // 強化にかかる食料（錬成クリックのコスト算出の対象）
		e_LevelupTableId,
	}

	public class Element
	{
		public string m_Name;
		public int m_LvRequire;
		public int m_LvMax;
		public int m_CardId;
		public int m_hp;		//体力
		public int m_atk;		//攻撃力
		public int m_def;		//防御力
		public int m_int;		//知力
		public int m_curve;		//ステータス曲線
		public float m_synth_exp_factor; // 錬成時の経験値補正値
		public float m_sell_price_factor; // 売却時の金額上昇補正値
		public int m_needs_food; // 強化にかかる食料（錬成クリックのコスト算出の対象）
		public int m_levelupTableId; // 経験値テーブルID
	}

	private static Dictionary<int, Element> m_DB;
	private static readonly string m_DBFile = "xlsDB/commander_evolution";
	
	public static void Load(TextAsset text)
	{
		UnicodeCSVReader reader = new UnicodeCSVReader(text);
		
		LoadParam(reader);
		
		reader = null;
	}
	
	public static void Load(string text) {
		UnicodeCSVReader reader = new UnicodeCSVReader();
		reader.textparse(text);
		LoadParam(reader);
		
		reader = null;
	}
	
	private static void LoadParam(UnicodeCSVReader reader)
	{
		// Each load replaces the whole table. Elements fetched earlier keep their old values.
		m_DB = new Dictionary<int, Element>();
		int num = reader.getRowSize();

		for(int i = 0; i < num; ++i)
		{
			int enumNum = reader.getInt(i, (int)eColumn.e_Id);

			Element elem = new Element();
			elem.m_Name = reader.get(i, (int)eColumn.e_Name);
			elem.m_LvRequire = reader.getInt(i, (int)eColumn.e_LvRequire);
			elem.m_LvMax = reader.getInt(i, (int)eColumn.e_LvMax);
			elem.m_CardId = reader.getInt(i, (int)eColumn.e_CardId);
			elem.m_hp = reader.getInt (i, (int)eColumn.e_hp);
			elem.m_atk = reader.getInt(i, (int)eColumn.e_atk);
			elem.m_def = reader.getInt(i, (int)eColumn.e_def);
			elem.m_int = reader.getInt(i, (int)eColumn.e_int);
			elem.m_curve = reader.getInt (i, (int)eColumn.e_curve);
			elem.m_synth_exp_factor = reader.getFloat (i, (int)eColumn.e_synth_exp_factor);
			elem.m_sell_price_factor = reader.getFloat (i, (int)eColumn.e_sell_price_factor);
			elem.m_needs_food = reader.getInt (i, (int)eColumn.e_needs_food);
			elem.m_levelupTableId = reader.getInt (i, (int)eColumn.e_LevelupTableId);
			// Indexer assignment means a later row with the same id overwrites the earlier one
			// instead of throwing.
			m_DB[enumNum] = elem;
		}
	}
	
	public static Element Get(commander_evolution.eID id)
	{
		Element elem;
		bool isValuePresent = m_DB.TryGetValue((int)id, out elem);
		if (isValuePresent == false) {
			elem = null;
		}
		// An unknown id yields null, which callers must check; CardData's methods do not.
		return elem;
	}

	public static Dictionary<int, Element>.KeyCollection GetKeys()
	{
		// The key collection belongs to the current dictionary. After a reload it still lists the
		// old keys.
		return m_DB.Keys;
	}
}
