/*
 * Parses a battle history reply: initial towers and units, a list of BattleHistory steps, and east
 * and west hp arrays, with server time, version and result code. The properties return the same
 * array references held in m_param. A caller that changes an element therefore changes what every
 * later reader of this object sees.
 */
using System;

using UnityEngine;
using LitJson;

public class RDHBattleGethistory : RDHBase
{
	public struct ResponseParam
	{
		public int serverVersion;
		/// <summary>
		/// Any of the five array fields is null when its key is absent from the reply, and all five
		/// are null after a network error.
		/// </summary>
		public int[] east_hp;
		public RDHTypes.TowerData[] initial_towers;
		public RDHTypes.BattleUnitData[] initial_units;
		public RDHTypes.BattleHistory[] history;
		public int resultCode;
		public int[] west_hp;
		public DateTime serverTime;
	}

	public RDHBattleGethistory.ResponseParam m_param;

	public RDHBattleGethistory(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (this.IsErrorHappened())
		{
			this.m_param.resultCode = -1;
		}
	}

	public int serverVersion
	{
		get
		{
			return this.m_param.serverVersion;
		}
	}

	public int[] east_hp
	{
		get
		{
			return this.m_param.east_hp;
		}
	}

	public RDHTypes.TowerData[] initial_towers
	{
		get
		{
			return this.m_param.initial_towers;
		}
	}

	public RDHTypes.BattleUnitData[] initial_units
	{
		get
		{
			return this.m_param.initial_units;
		}
	}

	public RDHTypes.BattleHistory[] history
	{
		get
		{
			return this.m_param.history;
		}
	}

	public int resultCode
	{
		get
		{
			return this.m_param.resultCode;
		}
	}

	public int[] west_hp
	{
		get
		{
			return this.m_param.west_hp;
		}
	}

	public DateTime serverTime
	{
		get
		{
			return this.m_param.serverTime;
		}
	}

	protected override void Serialize(string json)
	{
		this.m_param.resultCode = -1;
		try
		{
			// The struct is replaced in one assignment, so initial_units, history and both hp
			// arrays always come from the same reply.
			this.m_param = JsonMapper.ToObject<RDHBattleGethistory.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			Debug.Log("serverVersion : " + this.serverVersion);
			Debug.Log("east_hp : " + this.east_hp);
			Debug.Log("initial_towers : " + this.initial_towers);
			Debug.Log("initial_units : " + this.initial_units);
			Debug.Log("history : " + this.history);
			Debug.Log(string.Concat(new object[]
			{
				"resultCode : ",
				this.resultCode.ToString(),
				" ",
				((GameServer.eResult)this.resultCode).ToDebugString()
			}));
			Debug.Log("west_hp : " + this.west_hp);
			Debug.Log("serverTime : " + this.serverTime);
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
