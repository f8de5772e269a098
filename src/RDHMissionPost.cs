/// <summary>
/// Reads a reply giving friendPoint and gainedFriendPoint plus server time and version. The JSON is
/// mapped onto ResponseParam, resultCode is copied into m_result and each field is logged. If
/// mapping fails, the exception and the raw JSON are logged and m_result becomes ERROR.
/// </summary>
public class RDHMissionPost : RDHBase
{
	public struct ResponseParam
	{
		public global::System.DateTime serverTime;

		public int serverVersion;

		public int friendPoint;

		public int resultCode;

		public int gainedFriendPoint;
	}

	public RDHMissionPost.ResponseParam m_param;

	public global::System.DateTime serverTime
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

	public int friendPoint
	{
		get
		{
			return this.m_param.friendPoint;
		}
	}

	public int resultCode
	{
		get
		{
			return this.m_param.resultCode;
		}
	}

	public int gainedFriendPoint
	{
		get
		{
			return this.m_param.gainedFriendPoint;
		}
	}

	public RDHMissionPost(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			// Runs after the base constructor has finished, so it replaces any resultCode set
			// during base construction.
			this.m_param.resultCode = -1;
		}
	}

	protected override void Serialize(string json)
	{
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHMissionPost.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("friendPoint : " + this.friendPoint);
			// ToDebugString receives the same cast value as m_result, so the line shows the raw
			// number and its text side by side.
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + eResultExtension.ToDebugString((GameServer.eResult)this.resultCode));
			global::UnityEngine.Debug.Log("gainedFriendPoint : " + this.gainedFriendPoint);
		}
		catch (global::System.Exception ex)
		{
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
