/*
 * Reads a reply with two arrays, drops of RDHTypes.DropData and actResult of RDHTypes.ActResult,
 * next to serverTime, serverVersion and resultCode. The constructor sets resultCode to -1 if the
 * base reports an error. Serialize parses the JSON into a fresh struct that replaces m_param, maps
 * resultCode onto m_result and logs each value, setting m_result to ERROR if any step throws.
 */
using System;

public class RDHDebugBattle_Setact : RDHBase
{
	public RDHDebugBattle_Setact.ResponseParam m_param;

	public RDHDebugBattle_Setact(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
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

	public RDHTypes.DropData[] drops
	{
		get
		{
			return this.m_param.drops;
		}
	}

	public RDHTypes.ActResult[] actResult
	{
		get
		{
			return this.m_param.actResult;
		}
	}

	protected override void Serialize(string json)
	{
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHDebugBattle_Setact.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + ((GameServer.eResult)this.resultCode).ToDebugString());
			// The arrays are concatenated as objects, so these lines show type names rather than
			// their elements.
			global::UnityEngine.Debug.Log("drops : " + this.drops);
			global::UnityEngine.Debug.Log("actResult : " + this.actResult);
		}
		catch (Exception ex)
		{
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			// A throw after ToObject leaves the parsed arrays in m_param.
			this.m_result = GameServer.eResult.ERROR;
		}
	}

	public struct ResponseParam
	{
		public DateTime serverTime;

		public int serverVersion;

		public int resultCode;

		public RDHTypes.DropData[] drops;

		public RDHTypes.ActResult[] actResult;
	}
}
