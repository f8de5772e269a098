/*
 * Fills the castle info panel from the player's own data (UpdateDisp) or from a visited friend's
 * town (FriendDisp). Both show the name with a 城 suffix, the level, the lord card icon and the
 * domestic skill. Both then size the castle sprite and its shadow from the clipped sprite
 * geometry. Only UpdateDisp fills the experience gauge.
 */
using UnityEngine;

public class CastlePlayerInfoController : MonoBehaviour {
    public UILabel m_LabelLv;
    public UILabel m_LabelName;
    public CommonGageController m_GageExp;
    public UISprite m_SpriteLord;
    public UISprite m_SpriteCastle;
    public UISprite m_SpriteCastleShadow;
    public UILabel m_LabelSkil;

    public void Setup() {
    }

	public void UpdateDisp( BuildingParam.eID castleID ) {
        m_LabelName.text = UserDataManager.Instance.GetSelectedCastleDataManager(). name + "城";
		m_LabelLv.text = UserDataManager.Instance.GetPlayerDataManager().level.ToString();

		LevelParam.Element paramLevel = LevelParam.Get( UserDataManager.Instance.GetPlayerDataManager().level );

		// The gauge fraction is experience within the current level over exp_next: exp 1500,
		// paramLevel.exp 1000 and exp_next 2000 give 0.25.
		m_GageExp.AdjustSize( (float)(UserDataManager.Instance.GetPlayerDataManager().exp-paramLevel.exp) / (float)paramLevel.exp_next );

        CastleDataManager castle = UserDataManager.Instance.GetSelectedCastleDataManager();
        
        int loadMangeID = castle.loadManageID;
        // A manage ID of zero or below means no lord, so the icon is hidden and the skill shows
        // dashes.
        if( loadMangeID <= 0 ){
            m_SpriteLord.gameObject.SetActive( false );
            m_LabelSkil.text = "-----";
        }
        else{
            m_SpriteLord.gameObject.SetActive( true );

            CardData loadCard = UserDataManager.Instance.GetCardManager().GetCardDataByManageId( loadMangeID );
            // If the card is not found the method returns here, leaving the castle sprite and its
            // scale unchanged.
            if( loadCard == null ){
                return;
            }

            CardParam.Element param_Card = CardParam.Get( loadCard.cardID );

            m_SpriteLord.atlas = SmallIconLoader.GetInstance().GetIcon( loadCard.cardID );
            m_SpriteLord.spriteName = CardUtil.CreateCardIconTextureName( param_Card.m_IconTextureID );
            
            
            if( param_Card.m_PoliticsSkill1 == CitySkillParam.eID.eInvalid ){
                m_LabelSkil.text = "内政スキルなし";
            }
            else if( (int)param_Card.m_PoliticsSkill1 < 10001001 ){
                CitySkillParam.Element skillParam = CitySkillParam.GetByIntelligence( param_Card.m_PoliticsSkill1, loadCard.inteligence );

                if( skillParam != null ){
                    m_LabelSkil.text = string.Format( "{0} Lv.{1}", skillParam.m_Name, skillParam.m_Lv );
                }else{
                    m_LabelSkil.text = "内政スキルなし";
                }
            }
            else{
                CitySkillParam_Battle.Element skillParam = CitySkillParam_Battle.GetByIntelligence( (CitySkillParam_Battle.eID)param_Card.m_PoliticsSkill1, loadCard.inteligence );

                if( skillParam != null ){
                    m_LabelSkil.text = string.Format( "{0} Lv.{1}", skillParam.m_Name, skillParam.m_Lv );
                }else{
                    m_LabelSkil.text = "内政スキルなし";
                }
            }
        }

		BuildingParam.Element buildParam = BuildingParam.Get( castleID );
		m_SpriteCastle.atlas = BuildingAtlasLoader.GetInstance().GetAtlas( buildParam, BuildingAtlasLoader.Usage.eUI );
	    m_SpriteCastle.spriteName = buildParam.m_BuildingTextureID;
	
	    m_SpriteCastleShadow.atlas = m_SpriteCastle.atlas;
	    m_SpriteCastleShadow.spriteName = buildParam.m_BuildingTextureID;

		// Both sprites get a base of 58 multiplied by clippedSegment.z and .w. For example, z 0.5
		// and w 1 give a scale of (29, 58).
		Vector4 clippedSegment = BuildingUtil.CalcClippedGeometry( 4, m_SpriteCastle.atlas.GetSprite( buildParam.m_BuildingTextureID ) );
		Vector2 scale = Vector2.one * 58;
		scale.x *= clippedSegment.z;
		scale.y *= clippedSegment.w;

		m_SpriteCastle.cachedTransform.localScale = scale;
		m_SpriteCastleShadow.cachedTransform.localScale = scale;
	}
	
	public void FriendDisp( BuildingParam.eID castleID, string friendName, int friendLv, RDHTownVisit rdhTownvisit ) {
        m_LabelName.text = rdhTownvisit.name + "城";
		m_LabelLv.text = rdhTownvisit.level.ToString();
		// Friend data carries no experience, so the gauge is emptied.
		m_GageExp.AdjustSize( 0.0f );
        
        int loadMangeID = rdhTownvisit.commanderId;
        if( loadMangeID <= 0 ){
            m_SpriteLord.gameObject.SetActive( false );
            m_LabelSkil.text = "-----";
        }
        else{
            m_SpriteLord.gameObject.SetActive( true );

            // commanderId is cast straight to a card ID here, whereas UpdateDisp looks the card up
            // by manage ID.
            CardParam.Element param_Card = CardParam.Get( (CardParam.eID)loadMangeID );

            m_SpriteLord.atlas = SmallIconLoader.GetInstance().GetIcon( (CardParam.eID)loadMangeID );
            m_SpriteLord.spriteName = CardUtil.CreateCardIconTextureName( param_Card.m_IconTextureID );

            if( param_Card.m_PoliticsSkill1 == CitySkillParam.eID.eInvalid ){
                m_LabelSkil.text = "内政スキルなし";
            }else{

                // A temporary CardData is built from the visit's commander level and break count
                // to get the intelligence for the skill lookup. On this path only CitySkillParam
                // is consulted.
                CardData loadCard = new CardData( (CardParam.eID)loadMangeID, rdhTownvisit.commanderLevel, rdhTownvisit.commanderBreakCount );

                CitySkillParam.Element skillParam = CitySkillParam.GetByIntelligence( param_Card.m_PoliticsSkill1, loadCard.inteligence );

                if( skillParam != null ){
                    m_LabelSkil.text = string.Format( "{0} Lv.{1}", skillParam.m_Name, skillParam.m_Lv );
                }else{
                    m_LabelSkil.text = "内政スキルなし";
                }
            }
        }

		BuildingParam.Element buildParam = BuildingParam.Get( castleID );
		m_SpriteCastle.atlas = BuildingAtlasLoader.GetInstance().GetAtlas( buildParam, BuildingAtlasLoader.Usage.eUI );
	    m_SpriteCastle.spriteName = buildParam.m_BuildingTextureID;
	
	    m_SpriteCastleShadow.atlas = m_SpriteCastle.atlas;
	    m_SpriteCastleShadow.spriteName = buildParam.m_BuildingTextureID;

		Vector4 clippedSegment = BuildingUtil.CalcClippedGeometry( 4, m_SpriteCastle.atlas.GetSprite( buildParam.m_BuildingTextureID ) );
		Vector2 scale = Vector2.one * 58;
		scale.x *= clippedSegment.z;
		scale.y *= clippedSegment.w;

		m_SpriteCastle.cachedTransform.localScale = scale;
		m_SpriteCastleShadow.cachedTransform.localScale = scale;
    }
}
