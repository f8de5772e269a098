/*
 * Shows a scrollable list of one battle unit's active status changes in a single category (ability
 * up or down, tolerance up or down, or abnormal states), with matching icons. SetUp must run
 * first. It stores the unit and category, builds two label texts whose lines line up through
 * CreateStr, CreateStrFromRecord and CreateSCStr, and sets up the scroll arrows. BeforeOpen hides
 * other battle windows and buttons and records in flag fields which ones it touched, and
 * OnClickClose reads those flags to restore exactly that set. UpdateMain keeps the scroll arrows
 * in step with the panel position while scrolling is enabled.
 */
using UnityEngine;
using RDHTypes;

/// <summary>
/// The base class drives the open and close states: BeforeOpen, JustOpen and UpdateMain override
/// its hooks, and GetWindowState and Close are inherited from it.
/// </summary>
public class SkillRecordWindow : CommonWindowController {
	public Transform m_root;
    public UIDraggablePanel m_Panel;
    public GameObject m_Blocker;
    public UILabel m_LabelTitle;

    /// <summary>
    /// m_ObjIcon, m_SpriteIcon and m_SpriteIconFrame are parallel arrays indexed by the same slot
    /// number. The loops take their bound from m_SpriteIcon.Length, so all three need at least that
    /// many entries.
    /// </summary>
    public GameObject[] m_ObjIcon;
    public UISprite[] m_SpriteIcon;
    public UISprite[] m_SpriteIconFrame;

    public UnityEngine.BoxCollider m_ColliderClipArea;

    /// <summary>
    /// m_Text[0] holds the effect headers and skill names, and m_Text[1] holds the level, duration
    /// and amount for the same lines. Both are built together so their lines stay aligned.
    /// </summary>
    public UILabel[] m_Text;

    /// <summary>
    /// m_Arrow[0] is the up scroll arrow and m_Arrow[1] the down one, as SetUp and UpdateMain use
    /// them.
    /// </summary>
    public UISprite[] m_Arrow;

    /// <summary>
    /// Number of lines shown before scrolling is needed. A text with more lines enables the clip
    /// collider and the down arrow.
    /// </summary>
    private const int LINE_MAX = 13;
    /// <summary>
    /// The panel clip width is this minus 20, which gives 440.
    /// </summary>
    private const float WINDOW_WIDTH = 460f;
    /// <summary>
    /// Index i here must match the vals arrays in CreateStr and CreateSCStr, and also
    /// BattleSkillParam.UPDOWN_TYPE, ROUGH_TYPE, IconSpriteName and eValueType. Adding or
    /// reordering an entry in one place misaligns all the others.
    /// </summary>
    private readonly string[] ret_str = new string[] { "武力 ", "防御力 ", "移動力 ", "射程 ", "弓耐性 ", "槍耐性 ", "騎馬耐性 ", "鉄砲耐性 ", "忍耐性 ", "騎馬鉄砲耐性 ", "攻撃スキル耐性 ", "自然回復状態", "スキル封印状態\n", "反撃禁止状態\n", "攻撃禁止状態\n", "死の宣告状態\n", "伏兵状態\n", "回復禁止状態\n", "策敵範囲 ", "スキル射程 ", "スキル範囲 ", "スキル封印防止状態", "反撃禁止防止状態", "攻撃禁止防止状態", "撤退防止状態" };

    /// <summary>
    /// Unit whose status changes are listed. SetUp sets it, and the open, build and close steps all
    /// read it.
    /// </summary>
    private BattleUnit m_unit;
    /// <summary>
    /// Unit whose status was on screen before BeforeOpen swapped in this unit's status, shown again
    /// on close.
    /// </summary>
    private BattleUnit m_dispUnit;
    private BattleSkillParam.eStatusChangRoughType m_dispType;
    /// <summary>
    /// Each m_openWith flag records one change BeforeOpen made, so OnClickClose undoes only that
    /// change.
    /// </summary>
    private bool m_openWithStatus;
    private bool m_openWithDelpoy;
    private bool m_openWithPlayerButtonsClose;
    private bool m_openWithReplayClose;
    /// <summary>
    /// Right-column text. CreateStr and CreateStrFromRecord append to it while the left column is
    /// built, and SetUp resets it to one newline so it matches the leading newline of m_Text[0].
    /// </summary>
    private string m_recordStr;
	private BattleMainManager m_Bmm;

	/// <summary>
	/// Up-arrow visibility as tracked by UpdateMain. It changes only when the panel's top-end state
	/// flips.
	/// </summary>
	public bool dispButtonUp{
		get;
		private set;
	}
	public bool dispButtonDown{
		get;
		private set;
	}
	public BattleSkillParam.eStatusChangRoughType dispType {
		get{return m_dispType;}
	}

	private void Awake() {
	}
	
	/// <summary>
	/// Must run before the window opens, because BeforeOpen reads m_Bmm and m_unit. m_Text[1] is
	/// assigned after CreateStr because CreateStr fills m_recordStr as a side effect.
	/// </summary>
	public void SetUp(BattleUnit unit, BattleSkillParam.eStatusChangRoughType type) {
		m_Bmm = BattleMainManager.Instance;
		m_unit = unit;
		m_dispType = type;
		m_recordStr = "\n";

		m_Text[0].text = "\n" + CreateStr((int)type);
		m_Text[1].text = m_recordStr;
		
		// Splitting on the newline character counts segments, including the empty one before the
		// leading newline and the one after the final newline. One header with one skill holds
		// three newlines and gives 4.
		int lineNum = m_Text[0].text.Split("\n"[0]).Length;
		if (lineNum > LINE_MAX) {
			m_Arrow[0].gameObject.SetActive(false);
			m_Arrow[1].gameObject.SetActive(true);
			m_ColliderClipArea.enabled = true;
		} else {
			m_Arrow[0].gameObject.SetActive(false);
			m_Arrow[1].gameObject.SetActive(false);
			m_ColliderClipArea.enabled = false;
		}
		// Clears any earlier scroll offset so the list opens at its top.
		m_Panel.transform.localPosition = new Vector3(0f, 0f, 0f);
		m_Panel.GetComponent<UIPanel>().clipRange = new Vector4(0f, 0f, WINDOW_WIDTH-20f, 345f);
		// A category not listed here leaves the previous title in place.
		switch(type){
		case BattleSkillParam.eStatusChangRoughType.ParamUp:
			m_LabelTitle.text = "能力強化";
			break;
		case BattleSkillParam.eStatusChangRoughType.ParamDown:
			m_LabelTitle.text = "能力弱体";
			break;
		case BattleSkillParam.eStatusChangRoughType.ToleranceUp:
			m_LabelTitle.text = "耐性強化";
			break;
		case BattleSkillParam.eStatusChangRoughType.ToleranceDown:
			m_LabelTitle.text = "耐性弱体";
			break;
		case BattleSkillParam.eStatusChangRoughType.AbnormalState:
			m_LabelTitle.text = "状態異常";
			break;
		}
	}
	
	/// <summary>
	/// [0] marks that this window hid the player list window and [1] that it hid the log window, so
	/// close shows only those again.
	/// </summary>
	bool[] m_closeWithTabs = new bool[2];
    /// <summary>
    /// The panel starts at zero scale here, and JustOpen sets it to full size.
    /// </summary>
    protected override void BeforeOpen()
    {
 		m_Blocker.SetActive(true);
		m_closeWithTabs = new bool[2];
		if(m_Bmm.m_playerListWindow.m_root.activeSelf){	
				m_Bmm.m_playerListWindow.DispOff();
				m_closeWithTabs[0] = true;
		}
		if(m_Bmm.m_logWindow.m_root.activeSelf){
				m_Bmm.m_logWindow.DispOff();
				m_closeWithTabs[1] = true;
		}
		m_Panel.transform.localScale = Vector3.zero;

		// Remembered so that close calls CallUpMembers only for a unit that had deployment enabled
		// when the window opened.
		if (m_unit.enableDeployment) {
			m_openWithDelpoy = true;
		} else {
			m_openWithDelpoy = false;
		}
		// When this unit's status is not on screen, the current unit is remembered and this unit's
		// status is shown in its place. Close reverses the swap.
		if(!m_Bmm.IsDispUnitStatus(m_unit)){
			m_dispUnit = m_Bmm.GetCurrentUnit();
			m_Bmm.DispUnitStatus (m_unit, true, false);
			m_openWithStatus = true;
		} else {
			m_openWithStatus = false;
		}
        // West units place the window on the left and all others on the right, at the same height.
        if (m_unit.corps == BattleUtil.eCorps.West) {
            m_root.transform.localPosition = new Vector3(-1 * 250f, -80, 0);
        } else {
            m_root.transform.localPosition = new Vector3(250f, -80f, 0);
        }
		if(m_Bmm.playerSettingController.disp){
				m_openWithPlayerButtonsClose = true;
				BattleMainManager.PlayTween(m_Bmm.m_bottomButtons, true, (int)BattleMainManager.eButtonRoot.PlayerView);
		}else{
				m_openWithPlayerButtonsClose = false;	
		}
		if (m_Bmm.m_replayWindow.isOpen) {
			m_openWithReplayClose = true;
			m_Bmm.m_replayWindow.DispOff();
		} else {
			m_openWithReplayClose = false;
		}

        // Raises the unit's up/down icons four layers above the base icon layer. OnClickClose puts
        // them back at LAYER_NUM.
        BattleUnitIcon bui = m_Bmm.GetIconManager().Get(m_unit);
        for (int i = 0; i < bui.m_UpDownIcon.Length; i++ ) {
            bui.m_UpDownIcon[i].root.layer = BattleUnitIcon.LAYER_NUM + 4;
        }
    }
    protected override void JustOpen()
    {
        m_Panel.transform.localScale = Vector3.one;
    }

	/// <summary>
	/// Builds the left-column text for one category, and as side effects fills m_recordStr and the
	/// icon slots. vals follows the ret_str index order. An index is skipped when its UPDOWN_TYPE
	/// is 5, its ROUGH_TYPE differs from the category group, or its value is 0. callType records
	/// which format was used so CreateSCStr formats each skill's own amount the same way.
	/// </summary>
	private string CreateStr(int type){
		string str = string.Empty;
		RDHTypes.StatusChange sc = m_unit.GetStatusChange();
        RDHTypes.StatusChangeRecord[] records = m_unit.statusChangeRecord;
        // Job limits come from the player or enemy factor type, chosen by whether the unit belongs
        // to the own corps. They decide when a line shows 最大.
        BattleJobParam.Element job_elem = BattleJobParam.Get(m_unit.jobType, (m_unit.corps == BattleMainManager.Instance.ownCorps) ? BattleEntryInfo.playerFactorTypeID : BattleEntryInfo.enemyFactorTypeID);
		float [] vals = new float[]{
			sc.atk, sc.def, sc.mobility, sc.range, 
			sc.archer, sc.spear, sc.horse, sc.gun, sc.ninja, sc.gun_horse, 
			sc.skill, sc.recovery, sc.seal_skill, sc.disable_counter, sc.disable_attack, 
			sc.doomCnt, sc.ambush, sc.disable_recovery, sc.scoutArea, 
			sc.skill_range, sc.skill_area, sc.prevent_seal_skill, sc.prevent_disable_counter, sc.prevent_disable_attack, sc.prevent_deadly_blow 
		};


        // Turns off every icon slot first. DispIcon then fills slots from 0 in list order.
        for (int j = 0; j < m_SpriteIcon.Length; j++ ) {
            m_ObjIcon[j].SetActive(false);
        }
        // Maps the category to a ROUGH_TYPE group: both ability types give 0, both tolerance types
        // give 1, and abnormal states give 2. Any other value stays 0.
        int typeDisp = 0;
        switch (type) {
        case (int)BattleSkillParam.eStatusChangRoughType.ParamUp:
        case (int)BattleSkillParam.eStatusChangRoughType.ParamDown:
            typeDisp = 0;
            break;
        case (int)BattleSkillParam.eStatusChangRoughType.ToleranceUp:
        case (int)BattleSkillParam.eStatusChangRoughType.ToleranceDown:
            typeDisp = 1;
            break;
        case (int)BattleSkillParam.eStatusChangRoughType.AbnormalState:
            typeDisp = 2;
            break;
        }
        // Next free icon slot. Each shown entry takes one slot, so the matching entries must not
        // outnumber the slots.
        int iconIndex = 0;
        for (int i = 0; i < vals.Length; i++) {
            if (BattleSkillParam.UPDOWN_TYPE[i] == 5) {
                continue;
            }
            if (BattleSkillParam.ROUGH_TYPE[i] != typeDisp) {
                continue;
            }
            if (vals[i] == 0) {
                continue;
            }
            int zeroValue = 1;
            int callType = 0;
            // Type 6 takes its direction from the sign of GetScoutAreaStatus, not from vals.
            // callType stays 0, so its records show level and turns but no amount.
            if (BattleSkillParam.UPDOWN_TYPE[i] == 6) {
                int scoutStatus = m_unit.GetScoutAreaStatus();
                if (scoutStatus > 0) {
                    if (m_dispType == BattleSkillParam.eStatusChangRoughType.ParamUp) {
                        str += BattleUtil.TEXTCOLOR_UP + ret_str[i] + "拡大中\n[ffff00]";
                        m_recordStr += "\n[ffff00]";
                        iconIndex = DispIcon(i, BattleUnitIcon.eChangeStatus.UP, iconIndex);
                    } else {
                        continue;
                    }
                } else if (scoutStatus < 0) {
                    if (m_dispType == BattleSkillParam.eStatusChangRoughType.ParamDown) {
                        str += BattleUtil.TEXTCOLOR_DOWN + ret_str[i] + "縮小中\n[00ffff]";
                        m_recordStr += "\n[00ffff]";
                        iconIndex = DispIcon(i, BattleUnitIcon.eChangeStatus.DOWN, iconIndex);
                    } else {
                        continue;
                    }
                } else {
                    continue;
                }
            } else {
                // zeroValue is the neutral value: 1 for multiplier entries (type 0) and 0 for
                // additive entries (type 1). Only a value above it counts as an increase.
                switch (BattleSkillParam.UPDOWN_TYPE[i]) {
                case 0:
                    zeroValue = 1;
                    break;
                case 1:
                    zeroValue = 0;
                    break;
                }
                if (BattleSkillParam.UPDOWN_TYPE[i] == 0 || BattleSkillParam.UPDOWN_TYPE[i] == 1) {
                    if (vals[i] > zeroValue) {
                        if (m_dispType == BattleSkillParam.eStatusChangRoughType.ParamUp) {
                            if (BattleSkillParam.UPDOWN_TYPE[i] == 0) {
                                // Attack and defence multipliers show 最大 at or above the job cap.
                                // For example, a rate of 1.50 with a cap of 1.50 shows ×1.50 最大.
                                if ((i == (int)BattleSkillParam.eValueType.Atk && vals[i] >= job_elem.m_MaxAtkRate)
                                    || (i == (int)BattleSkillParam.eValueType.Def && vals[i] >= job_elem.m_MaxDefRate)) {
                                    str += BattleUtil.TEXTCOLOR_UP + ret_str[i] + "アップ中(×" + vals[i].ToString("F2") + " 最大)[ffff00]\n";
                                } else {
                                    str += BattleUtil.TEXTCOLOR_UP + ret_str[i] + "アップ中(×" + vals[i].ToString("F2") + ")[ffff00]\n";
                                }
                                m_recordStr += "\n[ffff00]";
                                callType = 1;
                                iconIndex = DispIcon(i, BattleUnitIcon.eChangeStatus.UP, iconIndex);
                            } else {
                                // Once the sum reaches the cap, additive range and movement show
                                // the room that was left up to the cap. Normal range 2 plus 3 with
                                // a cap of 4 gives 5 ≥ 4, shown as ＋2 最大.
                                if (i == (int)BattleSkillParam.eValueType.Range && (job_elem.m_normalAttackRange + vals[i]) >= job_elem.m_MaxRange) {
                                    str += BattleUtil.TEXTCOLOR_UP + ret_str[i] + "アップ中(＋" + (job_elem.m_MaxRange - job_elem.m_normalAttackRange) + " 最大)[ffff00]\n";
                                } else if (i == (int)BattleSkillParam.eValueType.Move && (job_elem.m_defMovement + vals[i]) >= job_elem.m_MaxMove) {
                                    str += BattleUtil.TEXTCOLOR_UP + ret_str[i] + "アップ中(＋" + (job_elem.m_MaxMove - job_elem.m_defMovement) + " 最大)[ffff00]\n";
                                } else {
                                    str += BattleUtil.TEXTCOLOR_UP + ret_str[i] + "アップ中(＋" + vals[i] + ")[ffff00]\n";
                                }
                                m_recordStr += "\n[ffff00]";
                                callType = 2;
                                iconIndex = DispIcon(i, BattleUnitIcon.eChangeStatus.UP, iconIndex);
                            }
                        } else {
                            continue;
                        }
                    } else if (vals[i] < 0) {
                        if (m_dispType == BattleSkillParam.eStatusChangRoughType.ParamDown) {
                            if (BattleSkillParam.UPDOWN_TYPE[i] == 0) {
                                // A multiplier decrease is stored as a negative offset from 1, so
                                // -0.20 shows ×0.80.
                                str += BattleUtil.TEXTCOLOR_DOWN + ret_str[i] + "ダウン中(×" + (1f + vals[i]).ToString("F2") + ")[00ffff]\n";
                                m_recordStr += "\n[00ffff]";
                                callType = 3;
                                iconIndex = DispIcon(i, BattleUnitIcon.eChangeStatus.DOWN, iconIndex);
                            } else {
                                // Range and movement stop at a floor of 1. Normal range 2 with -2
                                // reaches 0 and shows －1 最大. Other values show their size, so -1
                                // shows －1.
                                if (i == (int)BattleSkillParam.eValueType.Range && (job_elem.m_normalAttackRange + vals[i]) <= 1f) {
                                    str += BattleUtil.TEXTCOLOR_DOWN + ret_str[i] + "ダウン中(－" + (job_elem.m_normalAttackRange - 1) + " 最大)[00ffff]\n";
                                } else if (i == (int)BattleSkillParam.eValueType.Move && (job_elem.m_defMovement + vals[i]) <= 1f) {
                                    str += BattleUtil.TEXTCOLOR_DOWN + ret_str[i] + "ダウン中(－" + (job_elem.m_defMovement - 1) + " 最大)[00ffff]\n";
                                } else {
                                    str += BattleUtil.TEXTCOLOR_DOWN + ret_str[i] + "ダウン中(－" + vals[i] * -1f + ")[00ffff]\n";
                                }
                                m_recordStr += "\n[00ffff]";
                                callType = 4;
                                iconIndex = DispIcon(i, BattleUnitIcon.eChangeStatus.DOWN, iconIndex);
                            }
                        } else {
                            continue;
                        }
                    }
                } else if (BattleSkillParam.UPDOWN_TYPE[i] == 2 || BattleSkillParam.UPDOWN_TYPE[i] == 3) {
                    // Tolerance signs are reversed. A negative value is an increase, so -0.30
                    // shows +30%. A positive value is a decrease shown relative to 1, so 1.20
                    // shows -20%.
                    if (vals[i] < 0) {
                        if (m_dispType == BattleSkillParam.eStatusChangRoughType.ToleranceUp) {
                            str += BattleUtil.TEXTCOLOR_UP + ret_str[i] + "アップ中(+" + (vals[i] * -1f).ToString("0%") + ")[ffff00]\n";
                            m_recordStr += "\n[ffff00]";
                            callType = 5;
                            iconIndex = DispIcon(i, BattleUnitIcon.eChangeStatus.UP, iconIndex);
                        } else {
                            continue;
                        }
                    } else if (vals[i] > 0) {
                        if (m_dispType == BattleSkillParam.eStatusChangRoughType.ToleranceDown) {
                            str += BattleUtil.TEXTCOLOR_DOWN + ret_str[i] + "ダウン中(-" + (vals[i] - 1f).ToString("0%") + ")[00ffff]\n";
                            m_recordStr += "\n[00ffff]";
                            callType = 6;
                            iconIndex = DispIcon(i, BattleUnitIcon.eChangeStatus.DOWN, iconIndex);
                        } else {
                            continue;
                        }
                    }
                } else if (i == (int)BattleSkillParam.eValueType.Recovery) {
                    if (m_dispType == BattleSkillParam.eStatusChangRoughType.ParamUp) {
                        str += BattleUtil.TEXTCOLOR_UP + ret_str[i] + "(" + vals[i].ToString("0%") + ")[ffff00]\n";
                        m_recordStr += "\n[ffff00]";
                        callType = 7;
                        iconIndex = DispIcon(i, BattleUnitIcon.eChangeStatus.UP, iconIndex);
                    } else {
                        continue;
                    }
                } else if (i >= (int)BattleSkillParam.eValueType.PSealSkill && i <= (int)BattleSkillParam.eValueType.PDeadlyBlow) {
                    if (m_dispType == BattleSkillParam.eStatusChangRoughType.ToleranceUp) {
                        str += BattleUtil.TEXTCOLOR_UP + ret_str[i] + "(あと" + vals[i] + "回)[ffff00]\n";
                        m_recordStr += "\n[ffff00]";
                        callType = 8;
                        iconIndex = DispIcon(i, BattleUnitIcon.eChangeStatus.UP, iconIndex);
                    } else {
                        continue;
                    }
                } else if (m_dispType == BattleSkillParam.eStatusChangRoughType.AbnormalState) {
                    str += BattleUtil.TEXTCOLOR_DOWN + ret_str[i] + "[00ffff]";
                    m_recordStr += "\n[00ffff]";
                    callType = 0;
                    iconIndex = DispIcon(i, BattleUnitIcon.eChangeStatus.DOWN, iconIndex);
                } else {
                    continue;
                }
            }
            // Adds one name line per record for this index, and matching lines to m_recordStr.
            str += CreateStrFromRecord(records, i, callType);
        }
		return str;
	}

	/// <summary>
	/// For each record whose changeType equals the status index, finds the skill that caused it. It
	/// adds the skill name as an indented line to the returned text, and a "Lv : turns (amount)"
	/// line to m_recordStr. A record whose skill element is null adds to neither column.
	/// </summary>
	private string CreateStrFromRecord(RDHTypes.StatusChangeRecord[] records, int type, int disp_type){
		string str = string.Empty;
		foreach (RDHTypes.StatusChangeRecord record in records) {
			if (record.changeType == type) {
				BattleSkillParam.Element elem;
                // Lord-deck records take their skill from the commander card's first politics
                // skill. The empty Element is kept when no card or qualifying skill is found.
                if (record.deck_id == CitySkillParam_Battle.LORD_DECK_ID) {
                    CitySkillParam_Battle.Element city_elem = new CitySkillParam_Battle.Element();
                    // Against CPU, an allied unit uses the battle helper's commander and any other
                    // unit uses the manager's citySkillParam. Otherwise the commander is looked up
                    // by the unit's userID.
                    if (BattleEntryInfo.vsCPU) {
						if(m_unit.isAllied){
							RDHTypes.Friendship friendshipData =	UserDataManager.Instance.GetPlayerDataManager().battleHelper;
							if(friendshipData != null){
								CardData cardData = new CardData((CardParam.eID)friendshipData.town_commanderId, friendshipData.town_commanderLevel, friendshipData.town_commanderBreakCount);
								if(cardData != null){
									CardParam.Element cardElem = CardParam.Get(cardData.cardID);
									if(cardElem != null){
										// Only politics skill ids at or above eCitySkill_10001_001
										// are used as city skills. The card's intelligence selects
										// the skill element.
										if((CitySkillParam_Battle.eID)cardElem.m_PoliticsSkill1 >= CitySkillParam_Battle.eID.eCitySkill_10001_001){
											city_elem = CitySkillParam_Battle.GetByIntelligence((CitySkillParam_Battle.eID)cardElem.m_PoliticsSkill1, cardData.inteligence);
										}
									}
								}
							}
						}else{
							city_elem = m_Bmm.citySkillParam;
						}
                    } else {
                        // commander_info holds the card id, level and break count in that order,
                        // matching the CardData arguments. An id of 0 means there is no commander,
                        // and the empty Element is kept.
                        int[] commander_info = BattleEntryInfo.GetCommanderInfo(m_unit.userID);
                        if (commander_info[0] != 0) {
                            CardData card = new CardData((CardParam.eID)commander_info[0], commander_info[1], commander_info[2]);
                            if (card != null) {
                                CardParam.Element card_elem = CardParam.Get(card.cardID);
                                if ((CitySkillParam_Battle.eID)card_elem.m_PoliticsSkill1 >= CitySkillParam_Battle.eID.eCitySkill_10001_001) {
                                    city_elem = CitySkillParam_Battle.GetByIntelligence((CitySkillParam_Battle.eID)card_elem.m_PoliticsSkill1, card.inteligence);
                                }
                            }
                        }
                    }
                    elem = BattleSkillParam.GetElemFromCBattleSkillParam(city_elem); 
                } else {
                    // Other records look up the source unit by user and deck id, and use its first
                    // skill at its intelligence.
                    BattleUnit unit = m_Bmm.GetUnit(record.user_id, record.deck_id);
                    elem = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)unit.GetSkill1ID(), unit.intelligence);
                }
				if (elem != null) {
					str += "　" + elem.m_Name + "\n";
					m_recordStr += "Lv" + elem.m_Lv ;
					// A skill turn value of 99 marks a permanent effect. Any other value shows the
					// record's remaining turns.
					if (elem.m_Turn == 99) {
						m_recordStr += " : 永続";
					} else {
						m_recordStr += " : " + record.turn + "ターン";
					}
					m_recordStr += CreateSCStr(elem, record.changeType, disp_type) + "\n";
				}
			}
		}
		return str;
	}

	/// <summary>
	/// Formats one skill's own amount for status index type, using the disp_type code that
	/// CreateStr chose so the right column matches the header. State-change entries are the masked
	/// bit of m_StateChange, so they are nonzero only when that flag is set. disp_type 0 or any
	/// unlisted code returns an empty string. For example, disp_type 3 with m_Attack -0.25 gives
	/// (×0.75).
	/// </summary>
	private string CreateSCStr(BattleSkillParam.Element elem, int type, int disp_type){
		string str = string.Empty;
		float[] vals = new float[]{
			elem.m_Attack, elem.m_Diffence, elem.m_Move, elem.m_Range, 
			elem.m_Archer, elem.m_Lancer, elem.m_Cavalry, elem.m_Gunner, elem.m_Ninja, elem.m_GunCavalry, 
			elem.m_Skill, elem.m_Cure, elem.m_StateChange & (1 << (int)BattleSkillParam.eStateChange.SealSkill), elem.m_StateChange & (1 << (int)BattleSkillParam.eStateChange.DisableCounter), elem.m_StateChange & (1 << (int)BattleSkillParam.eStateChange.DisableAttack), 
			elem.m_StateChange & (1 << (int)BattleSkillParam.eStateChange.DoomCnt), elem.m_StateChange & (1 << (int)BattleSkillParam.eStateChange.Ambush), elem.m_StateChange & (1 << (int)BattleSkillParam.eStateChange.DisableRecovery), elem.m_ScoutArea, 
			elem.m_ChangeSRange, elem.m_ChangeSArea, elem.m_PreventSealSkill, elem.m_PreventDisCounter, elem.m_PreventDisAttack, elem.m_PreventDeadlyBlow
		};
		switch(disp_type){
		case 1:
			str = "(×" + vals[type].ToString("F2") + ")";
			break;
		case 2:
			str = "(＋" + vals[type] + ")";
			break;
		case 3:
			str = "(×" + (1f + vals[type]).ToString("F2") + ")";
			break;
		case 4:
			str = "(－" + vals[type] *-1 + ")";
			break;
		case 5:
			str = "(+" + (vals[type] * -1).ToString("0%") + ")";
			break;
		case 6:
			str = "(-" + (vals[type] - 1).ToString("0%") + ")";
			break;
		case 7:
			str = "(" + vals[type].ToString("0%") + ")";
			break;
		case 8:
			str = "(" + vals[type] + "回)";
			break;
		}
		return str;
	}
    /// <summary>
    /// Fills slot index with the icon for status i, framed in the up or down colour. It then starts
    /// the slot's scale tween with a delay based on the slot number and returns the next free slot.
    /// </summary>
    private int DispIcon(int i, BattleUnitIcon.eChangeStatus ch, int index) {
        m_ObjIcon[index].SetActive(true);
        m_SpriteIcon[index].spriteName = BattleSkillParam.IconSpriteName[i];
        m_SpriteIcon[index].MakePixelPerfect();
        if (ch == BattleUnitIcon.eChangeStatus.UP) {
            m_SpriteIconFrame[index].color = BattleUtil.LABELCOLOR_UP;
        } else {
            m_SpriteIconFrame[index].color = BattleUtil.LABELCOLOR_DOWN;
        }
        PlayTweenAnime(m_ObjIcon[index], index);
        index++;
        return index;
    }

    /// <summary>
    /// Adds and configures the TweenScale only the first time for each icon object, then restarts
    /// it from zero scale on every call. When the window is already open, slot n waits 0.05·n
    /// seconds. Otherwise the delay starts at 0.4 seconds, so slot 2 waits 0.5 seconds.
    /// </summary>
    private void PlayTweenAnime(GameObject obj, int delay) {
        if (obj.GetComponent<TweenScale>() == null) {
            obj.AddComponent<TweenScale>();
            obj.GetComponent<TweenScale>().from = new Vector3(1f, 1f, 1f);
            obj.GetComponent<TweenScale>().to = new Vector3(0.5f, 0.5f, 1f);
            obj.GetComponent<TweenScale>().duration = 0.25f;
            obj.GetComponent<TweenScale>().style = UITweener.Style.Once;
            obj.GetComponent<TweenScale>().method = UITweener.Method.EaseInOut;
        }
        if (GetWindowState() == eWindowState.eOpen) {
            obj.GetComponent<TweenScale>().forwardDelay = 0f + (float)delay * 0.05f;
            obj.GetComponent<TweenScale>().reverceDelay = 0f + (float)delay * 0.05f;
            obj.GetComponent<TweenScale>().Reset();
            obj.transform.localScale = new Vector3(0f, 0f, 1f);
        } else {
            obj.GetComponent<TweenScale>().forwardDelay = 0.4f + (float)delay * 0.05f;
            obj.GetComponent<TweenScale>().reverceDelay = 0.4f + (float)delay * 0.05f;
            obj.GetComponent<TweenScale>().Reset();
            obj.transform.localScale = new Vector3(0f, 0f, 1f);
        }
        obj.GetComponent<TweenScale>().Play(true);
    }
    /// <summary>
    /// Only atlas[0] is used, for both icon and frame sprites. Each frame also gets its fixed frame
    /// sprite name.
    /// </summary>
    public void SetAtlasArray(UIAtlas[] atlas)
    {
        for (int i = 0; i < m_SpriteIcon.Length; i++){
            m_SpriteIcon[i].atlas = atlas[0];
            m_SpriteIconFrame[i].atlas = atlas[0];
            m_SpriteIconFrame[i].spriteName = "UI_battle_ui_007";
        }
    }
    /// <summary>
    /// Runs only while the clip collider is enabled, that is, while the text exceeds LINE_MAX
    /// lines. Each arrow shows while the panel is not at that end and changes only when that state
    /// flips. At the top end, for example, the up arrow hides.
    /// </summary>
    protected override void UpdateMain()
    {
        if (m_ColliderClipArea.enabled)
        {
			if (this.dispButtonUp != !ListControler.IsTopEnd(m_Panel)) {
				this.dispButtonUp = !this.dispButtonUp;
				m_Arrow [0].gameObject.SetActive (this.dispButtonUp);
			}
			if (this.dispButtonDown != !ListControler.IsBottomEnd(m_Panel)) {
				this.dispButtonDown = !this.dispButtonDown;
				m_Arrow [1].gameObject.SetActive (this.dispButtonDown);
			}
        }
    }
    
    /// <summary>
    /// Requests a close and reports whether the window is now in the closing state. When the window
    /// is not fully open, the request does nothing and the result reflects the state it already
    /// had.
    /// </summary>
    public bool Hide()
    {
        OnClickClose();
        return GetWindowState() == eWindowState.eClosing;
    }
    /// <summary>
    /// Does nothing unless the window is fully open. It undoes each change that BeforeOpen recorded
    /// in its flags, then clears those flags so the next open starts fresh.
    /// </summary>
    private void OnClickClose()
    {
        if (GetWindowState() != eWindowState.eOpen)
        {
            return;
        }
        CommonBlackBoardController.Instance.Hide();
		m_Blocker.SetActive(false);
        Close();
		if (m_openWithDelpoy) {
			m_unit.CallUpMembers();
		}
        m_unit.ResetColor();
        m_openWithDelpoy = false;
		if(m_openWithPlayerButtonsClose){
			BattleMainManager.PlayTween(m_Bmm.m_bottomButtons, false, (int)BattleMainManager.eButtonRoot.PlayerView);
		}
		if(m_closeWithTabs[0]){
			m_Bmm.m_playerListWindow.DispOn();
			m_closeWithTabs[0] = false;
		}
		if(m_closeWithTabs[1]){
			m_Bmm.m_logWindow.DispOn();
			m_closeWithTabs[1] = false;
		}
		// Hides this unit's status and, if another unit's status was shown before opening, shows
		// that one again.
		if(m_openWithStatus){
			m_Bmm.HideUnitStatus( m_unit, false, false);
			if( m_dispUnit != null ){
				m_Bmm.DispUnitStatus(m_dispUnit, true, false);
				m_dispUnit = null;
			}
		}	
		m_openWithStatus = false;
		if(m_openWithReplayClose){
			m_Bmm.m_replayWindow.DispOn();
		}
		m_openWithReplayClose = false;

        // Moves the unit's up/down icons back to the base layer, stops their colour tween and
        // resets their colour to white.
        BattleUnitIcon bui = m_Bmm.GetIconManager().Get(m_unit);
        for (int i = 0; i < bui.m_UpDownIcon.Length; i++) {
            bui.m_UpDownIcon[i].root.layer = BattleUnitIcon.LAYER_NUM;
            bui.m_UpDownIcon[i].root.GetComponent<TweenColor>().enabled = false;
            bui.m_UpDownIcon[i].sprite.color = Color.white;
        }
        for (int j = 0; j < this.m_SpriteIcon.Length; j++) {
            this.m_ObjIcon[j].SetActive(false);
        }
        // Sets every unit's battle icon alpha back to 1.
        m_Bmm.GetUnitManager().SetAllBattleIconAlpha(m_Bmm.GetIconManager(), 1f);
	}
}
