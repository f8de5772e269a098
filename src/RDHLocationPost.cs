/*
 * Wraps the reply to a location post. It has the same fields as the like-send reply: serverTime,
 * serverVersion, friendPoint, gainedFriendPoint and resultCode. Serialize fills m_param and sets
 * m_result. The properties read it.
 */
using System;

public class RDHLocationPost : RDHBase {

	public struct ResponseParam {
		public DateTime serverTime;
		public int serverVersion;
		public int friendPoint;
		public int resultCode;
		public int gainedFriendPoint;
	}
	public ResponseParam m_param;
		
	public RDHLocationPost( string rdStr, string netErrorMsg ) : base(rdStr, netErrorMsg)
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
	
	public int friendPoint {
		get {
			return m_param.friendPoint;
		}
	}
	
	public int resultCode {
		get {
			return m_param.resultCode;
		}
	}
	
	public int gainedFriendPoint {
		get {
			return m_param.gainedFriendPoint;
		}
	}
		
	override protected void Serialize( string json )
	{
		m_param.resultCode = -1;
		
		try {
			// Because the struct is replaced in one step, friendPoint and gainedFriendPoint always
			// come from the same reply.
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)resultCode;
			
			UnityEngine.Debug.Log("serverTime : " + serverTime);
			
			UnityEngine.Debug.Log("serverVersion : " + serverVersion);
			
			UnityEngine.Debug.Log("friendPoint : " + friendPoint);
			
			UnityEngine.Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			
			UnityEngine.Debug.Log("gainedFriendPoint : " + gainedFriendPoint);
			
		} catch ( Exception e ) {
			UnityEngine.Debug.Log( e.ToString() );
			UnityEngine.Debug.Log( "json:" + json );
			
			// Only m_result is set here. resultCode keeps the -1 set before the try, unless the
			// failure came after the parse.
			m_result = GameServer.eResult.ERROR;
		}
		
	}
}
