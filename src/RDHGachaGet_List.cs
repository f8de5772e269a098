/*
 * Parses the gacha list reply, which holds the gachas together with bannerNum and bannerABVer.
 * Serialize maps the JSON into ResponseParam with JsonMapper and sets m_result from resultCode. If
 * the JSON cannot be mapped, m_result is ERROR and resultCode stays -1.
 */
using System;

/// <summary>
/// Typed reply for the gacha list shown in the shop, with the banner count and banner bundle version.
/// </summary>
public class RDHGachaGet_List : RDHBase
{
	public RDHGachaGet_List.ResponseParam m_param;

	public RDHGachaGet_List(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			// Uses the same -1 resultCode for a transport error as for an unparsable reply.
			this.m_param.resultCode = -1;
		}
	}

	public RDHTypes.Gacha[] gachas
	{
		get
		{
			return this.m_param.gachas;
		}
	}

	public int bannerNum
	{
		get
		{
			return this.m_param.bannerNum;
		}
	}

	public int bannerABVer
	{
		get
		{
			return this.m_param.bannerABVer;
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
		// Set first so that an exception in ToObject, which skips the assignment, leaves -1.
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHGachaGet_List.ResponseParam>(json);
			// After a successful parse, the server's code is passed on as m_result.
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("gachas : " + this.gachas);
			global::UnityEngine.Debug.Log("bannerNum : " + this.bannerNum);
			global::UnityEngine.Debug.Log("bannerABVer : " + this.bannerABVer);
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

	/// <summary>
	/// JsonMapper matches these fields to the JSON keys by name, including bannerNum and
	/// bannerABVer.
	/// </summary>
	public struct ResponseParam
	{
		public RDHTypes.Gacha[] gachas;

		public int bannerNum;

		public int bannerABVer;

		public DateTime serverTime;

		public int serverVersion;

		public int resultCode;
	}
}
