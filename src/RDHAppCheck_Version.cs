/*
 * Turns the raw app-check reply into a ResponseParam holding server time, server version, result
 * code and abVer, read through get-only properties. The base constructor calls Serialize before
 * this constructor's body runs. So when the IsErrorHappened check executes, m_param is either
 * parsed or still at its defaults, because Serialize never ran after a network error.
 */
using System;

using UnityEngine;
using LitJson;

public class RDHAppCheck_Version : RDHBase
{
	public struct ResponseParam
	{
		public DateTime serverTime;
		public int serverVersion;
		public int resultCode;
		public int abVer;
	}

	public RDHAppCheck_Version.ResponseParam m_param;

	public RDHAppCheck_Version(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		// This is also true for a maintenance reply, where Serialize already filled m_param.
		// resultCode is then forced to -1, while GetResult still reports MAINTENANCE.
		if (this.IsErrorHappened())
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

	public int abVer
	{
		get
		{
			return this.m_param.abVer;
		}
	}

	protected override void Serialize(string json)
	{
		// The -1 survives only when ToObject throws, because a successful parse replaces the whole
		// struct, resultCode included.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHAppCheck_Version.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			Debug.Log("serverTime : " + this.serverTime);
			Debug.Log("serverVersion : " + this.serverVersion);
			Debug.Log(string.Concat(new object[]
			{
				"resultCode : ",
				this.resultCode.ToString(),
				" ",
				((GameServer.eResult)this.resultCode).ToDebugString()
			}));
			Debug.Log("abVer : " + this.abVer);
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
