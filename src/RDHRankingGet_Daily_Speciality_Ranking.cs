/*
 * Converts a JSON reply into a struct carrying a SpecialityRanking array, a rank, a speciality
 * value, the server time and version and a result code, each readable through a property.
 * Construction defers to RDHBase and sets resultCode to -1 if IsErrorHappened reports an error.
 * Serialize overwrites m_param from LitJson, records resultCode in m_result and logs the fields,
 * or records ERROR when an exception is caught.
 */
using System;
using static GameServer;
using Debug = UnityEngine.Debug;
using LitJson;
using RDHTypes;
using UnityEngine;

public class RDHRankingGet_Daily_Speciality_Ranking : RDHBase
{
	public struct ResponseParam
	{
		public System.DateTime serverTime;
		public int resultCode;
		public int speciality;
		public RDHTypes.SpecialityRanking[] rankings;
		public int rank;
		public int serverVersion;
	}
	
	public ResponseParam	m_param;

	public	RDHRankingGet_Daily_Speciality_Ranking( string rdStr, string netErrorMsg ) : base( rdStr, netErrorMsg )
	{
		if( IsErrorHappened() )
		{
			// in case of failure, just set error-code
			this.m_param.resultCode = -1;
		}
	}

	protected override void Serialize( string json )
	{
		// Only this preset survives a throwing ToObject; a successful parse replaces it, even with
		// 0 if the key is missing.
		m_param.resultCode = -1;

		try
		{
			this.m_param = JsonMapper.ToObject<ResponseParam>(json);
			this.m_result = (GameServer.eResult)(resultCode);

			Debug.Log("serverTime : " + serverTime);
			Debug.Log("resultCode : " + resultCode + " " + ((eResult)resultCode).ToDebugString());
			Debug.Log("speciality : " + speciality);
			Debug.Log("rankings : " + rankings);
			Debug.Log("rank : " + rank);
			Debug.Log("serverVersion : " + serverVersion);
		}
		catch( Exception e )
		{
			Debug.Log(e.ToString());
			Debug.Log( "json:" + json );
			this.m_result = GameServer.eResult.ERROR;
		}
	}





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

	public int speciality
	{

		get	
		{
			return m_param.speciality;
		}
	}

	public RDHTypes.SpecialityRanking[] rankings
	{

		get	
		{
			return m_param.rankings;
		}
	}

	public int rank
	{

		get	
		{
			return m_param.rank;
		}
	}

	public int serverVersion
	{

		get	
		{
			return m_param.serverVersion;
		}
	}


}
