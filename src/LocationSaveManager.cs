/*
 * Keeps the player's location save state: visited area numbers, owned speciality IDs, the
 * specialities and areas flagged new, friends' specialities, and a small record of the last area
 * and last transition time. ImportJson appends saved JSON arrays into the lists, and ExportJson
 * writes them back in the same five-string form. In between, AddAreaID and AddSpecialityID add
 * entries and set new flags, while MarkOld calls, CorrectGotSpeciality and UpdateNewAreaList clear
 * them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// ロケーションのセーブ管理
/// </summary>
public class LocationSaveManager
{
	/// <summary>
	/// Stores AreaParam.Element.m_iArea values, not AreaParam.eID keys; IsGoneArea(eID) converts a
	/// key to its area number before looking here.
	/// </summary>
	private List<int> m_LocationAreaIDList;	//立ち寄り済みのエリアIDリスト

	private List<int> m_SpecialityIDList;			//地場産品IDリスト
	/// <summary>
	/// Holds speciality IDs as ints; an ID in this list counts as new, and IsOldSpeciality is true
	/// for any ID missing from it.
	/// </summary>
	private List<int> m_NewSpecialityIDList;		//New地場産品のエリアIDリスト
	private List<int> m_SpecialityIDListOfFriend;	//友達の地場産品IDリスト

	/// <summary>
	/// Holds AreaParam.eID keys, unlike m_LocationAreaIDList; AddAreaID fills it, and MarkOldArea
	/// and UpdateNewAreaList prune it.
	/// </summary>
	private List<int> m_NewAreaIDList;

	private LocationSaveStructure m_RawData;//json保存用構造体

	public LocationSaveManager()
	{
		m_LocationAreaIDList					=	new List<int>();
		m_SpecialityIDList						=	new List<int>();
		m_NewSpecialityIDList			 		=	new List<int>();
		m_SpecialityIDListOfFriend				=	new List<int>();
		m_NewAreaIDList							=	new List<int>();
		m_RawData								=	new LocationSaveStructure();
		m_RawData.m_LastAreaId					=	(int)AreaParam.eID.eInvalid;
		m_RawData.m_LastTransTime				=	LocalClock.GetNowTime().AddMinutes( -10 );//過去に設定
	}

	/// <summary>
	/// ゲームセーブで持っているJSONをインポート
	/// </summary>
	public void ImportJson( string goneJson, string timeJson, string specialityJson, string newSpecialityJson, string newAreaJson )
	{
		// If any of the first three strings is missing, nothing is loaded and the lists stay as
		// they were; only newAreaJson may be null.
		if( ( goneJson == null ) || ( timeJson == null ) || ( specialityJson == null ) )
		{
			return;
		}
		
		//Gone
		int[]	idArray		=	JsonMapper.ToObject<int[]>( goneJson );
		// Items are appended rather than replacing what the lists already hold, so importing twice
		// doubles the entries.
		foreach( int id in idArray )
		{
			m_LocationAreaIDList.Add( id );
		}

		//制限時間
		m_RawData	=	JsonMapper.ToObject<LocationSaveStructure>( timeJson );

		//地場産品
		idArray		=	JsonMapper.ToObject<int[]>( specialityJson );
		foreach( int idSpeciality in idArray )
		{
			m_SpecialityIDList.Add( idSpeciality );
		}

		//new地場産品	
		idArray		=	JsonMapper.ToObject<int[]>( newSpecialityJson );
		foreach( int idNewSpeciality in idArray )
		{
			m_NewSpecialityIDList.Add( idNewSpeciality );
		}
		
		//newエリア
		if(null != newAreaJson)
		{
        	idArray		=	JsonMapper.ToObject<int[]>( newAreaJson );
			foreach( int idNewArea in idArray )
			{
				m_NewAreaIDList.Add( idNewArea );
			}
		}
	}

	/// <summary>
	/// Replaces the owned list with idArray: IDs no longer present lose their new mark, and
	/// eInvalid entries are dropped. Example: owned {3,5} with idArray {5,-1,7} marks 3 old and
	/// leaves {5,7}; 7 is not marked new.
	/// </summary>
	public void CorrectGotSpeciality( int[] idArray )
	{
		List<int>	tmpList		=	new List<int>();
		
		foreach( int id in idArray )
		{
			tmpList.Add( id );
		}

		//現在持ってない地場産品は古くする
		foreach( int id in m_SpecialityIDList )
		{
			if( !tmpList.Contains( id ) )
			{
				MarkOldSpeciality( (SpecialityParam.eID)id );
			}
		}
		
		if( tmpList.Count > 0 )
		{
			// Walks backward so each removal leaves the indexes still to visit valid; Remove takes
			// the first -1, and every removed value is -1 anyway.
			for( int idIdx = tmpList.Count-1; idIdx >= 0; idIdx-- )
			{
				//eInvalid削除
				if( tmpList[idIdx] == (int)SpecialityParam.eID.eInvalid )
				{
					tmpList.Remove( tmpList[idIdx] );
				}
			}
		}
			
		m_SpecialityIDList	=	tmpList;
	}


	/// <summary>
	/// Each list is copied into one reused buffer, cleared between uses, and written as a JSON int
	/// array; timeJson is the whole m_RawData record.
	/// </summary>
	public void ExportJson( out string goneJson, out string timeJson, out string specialityJson, out string newSpetialityJson, out string newAreaJson )
	{
		//Gone
		List<int>	tmpList		=	new List<int>();
		foreach( int gone in m_LocationAreaIDList )
		{
			tmpList.Add( gone );
		}
		goneJson		=	JsonMapper.ToJson( tmpList.ToArray() );

		//Time
		timeJson		=	JsonMapper.ToJson( m_RawData );

		//地場産品
		tmpList.Clear();
		foreach( int speciality in m_SpecialityIDList )
		{
			tmpList.Add( speciality );
		}
		specialityJson	=	JsonMapper.ToJson( tmpList.ToArray() );

		//new地場産品
		tmpList.Clear();
		foreach( int newSpeciality in m_NewSpecialityIDList )
		{
			tmpList.Add( newSpeciality );
		}
		newSpetialityJson	=	JsonMapper.ToJson( tmpList.ToArray() );

		//newエリア
		tmpList.Clear();
		foreach( int newArea in m_NewAreaIDList )
		{
			tmpList.Add( newArea );
		}
		newAreaJson	=	JsonMapper.ToJson( tmpList.ToArray() );
	}

	/// <summary>
	/// Both overloads discard the previous friend list and rebuild it from the response's
	/// friendSpecialityIds.
	/// </summary>
	public void SetupFriendSpecialityList( RDHPlayerGet_Specialities rdh )
	{
		//地場産品取得
		m_SpecialityIDListOfFriend	=	new List<int>();
		foreach( int idSpeciality in rdh.friendSpecialityIds )
		{
			m_SpecialityIDListOfFriend.Add( idSpeciality );
		}
	}

	public void SetupFriendSpecialityList( RDHPlayerGet_All rdh )
	{
		//地場産品取得
		m_SpecialityIDListOfFriend	=	new List<int>();
		foreach( int idSpeciality in rdh.friendSpecialityIds )
		{
			m_SpecialityIDListOfFriend.Add( idSpeciality );
		}
	}

	/// <summary>
	/// Records an area number only once. With checkNew, it also finds the AreaParam key whose
	/// m_iArea matches and flags that key new, skipping eInvalid and key 0 and never adding a key
	/// twice.
	/// </summary>
	public void AddAreaID( int iAreaID, bool checkNew = true )
	{
		//コピーデータガード
		if(IsGoneArea(iAreaID))
		{
			return;
		}
		
		m_LocationAreaIDList.Add( iAreaID );
	
		if(checkNew)
		{
			//new AreaID
			AreaParam.eID	id	=	getAreaID( iAreaID );
			if( ( id != AreaParam.eID.eInvalid ) 
			&&	( (int)id != 0 ) )
			{
				if( !m_NewAreaIDList.Contains( (int)id ) )
				{
					m_NewAreaIDList.Add( (int)id );
				}
			}
		}
	}

	//エリアID
	public bool IsGoneArea( AreaParam.eID id )
	{
		AreaParam.Element	area	=	AreaParam.Get( id );
		if( area == null )
		{
			return	false;
		}

		return	IsGoneArea( area.m_iArea );
	}

	public bool IsGoneArea( int iAreaID )
	{
		return	m_LocationAreaIDList.Contains( iAreaID );
	}

	public void SetTransTime( DateTime time )
	{
		m_RawData.m_LastTransTime	=	time;
	}

	public DateTime GetLastTransTime()
	{
		return	m_RawData.m_LastTransTime;
	}

	public void SetLastAreaID( AreaParam.eID id )
	{
		m_RawData.m_LastAreaId	=	(int)id;
	}

	public AreaParam.eID GetLastAreaID()
	{
		return	(AreaParam.eID)m_RawData.m_LastAreaId;
	}

	/////////////////////////
	//地場産品
	/////////////////////////
	public void AddSpecialityID( SpecialityParam.eID id )
	{
		//コピーデータガード
		if ( IsGotSpeciality(id) )
		{
			return;
		}
			
		// Only a speciality not yet owned reaches this point, so re-adding an owned one leaves its
		// flag alone.
		MarkNewSpeciality( id );
		m_SpecialityIDList.Add( (int)id );
	}

	public bool IsGotSpeciality( SpecialityParam.eID id )
	{
		return	m_SpecialityIDList.Contains( (int)id );
	}

	/// <summary>
	/// True only when the list has at least one non-eInvalid entry and every such entry is owned.
	/// For example, {eInvalid, 5} with 5 owned gives true, {eInvalid} gives false since 1 &gt;= 1,
	/// and an empty list gives false since 0 &gt;= 0.
	/// </summary>
	public bool IsGotSpeciality( List<SpecialityParam.eID> idList )
	{
		int	not_registered_num = 0;

		foreach( SpecialityParam.eID id in idList )
		{
			if     ( id ==	SpecialityParam.eID.eInvalid )
			{
				not_registered_num ++;
			}
			//登録特産品で0件登録設定
			else if(!IsGotSpeciality( id ))
			{
				return	false;
			}
		}

		//全部のロケーション特産品が未登録設定の場合は0件
		if( not_registered_num >= idList.Count )
		{
			return	false;
		}
	
		//すべて登録済み
		return	true;
	}


	public bool IsFriendSpeciality( SpecialityParam.eID id )
	{
		return	m_SpecialityIDListOfFriend.Contains( (int)id );
	}

	public List<int>	GetFriendSpecialityIDList()
	{
		// Returns a copy, so callers can change it without touching the stored list;
		// GetSpecialityIDList does the same.
		return	new List<int>( m_SpecialityIDListOfFriend );
	}

	public List<int>	GetSpecialityIDList()
	{
		return	new List<int>( m_SpecialityIDList );
	}


	public bool	IsOldSpeciality(  SpecialityParam.eID id )
	{
		return	!m_NewSpecialityIDList.Contains( (int)id );
	}


	public void	MarkNewSpeciality( SpecialityParam.eID id )
	{
		//なかったら登録
		if( !m_NewSpecialityIDList.Contains( (int)id ) )
		{
			m_NewSpecialityIDList.Add( (int)id );
		}
	}

	public void	MarkOldSpeciality( SpecialityParam.eID id )
	{
		//あったら消去
		if( m_NewSpecialityIDList.Contains( (int)id ) )
		{
			m_NewSpecialityIDList.Remove( (int)id );
		}
	}

	public void	MarkOldArea( AreaParam.eID id )
	{
		//あったら消去
		if( m_NewAreaIDList.Contains( (int)id ) )
		{
			m_NewAreaIDList.Remove( (int)id );
		}
	}

	public bool	IsOldArea( AreaParam.eID id )
	{
		// Returns true when the area key is in the new-area list.
		return	m_NewAreaIDList.Contains( (int)id );
	}

	public int GetNewSpecialityNum()
	{
		return	m_NewSpecialityIDList.Count;
	}

	public int GetNewAreaNum()
	{
		return	m_NewAreaIDList.Count;
	}

	//現在の時刻をもとにロケーション公開済みか調査する
	public void UpdateNewAreaList()
	{
		// Iterates over a copy because removing from the list inside a foreach over it would throw
		// InvalidOperationException.
		foreach( int areaID in new List<int>( m_NewAreaIDList ) )
		{
			AreaParam.Element	ele	=	AreaParam.Get( (AreaParam.eID)areaID );
			// Keys missing from AreaParam are kept; the rest stay only while now lies within
			// [m_LimitStartDateTime, m_LimitEndDateTime), start included and end excluded.
			if( ele != null )
			{
				//現在の日時の反映時間ではないなら
				if( !	( ( ele.m_LimitStartDateTime <= LocalClock.GetNowTime() )
					&&	  ( ele.m_LimitEndDateTime > LocalClock.GetNowTime() ) ) )
				{
					m_NewAreaIDList.Remove( areaID );
				}
			}
		}
	}

	//商売パワー合計値
	public int	CalcGrossSpecialityRyo()
	{
		int	iRes	=	0;
		// Every owned ID must exist in SpecialityParam's table, here and in
		// CalcGrossSpecialityKome: Get returns null for an unknown ID, and the field access then
		// throws.
		foreach( SpecialityParam.eID id in m_SpecialityIDList )
		{
			SpecialityParam.Element	ele		=	SpecialityParam.Get( id );
			iRes	+=	ele.m_Commerce;
		}

		return	iRes;
	}

	//米パワー合計値
	public int	CalcGrossSpecialityKome()
	{
		int	iRes	=	0;
		foreach( SpecialityParam.eID id in m_SpecialityIDList )
		{
			SpecialityParam.Element	ele		=	SpecialityParam.Get( id );
			iRes	+=	ele.m_Rice;
		}
		
		return	iRes;
	}

	//エリア区域idより
	private AreaParam.eID getAreaID( int iArea )
	{
		Dictionary<int,AreaParam.Element>	DB		=	AreaParam.GetDictionary();
	
		// Scans the whole table and returns the first key, in dictionary enumeration order, whose
		// m_iArea matches, or eInvalid when none does.
		foreach( KeyValuePair<int,AreaParam.Element> keyValue in DB )
		{
			if( keyValue.Value.m_iArea == iArea )
			{
				return	(AreaParam.eID)keyValue.Key;
			}
		}

		return	AreaParam.eID.eInvalid;
	}

	/// <summary>
	/// For Caching
	/// </summary>
	public void ClearLocationAreaIDList()
	{
		m_LocationAreaIDList.Clear();
	}


	/// <summary>
	/// For Caching
	/// </summary>
	public int GetLocationAreaIDList()
	{
		// Returns the number of visited areas, not the list itself.
		return m_LocationAreaIDList.Count;
	}

}
