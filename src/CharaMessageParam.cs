/*
 * Loads a table of character messages from CSV text into a static dictionary keyed by each row's
 * integer ID, and serves lookups from it. Either Load overload builds a UnicodeCSVReader and hands
 * it to LoadParam. LoadParam resolves each row's message text through GameMessage, reads the row's
 * emotion and follow-up ID, and stores the result. Get and GetKeys read the shared dictionary, so
 * a Load must have run first; before that m_DB is null and both calls throw a
 * NullReferenceException.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharaMessageParam
{
  /// <summary>
  /// Shared by every caller and replaced wholesale on each Load, so rows from an earlier load never
  /// survive a reload. Keys are the int form of eID values taken from the CSV's value column.
  /// </summary>
  private static Dictionary<int,Element> m_DB;
  /// <summary>
  /// LoadParam reads each member's numeric value from the CSV and Get looks that value up; the name
  /// plays no part. Renaming a member therefore leaves the data matching, but changing a value
  /// breaks the match.
  /// </summary>
  public enum eID
  {
    eInvalid = -1,

eCharaMessage_0001_0001 = 10001,
eCharaMessage_0001_0002 = 10002,
eCharaMessage_1001_0000 = 10010,
eCharaMessage_1001_0001 = 10011,
eCharaMessage_1002_0000 = 10020,
eCharaMessage_1003_0000 = 10030,
eCharaMessage_1003_0001 = 10031,
eCharaMessage_1003_0002 = 10032,
eCharaMessage_1004_0000 = 10040,
eCharaMessage_1005_0000 = 10050,
eCharaMessage_1005_0001 = 10051,
eCharaMessage_1006_0000 = 10060,
eCharaMessage_1006_0001 = 10061,
eCharaMessage_1007_0000 = 10070,
eCharaMessage_1008_0000 = 10080,
eCharaMessage_1008_0001 = 10081,
eCharaMessage_1008_0002 = 10082,
eCharaMessage_1008_0003 = 10083,
eCharaMessage_1008_0004 = 10084,
eCharaMessage_1009_0000 = 10090,
eCharaMessage_1009_0001 = 10091,
eCharaMessage_1009_0002 = 10092,
eCharaMessage_1009_0003 = 10093,
eCharaMessage_1009_0004 = 10094,
eCharaMessage_1009_0005 = 10095,
eCharaMessage_1010_0000 = 10100,
eCharaMessage_1010_0001 = 10101,
eCharaMessage_1011_0000 = 10110,
eCharaMessage_1011_0001 = 10111,
eCharaMessage_1011_0002 = 10112,
eCharaMessage_1012_0000 = 10120,
eCharaMessage_1012_0001 = 10121,
eCharaMessage_1012_0002 = 10122,
eCharaMessage_1012_0003 = 10123,
eCharaMessage_1013_0000 = 10130,
eCharaMessage_1014_0000 = 10140,
eCharaMessage_1015_0000 = 10150,
eCharaMessage_1015_0001 = 10151,
eCharaMessage_1017_0000 = 10170,
eCharaMessage_1018_0000 = 10180,
eCharaMessage_1018_0001 = 10181,
eCharaMessage_1018_0002 = 10182,
eCharaMessage_1019_0000 = 10190,
eCharaMessage_1019_0001 = 10191,
eCharaMessage_1020_0000 = 10200,
eCharaMessage_1020_0001 = 10201,
eCharaMessage_1021_0000 = 10210,
eCharaMessage_1021_0001 = 10211,
eCharaMessage_1021_0002 = 10212,
eCharaMessage_1021_0003 = 10213,
eCharaMessage_1022_0000 = 10220,
eCharaMessage_1022_0001 = 10221,
eCharaMessage_1023_0000 = 10230,
eCharaMessage_1023_0001 = 10231,
eCharaMessage_1024_0000 = 10240,
eCharaMessage_1025_0000 = 10250,
eCharaMessage_1025_0001 = 10251,
eCharaMessage_1025_0002 = 10252,
eCharaMessage_1026_0000 = 10260,
eCharaMessage_1026_0001 = 10261,
eCharaMessage_1026_0002 = 10262,
eCharaMessage_1026_0003 = 10263,
eCharaMessage_1027_0000 = 10270,
eCharaMessage_1027_0001 = 10271,
eCharaMessage_1027_0002 = 10272,
eCharaMessage_1028_0000 = 10280,
eCharaMessage_1029_0000 = 10290,
eCharaMessage_1029_0001 = 10291,
eCharaMessage_1029_0002 = 10292,
eCharaMessage_1030_0000 = 10300,
eCharaMessage_1030_0001 = 10301,
eCharaMessage_1031_0000 = 10310,
eCharaMessage_1032_0000 = 10320,
eCharaMessage_1032_0001 = 10321,
eCharaMessage_1032_0002 = 10322,
eCharaMessage_1032_0003 = 10323,
eCharaMessage_1033_0000 = 10330,
eCharaMessage_1033_0001 = 10331,
eCharaMessage_1033_0002 = 10332,
eCharaMessage_1033_0003 = 10333,
eCharaMessage_1034_0000 = 10340,
eCharaMessage_1034_0001 = 10341,
eCharaMessage_1035_0000 = 10350,
eCharaMessage_1035_0001 = 10351,
eCharaMessage_1035_0002 = 10352,
eCharaMessage_1036_0000 = 10360,
eCharaMessage_1036_0001 = 10361,
eCharaMessage_1036_0002 = 10362,
eCharaMessage_1036_0003 = 10363,
eCharaMessage_1037_0000 = 10370,
eCharaMessage_1037_0001 = 10371,
eCharaMessage_1038_0000 = 10380,
eCharaMessage_1038_0001 = 10381,
eCharaMessage_1038_0002 = 10382,
eCharaMessage_1039_0000 = 10390,
eCharaMessage_1039_0001 = 10391,
eCharaMessage_1039_0002 = 10392,
eCharaMessage_1039_0003 = 10393,
eCharaMessage_1040_0000 = 10400,
eCharaMessage_1040_0001 = 10401,
eCharaMessage_1040_0002 = 10402,
eCharaMessage_1040_0003 = 10403,
eCharaMessage_1040_0004 = 10404,
eCharaMessage_1040_0005 = 10405,
eCharaMessage_1041_0000 = 10410,
eCharaMessage_1041_0001 = 10411,
eCharaMessage_1041_0002 = 10412,
eCharaMessage_1041_0003 = 10413,
eCharaMessage_1041_0004 = 10414,
eCharaMessage_1041_0005 = 10415,
eCharaMessage_1042_0000 = 10420,
eCharaMessage_1042_0001 = 10421,
eCharaMessage_1042_0002 = 10422,
eCharaMessage_1042_0003 = 10423,
eCharaMessage_1042_0004 = 10424,
eCharaMessage_1043_0000 = 10430,
eCharaMessage_1043_0001 = 10431,
eCharaMessage_1044_0000 = 10440,
eCharaMessage_1045_0000 = 10450,
eCharaMessage_1045_0001 = 10451,
eCharaMessage_1046_0000 = 10460,
eCharaMessage_1047_0000 = 10470,
eCharaMessage_1048_0000 = 10480,
eCharaMessage_1048_0001 = 10481,
eCharaMessage_1049_0000 = 10490,
eCharaMessage_1050_0000 = 10500,
eCharaMessage_1050_0001 = 10501,
eCharaMessage_1050_0002 = 10502,
eCharaMessage_1050_0003 = 10503,
eCharaMessage_1050_0004 = 10504,
eCharaMessage_1050_0005 = 10505,
eCharaMessage_1051_0000 = 10510,
eCharaMessage_1051_0001 = 10511,
eCharaMessage_1051_0002 = 10512,
eCharaMessage_1051_0003 = 10513,
eCharaMessage_1052_0000 = 10520,
eCharaMessage_1053_0000 = 10530,
eCharaMessage_1054_0000 = 10540,
eCharaMessage_1055_0000 = 10550,
eCharaMessage_1055_0001 = 10551,
eCharaMessage_1056_0000 = 10560,
eCharaMessage_1056_0001 = 10561,
eCharaMessage_1056_0002 = 10562,
eCharaMessage_1056_0003 = 10563,
eCharaMessage_1057_0000 = 10570,
eCharaMessage_1057_0001 = 10571,
eCharaMessage_1057_0002 = 10572,
eCharaMessage_1058_0000 = 10580,
eCharaMessage_1059_0000 = 10590,
eCharaMessage_1060_0000 = 10600,
eCharaMessage_1060_0001 = 10601,
eCharaMessage_1060_0002 = 10602,
eCharaMessage_1061_0000 = 10610,
eCharaMessage_1062_0000 = 10620,
eCharaMessage_1062_0001 = 10621,
eCharaMessage_1063_0000 = 10630,
eCharaMessage_1064_0000 = 10640,
eCharaMessage_1064_0001 = 10641,
eCharaMessage_1064_0002 = 10642,
eCharaMessage_1065_0000 = 10650,
eCharaMessage_1066_0000 = 10660,
eCharaMessage_1068_0000 = 10680,
eCharaMessage_1068_0001 = 10681,
eCharaMessage_1068_0002 = 10682,
eCharaMessage_1068_0003 = 10683,
eCharaMessage_1069_0000 = 10690,
eCharaMessage_1070_0000 = 10700,
eCharaMessage_1070_0001 = 10701,
eCharaMessage_1071_0000 = 10710,
eCharaMessage_1071_0001 = 10711,
eCharaMessage_1072_0000 = 10720,
eCharaMessage_1072_0001 = 10721,
eCharaMessage_1072_0002 = 10722,
eCharaMessage_1072_0003 = 10723,
eCharaMessage_1072_0004 = 10724,
eCharaMessage_1072_0005 = 10725,
eCharaMessage_1073_0000 = 10730,
eCharaMessage_1073_0001 = 10731,
eCharaMessage_1073_0002 = 10732,
eCharaMessage_1073_0003 = 10733,
eCharaMessage_1073_0004 = 10734,
eCharaMessage_1073_0005 = 10735,
eCharaMessage_1074_0000 = 10740,
eCharaMessage_1074_0001 = 10741,
eCharaMessage_1074_0002 = 10742,
eCharaMessage_1074_0003 = 10743,
    /// <summary>
    /// Follows the last listed value, so it equals 10744; no row uses it, and Get returns null for
    /// it like any other absent key.
    /// </summary>
    eMax
  }
  /// <summary>
  /// Column indices of the CSV, in left-to-right order; inserting or reordering a member shifts
  /// every later column that LoadParam reads.
  /// </summary>
  private enum eColumn
  {
    e_Enum     = 0,
    e_EnumValue,
    e_Message,
    e_Emission,
    e_NextMessageID,
  }
  private static readonly string m_DBFile = "xlsDB/CharaMessageParam";
  //==============================================================================
  public enum eEmission
  {
    eNone = -1,
    eNormal=0,
    eHappy,
    eAngry,
    eSad,
    eJoy,
    eSuprise,
        
    /// <summary>
    /// eNormal starts at 0, so eMax equals the number of real emotions (6) and is not itself a
    /// valid emotion.
    /// </summary>
    eMax,
  }

  //==============================================================================
  //外部公開用--------------------------------------------------------
  public class Element
  {
    /// <summary>
    /// One parsed row; m_Message already has every "&lt;br&gt;" turned into a newline.
    /// </summary>
    public string m_Message;
    public eEmission m_Emission;
    /// <summary>
    /// Cast straight from the CSV integer without a range check, so it can hold a value that is not
    /// a listed eID; passing such a value to Get returns null.
    /// </summary>
    public eID m_NextMessageID;
  }
 
  //============================================================================
  public static void Load( TextAsset text )
  {
    UnicodeCSVReader reader = new UnicodeCSVReader( text );
    LoadParam( reader );
    reader = null;
  }
  public static void Load( string text )
  {
    UnicodeCSVReader reader = new UnicodeCSVReader();
    // The parameterless reader holds no rows until textparse fills it, so this call must come
    // before LoadParam reads it.
    reader.textparse( text );
    LoadParam( reader );
    reader = null;
  }

  //============================================================================
  private static void LoadParam( UnicodeCSVReader reader )
  {
    // Assigned before any row is read, so a reader with no rows still leaves an empty, non-null
    // table.
    m_DB = new Dictionary<int,Element>();
    int rowMax = reader.getRowSize();
    for ( int row=0 ; row<rowMax ; row++ )
    {
      string work =  reader.get( (int)row , (int)eColumn.e_Enum );
      // Rows whose first column is empty are skipped, so blank lines in the CSV add no entry.
      if( work == string.Empty ) continue;
     // The stored key comes from the value column, not the row index, so the order of rows in the
     // file does not matter.
     int no = reader.getInt((int) row, (int)eColumn.e_EnumValue);
     Element element          = new Element();
      // The message column holds a GameMessage ID that is resolved here, at load time. GameMessage
      // therefore has to be loaded before this table, and later changes to it are not seen until
      // the next Load.
      element.m_Message        = GameMessage.Get((GameMessage.eID)reader.getInt((int)row, (int)eColumn.e_Message));
      element.m_Emission       = (eEmission)reader.getInt((int)row, (int)eColumn.e_Emission);
      element.m_NextMessageID  = (eID)reader.getInt((int) row, (int)eColumn.e_NextMessageID);

      //改行の置換
      element.m_Message = element.m_Message.Replace("<br>", "\n");

      // Indexer assignment, so a duplicate value in a later row replaces the earlier element
      // instead of throwing as Add would.
      m_DB[no] = element;
    }
  }
 
  //============================================================================
  public static Element Get( eID id )
  {
    Element element=null;
    // Returns the element whose row carried this value, or null when no row did; this includes
    // eInvalid and eMax unless the data defines them.
    bool f = m_DB.TryGetValue((int)id,out element );
    if ( f==false ) element = null;
    return element;
  }

  public static Dictionary<int,Element>.KeyCollection GetKeys()
  {
    // Returns a live view of the current dictionary's keys. A later Load swaps in a new
    // dictionary, so a collection obtained before that keeps showing the old keys.
    return m_DB.Keys;
  }
}
