/*
 * Shows one tab of a search table: SetLabel sets its text, and Enable or Disable swaps the
 * background sprite and label color between the selected and unselected looks taken from
 * CastleMainManager.
 */
using UnityEngine;

public class SearchTableTab : MonoBehaviour {

	public UILabel m_Label;
	public UISprite m_TabBG;
	
	private readonly string SPRITENAME_TAB_ACTIVE = "UI_main_window_menu_tab02";
	private readonly string SPRITENAME_TAB_PASSIVE = "UI_main_window_menu_tab03";


	public void SetLabel( string strLabel ){
		m_Label.text = strLabel;
	}
	public void Enable(){
		m_TabBG.spriteName = SPRITENAME_TAB_ACTIVE;
		m_Label.color = CastleMainManager.SELECTED_TABTEXT_COLOR;
	}
	public void Disable(){
		m_TabBG.spriteName = SPRITENAME_TAB_PASSIVE;
		m_Label.color = CastleMainManager.NOSELECTED_TABTEXT_COLOR;
	}
}
