/*
 * Loads a JSON reply into a struct with a visitor count, a VisitorRanking array, a rank, the
 * server time and version and a result code, and exposes each as a read-only property. If
 * IsErrorHappened reports an error at construction, resultCode becomes -1. Serialize replaces
 * m_param with the LitJson result, casts resultCode into m_result and logs everything, falling
 * back to ERROR on any exception.
 */
using System;
using static GameServer;
using Debug = UnityEngine.Debug;
using LitJson;
using RDHTypes;
using UnityEngine;

public class RDHRankingGet_Daily_Visitor_Ranking : RDHBase
{
	public struct ResponseParam
	{
		public int visitor;
		public System.DateTime serverTime;
		public int resultCode;
		public int serverVersion;
		public RDHTypes.VisitorRanking[] rankings;
		public int rank;
	}
	
	public ResponseParam	m_param;

	public	RDHRankingGet_Daily_Visitor_Ranking( string rdStr, string netErrorMsg ) : base( rdStr, netErrorMsg )
	{
		if( IsErrorHappened() )
		{
			// in case of failure, just set error-code
			this.m_param.resultCode = -1;
		}
	}

	protected override void Serialize( string json )
	{
		m_param.resultCode = -1;

		try
		{
			this.m_param = JsonMapper.ToObject<ResponseParam>(json);
			// m_result now holds the server's code as an eResult; the raw int stays readable
			// through resultCode.
			this.m_result = (GameServer.eResult)(resultCode);

			Debug.Log("visitor : " + visitor);
			Debug.Log("serverTime : " + serverTime);
			Debug.Log("resultCode : " + resultCode + " " + ((eResult)resultCode).ToDebugString());
			Debug.Log("serverVersion : " + serverVersion);
			Debug.Log("rankings : " + rankings);
			Debug.Log("rank : " + rank);
		}
		catch( Exception e )
		{
			Debug.Log(e.ToString());
			Debug.Log( "json:" + json );
			this.m_result = GameServer.eResult.ERROR;
		}
	}





	public int visitor
	{

		get	
		{
			return m_param.visitor;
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

	public int serverVersion
	{

		get	
		{
			return m_param.serverVersion;
		}
	}

	public RDHTypes.VisitorRanking[] rankings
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


}
