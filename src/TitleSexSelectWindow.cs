/*
 * Offers male, female or close. The clicked button's name sets an answer that GetAnswer returns
 * once and then clears to eNone, and opening or closing the window also clears it.
 */
using UnityEngine;

public class TitleSexSelectWindow : CommonWindowController
{
	public enum eAnswer
	{
		eNone,
		eClose,
		eMale,
		eFemale
	}

	private TitleSexSelectWindow.eAnswer m_Answer;

	protected override void BeforeOpen()
	{
		this.m_Answer = TitleSexSelectWindow.eAnswer.eNone;
	}

	protected override void BeforeClose()
	{
		this.m_Answer = TitleSexSelectWindow.eAnswer.eNone;
	}

	protected override void JustClose()
	{
	}

	private void OnClickButton(GameObject go)
	{
		string name;
		// A click from an object with any other name leaves the answer unchanged.
		switch (name = go.name)
		{
		case "ButtonMale":
			this.m_Answer = TitleSexSelectWindow.eAnswer.eMale;
			return;
		case "ButtonFemale":
			this.m_Answer = TitleSexSelectWindow.eAnswer.eFemale;
			return;
		case "ButtonClose":
			this.m_Answer = TitleSexSelectWindow.eAnswer.eClose;
			return;
		}
	}

	public TitleSexSelectWindow.eAnswer GetAnswer()
	{
		TitleSexSelectWindow.eAnswer result = this.m_Answer;
		this.m_Answer = TitleSexSelectWindow.eAnswer.eNone;
		return result;
	}
}
