/*
 * Parses the reply that lists mails into ResponseParam and sets m_result from resultCode. The
 * mails array is exposed through a property that returns m_param's own array.
 */
using System;

public class RDHMailGet_List : RDHBase {

	public struct ResponseParam {
		public DateTime serverTime;
		public int serverVersion;
		public int resultCode;
		public RDHTypes.Mail[] mails;
	}
	public ResponseParam m_param;
		
	public RDHMailGet_List( string rdStr, string netErrorMsg ) : base(rdStr, netErrorMsg)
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
	
	/// <summary>
	/// The array is shared, not copied, so edits by a caller change what later readers of this
	/// object see.
	/// </summary>
	public RDHTypes.Mail[] mails {
		get {
			return m_param.mails;
		}
	}
		
	override protected void Serialize( string json )
	{
		m_param.resultCode = -1;
		
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)resultCode;
			
			UnityEngine.Debug.Log("serverTime : " + serverTime);
			
			UnityEngine.Debug.Log("serverVersion : " + serverVersion);
			
			UnityEngine.Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			
			// Only the array's type name is logged, not its mails.
			UnityEngine.Debug.Log("mails : " + mails);
			
		} catch ( Exception e ) {
			UnityEngine.Debug.Log( e.ToString() );
			UnityEngine.Debug.Log( "json:" + json );
			
			m_result = GameServer.eResult.ERROR;
		}
		
	}
}
