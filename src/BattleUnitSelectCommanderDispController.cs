/*
 * Shows one unit slot on the selection screen. UpdateState sets the frame, name color,
 * clickability and badges for an eDispState. UpdateData fills the stat labels from the unit's
 * cards: the first card counts in full and the rest at half, entries in the CPU special table are
 * scaled when fighting the CPU, and the city battle skill then adjusts attack and defence. Both
 * methods lay out the stat rows depending on whether the regulation's cost limit lies between 1
 * and 998. UpdateData sets m_bLordSkill, which later UpdateState calls read, and it assigns the
 * sprite name that SetCharaAtlas then looks up, so UpdateData must run before SetCharaAtlas.
 */
using UnityEngine;

public class BattleUnitSelectCommanderDispController : MonoBehaviour
{
	// 表示状態
	public enum eDispState
	{
		eLocked = 0,		// ロックされている状態
		eEmpty,				// データ未設定(空き)
		eStandBy,			// 待機
		eSortie,			// 出撃
		eCantSelect,		// 出撃は出来ないが表示
		eSearch,			// 索敵
		eSearchLock,		// 索敵ダウン状態
		eBattleLock,		// 戦闘不能状態
		eReserve,			// 遠征中（予備戦力）
		eOverCost,			// コスト越え
	}

	// 待機武将ステータスの行 (m_StandByParams の並び: 兵数, 武力, 防御, 知力, コスト)
	// The cost row is the last one and is shown only under a cost limit; its label turns red
	// when the deck is over cost.
	public enum eStandByState
	{
		eCostFail = 4,		// コスト
	}

	public UILabel m_LabelUnitName;									// ユニット名
	public UISprite m_SpriteChara;									// キャラ画像
	public UISprite m_SpriteFrame;									// 枠画像
	public UISprite m_SpriteJobIcon;								// 兵種アイコン
	public UISprite m_SpriteSPIcon;									// 武将属性アイコン（剛勇・神算）
	public UISprite m_SpriteLocked;									// ロック演出

	public GameObject m_Indicater;									// 順
	public GameObject m_Searching;									// 索
	public GameObject m_Battling;									// 戦
	public GameObject m_Reserve;									// 予備戦力
	public GameObject m_OverCost;									// コスト越え
	public GameObject[] m_StandByParams;							// 待機武将ステータス
	public GameObject m_StandByObject;

	public UILabel m_LabelSoldier;
	public UILabel m_LabelAttack;
	public UILabel m_LabelDiffence;
	public UILabel m_LabenInteligence;
	public UILabel m_LabelCost;
	public GameObject m_LordIcon;									// 対象の戦法が武将の効果
	public UILabel m_LabelOverCost;									// コスト

	private readonly string SPRITE_NAME_FRAME_LOCKED = "main_ui_groupset_03";
	private readonly string SPRITE_NAME_FRAME_STANDBY = "main_ui_groupset_02";
	private readonly string SPRITE_NAME_FRAME_SORTIE = "main_ui_groupset_01";
	private readonly string SPRITE_NAME_UNIT_EDIT = "main_ui_groupset_00";
	private readonly string SPRITE_NAME_UNIT_CREATE = "main_ui_groupset_00a";

	private readonly Color TEXT_COLOR_LOCKED = Color.gray;
	/// <summary>
	/// Name color for every state except eLocked; each channel byte is divided by 255 to get
	/// Unity's 0 to 1 range.
	/// </summary>
	private readonly Color TEXT_COLOR_UNLOCKED = new Color( (float)0x47 / 255, (float)0x23 / 255, (float)0x01 / 255, 1 );

	/// <summary>
	/// Y of the top stat row; each following row sits STANDBYPARAM_H lower. With a cost limit, five
	/// rows land at 144, 116, 88, 60 and 32.
	/// </summary>
	private readonly float STANDBYPARAM_START_Y = 144;
	private readonly float STANDBYPARAM_H = 28;
	
	/// <summary>
	/// Copied into the character sprite's outer rect by SetCharaAtlas, whose x is then shifted for
	/// each slot position.
	/// </summary>
	private readonly Rect SPRITE_VIEW_RECT = new Rect( 125, 0, 260, 512 );
	
	private CardData m_CardData = null;				// 武将データ

	/// <summary>
	/// Set by UpdateData and read by UpdateState to decide whether the lord icon is shown.
	/// </summary>
	private bool m_bLordSkill = false;				// trueの場合、自分に領主の戦法が適用される

	private eDispState m_DispState = eDispState.eStandBy;

	public void SetUp()
	{

	}

	/// <summary>
	/// All five badges are switched off first, so only the badge the new state turns on stays
	/// visible. The name comes from deckNo and is then replaced for eLocked.
	/// </summary>
	public void UpdateState( int deckNo, eDispState state )
	{
		m_DispState = state;

		m_Indicater.SetActive( false );
		m_Searching.SetActive( false );
		m_Battling.SetActive( false );
		m_Reserve.SetActive( false );
		m_OverCost.SetActive( false );

		m_LabelUnitName.text = BattleUnitUtil.GetUnitName( deckNo );
		
		switch( m_DispState ) {
		case eDispState.eLocked:
			// NGUI takes touches through colliders, so disabling the collider makes the slot
			// ignore taps; eLocked, eCantSelect, eSearchLock, eBattleLock and eOverCost all do
			// this.
			collider.enabled = false;
			m_LabelUnitName.color = TEXT_COLOR_LOCKED;
			m_LabelUnitName.text = "封印";
			m_SpriteJobIcon.gameObject.SetActive( false );
			m_SpriteSPIcon.gameObject.SetActive( false );
			m_SpriteChara.gameObject.SetActive( false );
			m_SpriteFrame.spriteName = SPRITE_NAME_FRAME_LOCKED;
			m_StandByObject.SetActive( false );
			m_SpriteLocked.gameObject.SetActive( true );
			m_LordIcon.SetActive( false );
			break;

		case eDispState.eEmpty:
			collider.enabled = true;
			// Dropping the card data empties the slot; every stat label then shows dashes in
			// white.
			m_CardData = null;
			// ステータス表示
			m_LabelSoldier.text = "-----";
			m_LabelAttack.text = "-----";
			m_LabelDiffence.text = "-----";
			m_LabenInteligence.text = "-----";
			m_LabelCost.text = "-----";
			m_LabelSoldier.color = Color.white;
			m_LabelAttack.color = Color.white;
			m_LabelDiffence.color = Color.white;
			m_LabenInteligence.color = Color.white;
			m_LabelCost.color = Color.white;

			// Same row layout as at the end of UpdateData. A limit from 1 to 998 shows every row
			// starting at Y 144. Any other value (0, a negative number, or 999 and above) hides
			// the last row, which is cost, and starts one row lower.
			int cost = GlobalData.GetInstance().tempBattleEntryInfo.regulation.cost;
			float y = STANDBYPARAM_START_Y;
			if( cost > 0 && cost < 999 ) {
				for( int cnt = 0; cnt < m_StandByParams.Length; cnt++ ) {
					m_StandByParams[cnt].SetActive( true );
					m_StandByParams[cnt].transform.localPosition = new Vector3( 0, y );
					y -= STANDBYPARAM_H;
				}
			}
			else {
				// Starting one row lower means that with five rows the first four sit at 116, 88,
				// 60 and 32 and the fifth is hidden.
				y -= STANDBYPARAM_H;
				for( int cnt = 0; cnt < m_StandByParams.Length; cnt++ ) {
					if( cnt < m_StandByParams.Length - 1 ) {
						m_StandByParams[cnt].SetActive( true );
						m_StandByParams[cnt].transform.localPosition = new Vector3( 0, y );
						y -= STANDBYPARAM_H;
					}
					else {
						m_StandByParams[cnt].SetActive( false );
						break;
					}
				}
			}

			
			m_SpriteJobIcon.gameObject.SetActive( false );
			m_SpriteSPIcon.gameObject.SetActive( false );
			m_SpriteChara.gameObject.SetActive( false );
			m_LabelUnitName.color = TEXT_COLOR_UNLOCKED;
			m_SpriteFrame.spriteName = SPRITE_NAME_FRAME_LOCKED;
			m_StandByObject.SetActive( true );
			m_SpriteLocked.gameObject.SetActive( false );
			m_LordIcon.SetActive( false );
			break;

		case eDispState.eStandBy:
			collider.enabled = true;
			m_LabelUnitName.color = TEXT_COLOR_UNLOCKED;
			m_SpriteFrame.spriteName = SPRITE_NAME_FRAME_STANDBY;
			m_StandByObject.SetActive( true );
			m_SpriteLocked.gameObject.SetActive( false );
			// The lord icon is only turned on here; if m_bLordSkill is false it is not turned off
			// by this state.
			if( m_bLordSkill ) {
				m_LordIcon.SetActive( true );
			}
			break;

		case eDispState.eSortie:
		// Sortie and search share one look: the sortie frame, no stand-by stats, and the order
		// indicator shown.
		case eDispState.eSearch:
			collider.enabled = true;
			m_LabelUnitName.color = TEXT_COLOR_UNLOCKED;
			m_SpriteFrame.spriteName = SPRITE_NAME_FRAME_SORTIE;
			m_StandByObject.SetActive( false );
			m_SpriteLocked.gameObject.SetActive( false );
			m_Indicater.SetActive( true );
			m_LordIcon.SetActive( false );
			break;

		case eDispState.eCantSelect:
			collider.enabled = false;
			m_LabelUnitName.color = TEXT_COLOR_UNLOCKED;
			m_SpriteFrame.spriteName = SPRITE_NAME_FRAME_LOCKED;
			m_StandByObject.SetActive( true );
			m_SpriteLocked.gameObject.SetActive( false );
			if( m_bLordSkill ) {
				m_LordIcon.SetActive( true );
			}
			break;
		
		case eDispState.eSearchLock:
			collider.enabled = false;
			m_LabelUnitName.color = TEXT_COLOR_UNLOCKED;
			m_SpriteFrame.spriteName = SPRITE_NAME_FRAME_LOCKED;
			m_StandByObject.SetActive( true );
			m_SpriteLocked.gameObject.SetActive( false );
			m_Searching.SetActive( true );
			m_LordIcon.SetActive( false );
			break;
		
		case eDispState.eBattleLock:
			collider.enabled = false;
			m_LabelUnitName.color = TEXT_COLOR_UNLOCKED;
			m_SpriteFrame.spriteName = SPRITE_NAME_FRAME_LOCKED;
			m_StandByObject.SetActive( true );
			m_SpriteLocked.gameObject.SetActive( false );
			m_Battling.SetActive( true );
			if( m_bLordSkill ) {
				m_LordIcon.SetActive( true );
			}
			break;

		case eDispState.eReserve:	// 遠征中（予備戦力）
			collider.enabled = true;
			// Like eEmpty, this clears the card data, but it hides the stand-by stats and shows
			// only the reserve badge.
			m_CardData = null;
			m_SpriteJobIcon.gameObject.SetActive( false );
			m_SpriteSPIcon.gameObject.SetActive( false );
			m_SpriteChara.gameObject.SetActive( false );
			m_LabelUnitName.color = TEXT_COLOR_UNLOCKED;
			m_SpriteFrame.spriteName = SPRITE_NAME_FRAME_LOCKED;
			m_StandByObject.SetActive( false );
			m_SpriteLocked.gameObject.SetActive( false );
			m_Reserve.SetActive( true );
			m_LordIcon.SetActive( false );
			break;
		case eDispState.eOverCost:
			collider.enabled = false;
			m_LabelUnitName.color = TEXT_COLOR_UNLOCKED;
			m_SpriteFrame.spriteName = SPRITE_NAME_FRAME_LOCKED;
			m_StandByObject.SetActive( true );
			m_SpriteLocked.gameObject.SetActive( false );
			m_Battling.SetActive( false );
			// Keeps the stand-by stats visible so that the red cost set by UpdateData can still be
			// seen next to the over-cost badge.
			m_OverCost.SetActive( true );
			if( m_bLordSkill ) {
				m_LordIcon.SetActive( true );
			}
			break;
		}
	}

	/// <summary>
	/// Card 0 is the commander: its job icon, sprite and lord-skill check are used. A null array or
	/// a null first card leaves the slot untouched. So does a first card with managementID 0 when
	/// TutorialMainManager has no instance.
	/// </summary>
	public void UpdateData( CardData[] cardArray )
	{
		if( cardArray == null || cardArray[0] == null ) {
			return;
		}
				
		if (TutorialMainManager.Instance == null && cardArray[0].managementID == 0)
			return;

		m_CardData = cardArray[0];

		m_SpriteJobIcon.gameObject.SetActive( true );
		m_SpriteChara.gameObject.SetActive( true );

		// ステータス表示
		m_LabelSoldier.color = Color.white;
		m_LabelAttack.color = Color.white;
		m_LabelDiffence.color = Color.white;
		m_LabenInteligence.color = Color.white;

		CardParam.Element cardParam = CardParam.Get( cardArray[0].cardID );

        // Special entries for the current battle; they are consulted only while
        // tempBattleEntryInfo.vsCPU is set.
        cpu_special_busho.Element[] cpu_special_params = cpu_special_busho.Get(GlobalData.GetInstance().tempBattleEntryInfo.regulation.battle_id);

		m_LabelSoldier.color = Color.white;
		m_LabelAttack.color = Color.white;
		m_LabelDiffence.color = Color.white;
		m_LabenInteligence.color = Color.white;

		// 足し算
		int iSoldierSum = 0;
		int iAttackSUm = 0;
		int iDiffenceSUm = 0;
		int iInteligenceSum = 0;
		int iCostSum = 0;

		bool isSpBusho = false;

		// Null entries are skipped and add nothing, cost included.
		for( int i = 0; i < cardArray.Length; ++i ) {
			if( cardArray[i] != null ) {
		
                bool isCpu = false;

		        // Card 0 counts in full. For example, soldier 1000 with a matching rate of 1.2
		        // adds 1200, and without a match it adds 1000.
		        if (i == 0)
		        {
		            if(GlobalData.GetInstance().tempBattleEntryInfo.vsCPU)
		            {
                        foreach (cpu_special_busho.Element param in cpu_special_params)
		                {
                            if (param.m_bushoID == (int)cardArray[i].cardID)
		                    {
                                iSoldierSum += (int)((float)cardArray[i].soldier * param.m_rates[0]);
                                iAttackSUm += (int)((float)cardArray[i].attack * param.m_rates[1]);
                                iDiffenceSUm += (int)((float)cardArray[i].defence * param.m_rates[2]);
                                iInteligenceSum += (int)((float)cardArray[i].inteligence * param.m_rates[3]);

                                // A rate above 1 turns the matching label to the up color; a rate
                                // of 1 or below leaves it white.
                                if (param.m_rates[0] > 1)
                                    m_LabelSoldier.color = BattleUtil.LABELCOLOR_UP;
                                if (param.m_rates[1] > 1)
                                    m_LabelAttack.color = BattleUtil.LABELCOLOR_UP;
                                if (param.m_rates[2] > 1)
                                    m_LabelDiffence.color = BattleUtil.LABELCOLOR_UP;
                                if (param.m_rates[3] > 1)
                                    m_LabenInteligence.color = BattleUtil.LABELCOLOR_UP;

                                isCpu = true;
                                isSpBusho = true;
                                // Only the first matching entry in the table is applied.
                                break;
		                    }
		                }
		            }
                    // The continue skips the cost add at the bottom of the loop, so a matched
                    // card adds its cost here first.
                    if (isCpu)
                    {
                        iCostSum += (int)(cardArray[i].cost);
                        continue;
                    }
                    else
                    {
                        iSoldierSum += cardArray[i].soldier;
		                iAttackSUm += cardArray[i].attack;
		                iDiffenceSUm += cardArray[i].defence;
		                iInteligenceSum += cardArray[i].inteligence;
                    }
		        }
		        else
		        {
                    if (GlobalData.GetInstance().tempBattleEntryInfo.vsCPU)
                    {
                        foreach (cpu_special_busho.Element param in cpu_special_params)
                        {
                            if (param.m_bushoID == (int)cardArray[i].cardID)
                            {
                                // Other cards are halved with integer division before the rate is
                                // applied. For example, attack 51 at rate 2 gives 51 / 2 = 25,
                                // then 50.
                                iSoldierSum += (int)((cardArray[i].soldier / 2) * param.m_rates[0]);
                                iAttackSUm += (int)((cardArray[i].attack / 2) * param.m_rates[1]);
                                iDiffenceSUm += (int)((cardArray[i].defence / 2) * param.m_rates[2]);
                                iInteligenceSum += (int)((cardArray[i].inteligence / 2) * param.m_rates[3]);

                                
                                if (param.m_rates[0] > 1)
                                    m_LabelSoldier.color = BattleUtil.LABELCOLOR_UP;
                                if (param.m_rates[1] > 1)
                                    m_LabelAttack.color = BattleUtil.LABELCOLOR_UP;
                                if (param.m_rates[2] > 1)
                                    m_LabelDiffence.color = BattleUtil.LABELCOLOR_UP;
                                if (param.m_rates[3] > 1)
                                    m_LabenInteligence.color = BattleUtil.LABELCOLOR_UP;
                                
                                isCpu = true;
                                isSpBusho = true;
                                break;
                            }
                        }
                    }

                    if (isCpu)
                    {
                        iCostSum += (int)(cardArray[i].cost);
                        continue;
                    }
                    else
                    {
                      
			            iSoldierSum += (cardArray[i].soldier / 2);
			            iAttackSUm += (cardArray[i].attack / 2);
			            iDiffenceSUm += (cardArray[i].defence / 2);
			            iInteligenceSum += (cardArray[i].inteligence / 2);
                    }
		        }

				// Unmatched cards add their cost here, so every card's cost counts in full
				// whatever its position; cost is never halved.
				iCostSum += (int)(cardArray[i].cost);
			}
		}

		// 都市戦法の適用
		BattleUtil.SetCityBattleSkillParam();
		CitySkillParam_Battle.Element lordParam = BattleUtil.CBattleSkillParam;
		if( lordParam != null ) {
			if( lordParam.m_Attack != 0.0f || lordParam.m_Diffence != 0.0f ) {		// 攻防上昇責務のみ
				if( cardArray[0] != null ) {
					CardParam.Element param = CardParam.Get( cardArray[0].cardID );	// 武将の設定兵種
					CardParam.eJobType jobType = param.m_JobType;
					// m_TargetCondition is a bit mask indexed by job type, so job type 3 needs bit
					// 8 set. The family check passes only the commander's first family.
					if( ( lordParam.m_TargetCondition & ( 1 << (int)jobType ) ) != 0 &&		// 兵種条件をクリア
						BattleUtil.isClanRestrictionAvailable( lordParam.m_ClanRestriction, new CardParam.eFamily[] { param.m_Family1, CardParam.eFamily.None } ) ) {	// 戦法の家柄条件をクリア

						// 上昇系と下降系
						if( lordParam.m_Attack > 1.0f ) {
							m_LabelAttack.color = BattleUtil.LABELCOLOR_UP;
							iAttackSUm = (int)( iAttackSUm * lordParam.m_Attack );
						}
						else if( lordParam.m_Attack < 0.0f ) {
							m_LabelAttack.color = BattleUtil.LABELCOLOR_DOWN;
							iAttackSUm = (int)( iAttackSUm * ( 1.0f + lordParam.m_Attack ) );
						}
						if( lordParam.m_Diffence > 1.0f ) {
							m_LabelDiffence.color = BattleUtil.LABELCOLOR_UP;
							iDiffenceSUm = (int)( iDiffenceSUm * lordParam.m_Diffence );
						}
						else if( lordParam.m_Diffence < 0.0f ) {
							m_LabelDiffence.color = BattleUtil.LABELCOLOR_DOWN;
							iDiffenceSUm = (int)( iDiffenceSUm * ( 1.0f + lordParam.m_Diffence ) );
						}
					}
				}
			}
		}

		m_LabelSoldier.text = iSoldierSum.ToString();
		m_LabelAttack.text = iAttackSUm.ToString();
		m_LabelDiffence.text = iDiffenceSUm.ToString();
		m_LabenInteligence.text = iInteligenceSum.ToString();

		// The cost label and the over-cost text are updated only under a limit. For example, a sum
		// of 12 against a limit of 10 shows a red 12 and the text 12[ffffff]/10, where the NGUI
		// color tag makes the part after it white.
		int cost = GlobalData.GetInstance().tempBattleEntryInfo.regulation.cost;
		float y = STANDBYPARAM_START_Y;
		if( cost > 0 && cost < 999  ){
			m_LabelCost.text = iCostSum.ToString();
			if( iCostSum > cost ) {
				m_LabelCost.color = Color.red;
				m_LabelOverCost.gameObject.SetActive(true);
				m_LabelOverCost.text = iCostSum + "[ffffff]/" + cost;
			}
			else {
				m_LabelOverCost.gameObject.SetActive(false);
				m_LabelCost.color = Color.white;
			}
			
			for( int cnt = 0; cnt < m_StandByParams.Length; cnt++ ) {
				m_StandByParams[cnt].SetActive( true );
				m_StandByParams[cnt].transform.localPosition = new Vector3( 0, y );
				y -= STANDBYPARAM_H;
			}
		}
		else {
			y -= STANDBYPARAM_H;
			for( int cnt = 0; cnt < m_StandByParams.Length; cnt++ ) {
				if( cnt < m_StandByParams.Length - 1 ) {
					m_StandByParams[cnt].SetActive( true );
					m_StandByParams[cnt].transform.localPosition = new Vector3( 0, y );
					y -= STANDBYPARAM_H;
				}
				else {
					m_StandByParams[cnt].SetActive( false );
					break;
				}
			}
		}
		
		// The special icon shows when any card matched the CPU special table.
		m_SpriteSPIcon.gameObject.SetActive( isSpBusho );
		m_SpriteJobIcon.spriteName = UnitUtil.JOB_ICON_NAME[(int)cardParam.m_JobType];

		// 戦法で上昇する特殊戦力タイプの場合、自分に戦法効果を乗せる
		if( lordParam != null &&
			( lordParam.m_TargetCondition & ( 1 << (int)cardParam.m_JobType ) ) != 0 &&
			BattleUtil.isClanRestrictionAvailable( lordParam.m_ClanRestriction, new CardParam.eFamily[] { cardParam.m_Family1, CardParam.eFamily.None } ) ) {
				// Unlike the stat bonus above, this check does not require the skill to change
				// attack or defence. The icon is turned on now only in eStandBy, eCantSelect or
				// eBattleLock, and m_bLordSkill is kept for later UpdateState calls.
				m_bLordSkill = true;
				if( m_DispState == eDispState.eStandBy || m_DispState == eDispState.eCantSelect || m_DispState == eDispState.eBattleLock ) {
					m_LordIcon.SetActive( true );
				}
		}
		else {
			m_bLordSkill = false;
			m_LordIcon.SetActive( false );
		}

		ABVersionParam.Element abVer = ABVersionParam.Get( cardParam.m_CardTextureID );
		// The sprite name is the texture file name plus the 0000 suffix; SetCharaAtlas looks up
		// this name later.
		m_SpriteChara.spriteName = abVer.m_FileName + "0000";

	}

	/// <summary>
	/// Returns false if the atlas is null or has no sprite of the current name. Every 15 positions
	/// add 10 extra pixels: dispPos 20 gives 20 + 1 * 10 = 30, so outer.x becomes 155.
	/// </summary>
	public bool SetCharaAtlas( UIAtlas atlas, int dispPos )
	{
		if( atlas == null ) {
			return false;
		}
		m_SpriteChara.atlas = atlas;
		UIAtlas.Sprite sp = m_SpriteChara.atlas.GetSprite( m_SpriteChara.spriteName );
		if( sp != null ) {
			sp.outer = SPRITE_VIEW_RECT;
			int pos = dispPos + ( dispPos / 15 ) * 10;
			sp.outer.x += pos;
			return true;
		}
		return false;
	}

	public eDispState GetDispState()
	{
		return m_DispState;
	}
	
	public void SetDisp( bool flg )
	{
		// Calls SetActive only when the requested state differs from the current one.
		if( gameObject.activeSelf != flg ){
			gameObject.SetActive( flg );
		}
	}
	// NOTE:自身のplayButtonが選択中になる不具合修正対応
	public void ResetLordButton()
	{
		// Acts only while the icon is active in the hierarchy; it calls UpdateColor(true, true) on
		// the icon's UIButton to refresh its color.
		if ( m_LordIcon.activeInHierarchy )
		{
			m_LordIcon.GetComponent<UIButton>().UpdateColor( true, true);
		}
	}
}
