/*
 * Fills one row of the battle player list from a BattleUnit and turns a tap on that row into a
 * unit selection. UpdateData writes the name, background, attack, defence, intelligence, HP text
 * and gauge, icon, skill name and user level; UpdateHP refreshes only the gauge. The unit passed
 * to UpdateData is kept in m_unit, which OnClickCell and the specialUnit checks read, so
 * UpdateData must run before a click is handled. SetAtlasArray must be called before UpdateData,
 * because the icon of a normal unit uses the stored atlases.
 */
using UnityEngine;

/// <summary>
/// プレイヤー一覧リスト×1.
/// </summary>
public class PlayerListCellController : MonoBehaviour
{
    public UnitIcon m_unitIcon;
    public UISprite m_spriteBG;
    public UILabel m_labelName;
    public UILabel m_labelGageValue;
    public UILabel m_labelAttack;
    public UILabel m_labelDefence;
    public UILabel m_labelIntelli;
    public BattleDamageGageController m_gageCtrl;
    public UILabel m_SkillName;
    public UILabel m_labelUserLv;

    /// <summary>
    /// Atlases handed to the unit icon for normal units; set by SetAtlasArray and null until then.
    /// </summary>
    private UIAtlas[] m_atlasArray;
    private BattleUnit  m_unit;

    void Awake()
    {

    }

    public void UpdateData(BattleUnit unit)
    {
        m_unit = unit;

        CardParam.eID cardId = (CardParam.eID)unit.unitID;

        // Dead units keep the default StatusChange, so their attack and defence show base values
        // with no modifier.
        RDHTypes.StatusChange status = new RDHTypes.StatusChange();
        if (!unit.isDead)
        {
            status = unit.GetStatusChange();
        }
        // 名前.
        m_labelName.text = unit.userName;

        // リスト内に自分のカードがあるか.
        BattleUnit[] playRunits = BattleMainManager.Instance.GetPlayerUnit();
        // The name turns yellow when any unit from GetPlayerUnit has the same userID, and white
        // otherwise; a null array counts as no match.
        bool bResult = false;
        if (playRunits != null)
        {
            foreach(BattleUnit playerUnit in playRunits)
            {
                if (playerUnit.userID == unit.userID)
                {
                    m_labelName.color = Color.yellow;
                    bResult = true;
                    break;
                }
            }
        }

        if(!bResult)
        {
            m_labelName.color = Color.white;
        }

        // 背景.
        if (unit.dummy_player_unit)
        {
            // Dummy player units get the first sprite tinted green; otherwise corps 0 and every
            // other corps get different sprites, both untinted.
            m_spriteBG.spriteName = "UI_main_window_textbar_18";
            m_spriteBG.color = Color.green;
        }
        else if (unit.corps == 0)
        {
            m_spriteBG.spriteName = "UI_main_window_textbar_13";
            m_spriteBG.color = Color.white;
        }
        else
        {
            m_spriteBG.spriteName = "UI_main_window_textbar_14";
            m_spriteBG.color = Color.white;
        }

        // 攻撃・防御・知力
        if (status.atk > 0.0f)
        {
            // A positive atk is used as a multiplier and a negative one as a reduction from 1:
            // attack 1000 with atk 1.2 shows 1200 in the up colour, and with atk -0.3 it shows 700
            // in the down colour. Each result, like the base value, is capped at 99999 for
            // display.
            m_labelAttack.color = BattleUtil.LABELCOLOR_UP;
            if ((int)(unit.attack * status.atk) > 99999)
            {
                m_labelAttack.text = "99999";
            }
            else
            {
                m_labelAttack.text = ((int)(unit.attack * status.atk)) + "";
            }
        }
        else if (status.atk < 0.0f)
        {
            m_labelAttack.color = BattleUtil.LABELCOLOR_DOWN;
            if ((int)(unit.attack * (1f + status.atk)) > 99999)
            {
                m_labelAttack.text = "99999";
            }
            else
            {
                m_labelAttack.text = ((int)(unit.attack * (1+status.atk))) + "";
            }
        }
        else
        {
            // With no modifier the colour comes from specialUnit[1]; index 0 marks HP, 2 defence
            // and 3 intelligence in the same way below.
            if (m_unit.specialUnit[1] == true)
            {
                m_labelAttack.color = BattleUtil.LABELCOLOR_UP;
            }
            else
            {
                m_labelAttack.color = Color.white;
            }

            if (unit.attack > 99999)
            {
                m_labelAttack.text = "99999";
            }
            else
            {
                m_labelAttack.text = (unit.attack) + "";
            }
        }

        // Defence follows the same rules as attack, using status.def and specialUnit[2].
        if (status.def > 0.0f)
        {
            m_labelDefence.color = BattleUtil.LABELCOLOR_UP;
            if ((int)(unit.defence * status.def) > 99999)
            {
                m_labelDefence.text = "99999";
            }
            else
            {
                m_labelDefence.text = ((int)((unit.defence * status.def))) + "";
            }
        }
        else if (status.def < 0.0f)
        {
            m_labelDefence.color = BattleUtil.LABELCOLOR_DOWN;
            if ((int)(unit.defence * (1f+status.def)) > 99999)
            {
                m_labelDefence.text = "99999";
            }
            else
            {
                m_labelDefence.text = ((int)(unit.defence * (1f + status.def))) + "";
            }
        }
        else
        {
            if (m_unit.specialUnit[2] == true)
            {
                m_labelDefence.color = BattleUtil.LABELCOLOR_UP;
            }
            else
            {
                m_labelDefence.color = Color.white;
            }

            if (unit.defence > 99999)
            {
                m_labelDefence.text = "99999";
            }
            else
            {
                m_labelDefence.text = (unit.defence) + "";
            }
        }

        // Intelligence has no status modifier; only its colour depends on specialUnit[3], and it
        // is capped at 99999 like the others.
        if (m_unit.specialUnit[3] == true)
        {
            m_labelIntelli.color = BattleUtil.LABELCOLOR_UP;
        }
        else
        {
            m_labelIntelli.color = Color.white;
        }

        if (unit.intelligence > 99999)
        {
            m_labelIntelli.text = "99999";
        }
        else
        {
            m_labelIntelli.text = unit.intelligence.ToString();
        }

        // These steps write back into the BattleUnit itself: HP above maxHP is clamped to maxHP,
        // and a dead unit is forced to 0 HP.
        if ( (unit.HP != 0) && (unit.HP > unit.maxHP) )
        {
            unit.HP = unit.maxHP;
        }

        if (unit.isDead)
        {
            unit.HP = 0;
        }

        // Only the displayed copies are capped at 99999; the gauge ratio below still uses the
        // unit's real values.
        int hp = unit.HP;
        int maxHp = unit.maxHP;

        if (hp > 99999)
        {
            hp = 99999;
        }

        if (maxHp > 99999)
        {
            maxHp = 99999;
        }

        if (m_unit.specialUnit[0] == true)
        {
            m_labelGageValue.color = BattleUtil.LABELCOLOR_UP;
        }
        else
        {
            m_labelGageValue.color = Color.white;
        }

        // 兵力.
        m_labelGageValue.text = hp + "/" + maxHp;

        // A living unit never shows an empty gauge: HP 3 of 100 gives 0.03, which is raised to
        // 0.05. Exactly 0 HP stays at 0.
        float HpRatio = (float)unit.HP / (float)unit.maxHP;
        // 兵士がいるのに0%扱いになるのを防ぐ.
        if((unit.HP != 0) && ( HpRatio < 0.05f))
        {
            HpRatio = 0.05f;
        }
        m_gageCtrl.AdjustSize(HpRatio);

        if (unit.UnitType == BattleUnit.eUnitType.Normal)
        {
            // 建物以外の兵士.
            m_unitIcon.SetAtlasArray(m_atlasArray);
            // Normal units draw their card icon from m_atlasArray, flagged by !isAllied, and the
            // sprite is then scaled to 128 for this list.
            m_unitIcon.Set(cardId,unit.unitLv,!unit.isAllied, unit.membersBreakCnt[0]);

            // アイコンの大きさをPlayerList用に調整
            (m_unitIcon.m_spriteChara.transform).localScale = new Vector3(128.0f, 128.0f, 0.0f);
        }
        else
        {
            // 建物.
            string spritilename = string.Empty;

            // Buildings pick an icon by type and corps: corps 0 takes the east sprite and any
            // other corps the west one. Food storehouses instead set their own atlas, card icon
            // and sprite, so spritilename is still empty for them when SetBuildingIcon runs.
            switch (unit.UnitType)
            {
                case BattleUnit.eUnitType.Headquarters:
                    if (unit.corps == 0)
                    {
                        spritilename = BattleBuildingObject.IconSpriteName_eastHead;
                    }
                    else
                    {
                        spritilename = BattleBuildingObject.IconSpriteName_westHead;
                    }
                    break;

                case BattleUnit.eUnitType.Tower:
                    if (unit.corps == 0)
                    {
                        spritilename = BattleBuildingObject.IconSpriteName_eastTower;
                    }
                    else
                    {
                        spritilename = BattleBuildingObject.IconSpriteName_westTower;
                    }
                    break;

                case BattleUnit.eUnitType.FoodStorehouse:
                    m_unitIcon.SetAtlasArray(new UIAtlas[] { BattleMainManager.Instance.commonAtlasHi });
                    m_unitIcon.Set(cardId,unit.unitLv, false, 0);
                    m_unitIcon.m_spriteChara.spriteName = "UI_main_tawara_00";
                    (m_unitIcon.m_spriteChara.transform).localScale = new Vector3(128.0f, 128.0f, 0.0f);
                    break;
            }

            m_unitIcon.SetBuildingIcon(spritilename);
        }

        // スキル情報.
        string skillLabel = "なし";
        // The skill shown is the card's first battle skill at the level picked by the unit's
        // intelligence; if either lookup returns null, the default label stays.
        CardParam.Element cardParam = CardParam.Get((CardParam.eID)m_unit.unitID);
        if (cardParam != null)
        {
            BattleSkillParam.Element skill = BattleSkillParam.GetByIntelligence(cardParam.m_BattleSkill1, m_unit.intelligence);
            if (skill != null)
            {
                skillLabel = skill.m_Name + " Lv." + skill.m_Lv;
            }
        }

        m_SkillName.text = skillLabel;
        m_labelUserLv.text = unit.userLv.ToString();
    }

    /// <summary>
    /// Lighter refresh that only resizes the gauge, with the same 5% minimum for living units; it
    /// neither clamps HP nor touches any label.
    /// </summary>
    public void UpdateHP(BattleUnit unit)
    {
        float HpRatio = (float)unit.HP / (float)unit.maxHP;
        // 兵士がいるのに0%扱いになるのを防ぐ.
        if ((unit.HP != 0) && (HpRatio < 0.05f))
        {
            HpRatio = 0.05f;
        }
        m_gageCtrl.AdjustSize(HpRatio);
    }

    // ユニットアイコンアトラスセッター.

    public void SetAtlasArray(UIAtlas[] atlas)
    {
        // Only stores the array for later UpdateData calls; the icon is not redrawn here.
        m_atlasArray = atlas;
    }

    /// <summary>
    /// Taps are ignored when the unit has TowerWithGuard set or its ambush status is 1. Otherwise
    /// the unit goes to ChooseUnitInList only while it is alive and its grid position is visible to
    /// the own corps.
    /// </summary>
    private void OnClickCell()
    {
        // 戦車はリスト選択を禁止.
        if(m_unit.TowerWithGuard)
        {
            return;
        }

        // 未発見マインの場合は通さない.
        if (m_unit.GetStatusChange().ambush == 1)
        {
            return;
        }

        // 死亡ユニットを選択できないように.
        // 見えないユニットを選択できないように.
        if (!m_unit.isDead
            && BattleMainManager.Instance.IsVisibleMap(m_unit.GetGridPos(), BattleMainManager.Instance.ownCorps))
        {
            BattleMainManager.Instance.ChooseUnitInList(m_unit);
        }
    }

}
