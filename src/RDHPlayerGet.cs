/// <summary>
/// Holds a reply with one RDHTypes.Player value alongside server time and version. Serialize maps
/// the JSON onto m_param, sets m_result from resultCode and logs each field.
/// </summary>
public class RDHPlayerGet : RDHBase
{
	public struct ResponseParam
	{
		public global::System.DateTime serverTime;

		public RDHTypes.Player player;

		public int serverVersion;

		public int resultCode;
	}

	public RDHPlayerGet.ResponseParam m_param;

	public global::System.DateTime serverTime
	{
		get
		{
			return this.m_param.serverTime;
		}
	}

	public RDHTypes.Player player
	{
		get
		{
			return this.m_param.player;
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

	public RDHPlayerGet(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			// Only resultCode is forced here; player and serverTime keep whatever values they
			// currently hold.
			this.m_param.resultCode = -1;
		}
	}

	protected override void Serialize(string json)
	{
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHPlayerGet.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			// What this prints depends on RDHTypes.Player's ToString; a null player prints nothing
			// after the colon.
			global::UnityEngine.Debug.Log("player : " + this.player);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + eResultExtension.ToDebugString((GameServer.eResult)this.resultCode));
		}
		catch (global::System.Exception ex)
		{
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
