/*
 * Yes/No confirmation window with a checkbox, reached through its own static instance. Opening
 * clears the checkbox and answer and turns on a touch blocker, closing turns the blocker off, and
 * button clicks record an answer that the caller polls with GetAnswer.
 */
using UnityEngine;

public class WaitConfirmWindow : CommonWindowController
{
    public enum eAnswer
    {
        eNone,
        eYes,
        eNo,
    }

    /// <summary>
    /// このWindow専用のシングルトンとさせていただきました
    /// </summary>
    public new static WaitConfirmWindow mInstance = null;
    public static new WaitConfirmWindow Instance
    {
        get
        {
            return WaitConfirmWindow.mInstance;
        }
    }

    void Awake()
    {
        // Each Awake overwrites the static reference, so Instance returns the most recently
        // awakened window.
        mInstance = this;
    }

    public enum eButtonText
    {
        eYes,
        eNo,
    }

    public void SetSubTitle(string text)
    {
        m_LabelSubTitle.text = text;
    }

    public void SetSubTitle(GameMessage.eID messageid)
    {
        m_LabelSubTitle.text = GameMessage.Get(messageid);
    }

    public void SetText(string text)
    {
        m_Text.text = text;
    }

    public void SetText(GameMessage.eID messageid)
    {
        m_Text.text = GameMessage.Get(messageid);
    }

    public void SetYesButtonText(eButtonText id)
    {
        // The enum value indexes SPRITE_NAME_BUTTON_TEXT, so its two members map one-to-one onto
        // the two sprite names.
        m_SpriteYesButtonText.spriteName = SPRITE_NAME_BUTTON_TEXT[(int)id];
    }

    public void SetNoButtonText(eButtonText id)
    {
        m_SpriteNoButtonText.spriteName = SPRITE_NAME_BUTTON_TEXT[(int)id];
    }

    readonly string[] SPRITE_NAME_BUTTON_TEXT = {
        "UI_main_text_121",
        "UI_main_text_122",
    };

    protected override void BeforeClose()
    {
        m_Answer = eAnswer.eNone;
    }

    protected override void BeforeOpen()
    {
        m_CheckBox.isChecked = false;
        m_Answer = eAnswer.eNone;
        m_TouchBlocker.SetActive(true);
    }

    protected override void JustClose()
    {
        m_TouchBlocker.SetActive(false);
    }


    public bool IsChecked()
    {
        return m_CheckBox.isChecked;
    }

    private void OnClickButton(GameObject go)
    {
        // Buttons are told apart by GameObject name; any other name leaves the answer unchanged.
        switch (go.name)
        {
            case "ButtonYes":
                m_Answer = eAnswer.eYes;
                break;
            case "ButtonNo":
                m_Answer = eAnswer.eNo;
                break;
        }
    }

    public eAnswer GetAnswer()
    {
        // Reading the answer also resets it to eNone, so each click is reported to only one call.
        eAnswer returnValue = m_Answer;

        m_Answer = eAnswer.eNone;

        return returnValue;
    }

    public GameObject m_ButtonYes;
    public GameObject m_ButtonNo;
    public UILabel m_Text;
    public UILabel m_LabelSubTitle;
    public UISprite m_SpriteYesButtonText;
    public UISprite m_SpriteNoButtonText;
    public GameObject m_TouchBlocker;

    private eAnswer m_Answer = eAnswer.eNone;

    public UICheckbox m_CheckBox;

}
