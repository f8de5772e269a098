/*
 * Maps a reply that lists removedFriendSpecialityIds, an int array, together with serverTime,
 * serverVersion and resultCode into m_param. A base-reported error at construction sets resultCode
 * to -1. Serialize resets the code, parses the struct in one assignment, copies resultCode into
 * m_result and logs each field. If any of that throws, the exception and JSON are logged and
 * m_result is ERROR.
 */
using System;

public class RDHFriendCancel : RDHBase
{
	public RDHFriendCancel.ResponseParam m_param;

	public RDHFriendCancel(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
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

	public int serverVersion
	{
		get
		{
			return this.m_param.serverVersion;
		}
	}

	public int[] removedFriendSpecialityIds
	{
		get
		{
			return this.m_param.removedFriendSpecialityIds;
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
			this.m_param = JsonMapper.ToObject<RDHFriendCancel.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			// The array is concatenated directly, so the log shows its type name, not the removed
			// ids.
			global::UnityEngine.Debug.Log("removedFriendSpecialityIds : " + this.removedFriendSpecialityIds);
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

		public int serverVersion;

		public int[] removedFriendSpecialityIds;

		public int resultCode;
	}
}
