/*
 * Parses a JSON reply that carries only the server time, server version and a result code,
 * exposing each through a property. Serialize presets resultCode to -1, replaces m_param with the
 * LitJson result, copies resultCode into m_result and logs the three fields; any exception logs
 * the raw JSON and sets ERROR.
 */
using System;
using static GameServer;
using Debug = UnityEngine.Debug;
using LitJson;
using RDHTypes;
using UnityEngine;

public class RDHSearchAbort : RDHBase
{
	public struct ResponseParam
	{
		public System.DateTime serverTime;
		public int serverVersion;
		public int resultCode;
	}
	
	public ResponseParam	m_param;

	public	RDHSearchAbort( string rdStr, string netErrorMsg ) : base( rdStr, netErrorMsg )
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
			// With no payload, this result is the only outcome the reply reports.
			this.m_result = (GameServer.eResult)(resultCode);

			Debug.Log("serverTime : " + serverTime);
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("resultCode : " + resultCode + " " + ((eResult)resultCode).ToDebugString());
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

	public int serverVersion
	{

		get	
		{
			return m_param.serverVersion;
		}
	}

	public int resultCode
	{

		get	
		{
			return m_param.resultCode;
		}
	}


}
