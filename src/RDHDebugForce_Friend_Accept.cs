/*
 * Maps a reply holding addedFriendSpecialityIds, a jagged array of int arrays, plus serverTime,
 * serverVersion and resultCode, into m_param. A base error at construction sets resultCode to -1.
 * Serialize resets the code, parses the struct, copies resultCode into m_result and logs the
 * fields. On any exception it logs the error with the JSON and sets m_result to ERROR.
 */
using System;

public class RDHDebugForce_Friend_Accept : RDHBase
{
	public RDHDebugForce_Friend_Accept.ResponseParam m_param;

	public RDHDebugForce_Friend_Accept(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			this.m_param.resultCode = -1;
		}
	}

	/// <summary>
	/// The outer array is null while m_param is default; the returned reference is shared, not
	/// copied.
	/// </summary>
	public int[][] addedFriendSpecialityIds
	{
		get
		{
			return this.m_param.addedFriendSpecialityIds;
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
			this.m_param = JsonMapper.ToObject<RDHDebugForce_Friend_Accept.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("addedFriendSpecialityIds : " + this.addedFriendSpecialityIds);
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
		public int[][] addedFriendSpecialityIds;

		public DateTime serverTime;

		public int serverVersion;

		public int resultCode;
	}
}
