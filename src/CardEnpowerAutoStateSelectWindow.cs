/*
 * Runs a window with four flags, each shown as an on or off button sprite. Buttons 1 and 2 act as
 * a pair: clicking one moves a true flag over from the other. Buttons 3 and 4 toggle on their own.
 * Close and Decide only record an answer, which the caller polls; each read returns the answer
 * once and then resets it to eNone. The blocker collider is enabled before the window opens and
 * disabled once it has closed.
 */
using UnityEngine;


public class CardEnpowerAutoStateSelectWindow : CommonWindowController
{
	public enum eAnswer
	{
		eNone,
		eDecide,
		eClose
	}

	private CardEnpowerAutoStateSelectWindow.eAnswer m_Answer;

	public UISprite[] m_SpriteButtonArray;

	public Collider m_Blocker;

	private bool[] m_FlgArray = new bool[4];

	private readonly string SPRITENAME_BUTTON_ON = "UI_main_button_11";

	private readonly string SPRITENAME_BUTTON_OFF = "UI_main_button_13";

	public CardEnpowerAutoStateSelectWindow.eAnswer GetAnswor()
	{
		CardEnpowerAutoStateSelectWindow.eAnswer result = this.m_Answer;
		this.m_Answer = CardEnpowerAutoStateSelectWindow.eAnswer.eNone;
		return result;
	}

	/// <summary>
	/// Loops over the sprite count, so flgArray needs at least that many entries. It stores a
	/// clone, so later changes to the caller's array don't reach this window.
	/// </summary>
	public void SetFlgArray(bool[] flgArray)
	{
		for (int i = 0; i < this.m_SpriteButtonArray.Length; i++)
		{
			this.m_SpriteButtonArray[i].spriteName = (!flgArray[i]) ? this.SPRITENAME_BUTTON_OFF : this.SPRITENAME_BUTTON_ON;
		}
		this.m_FlgArray = (flgArray.Clone() as bool[]);
	}

	/// <summary>
	/// Returns the window's own array rather than a copy.
	/// </summary>
	public bool[] GetFlgArray()
	{
		return this.m_FlgArray;
	}

	public CardEnpowerAutoStateSelectWindow.eAnswer GetAnswer()
	{
		CardEnpowerAutoStateSelectWindow.eAnswer result = this.m_Answer;
		this.m_Answer = CardEnpowerAutoStateSelectWindow.eAnswer.eNone;
		return result;
	}

	protected override void BeforeOpen()
	{
		this.m_Answer = CardEnpowerAutoStateSelectWindow.eAnswer.eNone;
		this.m_Blocker.enabled = true;
	}

	protected override void BeforeClose()
	{
		this.m_Answer = CardEnpowerAutoStateSelectWindow.eAnswer.eNone;
	}

	protected override void JustClose()
	{
		this.m_Blocker.enabled = false;
	}

	private void OnClickButton(GameObject go)
	{
		string name = go.name;
		switch (name)
		{
		case "Button1":
			// Button1 acts only when flag 1 is set. For example, {false, true} becomes {true,
			// false}, but when both are false the click changes nothing.
			if (this.m_FlgArray[1])
			{
				this.m_FlgArray[0] = true;
				this.m_FlgArray[1] = false;
			}
			break;
		case "Button2":
			if (this.m_FlgArray[0])
			{
				this.m_FlgArray[1] = true;
				this.m_FlgArray[0] = false;
			}
			break;
		case "Button3":
			this.m_FlgArray[2] = !this.m_FlgArray[2];
			break;
		case "Button4":
			this.m_FlgArray[3] = !this.m_FlgArray[3];
			break;
		// Close and Decide return before the sprite refresh, so the flags stay as they are.
		case "ButtonClose":
			this.m_Answer = CardEnpowerAutoStateSelectWindow.eAnswer.eClose;
			return;
		case "ButtonDecide":
			this.m_Answer = CardEnpowerAutoStateSelectWindow.eAnswer.eDecide;
			return;
		}
		// Redraws the sprites and swaps m_FlgArray for a clone of itself. Unknown button names
		// also reach this refresh.
		this.SetFlgArray(this.m_FlgArray);
	}
}
