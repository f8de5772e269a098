/*
 * Wraps the reply that lists like history. Serialize parses the JSON into ResponseParam, turns
 * resultCode into m_result, and logs the fields. The properties read straight from m_param.
 */
using System;

public class RDHLikeGet_List : RDHBase {

	public struct ResponseParam {
		public DateTime serverTime;
		public int serverVersion;
		public RDHTypes.LikeHistory[] likes;
		public int resultCode;
	}
	public ResponseParam m_param;
		
	public RDHLikeGet_List( string rdStr, string netErrorMsg ) : base(rdStr, netErrorMsg)
	{
		if ( IsErrorHappened() )
		{
			m_param.resultCode = -1;
		}
	}
	
	public DateTime serverTime {
		get {
			return m_param.serverTime;
		}
	}
	
	public int serverVersion {
		get {
			return m_param.serverVersion;
		}
	}
	
	public RDHTypes.LikeHistory[] likes {
		get {
			return m_param.likes;
		}
	}
	
	public int resultCode {
		get {
			return m_param.resultCode;
		}
	}
		
	override protected void Serialize( string json )
	{
		m_param.resultCode = -1;
		
		try {
			// The whole struct is replaced at once, so no value from an earlier parse mixes with
			// this one. If a log line after this throws, m_param stays filled while m_result
			// becomes ERROR.
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)resultCode;
			
			UnityEngine.Debug.Log("serverTime : " + serverTime);
			
			UnityEngine.Debug.Log("serverVersion : " + serverVersion);
			
			UnityEngine.Debug.Log("likes : " + likes);
			
			UnityEngine.Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			
		} catch ( Exception e ) {
			UnityEngine.Debug.Log( e.ToString() );
			UnityEngine.Debug.Log( "json:" + json );
			
			m_result = GameServer.eResult.ERROR;
		}
		
	}
}
