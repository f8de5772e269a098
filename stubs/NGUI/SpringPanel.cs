// NGUI stand-in: SpringPanel, eases a panel's position toward a target, shifting its clipping area the other way so
// the content seems to slide under a fixed window; it switches itself off on arrival.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	UIPanel mPanel;

	void Update()
	{
		if (mPanel == null)
			mPanel = GetComponent<UIPanel>();
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime));
		if ((target - after).sqrMagnitude < 0.0001f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		if (mPanel != null)
		{
			Vector4 cr = mPanel.clipRange;
			cr.x -= after.x - before.x;
			cr.y -= after.y - before.y;
			mPanel.clipRange = cr;
		}
	}

	/// <summary>Starts (or retargets) the spring on go toward pos.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
			sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
