/*
 * Parses a JSON reply holding the server time and version, a PresentBox array and a result code,
 * exposing each through a read-only property. Serialize presets resultCode to -1, replaces m_param
 * with the LitJson result, mirrors resultCode into m_result and logs the fields, falling back to
 * an ERROR result on any exception.
 */
using System;
using static GameServer;
using Debug = UnityEngine.Debug;
using LitJson;
using RDHTypes;
using UnityEngine;

public class RDHPromotionEnter_Code : RDHBase
{
	public struct ResponseParam
	{
		public System.DateTime serverTime;
		public int serverVersion;
		public RDHTypes.PresentBox[] players_present_box_entries;
		public int resultCode;
	}
	
	public ResponseParam	m_param;

	public	RDHPromotionEnter_Code( string rdStr, string netErrorMsg ) : base( rdStr, netErrorMsg )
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
			// A reply with no resultCode key yields 0 here because the new struct replaced the -1
			// preset.
			this.m_result = (GameServer.eResult)(resultCode);

			Debug.Log("serverTime : " + serverTime);
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("players_present_box_entries : " + players_present_box_entries);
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

	/// <summary>
	/// Null when the parse failed or the key was absent.
	/// </summary>
	public RDHTypes.PresentBox[] players_present_box_entries
	{

		get	
		{
			return m_param.players_present_box_entries;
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
