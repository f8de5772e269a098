/*
 * Keeps one persistent camera rig across scene loads: the first instance to wake becomes the
 * static Instance and survives loads, while later copies destroy themselves. On waking it caches
 * the UICamera components of five of its seven cameras and gives each camera its own culling mask.
 */
using UnityEngine;

/// <summary>
///  카메라를 마스터한다.
/// </summary>
public class CameraMaster : MonoBehaviour
{

	/// <summary>
	/// 싱글톤 인스턴스.
	/// </summary>
	private static CameraMaster 	mInstance = null;
	public static CameraMaster Instance { get { return mInstance; } }

	public Camera m_CameraLowest;
	public Camera m_CameraLow;
	public Camera m_CameraEMid;
    public Camera m_CameraMid;
	public Camera m_CameraHit;
	public Camera m_CameraFrt;
    public Camera m_CameraEnd;

	private UICamera mUiCameraLowest;
	public UICamera UiCameraLowest {
		get {
			return mUiCameraLowest;
		}
	}

	private UICamera mUiCameraLow;
	public UICamera UiCameraLow {
		get {
			return mUiCameraLow;
		}
	}

	private UICamera mUiCameraMid;
	public UICamera UiCameraMid {
		get {
			return mUiCameraMid;
		}
	}

	private UICamera mUiCameraHit;
	public UICamera UiCameraHit {
		get {
			return mUiCameraHit;
		}
	}

	private UICamera mUiCameraFrt;
	/// <summary>
	/// Returns the UICamera taken from m_CameraEnd in Awake, which is stored in the field named
	/// mUiCameraFrt.
	/// </summary>
	public UICamera UiCameraEnd {
		get {
			return mUiCameraFrt;
		}
	}


	// 초기화 한다.
	void Awake()
	{
		
		if (m_CameraLowest == null
		    || m_CameraLow == null
		    || m_CameraEMid == null
		    || m_CameraMid == null
		    || m_CameraHit == null
		    || m_CameraFrt == null
            || m_CameraEnd == null)
		{
			Debug.LogError("Please Set StartUp Camera");
		}
		

		// A duplicate destroys its whole GameObject and returns before caching, so only the first
		// instance fills its UICamera fields.
		if (mInstance == null)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
			return;
		}


		mUiCameraLowest = m_CameraLowest.gameObject.GetComponent<UICamera> ();
		mUiCameraLow = m_CameraLow.gameObject.GetComponent<UICamera> ();
		mUiCameraMid = m_CameraMid.gameObject.GetComponent<UICamera> ();
		mUiCameraHit = m_CameraHit.gameObject.GetComponent<UICamera> ();
        mUiCameraFrt = m_CameraEnd.gameObject.GetComponent<UICamera>();

		
		// Each mask is one power of two, so each camera draws a single layer; 2097152 is 1<<21,
		// layer 21.
		m_CameraLowest.cullingMask = 2097152;
		m_CameraLow.cullingMask = 32768;
		m_CameraEMid.cullingMask = 65536;
		m_CameraMid.cullingMask = 16777216;
		m_CameraHit.cullingMask = 131072;
		m_CameraFrt.cullingMask = 262144;
        m_CameraEnd.cullingMask = 524288;
    }
}
