/// <summary>
/// Wraps a server reply that carries lv, exp and lvupRyo. Serialize maps the JSON text onto
/// ResponseParam, copies resultCode into the inherited m_result and logs every field. The read-only
/// properties mirror m_param. The constructor body runs only after RDHBase's constructor returns,
/// and then forces resultCode to -1 if the base reports an error.
/// </summary>
public class RDHMissionClear : RDHBase
{
	public struct ResponseParam
	{
		public global::System.DateTime serverTime;

		public int lv;

		public int serverVersion;

		public int resultCode;

		public int lvupRyo;

		public int exp;
	}

	public RDHMissionClear.ResponseParam m_param;

	public global::System.DateTime serverTime
	{
		get
		{
			return this.m_param.serverTime;
		}
	}

	public int lv
	{
		get
		{
			return this.m_param.lv;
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

	public int lvupRyo
	{
		get
		{
			return this.m_param.lvupRyo;
		}
	}

	public int exp
	{
		get
		{
			return this.m_param.exp;
		}
	}

	public RDHMissionClear(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			this.m_param.resultCode = -1;
		}
	}

	protected override void Serialize(string json)
	{
		// Preset so that when ToObject throws, m_param is never reassigned and resultCode reads -1
		// beside m_result ERROR.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHMissionClear.ResponseParam>(json);
			// An int-to-enum cast is not range checked, so any code that is sent, such as 0 or 42,
			// passes straight into m_result.
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("lv : " + this.lv);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + eResultExtension.ToDebugString((GameServer.eResult)this.resultCode));
			global::UnityEngine.Debug.Log("lvupRyo : " + this.lvupRyo);
			global::UnityEngine.Debug.Log("exp : " + this.exp);
		}
		catch (global::System.Exception ex)
		{
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
