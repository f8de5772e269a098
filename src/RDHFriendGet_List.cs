/*
 * Parses the friend-list reply. Serialize turns the JSON into ResponseParam through JsonMapper and
 * copies its resultCode into m_result. The properties then expose the parsed fields. A reply that
 * fails in transport or in parsing reports a resultCode of -1.
 */
using System;

/// <summary>
/// Typed reply for the friend list: every friendship of the player, whatever its state.
/// </summary>
public class RDHFriendGet_List : RDHBase
{
	public RDHFriendGet_List.ResponseParam m_param;

	public RDHFriendGet_List(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			// Marks a network failure with the same -1 a failed parse leaves.
			this.m_param.resultCode = -1;
		}
	}

	public RDHTypes.Friendship[] friendships
	{
		get
		{
			return this.m_param.friendships;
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
		// This -1 remains when ToObject throws, because the assignment below never happens.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHFriendGet_List.ResponseParam>(json);
			// The cast takes the server's code as the result of the call, so a non-success code is
			// passed on to callers unchanged.
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("friendships : " + this.friendships);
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
	/// JsonMapper fills these fields by their names, so renaming one breaks the mapping to the
	/// reply.
	/// </summary>
	public struct ResponseParam
	{
		public RDHTypes.Friendship[] friendships;

		public DateTime serverTime;

		public int serverVersion;

		public int resultCode;
	}
}
