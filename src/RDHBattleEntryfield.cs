/*
 * Parses the reply to a battle field entry request, which carries only server time, server version
 * and result code.
 */
using System;

using UnityEngine;
using LitJson;

public class RDHBattleEntryfield : RDHBase
{
	public struct ResponseParam
	{
		public DateTime serverTime;
		public int serverVersion;
		public int resultCode;
	}

	public RDHBattleEntryfield.ResponseParam m_param;

	public RDHBattleEntryfield(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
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

	protected override void Serialize(string json)
	{
		// Trace for malformed text such as an unclosed brace: ToObject throws, resultCode stays -1
		// and m_result becomes ERROR. Because m_netErrorMsg is still null, the caller sees
		// IsErrorHappened as false.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHBattleEntryfield.ResponseParam>(json);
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
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
