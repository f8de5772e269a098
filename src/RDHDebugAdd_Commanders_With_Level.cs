/*
 * Reads the JSON reply into m_param, which carries a manageIds array alongside serverTime,
 * serverVersion and resultCode. The constructor sets resultCode to -1 if the base saw an error.
 * Serialize sets m_result from the parsed code, logs each value and records ERROR when parsing or
 * logging throws.
 */
using System;

public class RDHDebugAdd_Commanders_With_Level : RDHBase
{
	public RDHDebugAdd_Commanders_With_Level.ResponseParam m_param;

	public RDHDebugAdd_Commanders_With_Level(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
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

	public int[] manageIds
	{
		get
		{
			return this.m_param.manageIds;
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
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHDebugAdd_Commanders_With_Level.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("manageIds : " + this.manageIds);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + ((GameServer.eResult)this.resultCode).ToDebugString());
		}
		catch (Exception ex)
		{
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			// m_param stays as it stood when the throw happened: still -1 if ToObject failed, or
			// the parsed values if a log call failed.
			this.m_result = GameServer.eResult.ERROR;
		}
	}

	public struct ResponseParam
	{
		public DateTime serverTime;

		public int[] manageIds;

		public int serverVersion;

		public int resultCode;
	}
}
