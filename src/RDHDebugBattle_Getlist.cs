/*
 * Parses a reply whose fields member is an array of RDHTypes.BattleRegulation, returned together
 * with serverTime, serverVersion and resultCode. Serialize overwrites m_param from JSON, casts
 * resultCode into the inherited m_result and logs the values. A throw is caught, logged with the
 * raw JSON, and turns m_result into ERROR.
 */
using System;

public class RDHDebugBattle_Getlist : RDHBase
{
	public RDHDebugBattle_Getlist.ResponseParam m_param;

	public RDHDebugBattle_Getlist(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			this.m_param.resultCode = -1;
		}
	}

	/// <summary>
	/// Returns the array reference from m_param, so the caller and this object share the same
	/// elements.
	/// </summary>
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
		// Reset so a failed parse cannot keep an old code.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHDebugBattle_Getlist.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("fields : " + this.fields);
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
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
		public RDHTypes.BattleRegulation[] fields;

		public DateTime serverTime;

		public int serverVersion;

		public int resultCode;
	}
}
