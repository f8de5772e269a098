/*
 * Collects a serial code and enables its decide button only when the text is exactly 16
 * characters. Button clicks are reported as a one-shot answer through GetAnswer.
 */
using UnityEngine;

public class OtherSerialCodeInputWindow : CommonWindowController
{
	public enum eAnswer
	{
		eNone = 0,
		eClose,
		eDecide,
	}

	private OtherSerialCodeInputWindow.eAnswer m_Answer;
	public UIInput m_Input;
	public UIButton m_DecideButton;

	public GameObject m_TouchBlocker;

	protected override void BeforeOpen()
	{
		this.m_Answer = OtherSerialCodeInputWindow.eAnswer.eNone;
		this.m_TouchBlocker.SetActive(true);
		// This initial text is 7 characters long, so the decide button stays disabled until the
		// user types a code of exactly 16.
		this.m_Input.text = "タップして入力";
	}

	protected override void JustOpen()
	{
		this.m_DecideButton.isEnabled = false;
		this.m_DecideButton.UpdateColor(false, true);
	}

	protected override void BeforeClose()
	{
		this.m_Answer = OtherSerialCodeInputWindow.eAnswer.eNone;
	}

	protected override void JustClose()
	{
		this.m_TouchBlocker.SetActive(false);
		this.m_Input.text = "タップして入力";
	}

	protected override void UpdateMain()
	{
		// The length test is re-evaluated every frame, and isEnabled is written only when it
		// differs from the result.
		if (this.m_DecideButton.isEnabled != (this.m_Input.text.Length == 16))
		{
			this.m_DecideButton.isEnabled = (this.m_Input.text.Length == 16);
		}
	}

	private void OnClickButton(GameObject go)
	{
		switch (go.name)
		{
		case "ButtonClose":
			this.m_Answer = OtherSerialCodeInputWindow.eAnswer.eClose;
			break;
		case "ButtonConfirm":
			this.m_Answer = OtherSerialCodeInputWindow.eAnswer.eDecide;
			break;
		}
	}

	public OtherSerialCodeInputWindow.eAnswer GetAnswer()
	{
		// Read-and-clear: each click is reported once, and later calls return eNone until another
		// button is pressed.
		OtherSerialCodeInputWindow.eAnswer result = this.m_Answer;
		this.m_Answer = OtherSerialCodeInputWindow.eAnswer.eNone;
		return result;
	}

	public string GetInputedCode()
	{
		return this.m_Input.text;
	}
}
