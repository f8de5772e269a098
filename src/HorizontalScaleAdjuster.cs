/*
 * On start, rescales this object to fit the screen against a 960-wide, 640-high reference layout,
 * but only when the aspect ratio is below m_MaxRatio. It can either scale uniformly or stretch x
 * only, and can also scale the local position. CalcScale is public and static so other code can
 * compute the same factor.
 */
using UnityEngine;

public class HorizontalScaleAdjuster : MonoBehaviour
{
    const float NORMAL_WIDTH = 960.0f;
    public bool m_bZoomUpEnabled = false;
    public bool bPos = false;
    public bool bKeepRatio = true;

    public float m_MaxRatio = 1.5f;

    void Start()
    {
        var local = this.gameObject.transform;

        // For example, 1024x768 gives 1.333.
        var currentRatio = (float)Screen.width / (float)Screen.height;
        
        // Screens wider than m_MaxRatio (default 1.5, which equals 960/640) leave the object
        // untouched.
        if(currentRatio < m_MaxRatio)
        {
            float scale = CalcScale(m_bZoomUpEnabled);
            Vector3 newScaleVec = Vector3.one * scale;

            if (bKeepRatio)
            {
                local.localScale = newScaleVec;
            }
            else
            {
                // Width the screen would have at a height of 640; the difference from 960 is added
                // to x. At 1024x768 this is 853.3, so x scale drops by 106.7.
                float newWidth = 640.0f * currentRatio;
                Vector3 localScaleVec = local.localScale;
                localScaleVec.x += (newWidth-NORMAL_WIDTH);
                local.localScale = localScaleVec;
            }

            if (bPos)
            {
                var pos = local.localPosition;
                var z = pos.z;
                // Scales x and y of the position; z is restored so depth is unchanged.
                pos *= scale;
                pos.z = z;
                local.localPosition = pos;
            }
        }
    }

    // スケール値を逆校正する (塗り切れ防止)
    public static float CalcScale(bool bZoomUp)
    {
        // Screen width at a 640 height divided by 960. At 1024x768 this gives 0.889. At 1920x1080
        // it gives 1.185, which is clamped to 1 unless bZoomUp is set.
        var scale = ((float) Screen.width * (640.0f / (float) Screen.height)) / NORMAL_WIDTH;
        if (scale > 1.0f && bZoomUp == false) return 1.0f;
        return scale;
    }
}
