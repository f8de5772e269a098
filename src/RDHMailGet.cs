/*
 * Wraps the reply to fetching one mail: body text, side, battleFieldId and the status fields.
 * Serialize parses them into m_param, sets m_result from resultCode, and logs them. The properties
 * hand them out unchanged.
 */
using System;

public class RDHMailGet : RDHBase {

	public struct ResponseParam {
		public string body;
		public DateTime serverTime;
		public int side;
		public int serverVersion;
		public int battleFieldId;
		public int resultCode;
	}
	public ResponseParam m_param;
		
	public RDHMailGet( string rdStr, string netErrorMsg ) : base(rdStr, netErrorMsg)
	{
		if ( IsErrorHappened() )
		{
			m_param.resultCode = -1;
		}
	}
	
	public string body {
		get {
			return m_param.body;
		}
	}
	
	public DateTime serverTime {
		get {
			return m_param.serverTime;
		}
	}
	
	public int side {
		get {
			return m_param.side;
		}
	}
	
	public int serverVersion {
		get {
			return m_param.serverVersion;
		}
	}
	
	public int battleFieldId {
		get {
			return m_param.battleFieldId;
		}
	}
	
	public int resultCode {
		get {
			return m_param.resultCode;
		}
	}
		
	override protected void Serialize( string json )
	{
		// The preset -1 is what resultCode reports when the JSON cannot be mapped into
		// ResponseParam.
		m_param.resultCode = -1;
		
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)resultCode;
			
			// The body is logged in full, and a null body logs as empty text.
			UnityEngine.Debug.Log("body : " + body);
			
			UnityEngine.Debug.Log("serverTime : " + serverTime);
			
			UnityEngine.Debug.Log("side : " + side);
			
			UnityEngine.Debug.Log("serverVersion : " + serverVersion);
			
			UnityEngine.Debug.Log("battleFieldId : " + battleFieldId);
			
			UnityEngine.Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			
		} catch ( Exception e ) {
			UnityEngine.Debug.Log( e.ToString() );
			UnityEngine.Debug.Log( "json:" + json );
			
			m_result = GameServer.eResult.ERROR;
		}
		
	}
}
