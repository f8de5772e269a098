// NGUI stand-in: UIPanel, the holder of widgets that NGUI draws together. It keeps its widgets, alpha and clipping
// and sorts its widgets into draw calls by material; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = Vector4.zero;

	List<UIWidget> mWidgets = new List<UIWidget>();
	Dictionary<Material, UIDrawCall> mCalls = new Dictionary<Material, UIDrawCall>();
	BetterList<UIDrawCall> mDrawCalls = new BetterList<UIDrawCall>();

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	/// <summary>Clipping area in the panel's own space: centre x, centre y, width, height.</summary>
	public Vector4 clipRange
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Matrix4x4 worldToLocal { get { return transform.worldToLocalMatrix; } }

	/// <summary>The draw calls of the panel's widgets now, one per material.</summary>
	public BetterList<UIDrawCall> drawCalls
	{
		get
		{
			mDrawCalls.Clear();
			foreach (UIWidget w in Widgets())
			{
				Material mat = w.material;
				if (mat == null)
					continue;
				UIDrawCall dc;
				if (!mCalls.TryGetValue(mat, out dc))
				{
					dc = new UIDrawCall(mat);
					mCalls[mat] = dc;
				}
				dc.clipping = mClipping;
				bool listed = false;
				foreach (UIDrawCall d in mDrawCalls)
					listed |= d == dc;
				if (!listed)
					mDrawCalls.Add(dc);
			}
			return mDrawCalls;
		}
	}

	/// <summary>The nearest panel on t or above it, or null.</summary>
	public static UIPanel Find(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null)
				return p;
		}
		return null;
	}

	public void AddWidget(UIWidget w)
	{
		if (w == null)
			return;
		if (!mWidgets.Contains(w))
			mWidgets.Add(w);
		w.panel = this;
	}

	public void RemoveWidget(UIWidget w)
	{
		if (w == null)
			return;
		mWidgets.Remove(w);
		if (w.panel == this)
			w.panel = null;
	}

	/// <summary>Marks every widget of the panel as changed, so all is built again.</summary>
	public void Refresh()
	{
		foreach (UIWidget w in Widgets())
			w.MarkAsChanged();
	}

	/// <summary>Sets the alpha of this panel and of every panel below it.</summary>
	public void SetAlphaRecursive(float val, bool rebuildList)
	{
		foreach (UIPanel p in GetComponentsInChildren<UIPanel>(true))
			p.alpha = val;
	}

	List<UIWidget> Widgets()
	{
		List<UIWidget> list = new List<UIWidget>();
		foreach (UIWidget w in mWidgets)
		{
			if (w != null && w.panel == this)
				list.Add(w);
		}
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			if (w.panel == this && !list.Contains(w))
				list.Add(w);
		}
		return list;
	}
}
