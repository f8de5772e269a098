/*
 * Fills the castle detail panel from a CastleSelectDetailData. It shows the castle name, the
 * hourly rice and coin output, building and free-cell counts, and the lord card with its skills.
 * Setup passes null, which hides the icon and leaves every label as it is until real data arrives.
 */
using UnityEngine;

public class CastleDispController : MonoBehaviour 
{
    //------------------------------------------------------------------
    // Member.
    //------------------------------------------------------------------
    public CastleSelectIconController m_Icon;                // アイコン.
    public UILabel m_LabelTownName;         // 城名.
    public UILabel m_LabelMealProduct;      // 米の生産枚数.
    public UILabel m_LabelCommerceProduct;  // 銭の生産枚数.
    public UILabel m_LabelMealNum;          // 米建築物数.
    public UILabel m_LabelCommerceNum;      // 銭建築物数.
    public UILabel m_LabelDecolationNum;    // 装飾物数.
    public UILabel m_LabelEmpty;            // 空き.
    public UILabel m_LabelLordName;         // 城主名.
    public UILabel m_LabelBattleSkill;      // 軍事スキル.
    public UILabel m_LabelPoliticsSkil;     // 内政スキル.

    //------------------------------------------------------------------
    //! @brief セットアップ
    //------------------------------------------------------------------
    public void Setup()
    {
        // With null the icon hides itself and the labels below are not touched.
        UpdateData(null);
    }

    /// <summary>
    /// 表示更新
    /// </summary>
    public void UpdateData(CastleSelectDetailData data)
    {
        // The icon is updated before the null check, so a null selection also hides the icon.
        m_Icon.UpdateData(data);
        if (data == null) return;

        m_LabelTownName.text = data.m_DataManager.name + "城";
        // Rounds up, so a rate of 12.1 per hour is shown as "13/1時間".
        m_LabelMealProduct.text = Mathf.CeilToInt(data.m_MealProduct).ToString() + "/1時間";
        m_LabelCommerceProduct.text = Mathf.CeilToInt(data.m_CommerceProduct).ToString() + "/1時間";
        m_LabelMealNum.text = data.m_MealBuildingNum.ToString();
        m_LabelCommerceNum.text = data.m_CommerceBuildingNum.ToString();
        m_LabelDecolationNum.text = data.m_DecorationBuildingNum.ToString();
        m_LabelEmpty.text = data.m_EnptyGridNum.ToString();

        // The lord is found by the castle's stored manage ID; when no card matches, all three lord
        // labels show "----".
        CardData lorda = UserDataManager.Instance.GetCardManager().GetCardDataByManageId(data.m_DataManager.loadManageID);
        if (lorda != null)
        {
            CardParam.Element param = CardParam.Get(lorda.cardID);
            m_LabelLordName.text = param.m_Name;
            if (param.m_BattleSkill1 != BattleSkillParam.eID.eInvalid) {
                // The skill entry is chosen by the card's skill ID together with the lord's
                // current intelligence, and the level shown comes from that entry.
                BattleSkillParam.Element battleParam = BattleSkillParam.GetByIntelligence(param.m_BattleSkill1, lorda.inteligence);
                m_LabelBattleSkill.text = battleParam.m_Name + " Lv." + battleParam.m_Lv;
            } else {
                m_LabelBattleSkill.text = "合戦スキルなし";
            }
            if( param.m_PoliticsSkill1 != CitySkillParam.eID.eInvalid ) {
                // IDs below 10001001 are looked up in CitySkillParam; any other ID is cast to
                // CitySkillParam_Battle's ID type and looked up there.
                if( (int)param.m_PoliticsSkill1 < 10001001 ) {
                    CitySkillParam.Element citySkillParam = CitySkillParam.GetByIntelligence( param.m_PoliticsSkill1, lorda.inteligence );
                    // A lookup that finds no entry falls back to the no-skill text instead of
                    // failing.
                    if( citySkillParam != null ) {
                        m_LabelPoliticsSkil.text = string.Format( "{0} Lv.{1}", citySkillParam.m_Name, citySkillParam.m_Lv );
                    } else {
                        m_LabelPoliticsSkil.text = "内政スキルなし";
                    }
                } else {
                    CitySkillParam_Battle.Element citySkillParam = CitySkillParam_Battle.GetByIntelligence((CitySkillParam_Battle.eID)param.m_PoliticsSkill1, lorda.inteligence);
                    if (citySkillParam != null) {
                        m_LabelPoliticsSkil.text = string.Format("{0} Lv.{1}", citySkillParam.m_Name, citySkillParam.m_Lv);
                    } else {
                        m_LabelPoliticsSkil.text = "内政スキルなし";
                    }
                }
            } else {
                m_LabelPoliticsSkil.text = "内政スキルなし";
            }
        } else {
            m_LabelLordName.text = "----";
            m_LabelBattleSkill.text = "----";
            m_LabelPoliticsSkil.text = "----";
        }
    }
}
