/*
 * Drives a yes/no confirmation window built on CommonWindowController: callers fill in the
 * subtitle, body text, text scale and button captions, then open it and poll GetAnswer each frame.
 * Button clicks store an answer only while the window is fully open, and GetAnswer hands it out
 * once and clears it. BeforeOpen and BeforeClose reset the answer, BeforeOpen turns on a touch
 * blocker and JustClose turns it off and empties the custom caption labels.
 */
using UnityEngine;

public class ConfirmWindow : CommonWindowController {

	//---------------------------------------------------
	public enum eAnswer {
		eNone = 0,
		eYes,
		eNo,
		eClose,
	};

	public enum eButtonText {
		eYes = 0,
		eNo,
	};

	/// <summary>
	/// Indexed by eButtonText, so eYes picks the first sprite name and eNo the second.
	/// </summary>
	private readonly string[] SPRITE_NAME_BUTTON_TEXT = new string[ 2 ]{
		"UI_main_text_121",
 		"UI_main_text_122",
	};

	//---------------------------------------------------
	public GameObject m_ButtonYes;
	public GameObject m_ButtonNo;
	public UILabel m_Text;
	public UILabel m_LabelSubTitle;
	public UISprite m_SpriteYesButtonText;
	public UISprite m_SpriteNoButtonText;
	public UILabel m_YesText;
	public UILabel m_NoText;
	public UISprite m_YesBG;
	public UISprite m_NoBG;
	public GameObject	m_TouchBlocker;

	/// <summary>
	/// Holds the last button pressed; reset to eNone on open, on close and after each GetAnswer
	/// read.
	/// </summary>
	eAnswer m_Answer;
	//----------------------------------------------------------
	public	static	ConfirmWindow	mInstance	= null;
	public	static	ConfirmWindow	Instance	{ get { return mInstance; } }
	/// <summary>
	/// Each Awake overwrites the singleton, so the most recently woken window becomes Instance.
	/// </summary>
	void Awake() {
		mInstance = this;
	}
	//---------------------------------------------------
	public void SetSubTitle( string text ){
		m_LabelSubTitle.text = text;
	}//SetSubTitle

	//---------------------------------------------------
	public void SetSubTitle( GameMessage.eID messageid ){
		m_LabelSubTitle.text = GameMessage.Get( messageid );
	}//SetSubTitle

	//---------------------------------------------------
	public void SetText( string text ){
		m_Text.text = text;
	}//SetText

	//---------------------------------------------------
	public void SetText( GameMessage.eID messageid ){
		m_Text.text = GameMessage.Get( messageid );
	}//SetText

	/// <summary>
	/// Sets the label's local scale directly from the size, keeping z; a zero size makes the text
	/// invisible.
	/// </summary>
	public void SetTextSize( Vector2 size ){
		Vector3 scale = new Vector3( size.x, size.y, m_Text.transform.localScale.z );
		m_Text.transform.localScale = scale;
	}

	/// <summary>
	/// Switches from sprite captions to text captions only when both strings are given; if either
	/// is null nothing changes and the previous captions stay.
	/// </summary>
	public void SetButtonText( string strYesText, string strNoText ){
		if( strYesText != null && strNoText != null ){
			m_SpriteYesButtonText.gameObject.SetActive( false );
			m_SpriteNoButtonText.gameObject.SetActive( false );
			m_YesText.gameObject.SetActive( true );
			m_NoText.gameObject.SetActive( true );

			m_YesText.text = strYesText;
			m_NoText.text = strNoText;
		}
	}

	/// <summary>
	/// Passing false leaves the current backgrounds as they are; resetButtonBG restores the
	/// defaults.
	/// </summary>
	public void ChangeButtonBG( bool bButtonBG ) {
		if( bButtonBG ) {
			m_YesBG.spriteName = "UI_main_button_12";
			m_NoBG.spriteName = "UI_main_button_09";
		}
	}

	/// <summary>
	/// Called from ResetButtonText, so resetting captions also restores both background sprites.
	/// </summary>
	public void resetButtonBG() {
		m_YesBG.spriteName = "UI_main_button_10";
		m_NoBG.spriteName = "UI_main_button_11";
	}

	/// <summary>
	/// Undoes SetButtonText by showing the sprite captions and hiding the text labels again.
	/// </summary>
	public void ResetButtonText() {
		m_SpriteYesButtonText.gameObject.SetActive( true );
		m_SpriteNoButtonText.gameObject.SetActive( true );
		m_YesText.gameObject.SetActive( false );
		m_NoText.gameObject.SetActive( false );

		resetButtonBG();
	}

	public void SetYesButtonText( eButtonText id ) {
		m_SpriteYesButtonText.spriteName = SPRITE_NAME_BUTTON_TEXT[(int)id];
	}

	public void SetNoButtonText( eButtonText id ) {
		m_SpriteNoButtonText.spriteName = SPRITE_NAME_BUTTON_TEXT[(int)id];
	}

	//ウインドウの開閉状態自動遷移中に必ずコールされる
	protected override void BeforeClose(){
		// Clearing here means an answer from the session that is closing cannot be read later.
		m_Answer = eAnswer.eNone;
	}//BeforeClose
	//ウインドウの開閉状態自動遷移中に必ずコールされる
	protected override void BeforeOpen(){
		// Blocks touches behind the window for as long as it is open, until JustClose.
		m_Answer = eAnswer.eNone;
		m_TouchBlocker.SetActive(true);
	}//BeforeOpen

	/// <summary>
	/// Clears the custom caption text so a later SetButtonText call starts from empty labels.
	/// </summary>
	protected override void JustClose(){
		m_YesText.text = string.Empty;
		m_NoText.text = string.Empty;
		m_TouchBlocker.SetActive(false);
	}

	//-------------------------------------------------------------
	private	void	OnClickButton(GameObject go){
		// Clicks during opening or closing transitions are ignored, so only a fully open window
		// records an answer.
		if( m_WindowState != CommonWindowController.eWindowState.eOpen ) {
			return;
		}

		// The answer is chosen by the clicked object's name; a name other than the three listed
		// leaves the stored answer unchanged.
		string btname = go.name;
		switch(btname){
			case "ButtonYes":
				m_Answer = eAnswer.eYes;
				break;
			case "ButtonNo":
				m_Answer = eAnswer.eNo;
				break;
			case "ButtonClose":
				m_Answer = eAnswer.eClose;
				break;
		}//switch
	}//OnClickButton

	//-------------------------------------------------------------
	public eAnswer	GetAnswer() 
	{
		// When the window is not open any pending answer is dropped and eNone returned.
		if( m_WindowState != CommonWindowController.eWindowState.eOpen ) {
			m_Answer = eAnswer.eNone;
			return m_Answer;
		}

		// Read and clear: after a Yes click the first call returns eYes and the next returns
		// eNone.
		eAnswer answer = m_Answer;
		m_Answer = eAnswer.eNone;

		return answer;
	}//GetAnswer

}//public class ConfirmWindow : CommonWindowController
