/*
 * Parses a reply carrying serverTime, a commanders card array, serverVersion and resultCode into
 * ResponseParam, and sets m_result from that resultCode. The properties expose the fields of
 * m_param.
 */
using System;

public class RDHLocal_BattleGetcard : RDHBase {

	public struct ResponseParam {
		public DateTime serverTime;
		public RDHTypes.DeckCard[] commanders;
		public int serverVersion;
		public int resultCode;
	}
	public ResponseParam m_param;
		
	public RDHLocal_BattleGetcard( string rdStr, string netErrorMsg ) : base(rdStr, netErrorMsg)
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
	
	public RDHTypes.DeckCard[] commanders {
		get {
			return m_param.commanders;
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
		// Setting -1 first means a parse that throws reports -1 through resultCode, while the
		// catch below reports ERROR through m_result.
		m_param.resultCode = -1;
		
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)resultCode;
			
			UnityEngine.Debug.Log("serverTime : " + serverTime);
			
			UnityEngine.Debug.Log("commanders : " + commanders);
			
			UnityEngine.Debug.Log("serverVersion : " + serverVersion);
			
			UnityEngine.Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			
		} catch ( Exception e ) {
			// The exception and the raw reply text are logged together, so a malformed reply can
			// be matched to the error it caused.
			UnityEngine.Debug.Log( e.ToString() );
			UnityEngine.Debug.Log( "json:" + json );
			
			m_result = GameServer.eResult.ERROR;
		}
		
	}
}
