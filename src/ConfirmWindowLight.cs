/*
 * Runs one modal dialog as a small state machine outside MonoBehaviour: Setup fills in either the
 * shared ConfirmWindow (yes/no) or the ErrorWindow (single button), Open shows it and optionally a
 * black board, and the caller then calls UpdateMain every frame until it returns true. While
 * running it polls the window for a button; once one is pressed it hides the board, starts the
 * close and waits for the window to report closed. GetAnswer then gives the result, which is
 * always eYes for the single-button type.
 */
using UnityEngine;

public class ConfirmWindowLight {

	/// <summary>
	/// Scale restored on the confirm text after every yes/no dialog closes, overriding whatever
	/// m_size Setup applied.
	/// </summary>
	public static Vector2 DEFAULT_TEXT_SIZE = new Vector2( 26, 26 );

	//--------------------------------------------------
	public struct DIALOG_ARG {
		/// <summary>
		/// A default DIALOG_ARG has m_size (0,0), which ConfirmWindow.SetTextSize turns into a zero
		/// text scale, and null caption strings, which keep the sprite captions.
		/// </summary>
		public DialogType m_eType;
		public string m_strText;
		public string m_strSubTitle;
		public bool m_bBlackBoard;
		public Vector2 m_size;
		public string m_strYesText;
		public string m_strNoText;
		public bool m_bChangeBG;
	};

	//----
	public enum DialogType{
		/// <summary>
		/// eYesNo uses ConfirmWindow; eYes uses ErrorWindow and only its text.
		/// </summary>
		eYesNo = 0,
		eYes,
	};

	/// <summary>
	/// eNone after Setup, eExec after Open, eClosing once a button is pressed, eEnd once the window
	/// reports closed.
	/// </summary>
	enum State
	{
		eNone = 0,
		eExec,
		eClosing,
		eEnd,
	};

	//------
	private	State					m_eState;
	/// <summary>
	/// Stays eNone until a button is pressed, so GetAnswer returns eNone while the dialog runs.
	/// </summary>
	private	ConfirmWindow.eAnswer	m_eAnswer;

	private	DIALOG_ARG		m_Arg;

	//------
	public	ConfirmWindowLight(){}

	public void Setup( DIALOG_ARG arg )
	{
		// Resets state and answer so one instance can be reused for several dialogs.
		m_eState	= State.eNone;
		m_eAnswer	= ConfirmWindow.eAnswer.eNone;

		m_Arg = arg;
			
		// Setup must come before Open, since Open reads the stored arguments to pick the window
		// and the black board.
		switch( m_Arg.m_eType )
		{
			case DialogType.eYesNo:
				ConfirmWindow.Instance.SetSubTitle(arg.m_strSubTitle);
				ConfirmWindow.Instance.SetText(arg.m_strText);
				ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
				ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
				ConfirmWindow.Instance.SetTextSize(arg.m_size);
				ConfirmWindow.Instance.SetButtonText(arg.m_strYesText, arg.m_strNoText);
				ConfirmWindow.Instance.ChangeButtonBG(arg.m_bChangeBG);
				break;
			case DialogType.eYes:
				ErrorWindow.Instance.SetText( arg.m_strText );
				break;
		}
	}

	//------
	public void Open()
	{
		// Shows the black board first so it is up before the dialog window is opened.
		if( m_Arg.m_bBlackBoard )
		{
			CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
		}

		switch( m_Arg.m_eType )
		{
			case DialogType.eYesNo:
				ConfirmWindow.Instance.Open();
				break;
			case DialogType.eYes:
				ErrorWindow.Instance.Open();
				break;
		}
		m_eState = State.eExec;
	}

	//------
	public void Stop()
	{
		// Closes only ConfirmWindow and leaves m_eState as it is, so UpdateMain keeps its current
		// state afterwards.
		ConfirmWindow.Instance.CloseImmediate();
	}

	//------
	public	bool	UpdateMain()
	{
		// In eNone and eEnd nothing happens; the return value is just whether eEnd is reached.
		switch( m_eState )
		{
		case State.eExec:
			switch( m_Arg.m_eType )
			{
				case DialogType.eYesNo:
					updateYesNo();
					break;
				case DialogType.eYes:
					updateYes();
					break;
			}
			break;
		case State.eClosing:
			switch( m_Arg.m_eType )
			{
				case DialogType.eYesNo:
					// Text size and captions are reset only once the close animation finishes and
					// the window is closed.
					if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
					{
						// Text scale and captions are restored so the next user of the shared
						// ConfirmWindow starts from defaults.
						ConfirmWindow.Instance.SetTextSize(DEFAULT_TEXT_SIZE);
						ConfirmWindow.Instance.ResetButtonText();
						m_eState = State.eEnd;
					}
					break;
				case DialogType.eYes:
					if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
					{
						m_eState = State.eEnd;
					}
					break;
			}
			break;
		case State.eEnd: break;
		}

		return IsEnd();
	}

	//------
	public	bool	IsEnd()
	{
		return m_eState == State.eEnd;
	}

	//------
	public	ConfirmWindow.eAnswer	GetAnswer()
	{
		return m_eAnswer;
	}

	//------
	private	void	updateYesNo()
	{
		// ConfirmWindow.GetAnswer clears its answer on read, so the value is kept here in
		// m_eAnswer.
		ConfirmWindow.eAnswer	answer = ConfirmWindow.Instance.GetAnswer();
		
		switch( answer )
		{
			case ConfirmWindow.eAnswer.eYes  :
			case ConfirmWindow.eAnswer.eNo   :
			case ConfirmWindow.eAnswer.eClose:
				
				// The black board is hidden together with the start of the window close.
				if( m_Arg.m_bBlackBoard )
				{
					CommonBlackBoardController.Instance.Hide();
				}
				ConfirmWindow.Instance.Close();
				m_eAnswer	= answer;
				m_eState	= State.eClosing;
				break;
		}
	}

	//------
	private	void	updateYes()
	{
		// The single-button dialog records eYes as its answer.
		if(ErrorWindow.Instance.IsPushButton())
		{
			if( m_Arg.m_bBlackBoard )
			{
				CommonBlackBoardController.Instance.Hide();
			}
			ErrorWindow.Instance.Close();
			m_eAnswer	= ConfirmWindow.eAnswer.eYes;
			m_eState	= State.eClosing;
		}
	}
}
