/// <summary>
/// Reads a CSV table of city battle skill parameters into static storage that groups rows by skill
/// family, where the family is the full ID divided by 1000. Load parses the text, and LoadParam
/// fills one Element per row, appending it to its family's list in file order. Get finds a row by
/// its position within the family, and GetByIntelligence finds the last row whose intelligence
/// threshold is met. Load must run before any lookup, because the static collections are only
/// created there, and calling it again replaces all earlier data.
/// </summary>
public class CitySkillParam_Battle
{
	/// <summary>
	/// The ordinals match the literal column indices read in LoadParam (e_Explanation is 46).
	/// LoadParam does not use this enum, so changing the column layout means updating both places.
	/// </summary>
	public enum eColumn
	{
		e_CBattleSkillEnum = 0,
		e_CBattleEnumValue = 1,
		e_Name,
		e_Lv,
		e_LvMax,
		e_LvIntelligence,
		e_Attack,
		e_Diffence,
		e_Skill,
		e_Archer,
		e_Lancer,
		e_Cavalry,
		e_Gunner,
		e_Ninja,
		e_GunCavalry,
		e_Head,
		e_Tower,
		e_FoodStorehouse,
		e_Range,
		e_Move,
		e_Cure,
		e_DropCardNRate,
		e_DropCardHNRate,
		e_DropCardRRate,
		e_DropCardHRRate,
		e_DropCardSRRate,
		e_DropCardSSRRate,
		e_DropZeniRate,
		e_DropKomeRate,
		e_DropCardNRate_PtP,
		e_DropCardHNRate_PtP,
		e_DropCardRRate_PtP,
		e_DropCardHRRate_PtP,
		e_DropCardSRRate_PtP,
		e_DropCardSSRRate_PtP,
		e_DropZeniRate_PtP,
		e_DropKomeRate_PtP,
		e_EffectSkillPoint,
		e_Turn,
		e_TargetCondition,
		e_ClanRestriction_1,
		e_ClanRestriction_2,
		e_PreventDeadlyBlow,
		e_PreventSealSkill,
		e_PreventDisAttack,
		e_PreventDisCounter,
		e_Explanation
	}

	/// <summary>
	/// Each value is family * 1000 + a 1-based position in the family, so 10013004 is the fourth
	/// row of family 10013. Get depends on this encoding to turn an ID into a list index.
	/// </summary>
	public enum eID
	{
		eInvalid = -1,
		eCitySkill_10001_001 = 10001001,
		eCitySkill_10001_002 = 10001002,
		eCitySkill_10001_003 = 10001003,
		eCitySkill_10002_001 = 10002001,
		eCitySkill_10002_002 = 10002002,
		eCitySkill_10002_003 = 10002003,
		eCitySkill_10003_001 = 10003001,
		eCitySkill_10003_002 = 10003002,
		eCitySkill_10003_003 = 10003003,
		eCitySkill_10004_001 = 10004001,
		eCitySkill_10005_001 = 10005001,
		eCitySkill_10005_002 = 10005002,
		eCitySkill_10005_003 = 10005003,
		eCitySkill_10006_001 = 10006001,
		eCitySkill_10006_002 = 10006002,
		eCitySkill_10006_003 = 10006003,
		eCitySkill_10007_001 = 10007001,
		eCitySkill_10007_002 = 10007002,
		eCitySkill_10007_003 = 10007003,
		eCitySkill_10008_001 = 10008001,
		eCitySkill_10008_002 = 10008002,
		eCitySkill_10008_003 = 10008003,
		eCitySkill_10009_001 = 10009001,
		eCitySkill_10009_002 = 10009002,
		eCitySkill_10009_003 = 10009003,
		eCitySkill_10010_001 = 10010001,
		eCitySkill_10010_002 = 10010002,
		eCitySkill_10010_003 = 10010003,
		eCitySkill_10011_001 = 10011001,
		eCitySkill_10011_002 = 10011002,
		eCitySkill_10011_003 = 10011003,
		eCitySkill_10012_001 = 10012001,
		eCitySkill_10012_002 = 10012002,
		eCitySkill_10012_003 = 10012003,
		eCitySkill_10013_001 = 10013001,
		eCitySkill_10013_002 = 10013002,
		eCitySkill_10013_003 = 10013003,
		eCitySkill_10013_004 = 10013004,
		eCitySkill_10014_001 = 10014001,
		eCitySkill_10014_002 = 10014002,
		eCitySkill_10014_003 = 10014003,
		eCitySkill_10015_001 = 10015001,
		eCitySkill_10016_001 = 10016001,
		eCitySkill_10016_002 = 10016002,
		eCitySkill_10016_003 = 10016003,
		eCitySkill_10017_001 = 10017001,
		eCitySkill_10017_002 = 10017002,
		eCitySkill_10017_003 = 10017003,
		eCitySkill_10018_001 = 10018001,
		eCitySkill_10018_002 = 10018002,
		eCitySkill_10018_003 = 10018003,
		eCitySkill_10019_001 = 10019001,
		eCitySkill_10019_002 = 10019002,
		eCitySkill_10019_003 = 10019003,
		eCitySkill_10020_001 = 10020001,
		eCitySkill_10021_001 = 10021001,
		eCitySkill_10021_002 = 10021002,
		eCitySkill_10021_003 = 10021003,
		eCitySkill_10022_001 = 10022001,
		eCitySkill_10023_001 = 10023001,
		eCitySkill_10024_001 = 10024001,
		eCitySkill_10025_001 = 10025001,
		eCitySkill_10025_002 = 10025002,
		eCitySkill_10025_003 = 10025003,
		eCitySkill_10026_001 = 10026001,
		eCitySkill_10026_002 = 10026002,
		eCitySkill_10026_003 = 10026003,
		eCitySkill_10027_001 = 10027001,
		eCitySkill_10027_002 = 10027002,
		eCitySkill_10027_003 = 10027003,
		eCitySkill_10028_001 = 10028001,
		eCitySkill_10028_002 = 10028002,
		eCitySkill_10028_003 = 10028003,
		eCitySkill_10029_001 = 10029001,
		eCitySkill_10029_002 = 10029002,
		eCitySkill_10029_003 = 10029003,
		eCitySkill_10030_001 = 10030001,
		eCitySkill_10030_002 = 10030002,
		eCitySkill_10030_003 = 10030003,
		eCitySkill_10031_001 = 10031001,
		eCitySkill_10031_002 = 10031002,
		eCitySkill_10031_003 = 10031003,
		eCitySkill_10032_001 = 10032001,
		eCitySkill_10032_002 = 10032002,
		eCitySkill_10033_001 = 10033001,
		eCitySkill_10033_002 = 10033002,
		eCitySkill_10034_001 = 10034001,
		eCitySkill_10034_002 = 10034002,
		eCitySkill_10034_003 = 10034003,
		eCitySkill_10035_001 = 10035001,
		eCitySkill_10035_002 = 10035002,
		eCitySkill_10035_003 = 10035003,
		eCitySkill_10036_001 = 10036001,
		eCitySkill_10036_002 = 10036002,
		eCitySkill_10036_003 = 10036003,
		eCitySkill_20001_001 = 20001001,
		eCitySkill_20002_001 = 20002001,
		eCitySkill_20003_001 = 20003001,
		eCitySkill_20004_001 = 20004001,
		eCitySkill_20005_001 = 20005001,
		eCitySkill_20006_001 = 20006001,
		eCitySkill_20007_001 = 20007001,
		eCitySkill_20008_001 = 20008001,
		eMax = 20008002
	}

	/// <summary>
	/// Holds one parsed row. Field order does not follow column order: m_PreventDeadlyBlow is
	/// declared last but is read from column 42, before the other Prevent fields.
	/// </summary>
	public class Element
	{
		public string m_Name;

		public int m_Lv;

		public int m_LvMax;

		public int m_LvIntelligence;

		public float m_Attack;

		public float m_Diffence;

		public float m_Skill;

		public float m_Archer;

		public float m_Lancer;

		public float m_Cavalry;

		public float m_Gunner;

		public float m_Ninja;

		public float m_GunCavalry;

		public float m_Head;

		public float m_Tower;

		public float m_FoodStorehouse;

		public float m_Range;

		public float m_Move;

		public float m_Cure;

		/// <summary>
		/// Six entries taken from columns 21 to 26, in the N, HN, R, HR, SR, SSR order given by
		/// eColumn.
		/// </summary>
		public float[] m_DropCardRate;

		public float m_DropZeniRate;

		public float m_DropKomeRate;

		/// <summary>
		/// Same layout as m_DropCardRate, taken from columns 29 to 34.
		/// </summary>
		public float[] m_DropCardRate_PtP;

		public float m_DropZeniRate_PtP;

		public float m_DropKomeRate_PtP;

		public int m_EffectSkillPoint;

		public int m_Turn;

		public int m_TargetCondition;

		/// <summary>
		/// Created with two slots at construction; LoadParam fills them from columns 40 and 41.
		/// </summary>
		public CardParam.eFamily[] m_ClanRestriction = new CardParam.eFamily[2];

		public int m_PreventSealSkill;

		public int m_PreventDisAttack;

		public int m_PreventDisCounter;

		public int m_PreventDeadlyBlow;

		public string m_Explanation;
	}

	public static readonly int LORD_DECK_ID = -1;

	private static readonly string m_DBFile = "xlsDB/CitySkillParam_Battle";

	/// <summary>
	/// Maps a family key to its rows in file order. It stays null until Load runs.
	/// </summary>
	private static System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Element>> m_DB;

	/// <summary>
	/// Holds full IDs in file order, one per loaded row, with no check for duplicates.
	/// </summary>
	private static System.Collections.Generic.List<eID> m_DBKeyList;

	/// <summary>
	/// Builds the reader from a Unity text asset and leaves all parsing to LoadParam.
	/// </summary>
	public static void Load(UnityEngine.TextAsset text)
	{
		UnicodeCSVReader reader = new UnicodeCSVReader(text);
		LoadParam(reader);
	}

	/// <summary>
	/// Parses raw CSV text with textparse before filling the tables, so both overloads end in the
	/// same LoadParam.
	/// </summary>
	public static void Load(string text)
	{
		UnicodeCSVReader reader = new UnicodeCSVReader();
		reader.textparse(text);
		LoadParam(reader);
	}

	private static void LoadParam(UnicodeCSVReader reader)
	{
		// New collections are made here, so a second Load discards earlier rows instead of
		// appending to them.
		m_DB = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Element>>();
		m_DBKeyList = new System.Collections.Generic.List<eID>();
		int rowSize = reader.getRowSize();
		for (int i = 0; i < rowSize; i++)
		{
			// Any row whose first column is empty is skipped entirely, and it adds nothing to
			// either collection.
			if (!(reader.get(i, 0) == string.Empty))
			{
				// Column 1 holds the numeric ID. It becomes both the entry in m_DBKeyList and the
				// source of the family key.
				int @int = reader.getInt(i, 1);
				m_DBKeyList.Add((eID)@int);
				Element element = new Element();
				element.m_Name = reader.get(i, 2);
				element.m_Lv = reader.getInt(i, 3);
				element.m_LvMax = reader.getInt(i, 4);
				element.m_LvIntelligence = reader.getInt(i, 5);
				element.m_Attack = reader.getFloat(i, 6);
				element.m_Diffence = reader.getFloat(i, 7);
				element.m_Skill = reader.getFloat(i, 8);
				element.m_Archer = reader.getFloat(i, 9);
				element.m_Lancer = reader.getFloat(i, 10);
				element.m_Cavalry = reader.getFloat(i, 11);
				element.m_Gunner = reader.getFloat(i, 12);
				element.m_Ninja = reader.getFloat(i, 13);
				element.m_GunCavalry = reader.getFloat(i, 14);
				element.m_Head = reader.getFloat(i, 15);
				element.m_Tower = reader.getFloat(i, 16);
				element.m_FoodStorehouse = reader.getFloat(i, 17);
				element.m_Range = reader.getFloat(i, 18);
				element.m_Move = reader.getFloat(i, 19);
				element.m_Cure = reader.getFloat(i, 20);
				element.m_DropCardRate = new float[6];
				element.m_DropCardRate[0] = reader.getFloat(i, 21);
				element.m_DropCardRate[1] = reader.getFloat(i, 22);
				element.m_DropCardRate[2] = reader.getFloat(i, 23);
				element.m_DropCardRate[3] = reader.getFloat(i, 24);
				element.m_DropCardRate[4] = reader.getFloat(i, 25);
				element.m_DropCardRate[5] = reader.getFloat(i, 26);
				element.m_DropZeniRate = reader.getFloat(i, 27);
				element.m_DropKomeRate = reader.getFloat(i, 28);
				element.m_DropCardRate_PtP = new float[6];
				element.m_DropCardRate_PtP[0] = reader.getFloat(i, 29);
				element.m_DropCardRate_PtP[1] = reader.getFloat(i, 30);
				element.m_DropCardRate_PtP[2] = reader.getFloat(i, 31);
				element.m_DropCardRate_PtP[3] = reader.getFloat(i, 32);
				element.m_DropCardRate_PtP[4] = reader.getFloat(i, 33);
				element.m_DropCardRate_PtP[5] = reader.getFloat(i, 34);
				element.m_DropZeniRate_PtP = reader.getFloat(i, 35);
				element.m_DropKomeRate_PtP = reader.getFloat(i, 36);
				element.m_EffectSkillPoint = reader.getInt(i, 37);
				element.m_Turn = reader.getInt(i, 38);
				element.m_TargetCondition = reader.getInt(i, 39);
				element.m_ClanRestriction[0] = (CardParam.eFamily)reader.getInt(i, 40);
				element.m_ClanRestriction[1] = (CardParam.eFamily)reader.getInt(i, 41);
				element.m_PreventDeadlyBlow = reader.getInt(i, 42);
				element.m_PreventSealSkill = reader.getInt(i, 43);
				element.m_PreventDisAttack = reader.getInt(i, 44);
				element.m_PreventDisCounter = reader.getInt(i, 45);
				element.m_Explanation = reader.get(i, 46);
				// For 10013004 the key is 10013. The row's index in the list comes from its order
				// in the file, not from the last three digits, so Get assumes each family's rows
				// appear in order 001, 002, ... with no gaps.
				int key = @int / 1000;
				if (!m_DB.ContainsKey(key))
				{
					m_DB[key] = new System.Collections.Generic.List<Element>();
				}
				m_DB[key].Add(element);
				// The replacement still reaches the stored row after it has been added, because
				// the list holds this same Element object.
				element.m_Explanation = element.m_Explanation.Replace("<br>", "\n");
			}
		}
	}

	/// <summary>
	/// Finds the family list from id / 1000, then indexes it with id % 1000 - 1. Example: 10013004
	/// gives key 10013 and index 3, which needs at least four rows in that family. It returns null
	/// for eInvalid, an unknown family, or a family that is too short.
	/// </summary>
	public static Element Get(eID id)
	{
		if (id == eID.eInvalid)
		{
			return null;
		}
		int key = (int)id / 1000;
		// Load must have run first; before that, m_DB is null.
		if (m_DB.ContainsKey(key))
		{
			int index = (int)id % 1000 - 1;
			if (m_DB[key].Count > index)
			{
				return m_DB[key][index];
			}
		}
		return null;
	}

	/// <summary>
	/// Uses only the family part of the ID; the last three digits are ignored. It walks the family
	/// in file order and keeps the last row whose m_LvIntelligence is at most the given value,
	/// stopping at the first row above it. Example: thresholds 0, 50, 100 with intelligence 70
	/// return the second row. If intelligence is below the first threshold, the result is null.
	/// </summary>
	public static Element GetByIntelligence(eID id, int intelligence)
	{
		if (id == eID.eInvalid)
		{
			return null;
		}
		Element result = null;
		int key = (int)id / 1000;
		if (!m_DB.ContainsKey(key))
		{
			return null;
		}
		System.Collections.Generic.List<Element> list = m_DB[key];
		// Stopping at the first row that is too high relies on thresholds rising in file order.
		// With unsorted rows, later rows that qualify would never be reached.
		foreach (Element item in list)
		{
			if (item.m_LvIntelligence > intelligence)
			{
				break;
			}
			result = item;
		}
		return result;
	}

	/// <summary>
	/// Returns the stored list itself, not a copy, so any change a caller makes alters the loaded
	/// key list.
	/// </summary>
	public static System.Collections.Generic.List<eID> GetIDList()
	{
		return m_DBKeyList;
	}
}
