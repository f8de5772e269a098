/*
 * Wraps the reply that returns a commanders card array, here under the battlecard name. Serialize
 * fills m_param from the JSON and sets m_result from resultCode. A base-reported error leaves
 * resultCode at -1.
 */
using System;

public class RDHLocal_BattleGetbattlecard : RDHBase {

	public struct ResponseParam {
		public DateTime serverTime;
		public RDHTypes.DeckCard[] commanders;
		public int serverVersion;
		public int resultCode;
	}
	public ResponseParam m_param;
		
	public RDHLocal_BattleGetbattlecard( string rdStr, string netErrorMsg ) : base(rdStr, netErrorMsg)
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
	
	/// <summary>
	/// This returns the array held in m_param, not a copy, so a caller that edits its items changes
	/// the parsed reply for every other reader.
	/// </summary>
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
			
			// Only the array's type name reaches the log, not the cards.
			UnityEngine.Debug.Log("commanders : " + commanders);
			
			UnityEngine.Debug.Log("serverVersion : " + serverVersion);
			
			UnityEngine.Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			
		} catch ( Exception e ) {
			UnityEngine.Debug.Log( e.ToString() );
			UnityEngine.Debug.Log( "json:" + json );
			
			m_result = GameServer.eResult.ERROR;
		}
		
	}
}
