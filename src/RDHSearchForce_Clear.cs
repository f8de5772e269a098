/*
 * Converts a JSON reply into a struct with a SearchResultData object, limited and unlimited ryo
 * amounts, a nullable ryoLastAddedAt time, the server time and version and a result code, and
 * exposes each through a getter. Construction runs through RDHBase, with resultCode set to -1 if
 * IsErrorHappened reports an error. Serialize assigns the parsed struct, mirrors resultCode into
 * m_result as an eResult and logs each field, or logs the raw JSON and records ERROR on an
 * exception.
 */
using System;
using static GameServer;
using Debug = UnityEngine.Debug;
using LitJson;
using RDHTypes;
using UnityEngine;

public class RDHSearchForce_Clear : RDHBase
{
	public struct ResponseParam
	{
		public RDHTypes.SearchResultData resultData;
		public System.DateTime serverTime;
		public int limitedRyo;
		public int resultCode;
		public int serverVersion;
		public int unlimitedRyo;
		public System.Nullable<System.DateTime> ryoLastAddedAt;
	}
	
	public ResponseParam	m_param;

	public	RDHSearchForce_Clear( string rdStr, string netErrorMsg ) : base( rdStr, netErrorMsg )
	{
		if( IsErrorHappened() )
		{
			// in case of failure, just set error-code
			this.m_param.resultCode = -1;
		}
	}

	protected override void Serialize( string json )
	{
		// Only kept when ToObject throws, since the next assignment overwrites the whole struct.
		m_param.resultCode = -1;

		try
		{
			this.m_param = JsonMapper.ToObject<ResponseParam>(json);
			this.m_result = (GameServer.eResult)(resultCode);

			Debug.Log("resultData : " + resultData);
			Debug.Log("serverTime : " + serverTime);
			Debug.Log("limitedRyo : " + limitedRyo);
			Debug.Log("resultCode : " + resultCode + " " + ((eResult)resultCode).ToDebugString());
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





	public RDHTypes.SearchResultData resultData
	{

		get	
		{
			return m_param.resultData;
		}
	}

	public System.DateTime serverTime
	{

		get	
		{
			return m_param.serverTime;
		}
	}

	public int limitedRyo
	{

		get	
		{
			return m_param.limitedRyo;
		}
	}

	public int resultCode
	{

		get	
		{
			return m_param.resultCode;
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

	/// <summary>
	/// HasValue is false unless the reply supplied a time.
	/// </summary>
	public System.Nullable<System.DateTime> ryoLastAddedAt
	{

		get	
		{
			return m_param.ryoLastAddedAt;
		}
	}


}
