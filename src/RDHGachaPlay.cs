/*
 * Wraps the reply to a gacha play request. Serialize maps the JSON text into a ResponseParam,
 * copies its resultCode into the inherited m_result, and logs each field. The read-only properties
 * hand out the fields of m_param. resultCode is -1 when the base reports an error at construction,
 * or when parsing throws before m_param is replaced.
 */
using System;

public class RDHGachaPlay : RDHBase {

	/// <summary>
	/// JsonMapper matches these field names against the JSON keys, so renaming a field changes
	/// which key it reads. The nullable friendPoint and ryoLastAddedAt can be null, and then they
	/// log as empty text after the colon.
	/// </summary>
	public struct ResponseParam {
		public int unlimitedRyo;
		public int serverVersion;
		public RDHTypes.DeckCard[] commanders;
		public int? friendPoint;
		public int limitedRyo;
		public DateTime? ryoLastAddedAt;
		public DateTime serverTime;
		public int resultCode;
		public RDHTypes.PlayersItem[] playersItems;
	}
	public ResponseParam m_param;
		
	public RDHGachaPlay( string rdStr, string netErrorMsg ) : base(rdStr, netErrorMsg)
	{
		if ( IsErrorHappened() )
		{
			m_param.resultCode = -1;
		}
	}
	
	public int unlimitedRyo {
		get {
			return m_param.unlimitedRyo;
		}
	}
	
	public int serverVersion {
		get {
			return m_param.serverVersion;
		}
	}
	
	public RDHTypes.DeckCard[] commanders {
		get {
			return m_param.commanders;
		}
	}
	
	public int? friendPoint {
		get {
			return m_param.friendPoint;
		}
	}
	
	public int limitedRyo {
		get {
			return m_param.limitedRyo;
		}
	}
	
	public DateTime? ryoLastAddedAt {
		get {
			return m_param.ryoLastAddedAt;
		}
	}
	
	public DateTime serverTime {
		get {
			return m_param.serverTime;
		}
	}
	
	public int resultCode {
		get {
			return m_param.resultCode;
		}
	}
	
	public RDHTypes.PlayersItem[] playersItems {
		get {
			return m_param.playersItems;
		}
	}
		
	override protected void Serialize( string json )
	{
		// This is set before parsing, so if ToObject throws, m_param is never reassigned and
		// resultCode keeps reporting -1.
		m_param.resultCode = -1;
		
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)resultCode;
			
			UnityEngine.Debug.Log("unlimitedRyo : " + unlimitedRyo);
			
			UnityEngine.Debug.Log("serverVersion : " + serverVersion);
			
			// Concatenating an array prints only its type name, so this line and the playersItems
			// line never show the cards or items themselves.
			UnityEngine.Debug.Log("commanders : " + commanders);
			
			UnityEngine.Debug.Log("friendPoint : " + friendPoint);
			
			UnityEngine.Debug.Log("limitedRyo : " + limitedRyo);
			
			UnityEngine.Debug.Log("ryoLastAddedAt : " + ryoLastAddedAt);
			
			UnityEngine.Debug.Log("serverTime : " + serverTime);
			
			UnityEngine.Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			
			UnityEngine.Debug.Log("playersItems : " + playersItems);
			
		} catch ( Exception e ) {
			UnityEngine.Debug.Log( e.ToString() );
			UnityEngine.Debug.Log( "json:" + json );
			
			m_result = GameServer.eResult.ERROR;
		}
		
	}
}
