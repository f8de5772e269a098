using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List page of the expedition table (SearchTableManager.m_List). It shows the expeditions of the
/// open type the manager has chosen (SearchManager.CreateOpenTypeList), or only the one fixed
/// expedition when the table was opened for it, in recycled cells: the name and the state. Each
/// cell is a button whose press comes back to the manager (OnClickListButton), which asks here for
/// the data under it and marks it selected.
/// </summary>
public class SearchTableListController : ListControler
{
	private const int CELLNUM = 8;
	private const int CELLHEIGHT = 128;
	private const int CELLMAXPERLINE = 1;
	private const int CELLCHANGEOFFSET = -200;
	private readonly Vector4 CLIPRANGE = new Vector4( 0f, -2f, 480f, 490f );

	public GameObject[]	m_ButtonArray;			// セル（ボタン）
	public UILabel[]	m_LabelNameArray;		// 探索名
	public UILabel[]	m_LabelStateArray;		// 状態
	public GameObject[]	m_SelectedArray;		// 選択枠

	private List<SearchData> m_DataList = new List<SearchData>();
	private SearchParam.eID m_SelectedID = SearchParam.eID.eInvalid;

	/// <summary>
	/// Rebuilds the list. eInvalid lists the open-type list; any other ID lists that expedition
	/// alone. The selection is cleared and the list goes back to its top.
	/// </summary>
	public void Setup( SearchParam.eID eID )
	{
		SearchManager searchManager = UserDataManager.Instance.GetSearchManager();

		m_DataList.Clear();
		if( eID != SearchParam.eID.eInvalid )
		{
			SearchData data = searchManager.GetData( eID );
			if( data != null )
			{
				m_DataList.Add( data );
			}
		}
		else
		{
			for( int i = 0; i < searchManager.GetOpenTypeListCount(); i++ )
			{
				m_DataList.Add( searchManager.GetOpenTypeData( i ) );
			}
		}
		m_SelectedID = SearchParam.eID.eInvalid;

		ResetLoop();
		SetupRoop( m_DataList.Count, CELLNUM, CELLHEIGHT, CELLMAXPERLINE, CELLCHANGEOFFSET, CLIPRANGE, ListControler.ScrollType.eVertical );
		UpdateCell();
	}

	protected override void UpdateCell()
	{
		int loop = GetCurrentLoopNum();
		for( int i = 0; i < m_ButtonArray.Length; i++ )
		{
			int index = i + loop;
			if( index >= m_DataList.Count )
			{
				m_ButtonArray[ i ].SetActive( false );
				continue;
			}
			m_ButtonArray[ i ].SetActive( true );

			SearchData data = m_DataList[ index ];
			SearchParam.Element elem = SearchParam.Get( data.eID );
			m_LabelNameArray[ i ].text = ( elem != null ) ? elem.m_Name : string.Empty;
			m_LabelStateArray[ i ].text = getStateText( data );
		}
		updateSelectedDisp();
	}

	/// <summary>押されたボタンのデータ（リスト外のオブジェクトならnull）</summary>
	public SearchData GetPushedButtonData( GameObject go )
	{
		int loop = GetCurrentLoopNum();
		for( int i = 0; i < m_ButtonArray.Length; i++ )
		{
			if( go == m_ButtonArray[ i ] && i + loop < m_DataList.Count )
			{
				return m_DataList[ i + loop ];
			}
		}
		return null;
	}

	/// <summary>選択表示を更新（nullで選択解除）</summary>
	public void UpdateSelectedDisp( SearchData data )
	{
		m_SelectedID = ( data != null ) ? data.eID : SearchParam.eID.eInvalid;
		UpdateCell();
	}

	/// <summary>指定IDを選択表示にする（指定探索から開かれたとき）</summary>
	public void ForceUpdateSelectedDisp( SearchParam.eID eID )
	{
		m_SelectedID = eID;
		UpdateCell();
	}

	private void updateSelectedDisp()
	{
		int loop = GetCurrentLoopNum();
		for( int i = 0; i < m_SelectedArray.Length; i++ )
		{
			int index = i + loop;
			bool selected = ( index < m_DataList.Count && m_SelectedID != SearchParam.eID.eInvalid && m_DataList[ index ].eID == m_SelectedID );
			m_SelectedArray[ i ].SetActive( selected );
		}
	}

	private string getStateText( SearchData data )
	{
		switch( data.eState )
		{
		case SearchData.State.Started:
		case SearchData.State.Battle_End:
			return GameMessage.Get( GameMessage.eID.SearchText_List_Search );
		case SearchData.State.Battle:
			return GameMessage.Get( GameMessage.eID.SearchText_List_Battle );
		case SearchData.State.End:
		case SearchData.State.TimeOut:
		case SearchData.State.GetReward:
			return GameMessage.Get( GameMessage.eID.SearchText_List_End );
		default:
			return GameMessage.Get( GameMessage.eID.SearchText_List_Enable );
		}
	}
}
