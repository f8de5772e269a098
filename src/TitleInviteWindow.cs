/*
 * An input window for an invitation ID. Decide or Close sets the answer, which GetAnswer returns
 * once and then clears; opening and closing the window clear it as well. After a Decide, the
 * caller reads the typed ID through GetInputText.
 */
using UnityEngine;

/// <summary>
/// 招待IDの入力ウィンドウ。
/// </summary>
public class TitleInviteWindow : CommonWindowController
{
	public enum eAnswer
	{
		eNone,
		eComplete,
		eClose
	}

	private TitleInviteWindow.eAnswer m_Answer;

	public UIInput m_LabelInput;

	protected override void BeforeOpen()
	{
		this.m_Answer = TitleInviteWindow.eAnswer.eNone;
	}

	protected override void BeforeClose()
	{
		this.m_Answer = TitleInviteWindow.eAnswer.eNone;
	}

	protected override void JustClose()
	{
	}

	/// <summary>
	/// Returns the field's text as typed; nothing here trims it or checks its form.
	/// </summary>
	public string GetInputText()
	{
		return this.m_LabelInput.text;
	}

	private void OnClickButton(GameObject go)
	{
		switch (go.name)
		{
		case "ButtonDecide":
			this.m_Answer = TitleInviteWindow.eAnswer.eComplete;
			return;
		case "ButtonClose":
			this.m_Answer = TitleInviteWindow.eAnswer.eClose;
			return;
		}
	}

	public TitleInviteWindow.eAnswer GetAnswer()
	{
		TitleInviteWindow.eAnswer result = this.m_Answer;
		this.m_Answer = TitleInviteWindow.eAnswer.eNone;
		return result;
	}
}
