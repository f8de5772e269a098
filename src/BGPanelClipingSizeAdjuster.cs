/*
 * Sets a UIPanel clip range to a fixed height of 640 and scales the width by the screen aspect:
 * 960x480 gives 960*(640/480)=1280.
 */
using UnityEngine;

public class BGPanelClipingSizeAdjuster : MonoBehaviour
{
	public UIPanel m_Panel;

	private void Update()
	{
	}

	public void AdjustClipingSize()
	{
		int width = Screen.width;
		int height = Screen.height;
		Vector4 clipRange = m_Panel.clipRange;
		clipRange.z = (float)width * (640f / (float)height);
		clipRange.w = 640f;
		m_Panel.clipRange = clipRange;
	}
}
