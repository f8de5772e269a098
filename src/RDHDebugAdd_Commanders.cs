/*
 * Parses a reply carrying an array of manageIds plus serverTime, serverVersion and resultCode into
 * m_param. If the base flags an error during construction, resultCode is set to -1. Serialize
 * resets that code, replaces the struct from JSON, copies the code into m_result and logs the
 * fields, falling back to ERROR on any exception.
 */
using System;

public class RDHDebugAdd_Commanders : RDHBase
{
	public RDHDebugAdd_Commanders.ResponseParam m_param;

	public RDHDebugAdd_Commanders(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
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

	/// <summary>
	/// Hands out the array stored in m_param itself, so callers share it; it is null while m_param
	/// is still default.
	/// </summary>
	public int[] manageIds
	{
		get
		{
			return this.m_param.manageIds;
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
			this.m_param = JsonMapper.ToObject<RDHDebugAdd_Commanders.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("manageIds : " + this.manageIds);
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
		public DateTime serverTime;

		public int[] manageIds;

		public int serverVersion;

		public int resultCode;
	}
}
