/*
 * Parses the reply of the with-level card request into the same four fields as the other
 * commanders replies. It sets m_result from resultCode, and the properties read m_param.
 */
using System;

public class RDHLocal_BattleGetcard_With_Level : RDHBase {

	public struct ResponseParam {
		public DateTime serverTime;
		public RDHTypes.DeckCard[] commanders;
		public int serverVersion;
		public int resultCode;
	}
	public ResponseParam m_param;
		
	/// <summary>
	/// When IsErrorHappened is true, resultCode is forced to -1. Otherwise it stays at the struct
	/// default of 0 until a parse fills m_param.
	/// </summary>
	public RDHLocal_BattleGetcard_With_Level( string rdStr, string netErrorMsg ) : base(rdStr, netErrorMsg)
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
		m_param.resultCode = -1;
		
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)resultCode;
			
			UnityEngine.Debug.Log("serverTime : " + serverTime);
			
			UnityEngine.Debug.Log("commanders : " + commanders);
			
			UnityEngine.Debug.Log("serverVersion : " + serverVersion);
			
			// ToDebugString puts a readable form next to the raw number. If it throws, the catch
			// sets m_result to ERROR even though m_param has already been parsed.
			UnityEngine.Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			
		} catch ( Exception e ) {
			UnityEngine.Debug.Log( e.ToString() );
			UnityEngine.Debug.Log( "json:" + json );
			
			m_result = GameServer.eResult.ERROR;
		}
		
	}
}
