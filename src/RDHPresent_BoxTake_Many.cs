/*
 * Parses a JSON reply that carries totals, arrays of building, background, effect, speciality and
 * item entries and a string-to-int results map, and exposes each field through a read-only
 * property. Construction passes rdStr and netErrorMsg to RDHBase and, when IsErrorHappened reports
 * an error, sets resultCode to -1. Serialize maps the JSON with LitJson, stores resultCode as
 * m_result and logs each field, turning any exception into an ERROR result.
 */
using System;
using System.Collections.Generic;
using static GameServer;
using Debug = UnityEngine.Debug;
using LitJson;
using RDHTypes;
using UnityEngine;

public class RDHPresent_BoxTake_Many : RDHBase
{
	public struct ResponseParam
	{
		public int unlimitedRyo;
		public int serverVersion;
		public RDHTypes.DeckCard[] commanders;
		public int friendPoint;
		public int limitedRyo;
		public int[] buildingIds;
		public int zeni;
		/// <summary>
		/// The property returns this same Dictionary, not a copy, so changes made through it alter
		/// m_param.
		/// </summary>
		public Dictionary<string, int> results;
		public System.Nullable<System.DateTime> ryoLastAddedAt;
		public RDHTypes.PlayersItem[] items;
		public int[] effectIds;
		public int[] specialityIds;
		public int food;
		public int[] bgIds;
		public int resultCode;
		public System.DateTime serverTime;
	}
	
	public ResponseParam	m_param;

	public	RDHPresent_BoxTake_Many( string rdStr, string netErrorMsg ) : base( rdStr, netErrorMsg )
	{
		if( IsErrorHappened() )
		{
			// in case of failure, just set error-code
			this.m_param.resultCode = -1;
		}
	}

	protected override void Serialize( string json )
	{
		// Survives only if ToObject throws; otherwise the whole struct is replaced and an absent
		// resultCode key reads as 0.
		m_param.resultCode = -1;

		try
		{
			this.m_param = JsonMapper.ToObject<ResponseParam>(json);
			// The enum cast accepts any int, so an unknown code does not throw here.
			this.m_result = (GameServer.eResult)(resultCode);

			Debug.Log("unlimitedRyo : " + unlimitedRyo);
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("commanders : " + commanders);
			Debug.Log("friendPoint : " + friendPoint);
			Debug.Log("limitedRyo : " + limitedRyo);
			// Arrays and the Dictionary log their type names, not their contents.
			Debug.Log("buildingIds : " + buildingIds);
			Debug.Log("zeni : " + zeni);
			Debug.Log("results : " + results);
			Debug.Log("ryoLastAddedAt : " + ryoLastAddedAt);
			Debug.Log("items : " + items);
			Debug.Log("effectIds : " + effectIds);
			Debug.Log("specialityIds : " + specialityIds);
			Debug.Log("food : " + food);
			Debug.Log("bgIds : " + bgIds);
			Debug.Log("resultCode : " + resultCode + " " + ((eResult)resultCode).ToDebugString());
			Debug.Log("serverTime : " + serverTime);
		}
		catch( Exception e )
		{
			Debug.Log(e.ToString());
			Debug.Log( "json:" + json );
			// m_param may already hold parsed values here if the exception came from a log line
			// rather than from ToObject.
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

	public int serverVersion
	{

		get	
		{
			return m_param.serverVersion;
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

	public int[] buildingIds
	{

		get	
		{
			return m_param.buildingIds;
		}
	}

	public int zeni
	{

		get	
		{
			return m_param.zeni;
		}
	}

	public Dictionary<string, int> results
	{

		get	
		{
			return m_param.results;
		}
	}

	public System.Nullable<System.DateTime> ryoLastAddedAt
	{

		get	
		{
			return m_param.ryoLastAddedAt;
		}
	}

	public RDHTypes.PlayersItem[] items
	{

		get	
		{
			return m_param.items;
		}
	}

	public int[] effectIds
	{

		get	
		{
			return m_param.effectIds;
		}
	}

	public int[] specialityIds
	{

		get	
		{
			return m_param.specialityIds;
		}
	}

	public int food
	{

		get	
		{
			return m_param.food;
		}
	}

	public int[] bgIds
	{

		get	
		{
			return m_param.bgIds;
		}
	}

	public int resultCode
	{

		get	
		{
			return m_param.resultCode;
		}
	}

	public System.DateTime serverTime
	{

		get	
		{
			return m_param.serverTime;
		}
	}


}
