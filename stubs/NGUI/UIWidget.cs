// NGUI stand-in: UIWidget, the base of what a UIPanel shows. It holds colour, alpha, pivot and depth and draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth = 0;

	protected Material mMat;
	protected bool mChanged = true;
	UIPanel mPanel;

	public Color color
	{
		get { return mColor; }
		set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; color = c; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { if (mPivot != value) { mPivot = value; MarkAsChanged(); } }
	}

	public int depth
	{
		get { return mDepth; }
		set { if (mDepth != value) { mDepth = value; MarkAsChanged(); } }
	}

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	public virtual Material material
	{
		get { return mMat; }
		set { if (mMat != value) { mMat = value; MarkAsChanged(); } }
	}

	public virtual Texture mainTexture
	{
		get { Material mat = material; return mat != null ? mat.mainTexture : null; }
	}

	/// <summary>The panel that shows this widget: the one it was added to, else the nearest one above it.</summary>
	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
				mPanel = UIPanel.Find(transform);
			return mPanel;
		}
		set { mPanel = value; }
	}

	public bool isChanged { get { return mChanged; } }

	/// <summary>Size of the widget in its own units (the scale gives pixels): 1 by 1, a label its printed text.</summary>
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	public virtual void MarkAsChanged() { mChanged = true; }

	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;
	}

	/// <summary>Offset of the pivot from the bottom-left corner of the widget, as a fraction of its size.</summary>
	public Vector2 pivotOffset
	{
		get
		{
			int i = (int)mPivot;
			return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
		}
	}
}
