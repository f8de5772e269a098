// Unity engine stand-in: Camera (projection math for perspective and orthographic views, nothing rendered) and Screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		// The game runs landscape at 1136x640 (InitResolution sets it).
		public static int width = 1136;
		public static int height = 640;
		public static bool fullScreen;
		public static float dpi = 326f;
		public static int sleepTimeout = -2;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;

		/// <summary>
		/// Takes effect at once; Unity applies a resolution change at the end of the frame.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The enabled cameras of the scene, by depth.
		static List<Camera> Live()
		{
			List<Camera> live = new List<Camera>(FindObjectsOfType<Camera>());
			live.RemoveAll(c => !c.enabled);
			live.Sort((a, b) => a.depth.CompareTo(b.depth));
			return live;
		}

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Live())
				{
					if (c.gameObject.tag == "MainCamera")
					{
						return c;
					}
				}
				return null;
			}
		}

		public static Camera current { get { return null; } }

		public static Camera[] allCameras { get { return Live().ToArray(); } }
		public static int allCamerasCount { get { return Live().Count; } }

		public Rect pixelRect
		{
			// Always scaled by Screen, ignoring targetTexture; Unity measures pixelRect against a
			// set target texture.
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

		// Camera space looks down -z (right-handed, as Unity's camera matrices are).
		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}

		public Matrix4x4 cameraToWorldMatrix
		{
			get { return worldToCameraMatrix.inverse; }
		}

		/// <summary>
		/// Draws nothing; Unity renders the camera on this call.
		/// </summary>
		public void Render() { }

		// Point in camera view space, with z the distance in front of the camera.
		Vector3 ToView(Vector3 world)
		{
			return Quaternion.Inverse(transform.rotation) * (world - transform.position);
		}

		Vector3 FromView(Vector3 view)
		{
			return transform.position + transform.rotation * view;
		}

		// Half size of the view at distance 1 (perspective) or absolute (orthographic).
		Vector2 HalfExtent(float dist)
		{
			float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * dist;
			return new Vector2(halfH * aspect, halfH);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = ToView(position);
			Vector2 h = HalfExtent(orthographic ? 1f : v.z);
			if (h.x == 0f || h.y == 0f)
			{
				return new Vector3(0.5f, 0.5f, v.z);
			}
			return new Vector3(0.5f + 0.5f * v.x / h.x, 0.5f + 0.5f * v.y / h.y, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 h = HalfExtent(orthographic ? 1f : position.z);
			Vector3 view = new Vector3((position.x - 0.5f) * 2f * h.x, (position.y - 0.5f) * 2f * h.y, position.z);
			return FromView(view);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			if (orthographic)
			{
				Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
				return new Ray(origin, transform.forward);
			}
			// A perspective ray starts at the camera position here, while Unity's starts on the
			// near plane; both point through the same viewport point.
			Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
			return new Ray(transform.position, far - transform.position);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}
	}
}
