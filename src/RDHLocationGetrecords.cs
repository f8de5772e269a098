/*
 * Parses a reply whose payload is a jagged array of ints named records, alongside the status
 * fields. It sets m_result from resultCode, and the properties expose m_param.
 */
using System;

public class RDHLocationGetrecords : RDHBase {

	public struct ResponseParam {
		public DateTime serverTime;
		public int serverVersion;
		public int resultCode;
		/// <summary>
		/// Each inner int[] can have its own length. The log further down prints only the outer
		/// type name, not the numbers.
		/// </summary>
		public int[][] records;
	}
	public ResponseParam m_param;
		
	public RDHLocationGetrecords( string rdStr, string netErrorMsg ) : base(rdStr, netErrorMsg)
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
	
	public int[][] records {
		get {
			return m_param.records;
		}
	}
		
	override protected void Serialize( string json )
	{
		// With -1 preset, a throwing parse leaves records null and resultCode at -1.
		m_param.resultCode = -1;
		
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)resultCode;
			
			UnityEngine.Debug.Log("serverTime : " + serverTime);
			
			UnityEngine.Debug.Log("serverVersion : " + serverVersion);
			
			UnityEngine.Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			
			UnityEngine.Debug.Log("records : " + records);
			
		} catch ( Exception e ) {
			UnityEngine.Debug.Log( e.ToString() );
			UnityEngine.Debug.Log( "json:" + json );
			
			m_result = GameServer.eResult.ERROR;
		}
		
	}
}
