/*
 * Wraps the reply that lists merchants: the merchants array, endAt, a description, the two floats
 * kome_zeni and zeni_kome, and the status fields. Serialize fills m_param, sets m_result from
 * resultCode, and logs each field.
 */
using System;

public class RDHMerchantGetlist : RDHBase {

	public struct ResponseParam {
		public int serverVersion;
		public RDHTypes.Merchant[] merchants;
		/// <summary>
		/// endAt is a plain DateTime, not nullable like some time fields in the other replies, so
		/// it always holds a value, the default one when nothing was parsed.
		/// </summary>
		public DateTime endAt;
		public string description;
		public float kome_zeni;
		public float zeni_kome;
		public int resultCode;
		public DateTime serverTime;
	}
	public ResponseParam m_param;
		
	public RDHMerchantGetlist( string rdStr, string netErrorMsg ) : base(rdStr, netErrorMsg)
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
	
	/// <summary>
	/// The returned array is m_param's own, so editing it changes the parsed list.
	/// </summary>
	public RDHTypes.Merchant[] merchants {
		get {
			return m_param.merchants;
		}
	}
	
	public DateTime endAt {
		get {
			return m_param.endAt;
		}
	}
	
	public string description {
		get {
			return m_param.description;
		}
	}
	
	public float kome_zeni {
		get {
			return m_param.kome_zeni;
		}
	}
	
	public float zeni_kome {
		get {
			return m_param.zeni_kome;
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
		// The preset -1 survives only when ToObject throws. A successful parse overwrites it with
		// the reply's code.
		m_param.resultCode = -1;
		
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)resultCode;
			
			UnityEngine.Debug.Log("serverVersion : " + serverVersion);
			
			UnityEngine.Debug.Log("merchants : " + merchants);
			
			UnityEngine.Debug.Log("endAt : " + endAt);
			
			// A null description logs as empty text after the colon.
			UnityEngine.Debug.Log("description : " + description);
			
			UnityEngine.Debug.Log("kome_zeni : " + kome_zeni);
			
			UnityEngine.Debug.Log("zeni_kome : " + zeni_kome);
			
			UnityEngine.Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			
			UnityEngine.Debug.Log("serverTime : " + serverTime);
			
		} catch ( Exception e ) {
			UnityEngine.Debug.Log( e.ToString() );
			UnityEngine.Debug.Log( "json:" + json );
			
			m_result = GameServer.eResult.ERROR;
		}
		
	}
}
