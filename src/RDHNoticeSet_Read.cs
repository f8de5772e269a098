/// <summary>
/// Holds a reply whose payload is an array of RDHTypes.PresentBox entries named
/// players_present_box_entries, plus server time and version. Serialize maps the JSON onto m_param,
/// takes m_result from resultCode and logs each field. On any exception it logs the error and sets
/// m_result to ERROR.
/// </summary>
public class RDHNoticeSet_Read : RDHBase
{
	public struct ResponseParam
	{
		public global::System.DateTime serverTime;

		public int serverVersion;

		public RDHTypes.PresentBox[] players_present_box_entries;

		public int resultCode;
	}

	public RDHNoticeSet_Read.ResponseParam m_param;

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

	/// <summary>
	/// Hands out the array reference from m_param, so sorting or editing it changes the stored
	/// reply too.
	/// </summary>
	public RDHTypes.PresentBox[] players_present_box_entries
	{
		get
		{
			return this.m_param.players_present_box_entries;
		}
	}

	public int resultCode
	{
		get
		{
			return this.m_param.resultCode;
		}
	}

	public RDHNoticeSet_Read(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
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
			// If the JSON is malformed this throws, which skips every log line below and jumps to
			// the catch.
			this.m_param = JsonMapper.ToObject<RDHNoticeSet_Read.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("players_present_box_entries : " + this.players_present_box_entries);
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
