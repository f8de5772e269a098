/*
 * Reads a reply that returns a specialityIds array plus serverTime, serverVersion and resultCode.
 * Serialize parses the JSON into a new ResponseParam, assigns it to m_param, copies resultCode
 * into m_result and logs each field. A caught exception is logged with the JSON and sets m_result
 * to ERROR.
 */
using System;

public class RDHDebugPut_Specialities : RDHBase
{
	public RDHDebugPut_Specialities.ResponseParam m_param;

	public RDHDebugPut_Specialities(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			this.m_param.resultCode = -1;
		}
	}

	/// <summary>
	/// Null while m_param is default; otherwise the same array instance that ToObject produced.
	/// </summary>
	public int[] specialityIds
	{
		get
		{
			return this.m_param.specialityIds;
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
			this.m_param = JsonMapper.ToObject<RDHDebugPut_Specialities.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			// Concatenation shows the array's type name, not the ids.
			global::UnityEngine.Debug.Log("specialityIds : " + this.specialityIds);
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
		public int[] specialityIds;

		public DateTime serverTime;

		public int serverVersion;

		public int resultCode;
	}
}
