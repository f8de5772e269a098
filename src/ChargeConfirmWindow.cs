/*
 * Confirmation dialog for a charge that records which button the player pressed and whether its
 * checkbox is ticked, for a caller to poll. Opening resets both and raises the touch blocker;
 * closing clears the answer and lowers the blocker.
 */
using UnityEngine;

public class ChargeConfirmWindow : CommonWindowController
{
  //------------------------------------------------------
  //外部公開型宣言
  public enum eAnswerState
  {
    eNone = 0,
    eYes,
    eNo,
    eClose,
  }
 
  //------------------------------------------------------
  //外部公開メンバ変数宣言
  public GameObject m_TouchBlocker;

  //------------------------------------------------------
  //非公開メンバ変数
  eAnswerState m_AnswerState;
  //------------------------------------------------------
  //inspectorにて設定
  public UICheckbox m_CheckBox;
 
  //------------------------------------------------------
  //singleton化
  public static ChargeConfirmWindow mInstance = null;
  public static ChargeConfirmWindow Instance { get { return mInstance; } }
  /// <summary>
  /// The last instance to wake becomes the one Instance returns.
  /// </summary>
  private void Awake()
  {
    mInstance = this;
  }

  //------------------------------------------------------
  protected override void BeforeClose()
  {
    m_AnswerState = eAnswerState.eNone;
  }
  protected override void JustClose()
  {
    m_TouchBlocker.SetActive(false);
  }

  protected override void BeforeOpen()
  {
    m_CheckBox.isChecked = false;
    m_AnswerState = eAnswerState.eNone;
    m_TouchBlocker.SetActive(true);
  }

  //------------------------------------------------------
  //外部公開関数
  public eAnswerState GetAnswerState()
  {
    // Reports eNone whenever the window is not fully open, so a stale answer is never seen while
    // it opens or closes.
    if( m_WindowState != eWindowState.eOpen ) return eAnswerState.eNone;
    return m_AnswerState;
  }
 
  public bool IsCheckedAdult()
  {
    return m_CheckBox.isChecked;
  }

  //------------------------------------------------------
  //非公開関数
  private void OnClickButton( GameObject go )
  {
    if( m_WindowState != eWindowState.eOpen ) return;

    // Dispatches on the clicked object's name; any other name leaves the current answer unchanged.
    switch( go.name )
    {
    case "ButtonBack":  m_AnswerState = eAnswerState.eClose; break;
    case "ButtonNo":    m_AnswerState = eAnswerState.eNo; break;
    case "ButtonYes":   m_AnswerState = eAnswerState.eYes; break;
    }
  }
 
 
}
