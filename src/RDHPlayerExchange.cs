/// <summary>
/// Decodes a reply carrying unlimitedRyo, limitedRyo, zeni, kome, time, a nullable ryoLastAddedAt,
/// and server time and version. Serialize maps the JSON onto m_param, sets m_result from resultCode
/// and logs all nine fields. The constructor forces resultCode to -1 when RDHBase reports an error,
/// and the properties expose m_param read-only.
/// </summary>
public class RDHPlayerExchange : RDHBase
{
	public struct ResponseParam
	{
		public int unlimitedRyo;

		public int serverVersion;

		public int time;

		public int limitedRyo;

		public int zeni;

		/// <summary>
		/// Can be null; the getter and the string concatenation below pass the null through without
		/// throwing.
		/// </summary>
		public global::System.Nullable<global::System.DateTime> ryoLastAddedAt;

		public global::System.DateTime serverTime;

		public int resultCode;

		public int kome;
	}

	/// <summary>
	/// A public struct field, so outside code can assign m_param.kome and the kome property will
	/// then report that value.
	/// </summary>
	public RDHPlayerExchange.ResponseParam m_param;

	public int unlimitedRyo
	{
		get
		{
			return this.m_param.unlimitedRyo;
		}
	}

	public int serverVersion
	{
		get
		{
			return this.m_param.serverVersion;
		}
	}

	public int time
	{
		get
		{
			return this.m_param.time;
		}
	}

	public int limitedRyo
	{
		get
		{
			return this.m_param.limitedRyo;
		}
	}

	public int zeni
	{
		get
		{
			return this.m_param.zeni;
		}
	}

	public global::System.Nullable<global::System.DateTime> ryoLastAddedAt
	{
		get
		{
			return this.m_param.ryoLastAddedAt;
		}
	}

	public global::System.DateTime serverTime
	{
		get
		{
			return this.m_param.serverTime;
		}
	}

	public int resultCode
	{
		get
		{
			return this.m_param.resultCode;
		}
	}

	public int kome
	{
		get
		{
			return this.m_param.kome;
		}
	}

	public RDHPlayerExchange(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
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
			this.m_param = JsonMapper.ToObject<RDHPlayerExchange.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("unlimitedRyo : " + this.unlimitedRyo);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("time : " + this.time);
			global::UnityEngine.Debug.Log("limitedRyo : " + this.limitedRyo);
			global::UnityEngine.Debug.Log("zeni : " + this.zeni);
			global::UnityEngine.Debug.Log("ryoLastAddedAt : " + this.ryoLastAddedAt);
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + eResultExtension.ToDebugString((GameServer.eResult)this.resultCode));
			global::UnityEngine.Debug.Log("kome : " + this.kome);
		}
		catch (global::System.Exception ex)
		{
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			// Set here as well as when resultCode is read, so a failure anywhere in the try block,
			// including the logging, ends as ERROR.
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
