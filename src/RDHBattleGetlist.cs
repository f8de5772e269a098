/*
 * Parses the battle list reply, an array of RDHTypes.BattleRegulation in fields. Each entry is the
 * same type RDHBattleGetfieldinfo returns singly.
 */
using System;

using UnityEngine;
using LitJson;

public class RDHBattleGetlist : RDHBase
{
	public struct ResponseParam
	{
		public RDHTypes.BattleRegulation[] fields;
		public DateTime serverTime;
		public int serverVersion;
		public int resultCode;
	}

	public RDHBattleGetlist.ResponseParam m_param;

	public RDHBattleGetlist(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (this.IsErrorHappened())
		{
			// On a network error the list is never parsed, so fields is null rather than empty. A
			// reply with an empty JSON array gives a zero-length array instead.
			this.m_param.resultCode = -1;
		}
	}

	public RDHTypes.BattleRegulation[] fields
	{
		get
		{
			return this.m_param.fields;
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
			this.m_param = JsonMapper.ToObject<RDHBattleGetlist.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			Debug.Log("fields : " + this.fields);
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
