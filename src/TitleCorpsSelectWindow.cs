using UnityEngine;

/// <summary>
/// 部隊（東軍／西軍）選択ウィンドウ。チュートリアルの名前入力の後と、城主プロフィールの陣営変更で開く。
/// </summary>
public class TitleCorpsSelectWindow : CommonWindowController
{
	/// <summary>
	/// eEast and eWest are 1 and 2, the side numbers the server and playerGet.side use, since the
	/// tutorial stores the answer's value as the side.
	/// </summary>
	public enum eAnswer
	{
		eNone,
		eEast,
		eWest,
		eClose
	}

	private TitleCorpsSelectWindow.eAnswer m_Answer;

	public UILabel m_LabelText;

	public UILabel m_LabelSubTitle;

	public UILabel m_LabelWarning;

	public void SetText(string text, string subTitle)
	{
		this.m_LabelText.text = text;
		this.m_LabelSubTitle.text = subTitle;
	}

	public void SetWarningText(string text)
	{
		this.m_LabelWarning.text = text;
	}

	protected override void BeforeOpen()
	{
		this.m_Answer = TitleCorpsSelectWindow.eAnswer.eNone;
	}

	protected override void BeforeClose()
	{
		this.m_Answer = TitleCorpsSelectWindow.eAnswer.eNone;
	}

	protected override void JustClose()
	{
	}

	/// <summary>
	/// Buttons are matched by GameObject name; any other name leaves the answer unchanged.
	/// </summary>
	private void OnClickButton(GameObject go)
	{
		switch (go.name)
		{
		case "ButtonEast":
			this.m_Answer = TitleCorpsSelectWindow.eAnswer.eEast;
			return;
		case "ButtonWest":
			this.m_Answer = TitleCorpsSelectWindow.eAnswer.eWest;
			return;
		case "ButtonClose":
			this.m_Answer = TitleCorpsSelectWindow.eAnswer.eClose;
			return;
		}
	}

	public TitleCorpsSelectWindow.eAnswer GetAnswer()
	{
		// Cleared on read so each choice is reported once.
		TitleCorpsSelectWindow.eAnswer result = this.m_Answer;
		this.m_Answer = TitleCorpsSelectWindow.eAnswer.eNone;
		return result;
	}
}
