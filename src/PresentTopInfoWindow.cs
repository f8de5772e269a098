/*
 * Shows one present's message and records whether the decide or cancel button was pressed. A list
 * controller polls the choice each frame through GetAnswer. The choice is cleared on open and on
 * close, so an old press is not read again.
 */
using UnityEngine;

public class PresentTopInfoWindow : CommonWindowController
{
	public enum eAnswer
	{
		eNone = 0,
		eDecide,
		eCancel
	}

	private eAnswer m_Answer = eAnswer.eNone;

	// UI参照
    public UIDraggablePanel m_DraggablePanel;
	public UILabel m_LabelInfo = null;
	public GameObject m_TouchBlocker;

	/// <summary>
	/// ウインドウ開ける前処理
	/// </summary>
	protected override void BeforeOpen()
	{
		m_Answer = eAnswer.eNone;
		m_TouchBlocker.SetActive(true);
        m_DraggablePanel.ResetPosition();
	}

	/// <summary>
	/// ウインドウ開く
	/// </summary>
	protected override void JustOpen()
	{
	}

	/// <summary>
	/// ウインドウ閉まる前処理
	/// </summary>
	protected override void BeforeClose()
	{
		m_Answer = eAnswer.eNone;
	}

	/// <summary>
	/// ウインドウ閉まった後処理
	/// </summary>
	protected override void JustClose()
	{
		m_TouchBlocker.SetActive(false);
	}

	public void UpdateData(RDHTypes.PresentBox data)
	{
		m_LabelInfo.text = data.message;
	}

	/// <summary>
	/// OKボタン
	/// </summary>
	private void OnClickButton(GameObject go)
	{
		// Buttons are told apart by GameObject name, and any other name leaves the answer as it
		// was.
		switch (go.name)
		{
            case "ButtonCancel":			m_Answer = eAnswer.eCancel;break;
			case "ButtonDecide":		m_Answer = eAnswer.eDecide;break;
		}
	}

	/// <summary>
	/// どのボタンが押されたかを返す
	/// </summary>
	/// <returns>eNoneは.押されていない</returns>
	public eAnswer GetAnswer()
	{
		// Reading resets the answer to eNone, so each press is handled by one poll.
		eAnswer ret = m_Answer;
		m_Answer = eAnswer.eNone;
		return ret;
	}

}
