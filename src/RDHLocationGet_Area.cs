/*
 * Wraps the reply that reports the current area: code, name, id, last check-in time and movement.
 * Serialize parses it into ResponseParam, sets m_result from resultCode, and logs each field. The
 * properties expose them.
 */
using System;

public class RDHLocationGet_Area : RDHBase {

	public struct ResponseParam {
		public int serverVersion;
		public int areaCode;
		public string areaName;
		public int areaId;
		/// <summary>
		/// Unlike serverTime, this field is nullable. A null value logs as "lastCheckinAt : " with
		/// nothing after it.
		/// </summary>
		public DateTime? lastCheckinAt;
		public int movement;
		public int resultCode;
		public DateTime serverTime;
	}
	public ResponseParam m_param;
		
	public RDHLocationGet_Area( string rdStr, string netErrorMsg ) : base(rdStr, netErrorMsg)
	{
		if ( IsErrorHappened() )
		{
			m_param.resultCode = -1;
		}
	}
	
	public int serverVersion {
		get {
			return m_param.serverVersion;
		}
	}
	
	public int areaCode {
		get {
			return m_param.areaCode;
		}
	}
	
	public string areaName {
		get {
			return m_param.areaName;
		}
	}
	
	public int areaId {
		get {
			return m_param.areaId;
		}
	}
	
	public DateTime? lastCheckinAt {
		get {
			return m_param.lastCheckinAt;
		}
	}
	
	public int movement {
		get {
			return m_param.movement;
		}
	}
	
	public int resultCode {
		get {
			return m_param.resultCode;
		}
	}
	
	public DateTime serverTime {
		get {
			return m_param.serverTime;
		}
	}
		
	override protected void Serialize( string json )
	{
		// This is preset so that a parse failure shows up as resultCode -1 as well as m_result
		// ERROR.
		m_param.resultCode = -1;
		
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			// The struct is copied in whole, so every property reflects only this reply.
			m_result = (GameServer.eResult)resultCode;
			
			UnityEngine.Debug.Log("serverVersion : " + serverVersion);
			
			UnityEngine.Debug.Log("areaCode : " + areaCode);
			
			UnityEngine.Debug.Log("areaName : " + areaName);
			
			UnityEngine.Debug.Log("areaId : " + areaId);
			
			UnityEngine.Debug.Log("lastCheckinAt : " + lastCheckinAt);
			
			UnityEngine.Debug.Log("movement : " + movement);
			
			UnityEngine.Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			
			UnityEngine.Debug.Log("serverTime : " + serverTime);
			
		} catch ( Exception e ) {
			UnityEngine.Debug.Log( e.ToString() );
			UnityEngine.Debug.Log( "json:" + json );
			
			m_result = GameServer.eResult.ERROR;
		}
		
	}
}
