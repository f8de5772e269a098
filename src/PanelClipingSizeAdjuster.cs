/*
 * Once at start, when the screen aspect ratio is below m_MaxRatio, the UIPanel's clip range is
 * adapted to the screen. The range is either scaled or widened.
 */
using UnityEngine;

public class PanelClipingSizeAdjuster : MonoBehaviour {
	const float NORMAL_WIDTH = 960.0f;

	public bool m_bZoomUpEnabled = false;
	public bool m_bHolizontal = true;
	public bool m_bVertical = true;
	public bool m_bKeepRatio = true;
	public float m_MaxRatio = 1.5f;

	void Start(){
		float ratio = ((float)Screen.width)/((float)Screen.height);
		if( ratio < m_MaxRatio ){
			float scl = HorizontalScaleAdjuster.CalcScale(m_bZoomUpEnabled);

			UIPanel pa = gameObject.GetComponent<UIPanel>();
			Vector4 rel = pa.clipRange;
			// Keep-ratio mode multiplies center and size on the chosen axes by the scale from
			// HorizontalScaleAdjuster.
			if( m_bKeepRatio ){
				if( m_bVertical ){
					rel.y *= scl;
					rel.w *= scl;
				}
				if( m_bHolizontal ){
					rel.x *= scl;
					rel.z *= scl;
				}
			}
			else{
				// Otherwise the width grows by the gap from 960 to the width at height 640, e.g.
				// ratio 4:3 gives about 853.3, shrinking z by about 106.7.
				float gameScreenWidth = 640 * ratio;
				if( m_bHolizontal ){
					rel.z += gameScreenWidth - NORMAL_WIDTH;
				}
			}
			pa.clipRange = rel;
		}
	}
}
