// NGUI stand-in: UIDraggablePanel, lets the content of a clipped UIPanel (on the same object) be dragged. Moving it
// shifts the panel by an offset and its clipping area back by the same offset, so the content slides under a fixed
// window; after a drag it coasts on its momentum and, with MomentumAndSpring, springs back within bounds.
// This version also snaps along x to steps of fitCellHeight after a drag (through the game's DragFit), and can
// back up, restore and reset its position and clipping.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring,
	}

	public bool restrictWithinPanel = true;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	/// <summary>How much of a drag moves the content on each axis (0 locks the axis).</summary>
	public Vector3 scale = new Vector3(1f, 0f, 0f);
	public float scrollWheelFactor = 0f;
	public float momentumAmount = 35f;
	public Vector2 relativePositionOnReset = Vector2.zero;
	/// <summary>Distance still to coast after a drag, in the panel's units.</summary>
	public Vector3 currentMomentum = Vector3.zero;
	/// <summary>Step that a released drag snaps to along x (0: no snapping).</summary>
	public float fitCellHeight = 0f;

	UIPanel mPanel;
	bool mPressed = false;
	DragFit mFit = new DragFit();
	bool mFitPending = false;
	Vector3 mStartPos;
	Vector4 mStartClip;
	Vector3 mBackupPos;
	Vector4 mBackupClip;

	/// <summary>The panel's transform, which a drag moves.</summary>
	public Transform mTrans { get { return transform; } }

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
				mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	/// <summary>Bounds of the active widgets below the panel, in the panel's own space.</summary>
	public Bounds bounds
	{
		get
		{
			bool any = false;
			Bounds b = new Bounds(Vector3.zero, Vector3.zero);
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			{
				Vector2 size = w.relativeSize;
				Vector2 po = w.pivotOffset;
				for (int i = 0; i < 4; ++i)
				{
					Vector3 corner = new Vector3(((i & 1) - po.x) * size.x, ((i >> 1) - po.y) * size.y, 0f);
					Vector3 p = transform.InverseTransformPoint(w.transform.TransformPoint(corner));
					if (!any)
					{
						b = new Bounds(p, Vector3.zero);
						any = true;
					}
					else
					{
						b.Encapsulate(p);
					}
				}
			}
			return b;
		}
	}

	void Start()
	{
		mStartPos = transform.localPosition;
		mStartClip = panel != null ? panel.clipRange : Vector4.zero;
		mBackupPos = mStartPos;
		mBackupClip = mStartClip;
		mFit.Initialize(mStartPos);
		mFit.SetCellHeight(fitCellHeight);
		mFit.SetDraggablePanel(this);
	}

	public bool IsStartFit() { return mFit.IsStart(); }
	public void FitOff() { mFit.Off(); }
	public void ResetFinishedFit() { mFit.ResetFinished(); }

	public void backupPanel()
	{
		mBackupPos = transform.localPosition;
		mBackupClip = panel != null ? panel.clipRange : Vector4.zero;
	}

	public void resumePanel() { SetPanel(mBackupPos, mBackupClip); }

	public void resetPanel() { SetPanel(mStartPos, mStartClip); }

	void SetPanel(Vector3 pos, Vector4 clip)
	{
		DisableSpring();
		currentMomentum = Vector3.zero;
		transform.localPosition = pos;
		if (panel != null)
			panel.clipRange = clip;
	}

	/// <summary>Moves the content by relative (panel units), the clipping area staying where it is on screen.</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.x -= relative.x;
			cr.y -= relative.y;
			panel.clipRange = cr;
		}
	}

	/// <summary>Moves the panel to pos (its local position), keeping the clipping area in place on screen.</summary>
	public void SetPos(Vector3 pos)
	{
		MoveRelative(pos - transform.localPosition);
	}

	/// <summary>Scrolls so that x and y (0..1, left to right and top to bottom) of the overflowing content show.</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Bounds b = bounds;
		if (panel == null || b.min.x == b.max.x || b.min.y == b.max.y)
			return;
		Vector4 cr = ClipArea();
		float hx = cr.z * 0.5f;
		float hy = cr.w * 0.5f;
		float ox = Mathf.Lerp(b.min.x + hx, b.max.x - hx, x);
		float oy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, y);
		MoveRelative(new Vector3(scale.x != 0f ? cr.x - ox : 0f, scale.y != 0f ? cr.y - oy : 0f, 0f));
	}

	public void ResetPosition()
	{
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, false);
		currentMomentum = Vector3.zero;
	}

	/// <summary>Brings the content back within the clipping area, at once or by a spring. True if it had to move.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		Vector3 offset = ConstrainOffset();
		if (offset.sqrMagnitude < 0.000001f)
			return false;
		if (instant || dragEffect != DragEffect.MomentumAndSpring)
		{
			MoveRelative(offset);
			currentMomentum = Vector3.zero;
		}
		else
		{
			SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
		}
		return true;
	}

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null)
			sp.enabled = false;
	}

	/// <summary>A press on the content starts a drag; its release lets it coast and spring back.</summary>
	public void Press(bool pressed)
	{
		if (!enabled || !gameObject.activeInHierarchy)
			return;
		mPressed = pressed;
		mFitPending = !pressed && fitCellHeight > 0f;
		if (pressed)
		{
			currentMomentum = Vector3.zero;
			DisableSpring();
			mFit.Off();
		}
		else if (restrictWithinPanel && dragEffect == DragEffect.MomentumAndSpring && currentMomentum.sqrMagnitude < 0.0001f)
		{
			RestrictWithinBounds(false);
		}
	}

	/// <summary>Moves the content by the current touch's movement, on the axes that scale lets move.</summary>
	public void Drag()
	{
		if (!enabled || !mPressed || UICamera.currentTouch == null)
			return;
		Vector2 delta = UICamera.currentTouch.delta * UIRoot.GetPixelSizeAdjustment(gameObject);
		Vector3 offset = Vector3.Scale(new Vector3(delta.x, delta.y, 0f), scale);
		MoveRelative(offset);
		currentMomentum = Vector3.Lerp(currentMomentum, offset * (momentumAmount * 0.1f), 0.5f);
		if (restrictWithinPanel && dragEffect != DragEffect.MomentumAndSpring)
			RestrictWithinBounds(true);
	}

	/// <summary>A turn of the wheel (or a scripted scroll) adds to the momentum, if the wheel is in use.</summary>
	public void Scroll(float delta)
	{
		if (!enabled || scrollWheelFactor == 0f)
			return;
		DisableSpring();
		currentMomentum += scale * (delta * scrollWheelFactor);
	}

	void LateUpdate()
	{
		if (!mPressed && mFitPending && currentMomentum.magnitude < DragFit.START_FIT_DIFF)
		{
			mFitPending = false;
			currentMomentum = Vector3.zero;
			mFit.SetCellHeight(fitCellHeight);
			mFit.Start(transform.localPosition);
		}
		if (mFit.IsStart())
		{
			mFit.UpdateMain();
			return;
		}
		if (mPressed || currentMomentum.sqrMagnitude < 0.0001f)
			return;
		Vector3 step = currentMomentum * (1f - Mathf.Exp(-9f * Time.unscaledDeltaTime));
		currentMomentum -= step;
		MoveRelative(step);
		if (currentMomentum.sqrMagnitude < 0.0001f)
		{
			currentMomentum = Vector3.zero;
			if (restrictWithinPanel && dragEffect == DragEffect.MomentumAndSpring)
				RestrictWithinBounds(false);
		}
		else if (restrictWithinPanel && dragEffect == DragEffect.Momentum)
		{
			RestrictWithinBounds(true);
		}
	}

	/// <summary>The clipping area (centre and size); the whole screen around the centre when the panel does not clip.</summary>
	Vector4 ClipArea()
	{
		Vector4 cr = panel != null ? panel.clipRange : Vector4.zero;
		if (panel == null || panel.clipping == UIDrawCall.Clipping.None || cr.z == 0f || cr.w == 0f)
		{
			float adj = UIRoot.GetPixelSizeAdjustment(gameObject);
			cr.z = Screen.width * adj;
			cr.w = Screen.height * adj;
		}
		return cr;
	}

	/// <summary>How far the content must move to fill the clipping area (if larger) or lie inside it (if smaller).</summary>
	Vector3 ConstrainOffset()
	{
		Bounds b = bounds;
		Vector4 cr = ClipArea();
		Vector3 offset = Vector3.zero;
		offset.x = scale.x != 0f ? Constrain(b.min.x, b.max.x, cr.x - cr.z * 0.5f, cr.x + cr.z * 0.5f) : 0f;
		offset.y = scale.y != 0f ? Constrain(b.min.y, b.max.y, cr.y - cr.w * 0.5f, cr.y + cr.w * 0.5f) : 0f;
		return offset;
	}

	static float Constrain(float min, float max, float areaMin, float areaMax)
	{
		if (max - min > areaMax - areaMin)
		{
			if (min > areaMin) return areaMin - min;
			if (max < areaMax) return areaMax - max;
		}
		else
		{
			if (max > areaMax) return areaMax - max;
			if (min < areaMin) return areaMin - min;
		}
		return 0f;
	}
}
