/*
 * A Yes/No window asking whether to enter an invitation ID. A button click stores the answer, and
 * GetAnswer hands it out once and then clears it; opening and closing the window also clear it, so
 * an old answer never carries over.
 */
using UnityEngine;

/// <summary>
/// 招待IDを入力するかどうかの確認ウィンドウ。
/// </summary>
public class TitleInviteConfirmWindow : CommonWindowController
{
	public enum eAnswer
	{
		eNone,
		eYes,
		eNo
	}

	private TitleInviteConfirmWindow.eAnswer m_Answer;

	protected override void BeforeOpen()
	{
		this.m_Answer = TitleInviteConfirmWindow.eAnswer.eNone;
	}

	protected override void BeforeClose()
	{
		this.m_Answer = TitleInviteConfirmWindow.eAnswer.eNone;
	}

	protected override void JustClose()
	{
	}

	private void OnClickButton(GameObject go)
	{
		// Buttons are told apart by GameObject name, and any other name leaves the answer as it
		// was.
		switch (go.name)
		{
		case "ButtonYes":
			this.m_Answer = TitleInviteConfirmWindow.eAnswer.eYes;
			return;
		case "ButtonNo":
			this.m_Answer = TitleInviteConfirmWindow.eAnswer.eNo;
			return;
		}
	}

	public TitleInviteConfirmWindow.eAnswer GetAnswer()
	{
		TitleInviteConfirmWindow.eAnswer result = this.m_Answer;
		this.m_Answer = TitleInviteConfirmWindow.eAnswer.eNone;
		return result;
	}
}
