/*
 * Loads a CSV sheet of per-battle special officer rates into static lookups and answers queries by
 * battle ID and officer ID. Both Load overloads parse the text with UnicodeCSVReader and hand it
 * to LoadParam, which rebuilds the dictionary keyed by IDEnumValue and a key list in row order.
 * The Get methods read the dictionary, so Load must run before any query.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// XLSx:cpu_special_bushoをC#に変換したものです
/// SHEET:cpu_special_busho
/// A: IDEnum
/// B: IDEnumValue
/// C: BattleID
/// D: BushoID
/// E: SoldierRate
/// F: AttackRate
/// G: DefenceRate
/// H: IntelligenceRate
///
/// </summary>
public class cpu_special_busho
{
    public class Element
    {
        public int		m_battleID;
        public int		m_bushoID;
        /// <summary>
        /// Index 0 is the soldier rate, 1 attack, 2 defence and 3 intelligence, filled in that
        /// order by LoadParam from consecutive columns.
        /// </summary>
        public float[]	m_rates = new float[4];
    }

    /// <summary>
    /// Member order gives the sheet's column indices, A through H as 0 through 7, used directly as
    /// the reader's column argument.
    /// </summary>
    private enum eColumn
    {
        IDEnum,
        IDEnumValue,
        BattleID,
        BushoID,
        SoldierRate,
        AttackRate,
        DefenceRate,
        IntelligenceRate,
    }

    private static readonly string m_DBFile = "xlsDB/cpu_special_busho";
    private static Dictionary<int, Element>	m_DB;
    private static List<eID> m_DBKeyList;

    public enum eID
    {
        eInvalid = -1,
        SpecialBusho_566 = 1,
        SpecialBusho_567,
        SpecialBusho_568,
        SpecialBusho_569,
        SpecialBusho_570,
        SpecialBusho_571,
        SpecialBusho_572,
        SpecialBusho_573,
        SpecialBusho_574,
        SpecialBusho_575,
        SpecialBusho_576,
        SpecialBusho_577,
        SpecialBusho_578,
        SpecialBusho_579,
        SpecialBusho_580,
        SpecialBusho_581,
        SpecialBusho_582,
        SpecialBusho_583,
        SpecialBusho_584,
        SpecialBusho_585,
        SpecialBusho_586,
        SpecialBusho_587,
        SpecialBusho_588,
        SpecialBusho_589,
        SpecialBusho_590,
        SpecialBusho_591,
        SpecialBusho_592,
        SpecialBusho_593,
        SpecialBusho_594,
        SpecialBusho_595,
        SpecialBusho_596,
        SpecialBusho_597,
        eMax,
    }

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

    private static void	LoadParam(UnicodeCSVReader	reader)
    {
        // Each load replaces both collections, so calling Load again discards earlier rows instead
        // of merging them.
        m_DB = new Dictionary<int, Element>();
        m_DBKeyList = new List<eID>();

        int maxRows = reader.getRowSize();
        for (int rows = 0;rows < maxRows;rows++)
        {
            // A row with an empty first cell is skipped entirely and adds neither a key nor an
            // element.
            if (reader.get(rows, 0) == string.Empty)
            {
                continue;
            }

            int i = 0;
            int id = reader.getInt(rows, (int)eColumn.IDEnumValue);
            // The key list gets one entry per row, so a repeated ID appears twice here while the
            // dictionary keeps only the last row for it.
            m_DBKeyList.Add((eID)id);
            Element element = new Element();
            element.m_battleID = reader.getInt(rows, (int)eColumn.BattleID);
            element.m_bushoID = reader.getInt(rows, (int)eColumn.BushoID);
            element.m_rates[i] = reader.getFloat(rows, (int)eColumn.SoldierRate);
            i++;
            element.m_rates[i] = reader.getFloat(rows, (int)eColumn.AttackRate);
            i++;
            element.m_rates[i] = reader.getFloat(rows, (int)eColumn.DefenceRate);
            i++;
            element.m_rates[i] = reader.getFloat(rows, (int)eColumn.IntelligenceRate);
            m_DB[id] = element;
        }
    }

    // バトルIDから特殊武将データの取得
    public static Element[] Get(int battle_id)
    {
        List<Element> list = new List<Element> ();

        // Only keys 1 through Count are probed, so with entries keyed 1, 2 and 5 the key-5 element
        // is never found. Matches come back in ascending key order, or an empty array when none
        // match.
        for (int i = 1; i < m_DB.Count + 1; i++)
        {
            Element data = null;
            bool isGet = m_DB.TryGetValue(i, out data);
            if (isGet == true && data != null)
            {
                if (data.m_battleID == battle_id)
                {
                    list.Add (data);
                }
            }
        }

        return list.ToArray ();
    }

    // バトルIDと武将IDから取得
    public static Element Get(List<int> battleIDs, int busho_id)
    {
        Element target = null;

        // Uses the same key probing and returns the first matching element in ascending key order,
        // or null when nothing matches.
        for (int i = 1; i < m_DB.Count + 1; i++)
        {
            Element data = null;
            bool isGet = m_DB.TryGetValue(i, out data);
            if (isGet == true && data != null)
            {
                if (battleIDs.Contains(data.m_battleID) && data.m_bushoID == busho_id)
                {
                    target = data;
                    break;
                }
            }
        }

        return target;
    }

    public static List<eID> GetIDList()
    {
        // Returns the stored list itself, so changes made by a caller persist until the next Load.
        return m_DBKeyList;
    }
}
