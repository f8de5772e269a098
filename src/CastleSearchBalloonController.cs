/*
 * Shows a balloon with the time left on the current time-limited search, and hides it when there
 * is no such search or a tutorial is running. Setup asks the search manager for the search and its
 * deadline, then calls Disp or Hide. Each frame, Update counts down against LocalClock. Once the
 * deadline passes, Update calls Setup again, so the next search's deadline, or hiding, takes over.
 */
using System;
using UnityEngine;

public class CastleSearchBalloonController : MonoBehaviour
{
  enum eState
  {
    eIdle,
    eDisp,
  }

  eState m_State;

  public UILabel m_LabelTime;

  DateTime m_LimitTime;

  /// <summary>
  /// おきにいり検索のUIをセットアップ
  /// </summary>
  public void Setup()
  {
    SearchParam.eID id = UserDataManager.Instance.GetSearchManager().GetTimeLimitedSearch();
    if(id != SearchParam.eID.eInvalid)
    {
      //チュートリアル中は表示しない
      if(TutorialMainManager.Instance != null)
      {
        Hide();
        return;
      }
      else
      {
        // The deadline is written into m_LimitTime through the out parameter before Disp runs,
        // because Disp calls Update at once and Update compares against it.
        UserDataManager.Instance.GetSearchManager().GetTimeLimit(id,out m_LimitTime);
        Disp();
      }
    }
    else
    {
      Hide();
    }
  }

  /// <summary>
  /// 表示
  /// </summary>
  public void Disp()
  {
    m_State = eState.eDisp;
    gameObject.SetActive(true);
    Update();//表示物の表示もれを防ぐためにここでもUpdate処理を呼んでおく
  }

  /// <summary>
  /// 非表示
  /// </summary>
  public void Hide()
  {
    m_State = eState.eIdle;
    gameObject.SetActive(false);
  }

  /// <summary>
  /// 更新
  /// </summary>
  void Update()
  {
    if(m_State == eState.eIdle)
    {
      return;
    }

    //時間切れならば、次のおきにいり検索をセットアップ
    TimeSpan time = m_LimitTime - LocalClock.GetNowTime();
    // A negative remaining time means the search has expired. Update returns right after Setup, so
    // an expired negative time is never written to the label.
    if(time.TotalMilliseconds < 0.0f)
    {
      Setup();
      return;
    }

    //残り時間に応じて表示文字を変更
    if((int)(time.TotalDays) > 0)
    {
      // Reached when at least one whole day remains; the int cast truncates TotalDays. For
      // example, 1 day 5 h 30 min shows days and hours.
      m_LabelTime.text = ((int)(time.TotalDays)).ToString() + clsCommonDefine.STRING_DAY
                       + time.Hours.ToString()+ clsCommonDefine.STRING_HOUR;
    }
    else
    {
      // Under a day, hours and minutes show while at least an hour remains, otherwise minutes and
      // seconds. For example, 0 h 15 min 8 s shows 15 minutes and 8 seconds.
      if(time.Hours > 0)
      {
        m_LabelTime.text = time.Hours.ToString() + clsCommonDefine.STRING_HOUR
                         + time.Minutes.ToString()+ clsCommonDefine.STRING_MIN;
      }
      else
      {
        m_LabelTime.text = time.Minutes.ToString() + clsCommonDefine.STRING_MIN
                           + time.Seconds.ToString()+ clsCommonDefine.STRING_SEC;
      }
    }
  }
}
