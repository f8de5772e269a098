/*
 * Wraps a server response about a location treasure box. The overridden Serialize parses the JSON
 * text into a ResponseParam struct and maps its integer result code onto the base class's
 * m_result. The read-only properties just read fields of that struct. A parse exception is logged
 * and turns into an ERROR result instead of propagating.
 */
using UnityEngine;
using System;

// RestKitDLL 参照
// json参照


/// <summary>
/// 位置保管宝箱
/// </summary>
public class RDHLocationTreasurebox : RDHBase
{
	/// <summary>
	/// 地点情報
	/// </summary>
	public ResponseParam m_param;

	public RDHLocationTreasurebox(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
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

	public RDHTypes.LocationTreasureBox treasurebox
	{
		get
		{
			return this.m_param.treasurebox;
		}
	}

	/// <summary>
	/// JSONのデシリアライズ
	/// </summary>
	/// <param name="json"></param>
	protected override void Serialize(string json)
	{
		// Set before parsing so that if ToObject throws, m_param is never replaced and resultCode
		// keeps reading -1.
		this.m_param.resultCode = -1;

		try
		{
			this.m_param = JsonMapper.ToObject<ResponseParam>(json);
			// A direct cast, so the server's code numbers must line up with the eResult values.
			this.m_result = (GameServer.eResult)this.resultCode;
			Debug.Log("serverTime : " + this.serverTime);
			Debug.Log("serverVersion : " + this.serverVersion);
			Debug.Log("resultCode : " + this.resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			Debug.Log("treasurebox : " + this.treasurebox);
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
			Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}
	/// <summary>
	/// JsonMapper fills these fields from the JSON.
	/// </summary>
	public struct ResponseParam
	{
		public DateTime serverTime;
		public int serverVersion;
		public int resultCode;
		public RDHTypes.LocationTreasureBox treasurebox;
	}
}
