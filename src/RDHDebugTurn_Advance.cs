/*
 * Reads a reply holding next_turn_date, turn and finish as well as serverTime, serverVersion and
 * resultCode. An error reported by the base during construction sets resultCode to -1. Serialize
 * resets that code, replaces m_param with the parsed struct, casts resultCode into m_result and
 * logs all six fields. Any exception is logged with the JSON and sets m_result to ERROR.
 */
using System;

public class RDHDebugTurn_Advance : RDHBase
{
	public RDHDebugTurn_Advance.ResponseParam m_param;

	public RDHDebugTurn_Advance(string rdStr, string netErrorMsg) : base(rdStr, netErrorMsg)
	{
		if (base.IsErrorHappened())
		{
			this.m_param.resultCode = -1;
		}
	}

	public DateTime next_turn_date
	{
		get
		{
			return this.m_param.next_turn_date;
		}
	}

	public DateTime serverTime
	{
		get
		{
			return this.m_param.serverTime;
		}
	}

	public int turn
	{
		get
		{
			return this.m_param.turn;
		}
	}

	public int finish
	{
		get
		{
			return this.m_param.finish;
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
			// One assignment swaps every field at once, so after a successful parse m_param never
			// mixes this reply with an earlier one.
			this.m_param = JsonMapper.ToObject<RDHDebugTurn_Advance.ResponseParam>(json);
			this.m_result = (GameServer.eResult)this.resultCode;
			global::UnityEngine.Debug.Log("next_turn_date : " + this.next_turn_date);
			global::UnityEngine.Debug.Log("serverTime : " + this.serverTime);
			global::UnityEngine.Debug.Log("turn : " + this.turn);
			global::UnityEngine.Debug.Log("finish : " + this.finish);
			global::UnityEngine.Debug.Log("serverVersion : " + this.serverVersion);
			global::UnityEngine.Debug.Log("resultCode : " + this.resultCode + " " + ((GameServer.eResult)this.resultCode).ToDebugString());
		}
		catch (Exception ex)
		{
			global::UnityEngine.Debug.Log(ex.ToString());
			global::UnityEngine.Debug.Log("json:" + json);
			// m_param keeps the parsed values if only a log call threw.
			this.m_result = GameServer.eResult.ERROR;
		}
	}

	public struct ResponseParam
	{
		public DateTime next_turn_date;

		public DateTime serverTime;

		public int turn;

		public int finish;

		public int serverVersion;

		public int resultCode;
	}
}
