/*
 * Parses the battle record reply, a single RDHTypes.BattleRecord next to server time, version and
 * result code. RDHBattleGetresult carries the same type twice, as record and total_record.
 */
using System;

using UnityEngine;
using LitJson;

public class RDHBattleGetrecord : RDHBase
{
	public struct ResponseParam
	{
		public DateTime serverTime;
		public int serverVersion;
		public RDHTypes.BattleRecord record;
		public int resultCode;
	}

	public RDHBattleGetrecord.ResponseParam m_param;

	public RDHBattleGetrecord(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (this.IsErrorHappened())
		{
			// m_result is not changed here. For a maintenance reply it stays MAINTENANCE even
			// though resultCode now reads -1.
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

	public RDHTypes.BattleRecord record
	{
		get
		{
			return this.m_param.record;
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
			this.m_param = JsonMapper.ToObject<RDHBattleGetrecord.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			Debug.Log("serverTime : " + this.serverTime);
			Debug.Log("serverVersion : " + this.serverVersion);
			Debug.Log("record : " + this.record);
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
