/*
 * Wraps one mission's saved record, an ID plus integer counters keyed by MissionParam.eColumn
 * values. SetData inserts or overwrites, GetData reads, and IncrementData reads, adds and writes
 * back.
 */
using UnityEngine;
using System.Collections.Generic;

////////////////////////////////////////////////////////////////
//ミッションデータ
////////////////////////////////////////////////////////////////
public class MissionData
{
	//ミッションIDをもとに初期化
	public MissionData( MissionParam.eID id )
	{
		m_Data						=	new MissionDataStructure();
		m_Data.m_Id					=	id;
		m_Data.m_Param				=	new Dictionary<int,int>();
	}
	
	//ゲームデータ読み込み時インポート
	public MissionData( MissionDataStructure structure )
	{
		m_Data						=	structure;
	}
	
	/////////////////////////////
	//API
	/////////////////////////////
	public MissionParam.eID		 GetID()
	{
		return	m_Data.m_Id;
	}

	public void	SetData( MissionParam.eColumn id, int num )
	{
		if( m_Data.m_Param.ContainsKey((int)id) )
		{
			m_Data.m_Param[(int)id]	=	num;
		}
		else
		{
			m_Data.m_Param.Add( (int)id, num );
		}
	}
	
	public int	GetData( MissionParam.eColumn id )
	{		
		//なかったら追加
		if( !m_Data.m_Param.ContainsKey((int)id) )
		{
			// A missing column is stored as 0 here, so even a plain read can add an entry to the
			// saved table.
			m_Data.m_Param.Add( (int)id, 0 );
		}
		
		return	m_Data.m_Param[(int)id];	
	}

	public int	IncrementData( MissionParam.eColumn id, int iCount = 1 )
	{
		// For example, a column at 3 with iCount 2 is written back as 5 and 5 is returned; a
		// missing column starts from 0.
		int		iValue	=	GetData( id );
		
		iValue			+=	iCount;
		SetData( id, iValue );

		return iValue;
	}
	
	public MissionDataStructure	m_Data;
	
}
