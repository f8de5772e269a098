/*
 * Singleton message window with a one-shot button flag. OnClickButton records a press only while
 * the window is open, and IsPushButton returns the flag and clears it. The open and close hooks
 * reset the flag and switch on a touch blocker, which stays up until the window has fully closed.
 */
using UnityEngine;

public class ErrorWindow : CommonWindowController {

	[SerializeField] public UILabel m_LabelText; 

	[SerializeField] public UIButton m_Button; 

	public static ErrorWindow mInstance = null;

	bool m_bPushButton;

	public static ErrorWindow Instance
	{
		get
		{
			return mInstance;
		}
	}

	[SerializeField]public GameObject m_TouchBlocker;

	[SerializeField] public UILabel m_LabelText_GFont;
	[SerializeField] public UISprite m_ButtonText;

	private void Awake()
	{
		// Each Awake overwrites the singleton, so the last instance to wake is the one returned.
		mInstance = this;
	}

    protected override void BeforeClose()
    {
		m_bPushButton = false;
    }
    protected override void BeforeOpen()
    {
		m_bPushButton = false;
		m_TouchBlocker.SetActive (true);
    }
    protected override void JustClose()
	{
		m_TouchBlocker.SetActive (false);
	}

	//!@brief ボタンイベント
	void OnClickButton()
	{
		if (m_WindowState == eWindowState.eOpen) {
			m_bPushButton = true;
		}
	}


	public bool IsPushButton()
	{
		// Read-once: a press is reported to a single IsPushButton call, and a press recorded while
		// the window is not open is discarded.
		if (m_WindowState != eWindowState.eOpen) {
			m_bPushButton = false;
			return false;
		} else {
			bool bBut = m_bPushButton;
			m_bPushButton = false;
			return bBut;
		}
	}

	public void SetText(string text)
	{
		m_LabelText.text = text;
	}

	public void SetTextInfo_forLoadFailedDialog(string text, Vector3 pos, float size, string spriteName,  Vector3 buttonPos)
	{
		// Switches from the normal label to the alternate one, then places the text, scale and
		// button for this dialog.
		m_LabelText.gameObject.SetActive (false);
		m_LabelText_GFont.gameObject.SetActive (true);

		m_LabelText_GFont.text = text;
		m_LabelText_GFont.transform.localPosition = pos;
		m_LabelText_GFont.transform.localScale = new Vector3(size,size,1);

		m_ButtonText.spriteName = spriteName;
		// UIButtonOffset is disabled before the button is moved, since that NGUI component shifts
		// the button's position on hover and press.
		m_Button.GetComponent<UIButtonOffset>().enabled=false;
		m_Button.transform.localPosition = buttonPos;
	}

	//!@brief 2016年11月16日に追加
	public void SetText( GameMessage.eID messageid )
	{
		m_LabelText.text = GameMessage.Get( messageid );
	}
}
