// NGUI stand-in: UIRoot, the top of a UI that is laid out for a fixed screen height (manualHeight).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 640;

	/// <summary>UI units per screen pixel: the layout height over the screen height.</summary>
	public float pixelSizeAdjustment
	{
		get { return (float)manualHeight / Mathf.Max(2, Screen.height); }
	}

	/// <summary>The pixel size adjustment of the root above go, or 1 when it has none.</summary>
	public static float GetPixelSizeAdjustment(GameObject go)
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			UIRoot root = t.GetComponent<UIRoot>();
			if (root != null)
				return root.pixelSizeAdjustment;
		}
		return 1f;
	}
}
