/*
 * Name-entry window. The decide button is enabled only while the text is at least one character
 * long. The button clicks are recorded as an answer, and the caller collects that answer by
 * polling GetAnswer.
 */
using UnityEngine;

/// <summary>
/// 名前入力ウィンドウ
/// </summary>
public class CastleSelectInputWindow : CommonWindowController {
    public enum eAnswer
    {
        eNone = 0,  // なし.
        eComplete,  // 決定.
        eClose,     // 閉じる.

    }

    //--------------------------------------------------------------
    // Member.
    //--------------------------------------------------------------
    private eAnswer m_Answer;       // 応答.
    public UIInput m_LabelInput;        // 名前入力ラベル.
    public UIButton m_ButtonDecide;     // 決定ボタン.

    //--------------------------------------------------------------
    // ウィンドウが開く時のコールバック.
    //--------------------------------------------------------------
    protected override void BeforeOpen() {
        // Clears any answer left over from the last time the window was open.
        m_Answer = eAnswer.eNone;
    }

    //--------------------------------------------------------------
    // ウィンドウが閉じる時のコールバック.
    //--------------------------------------------------------------
    protected override void BeforeClose() {
        m_Answer = eAnswer.eNone;
    }

    //--------------------------------------------------------------
    // ウィンドウが閉じているコールバック.
    //--------------------------------------------------------------
    protected override void JustClose() {
    }

    protected override void UpdateMain() {
        // Checked every frame, so clearing the text disables the decide button right away.
        m_ButtonDecide.isEnabled = m_LabelInput.text.Length >= 1;  // 1文字以上.
    }

    public void SetInitialString(string text) {
        m_LabelInput.text = text;
    }

    public string GetInputText() {
        return m_LabelInput.text;
    }

    /// <summary>
    /// 外部クリックコールバック
    /// </summary>
    private void OnClickButton(GameObject go) {
        // Buttons are told apart by their GameObject names; clicks on any other name leave the
        // answer unchanged.
        switch(go.name) {
        case "ButtonDecide":  // 決定
            m_Answer = eAnswer.eComplete;
            break;
        case "ButtonClose":   // 閉じる
            m_Answer = eAnswer.eClose;
            break;
        }
    }

    //--------------------------------------------------------------
    // Getter.
    //--------------------------------------------------------------
    public eAnswer GetAnswer() {
        eAnswer answer = m_Answer;
        // Reading clears the answer, so each click is reported only once; later polls return eNone
        // until the next click.
        m_Answer = eAnswer.eNone;

        return answer;
    }
}
