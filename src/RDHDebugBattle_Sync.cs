/*
 * Parses a reply carrying next_turn_date, turn and finish along with serverTime, serverVersion and
 * resultCode. Serialize replaces m_param from the JSON, converts resultCode to a
 * GameServer.eResult stored in m_result and logs every field. Any exception is logged with the raw
 * JSON and leaves m_result as ERROR. After construction, an error reported by the base forces
 * resultCode to -1.
 */
using System;

public class RDHDebugBattle_Sync : RDHBase
{
	/// <summary>
	/// Until a parse, both DateTime fields are DateTime.MinValue and turn and finish are 0.
	/// </summary>
	public RDHDebugBattle_Sync.ResponseParam m_param;

	public RDHDebugBattle_Sync(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			this.m_param.resultCode = -1;
		}
	}

	public DateTime next_turn_date
	{
		get
		{
			return this.m_param.next_turn_date;
		}
	}

	public DateTime serverTime
	{
		get
		{
			return this.m_param.serverTime;
		}
	}

	public int turn
	{
		get
		{
			return this.m_param.turn;
		}
	}

	public int finish
	{
		get
		{
			return this.m_param.finish;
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
		// Set first so that a throw from ToObject leaves -1 in m_param.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHDebugBattle_Sync.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("next_turn_date : " + this.next_turn_date);
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("turn : " + this.turn);
			global::UnityEngine.Debug.Log("finish : " + this.finish);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + ((GameServer.eResult)this.resultCode).ToDebugString());
		}
		catch (Exception ex)
		{
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}

	public struct ResponseParam
	{
		public DateTime next_turn_date;

		public DateTime serverTime;

		public int turn;

		public int finish;

		public int serverVersion;

		public int resultCode;
	}
}
