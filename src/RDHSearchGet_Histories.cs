/*
 * Parses a JSON reply with a SearchHistory array, the server time and version and a result code,
 * and exposes each through a read-only property. Serialize presets resultCode to -1, fills m_param
 * from LitJson, copies resultCode into m_result and logs the fields, setting ERROR if an exception
 * is caught.
 */
using System;
using static GameServer;
using Debug = UnityEngine.Debug;
using LitJson;
using RDHTypes;
using UnityEngine;

public class RDHSearchGet_Histories : RDHBase
{
	public struct ResponseParam
	{
		public System.DateTime serverTime;
		public int serverVersion;
		public int resultCode;
		public RDHTypes.SearchHistory[] histories;
	}
	
	public ResponseParam	m_param;

	public	RDHSearchGet_Histories( string rdStr, string netErrorMsg ) : base( rdStr, netErrorMsg )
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
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("resultCode : " + resultCode + " " + ((eResult)resultCode).ToDebugString());
			// Logs the array's type name, not the histories.
			Debug.Log("histories : " + histories);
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

	/// <summary>
	/// Returns the array held in m_param itself, so edits to its elements show through later reads.
	/// </summary>
	public RDHTypes.SearchHistory[] histories
	{

		get	
		{
			return m_param.histories;
		}
	}


}
