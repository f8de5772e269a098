/*
 * Turns a server JSON reply into a ResponseParam struct and copies its resultCode into the
 * inherited m_result. If the base reports an error, the constructor sets resultCode to -1.
 * Serialize also resets resultCode to -1 before parsing, so a reply that fails to parse keeps -1
 * while m_result becomes ERROR.
 */
using System;

public class RDHCoop_BuildingBuild : RDHBase
{
	public RDHCoop_BuildingBuild.ResponseParam m_param;

	public RDHCoop_BuildingBuild(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			this.m_param.resultCode = -1;
		}
	}

	public DateTime serverTime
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

	protected override void Serialize(string json)
	{
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHCoop_BuildingBuild.ResponseParam>(json);
			// The cast accepts any int, including codes with no named eResult member.
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + ((GameServer.eResult)this.resultCode).ToDebugString());
		}
		catch (Exception ex)
		{
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}

	public struct ResponseParam
	{
		public DateTime serverTime;

		public int serverVersion;

		public int resultCode;
	}
}
