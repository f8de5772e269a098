/// <summary>
/// Holds a reply with two int arrays, specialityIds and friendSpecialityIds, plus server time and
/// version. Serialize maps the JSON onto m_param, sets m_result from resultCode and logs each
/// field. The getters return m_param's values directly.
/// </summary>
public class RDHPlayerGet_Specialities : RDHBase
{
	public struct ResponseParam
	{
		public int[] specialityIds;

		public global::System.DateTime serverTime;

		public int serverVersion;

		public int[] friendSpecialityIds;

		public int resultCode;
	}

	public RDHPlayerGet_Specialities.ResponseParam m_param;

	public int[] specialityIds
	{
		get
		{
			return this.m_param.specialityIds;
		}
	}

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

	public int[] friendSpecialityIds
	{
		get
		{
			return this.m_param.friendSpecialityIds;
		}
	}

	public int resultCode
	{
		get
		{
			return this.m_param.resultCode;
		}
	}

	public RDHPlayerGet_Specialities(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			this.m_param.resultCode = -1;
		}
	}

	protected override void Serialize(string json)
	{
		// If ToObject throws, both arrays keep their previous values, which on a fresh instance
		// are null.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHPlayerGet_Specialities.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			// Arrays log only their type name, so neither list's ids appear in these lines.
			global::UnityEngine.Debug.Log("specialityIds : " + this.specialityIds);
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("friendSpecialityIds : " + this.friendSpecialityIds);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + eResultExtension.ToDebugString((GameServer.eResult)this.resultCode));
		}
		catch (global::System.Exception ex)
		{
			// Reached by a mapping failure or by any throw in the logging, including one from
			// ToDebugString.
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
