/*
 * Each frame, recolors all child UIWidgets when the button's collider enabled flag changes.
 */
using UnityEngine;

public class AtachChangeButtonColor : MonoBehaviour {

	public UIButton		m_Button;
	public Color		m_EnableColor = Color.white;
	public Color		m_DisableColor = Color.gray;
	
	/// <summary>
	/// Starts true, so an enabled button keeps its authored colors until it is first disabled.
	/// </summary>
	bool	m_bEnable = true;
	
	void Update () {
		if (m_bEnable == m_Button.collider.enabled) {
			return;
		}
		m_bEnable = m_Button.collider.enabled;
		UIWidget[]	arw = GetComponentsInChildren<UIWidget>();
		foreach (UIWidget wg in arw) {
			wg.color = m_bEnable ? m_EnableColor : m_DisableColor;
		}
	}
}
