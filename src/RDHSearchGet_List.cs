/*
 * Parses a search-list JSON response into a ResponseParam struct and exposes its server time,
 * version, result code and search schedules as read-only properties; Serialize fills that struct
 * and turns its result code into m_result.
 */
using System;
using UnityEngine;

public class RDHSearchGet_List : RDHBase
{
  public RDHSearchGet_List.ResponseParam m_param;
  public RDHSearchGet_List(string rdStr, string netErrorMsg)
      : base(rdStr, netErrorMsg)
  {
    if (base.IsErrorHappened())
    {
      // ResponseParam is a struct, so m_param exists without any parse; only resultCode becomes -1
      // and the other fields keep their defaults.
      this.m_param.resultCode = -1;
    }
  }

  public DateTime serverTime
  {
    get
    {
      return this.m_param.serverTime;
    }
  }

  public int serverVersion
  {
    get
    {
      return this.m_param.serverVersion;
    }
  }

  public int resultCode
  {
    get
    {
      return this.m_param.resultCode;
    }
  }

  public RDHTypes.SearchScheduleData[] searchs
  {
    get
    {
      return this.m_param.searchs;
    }
  }

  protected override void Serialize(string json)
  {
    try
    {
      this.m_param = JsonMapper.ToObject<ResponseParam>(json);
      // Set after a successful parse; if parsing throws, m_result is set to ERROR below.
      m_result = (GameServer.eResult)resultCode;

      Debug.Log("serverTime : " + serverTime);
      Debug.Log("serverVersion : " + serverVersion);
      // Logs the raw integer code followed by the name from its eResult debug string.
      Debug.Log("resultCode : " + this.resultCode.ToString() + " " + eResultExtension.ToDebugString((GameServer.eResult)this.resultCode));
      Debug.Log("searchs : " + this.searchs);
    }
    catch (Exception ex)
    {
      m_result = GameServer.eResult.ERROR;
      Debug.Log(ex.ToString());
      Debug.Log("json:" + json);
    }
  }

  /// <summary>
  /// JsonMapper fills these public fields from the response JSON.
  /// </summary>
  public struct ResponseParam
  {
    public DateTime serverTime;
    public int serverVersion;
    public int resultCode;
    public RDHTypes.SearchScheduleData[] searchs;
  }
}
