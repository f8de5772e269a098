/// <summary>
/// Parses a reply holding only serverTime, serverVersion and resultCode, so its main output is
/// m_result, which Serialize takes from resultCode. On a parse error m_result becomes ERROR and
/// resultCode stays -1. The constructor also forces -1 when RDHBase reports an error.
/// </summary>
public class RDHPlayerChange_Kind : RDHBase
{
	public struct ResponseParam
	{
		public global::System.DateTime serverTime;

		public int serverVersion;

		public int resultCode;
	}

	public RDHPlayerChange_Kind.ResponseParam m_param;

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

	public int resultCode
	{
		get
		{
			return this.m_param.resultCode;
		}
	}

	public RDHPlayerChange_Kind(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			this.m_param.resultCode = -1;
		}
	}

	protected override void Serialize(string json)
	{
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHPlayerChange_Kind.ResponseParam>(json);
			// No check is made here, so m_result can hold any numeric code the server returns,
			// including ones that eResult does not name.
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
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
