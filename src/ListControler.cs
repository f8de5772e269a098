using UnityEngine;

/// <summary>
/// Base of the looped lists: a UIDraggablePanel over a UIGrid that holds a fixed number of cell
/// objects, fewer than the data rows. The scroll is read from the movement of the panel's clip
/// centre; each time it passes one more row (plus the change offset), the grid is moved one row
/// along the scroll and the loop number (the first data row shown) goes up by one, so the same
/// cells come back showing later data. The subclass draws the cells in UpdateCell, reading the
/// loop number through GetCurrentLoopNum.
/// </summary>
public class ListControler : MonoBehaviour
{
	public enum ScrollType
	{
		eVertical = 0,
		eHorizontal,
	}

	public UIDraggablePanel m_DraggablePanel;

	protected ScrollType m_eScrollType = ScrollType.eVertical;
	protected int m_CurrentLoopNum = 0;		// first data row the cells show
	protected int m_MaxLoopNum = 0;			// last loop number, where the final row is in the cells
	protected float m_CurrentScrollValue = 0f;	// distance scrolled from the top (or left) of the list
	protected float m_OldClipCenter = 0f;		// clip centre read last frame

	protected int m_DataNum = 0;
	protected int m_CellNum = 0;
	protected int m_CellHeight = 1;
	protected int m_CellMaxPerLine = 1;
	protected int m_CellChangeOffset = 0;
	protected Vector4 m_ClipRange;

	protected Transform m_Grid;				// parent of the cells, moved one row per loop
	private int m_GridLoopNum = 0;			// loop number the grid position stands for
	private bool m_bSetupRoop = false;

	/// <summary>
	/// Sets the list up for dataNum items shown in cellNum cells, cellMaxPerLine to a row of
	/// cellHeight. The scroll position is kept (ResetLoop returns it to the top); the loop number
	/// is brought within the new range. The cells are not drawn here.
	/// </summary>
	protected void SetupRoop( int dataNum, int cellNum, int cellHeight, int cellMaxPerLine, int cellChangeOffset, Vector4 clipRange, ScrollType scrollType )
	{
		m_DataNum = dataNum;
		m_CellNum = cellNum;
		m_CellHeight = cellHeight > 0 ? cellHeight : 1;
		m_CellMaxPerLine = cellMaxPerLine > 0 ? cellMaxPerLine : 1;
		m_CellChangeOffset = cellChangeOffset;
		m_ClipRange = clipRange;
		m_eScrollType = scrollType;

		int dataLines = ( m_DataNum + m_CellMaxPerLine - 1 ) / m_CellMaxPerLine;
		int cellLines = m_CellNum / m_CellMaxPerLine;
		m_MaxLoopNum = Mathf.Max( 0, dataLines - cellLines );

		if( m_Grid == null && m_DraggablePanel != null )
		{
			UIGrid grid = m_DraggablePanel.GetComponentInChildren<UIGrid>();
			if( grid != null )
			{
				m_Grid = grid.transform;
			}
		}
		SetupCells( cellNum );

		if( m_DraggablePanel != null )
		{
			m_OldClipCenter = getClipCenter();
		}
		m_bSetupRoop = true;

		// The caller draws the cells (UpdateCell) once its data is ready.
		m_CurrentLoopNum = Mathf.Clamp( m_CurrentLoopNum, 0, m_MaxLoopNum );
		moveGrid();
	}

	/// <summary>
	/// Returns the list to its top: the panel is moved back by the distance scrolled, the grid to
	/// its first row and the loop number to 0.
	/// </summary>
	protected void ResetLoop()
	{
		if( m_DraggablePanel != null && m_CurrentScrollValue != 0f )
		{
			m_DraggablePanel.DisableSpring();
			m_DraggablePanel.currentMomentum = Vector3.zero;
			m_DraggablePanel.MoveRelative( scrollToAxis( m_CurrentScrollValue ) );
		}
		m_CurrentScrollValue = 0f;
		m_CurrentLoopNum = 0;
		moveGrid();
		if( m_DraggablePanel != null )
		{
			m_OldClipCenter = getClipCenter();
		}
	}

	protected int GetCurrentLoopNum()
	{
		return m_CurrentLoopNum;
	}

	/// <summary>True when no content is left above the clip window (or the panel cannot scroll vertically).</summary>
	public static bool IsTopEnd( UIDraggablePanel draggablePanel )
	{
		Vector4 clipRange = draggablePanel.panel.clipRange;
		float hv = clipRange.w == 0f ? Screen.height : clipRange.w * 0.5f;
		if( !Mathf.Approximately( draggablePanel.scale.y, 0f ) && draggablePanel.bounds.max.y > clipRange.y + hv )
		{
			return false;
		}
		return true;
	}

	/// <summary>True when no content is left below the clip window (or the panel cannot scroll vertically).</summary>
	public static bool IsBottomEnd( UIDraggablePanel draggablePanel )
	{
		Vector4 clipRange = draggablePanel.panel.clipRange;
		float hv = clipRange.w == 0f ? Screen.height : clipRange.w * 0.5f;
		if( !Mathf.Approximately( draggablePanel.scale.y, 0f ) && draggablePanel.bounds.min.y < clipRange.y - hv )
		{
			return false;
		}
		return true;
	}

	public bool IsTopEnd()
	{
		return IsTopEnd( m_DraggablePanel );
	}

	public bool IsBottomEnd()
	{
		return IsBottomEnd( m_DraggablePanel );
	}

	/// <summary>Draws every cell for the current loop number.</summary>
	protected virtual void UpdateCell()
	{
	}

	/// <summary>Called by SetupRoop with the number of cells, before the cells are drawn.</summary>
	protected virtual void SetupCells( int cellNum )
	{
	}

	void LateUpdate()
	{
		if( !m_bSetupRoop || m_DraggablePanel == null )
		{
			return;
		}

		float center = getClipCenter();
		float delta = center - m_OldClipCenter;
		m_OldClipCenter = center;
		// Scrolling down moves the clip centre down (y falls); scrolling right moves it right.
		m_CurrentScrollValue += ( m_eScrollType == ScrollType.eVertical ) ? -delta : delta;

		// A row is recycled once it has gone the change offset past the top (left) edge.
		int loop = Mathf.FloorToInt( ( m_CurrentScrollValue - Mathf.Abs( m_CellChangeOffset ) ) / m_CellHeight );
		loop = Mathf.Clamp( loop, 0, m_MaxLoopNum );
		if( loop != m_CurrentLoopNum )
		{
			setLoopNum( loop );
		}
	}

	private void setLoopNum( int loop )
	{
		m_CurrentLoopNum = loop;
		moveGrid();
		UpdateCell();
	}

	/// <summary>
	/// Moves the grid by the loops changed since it was last placed, so that the cells keep their
	/// place on screen. Relative, because a subclass may set m_CurrentLoopNum itself.
	/// </summary>
	private void moveGrid()
	{
		if( m_Grid != null && m_GridLoopNum != m_CurrentLoopNum )
		{
			m_Grid.localPosition += scrollToAxis( ( m_CurrentLoopNum - m_GridLoopNum ) * m_CellHeight );
		}
		m_GridLoopNum = m_CurrentLoopNum;
	}

	// The movement of the content that scrolls the list back by value.
	private Vector3 scrollToAxis( float value )
	{
		return ( m_eScrollType == ScrollType.eVertical ) ? new Vector3( 0f, -value, 0f ) : new Vector3( value, 0f, 0f );
	}

	private float getClipCenter()
	{
		UIPanel panel = m_DraggablePanel.panel;
		if( panel == null )
		{
			return 0f;
		}
		return ( m_eScrollType == ScrollType.eVertical ) ? panel.clipRange.y : panel.clipRange.x;
	}
}
