/*
 * Wraps the reply to a merchant exchange: gainedKome, gainedZeni, ryo and the status fields.
 * Serialize maps the JSON into m_param, copies resultCode into m_result, and logs each field. The
 * properties read them back.
 */
using System;

public class RDHMerchantExchange : RDHBase {

	public struct ResponseParam {
		/// <summary>
		/// If no parse has succeeded, these ints read 0 and serverTime reads the default DateTime.
		/// So a caller should check resultCode or m_result before using them.
		/// </summary>
		public int gainedKome;
		public int ryo;
		public DateTime serverTime;
		public int serverVersion;
		public int gainedZeni;
		public int resultCode;
	}
	public ResponseParam m_param;
		
	public RDHMerchantExchange( string rdStr, string netErrorMsg ) : base(rdStr, netErrorMsg)
	{
		if ( IsErrorHappened() )
		{
			m_param.resultCode = -1;
		}
	}
	
	public int gainedKome {
		get {
			return m_param.gainedKome;
		}
	}
	
	public int ryo {
		get {
			return m_param.ryo;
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
	
	public int gainedZeni {
		get {
			return m_param.gainedZeni;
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
			// A cast to the enum never fails, so only an exception from ToObject or from the log
			// lines can produce ERROR here.
			m_result = (GameServer.eResult)resultCode;
			
			UnityEngine.Debug.Log("gainedKome : " + gainedKome);
			
			UnityEngine.Debug.Log("ryo : " + ryo);
			
			UnityEngine.Debug.Log("serverTime : " + serverTime);
			
			UnityEngine.Debug.Log("serverVersion : " + serverVersion);
			
			UnityEngine.Debug.Log("gainedZeni : " + gainedZeni);
			
			UnityEngine.Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			
		} catch ( Exception e ) {
			UnityEngine.Debug.Log( e.ToString() );
			UnityEngine.Debug.Log( "json:" + json );
			
			m_result = GameServer.eResult.ERROR;
		}
		
	}
}
