/*
 * Reads a JSON reply holding a message string, the server time and version and a result code into
 * ResponseParam and exposes each through a property. Serialize presets resultCode to -1, parses
 * with LitJson, copies resultCode into m_result and logs the fields, switching m_result to ERROR
 * if anything throws.
 */
using System;
using static GameServer;
using Debug = UnityEngine.Debug;
using LitJson;
using RDHTypes;
using UnityEngine;

public class RDHSampleEcho_Message : RDHBase
{
	public struct ResponseParam
	{
		public string message;
		public System.DateTime serverTime;
		public int serverVersion;
		public int resultCode;
	}
	
	public ResponseParam	m_param;

	public	RDHSampleEcho_Message( string rdStr, string netErrorMsg ) : base( rdStr, netErrorMsg )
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

			// A null message logs as an empty string after the label.
			Debug.Log("message : " + message);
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





	/// <summary>
	/// Null if the parse failed or no message key came back.
	/// </summary>
	public string message
	{

		get	
		{
			return m_param.message;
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
