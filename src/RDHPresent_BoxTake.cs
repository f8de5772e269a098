/*
 * Parses one JSON reply from the server into ResponseParam and exposes each field through a
 * read-only property. The constructor passes rdStr and netErrorMsg to RDHBase and marks resultCode
 * as -1 when IsErrorHappened reports an error. Serialize fills m_param with LitJson, copies
 * resultCode into m_result as a GameServer.eResult and logs every field; any exception sets
 * m_result to ERROR.
 */
using System;
using static GameServer;
using Debug = UnityEngine.Debug;
using LitJson;
using RDHTypes;
using UnityEngine;

public class RDHPresent_BoxTake : RDHBase
{
	/// <summary>
	/// JsonMapper.ToObject fills these public fields by matching JSON keys to field names, so
	/// renaming a field stops its key from being read.
	/// </summary>
	public struct ResponseParam
	{
		public int unlimitedRyo;
		public int bgId;
		public RDHTypes.DeckCard[] commanders;
		public int friendPoint;
		public int limitedRyo;
		public int zeni;
		public System.Nullable<System.DateTime> ryoLastAddedAt;
		public int buildingId;
		public System.DateTime serverTime;
		public int resultCode;
		public int food;
		public int serverVersion;
		public int specialityId;
		public int effectId;
		public RDHTypes.PlayersItem item;
	}
	
	public ResponseParam	m_param;

	public	RDHPresent_BoxTake( string rdStr, string netErrorMsg ) : base( rdStr, netErrorMsg )
	{
		if( IsErrorHappened() )
		{
			// in case of failure, just set error-code
			this.m_param.resultCode = -1;
		}
	}

	protected override void Serialize( string json )
	{
		// Kept only when ToObject throws: the assignment below replaces the whole struct, so a
		// reply lacking resultCode reads 0, not -1.
		m_param.resultCode = -1;

		try
		{
			this.m_param = JsonMapper.ToObject<ResponseParam>(json);
			// Any int casts to eResult, so an unlisted code becomes an undefined enum value rather
			// than an error.
			this.m_result = (GameServer.eResult)(resultCode);

			Debug.Log("unlimitedRyo : " + unlimitedRyo);
			Debug.Log("bgId : " + bgId);
			Debug.Log("commanders : " + commanders);
			Debug.Log("friendPoint : " + friendPoint);
			Debug.Log("limitedRyo : " + limitedRyo);
			Debug.Log("zeni : " + zeni);
			Debug.Log("ryoLastAddedAt : " + ryoLastAddedAt);
			Debug.Log("buildingId : " + buildingId);
			Debug.Log("serverTime : " + serverTime);
			Debug.Log("resultCode : " + resultCode + " " + ((eResult)resultCode).ToDebugString());
			Debug.Log("food : " + food);
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("specialityId : " + specialityId);
			Debug.Log("effectId : " + effectId);
			Debug.Log("item : " + item);
		}
		catch( Exception e )
		{
			Debug.Log(e.ToString());
			Debug.Log( "json:" + json );
			// If the throw came from the logging after the parse, m_param already holds the parsed
			// values while m_result is ERROR.
			this.m_result = GameServer.eResult.ERROR;
		}
	}





	public int unlimitedRyo
	{

		get	
		{
			return m_param.unlimitedRyo;
		}
	}

	public int bgId
	{

		get	
		{
			return m_param.bgId;
		}
	}

	public RDHTypes.DeckCard[] commanders
	{

		get	
		{
			return m_param.commanders;
		}
	}

	public int friendPoint
	{

		get	
		{
			return m_param.friendPoint;
		}
	}

	public int limitedRyo
	{

		get	
		{
			return m_param.limitedRyo;
		}
	}

	public int zeni
	{

		get	
		{
			return m_param.zeni;
		}
	}

	public System.Nullable<System.DateTime> ryoLastAddedAt
	{

		get	
		{
			return m_param.ryoLastAddedAt;
		}
	}

	public int buildingId
	{

		get	
		{
			return m_param.buildingId;
		}
	}

	/// <summary>
	/// DateTime.MinValue when m_param was never filled, since the struct then keeps its default.
	/// </summary>
	public System.DateTime serverTime
	{

		get	
		{
			return m_param.serverTime;
		}
	}

	public int resultCode
	{

		get	
		{
			return m_param.resultCode;
		}
	}

	public int food
	{

		get	
		{
			return m_param.food;
		}
	}

	public int serverVersion
	{

		get	
		{
			return m_param.serverVersion;
		}
	}

	public int specialityId
	{

		get	
		{
			return m_param.specialityId;
		}
	}

	public int effectId
	{

		get	
		{
			return m_param.effectId;
		}
	}

	public RDHTypes.PlayersItem item
	{

		get	
		{
			return m_param.item;
		}
	}


}
