/*
 * Shows one condition row of the detail window: its title, progress text, completion mark, and
 * whether the row can be tapped to jump.
 */
using UnityEngine;

public class QuestTopDetailWindowListCellController : MonoBehaviour {
	public UILabel m_LabelTitle;
	public UILabel m_LabelNum;
	public UISprite m_SpriteBG;
	public UISprite m_SpriteComplete;
	public GameObject m_TouchBlocker;

	readonly string TEXTURE_NAME_JUMP_ENABLE = "UI_main_window_menu_20";
	readonly string TEXTURE_NAME_JUMP_DISABLE = "UI_main_window_menu_21";
	public void UpdateData(QuestTopDispData.CellData data, bool bJumpEnable) {
		m_LabelTitle.text = data.m_Title;
		if(data.m_NumDispState == QuestTopDispData.eNumDispState.eNormal) {
			// Both values are truncated to integers, so 2.7 of 5 shows "2/5".
			m_LabelNum.text = ((int)data.m_CurrentNum).ToString() + "/" + ((int)data.m_DestNum).ToString();
		} else if(data.m_NumDispState == QuestTopDispData.eNumDispState.eDistance) {
			// Shown to one decimal place, so 3.46 shows "3.5km".
			m_LabelNum.text = data.m_CurrentNum.ToString("F1") + "km";
		} else {
			m_LabelNum.text = string.Empty;
		}

		// When jumping is disabled, the blocker stops taps and the background switches to the
		// disabled sprite.
		m_TouchBlocker.SetActive(!bJumpEnable);
		m_SpriteBG.spriteName = bJumpEnable ? TEXTURE_NAME_JUMP_ENABLE : TEXTURE_NAME_JUMP_DISABLE;
		m_SpriteComplete.gameObject.SetActive(data.m_bComplete);
	}
}
