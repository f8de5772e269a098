/*
 * Parses a reply whose resultData is an RDHTypes.SearchResultData, sent with serverTime,
 * serverVersion and resultCode. The constructor sets resultCode to -1 when the base reports an
 * error. Serialize overwrites m_param from the JSON, maps resultCode onto m_result and logs each
 * value. An exception is logged with the raw JSON and makes m_result ERROR.
 */
using System;

public class RDHDebugSearch_Skip : RDHBase
{
	public RDHDebugSearch_Skip.ResponseParam m_param;

	public RDHDebugSearch_Skip(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			this.m_param.resultCode = -1;
		}
	}

	public RDHTypes.SearchResultData resultData
	{
		get
		{
			return this.m_param.resultData;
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

	protected override void Serialize(string json)
	{
		// Reset before parsing so a reply that fails to map keeps -1 rather than an older code.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHDebugSearch_Skip.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("resultData : " + this.resultData);
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + ((GameServer.eResult)this.resultCode).ToDebugString());
		}
		catch (Exception ex)
		{
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}

	public struct ResponseParam
	{
		public RDHTypes.SearchResultData resultData;

		public DateTime serverTime;

		public int serverVersion;

		public int resultCode;
	}
}
