using UnityEngine;

/// <summary>
/// Looped list that draws cell by cell: the cells are the children of the grid, and each one is
/// asked for separately through UpdateCell( cellIndex, dataIndex ), with GetDataIndex giving the
/// data a cell shows for the current loop number.
/// </summary>
public class ListControlerLight : ListControler
{
	protected GameObject[] m_CellArray = new GameObject[ 0 ];

	/// <summary>Index of the data that the cell shows; it may be past the end of the data.</summary>
	protected int GetDataIndex( int cellIndex )
	{
		return cellIndex + GetCurrentLoopNum() * m_CellMaxPerLine;
	}

	protected override void SetupCells( int cellNum )
	{
		int num = ( m_Grid != null ) ? Mathf.Min( cellNum, m_Grid.childCount ) : cellNum;
		m_CellArray = new GameObject[ num ];
		for( int i = 0; i < num && m_Grid != null; i++ )
		{
			m_CellArray[ i ] = m_Grid.GetChild( i ).gameObject;
		}
	}

	protected override void UpdateCell()
	{
		for( int i = 0; i < m_CellArray.Length; i++ )
		{
			UpdateCell( i, GetDataIndex( i ) );
		}
	}

	protected virtual void UpdateCell( int cellIndex, int dataIndex )
	{
	}
}
