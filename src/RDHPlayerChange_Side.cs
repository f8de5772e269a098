/// <summary>
/// Parses a reply reporting limitedRyo, unlimitedRyo and a nullable ryoLastAddedAt, with server
/// time and version. Serialize maps the JSON onto m_param, takes m_result from resultCode and logs
/// each field. The properties return m_param's values.
/// </summary>
public class RDHPlayerChange_Side : RDHBase
{
	public struct ResponseParam
	{
		public global::System.DateTime serverTime;

		public int limitedRyo;

		public int resultCode;

		public int serverVersion;

		public int unlimitedRyo;

		/// <summary>
		/// Nullable, so it can hold no value; reading .Value in that state throws
		/// InvalidOperationException.
		/// </summary>
		public global::System.Nullable<global::System.DateTime> ryoLastAddedAt;
	}

	public RDHPlayerChange_Side.ResponseParam m_param;

	public global::System.DateTime serverTime
	{
		get
		{
			return this.m_param.serverTime;
		}
	}

	public int limitedRyo
	{
		get
		{
			return this.m_param.limitedRyo;
		}
	}

	public int resultCode
	{
		get
		{
			return this.m_param.resultCode;
		}
	}

	public int serverVersion
	{
		get
		{
			return this.m_param.serverVersion;
		}
	}

	public int unlimitedRyo
	{
		get
		{
			return this.m_param.unlimitedRyo;
		}
	}

	public global::System.Nullable<global::System.DateTime> ryoLastAddedAt
	{
		get
		{
			return this.m_param.ryoLastAddedAt;
		}
	}

	public RDHPlayerChange_Side(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			// Leaves m_result unchanged; only the struct's code is forced.
			this.m_param.resultCode = -1;
		}
	}

	protected override void Serialize(string json)
	{
		// Set first so that, if parsing throws, this reply reports -1 rather than a stale code or
		// the default 0.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHPlayerChange_Side.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("limitedRyo : " + this.limitedRyo);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + eResultExtension.ToDebugString((GameServer.eResult)this.resultCode));
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("unlimitedRyo : " + this.unlimitedRyo);
			// A null ryoLastAddedAt joins as an empty string, so the line reads just
			// "ryoLastAddedAt : ".
			global::UnityEngine.Debug.Log("ryoLastAddedAt : " + this.ryoLastAddedAt);
		}
		catch (global::System.Exception ex)
		{
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
