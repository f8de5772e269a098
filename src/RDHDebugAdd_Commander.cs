/*
 * Parses a reply that returns a single manageId besides the common serverTime, serverVersion and
 * resultCode. Serialize overwrites m_param in one assignment, copies resultCode into m_result as a
 * GameServer.eResult and logs each value. Any exception is logged together with the raw JSON and
 * sets m_result to ERROR.
 */
using System;

public class RDHDebugAdd_Commander : RDHBase
{
	public RDHDebugAdd_Commander.ResponseParam m_param;

	public RDHDebugAdd_Commander(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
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

	public int manageId
	{
		get
		{
			return this.m_param.manageId;
		}
	}

	protected override void Serialize(string json)
	{
		// Set before the try so that a throw from ToObject leaves -1 in place of any earlier code.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHDebugAdd_Commander.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + ((GameServer.eResult)this.resultCode).ToDebugString());
			global::UnityEngine.Debug.Log("manageId : " + this.manageId);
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
		public DateTime serverTime;

		public int serverVersion;

		public int resultCode;

		public int manageId;
	}
}
