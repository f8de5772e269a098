/*
 * Parses a reply with two integers, limited_ryo and unlimited_ryo, besides the shared serverTime,
 * serverVersion and resultCode fields. Serialize assigns the whole struct from JSON, turns
 * resultCode into the inherited m_result and logs every field in turn. An exception is logged with
 * the JSON text and makes m_result ERROR.
 */
using System;

public class RDHDebugAdd_Ryo : RDHBase
{
	public RDHDebugAdd_Ryo.ResponseParam m_param;

	public RDHDebugAdd_Ryo(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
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

	public int limited_ryo
	{
		get
		{
			return this.m_param.limited_ryo;
		}
	}

	public int resultCode
	{
		get
		{
			return this.m_param.resultCode;
		}
	}

	public int unlimited_ryo
	{
		get
		{
			return this.m_param.unlimited_ryo;
		}
	}

	protected override void Serialize(string json)
	{
		// Reset ahead of parsing so that a reply that cannot be mapped keeps -1 rather than a code
		// from an earlier call.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHDebugAdd_Ryo.ResponseParam>(json);
			// No range check happens here; any int becomes an eResult value.
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("limited_ryo : " + this.limited_ryo);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + ((GameServer.eResult)this.resultCode).ToDebugString());
			global::UnityEngine.Debug.Log("unlimited_ryo : " + this.unlimited_ryo);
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

		public int limited_ryo;

		public int resultCode;

		public int unlimited_ryo;
	}
}
