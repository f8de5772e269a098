/*
 * Reads a reply whose east_entries and west_entries integers come with serverTime, serverVersion
 * and resultCode. The constructor records -1 as resultCode when the base reports an error.
 * Serialize parses the JSON into a new ResponseParam that replaces m_param, casts resultCode into
 * m_result and logs the fields. An exception instead logs the error and the JSON and sets m_result
 * to ERROR.
 */
using System;

public class RDHDebugBattle_Add_Dummy_With_Deck : RDHBase
{
	public RDHDebugBattle_Add_Dummy_With_Deck.ResponseParam m_param;

	public RDHDebugBattle_Add_Dummy_With_Deck(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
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
		// Without this reset, a failed ToObject would leave whatever code m_param held before.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHDebugBattle_Add_Dummy_With_Deck.ResponseParam>(json);
			// The cast keeps the raw int even when no eResult member matches it.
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
