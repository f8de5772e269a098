/*
 * Scrolls the x offset of "_MaskTex" on every material drawn by the panel. The offset falls by 0.6
 * per second and wraps from below 0 back toward 1, and once per cycle it holds at 0.45 for two
 * seconds. Update advances the offset and the hold timer, and LateUpdate writes the offset into
 * the materials.
 */
using UnityEngine;

public class CardEffect : MonoBehaviour {

	UIPanel	m_Panel;
	float m_Offset;

	private readonly float PAUSE_SEC = 2f;
	bool m_bPaused;
	bool m_bPause;
	float m_PauseSec;

	// Use this for initialization
	void Start () {
		m_Panel = GetComponent<UIPanel>();
	}
	
	// Update is called once per frame
	void Update () {

		// マテリアルの移動を止める
		if (m_bPause == true)
		{
			m_PauseSec += Time.deltaTime;
			if (m_PauseSec < PAUSE_SEC)
			{
				return;
			}
			m_bPause = false;
		}

		m_Offset -= Time.deltaTime * 0.6f;
		if (m_Offset < 0f)
		{
			m_Offset += 1;
			// Clearing this on wrap re-arms the single hold for the next cycle.
			m_bPaused = false;
		}

		if ((m_Offset < 0.45f) && (m_bPaused == false))
		{
			m_Offset = 0.45f;
			// Called before m_bPause is set, because LateUpdate skips while paused. Without it the
			// 0.45 offset would not be written before the hold begins.
			LateUpdate();
			m_bPause = true;
			m_bPaused = true;
			m_PauseSec = 0f;
		}
	}

	void LateUpdate()
	{
		if (m_bPause == true)
		{
			return;
		}

		BetterList<UIDrawCall> drawCalln = m_Panel.drawCalls;
		foreach (UIDrawCall call in drawCalln)
		{
			Material mat = call.GetClippedMaterial();

			if (mat == null)
			{
				// Falls back to the panel's plain material when no clipped copy exists.
				mat = call.material;
			}

			if ((mat != null) && (mat.HasProperty("_MaskTex")))
			{
				var offset = mat.GetTextureOffset("_MaskTex");
				offset.x = m_Offset;
				mat.SetTextureOffset("_MaskTex", offset);
			}
		}
	}

}
