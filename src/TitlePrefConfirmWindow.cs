/*
 * Yes/no confirmation: each button click records its answer, which GetAnswer returns once and then
 * resets to eNone. Opening or closing the window also clears any answer still pending.
 */
using UnityEngine;

public class TitlePrefConfirmWindow : CommonWindowController
{
	public enum eAnswer
	{
		eNone,
		eYes,
		eNo
	}

	private TitlePrefConfirmWindow.eAnswer m_Answer;

	protected override void BeforeClose()
	{
		this.m_Answer = TitlePrefConfirmWindow.eAnswer.eNone;
	}

	protected override void BeforeOpen()
	{
		this.m_Answer = TitlePrefConfirmWindow.eAnswer.eNone;
	}

	protected override void JustClose()
	{
	}

	private void OnClickButton(GameObject go)
	{
		string name;
		// Objects with other names fall through and change nothing.
		switch (name = go.name)
		{
		case "ButtonYes":
			this.m_Answer = TitlePrefConfirmWindow.eAnswer.eYes;
			return;
		case "ButtonNo":
			this.m_Answer = TitlePrefConfirmWindow.eAnswer.eNo;
			return;
		}
	}

	public TitlePrefConfirmWindow.eAnswer GetAnswer()
	{
		TitlePrefConfirmWindow.eAnswer result = this.m_Answer;
		this.m_Answer = TitlePrefConfirmWindow.eAnswer.eNone;
		return result;
	}
}
