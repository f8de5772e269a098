/*
 * Holds the parsed reply to a battle cancel request: server time, field id, server version and
 * result code. The values are read through get-only properties backed by the public m_param.
 */
using System;

using UnityEngine;
using LitJson;

public class RDHBattleCancel : RDHBase
{
	public struct ResponseParam
	{
		public DateTime serverTime;
		public int fieldId;
		public int serverVersion;
		public int resultCode;
	}

	public RDHBattleCancel.ResponseParam m_param;

	public RDHBattleCancel(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		// After a network error Serialize never ran, so m_param is all defaults, and resultCode 0
		// is replaced by -1 here.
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

	public int fieldId
	{
		get
		{
			return this.m_param.fieldId;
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
			this.m_param = JsonMapper.ToObject<RDHBattleCancel.ResponseParam>(json);
			// The integer is cast to the enum without checking, so any code the server sends,
			// listed in eResult or not, becomes m_result.
			this.m_result = (GameServer.eResult)this.resultCode;
			Debug.Log("serverTime : " + this.serverTime);
			Debug.Log("fieldId : " + this.fieldId);
			Debug.Log("serverVersion : " + this.serverVersion);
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
