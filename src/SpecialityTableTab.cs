/*
 * Shows one tab whose background sprite and label color switch between an active and a passive
 * look, with colors read from CastleMainManager.
 */
using UnityEngine;

public class SpecialityTableTab : MonoBehaviour
{
    public UILabel      m_Label;
    public UISprite     m_TabBG;


    //Tab
    readonly string              SPRITENAME_TAB_ACTIVE = "UI_main_window_menu_tab02";
    readonly string              SPRITENAME_TAB_PASSIVE = "UI_main_window_menu_tab03";

    public void SetLabel(string strLabel)
    {
        m_Label.text = strLabel;
    }

    //Tab
    public void Enable()
    {
        m_TabBG.spriteName = SPRITENAME_TAB_ACTIVE;
        m_Label.color = CastleMainManager.SELECTED_TABTEXT_COLOR;
    }

    /// <summary>
    /// Sets the same two fields as Enable, so calls can alternate in any order; the label text
    /// stays as is.
    /// </summary>
    public void Disable()
    {
        m_TabBG.spriteName = SPRITENAME_TAB_PASSIVE;
        m_Label.color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
    }
}
