/*
 * Parses the entry-status reply, which adds an int array of entries and an RDHTypes.EntryStatus
 * value to the usual server time, version and result code.
 */
using System;

using UnityEngine;
using LitJson;

public class RDHBattleGetentrystatus : RDHBase
{
	public struct ResponseParam
	{
		public DateTime serverTime;
		/// <summary>
		/// Stays null when the reply has no entries key, and after a network error, since Serialize
		/// then never assigns m_param.
		/// </summary>
		public int[] entries;
		public int serverVersion;
		public int resultCode;
		public RDHTypes.EntryStatus entrystatus;
	}

	public RDHBattleGetentrystatus.ResponseParam m_param;

	public RDHBattleGetentrystatus(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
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

	public int[] entries
	{
		get
		{
			return this.m_param.entries;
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

	public RDHTypes.EntryStatus entrystatus
	{
		get
		{
			return this.m_param.entrystatus;
		}
	}

	protected override void Serialize(string json)
	{
		this.m_param.resultCode = -1;
		try
		{
			this.m_param = JsonMapper.ToObject<RDHBattleGetentrystatus.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			Debug.Log("serverTime : " + this.serverTime);
			// Concatenating an array prints its type name rather than its elements, so this log
			// shows no entry values.
			Debug.Log("entries : " + this.entries);
			Debug.Log("serverVersion : " + this.serverVersion);
			Debug.Log(string.Concat(new object[]
			{
				"resultCode : ",
				this.resultCode.ToString(),
				" ",
				((GameServer.eResult)this.resultCode).ToDebugString()
			}));
			Debug.Log("entrystatus : " + this.entrystatus);
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			Debug.Log("json:" + json);
			this.m_result = GameServer.eResult.ERROR;
		}
	}
}
