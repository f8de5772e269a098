using UnityEngine;

/// <summary>
/// Tween the drag amount of a draggable panel.
/// </summary>

[AddComponentMenu("NGUI/Tween/Position")]
public class TweenDragAmount : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public UIDraggablePanel m_DraggablePanel;

	/// <summary>
	/// m_DraggablePanel must be assigned. Example: from (0,0) to (1,0) at factor 0.5 gives drag
	/// amount (0.5,0).
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished) {
		Vector3 drag = from * (1 - factor) + to * factor;
		m_DraggablePanel.SetDragAmount(drag.x, drag.y, false);
	}

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public TweenDragAmount Begin (GameObject go, float duration, Vector3 pos) {
		TweenDragAmount comp = UITweener.Begin<TweenDragAmount>(go, duration);
		comp.from = comp.to;
		comp.to = pos;
		// A zero or negative duration samples the end value at once and disables the tween.
		if (duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
