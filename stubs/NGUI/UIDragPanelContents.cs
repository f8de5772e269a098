// NGUI stand-in: UIDragPanelContents, put on a widget's collider inside a draggable panel: pressing and dragging it
// drags the panel.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	void Start()
	{
		if (draggablePanel == null)
			draggablePanel = GetComponentInParent<UIDraggablePanel>();
	}

	void OnPress(bool pressed)
	{
		if (enabled && gameObject.activeInHierarchy && draggablePanel != null)
			draggablePanel.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && gameObject.activeInHierarchy && draggablePanel != null)
			draggablePanel.Drag();
	}
}
