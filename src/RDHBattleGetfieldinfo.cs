/*
 * Parses the field-info reply, whose payload is a single RDHTypes.BattleRegulation in info, next
 * to server time, version and result code.
 */
using System;

using UnityEngine;
using LitJson;

public class RDHBattleGetfieldinfo : RDHBase
{
	public struct ResponseParam
	{
		public DateTime serverTime;
		public int serverVersion;
		/// <summary>
		/// RDHBattleGetlist returns an array of this same type, so one entry of that list and this
		/// reply's info share a shape.
		/// </summary>
		public RDHTypes.BattleRegulation info;
		public int resultCode;
	}

	public RDHBattleGetfieldinfo.ResponseParam m_param;

	public RDHBattleGetfieldinfo(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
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

	public RDHTypes.BattleRegulation info
	{
		get
		{
			return this.m_param.info;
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
			this.m_param = JsonMapper.ToObject<RDHBattleGetfieldinfo.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			Debug.Log("serverTime : " + this.serverTime);
			Debug.Log("serverVersion : " + this.serverVersion);
			// String concatenation calls info's ToString, so what this line shows depends on that
			// type's own ToString.
			Debug.Log("info : " + this.info);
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
