/*
 * Wraps the reply to a location check-in. Serialize maps the JSON into ResponseParam, sets
 * m_result from resultCode, and logs every field. sns_otp is masked in the log. The properties
 * read the stored struct directly.
 */
using System;

public class RDHLocationCheckin : RDHBase {

	/// <summary>
	/// The two int arrays and the two strings are references. They read as null while m_param holds
	/// no parsed reply, for example on a fresh instance whose parse failed, so callers must check
	/// them before use.
	/// </summary>
	public struct ResponseParam {
		public int serverVersion;
		public int friendPoint;
		public int[] buildingIds;
		public int zeni;
		public int areaCode;
		public string areaName;
		public int gainedFriendPoint;
		public int areaId;
		public string sns_otp;
		public int[] specialityIds;
		public int movement;
		public int resultCode;
		public int totalMovement;
		public DateTime serverTime;
	}
	public ResponseParam m_param;
		
	public RDHLocationCheckin( string rdStr, string netErrorMsg ) : base(rdStr, netErrorMsg)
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
	
	public int friendPoint {
		get {
			return m_param.friendPoint;
		}
	}
	
	public int[] buildingIds {
		get {
			return m_param.buildingIds;
		}
	}
	
	public int zeni {
		get {
			return m_param.zeni;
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
	
	public int gainedFriendPoint {
		get {
			return m_param.gainedFriendPoint;
		}
	}
	
	public int areaId {
		get {
			return m_param.areaId;
		}
	}
	
	public string sns_otp {
		get {
			return m_param.sns_otp;
		}
	}
	
	public int[] specialityIds {
		get {
			return m_param.specialityIds;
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
	
	public int totalMovement {
		get {
			return m_param.totalMovement;
		}
	}
	
	public DateTime serverTime {
		get {
			return m_param.serverTime;
		}
	}
		
	override protected void Serialize( string json )
	{
		// resultCode must be -1 before ToObject runs, because a throwing parse skips the
		// assignment and leaves this value in place.
		m_param.resultCode = -1;
		
		try {
			m_param = JsonMapper.ToObject<ResponseParam>(json);
			m_result = (GameServer.eResult)resultCode;
			
			UnityEngine.Debug.Log("serverVersion : " + serverVersion);
			
			UnityEngine.Debug.Log("friendPoint : " + friendPoint);
			
			// Concatenating an int array logs its type name, not the ids.
			UnityEngine.Debug.Log("buildingIds : " + buildingIds);
			
			UnityEngine.Debug.Log("zeni : " + zeni);
			
			UnityEngine.Debug.Log("areaCode : " + areaCode);
			
			UnityEngine.Debug.Log("areaName : " + areaName);
			
			UnityEngine.Debug.Log("gainedFriendPoint : " + gainedFriendPoint);
			
			UnityEngine.Debug.Log("areaId : " + areaId);
			
			// sns_otp appears in this line only as *** when it has a value, and as empty text when
			// it is null.
			UnityEngine.Debug.Log("sns_otp : " + (sns_otp != null ? "***" : ""));
			
			UnityEngine.Debug.Log("specialityIds : " + specialityIds);
			
			UnityEngine.Debug.Log("movement : " + movement);
			
			// An undefined code still casts, and ToDebugString supplies the readable half of this
			// line.
			UnityEngine.Debug.Log("resultCode : " + resultCode + " " + ((GameServer.eResult)resultCode).ToDebugString());
			
			UnityEngine.Debug.Log("totalMovement : " + totalMovement);
			
			UnityEngine.Debug.Log("serverTime : " + serverTime);
			
		} catch ( Exception e ) {
			UnityEngine.Debug.Log( e.ToString() );
			UnityEngine.Debug.Log( "json:" + json );
			
			m_result = GameServer.eResult.ERROR;
		}
		
	}
}
