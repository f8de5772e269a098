/*
 * Gathers battle-wide constants and helpers: chip and icon sizes, grid axis vectors, label colors
 * with matching text color tags, skill range limits, enums for corps, grid footprints and attack
 * shapes, and conversions between the server's side values and corps. It also caches a city battle
 * skill parameter taken from the selected castle's card. SetCityBattleSkillParam must fill that
 * cache before CBattleSkillParam returns anything but null. It also checks whether a skill's
 * family restriction admits a unit.
 */
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

//================================================================================
// 戦闘で使用する各種データクラス群
//================================================================================
// • 共通ユーティリティークラス
//================================================================================
public class BattleUtil
{
    public const float MAP_CHIP_SIZE = 128.0f;
    public const float UNIT_CHIP_SIZE = 128.0f;
    public const float UNIT_ICON_SIZE = 48.0f;

    public static readonly Vector2 indicatorTexSize = new Vector2(32.0f, 64.0f);
    /// <summary>
    /// The X and Y steps mirror each other horizontally, at +63 and -63, and share the same
    /// vertical 33.
    /// </summary>
    public static readonly Vector2 gridXAxis = new Vector2(63.0f, 33.0f);   //マップ上でのX軸方向
    public static readonly Vector2 gridYAxis = new Vector2(-63.0f, 33.0f);   //マップ上でのY軸方向
    public static readonly Vector2 gridThickness = new Vector2(0, 19.0f);  //マップ厚
    public static readonly Color LABELCOLOR_UP = new Color(1.0f, 0.5f, 0.0f);
    /// <summary>
    /// Each text tag is the hex form of the Color above it, for example ff8000 for (1.0, 0.5, 0.0),
    /// so labels and inline text show the same color.
    /// </summary>
    public static readonly string TEXTCOLOR_UP = "[ff8000]";
    public static readonly Color LABELCOLOR_DOWN = new Color(0.0f, 0.75f, 1.0f);
    public static readonly string TEXTCOLOR_DOWN = "[00bfff]";
    public static readonly Color LABELCOLOR_FIXED = new Color(1.0f, 1.0f, 0.0f);
    public static readonly string TEXTCOLOR_FIXED = "[ffff00]";
    public static readonly Color LABELCOLOR_PERCENT = new Color(1.0f, 0.0f, 1.0f);
    public static readonly string TEXTCOLOR_PERCENT = "[ff00ff]";
    public static readonly Color LABELCOLOR_OFFSET = new Color(1.0f, 1.0f, 0.0f);
    public static readonly Color HOVERCOLOR_ACTIVE = new Color(0.6f, 1.0f, 0.2f);

    public static readonly int MOVE_RANGE_MIN = 1;
    public static readonly int ATTACK_RANGE_MIN = 1;
    public static readonly int SKILL_RANGE_MAX = 15;
    public static readonly int SKILL_RANGE_MIN = 0;
    public static readonly int SKILL_AREA_MAX = 10;
    public static readonly int SKILL_AREA_MIN = 1;
    public static readonly bool SKILL_RECORD_ON = true;
    public static readonly bool LORD_CBATTLE_SKILL = true;

    public static readonly int[] VISIBLEAREA_HIERARCHY_INSKILL = new int[] {
        1,
        401,
        2,
        402,
        403,
        404,
        405,
        406,
        407,
        408,
        409,
        410,

    };

    public static readonly int[] VISIBLEAREA_HIERARCHY = new int[] {
        1,
        401,
        2,
        402,
        3,
        403,
        4,
        404,
        5,
        405,
        6,
        406,
        7,
        407,
        8,
        408,
        9,
        409,
        10,
        410,
        11,

    };

    // プレイヤーインテリジェンス補正 + 政道スキル補正を考慮した内政スキルパラメータ.
    static private CitySkillParam_Battle.Element m_CitySkillParam;
    static public CitySkillParam_Battle.Element CBattleSkillParam
    {
        get { return m_CitySkillParam; }
    }

    static public void SetCityBattleSkillParam()
    {
        // Cleared first, so every early return below leaves CBattleSkillParam null.
        m_CitySkillParam = null;

        // A manage ID of zero or below ends here with no parameter.
        int cardMngId = UserDataManager.Instance.GetSelectedCastleDataManager().loadManageID;
        if (cardMngId <= 0)
        {
            return;
        }
        var cardData = UserDataManager.Instance.GetCardManager().GetCardDataByManageId(cardMngId);
        if (cardData == null)
        {
            return;
        }
        var cardParam = CardParam.Get(cardData.cardID);
        // The card qualifies only if its first politics skill is valid and its numeric ID is at
        // least 10001001; anything lower leaves the cache unset.
        if ((cardParam == null) ||
            (cardParam.m_PoliticsSkill1 == CitySkillParam.eID.eInvalid) ||
            ((int)cardParam.m_PoliticsSkill1 < 10001001))   // 内政スキル1にCBattleスキルがセットされているかのチェック.
        {
            return;
        }

        // The skill ID is cast to the battle table's own eID and combined with the card's
        // intelligence value to pick the parameter.
        m_CitySkillParam = CitySkillParam_Battle.GetByIntelligence(
            (CitySkillParam_Battle.eID)cardParam.m_PoliticsSkill1, cardData.inteligence);
    }

    public struct JoinCnt
    {
        public int battle_id
        {
            set;
            get;
        }
        public int cnt
        {
            set;
            get;
        }
    }

    public class SortVector3
    {
        public Vector3 vec
        {
            set;
            get;
        }
        public int value
        {
            set;
            get;
        }
    }

    //BGMナンバー
    public enum eBGMNumber
    {
        Domination = 6,            // 制圧  6
        Extermination = 7,         // 殲滅  7
        EventBattle = 8,
        PlayingBattle = 10,             // プレイング戦 10
    }

    //戦闘員陣営
    //陣営 東軍と西軍だけでなく中立が出来たので
    public enum eCorps
    {
        East,	//東軍
        West,	//西軍
        Neutral
    }

    //マップの大きさ情報
    public enum eGridScale
    {
        One,            //  1グリッド
        Two_horizon,    //  2グリッド横
        Two_vertical,   //  2グリッド縦
        Four,           //  4グリッド
        Three_horizon,  //  3グリッド横
        Three_vertical, //  3グリッド縦
        Six,            //  6グリッド

    };

    //攻撃範囲タイプ
    public enum eAttackType
    {
        Circle,     //! 円
        Line,       //! 線
    }

    /// <summary>
    /// Any side other than East or West becomes Neutral.
    /// </summary>
    public static BattleUtil.eCorps GetCorps(GameServer.eSide side)
    {
        switch (side)
        {
            case GameServer.eSide.East:
                return BattleUtil.eCorps.East;
            case GameServer.eSide.West:
                return BattleUtil.eCorps.West;
            default:
                return BattleUtil.eCorps.Neutral;
        }
    }

    /// <summary>
    /// Neutral, and any other value, maps to Unknown, which GetCorps turns back into Neutral.
    /// </summary>
    public static GameServer.eSide GetSide(BattleUtil.eCorps corps)
    {

        switch (corps)
        {
            case BattleUtil.eCorps.East:
                return GameServer.eSide.East;
            case BattleUtil.eCorps.West:
                return GameServer.eSide.West;
            default:
                break;
        }

        return GameServer.eSide.Unknown;
    }

    /// <summary>
    /// Returns false for a null or empty restriction array and true when every entry is None.
    /// Otherwise it returns true only if some non-None restriction value also appears in
    /// unit_family. With restrictions {None, F}, it is true for a unit whose families include F and
    /// false otherwise.
    /// </summary>
    public static bool isClanRestrictionAvailable(CardParam.eFamily[] skill_restrict, CardParam.eFamily[] unit_family)
    {
        if(skill_restrict == null || skill_restrict.Length == 0)
        {
            return false;
        }

        bool flag = false;
        int skillRestrictNum = 0;
        for(int i = 0; i < skill_restrict.Length; i++)
        {
            //家系がnoneだったら配列数はカウントしない
            if (skill_restrict[i] != CardParam.eFamily.None)
            {
                skillRestrictNum ++;
            }
            
        }

        //スキルターゲットに何かしら入っていたらチェックする
        if (skillRestrictNum > 0)
        {
            for(int i = 0; i < skill_restrict.Length; i++)
            {
                for(int k = 0; k < unit_family.Length; k++)
                {
                    if (skill_restrict[i] != CardParam.eFamily.None && unit_family[k] != CardParam.eFamily.None && skill_restrict[i] == unit_family[k])
                    {
                        return true;
                    }
                }
            }
        }
        //空だったらそのままtrue
        else
        {
            return true;
        }

        // flag is never set, so reaching here means no family matched and false is returned.
        return flag;
    }
}
