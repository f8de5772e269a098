/*
 * Shows a unit's stats, member icons and skills in a popup, either for a battle unit or for a
 * friend's helper unit from the castle screen. One of the two UpdateInfo overloads fills labels
 * and icons, sets m_isInCastle and picks the layout through setWindowDisp. Open and Close then
 * animate the window through the castle or battle manager that this flag selects. Clicking a
 * member icon hides m_root and opens the shared commander detail view, which Update polls each
 * frame so it can restore the window. Button clicks and detail view changes are stored as an
 * eAnswer that GetAnswer hands out once.
 */
using UnityEngine;

public class UnitDetailWindow : MonoBehaviour
{
    /// <summary>
    /// Result values handed out once each through GetAnswer; Yes and No come from the buttons, the
    /// commander values from opening or closing the commander detail view.
    /// </summary>
    public enum eAnswer
    {
        None,
        Yes,
        No,
        OpenCommanderDetail,
        CloseCommanderDetail,
    };


    /// <summary>
    /// One leader icon plus five sub-unit icons; loops over sub slots run ICON_NUM - 1 times and
    /// index icons from 1.
    /// </summary>
    private const int ICON_NUM = 6;
    /// <summary>
    /// Base vertical position of m_root and base height of m_Frame[0]; setWindowDisp adds 50 and
    /// 100 to them when the lord skill panel is shown.
    /// </summary>
    public float WHOLE_POS_Y = -26.0f;
    public float WHOLE_FRAME_H = 430.0f;

    //部隊情報用
    public GameObject m_root;
    /// <summary>
    /// Slot 0 is the leading unit; slots 1 to 5 show sub-units.
    /// </summary>
    public UnitIcon[] m_unitIcon = new UnitIcon[ICON_NUM];
    public UILabel m_labelName;
    public UILabel m_labelHP;
    public UILabel m_labelSlash;
    public UILabel m_labelMHP;
    public UILabel m_labelAttack;
    public UILabel m_labelDefence;
    public UILabel m_labelIntelli;
    public UILabel m_LordName;
    public UILabel[] m_SkillName;
    public UILabel[] m_SkillExplanation;

    public GameObject m_blocker;
    public UIButton m_buttonYes;
    public UIButton m_buttonNo;

    public GameObject m_LordObj;
    public GameObject m_ButtonObj;
    public UILabel m_LabelExplain;
    public UISprite[] m_Frame;
    public GameObject[] m_SubIconObj = new GameObject[5];
    public UISprite m_SpriteSubString;
    

    /// <summary>
    /// Holds whatever SetAtlasArray last stored and is passed to every icon on each UpdateInfo.
    /// </summary>
    private UIAtlas[] m_atlasArray;
    private UITweener m_tweener;
    /// <summary>
    /// Set only by the battle overload of UpdateInfo; the battle-side click handlers read it.
    /// </summary>
    private BattleUnit m_unit;
    /// <summary>
    /// True while a commander detail view opened from this window is shown; Update, Close and
    /// CloseImmediate use it to hide that view and restore m_root's scale.
    /// </summary>
    private bool m_dispCommanderDetail;
    /// <summary>
    /// Chooses castle or battle handling in Open, Close and the click handlers; the friend overload
    /// of UpdateInfo sets it true and the battle overload sets it false.
    /// </summary>
    private bool m_isInCastle;

    /// <summary>
    /// Six cards built from the friend record, filled only by the friend overload and read by the
    /// castle-side click handlers.
    /// </summary>
    private CardData[] m_UnitCardData;
    private CardData m_LordCardData;

    /// <summary>
    /// When true, Update closes the press balloon as soon as it reports open, and Close
    /// force-closes it.
    /// </summary>
    private bool m_CloseBallooninUpdate;
    /// <summary>
    /// Pending answer, cleared by GetAnswer and by the friend overload of UpdateInfo.
    /// </summary>
    private eAnswer m_Answer;

    /// <summary>
    /// 表示中が表示フラグを返却します
    /// </summary>
    public bool disp { get; private set; }

    /// <summary>
    /// アニメーション中フラグを返します。
    /// </summary>
    public bool tweening
    {
        // m_tweener is fetched in Start, so this is valid only after Start has run.
        get
        {
            return m_tweener.enabled;
        }
    }

    /// <summary>
    /// 選択している情報を返却します
    /// </summary>
    public BattleUnit unit { get { return m_unit; } }

    /// <summary>
    /// Resets both popup flags, caches the TweenPosition and puts the window at x = 0 while keeping
    /// its y and z.
    /// </summary>
    private void Start()
    {
        m_dispCommanderDetail = false;
        m_CloseBallooninUpdate = false;
        m_tweener = base.GetComponent<TweenPosition>();
        base.transform.localPosition = new Vector3(0f, base.transform.localPosition.y, base.transform.localPosition.z);
    }


    /// <summary>
    /// 情報更新用
    /// </summary>
    public void UpdateInfo(BattleUnit unit, bool isDispUnitInfo)
    {
        // A null unit leaves every label and stored field untouched.
        if (unit == null)
        {
            return;
        }

        m_isInCastle = false;

        m_unit = unit;

        int i;
        // The unit ID doubles as the card ID for the parameter lookup and the leader icon; without
        // card parameters the method stops before any label changes, though m_isInCastle and
        // m_unit are already updated.
        CardParam.eID cardID = (CardParam.eID)unit.unitID;

        CardParam.Element param = CardParam.Get(cardID);
        if (param == null)
        {
            return;
        }

        RDHTypes.StatusChange statusChange = unit.GetStatusChange();
        // When showing base unit info, a freshly constructed StatusChange replaces the unit's
        // current one, and HP shows maxHP instead of current HP.
        if (isDispUnitInfo)
        {
            statusChange = new RDHTypes.StatusChange();
        }


        // 名前
        m_labelName.text = unit.userName;

        // A positive atk is used as a direct multiplier and a negative atk as a reduction: attack
        // 1000 with atk 1.5 shows 1500 in the up color, and with atk -0.5 shows (int)(1000 * 0.5)
        // = 500 in the down color. Displayed values are capped at 99999.
        if (statusChange.atk > 0)
        {
            m_labelAttack.color = BattleUtil.LABELCOLOR_UP;
            if((int)(unit.attack * statusChange.atk) > 99999) {
                m_labelAttack.text = "99999";
            } else {
                m_labelAttack.text = "" + (int)(unit.attack * statusChange.atk);
            }
        }
        else if (statusChange.atk < 0)
        {
            m_labelAttack.color = BattleUtil.LABELCOLOR_DOWN;
            if ((int)(unit.attack * (1 + statusChange.atk)) > 99999) {
                m_labelAttack.text = "99999";
            } else {
                m_labelAttack.text = "" + (int)(unit.attack * (1 + statusChange.atk));
            }
        }
        else
        {
            // With no status change, the color reflects only the special attack-up flag.
            if (m_unit.specialUnit[(int)eSpecialSkill.SPECIAL_SKILL_ATTACK_UP])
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
            else {
                m_labelAttack.text = "" + unit.attack;
            }
        }
        // Defence follows the same multiplier and reduction rules as attack.
        if (statusChange.def > 0)
        {
            m_labelDefence.color = BattleUtil.LABELCOLOR_UP;
            if ((int)(unit.defence * statusChange.def) > 99999) {
                m_labelDefence.text = "99999";
            } else {
                m_labelDefence.text = "" + (int)(unit.defence * statusChange.def);
            }
        }
        else if (statusChange.def < 0)
        {
            m_labelDefence.color = BattleUtil.LABELCOLOR_DOWN;
            if ((int)(unit.defence * (1 + statusChange.def)) > 99999) {
                m_labelDefence.text = "99999";
            } else {
                m_labelDefence.text = "" + (int)(unit.defence * (1 + statusChange.def));
            }
        }
        else
        {
            if (m_unit.specialUnit[(int)eSpecialSkill.SPECIAL_SKILL_DEFENCE_UP])
            {
                m_labelDefence.color = BattleUtil.LABELCOLOR_UP;
            }
            else
            {
                m_labelDefence.color = Color.white;
            }
            m_labelDefence.text = "" + unit.defence;
        }

        // Intelligence has no status-change adjustment; only the special flag sets its color.
        if (m_unit.specialUnit[(int)eSpecialSkill.SPECIAL_SKILL_INT_UP])
        {
            m_labelIntelli.color = BattleUtil.LABELCOLOR_UP;
        }
        else
        {
            m_labelIntelli.color = Color.white;
        }
        m_labelIntelli.text = unit.intelligence.ToString();

        // This clamps the unit's own HP, so refreshing the window changes the BattleUnit, not just
        // the label.
        if (unit.HP > unit.maxHP)
        {
            unit.HP = unit.maxHP;
        }
        if (m_unit.specialUnit[(int)eSpecialSkill.SPECIAL_SKILL_HP_UP])
        {
            m_labelHP.color = BattleUtil.LABELCOLOR_UP;
        }
        else
        {
            m_labelHP.color = Color.white;
        }
        if(isDispUnitInfo) {
            if (unit.maxHP > 99999)
            {
                m_labelHP.text = "99999";
            }
            else {
                m_labelHP.text = unit.maxHP.ToString();
            }
        } else {
            if (unit.HP > 99999)
            {
                m_labelHP.text = "99999";
            }
            else
            {
                m_labelHP.text = unit.HP.ToString();
            }
        }

        //部隊情報更新
        m_unitIcon[0].SetAtlasArray(m_atlasArray);
        // Break counts are offset by one because index 0 belongs to the leader, so sub-unit i uses
        // membersLv[i] but membersBreakCnt[i + 1]. The flag passed is the negation of isAllied.
        m_unitIcon[0].Set(cardID, unit.unitLv, !unit.isAllied, unit.membersBreakCnt[0]);
        for (i = 0; i < ICON_NUM - 1; i++)
        {
            m_unitIcon[i + 1].SetAtlasArray(m_atlasArray);
            // Missing or null sub-units empty the icon, so icons from a previously shown unit do
            // not remain.
            if (unit.m_subUnits.Length > i && unit.m_subUnits[i] != null)
            {
                m_unitIcon[i + 1].Set((CardParam.eID)unit.m_subUnits[i].unitID, unit.membersLv[i], !unit.isAllied, unit.membersBreakCnt[i + 1]);
            }
            else
            {
                m_unitIcon[i + 1].Empty();
            }
        }



        //武将の固有スキル表示
        string skillName = "なし";
        // The placeholder text stays when the leader's battle skill cannot be resolved.
        string skillExplanation = string.Empty;

        CardParam.Element ParamPtr = CardParam.Get((CardParam.eID)m_unit.unitID);
        if (ParamPtr != null)
        {
            // The skill entry is chosen by the unit's intelligence, and the label combines name,
            // level and m_SkillPoint shown as turns.
            BattleSkillParam.Element SkillParam = BattleSkillParam.GetByIntelligence(ParamPtr.m_BattleSkill1, m_unit.intelligence);
            if (SkillParam != null)
            {
                skillName = SkillParam.m_Name + " Lv." + SkillParam.m_Lv + "  ターン " + SkillParam.m_SkillPoint;
                skillExplanation = SkillParam.m_Explanation;
            }
        }
        this.m_SkillName[0].text = skillName;
        this.m_SkillExplanation[0].text = skillExplanation;


        // Becomes true only when a city skill entry is found for a lord; it drives the layout
        // switch in setWindowDisp.
        bool dispCBSkill = false;
        // The lord section and the second skill label pair are written only when
        // LORD_CBATTLE_SKILL is set; otherwise those labels keep their previous text.
        if (BattleUtil.LORD_CBATTLE_SKILL)
        {
            string LordName = "なし";
            skillName = "なし";
            skillExplanation = string.Empty;

            // Against the CPU, a lord is resolved only for the player's own units: a non-allied
            // unit takes the card stored as the selected castle's lord, and an allied unit takes
            // the battle helper friend's town commander. Other units keep the placeholder.
            m_LordCardData = null;
            if (BattleEntryInfo.vsCPU)
            {
                if (unit.userID == BattleMainManager.Instance.playerID)
                {
                    if (!unit.isAllied)
                    {
                        int CardManageID = UserDataManager.Instance.GetSelectedCastleDataManager().loadManageID;
                        // A manage ID of zero or less means no lord is set.
                        if (CardManageID > 0)
                        {
                            m_LordCardData = UserDataManager.Instance.GetCardManager().GetCardDataByManageId(CardManageID);
                            if (m_LordCardData != null)
                            {
                                CardParam.Element CardParam = global::CardParam.Get(m_LordCardData.cardID);
                                LordName = CardParam.m_Name + " " + CardUtil.RARITY_NAME[CardParam.m_Rarity] + " Lv." + m_LordCardData.lv;
                                // Politics skill IDs below the first battle city skill ID are not
                                // looked up, so the lord name shows but the skill keeps the
                                // placeholder.
                                if ((int)CardParam.m_PoliticsSkill1 >= (int)CitySkillParam_Battle.eID.eCitySkill_10001_001)
                                {
                                    CitySkillParam_Battle.Element CitySkillParam = CitySkillParam_Battle.GetByIntelligence((CitySkillParam_Battle.eID)CardParam.m_PoliticsSkill1, m_LordCardData.inteligence);
                                    if (CitySkillParam != null)
                                    {
                                        skillName = CitySkillParam.m_Name + " Lv." + CitySkillParam.m_Lv;
                                        skillExplanation = CitySkillParam.m_Explanation;
                                        dispCBSkill = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        RDHTypes.Friendship CommanderFriendInfo = UserDataManager.Instance.GetPlayerDataManager().battleHelper;
                        // A commander ID of zero means the helper has no town commander.
                        if (CommanderFriendInfo != null && CommanderFriendInfo.town_commanderId != 0)
                        {
                            m_LordCardData = new CardData((CardParam.eID)CommanderFriendInfo.town_commanderId, CommanderFriendInfo.town_commanderLevel, CommanderFriendInfo.town_commanderBreakCount);
                            if (m_LordCardData != null)
                            {
                                CardParam.Element CardParam = global::CardParam.Get(m_LordCardData.cardID);
                                LordName = CardParam.m_Name + " " + CardUtil.RARITY_NAME[CardParam.m_Rarity] + " Lv." + m_LordCardData.lv;
                                if ((int)CardParam.m_PoliticsSkill1 >= (int)CitySkillParam_Battle.eID.eCitySkill_10001_001)
                                {
                                    CitySkillParam_Battle.Element CitySkillParam = CitySkillParam_Battle.GetByIntelligence((CitySkillParam_Battle.eID)CardParam.m_PoliticsSkill1, m_LordCardData.inteligence);
                                    if (CitySkillParam != null)
                                    {
                                        skillName = CitySkillParam.m_Name + " Lv." + CitySkillParam.m_Lv;
                                        skillExplanation = CitySkillParam.m_Explanation;
                                        dispCBSkill = true;
                                    }
                                }
                            }
                        }

                    }
                }
            }
            else
            {
                // In other battles the commander comes from entry info as card ID, level and break
                // count, and a card ID of 0 means none.
                int[] CommanderInfo = BattleEntryInfo.GetCommanderInfo(m_unit.userID);
                if(CommanderInfo[0] != 0)
                {
                    m_LordCardData = new CardData((CardParam.eID)CommanderInfo[0], CommanderInfo[1], CommanderInfo[2]);
                    if (m_LordCardData != null)
                    {
                        CardParam.Element CardParam = global::CardParam.Get(m_LordCardData.cardID);
                        LordName = CardParam.m_Name + " " + CardUtil.RARITY_NAME[CardParam.m_Rarity] + " Lv." + m_LordCardData.lv;
                        if ((int)CardParam.m_PoliticsSkill1 >= (int)CitySkillParam_Battle.eID.eCitySkill_10001_001)
                        {
                            CitySkillParam_Battle.Element CitySkillParam = CitySkillParam_Battle.GetByIntelligence((CitySkillParam_Battle.eID)CardParam.m_PoliticsSkill1, m_LordCardData.inteligence);
                            if (CitySkillParam != null)
                            {
                                skillName = CitySkillParam.m_Name + " Lv." + CitySkillParam.m_Lv;
                                skillExplanation = CitySkillParam.m_Explanation;
                                dispCBSkill = true;
                            }
                        }
                    }
                }

            }
            this.m_LordName.text = LordName;
            this.m_SkillName[1].text = skillName;
            this.m_SkillExplanation[1].text = skillExplanation;
        }

        // The layout is switched after the labels are written, so the lord panel is shown only
        // when a skill was found.
        setWindowDisp(dispCBSkill);

        // The blocker is activated and both popup flags are reset on every refresh.
        m_blocker.SetActive(true);
        m_dispCommanderDetail = false;
        m_CloseBallooninUpdate = false;
    }


    /// <summary>
    /// Fills the window from a friend record and its helper unit summary for display on the castle
    /// side.
    /// </summary>
    public void UpdateInfo(RDHTypes.Friendship friend, FriendTableListController.HelperUnitData unitdata)
    {
        if (friend == null)
        {
            return;
        }

        // Discards any pending answer so one left from a previous display is not reported.
        m_Answer = eAnswer.None;

        m_UnitCardData = new CardData[ICON_NUM];
        for (int i = 0; i < ICON_NUM; i++)
        {
            // One CardData per slot is built from the friend record, with slot 0 as the leader.
            m_UnitCardData[i] = new CardData(friend, i);
        }

        // 名前
        m_labelName.text = friend.name;
        // Stats are written as given, with no 99999 cap and no color change.
        m_labelHP.text = "" + unitdata.soldier;
        m_labelAttack.text = "" + unitdata.attack;
        m_labelDefence.text = "" + unitdata.defense;
        m_labelIntelli.text = "" + unitdata.intelligence;

        //部隊情報更新
        m_unitIcon[0].SetAtlasArray(m_atlasArray);
        // The leader icon is always set; sub slots with a card ID of 0 or less are emptied.
        m_unitIcon[0].Set(m_UnitCardData[0].cardID, m_UnitCardData[0].lv, false, m_UnitCardData[0].limitBreakNum);

        for (int i = 0; i < ICON_NUM - 1; i++)
        {
            m_unitIcon[i + 1].SetAtlasArray(m_atlasArray);
            if (m_UnitCardData[i+1].cardID > 0)
            {
                m_unitIcon[i + 1].Set(m_UnitCardData[i + 1].cardID, m_UnitCardData[i + 1].lv, false, m_UnitCardData[i + 1].limitBreakNum);
            }
            else
            {
                m_unitIcon[i + 1].Empty();
            }
        }

        //武将の固有スキル表示
        string skillName = "なし";
        string skillExplanation = string.Empty;

        CardParam.Element ParamPtr = CardParam.Get(m_UnitCardData[0].cardID);
        if (ParamPtr != null)
        {
            // The skill level is chosen by unitdata's intelligence.
            BattleSkillParam.Element SkillParam = BattleSkillParam.GetByIntelligence(ParamPtr.m_BattleSkill1, unitdata.intelligence);
            if (SkillParam != null)
            {
                skillName = SkillParam.m_Name + " Lv." + SkillParam.m_Lv + "　ターン " + SkillParam.m_SkillPoint;
                skillExplanation = SkillParam.m_Explanation;
            }
        }
        this.m_SkillName[0].text = skillName;
        this.m_SkillExplanation[0].text = skillExplanation;

        bool dispCBSkill = false;
        if (BattleUtil.LORD_CBATTLE_SKILL)
        {
            string LordName = "なし";
            skillName = "なし";
            skillExplanation = string.Empty;
            // Here the lord always comes from the friend's town commander, and the card parameters
            // are checked for null before the name is built.
            m_LordCardData = new CardData((CardParam.eID)friend.town_commanderId, friend.town_commanderLevel, friend.town_commanderBreakCount);
            ParamPtr = CardParam.Get(m_LordCardData.cardID);
            if (ParamPtr != null)
            {
                LordName = ParamPtr.m_Name + " " + CardUtil.RARITY_NAME[ParamPtr.m_Rarity] + " Lv." + m_LordCardData.lv;
                if ((int)ParamPtr.m_PoliticsSkill1 >= (int)CitySkillParam_Battle.eID.eCitySkill_10001_001)
                {
                    CitySkillParam_Battle.Element CitySkillParam = CitySkillParam_Battle.GetByIntelligence((CitySkillParam_Battle.eID)ParamPtr.m_PoliticsSkill1, m_LordCardData.inteligence);
                    if (CitySkillParam != null)
                    {
                        skillName = CitySkillParam.m_Name + " Lv." + CitySkillParam.m_Lv;
                        skillExplanation = CitySkillParam.m_Explanation;
                        dispCBSkill = true;
                    }
                }
            }
            this.m_LordName.text = LordName;
            this.m_SkillName[1].text = skillName;
            this.m_SkillExplanation[1].text = skillExplanation;
        }

        setWindowDisp(dispCBSkill);

        m_blocker.SetActive(true);
        m_dispCommanderDetail = false;
        m_CloseBallooninUpdate = false;
        // Set last, so Open, Close and the click handlers treat this display as the castle path.
        m_isInCastle = true;
    }

    /// <summary>
    /// Polls two external popups each frame.
    /// </summary>
    private void Update()
    {
        if (m_dispCommanderDetail)
        {
            // When the commander detail answers back, the answer is recorded, the view is hidden
            // and m_root is restored from the zero scale that hid it.
            if (CommanderDetailController.Instance.GetAnswer() == CommanderDetailController.eAnswer.eBack)
            {
                m_Answer = eAnswer.CloseCommanderDetail;
                CommanderDetailController.Instance.Hide();
                m_dispCommanderDetail = false;
                m_root.transform.localScale = Vector3.one;
            }
        }

        if (m_CloseBallooninUpdate)
        {
            //ルビー表記のフキダシは自分で消さなければならない
            if (PressBalloon.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
            {
                // The flag is cleared before closing, so the balloon is closed only once, and only
                // after it reports open.
                m_CloseBallooninUpdate = false;
                PressBalloon.Instance.Close();
            }
        }
    }

    /// <summary>
    /// アトラスをセットします
    /// </summary>
    public void SetAtlasArray(UIAtlas[] atlas) { m_atlasArray = atlas; }

    /// <summary>
    /// Restores whichever battle UI the window covered, then closes; on the castle side nothing
    /// extra is done. A paused normal replay returns to the player list. A running battle notifies
    /// the manager and, by state, resumes after-move processing, replays the bottom button tween or
    /// shows the turn UI, while attack and skill decision states get none of these. After the
    /// battle ends, the result window is reactivated with its unit detail flag set.
    /// </summary>
    private void OnClickBack()
    {
        if (m_isInCastle)
        {
            //城画面からの呼び出し時
        }
        else if(BattleMainManager.Instance.replayMode == BattleMainManager.eReplayMode.Normal && BattleMainManager.Instance.m_replayWindow.pause)
        {
            CommonBlackBoardController.Instance.Hide();
            BattleMainManager.Instance.m_playerListWindow.DispOn();
        }
        else if (!BattleMainManager.Instance.isFinished)
        {
            CommonBlackBoardController.Instance.Hide();

            BattleMainManager.Instance.CallbackCloseUnitDetailWindow();

            if (BattleMainManager.Instance.waitState)
            {
                BattleMainManager.Instance.PushProc_AfterMove();
            }
            else if (BattleMainManager.Instance.state == BattleMainManager.eState.WaitTentativeMove)
            {
                BattleMainManager.PlayTween(BattleMainManager.Instance.m_bottomButtons, false, 109);
            }
            else if (BattleMainManager.Instance.state != BattleMainManager.eState.WaitAttackDecision &&
                     BattleMainManager.Instance.state != BattleMainManager.eState.WaitSkillDecision)
            {
                BattleMainManager.Instance.DispTurnUI();
            }
        }
        else
        {
            BattleMainManager.Instance.m_resultWindow.dispUnitDetail = true;
            BattleMainManager.Instance.m_resultWindow.gameObject.SetActive(true);
        }

        Close();
    }

    /// <summary>
    /// On the castle side the stored leader card is shown directly; in battle the detail opens only
    /// if IsDispCommanderDetail allows it, using a card rebuilt from the unit's ID, level and break
    /// count. m_root is scaled to zero rather than deactivated so Update or Close can restore it.
    /// </summary>
    private void OnClickUnit00()
    {
        if (m_isInCastle)
        {
            m_Answer = eAnswer.OpenCommanderDetail;
            CommanderDetailController.Instance.UpdateData(m_UnitCardData[0]);
            CommanderDetailController.Instance.Disp();
            m_dispCommanderDetail = true;
            m_root.transform.localScale = Vector3.zero;
        }
        else
        {
            bool IsDisp = this.IsDispCommanderDetail();
            if (IsDisp)
            {
                m_Answer = eAnswer.OpenCommanderDetail;
                CardData cardData = new CardData();
                cardData.SetParameterByLevel((CardParam.eID)m_unit.unitID, m_unit.unitLv, m_unit.membersBreakCnt[0]);
                CommanderDetailController.Instance.UpdateData(cardData);
                CommanderDetailController.Instance.Disp();
                m_dispCommanderDetail = true;
                m_root.transform.localScale = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Icons 1 to 5 map to sub-unit indexes 0 to 4.
    /// </summary>
    private void OnClickUnit01()
    {
        OpenSubUnitDetail(0);
    }

    private void OnClickUnit02()
    {
        OpenSubUnitDetail(1);
    }

    private void OnClickUnit03()
    {
        OpenSubUnitDetail(2);
    }

    private void OnClickUnit04()
    {
        OpenSubUnitDetail(3);
    }

    private void OnClickUnit05()
    {
        OpenSubUnitDetail(4);
    }

    private void OpenSubUnitDetail(int i)
    {
        // Index i is the sub-unit index, so castle data uses slot i + 1, and battle data uses
        // membersID[i], membersLv[i] and membersBreakCnt[i + 1]. For a missing sub-unit nothing
        // opens, though m_Answer is already set.
        if (m_isInCastle)
        {
            m_Answer = eAnswer.OpenCommanderDetail;
            CommanderDetailController.Instance.UpdateData(m_UnitCardData[i + 1]);
            CommanderDetailController.Instance.Disp();
            m_dispCommanderDetail = true;
            m_root.transform.localScale = Vector3.zero;
        }
        else
        {
            bool IsDisp = this.IsDispCommanderDetail();
            if (IsDisp)
            {
                m_Answer = eAnswer.OpenCommanderDetail;
                CardData cardData = new CardData();
                if (m_unit.m_subUnits.Length > i && m_unit.m_subUnits[i] != null)
                {
                    cardData.SetParameterByLevel((CardParam.eID)unit.membersID[i], unit.membersLv[i], unit.membersBreakCnt[i + 1]);
                    CommanderDetailController.Instance.UpdateData(cardData);
                    CommanderDetailController.Instance.Disp();
                    m_dispCommanderDetail = true;
                    m_root.transform.localScale = Vector3.zero;
                }
            }
        }
    }

    private bool IsDispCommanderDetail()
    {
        // Allowed after the battle ends, while a normal replay is paused, or in a live battle
        // outside the Main state during East, West or Replay mode; in that last case a non-CPU
        // battle also requires that no blank time is displayed. For example, a
        // player-versus-player turn showing blank time returns false.
        bool flag = false;

        if (BattleMainManager.Instance.isFinished)
        {
            flag = true;
        }
        else if ((BattleMainManager.Instance.replayMode == BattleMainManager.eReplayMode.Normal && BattleMainManager.Instance.m_replayWindow.pause) ||
                 (BattleMainManager.Instance.replayMode == BattleMainManager.eReplayMode.None && BattleMainManager.Instance.state != BattleMainManager.eState.Main))
        {
            if (BattleMainManager.Instance.replayMode == BattleMainManager.eReplayMode.Normal)
            {
                flag = true;
            }
            else
            {
                BattleMainManager.eMode mode = BattleMainManager.Instance.mode;
                if (mode == BattleMainManager.eMode.EastTurn || mode == BattleMainManager.eMode.WestTurn || mode == BattleMainManager.eMode.Replay)
                {
                    if ((!BattleEntryInfo.vsCPU && !BattleMainManager.Instance.m_battleStatus.IsDispBlankTime()) || BattleEntryInfo.vsCPU)
                    {
                        flag = true;
                    }
                }
            }
        }

        return flag;
    }

    private void OnTweenEnd(UITweener tween)
    {
        // Tracks visibility from the direction of the finished tween, where forward means fully
        // opened.
        if (tween.direction == AnimationOrTween.Direction.Forward)
        {
            disp = true;
        }
        else
        {
            disp = false;
        }
    }


    /// <summary>
    /// 表示状態を開きます
    /// </summary>
    public void Open()
    {
        Open(true);
    }

    public void Open(bool reset)
    {
        // Plays the forward tween through the castle or battle manager according to m_isInCastle,
        // so the matching UpdateInfo overload must run first; with reset true the tween is rewound
        // before it plays.
        gameObject.SetActive(true);

        if (m_isInCastle)
        {
            if (reset)
            {
                CastleMainManager.ResetTween(base.gameObject, true, 100);
            }
            CastleMainManager.PlayTween(base.gameObject, true, 100);
        } else {
            if (reset) {
                BattleMainManager.ResetTween(base.gameObject, true, 100);
            }
            BattleMainManager.PlayTween(base.gameObject, true, 100);
        }
    }

    /// <summary>
    /// 表示状態を閉じます
    /// </summary>
    public void Close()
    {
        // Plays the reverse tween instead of deactivating the object, releases the command barrier
        // in battle, and tears down any balloon or commander detail opened from here; disp is not
        // changed here.
        m_blocker.SetActive(false);
        if (m_isInCastle)
        {
            CastleMainManager.PlayTween(base.gameObject, false, 100);
        }
        else
        {
            BattleMainManager.Instance.DisableCommandBarrier();

            BattleMainManager.PlayTween(base.gameObject, false, 100);
        }
        if (m_CloseBallooninUpdate)
        {
            m_CloseBallooninUpdate = false;
            PressBalloon.Instance.ForceClose();
        }
        if (m_dispCommanderDetail)
        {
            CommanderDetailController.Instance.Hide();
            m_root.transform.localScale = Vector3.one;
            m_dispCommanderDetail = false;
        }
    }

    public void CloseImmediate()
    {
        // Closes without animation: it deactivates the object and clears disp directly, since no
        // tween end will report it.
        m_blocker.SetActive(false);

        if (!m_isInCastle)
        {
            BattleMainManager.Instance.DisableCommandBarrier();
        }

        if (m_dispCommanderDetail)
        {
            CommanderDetailController.Instance.Hide();
            m_root.transform.localScale = Vector3.one;
            m_dispCommanderDetail = false;
        }
        disp = false;

        gameObject.SetActive(false);
    }

    void OnClickButton(GameObject go)
    {
        // Buttons are told apart by GameObject name; any other name leaves the answer unchanged.
        switch (go.name)
        {
            case "ButtonYes":m_Answer = eAnswer.Yes;break;
            case "ButtonNo":m_Answer = eAnswer.No; break;
        }
    }

    public eAnswer GetAnswer()
    {
        // Returns the pending answer and clears it, so each answer is reported once.
        eAnswer answer = m_Answer;
        m_Answer = eAnswer.None;
        return answer;
    }

    /// <summary>
    /// 城LOrdのスキルレイアウトに合わせ配置を変更する
    /// </summary>
    private void setWindowDisp(bool dispCBSkill)
    {
        // With the lord skill shown, the content shifts by 100 units: root y becomes WHOLE_POS_Y +
        // 50, the buttons move from -255 to -355, the explanation from -210 to -310, the frame
        // heights grow by 100, and the sub icons and their caption move down 100. For example,
        // with WHOLE_POS_Y at -26 the root sits at 24 instead of -26.
        if(dispCBSkill)
        {
            m_root.transform.localPosition = new Vector3(m_root.transform.localPosition.x, WHOLE_POS_Y + 50, 0);
            // The button object and explanation label are null-checked; the frames, sub icons,
            // caption sprite and lord object must be assigned.
            if (this.m_ButtonObj != null)
            {
                this.m_ButtonObj.transform.localPosition = new Vector3(this.m_ButtonObj.transform.localPosition.x, -355, 0);
            }
            if(this.m_LabelExplain != null)
            {
                this.m_LabelExplain.transform.localPosition = new Vector3(this.m_LabelExplain.transform.localPosition.x, -310, 0);
            }
            this.m_LordObj.SetActive(true);
            
            this.m_Frame[0].transform.localScale = new Vector3(this.m_Frame[0].transform.localScale.x, WHOLE_FRAME_H + 100, 1);
            this.m_Frame[1].transform.localScale = new Vector3(this.m_Frame[1].transform.localScale.x, 355, 1);

            // Five matches the sub-unit count, ICON_NUM - 1.
            for(int i = 0; i < 5; i++)
            {
                m_SubIconObj[i].transform.localPosition = new Vector3(m_SubIconObj[i].transform.localPosition.x, -314, 0);
            }
            m_SpriteSubString.transform.localPosition = new Vector3(-56, -261, 0);
        }
        else
        {
            m_root.transform.localPosition = new Vector3(m_root.transform.localPosition.x, WHOLE_POS_Y, 0);
            if (this.m_ButtonObj != null)
            {
                this.m_ButtonObj.transform.localPosition = new Vector3(this.m_ButtonObj.transform.localPosition.x, -255, 0);
            }
            if (this.m_LabelExplain != null)
            {
                this.m_LabelExplain.transform.localPosition = new Vector3(this.m_LabelExplain.transform.localPosition.x, -210, 0);
            }
            this.m_LordObj.SetActive(false);

            this.m_Frame[0].transform.localScale = new Vector3(this.m_Frame[0].transform.localScale.x, WHOLE_FRAME_H, 1);
            this.m_Frame[1].transform.localScale = new Vector3(this.m_Frame[1].transform.localScale.x, 255, 1);

            for (int i = 0; i < 5; i++)
            {
                m_SubIconObj[i].transform.localPosition = new Vector3(m_SubIconObj[i].transform.localPosition.x, -214, 0);
            }
            m_SpriteSubString.transform.localPosition = new Vector3(-56, -161, 0);
        }

    }


}
