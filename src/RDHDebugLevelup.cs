/*
 * Parses a reply with lv, exp and lvupRyo integers alongside serverTime, serverVersion and
 * resultCode. The constructor stores -1 as resultCode when the base reports an error. Serialize
 * replaces m_param from JSON in a single assignment, maps resultCode onto m_result and logs the
 * values one by one. If any step throws, the exception and JSON are logged and m_result becomes
 * ERROR.
 */
using System;

public class RDHDebugLevelup : RDHBase
{
	public RDHDebugLevelup.ResponseParam m_param;

	public RDHDebugLevelup(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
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

	public int lv
	{
		get
		{
			return this.m_param.lv;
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

	public int lvupRyo
	{
		get
		{
			return this.m_param.lvupRyo;
		}
	}

	public int exp
	{
		get
		{
			return this.m_param.exp;
		}
	}

	protected override void Serialize(string json)
	{
		// Without this, an unparsable reply would keep the code from an earlier parse.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHDebugLevelup.ResponseParam>(json);
			// Any int is accepted by the cast.
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("lv : " + this.lv);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + ((GameServer.eResult)this.resultCode).ToDebugString());
			global::UnityEngine.Debug.Log("lvupRyo : " + this.lvupRyo);
			global::UnityEngine.Debug.Log("exp : " + this.exp);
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

		public int lv;

		public int serverVersion;

		public int resultCode;

		public int lvupRyo;

		public int exp;
	}
}
