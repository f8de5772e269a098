/*
 * Base behaviour for a unit list button: Setup caches the button, the child widgets and their
 * starting colors, hides the state label, and then calls the AfterSetUp hook that subclasses
 * override. SetActiveDisp dims or restores the widgets from those stored colors, and SetStateText
 * shows or hides the state label.
 */
using UnityEngine;

public class UnitEditListButtonController : MonoBehaviour 
{
	private UIButton m_Button;
	private UIWidget[] m_wigetArray;
	private Color[] m_InitialColorArray;

	public UILabel m_LabelState;
	private Color m_LabelStateInitialColor;

	/// <summary>
	/// Starts true, so the SetActiveDisp(true) inside the first Setup returns at once and leaves
	/// colors untouched.
	/// </summary>
	private bool m_bActive = true;

	public void Setup()
	{
		if( m_Button == null ){
			m_Button = GetComponent<UIButton>();
		}
		if( m_wigetArray == null ){
			m_wigetArray = GetComponentsInChildren<UIWidget>();
		}
		// Starting colors are captured only once, so later dimming always works from the first
		// captured values rather than already dimmed ones.
		if( m_InitialColorArray == null ){
			m_InitialColorArray = new Color[ m_wigetArray.Length ];
			for( int i = 0; i < m_wigetArray.Length; i++ ){
				m_InitialColorArray[i] = m_wigetArray[i].color;
			}
		}
		if( m_LabelState != null ){
			m_LabelStateInitialColor = m_LabelState.color;
			SetStateText(null);
		}
		SetActiveDisp( true );
		AfterSetUp();
	}
	
	public virtual void AfterSetUp(){}

	public virtual void UpdateData(CardData data){}
	
	public virtual void SetEmpty(bool flg){}
	
	public void SetDisp( bool flg )
	{
		gameObject.SetActive( flg );
	}
	
	public void SetActiveDisp( bool flg )
	{
		if( m_bActive == flg ){
			return;
		}
		m_bActive = flg;
		
		if( m_Button != null ){
			m_Button.isEnabled = flg;
			m_Button.UpdateColor( flg, true );
		}
		// Color times a float scales all four channels, so alpha is put back afterwards; e.g. (1,
		// 0.8, 0.6, 1) dimmed gives (0.5, 0.4, 0.3, 1).
		float colorFactor = flg?1.0f:0.5f;
		for( int i = 0; i < m_wigetArray.Length; i++ ){
			float alpha = m_InitialColorArray[i].a;
			Color color = m_InitialColorArray[i] * colorFactor;
			color.a = alpha;
			
			m_wigetArray[i].color = color;
		}
		if( m_LabelState != null ){
			// The state label is set back to its own starting color after the loop, whatever the
			// loop wrote to it.
			m_LabelState.color = m_LabelStateInitialColor;
		}
	}
	
	public void SetStateText( string text )
	{
		if( m_LabelState == null ){
			return;
		}
		// Null hides the label, while any other string, including an empty one, shows it.
		if( text == null ){
			m_LabelState.gameObject.SetActive(false);
		} else {
			m_LabelState.gameObject.SetActive(true);
			m_LabelState.text = text;
		}
	}
}
