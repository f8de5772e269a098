/// <summary>
/// Decodes a reply reporting gainedRyo, gainedKome, gainedZeni, a commander card array and several
/// ids, together with server time and version. Serialize copies the parsed struct into m_param,
/// derives m_result from its resultCode and logs all eleven fields in the struct's order. The
/// properties are plain read-only views of m_param. The constructor marks resultCode as -1 when
/// RDHBase reports an error.
/// </summary>
public class RDHMissionGetreward : RDHBase
{
	public struct ResponseParam
	{
		public int bgId;

		public int serverVersion;

		public int gainedRyo;

		public RDHTypes.DeckCard[] commander;

		public int gainedKome;

		public int buildingId;

		public int gainedZeni;

		public int cardId;

		public int resultCode;

		public int effectId;

		public global::System.DateTime serverTime;
	}

	/// <summary>
	/// Public and mutable, so a caller can write fields directly and the properties below will then
	/// return the written values.
	/// </summary>
	public RDHMissionGetreward.ResponseParam m_param;

	public int bgId
	{
		get
		{
			return this.m_param.bgId;
		}
	}

	public int serverVersion
	{
		get
		{
			return this.m_param.serverVersion;
		}
	}

	public int gainedRyo
	{
		get
		{
			return this.m_param.gainedRyo;
		}
	}

	public RDHTypes.DeckCard[] commander
	{
		get
		{
			return this.m_param.commander;
		}
	}

	public int gainedKome
	{
		get
		{
			return this.m_param.gainedKome;
		}
	}

	public int buildingId
	{
		get
		{
			return this.m_param.buildingId;
		}
	}

	public int gainedZeni
	{
		get
		{
			return this.m_param.gainedZeni;
		}
	}

	public int cardId
	{
		get
		{
			return this.m_param.cardId;
		}
	}

	public int resultCode
	{
		get
		{
			return this.m_param.resultCode;
		}
	}

	public int effectId
	{
		get
		{
			return this.m_param.effectId;
		}
	}

	public global::System.DateTime serverTime
	{
		get
		{
			return this.m_param.serverTime;
		}
	}

	public RDHMissionGetreward(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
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
			this.m_param = JsonMapper.ToObject<RDHMissionGetreward.ResponseParam>(json);
			// m_result now holds the server's code. If any log line below throws, the catch
			// replaces it with ERROR while m_param keeps the parsed data.
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("bgId : " + this.bgId);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("gainedRyo : " + this.gainedRyo);
			// commander is an array, so only its type name appears in the log, or nothing after
			// the colon when it is null.
			global::UnityEngine.Debug.Log("commander : " + this.commander);
			global::UnityEngine.Debug.Log("gainedKome : " + this.gainedKome);
			global::UnityEngine.Debug.Log("buildingId : " + this.buildingId);
			global::UnityEngine.Debug.Log("gainedZeni : " + this.gainedZeni);
			global::UnityEngine.Debug.Log("cardId : " + this.cardId);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + eResultExtension.ToDebugString((GameServer.eResult)this.resultCode));
			global::UnityEngine.Debug.Log("effectId : " + this.effectId);
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
		}
		catch (global::System.Exception ex)
		{
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
