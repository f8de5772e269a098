/*
 * Loads the player-level table from CSV text and looks up rows by level. Both Load overloads fill
 * a UnicodeCSVReader and pass it to LoadParam. LoadParam replaces the whole table, reading one
 * Element per row at the column indexes given by eColumn. Get returns that level's row, or null.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 城主レベルの表: one row per player level with the experience needed and what the level allows.
/// </summary>
public class LevelParam
{
	/// <summary>
	/// The values are column indexes, so their order must match the CSV's column order.
	/// </summary>
	private enum eColumn
	{
		e_Level = 0,
		e_Exp,				// このレベルまでの累計経験値
		e_ExpNext,			// 次のレベルまでの経験値
		e_TradeMax,			// 銭の所持上限
		e_FoodMax,			// 米の所持上限
		e_TownNum,			// 城の数
		e_GridNum,			// 領地の広さ
		e_CostMax,			// 部隊コストの上限
		e_FriendNum,		// 友達の上限
		e_CommanderMax,		// 武将の所持上限
		e_RewardRyo,		// レベルアップ報酬の両
	}

	public class Element
	{
		public int level;
		public int exp;
		public int exp_next;
		public int trade_max;
		public int food_max;
		public int town_num;
		public int grid_num;
		public int cost_max;
		public int friend_num;
		public int commander_max;
		public int reward_ryo;
	}

	private static Dictionary<int, Element> m_DB = new Dictionary<int, Element>();

	public static void Load(TextAsset text)
	{
		UnicodeCSVReader reader = new UnicodeCSVReader(text);
		LoadParam(reader);
		reader = null;
	}

	public static void Load(string text)
	{
		UnicodeCSVReader reader = new UnicodeCSVReader();
		reader.textparse(text);
		LoadParam(reader);
		reader = null;
	}

	private static void LoadParam(UnicodeCSVReader reader)
	{
		// A new dictionary on each load means rows from an earlier load are dropped.
		m_DB = new Dictionary<int, Element>();
		int num = reader.getRowSize();
		for (int i = 0; i < num; ++i)
		{
			Element elem = new Element();
			elem.level = reader.getInt(i, (int)eColumn.e_Level);
			elem.exp = reader.getInt(i, (int)eColumn.e_Exp);
			elem.exp_next = reader.getInt(i, (int)eColumn.e_ExpNext);
			elem.trade_max = reader.getInt(i, (int)eColumn.e_TradeMax);
			elem.food_max = reader.getInt(i, (int)eColumn.e_FoodMax);
			elem.town_num = reader.getInt(i, (int)eColumn.e_TownNum);
			elem.grid_num = reader.getInt(i, (int)eColumn.e_GridNum);
			elem.cost_max = reader.getInt(i, (int)eColumn.e_CostMax);
			elem.friend_num = reader.getInt(i, (int)eColumn.e_FriendNum);
			elem.commander_max = reader.getInt(i, (int)eColumn.e_CommanderMax);
			elem.reward_ryo = reader.getInt(i, (int)eColumn.e_RewardRyo);
			// Keyed by the level column, so a duplicate level keeps only its last row.
			m_DB[elem.level] = elem;
		}
	}

	// レベルの行（表にないレベルはnull）
	public static Element Get(int level)
	{
		Element elem = null;
		// On a miss, TryGetValue leaves elem null.
		m_DB.TryGetValue(level, out elem);
		return elem;
	}
}
