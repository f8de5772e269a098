/*
 * Parses a reply that carries only serverTime, serverVersion and resultCode into m_param. A
 * base-reported error at construction sets resultCode to -1. Serialize resets it to -1, fills the
 * struct from JSON and copies the code into m_result. Any exception is logged with the JSON and
 * turns m_result into ERROR.
 */
using System;

public class RDHDebugReset_Last_Checkin_At : RDHBase
{
	public RDHDebugReset_Last_Checkin_At.ResponseParam m_param;

	public RDHDebugReset_Last_Checkin_At(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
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
			this.m_param = JsonMapper.ToObject<RDHDebugReset_Last_Checkin_At.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + ((GameServer.eResult)this.resultCode).ToDebugString());
		}
		catch (Exception ex)
		{
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			// If ToObject threw, resultCode here is still -1.
			this.m_result = GameServer.eResult.ERROR;
		}
	}

	public struct ResponseParam
	{
		public DateTime serverTime;

		public int serverVersion;

		public int resultCode;
	}
}
