/*
 * Modal window that shows the player's own scrambled ID and takes a typed player ID. BeforeOpen
 * clears the input and answer and raises the touch blocker, which JustClose lowers. Buttons,
 * matched by object name, set a read-once answer for the owner to poll.
 */
using UnityEngine;

public class FriendSearchWindow : CommonWindowController
{
	public enum eAnswer
	{
		eNone,
		eClose,
		eDecide
	}

	private FriendSearchWindow.eAnswer m_Answer;

	public UILabel m_LabelOwnID;

	public UILabel m_LabelOwnIDShadow;

	public UIInput m_Input;

	public UIButton m_ButtonDecide;

	public GameObject m_TouchBlocker;

	protected override void BeforeOpen()
	{
		this.SetupDisp();
		this.m_Answer = FriendSearchWindow.eAnswer.eNone;
		this.m_TouchBlocker.SetActive(true);
	}

	protected override void BeforeClose()
	{
		this.m_Answer = FriendSearchWindow.eAnswer.eNone;
	}

	protected override void JustClose()
	{
		this.m_TouchBlocker.SetActive(false);
	}

	protected override void UpdateMain()
	{
		if (this.m_WindowState != CommonWindowController.eWindowState.eOpen)
		{
			return;
		}
		string text = this.m_Input.text;
		// Keeps the decide button enabled exactly when text is present, writing the flag only when
		// it changes.
		if (this.m_ButtonDecide.isEnabled != (text.Length > 0))
		{
			this.m_ButtonDecide.isEnabled = (text.Length > 0);
		}
		if (!this.m_Input.selected)
		{
			return;
		}
	}

	private void SetupDisp()
	{
		string text = SystemDataManager.Instance.getScrambledPlayerID().ToString();
		this.m_LabelOwnID.text = text;
		this.m_LabelOwnIDShadow.text = text;
		this.m_Input.text = string.Empty;
	}

	/// <summary>
	/// Names other than the two listed leave the answer unchanged.
	/// </summary>
	private void OnClickButton(GameObject go)
	{
		switch (go.name)
		{
		case "ButtonClose":
			this.m_Answer = FriendSearchWindow.eAnswer.eClose;
			break;
		case "ButtonDecide":
			this.m_Answer = FriendSearchWindow.eAnswer.eDecide;
			break;
		}
	}

	/// <summary>
	/// Returns the pending answer and clears it to eNone, so each click is reported once.
	/// </summary>
	public FriendSearchWindow.eAnswer GetAnswer()
	{
		FriendSearchWindow.eAnswer answer = this.m_Answer;
		this.m_Answer = FriendSearchWindow.eAnswer.eNone;
		return answer;
	}

	public string GetInputText()
	{
		return this.m_Input.text;
	}
}
