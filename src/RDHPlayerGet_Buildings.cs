/// <summary>
/// Holds a reply listing building ids as an int array, with server time and version. Serialize maps
/// the JSON onto m_param, takes m_result from resultCode and logs each field. On failure it logs
/// the error and sets m_result to ERROR.
/// </summary>
public class RDHPlayerGet_Buildings : RDHBase
{
	public struct ResponseParam
	{
		public global::System.DateTime serverTime;

		public int serverVersion;

		public int resultCode;

		public int[] buildingIds;
	}

	public RDHPlayerGet_Buildings.ResponseParam m_param;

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

	public int[] buildingIds
	{
		get
		{
			// The int[] returned is the one inside m_param, so writing to it alters the stored
			// list.
			return this.m_param.buildingIds;
		}
	}

	public RDHPlayerGet_Buildings(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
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
			this.m_param = JsonMapper.ToObject<RDHPlayerGet_Buildings.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + eResultExtension.ToDebugString((GameServer.eResult)this.resultCode));
			// Logged as "buildingIds : System.Int32[]" when present, since arrays do not print
			// their elements.
			global::UnityEngine.Debug.Log("buildingIds : " + this.buildingIds);
		}
		catch (global::System.Exception ex)
		{
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
