/*
 * Wraps the reply to sending a like. Serialize parses the JSON into ResponseParam, sets m_result
 * from resultCode, and logs both friendPoint and gainedFriendPoint. The properties return the
 * stored fields.
 */
using System;

public class RDHLikeSend : RDHBase {

	public struct ResponseParam {
		public DateTime serverTime;
		public int serverVersion;
		public int friendPoint;
		public int resultCode;
		public int gainedFriendPoint;
	}
	public ResponseParam m_param;
		
	public RDHLikeSend( string rdStr, string netErrorMsg ) : base(rdStr, netErrorMsg)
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
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			// The cast keeps the number as it is. A code with no matching eResult member still
			// lands in m_result and is not turned into ERROR; only an exception in this block does
			// that.
			m_result = (GameServer.eResult)resultCode;
			
			UnityEngine.Debug.Log("serverTime : " + serverTime);
			
			UnityEngine.Debug.Log("serverVersion : " + serverVersion);
			
			UnityEngine.Debug.Log("friendPoint : " + friendPoint);
			
			UnityEngine.Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			
			UnityEngine.Debug.Log("gainedFriendPoint : " + gainedFriendPoint);
			
		} catch ( Exception e ) {
			UnityEngine.Debug.Log( e.ToString() );
			UnityEngine.Debug.Log( "json:" + json );
			
			m_result = GameServer.eResult.ERROR;
		}
		
	}
}
