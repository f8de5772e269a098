/*
 * Parses the get-config reply into the same six values as RDHBattleConfig: notification, autoplay
 * and dummy_candidate integers plus server time, version and result code.
 */
using System;

using UnityEngine;
using LitJson;

public class RDHBattleGetconfig : RDHBase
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

	public RDHBattleGetconfig.ResponseParam m_param;

	/// <summary>
	/// Runs after the base constructor has already called Serialize. Its only step is forcing
	/// resultCode to -1 when the base recorded an error message.
	/// </summary>
	public RDHBattleGetconfig(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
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
			// A successful parse overwrites the -1 preset. If the reply omits resultCode, the
			// field becomes 0 and m_result becomes (GameServer.eResult)0 rather than ERROR.
			this.m_param = JsonMapper.ToObject<RDHBattleGetconfig.ResponseParam>(json);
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
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
