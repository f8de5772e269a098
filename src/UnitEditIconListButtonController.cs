/*
 * Draws one card icon in the unit edit list on top of the shared list button behaviour. UpdateData
 * hides the whole object for null data or a card ID with no master entry; otherwise it sets the
 * character sprite, job icon, SP, favorite, rarity and new-card markers and the frame. The
 * overload taking a sort state then swaps the name label for the stat being sorted on. DispAdmin
 * draws a fixed admin icon instead of a card, SetEmpty switches the parts off for an empty slot,
 * and AfterSetUp, run from the base Setup, switches them all back on.
 */
using UnityEngine;

public class UnitEditIconListButtonController : UnitEditListButtonController 
{
	public UISprite			m_SpriteBack;
	public UISprite			m_SpriteChara;
	public UISprite			m_SpriteJobType;
	public UISprite			m_SpriteSPIcon;
	public UISprite			m_SpriteFavorite;
	public UISprite			m_SpriteRareEffect;
	public UISprite			m_SpriteFrame;
	public UILabel			m_LabelName;
	public UISprite			m_SpriteNew;
    public UISprite         m_CitySkillIcon;
	
	// カードID.
	public CardParam.eID	cardID { get; private set; }
	
	/// <summary>
	/// Last state applied by SetEmpty, used there to skip repeated calls; AfterSetUp resets it to
	/// false directly without calling SetEmpty.
	/// </summary>
	private bool m_bEmpty;


	/// <summary>
	/// Runs at the end of the base Setup and turns every optional part back on, so an icon left
	/// empty by SetEmpty looks full again after Setup.
	/// </summary>
	public override void AfterSetUp()
	{
		m_bEmpty = false;
		if( m_SpriteBack != null ){
			m_SpriteBack.gameObject.SetActive( true );
		}
		m_SpriteChara.gameObject.SetActive( true );
		if( m_SpriteFavorite != null ){
			m_SpriteFavorite.gameObject.SetActive( true );
		}
		if( m_SpriteJobType != null ){
			m_SpriteJobType.gameObject.SetActive( true );
		}
		if( m_SpriteRareEffect != null ){
			m_SpriteRareEffect.gameObject.SetActive( true );
		}
		if( m_SpriteFrame != null ){
			m_SpriteFrame.gameObject.SetActive( true );
		}
		if( m_LabelState != null ){
			m_LabelState.gameObject.SetActive( true );		
		}
		if( m_LabelName != null ){
			m_LabelName.gameObject.SetActive( true );		
		}
		if( collider != null ){
			collider.enabled = true;
		}
        if (m_CitySkillIcon != null) {
            m_CitySkillIcon.gameObject.SetActive(true);		
        }
	}
	
	
	public override void UpdateData(CardData data)
	{
		// Null data clears the name and hides the whole icon; the next call with data turns it
		// back on below.
		if( data == null ){
			if( m_LabelName != null ){
				m_LabelName.text = string.Empty;
			}
			gameObject.SetActive(false);
			return;
		}
		
		if( !gameObject.activeSelf ){
			gameObject.SetActive(true);
		}

		CardParam.eID cardID = data.cardID;
		// The property is set before the master lookup, so it keeps the new ID even when the
		// lookup fails and the icon is hidden.
		this.cardID = cardID;
		CardParam.Element element = CardParam.Get( cardID );
		if( element == null ){
			// 空っぽ表示
			if( m_LabelName != null ){
				m_LabelName.text = string.Empty;
			}
			gameObject.SetActive(false);
			return;
		}

		// The atlas comes from SmallIconLoader for this card ID, and the sprite name inside it
		// comes from the master entry's icon texture ID.
		m_SpriteChara.atlas = SmallIconLoader.GetInstance().GetIcon(cardID);
		if( element != null ){
			m_SpriteChara.spriteName = CardUtil.CreateCardIconTextureName( element.m_IconTextureID );
			if( m_SpriteFrame != null ){
				// The character is scaled to three quarters of the frame's scale, e.g. a frame
				// scale of (1, 1, 1) gives (0.75, 0.75, 0.75).
				m_SpriteChara.transform.localScale = m_SpriteFrame.transform.localScale * 0.75f;
			}
			m_SpriteJobType.cachedGameObject.SetActive(true);
			// The job type's integer value indexes UnitUtil.JOB_ICON_NAME.
			m_SpriteJobType.spriteName = UnitUtil.JOB_ICON_NAME[(int)element.m_JobType];
			if( m_LabelName != null ){
				m_LabelName.text = element.m_Name;
			}
		}
		bool spFlag = false;
		// With a nonzero battle_id the SP mark is set only in a match against the CPU where this
		// card ID equals an entry's m_bushoID for that battle, and m_SPBushoList is not checked;
		// with battle_id 0 only m_SPBushoList decides.
		if( GlobalData.GetInstance().tempBattleEntryInfo.regulation.battle_id != 0 ){
			cpu_special_busho.Element[] elements_spbusho = cpu_special_busho.Get( GlobalData.GetInstance().tempBattleEntryInfo.regulation.battle_id );
			if( elements_spbusho != null && elements_spbusho.Length > 0 && GlobalData.GetInstance().tempBattleEntryInfo.vsCPU == true ){
				// SPがありえる場合
				foreach( cpu_special_busho.Element el in elements_spbusho ){
					if( el.m_bushoID == (int)data.cardID ){
						spFlag = true;
						break;
					}
				}
			}
		} else if( GlobalData.GetInstance().m_SPBushoList != null && GlobalData.GetInstance().m_SPBushoList.Contains(data.cardID) ){
			spFlag = true;
		}
		if( m_SpriteSPIcon != null ){
			m_SpriteSPIcon.gameObject.SetActive(spFlag);
		}
		if( m_SpriteFavorite != null ){
			m_SpriteFavorite.gameObject.SetActive(data.isFavorite);
		}
		if( m_SpriteRareEffect != null ){
			string spriteName = CardUtil.CreateIconRareEffectTextureName( element.m_Rarity );
			// A null name from CreateIconRareEffectTextureName hides the rare effect for this
			// rarity.
			if( spriteName == null ){
				m_SpriteRareEffect.gameObject.SetActive(false);
			} else {
				m_SpriteRareEffect.gameObject.SetActive(true);
				m_SpriteRareEffect.spriteName = spriteName;
			}
		}
		if( m_SpriteNew != null ){
			// The new badge is asked for from the card manager by managementID, not by card ID.
			m_SpriteNew.gameObject.SetActive( UserDataManager.Instance.GetCardManager().IsNewCard(data.managementID) );
		}
		
		if( m_SpriteFrame != null ){
			// The frame sprite depends on the job type and on whether limitBreakNum is above zero.
			m_SpriteFrame.spriteName = (CardUtil.CreateCardIconFrameTextureName( element.m_JobType, data.limitBreakNum > 0 ));
		}
	}
	
	/// <summary>
	/// Draws the icon normally, then writes the value matching the sort state into the name label,
	/// e.g. eLevel with lv 12 gives "Lv.12"; states not listed below clear the label.
	/// </summary>
	public void UpdateData(CardData data, UnitEditListController.eSortState sortState)
	{
		UpdateData(data);
		// Icons without a name label get nothing beyond the plain drawing.
		if( m_LabelName == null ){
			return;
		}
		// The base UpdateData has already hidden the icon for null data; the label is cleared
		// again here.
		if( data == null ){
			m_LabelName.text = string.Empty;
			return;
		}
		
		CardParam.Element element = CardParam.Get( data.cardID );
		switch( sortState ){
		case UnitEditListController.eSortState.eAttack:
			m_LabelName.text = data.attack.ToString();
			break;
		case UnitEditListController.eSortState.eCost:
			m_LabelName.text = data.cost.ToString();
			break;
		case UnitEditListController.eSortState.eDefence:
			m_LabelName.text = data.defence.ToString();
			break;
		case UnitEditListController.eSortState.eInteligence:
			m_LabelName.text = data.inteligence.ToString();
			break;
		case UnitEditListController.eSortState.eLevel:
			m_LabelName.text = "Lv." + data.lv.ToString();
			break;
		case UnitEditListController.eSortState.eSoldier:
			m_LabelName.text = data.soldier.ToString();
			break;
		case UnitEditListController.eSortState.eRarity:
			// A card ID with no CardParam entry has no rarity, so the label is cleared.
			m_LabelName.text = element != null ? CardUtil.RARITY_NAME[element.m_Rarity] : string.Empty;
			break;
		default:
			m_LabelName.text = string.Empty;
			break;
		}
	}
	
	public void DispAdmin()
	{
		// Uses the loader's admin atlas and sprite in place of a card; the job icon, favorite, new
		// and rarity markers are hidden, and the frame uses the eArtillery frame without limit
		// break. cardID and the SP mark are left as they were.
		m_SpriteChara.atlas = SmallIconLoader.GetInstance().GetAdminIcon();
		m_SpriteChara.spriteName = SmallIconLoader.GetInstance().GetAdminSpriteName();
		if( m_SpriteFrame != null ){
			m_SpriteChara.transform.localScale = m_SpriteFrame.transform.localScale * 0.75f;
		}
		m_SpriteJobType.cachedGameObject.SetActive(false);
		if( m_LabelName != null ){
			m_LabelName.text = "運営";
		}
		if( m_SpriteFavorite != null ){
			m_SpriteFavorite.gameObject.SetActive(false);
		}
		if( m_SpriteNew != null ){
			m_SpriteNew.gameObject.SetActive(false);
		}
		if( m_SpriteRareEffect != null ){
			m_SpriteRareEffect.gameObject.SetActive(false);
		}
		if( m_SpriteFrame != null ){
			m_SpriteFrame.spriteName = (CardUtil.CreateCardIconFrameTextureName( CardParam.eJobType.eArtillery, false ));
		}
	}


	public override void SetEmpty(bool flg)
	{
		// Repeating the current state does nothing, so the parts are switched only on a real
		// change.
		if( flg == m_bEmpty ){
			return;
		}
		m_bEmpty = flg;
		m_SpriteBack.gameObject.SetActive(!flg);
		m_SpriteChara.gameObject.SetActive(!flg);
		if( m_SpriteFavorite != null ){
			m_SpriteFavorite.gameObject.SetActive(!flg);
		}
		m_SpriteJobType.gameObject.SetActive(!flg);
		m_SpriteRareEffect.gameObject.SetActive(!flg);
		if( m_SpriteSPIcon != null ){
			// The SP mark is hidden for both values of flg; only UpdateData shows it again.
			m_SpriteSPIcon.gameObject.SetActive(false);
		}
		if( m_LabelState != null ){
			m_LabelState.gameObject.SetActive(!flg);
		}
		if( m_SpriteNew != null ){
			m_SpriteNew.gameObject.SetActive(!flg);
		}
		if( m_LabelName != null ){
			m_LabelName.text = string.Empty;
		}
		if( m_SpriteFrame != null ){
			m_SpriteFrame.spriteName = (CardUtil.CreateCardIconFrameTextureName( CardParam.eJobType.eArtillery, false ));
		}
        if (m_CitySkillIcon != null) {
            m_CitySkillIcon.gameObject.SetActive(!flg);
        }
		// The collider follows the empty state, so an empty slot takes no touches.
		collider.enabled = !flg;
	}
    
}
