// Unity engine stand-in: Input, Touch, TouchPhase, KeyCode. No device is read: a test or the player feeds touches,
// the mouse, keys and axes through the Set* methods between frames, and a press or release counts as "Down"/"Up"
// during the next frame the loop runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }

	public struct LocationInfo
	{
		public float latitude { get; set; }
		public float longitude { get; set; }
		public float altitude { get; set; }
		public float horizontalAccuracy { get; set; }
		public float verticalAccuracy { get; set; }
		public double timestamp { get; set; }
	}

	// No position is sensed: the service is off for the user until a test or the player feeds one with SetLocation.
	public class LocationService
	{
		bool m_fed;

		public bool isEnabledByUser { get { return m_fed; } }
		public LocationServiceStatus status { get; private set; }
		public LocationInfo lastData { get; private set; }

		/// <summary>
		/// Status goes straight to Running or Failed here; on a device Unity reports Initializing
		/// first, until the first fix arrives or the start fails.
		/// </summary>
		public void Start() { status = m_fed ? LocationServiceStatus.Running : LocationServiceStatus.Failed; }
		public void Start(float desiredAccuracyInMeters) { Start(); }
		public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { Start(); }
		public void Stop() { status = LocationServiceStatus.Stopped; }

		public void SetLocation(float latitude, float longitude)
		{
			LocationInfo info = new LocationInfo();
			info.latitude = latitude;
			info.longitude = longitude;
			info.timestamp = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
			lastData = info;
			m_fed = true;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Touch[] s_touches = new Touch[0];
		static readonly bool[] s_mouseHeld = new bool[3];
		static readonly int[] s_mouseDownFrame = { -1, -1, -1 };
		static readonly int[] s_mouseUpFrame = { -1, -1, -1 };
		static readonly Dictionary<KeyCode, int> s_keyDownFrame = new Dictionary<KeyCode, int>();
		static readonly Dictionary<KeyCode, int> s_keyUpFrame = new Dictionary<KeyCode, int>();
		static readonly HashSet<KeyCode> s_keysHeld = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

		public static bool multiTouchEnabled = true;
		public static bool simulateMouseWithTouches = true;
		/// <summary>
		/// These are writable fields here; in Unity, acceleration, deviceOrientation, inputString
		/// and mousePosition are read-only properties filled from the devices.
		/// </summary>
		public static Vector3 acceleration;
		public static DeviceOrientation deviceOrientation = DeviceOrientation.LandscapeLeft;
		public static string inputString = "";
		public static Vector2 compositionCursorPos;
		public static Vector3 mousePosition;
		public static readonly LocationService location = new LocationService();

		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_touches[index]; }

		public static bool GetMouseButton(int button) { return s_mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return s_mouseDownFrame[button] == Time.frameCount; }
		public static bool GetMouseButtonUp(int button) { return s_mouseUpFrame[button] == Time.frameCount; }

		public static bool anyKey { get { return s_keysHeld.Count > 0 || s_mouseHeld[0] || s_mouseHeld[1] || s_mouseHeld[2]; } }
		/// <summary>
		/// Only keys count here; Unity's anyKeyDown is also true on the frame a mouse button is
		/// pressed.
		/// </summary>
		public static bool anyKeyDown { get { foreach (int f in s_keyDownFrame.Values) { if (f == Time.frameCount) return true; } return false; } }

		public static bool GetKey(KeyCode key) { return s_keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { int f; return s_keyDownFrame.TryGetValue(key, out f) && f == Time.frameCount; }
		public static bool GetKeyUp(KeyCode key) { int f; return s_keyUpFrame.TryGetValue(key, out f) && f == Time.frameCount; }

		/// <summary>
		/// An axis that was never set gives 0 here, while Unity throws ArgumentException for an
		/// axis not set up in the Input Manager. No smoothing is applied, so GetAxisRaw returns the
		/// same value as GetAxis.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return s_axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		// ---- feeding (tests and the player) -----------------------------------------------------------------------

		public static void SetTouches(params Touch[] touches)
		{
			s_touches = touches != null ? (Touch[])touches.Clone() : new Touch[0];
		}

		public static void SetMouse(Vector3 position, int button, bool held)
		{
			mousePosition = position;
			if (held != s_mouseHeld[button])
			{
				if (held)
					s_mouseDownFrame[button] = Time.frameCount + 1;
				else
					s_mouseUpFrame[button] = Time.frameCount + 1;
			}
			s_mouseHeld[button] = held;
		}

		public static void SetKey(KeyCode key, bool held)
		{
			if (held && s_keysHeld.Add(key))
				s_keyDownFrame[key] = Time.frameCount + 1;
			else if (!held && s_keysHeld.Remove(key))
				s_keyUpFrame[key] = Time.frameCount + 1;
		}

		public static void SetAxis(string axisName, float value)
		{
			s_axes[axisName] = value;
		}

		// Back to no input at all.
		public static void ResetInputAxes()
		{
			s_touches = new Touch[0];
			for (int i = 0; i < 3; i++)
			{
				s_mouseHeld[i] = false;
				s_mouseDownFrame[i] = -1;
				s_mouseUpFrame[i] = -1;
			}
			s_keysHeld.Clear();
			s_keyDownFrame.Clear();
			s_keyUpFrame.Clear();
			s_axes.Clear();
		}
	}
}
