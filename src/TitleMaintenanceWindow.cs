/*
 * Shows a web page in a native web view placed over this window while it is open, and closes the
 * view before the window closes. A close-button click is stored in m_Answer, and GetAnswer hands
 * it out once to a caller that polls it.
 */
using UnityEngine;

public class TitleMaintenanceWindow : CommonWindowController
{
	public enum eAnswer
	{
		eNone,
		eClose
	}

	/// <summary>
	/// Reference screen height that POS_WEBVIEW_BASE and SIZE_WEBVIEW_BASE were laid out for; both
	/// are scaled by the real height over this value.
	/// </summary>
	private const float SCREEN_HEIGHT_BASE = 640f;

	private TitleMaintenanceWindow.eAnswer m_Answer;

	private readonly Vector2 POS_WEBVIEW_BASE = new Vector2(-360f, -230f);

	private readonly Vector2 SIZE_WEBVIEW_BASE = new Vector2(720f, 490f);

	public void Setup()
	{
	}

	protected override void BeforeOpen()
	{
		this.m_Answer = TitleMaintenanceWindow.eAnswer.eNone;
	}

	protected override void JustOpen()
	{
		this.OpenWebView();
	}

	protected override void BeforeClose()
	{
		EtceteraAccess.Instance.WebViewClose();
		this.m_Answer = TitleMaintenanceWindow.eAnswer.eNone;
	}

	private void OpenWebView()
	{
		// Base position is an offset from the screen centre, so it is added to half the screen
		// size after scaling. For a 1280x720 screen the scale is 1.125, the position is (640-405,
		// 360-258.75) = (235, 101.25) and the size is (810, 551.25).
		Vector2 vector = new Vector2((float)Screen.width, (float)Screen.height) * 0.5f;
		float num = (float)Screen.height / SCREEN_HEIGHT_BASE;
		Vector2 v = vector + this.POS_WEBVIEW_BASE * num;
		Vector2 v2 = this.SIZE_WEBVIEW_BASE * num;
		EtceteraAccess.Instance.WebViewOpen("https://game.example/newsapp/", v, v2);
	}

	public TitleMaintenanceWindow.eAnswer GetAnswer()
	{
		// Reading clears the answer, so each click is reported only once.
		TitleMaintenanceWindow.eAnswer result = this.m_Answer;
		this.m_Answer = TitleMaintenanceWindow.eAnswer.eNone;
		return result;
	}

	private void OnClickCloseButton()
	{
		this.m_Answer = TitleMaintenanceWindow.eAnswer.eClose;
	}
}
