/**
 * @file   BuildingDirectionParam.cs
 * @brief  建物接続値パラメータ
 */

using UnityEngine;
using System.Collections.Generic;

/// 建物方向パラメータ
public class BuildingDirectionParam
{
    /// <summary>
    /// 列
    /// </summary>
    private enum eColumn
    {
        e_Enum,
        /// <summary>
        /// Holds the numeric ID that LoadParam uses both as the dictionary key and as the entry
        /// appended to the ID list.
        /// </summary>
        e_EnumValue,
        /// <summary>
        /// Connection columns start at index 2. The enum lists eRCorner before eLCorner, and the
        /// CSV layout must follow this member order, not the order in which LoadParam adds the
        /// keys.
        /// </summary>
        eLBLine
        ,eRBLine
        ,eRCorner
        ,eLCorner
        ,eBCorner
        ,eTCorner
        ,eLTThree
        ,eRTThree
        ,eLBThree
        ,eRBThree
        ,eCross
        ,eLTEnd
        ,eRTEnd
        ,eLBEnd
        ,eRBEnd
        ,eLBLineAlone
        ,eRBLineAlone
        ,eRT_RT
        ,eLB_LB
        ,eRB_RB
        ,eLT_LT
        ,eRLTB_LTRTRB
        ,eRLTB_LTLBRB
        ,eRLTB_RTLBRB
        ,eRLTB_LTRTLB
        ,eRLTB_RTRB 
        ,eRLTB_LBRB
        ,eRLTB_LTLB
        ,eRLTB_LTRT
        ,eRLTB_LTRB
        ,eRLTB_RTLB
        ,eRLTB_RB
        ,eRLTB_LB 
        ,eRLTB_LT
        ,eRLTB_RT
        ,eRTB_RTRB
        ,eRLB_LBRB
        ,eLTB_LTLB
        ,eRLT_LTRT
        ,eRLTB_LTRTLBRB
        ,eLTB_LB
        ,eLTB_LT
        ,eRLT_LT
        ,eRLT_RT 
        ,eRLB_LB 
        ,eRLB_RB
        ,eRTB_RB
        ,eRTB_RT
    };

    /// <summary>
    /// 要素
    /// </summary>
    public class Element
    {
        /// <summary>
        /// LoadParam fills this with one entry per connection chip kind using Dictionary.Add, so
        /// each key appears once per element. GetByBuildingID searches the values of this map, so a
        /// building ID placed in two rows is found in whichever element the scan reaches first.
        /// </summary>
        public Dictionary<BuildingObject.eConnectChipItem, BuildingParam.eID> m_BuildingIDDictionary;
    }

    /// <summary>
    /// LoadParam casts the CSV value column straight to this type and accepts any integer. A row
    /// may therefore carry a value that has no named member here.
    /// </summary>
    public enum eID
    {
        /// <summary>
        /// Get(eInvalid) looks up key -1 and returns null unless some CSV row carries that value.
        /// </summary>
        eInvalid = -1,

        /// <summary>
        /// Members are grouped by thousands (1 to 7, 1001 to 1002, 2001 to 2013). These numbers are
        /// the keys of m_DB, so they must match the CSV value column exactly.
        /// </summary>
        eBuildingDirection_0001 = 1,
        eBuildingDirection_0002 = 2,
        eBuildingDirection_0003 = 3,
        eBuildingDirection_0004 = 4,
        eBuildingDirection_0005 = 5,
        eBuildingDirection_0006 = 6,
        eBuildingDirection_0007 = 7,

        eBuildingDirection_1001 = 1001,
        eBuildingDirection_1002 = 1002,

        eBuildingDirection_2001 = 2001,
        eBuildingDirection_2002 = 2002,
        eBuildingDirection_2003 = 2003,
        eBuildingDirection_2004 = 2004,
        eBuildingDirection_2005 = 2005,
        eBuildingDirection_2006 = 2006,
        eBuildingDirection_2007 = 2007,
        eBuildingDirection_2008 = 2008,
        eBuildingDirection_2009 = 2009,
        eBuildingDirection_2010 = 2010,
        eBuildingDirection_2011 = 2011,
        eBuildingDirection_2012 = 2012,
        eBuildingDirection_2013 = 2013,
        /// <summary>
        /// Takes the value 2014, one past the last explicit member, so it is not a count of
        /// members. There are 22 named IDs besides eInvalid.
        /// </summary>
        eMax	// (最大)
    }

    //------------------------------------------------------------------
    // 静的変数
    //------------------------------------------------------------------
    static private List<eID> m_DBKeyList;    // DB Keyリスト
    /// <summary>
    /// Keyed by the int value of eID. It stays null until a Load overload runs. Get and
    /// GetByBuildingID dereference it directly, and GetDictionary hands it out as is.
    /// </summary>
    static private Dictionary<int, Element>    m_DB = null;    // DB

    /// <summary>
    /// TextAssetからロード
    /// </summary>
    public static void Load( TextAsset text )
    {
        // The TextAsset overload gives the asset to the reader's constructor, whereas the string
        // overload below builds an empty reader and parses explicitly.
        UnicodeCSVReader reader = new UnicodeCSVReader(text);

        // パラメータ読み込み
        LoadParam( reader );

        // Only drops this local reference; the rows have already been turned into elements stored
        // in m_DB and m_DBKeyList.
        reader = null;
    }
    /// <summary>
    /// Same as the TextAsset overload but for raw CSV text. Calling either overload replaces all
    /// data from any previous load.
    /// </summary>
    public static void Load(string text)
    {
        UnicodeCSVReader reader = new UnicodeCSVReader();

        // Parsing must happen before LoadParam, which reads rows and columns straight from the
        // reader.
        reader.textparse(text);

        // パラメータ読み込み
        LoadParam(reader);

        reader = null;
    }

    /// <summary>
    /// パラメータ読み込み
    /// </summary>
    private static void LoadParam( UnicodeCSVReader reader ) 
    {
        // Passes the static fields by ref so the public overload assigns its new collections into
        // them. That overload can also fill a caller's own collections without touching the static
        // ones.
        LoadParam( reader, ref m_DB, ref m_DBKeyList );
    }
    /// <summary>
    /// The ref parameters are overwritten with fresh collections, so whatever they referenced
    /// before is discarded rather than merged.
    /// </summary>
    public static void LoadParam( UnicodeCSVReader reader, ref Dictionary<int, Element> dictionary, ref List<eID> idList ) 
    {
        // A new dictionary per call is what makes reloading a full replacement; nothing from an
        // earlier load survives.
        dictionary = new Dictionary<int, Element>();
        // Entries are appended in CSV row order, so GetIDList reports IDs in file order rather
        // than sorted by value.
        idList = new List<eID>();
        //--------------------------------------
        // データ設定
        //--------------------------------------
        int     rowCount = reader.getRowSize();
        // Every row the reader reports is visited; only the empty-first-column check below filters
        // any out.
        for ( int i = 0; i < rowCount; i++ )
        {
              // 空の時は飛ばす
            if ( reader.get( i, (int)eColumn.e_Enum ) == string.Empty )
            { 
                // A row whose e_Enum column is empty adds nothing to either the ID list or the
                // dictionary.
                continue; 
            }
            // ID
            int     iD = reader.getInt( i, (int)eColumn.e_EnumValue );
            // Appended before the element is stored. If two rows share an ID, the list holds it
            // twice, while the dictionary keeps only the later row because the indexer assignment
            // overwrites.
            idList.Add((eID)iD);
            // 追加
            Element element = new Element();

            //--------------------------------------
            // 各パラメーター読み込み
            //--------------------------------------
            element.m_BuildingIDDictionary = new Dictionary<BuildingObject.eConnectChipItem, BuildingParam.eID>();
            // BOTTOM LINE
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eLBLine, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eLBLine ) );
            // BOTTOM LINE
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eRBLine, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eRBLine ) );
            // LEFT CORNER
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eLCorner, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eLCorner ) );
            // RIGHT CORNER
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eRCorner, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eRCorner ) );
            // TOP CORNER
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eTCorner, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eTCorner ) );
            // BOTTOM CORNER
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eBCorner, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eBCorner ) );
            // LEFT TOP THREE
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eLTThree, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eLTThree ) );
            // RIGHT TOP THREE
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eRTThree, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eRTThree ) );
            // LEFT BOTTOM THREE
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eLBThree, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eLBThree ) );
            // RIGHT BOTTOM THREE
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eRBThree, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eRBThree ) );
            // CROSS
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eCross, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eCross ) );
            // LEFT TOP END
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eLTEnd, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eRBEnd ) );
            // RIGHT TOP END
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eRTEnd, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eLBEnd ) );
            // LEFT BOTTOM END
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eLBEnd, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eRTEnd ) );
            // RIGHT BOTTOM END
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eRBEnd, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eLTEnd ) );
            // LEFT BOTTOM LINE ALONE
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eLBLineAlone, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eRBLineAlone ) );
            // RIGHT BOTTOM LINE ALONE
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eRBLineAlone, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eLBLineAlone ) );
            // RIGHT TOP RIGTH TOP
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eRT_RT, (BuildingParam.eID)reader.getInt( i, (int)eColumn.eRT_RT ) );
            // LEFT BOTTOM LEFT BOTTOM
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eLB_LB, ( BuildingParam.eID )reader.getInt( i, ( int )eColumn.eLB_LB ) );
            // RIGHT BOTTOM RIGHT BOTTOM
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eRB_RB, ( BuildingParam.eID )reader.getInt( i, ( int )eColumn.eRB_RB ) );
            // LEFT TOP LEFT TOP
            element.m_BuildingIDDictionary.Add( BuildingObject.eConnectChipItem.eLT_LT, ( BuildingParam.eID )reader.getInt( i, ( int )eColumn.eLT_LT ) );

            //==========
            //RLTB
            //==========
            // 右        上        左
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLTB_LTRTRB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLTB_LTRTRB));
            // 右        上        下
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLTB_LTLBRB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLTB_LTLBRB));
            // 右        左        下
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLTB_RTLBRB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLTB_RTLBRB));
            // 上        左        下
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLTB_LTRTLB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLTB_LTRTLB));
            //       右        上
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLTB_RTRB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLTB_RTRB));
            //       右        下
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLTB_LBRB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLTB_LBRB));
            //       上        左
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLTB_LTLB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLTB_LTLB));
            //       上        右
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLTB_LTRT, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLTB_LTRT));
            //       上        下
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLTB_LTRB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLTB_LTRB));
            //       左        右
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLTB_RTLB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLTB_RTLB));
            //       左        下
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLTB_RB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLTB_RB));
            //       下        右
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLTB_LB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLTB_LB));
            //                 上
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLTB_LT, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLTB_LT));
            //                 右
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLTB_RT, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLTB_RT));
            // 右        左        下
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRTB_RTRB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRTB_RTRB));
            // 右        上        下
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLB_LBRB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLB_LBRB));
            // 上        左        下
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eLTB_LTLB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eLTB_LTLB));
            // 上        下        右
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLT_LTRT, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLT_LTRT));
            // 上        左        下
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLTB_LTRTLBRB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLTB_LTRTLBRB));
            // 上        左
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eLTB_LB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eLTB_LB));
            // 上        右
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eLTB_LT, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eLTB_LT));
            // 右        下
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLT_LT, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLT_LT));
            // 右        下
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLT_RT, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLT_RT));
            // 下        左
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLB_LB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLB_LB));
            // 下        右
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRLB_RB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRLB_RB));
            // 右        上
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRTB_RB, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRTB_RB));
            // 右        下
            element.m_BuildingIDDictionary.Add(BuildingObject.eConnectChipItem.eRTB_RT, (BuildingParam.eID)reader.getInt(i, (int)eColumn.eRTB_RT));

            // 辞書に追加
            dictionary[ iD ] = element;
        }
    }

    /// <summary>
    /// パラメータ取得
    /// </summary>
    public static Element Get( eID id )
    {
        Element result;
        // TryGetValue already leaves result null on a miss. The explicit assignment makes the rule
        // visible: an unknown ID yields null, not an exception.
        if ( m_DB.TryGetValue( (int)id, out result ) == false )
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// ID一覧を取得
    /// </summary>
    public static List<eID> GetIDList()
    {
        // Returns the stored list itself, so a caller that adds or removes entries changes what
        // later callers see. It is null before any load.
        return m_DBKeyList;
    }

    /// <summary>
    /// 建物IDから取得
    /// </summary>
    public static Element GetByBuildingID( BuildingParam.eID id )
    {
        // Stays null when no element maps any connection chip to the given building ID.
        Element result = null;

        // Linear scan over every element, and ContainsValue scans each element's map in turn. The
        // cost therefore grows with the number of rows times the number of chip kinds.
        foreach( Element element in m_DB.Values )
        {
            // A match under any chip kind counts, and the method does not report which kind
            // matched.
            if ( element.m_BuildingIDDictionary.ContainsValue( id ) )
            {
                result = element;
                // Stops at the first hit. When several elements hold the same building ID, the one
                // returned depends on the dictionary's enumeration order.
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// DictionaryRef
    /// </summary>
    public static Dictionary<int, Element> GetDictionary()
    {
        // Exposes the live dictionary, so changes made through it affect Get and GetByBuildingID.
        // It is null before loading.
        return m_DB;
    }
}
