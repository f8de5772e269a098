/*
 * Parses a reply that carries four integers, east_entries, west_entries, east_units and
 * west_units, together with serverTime, serverVersion and resultCode. A base-reported error during
 * construction sets resultCode to -1. Serialize replaces m_param from JSON, copies resultCode into
 * m_result and logs the fields in the order they are declared in ResponseParam. Any exception is
 * logged with the JSON and sets m_result to ERROR.
 */
using System;

public class RDHDebugBattle_Add_Dummy_With_Decks : RDHBase
{
	public RDHDebugBattle_Add_Dummy_With_Decks.ResponseParam m_param;

	public RDHDebugBattle_Add_Dummy_With_Decks(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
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

	public int east_entries
	{
		get
		{
			return this.m_param.east_entries;
		}
	}

	public int resultCode
	{
		get
		{
			return this.m_param.resultCode;
		}
	}

	public int west_units
	{
		get
		{
			return this.m_param.west_units;
		}
	}

	public int east_units
	{
		get
		{
			return this.m_param.east_units;
		}
	}

	public int west_entries
	{
		get
		{
			return this.m_param.west_entries;
		}
	}

	public int serverVersion
	{
		get
		{
			return this.m_param.serverVersion;
		}
	}

	protected override void Serialize(string json)
	{
		// Set before parsing, so JSON text that cannot be mapped leaves -1 here while m_result
		// turns to ERROR.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHDebugBattle_Add_Dummy_With_Decks.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("east_entries : " + this.east_entries);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + ((GameServer.eResult)this.resultCode).ToDebugString());
			global::UnityEngine.Debug.Log("west_units : " + this.west_units);
			global::UnityEngine.Debug.Log("east_units : " + this.east_units);
			global::UnityEngine.Debug.Log("west_entries : " + this.west_entries);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
		}
		catch (Exception ex)
		{
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}

	/// <summary>
	/// Until parsed, each int is 0 and serverTime is DateTime.MinValue.
	/// </summary>
	public struct ResponseParam
	{
		public DateTime serverTime;

		public int east_entries;

		public int resultCode;

		public int west_units;

		public int east_units;

		public int west_entries;

		public int serverVersion;
	}
}
