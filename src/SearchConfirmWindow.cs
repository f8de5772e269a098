/*
 * Singleton confirmation dialog with Yes, No and Back buttons and a "don't warn again" checkbox;
 * SetupText fills its labels for continuing or returning. Opening clears the answer and the
 * checkbox and shows a touch blocker, and closing hides the blocker. Callers poll GetAnswerState,
 * which stays eNone except while the window is fully open.
 */
using UnityEngine;

public class SearchConfirmWindow : CommonWindowController
{
	static public SearchConfirmWindow mInstance = null;
	static public SearchConfirmWindow Instance { get { return mInstance; } }

	public GameObject	m_TouchBlocker		= null;

	public UILabel		m_LabelWarning		= null;
	public UILabel		m_LabelConfirm		= null;
	public UILabel		m_LabelCheckBox		= null;

	public enum OpenType
	{
		eContinue,
		eReturn,
	}

	public enum eAnswerState
	{
		eNone,
		eYes,
		eNo,
		eClose,
	}

	private eAnswerState	m_AnswerState	= eAnswerState.eNone;
	public	UICheckbox		m_CheckBox		= null;


	//----------------------
	void Awake()
	{
		// The instance that ran Awake last becomes the one returned by Instance.
		mInstance = this;
	}

	//----------------------
	public void SetupText(OpenType eOpenType)
	{
		switch (eOpenType)
		{
			case OpenType.eContinue:
				m_LabelWarning.text	= GameMessage.Get(GameMessage.eID.SearchText_Warning_Continue_Text);
				m_LabelConfirm.text	= GameMessage.Get(GameMessage.eID.SearchText_Warning_Continue_Confirm);
				m_LabelCheckBox.text= GameMessage.Get(GameMessage.eID.SearchText_Warning_Continue_CheckBox);
				break;
			case OpenType.eReturn:
				m_LabelWarning.text	= GameMessage.Get(GameMessage.eID.SearchText_Warning_End_Text);
				m_LabelConfirm.text	= GameMessage.Get(GameMessage.eID.SearchText_Warning_End_Confirm);
				m_LabelCheckBox.text= GameMessage.Get(GameMessage.eID.SearchText_Warning_End_CheckBox);
				break;
		}
	}

	//----------------------
	//Open Closedを実行する前に呼ばれます
	protected override void BeforeClose()
	{
		//状態をリセットにしておく
		m_AnswerState = eAnswerState.eNone;
	}
	//ウィンドウが閉じたときに呼びます
	protected override void JustClose()
	{
		m_TouchBlocker.SetActive(false);
	}

	//Open Closed Openedのいずれかになる前にコールします
	protected override void BeforeOpen()
	{
		// 警告しないのチェックを外す
		m_CheckBox.isChecked = false;

		//状態をリセットにしておく
		m_AnswerState = eAnswerState.eNone;

		m_TouchBlocker.SetActive(true);
	}

	//戻り値を返します
	public eAnswerState GetAnswerState()
	{
		// While opening or closing, callers always see eNone, even if an answer was stored
		// earlier.
		if (m_WindowState != eWindowState.eOpen)	return eAnswerState.eNone;

		return m_AnswerState;
	}

	// 警告するか？
	public bool IsCheckedSearchWarning()
	{
		// Reflects only this opening, because BeforeOpen unchecks the box every time.
		return m_CheckBox.isChecked;
	}

	//----------------------
	//ボタンクリックされた時に呼ばれるメソッド
	private void OnClickButton(GameObject go)
	{
		// Clicks during transitions are dropped, so an answer can only be stored while the window
		// is fully open.
		if (m_WindowState != eWindowState.eOpen)	return;

		// The answer is chosen by the clicked GameObject's name; any other name leaves it
		// unchanged.
		switch(go.name)
		{
		case "ButtonBack":
			m_AnswerState = eAnswerState.eClose;
			break;
		case "ButtonNo":
			m_AnswerState = eAnswerState.eNo;
			break;
		case "ButtonYes":
			m_AnswerState = eAnswerState.eYes;
			break;
		}
	}
}
