/*
 * Maps a JSON reply holding east_entries and west_entries integers, plus serverTime, serverVersion
 * and resultCode, into m_param. If the base reports an error, the constructor sets resultCode to
 * -1. Serialize resets the code, parses the struct in one assignment, copies resultCode into
 * m_result and logs each field. If anything in the try throws, the exception and raw JSON are
 * logged and m_result becomes ERROR.
 */
using System;

public class RDHDebugBattle_Add_Dummy : RDHBase
{
	/// <summary>
	/// Before any parse the struct is default, so east_entries and west_entries read 0 and
	/// serverTime reads DateTime.MinValue.
	/// </summary>
	public RDHDebugBattle_Add_Dummy.ResponseParam m_param;

	public RDHDebugBattle_Add_Dummy(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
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

	public int west_entries
	{
		get
		{
			return this.m_param.west_entries;
		}
	}

	protected override void Serialize(string json)
	{
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHDebugBattle_Add_Dummy.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("east_entries : " + this.east_entries);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + ((GameServer.eResult)this.resultCode).ToDebugString());
			global::UnityEngine.Debug.Log("west_entries : " + this.west_entries);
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
		public DateTime serverTime;

		public int east_entries;

		public int serverVersion;

		public int resultCode;

		public int west_entries;
	}
}
