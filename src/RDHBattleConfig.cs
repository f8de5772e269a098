/*
 * Parses the battle configuration reply, which carries notification, autoplay and dummy_candidate
 * integers alongside server time, version and result code. Its fields and parse steps match
 * RDHBattleGetconfig one for one.
 */
using System;

using UnityEngine;
using LitJson;

public class RDHBattleConfig : RDHBase
{
	public struct ResponseParam
	{
		public int notification;
		public DateTime serverTime;
		public int autoplay;
		public int serverVersion;
		public int dummy_candidate;
		public int resultCode;
	}

	public RDHBattleConfig.ResponseParam m_param;

	public RDHBattleConfig(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (this.IsErrorHappened())
		{
			this.m_param.resultCode = -1;
		}
	}

	public int notification
	{
		get
		{
			return this.m_param.notification;
		}
	}

	public DateTime serverTime
	{
		get
		{
			return this.m_param.serverTime;
		}
	}

	public int autoplay
	{
		get
		{
			return this.m_param.autoplay;
		}
	}

	public int serverVersion
	{
		get
		{
			return this.m_param.serverVersion;
		}
	}

	public int dummy_candidate
	{
		get
		{
			return this.m_param.dummy_candidate;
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
			// LitJson matches JSON keys to the struct's field names, so field order here does not
			// matter. A key missing from the reply leaves its field at the default, so an absent
			// autoplay reads as 0.
			this.m_param = JsonMapper.ToObject<RDHBattleConfig.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			Debug.Log("notification : " + this.notification);
			Debug.Log("serverTime : " + this.serverTime);
			Debug.Log("autoplay : " + this.autoplay);
			Debug.Log("serverVersion : " + this.serverVersion);
			Debug.Log("dummy_candidate : " + this.dummy_candidate);
			Debug.Log(string.Concat(new object[]
			{
				"resultCode : ",
				this.resultCode.ToString(),
				" ",
				((GameServer.eResult)this.resultCode).ToDebugString()
			}));
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			Debug.Log("json:" + json);
			// Reached when parsing or any of the log calls throws. If a log call threw, m_param
			// already holds parsed data even though m_result says ERROR.
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
