/*
 * Each frame, fits this camera's viewport to the screen rectangle between two marker transforms as
 * seen by sourceCamera, and scales its orthographic size to match.
 */
using UnityEngine;

/// <summary>
/// UIウインドウ等で使われているViewportカメラ設定。
/// Unity公式Blog (UI Tip 10) より一部変更して流用。
/// http://blogs.unity3d.com/2013/10/10/ui-tip-10-viewport/
/// </summary>
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public float fullSize = 1f;
    public Transform topLeft;
    public Transform bottomRight;

    Camera mCam;

    void Start()
    {
        mCam = camera;
        if (sourceCamera == null)
        {
            sourceCamera = Camera.main;
        }
    }

    void LateUpdate()
    {
        if (topLeft != null && bottomRight != null)
        {
            Vector3 topLeftInScreenPoint = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 bottomRightInScreenPoint = sourceCamera.WorldToScreenPoint(bottomRight.position);
            // Screen y grows upward, so the bottom-right marker gives the rect's y. For an 800x600
            // screen with markers at (200,450) and (600,150), the rect is (0.25, 0.25, 0.5, 0.5).
            Rect rect = new Rect(
                topLeftInScreenPoint.x / Screen.width,
                bottomRightInScreenPoint.y / Screen.height,
                (bottomRightInScreenPoint.x - topLeftInScreenPoint.x) / Screen.width,
                (topLeftInScreenPoint.y - bottomRightInScreenPoint.y) / Screen.height
                );

            // Keeps world units per pixel as at full screen: a rect height of 0.5 with fullSize 1
            // gives 0.5.
            float orthographicSize = fullSize * rect.height;

            // 変更した時のみ値を設定する
            if (rect != mCam.rect)
            {
                mCam.rect = rect;
            }
            if (mCam.orthographicSize != orthographicSize)
            {
                mCam.orthographicSize = orthographicSize;
            }
        }
    }
}
