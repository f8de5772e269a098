/*
 * Parses a field-condition reply describing one battle's state. It holds map and battle ids, turn,
 * status, result and result_reason, and paired east and west values for units, areas and entries.
 * All payload values except serverTime are plain ints, so the struct takes one JSON number per
 * field.
 */
using System;

using UnityEngine;
using LitJson;

public class RDHBattleGetfieldcondition : RDHBase
{
	public struct ResponseParam
	{
		public int serverVersion;
		public int map_id;
		public int west_units;
		/// <summary>
		/// result is a game value from the payload and is separate from resultCode, which alone
		/// drives m_result.
		/// </summary>
		public int result;
		public int turn;
		public int east_areas;
		public int east_entries;
		public int west_areas;
		public int status;
		public int resultCode;
		public int battle_id;
		public int east_units;
		public int result_reason;
		public int west_entries;
		public DateTime serverTime;
	}

	public RDHBattleGetfieldcondition.ResponseParam m_param;

	public RDHBattleGetfieldcondition(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (this.IsErrorHappened())
		{
			// Clears only resultCode. On a maintenance reply, the other condition fields keep
			// whatever Serialize parsed and stay readable through the properties.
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

	public int map_id
	{
		get
		{
			return this.m_param.map_id;
		}
	}

	public int west_units
	{
		get
		{
			return this.m_param.west_units;
		}
	}

	public int result
	{
		get
		{
			return this.m_param.result;
		}
	}

	public int turn
	{
		get
		{
			return this.m_param.turn;
		}
	}

	public int east_areas
	{
		get
		{
			return this.m_param.east_areas;
		}
	}

	public int east_entries
	{
		get
		{
			return this.m_param.east_entries;
		}
	}

	public int west_areas
	{
		get
		{
			return this.m_param.west_areas;
		}
	}

	public int status
	{
		get
		{
			return this.m_param.status;
		}
	}

	public int resultCode
	{
		get
		{
			return this.m_param.resultCode;
		}
	}

	public int battle_id
	{
		get
		{
			return this.m_param.battle_id;
		}
	}

	public int east_units
	{
		get
		{
			return this.m_param.east_units;
		}
	}

	public int result_reason
	{
		get
		{
			return this.m_param.result_reason;
		}
	}

	public int west_entries
	{
		get
		{
			return this.m_param.west_entries;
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
			this.m_param = JsonMapper.ToObject<RDHBattleGetfieldcondition.ResponseParam>(json);
			// Only resultCode feeds m_result. status, result and result_reason are logged but not
			// tested, so a battle-level outcome never changes what GetResult returns.
			this.m_result = (GameServer.eResult)this.resultCode;
			Debug.Log("serverVersion : " + this.serverVersion);
			Debug.Log("map_id : " + this.map_id);
			Debug.Log("west_units : " + this.west_units);
			Debug.Log("result : " + this.result);
			Debug.Log("turn : " + this.turn);
			Debug.Log("east_areas : " + this.east_areas);
			Debug.Log("east_entries : " + this.east_entries);
			Debug.Log("west_areas : " + this.west_areas);
			Debug.Log("status : " + this.status);
			Debug.Log(string.Concat(new object[]
			{
				"resultCode : ",
				this.resultCode.ToString(),
				" ",
				((GameServer.eResult)this.resultCode).ToDebugString()
			}));
			Debug.Log("battle_id : " + this.battle_id);
			Debug.Log("east_units : " + this.east_units);
			Debug.Log("result_reason : " + this.result_reason);
			Debug.Log("west_entries : " + this.west_entries);
			Debug.Log("serverTime : " + this.serverTime);
		}
		catch (Exception ex)
		{
			// A failure here leaves every condition field at its default, so map_id, turn and
			// battle_id all read 0 while resultCode reads -1.
			Debug.Log(ex.ToString());
			Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
