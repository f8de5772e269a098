/*
 * Parses a reply that carries only the server time, version and result code. RDHFriendDecline and
 * RDHFriendWithdraw derive from it. Serialize maps the JSON into ResponseParam and sets m_result,
 * or sets ERROR if parsing throws.
 */
using System;

/// <summary>
/// Typed reply for a friend request sent to another player.
/// </summary>
public class RDHFriendPropose : RDHBase
{
	public RDHFriendPropose.ResponseParam m_param;

	public RDHFriendPropose(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			// A transport error sets resultCode to -1, matching the value an unparsable reply
			// leaves.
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

	public int resultCode
	{
		get
		{
			return this.m_param.resultCode;
		}
	}

	protected override void Serialize(string json)
	{
		// Preset so that a parse exception, which skips the assignment below, still leaves -1.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHFriendPropose.ResponseParam>(json);
			// m_result follows the code the server sent.
			this.m_result = (GameServer.eResult)this.resultCode;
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

	/// <summary>
	/// These field names are the JSON keys JsonMapper reads.
	/// </summary>
	public struct ResponseParam
	{
		public DateTime serverTime;

		public int serverVersion;

		public int resultCode;
	}
}
