/*
 * Shows a card list in a fixed set of icon buttons: button i displays card i, and buttons past the
 * end of the list are hidden. SetCardList must come before SetUp or UpdateCard, since both read
 * the list. GetPushedButtonData maps a pressed button back to its card by the same index.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetCardTableListFor10 : MonoBehaviour {
	
    public UIGrid m_GridIcon;
    public UnitEditListButtonController[] m_ButtonIconArray;

	// カードデータ配列
	private List<CardData> m_CardList;
	
	/// <summary>
	/// リストセット
	/// </summary>
	public void SetCardList( List<CardData> list )
	{
		m_CardList = list;
	}
	/// <summary>
	/// 初期化
	/// </summary>
	public void  SetUp()
	{
		m_GridIcon.gameObject.SetActive(true);
		foreach (UnitEditListButtonController Card in m_ButtonIconArray)
		{
			Card.Setup();
		}
		
		UpdateCell();
	}
	/// <summary>
	/// カード更新
	/// </summary>
	public void UpdateCard()
	{
		UpdateCell();
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void UpdateCell( )
	{
		for( int i=0; i<m_ButtonIconArray.Length; ++i )
		{
			int index=i;
			
			// With 4 cards and 10 buttons, buttons 0 to 3 show cards and 4 to 9 are hidden.
			if( index < m_CardList.Count )
			{
				// カード登録
				m_ButtonIconArray[i].SetDisp(true);
				m_ButtonIconArray[i].SetEmpty(false);
				m_ButtonIconArray[i].UpdateData( m_CardList[index] );
			}
			else
			{
				m_ButtonIconArray[i].SetDisp(false);
			}
		}

		UpdateSelectedDisp();
	}
	
	/// <summary>
	/// 選択状態表示を更新.
	/// </summary>
	public void UpdateSelectedDisp( )
	{
		foreach (UnitEditListButtonController Card in m_ButtonIconArray)
		{
			// Every button is shown as active with its state text cleared, so no card is marked as
			// selected.
			Card.SetActiveDisp(true);
			Card.SetStateText( null );
		}
	}
	
	/// <summary>
	/// カードデータを返す.
	/// </summary>
	public CardData GetPushedButtonData( GameObject button ){
		
		// 装備枠判定.
		for( int i=0; i<m_ButtonIconArray.Length; ++i )
		{
			if( button == m_ButtonIconArray[i].gameObject )
			{
				int index=i ;
				if( m_CardList.Count > index)
				{
					return m_CardList[i];
				}
				// A matched button past the end of the list, which is a hidden slot, gives null,
				// as does a button that isn't in the array.
				return null;
			}
		}

		return null;
	}
	
	

	/// <summary>
	/// リストの削除
	/// </summary>
	public void  Delete()
	{
		foreach (UnitEditIconListButtonController icon in m_ButtonIconArray)
		{
			icon.SetActiveDisp(true);
			icon.Setup();
		}
	}
	
}
