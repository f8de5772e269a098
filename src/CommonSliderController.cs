/*
 * Drives an on/off toggle whose knob can be tapped or dragged between two local positions. Start
 * works out which side means off, along with the drag bounds, and SetState applies the visuals for
 * a state and records it. After a drag, release snaps the knob to the side of centre it is on; a
 * tap or a click on the background flips the state. GetAnswer reports a change once, then clears
 * it.
 */
using UnityEngine;

public class CommonSliderController : MonoBehaviour
{
	public enum eAnswer
	{
		eNone,
		eChanged
	}

	public UIButton m_Button;

	public UISprite m_SpriteButtonBack;

	public UILabel m_LabelState;

	public UISprite m_SpliteText;

	public Vector3 m_OffPosition = Vector3.zero;

	public Vector3 m_OnPosition = Vector3.zero;

	public string m_OffTextureName;

	public string m_OnTextureName;

	public string m_OnText = "On";

	public string m_OffText = "Off";

	public string m_OnSpriteTextName = string.Empty;

	public string m_OffSpriteTextName = string.Empty;

	public Color m_TextColorOn = Color.yellow;

	public Color m_TextColorOff = Color.white;

	private float m_MinPos;

	private float m_CenterPos;

	private float m_MaxPos;

	private bool m_bDragged;

	private bool m_bRightIsOff = true;

	private bool m_bOn;

	private eAnswer m_Answer;

	public bool GetState()
	{
		return m_bOn;
	}

	/// <summary>
	/// Does not touch m_Answer, so a state set from outside is not reported by GetAnswer.
	/// </summary>
	public void SetState(bool bOn)
	{
		((Component)(object)m_Button).transform.localPosition = ((!bOn) ? m_OffPosition : m_OnPosition);
		m_SpriteButtonBack.spriteName = ((!bOn) ? m_OffTextureName : m_OnTextureName);
		if (m_LabelState != null)
		{
			m_LabelState.text = ((!bOn) ? m_OffText : m_OnText);
			m_LabelState.color = ((!bOn) ? m_TextColorOff : m_TextColorOn);
		}
		if (m_SpliteText != null)
		{
			m_SpliteText.spriteName = ((!bOn) ? m_OffSpriteTextName : m_OnSpriteTextName);
			m_SpliteText.color = ((!bOn) ? m_TextColorOff : m_TextColorOn);
		}
		m_bOn = bOn;
	}

	private void Start()
	{
		// Example: off at x 40 and on at x -40 give right-is-off true, a range from -40 to 40, and
		// a centre of 0.
		m_bRightIsOff = m_OffPosition.x > m_OnPosition.x;
		if (m_bRightIsOff)
		{
			m_MinPos = m_OnPosition.x;
			m_MaxPos = m_OffPosition.x;
		}
		else
		{
			m_MinPos = m_OffPosition.x;
			m_MaxPos = m_OnPosition.x;
		}
		m_CenterPos = (m_MaxPos + m_MinPos) / 2f;
	}

	private void OnPressButton()
	{
		m_bDragged = false;
	}

	private void OnDragButton()
	{
		m_bDragged = true;
		Vector3 localPosition = ((Component)(object)m_Button).transform.localPosition;
		// Only the x axis follows the finger; it is converted from pixels to UI units, then
		// clamped to the range found in Start.
		localPosition.x += UICamera.currentTouch.delta.x * UIRoot.GetPixelSizeAdjustment(base.gameObject);
		if (localPosition.x < m_MinPos)
		{
			localPosition.x = m_MinPos;
		}
		else if (localPosition.x > m_MaxPos)
		{
			localPosition.x = m_MaxPos;
		}
		((Component)(object)m_Button).transform.localPosition = localPosition;
	}

	private void OnReleaseButton()
	{
		if (m_bDragged)
		{
			// Example: centre 0, knob at -5, right-is-off true: 0 > -5 is true, which equals true,
			// so the state is on. A knob exactly at the centre counts as being on the right side.
			bool flag = (m_CenterPos > ((Component)(object)m_Button).transform.localPosition.x) == m_bRightIsOff;
			if (flag != m_bOn)
			{
				// Flags a change only if the snapped state differs from the old one; a plain tap
				// without a drag always flags one.
				m_Answer = eAnswer.eChanged;
			}
			SetState(flag);
		}
		else
		{
			SetState(!m_bOn);
			m_Answer = eAnswer.eChanged;
		}
	}

	private void OnClickBack()
	{
		SetState(!m_bOn);
		m_Answer = eAnswer.eChanged;
	}

	public eAnswer GetAnswer()
	{
		eAnswer answer = m_Answer;
		// Read-and-clear, so a second call before the next change returns eNone.
		m_Answer = eAnswer.eNone;
		return answer;
	}
}
