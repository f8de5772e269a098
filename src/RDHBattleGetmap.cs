/*
 * Parses a map reply: a flat int array mapdata with width w and height h, a backgroundId, and the
 * usual server time, version and result code.
 */
using System;

using UnityEngine;
using LitJson;

public class RDHBattleGetmap : RDHBase
{
	public struct ResponseParam
	{
		public DateTime serverTime;
		public int serverVersion;
		/// <summary>
		/// Parsed as one flat list. Any relation between its length and w and h is left to the code
		/// that reads it.
		/// </summary>
		public int[] mapdata;
		public int h;
		public int backgroundId;
		public int resultCode;
		public int w;
	}

	public RDHBattleGetmap.ResponseParam m_param;

	public RDHBattleGetmap(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (this.IsErrorHappened())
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

	public int[] mapdata
	{
		get
		{
			return this.m_param.mapdata;
		}
	}

	public int h
	{
		get
		{
			return this.m_param.h;
		}
	}

	public int backgroundId
	{
		get
		{
			return this.m_param.backgroundId;
		}
	}

	public int resultCode
	{
		get
		{
			return this.m_param.resultCode;
		}
	}

	public int w
	{
		get
		{
			return this.m_param.w;
		}
	}

	protected override void Serialize(string json)
	{
		this.m_param.resultCode = -1;
		try
		{
			// Assigning the whole struct replaces mapdata, w and h together, so the cells and
			// dimensions on one object always come from the same reply.
			this.m_param = JsonMapper.ToObject<RDHBattleGetmap.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			Debug.Log("serverTime : " + this.serverTime);
			Debug.Log("serverVersion : " + this.serverVersion);
			Debug.Log("mapdata : " + this.mapdata);
			Debug.Log("h : " + this.h);
			Debug.Log("backgroundId : " + this.backgroundId);
			Debug.Log(string.Concat(new object[]
			{
				"resultCode : ",
				this.resultCode.ToString(),
				" ",
				((GameServer.eResult)this.resultCode).ToDebugString()
			}));
			Debug.Log("w : " + this.w);
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
