/*
 * Shows one battle unit's status panel. UpdateInfo fills in the name, the HP text and gauge,
 * attack, defence and intelligence (each capped at 99999 and coloured by buffs), the icon, the
 * skill name, the job-advantage icons and a predicted-damage gauge, or passes units that are not
 * Normal to the sub window. AnimDamageGage then starts an animated HP change, and Update copies it
 * into the HP label until the gauge stops playing. FixedUpdate lights the remaining advantage
 * icons one by one. Open and Close play this object's tweens through BattleMainManager and also
 * drive the sub window when it is flagged. Start must run before tweening, Open or Close, because
 * it caches the TweenPosition they use.
 */
using UnityEngine;
using System.Linq;

public class BattleUnitStatusWindow : MonoBehaviour
{
    /// <summary>
    /// Widgets for a Normal unit's main panel, assigned in the inspector: icon, name, HP text, the
    /// three stat labels and the HP gauge controller.
    /// </summary>
    [System.Serializable]
    public class CommanderObject
    {
        public UnitIcon   m_unitIcon;
        public UILabel    m_labelName;
        public UILabel    m_labelGageValue;
        public UILabel    m_labelAttack;
        public UILabel    m_labelDefence;
        public UILabel    m_labelIntelli;
        public BattleDamageGageController m_gageCtrl;
    }

    /// <summary>
    /// Pair of sprites for a unit picture and its job icon, grouped so they can be assigned in the
    /// inspector.
    /// </summary>
    [System.Serializable]
    public class UnitObject
    {
        public UISprite    m_sprUnit;
        public UISprite    m_sprJobIcon;
    }

    /// <summary>
    /// One tween per advantage icon step: InitUpDownIcon enables index 0 and FixedUpdate enables 1
    /// and 2 in turn, so each array needs three entries.
    /// </summary>
    public TweenAlpha[] m_UpIconTween   = new TweenAlpha[3];   /**<  上昇アイコン表示用   */
    public TweenAlpha[] m_DownIconTween = new TweenAlpha[3];   /**<  下降アイコン表示用   */

    public CommanderObject m_commanderObj;   /**<  武将ステータス情報    */
    public GameObject      m_UpIcon;         /**<  上昇アイコン          */
    public GameObject      m_DownIcon;       /**<  下降アイコン          */
    public UILabel         m_SkillName;      /**<  武将スキル名称        */
    public GameObject      m_DamageBar;      /**<  ダメージバー          */
    /// <summary>
    /// Only indices 0 and 1 are touched, so at least two sprites must be assigned.
    /// </summary>
    public UISprite[]      m_SpriteDamageBar;       /**<  ダメージ受けるゲージ  */
    /// <summary>
    /// Shows HP already lost; it is made visible only when the unit is below max HP.
    /// </summary>
    public UISprite        m_SpriteDamageBarMask;   /**<  ダメージ受けるゲージ  */
    public GameObject m_AttackMark;		/**<  敵から攻撃されるマーク */
    public UISprite   m_ActWindow;      /**<  行動窓 		    */
    public UILabel    m_ActLabel;       /**<  行動ラベル 		    */
    /// <summary>
    /// Given by SetAtlasArray and passed to the unit icon for Normal units, so it must be set
    /// before UpdateInfo runs.
    /// </summary>
    UIAtlas[]         m_atlasArray;     /**<  アトラスコレクション  */
    public TweenAlpha m_DamageTween;   
    public TweenAlpha m_TweenAlpha;
    public GameObject      m_root;
    public UISprite        m_window;
    public BattleUnitStatusSubWindow m_subWindow;

    // 単一指定UIロード用ファイル名
    public static readonly string EAST_WINDOW_NAME = "UI_main_window_menu_18";
    public static readonly string WEST_WINDOW_NAME = "UI_main_window_menu_19";

    /// <summary>
    /// Cached from the TweenPosition in Start; Open and Close change its delays, and tweening reads
    /// its enabled flag.
    /// </summary>
    UITweener m_TweenPos;
    
    /// <summary>
    /// Used only when the sub window is flagged, so the main window's tweens start this much later
    /// on Close.
    /// </summary>
    readonly float CloseDelay = 0.2f;//!< 閉じる際のディレイ時間.

    // 表示が終わったかどうか
    public bool disp
    { get; private set; }

    // アニメーション中かどうか
    public bool tweening
    { get { return m_TweenPos.enabled; } }

    // 表示が終わったかどうか
    public bool sub_disp
    { get { return m_subWindow.disp; } }

    // アニメーション中かどうか
    public bool sub_tweening
    { get { return m_subWindow.tweening; } }

    // ユニットを返す
    public BattleUnit unit
    { get { return m_unit; } }

    // 共通詳細情報表示中かどうか
    public bool dispCommonDetail
    { get { return m_dispCommonDetail; } }

    /// <summary>
    /// Set by UpdateInfo for Normal units and by AnimDamageGage; Update reads its HP and maxHP
    /// while the HP label is animating.
    /// </summary>
    BattleUnit m_unit;

    /// <summary>
    /// Next tween slot to enable; it reaches 3 after the last icon lights, which stops FixedUpdate.
    /// </summary>
    int m_IconIndex;  /**<  何番目のアイコンを点滅させるか    */
    int m_StateCnt;   /**<  点滅用フレームカウント    */
    /// <summary>
    /// Current HP ratio in 0..1, raised to 0.04 whenever the unit is still alive.
    /// </summary>
    float m_HPAmount; /**<  HPゲージの量  */

    /// <summary>
    /// HP before the damage animation, stored by AnimDamageGage.
    /// </summary>
    int m_InitHP;   /**<  出力前のHP  */

    /// <summary>
    /// Gates the blinking in FixedUpdate; only the Normal path of UpdateInfo sets it, and Close or
    /// the third icon clears it.
    /// </summary>
    bool m_bUpdate;   /**<  アップデートするかどうか    */
    /// <summary>
    /// While true, Update rewrites the HP label from the gauge's animated number.
    /// </summary>
    bool m_bFixHP;    /**<  HPを確定させる */

    /// <summary>
    /// When set, Update and Close hide CommanderDetailController and restore this object's scale.
    /// </summary>
    bool m_dispCommonDetail;  /**<  共通詳細情報表示中    */

    /// <summary>
    /// Decides whether Open and Close also drive the sub window, and whether Close delays the main
    /// tweens.
    /// </summary>
    bool m_dispSubWindow; /**< サブウィンドウを表示しているか. */

    // Use this for initialization
    void Start()
    {
        // Requires a TweenPosition on the same GameObject; without one, tweening, Open and Close
        // will fail.
        m_TweenPos = GetComponent<TweenPosition>();
        m_dispCommonDetail = false;
        m_bUpdate = false;
        m_dispSubWindow = false;
    }

    /// <summary>
    /// 情報一式更新.
    /// </summary>
    /// <param name="unit">ユニット情報UI上のユニット情報.</param>
    /// <param name="targetUnit">ユニット情報UI上、攻撃先のユニット情報.</param>
    /// <param name="dispDamage">予測ダメージ表示するかどうか.</param>
    /// <param name="dispAttackMark">自分を攻撃しようとしていることを表示するかどうか.</param>
    /// <returns>ダメージ予測値.</returns>
    public int UpdateInfo(BattleUnit unit, BattleUnit targetUnit, bool dispDamage, bool dispAttackMark)
    {
        // 無い場合は終了
        if (unit == null)
        {
            // A null unit returns 0 predicted damage and leaves every widget as it was.
            return 0;
        }

        //　攻撃UI、キャラ名
        m_ActWindow.gameObject.SetActive(false);
        // The action banner is hidden on every refresh; SetActInfo shows it again.
        m_ActLabel.gameObject.SetActive(false);

        // フラグ初期化
        m_bUpdate = false;

        // Only Normal units use the main panel; every other unit type goes to the sub window,
        // which supplies the return value.
        if( unit.UnitType == BattleUnit.eUnitType.Normal
        )
        {
            m_root.SetActive(true);
            
            m_subWindow.gameObject.SetActive(false);
            m_dispSubWindow = false;

            m_bUpdate = true;
            // East and West frames are white; any other corps gets a green frame.
            switch(unit.corps)
            {
            case BattleUtil.eCorps.East:
            case BattleUtil.eCorps.West:
                m_window.color = Color.white;   
                break;
            default:
                m_window.color = Color.green;
                break;
            }
        }
        else
        {
            m_root.SetActive(false);

            m_subWindow.gameObject.SetActive(true);
            m_dispSubWindow = true;
            // When dispDamage is false the target is passed as null, so the sub window shows no
            // prediction; m_unit is not updated on this path.
            int ret = m_subWindow.UpdateInfo( unit, (dispDamage) ? targetUnit : null );
            m_subWindow.Open(true, true);
            
            return ret;
        }

        m_unit = unit;
        CardParam.eID cardID = (CardParam.eID)unit.unitID;

        // Holds the buff or debuff ratios applied to the attack and defence labels below.
        RDHTypes.StatusChange sc = unit.GetStatusChange();

        //　武将・建物情報
        m_commanderObj.m_labelName.text = unit.userName;
        // A positive ratio multiplies the stat directly, and a negative one multiplies by 1 +
        // ratio. Attack 1000 with atk 1.5 shows 1500 in the up colour; with atk -0.2 it shows 800
        // in the down colour.
        if( sc.atk > 0.0f )
        {
            m_commanderObj.m_labelAttack.color = BattleUtil.LABELCOLOR_UP;
            if( (int)( unit.attack * sc.atk ) > 99999 )
            {
                m_commanderObj.m_labelAttack.text = "99999";
            }
            else
            {
                m_commanderObj.m_labelAttack.text = (int)( unit.attack * sc.atk ) + "";
            }
        }
        else if( sc.atk < 0.0f )
        {
            m_commanderObj.m_labelAttack.color = BattleUtil.LABELCOLOR_DOWN;
            if( (int)( unit.attack * (1.0f + sc.atk) ) > 99999 )
            {
                m_commanderObj.m_labelAttack.text = "99999";
            }
            else
            {
                m_commanderObj.m_labelAttack.text = (int)( unit.attack * (1.0f + sc.atk) ) + "";
            }
        }
        else
        {
            // With no status change, specialUnit flags choose the colour: index 1 for attack here,
            // 2 for defence, 3 for intelligence and 0 for the HP text.
            if(m_unit.specialUnit[ 1 ]) m_commanderObj.m_labelAttack.color = BattleUtil.LABELCOLOR_UP;
            else                        m_commanderObj.m_labelAttack.color = Color.white;
            if( unit.attack > 99999 )
            {
                m_commanderObj.m_labelAttack.text = "99999";
            }
            else
            {
                m_commanderObj.m_labelAttack.text = unit.attack + "";
            }
        }
        // Defence uses the same positive, negative and zero rules as attack.
        if( sc.def > 0.0f )
        {
            m_commanderObj.m_labelDefence.color = BattleUtil.LABELCOLOR_UP;
            if( (int)( unit.defence * sc.def ) > 99999 )
            {
                m_commanderObj.m_labelDefence.text = "99999";
            }
            else
            {
                m_commanderObj.m_labelDefence.text = (int)( unit.defence * sc.def ) + "";
            }
        }
        else if( sc.def < 0.0f )
        {
            m_commanderObj.m_labelDefence.color = BattleUtil.LABELCOLOR_DOWN;
            if( (int)( unit.defence * (1.0f + sc.def) ) > 99999 )
            {
                m_commanderObj.m_labelDefence.text = "99999";
            }
            else
            {
                m_commanderObj.m_labelDefence.text = (int)( unit.defence * (1.0f + sc.def) ) + "";
            }
        }
        else
        {
            if(m_unit.specialUnit[ 2 ]) m_commanderObj.m_labelDefence.color = BattleUtil.LABELCOLOR_UP;
            else                        m_commanderObj.m_labelDefence.color = Color.white;
            if( unit.defence > 99999 )
            {
                m_commanderObj.m_labelDefence.text = "99999";
            }
            else
            {
                m_commanderObj.m_labelDefence.text = unit.defence + "";
            }
        }
        // Intelligence has no status-change ratio; only its specialUnit flag changes its colour.
        if(m_unit.specialUnit[ 3 ]) m_commanderObj.m_labelIntelli.color = BattleUtil.LABELCOLOR_UP;
        else                        m_commanderObj.m_labelIntelli.color = Color.white;
        if( unit.intelligence > 99999 )
        {
            m_commanderObj.m_labelIntelli.text = "99999";
        }
        else
        {
            m_commanderObj.m_labelIntelli.text = unit.intelligence.ToString();
        }
        if(m_unit.specialUnit[ 0 ]) m_commanderObj.m_labelGageValue.color = BattleUtil.LABELCOLOR_UP;
        else                        m_commanderObj.m_labelGageValue.color = Color.white;
        
        // Writes back to the unit itself, so an HP above max is clamped to maxHP for every later
        // reader.
        if( unit.HP > unit.maxHP ) unit.HP = unit.maxHP;
        int hp = unit.HP;
        int maxHp = unit.maxHP;
        // These caps apply only to the label text; the gauge ratio below uses the uncapped values.
        if( hp > 99999 )
        {
            hp = 99999;
        }
        if( maxHp > 99999 )
        {
            maxHp = 99999;
        }

        

        m_commanderObj.m_labelGageValue.text = hp + "/" + maxHp;

        // Example: 3/100 gives 0.03, which the next check raises to 0.04 so a living unit keeps a
        // visible sliver; HP 0 stays at 0.
        m_HPAmount = ((float)unit.HP / (float)unit.maxHP);

        if( unit.HP > 0
        &&  m_HPAmount < 0.04f )
        {
            m_HPAmount = 0.04f;
        }

        // Init runs before AdjustSize so the gauge starts from a fresh state before taking the new
        // ratio.
        m_commanderObj.m_gageCtrl.Init();
        m_commanderObj.m_gageCtrl.AdjustSize(m_HPAmount);

        if( unit.UnitType == BattleUnit.eUnitType.Normal )
        {
            m_commanderObj.m_unitIcon.SetAtlasArray(m_atlasArray);
            // The flag passed here is the negation of isAllied, together with the first entry of
            // membersBreakCnt.
            m_commanderObj.m_unitIcon.Set(cardID, unit.unitLv, !unit.isAllied, unit.membersBreakCnt[0]);
        }
        else
        {
            switch( unit.UnitType )
            {
            case BattleUnit.eUnitType.Headquarters:
                m_commanderObj.m_unitIcon.SetAtlasArray(new UIAtlas[] { BattleMainManager.Instance.castleAtlasHi });
                m_commanderObj.m_unitIcon.Set(cardID, unit.unitLv, false, 0);
                m_commanderObj.m_unitIcon.m_spriteChara.spriteName = "UI_main_button_R_33";
                break;
            case BattleUnit.eUnitType.Tower:
                m_commanderObj.m_unitIcon.SetAtlasArray(new UIAtlas[] { BattleMainManager.Instance.castleAtlasHi });
                m_commanderObj.m_unitIcon.Set(cardID, unit.unitLv, false, 0);
                m_commanderObj.m_unitIcon.m_spriteChara.spriteName = "UI_main_button_R_22";
                break;
            case BattleUnit.eUnitType.FoodStorehouse:
                m_commanderObj.m_unitIcon.SetAtlasArray(new UIAtlas[] { BattleMainManager.Instance.commonAtlasHi });
                m_commanderObj.m_unitIcon.Set(cardID, unit.unitLv, false, 0);
                m_commanderObj.m_unitIcon.m_spriteChara.spriteName = "UI_main_tawara_00";
                break;
            }
        }

        //　武将スキル
        string skillName = "なし";
        // If the card or the skill is missing, the label keeps its default text.
        CardParam.Element card = CardParam.Get( (CardParam.eID)m_unit.unitID );
        if( card != null )
        {
            // The skill level is chosen from the unit's current intelligence.
            BattleSkillParam.Element skillData = BattleSkillParam.GetByIntelligence( card.m_BattleSkill1, m_unit.intelligence );
            if( skillData != null )
            {
                skillName = skillData.m_Name + " Lv." + skillData.m_Lv;
            }
        }
        m_SkillName.text = skillName;

        //　攻撃対象表示
        m_AttackMark.SetActive(dispAttackMark);
          
        //　予測ダメージゲージ
        float dmg_point = 0f;
        // With no target, the advantage icons are cleared, both bars and the mask are hidden, and
        // the return value stays 0.
        if( targetUnit == null ) // targetUnitがnullならダメージの予測は表示なし
        {
            InitUpDownIcon( CardParam.eJobType.eInvalid );

            for( int i = 0; i < 2; i++ )
            {
                m_SpriteDamageBar[i].gameObject.SetActive(false);
            }
            m_SpriteDamageBarMask.gameObject.SetActive(false);
        }
        else
        {
            // Building targets have no jobType of their own, so one is looked up from their unit
            // type.
            CardParam.eJobType targetType = 
                (targetUnit.UnitType == BattleUnit.eUnitType.Normal)
                ?targetUnit.jobType
                :BattleJobParam.GetBuildingJobType( targetUnit.UnitType );

            // If the target has an active skill, no icons are shown and dispDamage is forced off,
            // so the bar below keeps a prediction of 0.
            if( targetUnit.battleSkillParam == null ) // ターゲットがスキル発動中は表示なし
            {
                InitUpDownIcon     ( targetType );
            }
            else
            {
                InitUpDownIcon     ( CardParam.eJobType.eInvalid );
                dispDamage = false;
            }

            // Bar 0 is shown even when the prediction is 0; bar 1 is always hidden on this path.
            m_SpriteDamageBar[0].gameObject.SetActive(true);
            m_SpriteDamageBar[1].gameObject.SetActive(false);

            if(dispDamage)
            {
                // The range map is indexed [x][y], and any value of 0 or more counts as in range.
                // Every cell of this unit's footprint is checked, cells outside the map are
                // skipped, and the search stops at the first hit.
                int[][] rangeMap = targetUnit.GetAttackRange(true);
                bool rangeIn = false;
                for(int x = 0; x < m_unit.GetSize().x; x++)
                {
                    for(int y = 0; y < m_unit.GetSize().y; y++)
                    {
                        int nx = (int)m_unit.GetGridPos().x + x;
                        int ny = (int)m_unit.GetGridPos().y + y;
                        if(nx < 0 || ny < 0
                        || nx >= BattleMapData.instance.mapWidth
                        || ny >= BattleMapData.instance.mapHeight)
                        {
                            continue;
                        }

                        if(rangeMap[nx][ny] >= 0)
                        {
                            rangeIn = true;
                            break;
                        }
                    }
                    if(rangeIn)
                    {
                        break;
                    }
                }
                
                if(rangeIn || (targetUnit.battleSkillParam != null && targetUnit.skillAreaID < 2) )
                {
                    BattleUnit.AttackElement attack;
                    if(targetUnit.battleSkillParam != null && targetUnit.skillAreaID < 2)
                    {
                        // Skill damage is the minimum per hit times the hit count, for example 120
                        // × 3 = 360.
                        attack = new BattleUnit.AttackElement(targetUnit, m_unit, m_unit.HP, targetUnit.battleSkillParam, false);
                        dmg_point = attack.totalMinDamage * targetUnit.battleSkillParam.m_AttackNum;
                    }
                    else
                    { 
                        attack = new BattleUnit.AttackElement(targetUnit, m_unit, 0, null, false);
                        dmg_point = attack.totalMinDamage;
                    }

                    // Negative predictions are clamped to 0.
                    if( dmg_point < 0f ) dmg_point = 0f;
                    
                    // In the tutorial, an attack by the player's own unit predicts the target's
                    // full current HP.
                    if( TutorialMainManager.Instance != null && targetUnit.isSelf )
                    {
                        dmg_point = m_unit.HP;
                    }
                }
            }

            // At full HP the bar is damage/maxHP. With maxHP 1000: damage 30 gives 0.03, raised to
            // 0.06; damage 970 gives 0.97, lowered to 0.95; damage 1200 gives 1.2, capped at 1.
            if( m_unit.HP == m_unit.maxHP )
            {
                m_SpriteDamageBarMask.gameObject.SetActive(false);
                m_SpriteDamageBar[0].fillAmount = dmg_point / m_unit.maxHP;

                if( dmg_point > 0f 
                &&  dmg_point / m_unit.maxHP < 0.06f )
                {
                    m_SpriteDamageBar[0].fillAmount = 0.06f;
                }

                if( dmg_point > 0f 
                &&  dmg_point / m_unit.maxHP > 0.95f
                &&  dmg_point / m_unit.maxHP < 1.0f )
                {
                    m_SpriteDamageBar[0].fillAmount = 0.95f;
                }

                if( m_SpriteDamageBar[0].fillAmount > 1f )
                {
                    m_SpriteDamageBar[0].fillAmount = 1f;
                }
            }
            else
            {
                m_SpriteDamageBarMask.gameObject.SetActive(true);
                // The mask starts as the lost fraction and is then scaled down. At half HP the
                // fill is 0.5; the loop adds 0.008+0.007+0.006+0.005+0.004 = 0.030, so val becomes
                // 0.032 and the fill becomes 0.5 × 0.968 = 0.484.
                m_SpriteDamageBarMask.fillAmount = 1.0f - m_HPAmount;
                // At HP 0 the mask stays full with no scaling.
                if(m_SpriteDamageBarMask.fillAmount < 1f)
                {
                    float val = 0f;
                    for(int j = 0; j < (int)(m_SpriteDamageBarMask.fillAmount * 10.0f); j++)
                    {
                        val+= (0.008f - (j*0.001f));
                    }
                    val = 0.062f - val;
                    m_SpriteDamageBarMask.fillAmount *= (1.0f - val);
                }

                // The bar is the lost fraction plus the predicted fraction, so it reaches past the
                // mask. HP 500/1000 with 200 predicted gives 0.5 + 0.2 = 0.7.
                m_SpriteDamageBar[0].fillAmount = 1.0f - m_HPAmount + ((dmg_point) / m_unit.maxHP);

                if( m_SpriteDamageBar[0].fillAmount > 1f )
                {
                    m_SpriteDamageBar[0].fillAmount = 1f;
                }

                if( dmg_point > 0f 
                &&  m_SpriteDamageBar[0].fillAmount < 0.06f )
                {
                    m_SpriteDamageBar[0].fillAmount = 0.06f;
                }

                if( dmg_point > 0f 
                &&  dmg_point / m_unit.maxHP > 0.95f
                &&  dmg_point / m_unit.maxHP < 1.0f )
                {
                    m_SpriteDamageBar[0].fillAmount = 0.95f;
                }
            }            
        }

        //　行動終了時には常に武将ステータス表示
        m_StateCnt = 0;
        // Stops any HP label animation still running from an earlier AnimDamageGage.
        m_bFixHP = false;
        m_dispCommonDetail = false;

        // 上に重なっているユニットを検索.
        BattleUnit[] unit_list
            = BattleMainManager.Instance.GetUnitManager().GetUnitList( m_unit.GetGridPos(), false ).ToArray();

        // 見張り番ならサブ枠に登録する.
        if( unit_list.Length > 1 )
        {
            // When several units share this grid position, the first one with TowerWithGuard is
            // loaded into the sub window. It is only flagged here; the next Open shows it.
            foreach( BattleUnit it in unit_list )
            {
                if( it.TowerWithGuard )
                {
                    m_dispSubWindow = true;
                    m_subWindow.UpdateInfo( it, null );
                    break;
                }
            }
        }
        
        // The float prediction is truncated toward zero.
        return (int)dmg_point;
    }

    /// <summary>
    /// Rewrites only the attack and defence labels from the given ratios, using the same formulas
    /// as above but without the 99999 cap or the specialUnit colouring.
    /// </summary>
    public void UpdateInfo(BattleUnit unit, RDHTypes.StatusChange sc)
    {
        //　武将・建物情報

        if( sc.atk > 0.0f )
        {
            m_commanderObj.m_labelAttack.color = BattleUtil.LABELCOLOR_UP;
            m_commanderObj.m_labelAttack.text = (int)( unit.attack * sc.atk ) + "";
        }
        else if( sc.atk < 0.0f )
        {
            m_commanderObj.m_labelAttack.color = BattleUtil.LABELCOLOR_DOWN;
            m_commanderObj.m_labelAttack.text = (int)( unit.attack * (1.0f + sc.atk) ) + "";
        }
        else
        {
            m_commanderObj.m_labelAttack.color = Color.white;
            m_commanderObj.m_labelAttack.text = unit.attack + "";
        }
        if( sc.def > 0.0f )
        {
            m_commanderObj.m_labelDefence.color = BattleUtil.LABELCOLOR_UP;
            m_commanderObj.m_labelDefence.text = (int)( unit.defence * sc.def ) + "";
        }
        else if( sc.def < 0.0f )
        {
            m_commanderObj.m_labelDefence.color = BattleUtil.LABELCOLOR_DOWN;
            m_commanderObj.m_labelDefence.text = (int)( unit.defence * (1.0f + sc.def) ) + "";
        }
        else
        {
            m_commanderObj.m_labelDefence.color = Color.white;
            m_commanderObj.m_labelDefence.text = unit.defence + "";
        }
    }

    //　アップダウンアイコン(有利・不利を判定して表示する)
    private void InitUpDownIcon(CardParam.eJobType targetType)
    {
        //　リセット
        for( int i = 0; i < 3; i++ )
        {
            // All three tweens of both sets are rewound and disabled, and both icons are hidden,
            // so eInvalid leaves nothing on screen.
            m_UpIconTween  [ i ].Reset();
            m_UpIconTween  [ i ].enabled = false;
            m_DownIconTween[ i ].Reset();
            m_DownIconTween[ i ].enabled = false;
        }
        m_UpIcon.SetActive(false);
        m_DownIcon.SetActive(false);

        if(targetType == CardParam.eJobType.eInvalid) return;

        // The factor table depends on whether this unit belongs to the player's own corps or to
        // the enemy.
        int factorTypeID
            = (m_unit.corps == BattleMainManager.Instance.ownCorps)
            ?BattleEntryInfo.playerFactorTypeID
            :BattleEntryInfo.enemyFactorTypeID;

        BattleJobParam.Element element 
            = BattleJobParam.Get( m_unit.jobType, factorTypeID );
        
        float coef = 1f;
        // Target types not listed keep coef 1, which shows no icon.
        switch( targetType )
        {
            case CardParam.eJobType.eArcher      : coef = element.m_toArcher;      break;
            case CardParam.eJobType.eLancer      : coef = element.m_toLancer;      break;
            case CardParam.eJobType.eCavalry     : coef = element.m_toCavalry;     break;
            case CardParam.eJobType.eArtillery   : coef = element.m_toGunner;      break;
            case CardParam.eJobType.eNinja       : coef = element.m_toNinja;       break;
            case CardParam.eJobType.eGunCavalry  : coef = element.m_toGunCavalry;  break;
        }

        m_IconIndex = 0;

        // Above 1 the up icon shows and below 1 the down icon shows; the first tween lights at
        // once, leaving m_IconIndex at 1 for FixedUpdate.
        if( coef > 1.0f )
        {
            m_UpIcon.SetActive(true);
            m_DownIcon.SetActive(false);
            m_UpIconTween[m_IconIndex].enabled = true;
            m_IconIndex++;
        }
        else if( coef < 1.0f )
        {
            m_UpIcon.SetActive(false);
            m_DownIcon.SetActive(true);
            m_DownIconTween[m_IconIndex].enabled = true;
            m_IconIndex++;
        }
    }

    //　ダメージゲージアニメーション
    public void AnimDamageGage(BattleUnit src_unit, int init_hp)
    {
        // Only Normal units animate here. The ratio gets the same 0.04 floor as in UpdateInfo, and
        // the gauge animates from init_hp to the current HP.
        if( src_unit.UnitType == BattleUnit.eUnitType.Normal )
        {
            m_unit = src_unit;
            m_InitHP = init_hp;
            m_HPAmount = ((float)m_unit.HP / (float)m_unit.maxHP);

            if( m_unit.HP > 0 
            &&  m_HPAmount < 0.04f )
            {
                m_HPAmount = 0.04f;
            }

            m_commanderObj.m_gageCtrl.SetValueWithAnim( m_HPAmount, init_hp, m_unit.HP );

            // Shakes this panel while the gauge animates.
            Shaker.Activate(this.gameObject, false, 0.2f, 0.015f, 1f, 0);
            
            // Makes Update show the gauge's running number until the animation ends.
            m_bFixHP = true;
        }
        else if( !src_unit.TowerWithGuard )
        {
            m_subWindow.AnimDamageGage( src_unit, init_hp );
        }
    }

    //　行動UI
    public void SetActInfo(GameServer.eAct act, BattleSkillParam.Element elem)
    {
        // Restarts the banner's alpha and position tweens and snaps the label to its TweenPosition
        // end point; any other act leaves the banner hidden.
        if(act == GameServer.eAct.Attack)
        {
            m_ActWindow.gameObject.SetActive(true);
            m_ActWindow.GetComponent<TweenAlpha>().Reset();
            m_ActWindow.GetComponent<TweenAlpha>().enabled = true;
            m_ActWindow.GetComponent<TweenPosition>().Reset();
            m_ActWindow.GetComponent<TweenPosition>().enabled = true;
            m_ActWindow.transform.localScale = new Vector3(224f,56f,0f);

            m_ActLabel.gameObject.SetActive(true);
            m_ActLabel.GetComponent<TweenAlpha>().Reset();
            m_ActLabel.GetComponent<TweenAlpha>().enabled = true;
            m_ActLabel.transform.localPosition = m_ActLabel.GetComponent<TweenPosition>().to;
            m_ActLabel.transform.localScale = new Vector3(24f,24f,1f);
            m_ActLabel.text = "攻撃";
            m_ActLabel.color = new Color( 1f, 151f/255f, 0f );
        }
        else if(act == GameServer.eAct.Skill)
        {
			// A skill uses a taller banner (80 instead of 56) and a two-line label, so elem must
			// be non-null for this act.
			m_ActWindow.gameObject.SetActive(true);
            m_ActWindow.GetComponent<TweenAlpha>().Reset();
            m_ActWindow.GetComponent<TweenAlpha>().enabled = true;
            m_ActWindow.GetComponent<TweenPosition>().Reset();
            m_ActWindow.GetComponent<TweenPosition>().enabled = true;
            m_ActWindow.transform.localScale = new Vector3(224f,80f,0f);
            
            m_ActLabel.gameObject.SetActive(true);
            m_ActLabel.GetComponent<TweenAlpha>().Reset();
            m_ActLabel.GetComponent<TweenAlpha>().enabled = true;
            m_ActLabel.transform.localPosition = m_ActLabel.GetComponent<TweenPosition>().to;
            m_ActLabel.transform.localScale = new Vector3(20f,20f,1f);
            m_ActLabel.text = "スキル発動\n " + elem.m_Name + " Lv." + elem.m_Lv;
            m_ActLabel.color = new Color( 1f, 1f, 0f );
        }
    }

    //　アトラスコレクション取得
    public void SetAtlasArray(UIAtlas[] atlas)
    {
        m_atlasArray = atlas;
    }

    //　点滅
    private void FixedUpdate()
    {
        // Runs only while UpdateInfo has armed blinking for a Normal unit.
        if(!m_bUpdate) return;

        m_StateCnt++;

        // Every 25 fixed steps the next tween lights. Starting from index 1, step 25 enables slot
        // 1 and step 50 enables slot 2, so the index becomes 3 and blinking stops.
        if(m_StateCnt >= 25)
        {
            m_StateCnt = 0;
            //インデックスの指してるアイコンを点灯させる
            if(m_UpIcon.activeSelf)
            {
                m_UpIconTween[m_IconIndex].enabled = true;
                m_IconIndex++;
            }
            else if(m_DownIcon.activeSelf)
            {
                m_DownIconTween[m_IconIndex].enabled = true;
                m_IconIndex++;
            }

            // The check runs after the increment, so no index above 2 is ever read.
            if(m_IconIndex > 2)
            {
                m_bUpdate = false;
            }
        }
    }

    void Update()
    {
        if( m_dispCommonDetail )
        {
            // Polls the detail view every frame; an eBack answer hides it and restores this
            // panel's scale.
            if( CommanderDetailController.Instance.GetAnswer() == CommanderDetailController.eAnswer.eBack )
            {
                CommanderDetailController.Instance.Hide();
                m_dispCommonDetail = false;
                this.gameObject.transform.localScale = Vector3.one;
            }
        }
        else if( m_bFixHP )
        {
            // Shows the gauge's animated number over maxHP, then the exact HP once the gauge stops
            // playing.
            int hp  = (int)m_commanderObj.m_gageCtrl.numberValue;
            m_commanderObj.m_labelGageValue.text = hp + "/" + m_unit.maxHP;
            if( !m_commanderObj.m_gageCtrl.isPlaying )
            {
                m_bFixHP = false;
                m_commanderObj.m_labelGageValue.text = m_unit.HP + "/" + m_unit.maxHP;
            }
        }
    }

    /// <summary>
    /// Called with a finished tween: a forward run marks the panel as shown, and a reverse run
    /// marks it as hidden.
    /// </summary>
    void OnTweenEnd(UITweener tween)
    {
        if(tween.direction == AnimationOrTween.Direction.Forward)
        {
            disp = true;
        }
        else
        {
            disp = false;
        }
    }

    //　オープン
    public void Open()
    {
        // The plain overload always rewinds the tweens before playing them.
        Open( true );
    }
    public void Open(bool reset)
    {
        // Clears delays that Close may have set, so opening starts at once.
        m_TweenAlpha.forwardDelay = 0;
        m_TweenAlpha.reverceDelay = 0;
        m_TweenPos.forwardDelay = 0;
        m_TweenPos.reverceDelay = 0;

        if( reset )
        {
            BattleMainManager.ResetTween(this.gameObject, true, 100);
        }

        BattleMainManager.PlayTween(this.gameObject, true, 100);

        // Opens the sub window as well when UpdateInfo flagged it.
        if( m_dispSubWindow )
        {
            m_subWindow.Open( true, false );
        }
    }

    //　クローズ
    public void Close()
    {
        if( m_dispSubWindow )
        {
            // With a sub window showing, the main window's tweens wait CloseDelay before playing
            // in reverse.
            m_TweenAlpha.forwardDelay = CloseDelay;
            m_TweenAlpha.reverceDelay = CloseDelay;
            m_TweenPos.forwardDelay = CloseDelay;m_TweenPos.reverceDelay = CloseDelay;
        }
        BattleMainManager.PlayTween(this.gameObject, false, 100);

        if( m_dispSubWindow )
        {
            m_subWindow.Close();
        }

        // Stops blinking and clears the sub window flag, so the next Open shows only what a fresh
        // UpdateInfo flags.
        m_bUpdate = false;
        m_dispSubWindow = false;
        // An open detail view is hidden and the panel's scale restored, the same as the eBack path
        // in Update.
        if(m_dispCommonDetail)
        {
            CommanderDetailController.Instance.Hide();
            this.gameObject.transform.localScale = Vector3.one;
            
            m_dispCommonDetail = false;
        }
    }
}
