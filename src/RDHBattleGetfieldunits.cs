/*
 * Parses the field-units reply into an array of RDHTypes.BattleUnitData, plus server time, version
 * and result code.
 */
using System;

using UnityEngine;
using LitJson;

public class RDHBattleGetfieldunits : RDHBase
{
	public struct ResponseParam
	{
		public RDHTypes.BattleUnitData[] units;
		public DateTime serverTime;
		public int serverVersion;
		public int resultCode;
	}

	public RDHBattleGetfieldunits.ResponseParam m_param;

	public RDHBattleGetfieldunits(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (this.IsErrorHappened())
		{
			// units is left untouched here. After a network error it is null, because m_param was
			// never parsed.
			this.m_param.resultCode = -1;
		}
	}

	public RDHTypes.BattleUnitData[] units
	{
		get
		{
			return this.m_param.units;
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
			this.m_param = JsonMapper.ToObject<RDHBattleGetfieldunits.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			// Logs the array object itself, which gives its type name and no unit count.
			Debug.Log("units : " + this.units);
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
