/*
 * Shows the swipe prompt and reports a release from it to the reveal state machine. The hand
 * sprite's tween is reset whenever the prompt is shown or hidden. OnReleaseSencer sets a flag that
 * IsReleraseSencer returns and clears in one call.
 */
using UnityEngine;

//========================================================================\
//! 
//! @brief ガチャアニメのUIのアニメーション
//!
//------------------------------------------------------------------------
/*!
    \~japanese
    \brief  ガチャアニメのUIのアニメーション

*/
//========================================================================/


public class ShopGachaAnimUIController :MonoBehaviour 
{
    public UISprite m_SpriteHand;

    private bool m_bReleaseSencer = false;

    public void Setup()
    {
        clsNguiRenderSupport.DispOn(gameObject);
        gameObject.SetActive(false);
    }

    public void Prepare()
    {
        gameObject.SetActive(false);
    }

    public void EnableSwipeObject()
    {
        gameObject.SetActive(true);

        CastleMainManager.ResetTween(m_SpriteHand.gameObject, true);

    }
    public void DisableSwipeObject()
    {
        CastleMainManager.ResetTween(m_SpriteHand.gameObject, true);
        gameObject.SetActive(false);
    }

    private void OnReleaseSencer()
    {
        m_bReleaseSencer = true;
    }

    /// <summary>
    /// Returns the flag and clears it in one call. A single release is therefore reported to only
    /// one poll.
    /// </summary>
    public bool IsReleraseSencer()
    {
        bool bRet = m_bReleaseSencer;
        m_bReleaseSencer = false;
        return bRet;
    }

    public void End()
    {
        gameObject.SetActive(false);

    }
    
}
