/*
 * Name input window that enables its decide button only while the input has at least two
 * characters. It reports which button was pressed through GetAnswer.
 */
using UnityEngine;

public class CastleProfileNameInputWindow : CommonWindowController
{
	public enum eAnswer
	{
		eNone = 0,
		eComplete,
		eClose,
	}

	private eAnswer m_Answer = eAnswer.eNone;

	[SerializeField]
	public UIInput m_LabelInput;
	[SerializeField]
	public UIButton m_ButtonDecide;

	protected override void BeforeOpen()
	{
		m_Answer = eAnswer.eNone;
	}

	protected override void BeforeClose()
	{
		m_Answer = eAnswer.eNone;
	}

	protected override void JustClose()
	{
	}

	protected override void UpdateMain()
	{
		// For example, "A" keeps the button disabled and "AB" enables it. This is checked again
		// whenever UpdateMain runs.
		if( m_LabelInput.text.Length >= 2 )
		{
			m_ButtonDecide.isEnabled = true;
		}
		else
		{
			m_ButtonDecide.isEnabled = false;
		}

	}

	void OnClickButton(GameObject go)
	{
		switch( go.name )
		{
		case "ButtonDecide":
			m_Answer = eAnswer.eComplete;
			break;
		
		case "ButtonClose":
			m_Answer = eAnswer.eClose;
			break;
		}
	}

	public void SetInitialString( string text )
	{
		m_LabelInput.text = text;
	}


	public string GetInputText()
	{
		return m_LabelInput.text;
	}

	public eAnswer GetAnswer()
	{
		// The answer is cleared as it is read, so a click is reported to only one poll.
		eAnswer result = m_Answer;
		m_Answer = eAnswer.eNone;
		return result;
	}
}
