/*
 * Picks one AreaParam.ePref from a row of buttons. A clicked button's index in m_ButtonArray is
 * cast to the enum and passed to SetSelectedPref, which lights that button's background sprite and
 * turns the others off. While the value is eInvalid the decide button is greyed out and cannot be
 * clicked. Close and decide clicks set an answer that GetAnswer returns once, and the caller then
 * reads the choice with GetSelectedPref.
 */
using UnityEngine;

public class TitlePrefSelectWindow : CommonWindowController
{
	public enum eAnswer
	{
		eNone,
		eDecide,
		eClose
	}

	private TitlePrefSelectWindow.eAnswer m_Answor;

	/// <summary>
	/// Order must follow the ePref values, because a button's index is cast straight to the enum.
	/// </summary>
	public UIButton[] m_ButtonArray;

	/// <summary>
	/// Indexed by (int)pref, so it must match the enum order and cover every value a button can
	/// select.
	/// </summary>
	public UISprite[] m_SpriteButtonBackArray;

	public UIButton m_ButtonDecide;

	/// <summary>
	/// eInvalid means nothing has been chosen yet.
	/// </summary>
	private AreaParam.ePref m_SerectedPref = AreaParam.ePref.eInvalid;

	private readonly string SPRITENAME_BUTTON_ON = "UI_main_button_11";

	private readonly string SPRITENAME_BUTTON_OFF = "UI_main_button_13";

	public TitlePrefSelectWindow.eAnswer GetAnswer()
	{
		TitlePrefSelectWindow.eAnswer result = this.m_Answor;
		this.m_Answor = TitlePrefSelectWindow.eAnswer.eNone;
		return result;
	}

	public AreaParam.ePref GetSelectedPref()
	{
		return this.m_SerectedPref;
	}

	protected override void BeforeOpen()
	{
		this.m_Answor = TitlePrefSelectWindow.eAnswer.eNone;
	}

	protected override void BeforeClose()
	{
		this.m_Answor = TitlePrefSelectWindow.eAnswer.eNone;
	}

	public void SetSelectedPref(AreaParam.ePref pref)
	{
		// Every background is turned off first, so at most one shows the on sprite afterwards.
		UISprite[] spriteButtonBackArray = this.m_SpriteButtonBackArray;
		for (int i = 0; i < spriteButtonBackArray.Length; i++)
		{
			UISprite uISprite = spriteButtonBackArray[i];
			uISprite.spriteName = this.SPRITENAME_BUTTON_OFF;
		}
		// A valid pref only lights its button. eInvalid disables the decide button's collider and
		// greys its sprites, so it can't be clicked until a choice is made.
		if (pref != AreaParam.ePref.eInvalid)
		{
			this.m_SpriteButtonBackArray[(int)pref].spriteName = this.SPRITENAME_BUTTON_ON;
		}
		else if (this.m_ButtonDecide != null)
		{
			this.m_ButtonDecide.GetComponent<BoxCollider>().enabled = false;
			UISprite[] componentsInChildren = this.m_ButtonDecide.GetComponentsInChildren<UISprite>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				UISprite uISprite2 = componentsInChildren[i];
				uISprite2.color = Color.gray;
			}
		}
		this.m_SerectedPref = pref;
	}

	private void OnClickButton(GameObject go)
	{
		string name;
		switch (name = go.name)
		{
		case "ButtonClose":
			this.m_Answor = TitlePrefSelectWindow.eAnswer.eClose;
			return;
		case "ButtonDecide":
			this.m_Answor = TitlePrefSelectWindow.eAnswer.eDecide;
			return;
		default:
		{
			// Clicking the button at index 2 selects (AreaParam.ePref)2, then re-enables and
			// whitens the decide button, undoing the grey state set for eInvalid.
			for (int i = 0; i < this.m_ButtonArray.Length; i++)
			{
				if (go == this.m_ButtonArray[i].gameObject)
				{
					this.SetSelectedPref((AreaParam.ePref)i);
					if (this.m_ButtonDecide != null)
					{
						this.m_ButtonDecide.GetComponent<BoxCollider>().enabled = true;
						UISprite[] componentsInChildren = this.m_ButtonDecide.GetComponentsInChildren<UISprite>();
						for (int j = 0; j < componentsInChildren.Length; j++)
						{
							UISprite uISprite = componentsInChildren[j];
							uISprite.color = Color.white;
						}
					}
					// Only one button can match, so the search stops at the first hit.
					break;
				}
			}
			return;
		}
		}
	}
}
