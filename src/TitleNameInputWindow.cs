/*
 * Collects a typed name. The decide button is enabled only while the text has at least two
 * characters. A button click sets an answer that GetAnswer returns once before resetting it to
 * eNone. The caller then reads the text with GetInputText.
 */
using UnityEngine;

public class TitleNameInputWindow : CommonWindowController
{
	public enum eAnswer
	{
		eNone,
		eComplete,
		eRalbenorID
	}

	private TitleNameInputWindow.eAnswer m_Answer;

	public UIInput m_LabelInput;

	public UIButton m_ButtonDecide;

	public void SetDefaultText(string text)
	{
		this.m_LabelInput.text = text;
	}

	protected override void BeforeOpen()
	{
		this.m_Answer = TitleNameInputWindow.eAnswer.eNone;
	}

	protected override void BeforeClose()
	{
		this.m_Answer = TitleNameInputWindow.eAnswer.eNone;
	}

	protected override void JustClose()
	{
	}

	protected override void UpdateMain()
	{
		// Checked every update so the button follows each edit: "a" disables it, "ab" enables it.
		this.m_ButtonDecide.isEnabled = (this.m_LabelInput.text.Length >= 2);
	}

	public string GetInputText()
	{
		return this.m_LabelInput.text;
	}

	private void OnClickButton(GameObject go)
	{
		string name;
		// Buttons are told apart by GameObject name; a click from any other name leaves the answer
		// unchanged.
		switch (name = go.name)
		{
		case "ButtonDecide":
			this.m_Answer = TitleNameInputWindow.eAnswer.eComplete;
			return;
		case "ButtonRalbenorID":
			this.m_Answer = TitleNameInputWindow.eAnswer.eRalbenorID;
			return;
		}
	}

	public TitleNameInputWindow.eAnswer GetAnswer()
	{
		TitleNameInputWindow.eAnswer result = this.m_Answer;
		this.m_Answer = TitleNameInputWindow.eAnswer.eNone;
		return result;
	}
}
