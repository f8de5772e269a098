/*
 * Parses a reply with an addedFriendSpecialityIds int array plus serverTime, serverVersion and
 * resultCode. Serialize sets resultCode to -1, maps the JSON into a new struct that replaces
 * m_param, copies the code into m_result and logs the values. A caught exception is logged with
 * the JSON and sets m_result to ERROR. The constructor also sets -1 when the base reports an
 * error.
 */
using System;

public class RDHFriendAccept : RDHBase
{
	public RDHFriendAccept.ResponseParam m_param;

	public RDHFriendAccept(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			this.m_param.resultCode = -1;
		}
	}

	/// <summary>
	/// Returns the array held in m_param without copying it; null while m_param is default.
	/// </summary>
	public int[] addedFriendSpecialityIds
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
			this.m_param = JsonMapper.ToObject<RDHFriendAccept.ResponseParam>(json);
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
		public int[] addedFriendSpecialityIds;

		public DateTime serverTime;

		public int serverVersion;

		public int resultCode;
	}
}
