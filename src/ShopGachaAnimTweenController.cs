/*
 * Shows up to four text sprites for the gacha reveal, with sprite names and positions chosen by
 * rarity. Setup registers the object and hides it. SetRarity then picks names and positions, and
 * Prepare shows the root with all four sprites hidden. PlayTextTween shows and tweens the sprites
 * that rarity uses, StopTextTween forces all four tweens to finish, and End resets and hides
 * everything. m_bPlayTween is set by PlayTextTween and cleared by StopTextTween or OnTweenEnd.
 */
using UnityEngine;

//========================================================================\
//! 
//! @brief ガチャアニメのテキストアニメーション
//!
//------------------------------------------------------------------------
/*!
    \~japanese
    \brief  ガチャアニメのテキストアニメーション

*/
//========================================================================/


public class ShopGachaAnimTweenController : MonoBehaviour
{
    private enum eRarity
    {
        eNormal = 0,
        eRare,
        eSRare,
        eSSRare,
    }

    private eRarity m_Rarity = eRarity.eNormal;
    public UISprite m_SpriteText1;
    public UISprite m_SpriteText2;
    public UISprite m_SpriteText3;
    public UISprite m_SpriteText4;

    private readonly string SPRITENAME_NORMAL1 = "gacha_ui_messege_000";
    private readonly string SPRITENAME_NORMAL2 = "gacha_ui_messege_001";
    private readonly string SPRITENAME_NORMAL3 = "gacha_ui_messege_002";
    private readonly string SPRITENAME_RARE1 = "gacha_ui_messege_100";
    private readonly string SPRITENAME_RARE2 = "gacha_ui_messege_101";
    private readonly string SPRITENAME_SRARE1 = "gacha_ui_messege_200";
    private readonly string SPRITENAME_SRARE2 = "gacha_ui_messege_201";
    private readonly string SPRITENAME_SRARE3 = "gacha_ui_messege_202";
    private readonly string SPRITENAME_SSRARE1 = "gacha_ui_messege_300";
    private readonly string SPRITENAME_SSRARE2 = "gacha_ui_messege_301";
    private readonly string SPRITENAME_SSRARE3 = "gacha_ui_messege_302";
    private readonly string SPRITENAME_SSRARE4 = "gacha_ui_messege_303";

    private readonly Vector2 NORMAL_TEXTPOS = new Vector2(-40.0f, -10.0f);
    private readonly Vector2 RARE_TEXTPOS = new Vector2(-90.0f, -10.0f);
    private readonly Vector2 SSRARE_TEXTPOS = new Vector2(20.0f, -10.0f);
    private readonly Vector2 NORMAL_SPRITETEXT2_POS = new Vector2(-25.0f, 220.0f);
    private readonly Vector2 NORMAL_SPRITETEXT4_POS = new Vector2(105.0f, 220.0f);
    private readonly Vector2 RARE_SPRITETEXT2_POS = new Vector2(-45.0f, 220.0f);
    private readonly Vector2 RARE_SPRITETEXT4_POS = new Vector2(135.0f, 220.0f);


    /// <summary>
    /// Read through IsPlayTween. It is set only by PlayTextTween.
    /// </summary>
    private bool m_bPlayTween = false;

    public void Setup()
    {
        clsNguiRenderSupport.DispOn(gameObject);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A value below 2 (including 0 or a negative value) is Normal, 2 is Rare, 3 is SRare, and 4 or
    /// more is SSRare. For example, 5 selects the SSRare layout with all four sprites.
    /// </summary>
    public void SetRarity(int rarity)
    {
        //rarityはCardDataのRarity値を使用する
        if (rarity < 2)
        {
            m_Rarity = eRarity.eNormal;
        }
        else if (rarity < 3)
        {
            m_Rarity = eRarity.eRare;
        }
        else if (rarity == 3)
        {
            m_Rarity = eRarity.eSRare;
        }
        else
        {
            m_Rarity = eRarity.eSSRare;
        }

        switch (m_Rarity)
        {
            case eRarity.eNormal:
                m_SpriteText2.spriteName = SPRITENAME_NORMAL1;
                m_SpriteText2.transform.localPosition = NORMAL_SPRITETEXT2_POS;
                m_SpriteText3.spriteName = SPRITENAME_NORMAL2;
                m_SpriteText4.spriteName = SPRITENAME_NORMAL3;
                m_SpriteText4.transform.localPosition = NORMAL_SPRITETEXT4_POS;
                gameObject.transform.localPosition = NORMAL_TEXTPOS;
                break;
            // Rare leaves m_SpriteText2's name and position as they were. PlayTextTween never
            // shows that sprite for Rare.
            case eRarity.eRare:
                m_SpriteText3.spriteName = SPRITENAME_RARE1;
                m_SpriteText4.spriteName = SPRITENAME_RARE2;
                m_SpriteText4.transform.localPosition = RARE_SPRITETEXT4_POS;
                gameObject.transform.localPosition = RARE_TEXTPOS;
                break;
            case eRarity.eSRare:
                m_SpriteText2.spriteName = SPRITENAME_SRARE1;
                m_SpriteText2.transform.localPosition = RARE_SPRITETEXT2_POS;
                m_SpriteText3.spriteName = SPRITENAME_SRARE2;
                m_SpriteText4.spriteName = SPRITENAME_SRARE3;
                m_SpriteText4.transform.localPosition = RARE_SPRITETEXT4_POS;
                // SRare reuses the normal root position but takes the rare offsets for sprites 2
                // and 4.
                gameObject.transform.localPosition = NORMAL_TEXTPOS;
                break;
            case eRarity.eSSRare:
                m_SpriteText1.spriteName = SPRITENAME_SSRARE1;
                m_SpriteText2.spriteName = SPRITENAME_SSRARE2;
                m_SpriteText2.transform.localPosition = RARE_SPRITETEXT2_POS;
                m_SpriteText3.spriteName = SPRITENAME_SSRARE3;
                m_SpriteText4.spriteName = SPRITENAME_SSRARE4;
                m_SpriteText4.transform.localPosition = RARE_SPRITETEXT4_POS;
                gameObject.transform.localPosition = SSRARE_TEXTPOS;
                break;
        }
    }

    public void Prepare()
    {
        gameObject.SetActive(true);
        m_SpriteText1.gameObject.SetActive(false);
        m_SpriteText2.gameObject.SetActive(false);
        m_SpriteText3.gameObject.SetActive(false);
        m_SpriteText4.gameObject.SetActive(false);
    }

    public void PlayTextTween()
    {
        // Sprite 1 appears only for SSRare, and sprite 2 for every rarity except Rare. Sprites 3
        // and 4 always play.
        if (m_Rarity == eRarity.eSSRare)
        {
            m_SpriteText1.gameObject.SetActive(true);
            CastleMainManager.PlayTween(m_SpriteText1.gameObject, true);
        }
        if (m_Rarity == eRarity.eNormal ||
            m_Rarity == eRarity.eSRare ||
            m_Rarity == eRarity.eSSRare)
        {
            m_SpriteText2.gameObject.SetActive(true);
            CastleMainManager.PlayTween(m_SpriteText2.gameObject, true);
        }

        m_SpriteText3.gameObject.SetActive(true);
        m_SpriteText4.gameObject.SetActive(true);

        CastleMainManager.PlayTween(m_SpriteText3.gameObject, true);
        CastleMainManager.PlayTween(m_SpriteText4.gameObject, true);

        m_bPlayTween = true;
    }

	//! @brief 
	//! 
	//! 飛ぶUIを終了	
	//! @return void
    public void StopTextTween()
    {
        // All four tweens are forced to end, whatever the rarity, including sprites that
        // PlayTextTween did not show.
        CastleMainManager.ForceEndTween(m_SpriteText1.gameObject);
        CastleMainManager.ForceEndTween(m_SpriteText2.gameObject);
        CastleMainManager.ForceEndTween(m_SpriteText3.gameObject);
        CastleMainManager.ForceEndTween(m_SpriteText4.gameObject);

        m_bPlayTween = false;
    }

    public void End()
    {
        // Resets all four tweens before hiding, so the next PlayTextTween starts from the
        // beginning.
        CastleMainManager.ResetTween(m_SpriteText1.gameObject, true);
        CastleMainManager.ResetTween(m_SpriteText2.gameObject, true);
        CastleMainManager.ResetTween(m_SpriteText3.gameObject, true);
        CastleMainManager.ResetTween(m_SpriteText4.gameObject, true);

        m_SpriteText1.gameObject.SetActive(false);
        m_SpriteText2.gameObject.SetActive(false);
        m_SpriteText3.gameObject.SetActive(false);
        m_SpriteText4.gameObject.SetActive(false);

        gameObject.SetActive(false);
    }

    public bool IsPlayTween()
    {
        return m_bPlayTween;
    }

    /// <summary>
    /// Clears the same flag that StopTextTween clears.
    /// </summary>
    private void OnTweenEnd()
    {
        m_bPlayTween = false;
    }
}
