using UnityEngine;

/// <summary>
/// The arrows beside a list that show it can be scrolled. The list's manager shows them when the
/// list is longer than its window and hides them otherwise; a list also hands over its draggable
/// panel, or null when the arrows no longer belong to it.
/// </summary>
public class ListArrowController : MonoBehaviour
{
	public UIDraggablePanel m_DraggeblePanel;

	public void Disp()
	{
		gameObject.SetActive( true );
	}

	public void Hide()
	{
		gameObject.SetActive( false );
	}
}
