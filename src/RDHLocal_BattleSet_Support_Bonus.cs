/*
 * Parses a reply that carries only serverTime, serverVersion and resultCode. m_result, taken from
 * resultCode, is the only outcome it reports.
 */
using System;

public class RDHLocal_BattleSet_Support_Bonus : RDHBase {

	public struct ResponseParam {
		public DateTime serverTime;
		public int serverVersion;
		public int resultCode;
	}
	public ResponseParam m_param;
		
	public RDHLocal_BattleSet_Support_Bonus( string rdStr, string netErrorMsg ) : base(rdStr, netErrorMsg)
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
	
	public int resultCode {
		get {
			return m_param.resultCode;
		}
	}
		
	override protected void Serialize( string json )
	{
		// With -1 set here, a reply that cannot be mapped leaves resultCode at -1 and
		// serverVersion at whatever m_param held before.
		m_param.resultCode = -1;
		
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)resultCode;
			
			UnityEngine.Debug.Log("serverTime : " + serverTime);
			
			UnityEngine.Debug.Log("serverVersion : " + serverVersion);
			
			UnityEngine.Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			
		} catch ( Exception e ) {
			UnityEngine.Debug.Log( e.ToString() );
			UnityEngine.Debug.Log( "json:" + json );
			
			m_result = GameServer.eResult.ERROR;
		}
		
	}
}
