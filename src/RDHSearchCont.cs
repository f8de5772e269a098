/*
 * Parses a JSON reply with a SearchScheduleData object, limited and unlimited ryo amounts, a
 * nullable ryoLastAddedAt time, the server time and version and a result code, exposing each
 * through a read-only property. RDHBase gets rdStr and netErrorMsg first, and a reported error
 * sets resultCode to -1. Serialize swaps in the LitJson result, copies resultCode into m_result
 * and logs every field, recording ERROR when an exception is caught.
 */
using System;
using static GameServer;
using Debug = UnityEngine.Debug;
using LitJson;
using RDHTypes;
using UnityEngine;

public class RDHSearchCont : RDHBase
{
	public struct ResponseParam
	{
		public System.DateTime serverTime;
		public int resultCode;
		public int limitedRyo;
		public RDHTypes.SearchScheduleData startResult;
		public int serverVersion;
		public int unlimitedRyo;
		/// <summary>
		/// When it has no value it logs as an empty string, since a null Nullable concatenates to
		/// nothing.
		/// </summary>
		public System.Nullable<System.DateTime> ryoLastAddedAt;
	}
	
	public ResponseParam	m_param;

	public	RDHSearchCont( string rdStr, string netErrorMsg ) : base( rdStr, netErrorMsg )
	{
		if( IsErrorHappened() )
		{
			// in case of failure, just set error-code
			this.m_param.resultCode = -1;
		}
	}

	protected override void Serialize( string json )
	{
		m_param.resultCode = -1;

		try
		{
			this.m_param = JsonMapper.ToObject<ResponseParam>(json);
			this.m_result = (GameServer.eResult)(resultCode);

			Debug.Log("serverTime : " + serverTime);
			Debug.Log("resultCode : " + resultCode + " " + ((eResult)resultCode).ToDebugString());
			Debug.Log("limitedRyo : " + limitedRyo);
			Debug.Log("startResult : " + startResult);
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("unlimitedRyo : " + unlimitedRyo);
			Debug.Log("ryoLastAddedAt : " + ryoLastAddedAt);
		}
		catch( Exception e )
		{
			Debug.Log(e.ToString());
			Debug.Log( "json:" + json );
			this.m_result = GameServer.eResult.ERROR;
		}
	}





	public System.DateTime serverTime
	{

		get	
		{
			return m_param.serverTime;
		}
	}

	public int resultCode
	{

		get	
		{
			return m_param.resultCode;
		}
	}

	public int limitedRyo
	{

		get	
		{
			return m_param.limitedRyo;
		}
	}

	/// <summary>
	/// Null if m_param was never filled or the key was missing.
	/// </summary>
	public RDHTypes.SearchScheduleData startResult
	{

		get	
		{
			return m_param.startResult;
		}
	}

	public int serverVersion
	{

		get	
		{
			return m_param.serverVersion;
		}
	}

	public int unlimitedRyo
	{

		get	
		{
			return m_param.unlimitedRyo;
		}
	}

	public System.Nullable<System.DateTime> ryoLastAddedAt
	{

		get	
		{
			return m_param.ryoLastAddedAt;
		}
	}


}
