// NGUI stand-in: UICamera, turns the engine's touches and mouse into NGUI events: the object under a touch (found
// by a raycast through the camera) gets OnPress(true/false), OnDrag(delta) and OnClick. The static members are
// what the game reads of the event in progress, and can be set by a test or a player.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}

	/// <summary>One mouse button or finger: where it is, how it moved, and what it pressed and is over.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public bool dragStarted;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public bool useMouse = true;
	public bool useTouch = true;
	public LayerMask eventReceiverMask = -1;
	public float rangeDistance = -1f;
	/// <summary>Movement in pixels after which a press becomes a drag and, for BasedOnDelta, is no click.</summary>
	public float dragThreshold = 10f;

	public static UICamera current;
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -1;
	public static RaycastHit lastHit;
	public static Vector2 lastTouchPosition = Vector2.zero;

	static List<UICamera> mList = new List<UICamera>();
	static Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();
	const int MouseID = -1;

	/// <summary>The camera that handles the events: the first enabled one.</summary>
	public static UICamera eventHandler
	{
		get
		{
			foreach (UICamera c in mList)
			{
				if (c != null && c.enabled && c.gameObject.activeInHierarchy)
					return c;
			}
			return null;
		}
	}

	/// <summary>Fingers (and the mouse button) down now.</summary>
	public static int touchCount
	{
		get
		{
			int n = 0;
			foreach (MouseOrTouch t in mTouches.Values)
				if (t.pressed != null) ++n;
			return n;
		}
	}

	/// <summary>Fingers (and the mouse button) dragging now.</summary>
	public static int dragCount
	{
		get
		{
			int n = 0;
			foreach (MouseOrTouch t in mTouches.Values)
				if (t.pressed != null && t.dragStarted) ++n;
			return n;
		}
	}

	/// <summary>The record of that finger (the mouse is -1), made when first asked for.</summary>
	public static MouseOrTouch GetTouch(int id)
	{
		MouseOrTouch t;
		if (!mTouches.TryGetValue(id, out t))
		{
			t = new MouseOrTouch();
			mTouches[id] = t;
		}
		return t;
	}

	/// <summary>Casts a ray through each UI camera at the screen point; the first collider hit is the answer.</summary>
	public static bool Raycast(Vector3 inPos, out RaycastHit hit)
	{
		foreach (UICamera uic in mList)
		{
			if (uic == null || !uic.enabled || !uic.gameObject.activeInHierarchy)
				continue;
			Camera cam = uic.GetComponent<Camera>();
			if (cam == null)
				continue;
			Vector3 vp = cam.ScreenToViewportPoint(inPos);
			if (vp.x < 0f || vp.x > 1f || vp.y < 0f || vp.y > 1f)
				continue;
			float dist = uic.rangeDistance > 0f ? uic.rangeDistance : cam.farClipPlane - cam.nearClipPlane;
			if (Physics.Raycast(cam.ScreenPointToRay(inPos), out hit, dist, cam.cullingMask & (int)uic.eventReceiverMask))
			{
				currentCamera = cam;
				return true;
			}
		}
		hit = new RaycastHit();
		return false;
	}

	void Awake() { mList.Add(this); }

	void OnDestroy() { mList.Remove(this); }

	void Update()
	{
		if (eventHandler != this)
			return;
		current = this;
		if (useMouse)
			ProcessMouse();
		if (useTouch)
			ProcessTouches();
		current = null;
	}

	/// <summary>Handles the left mouse button as touch -1.</summary>
	public void ProcessMouse()
	{
		bool down = Input.GetMouseButtonDown(0);
		bool up = Input.GetMouseButtonUp(0);
		MouseOrTouch t = GetTouch(MouseID);
		if (!down && !up && !Input.GetMouseButton(0) && t.pressed == null)
			return;
		ProcessPoint(MouseID, Input.mousePosition, down, up);
	}

	/// <summary>Handles each finger of the engine's touches.</summary>
	public void ProcessTouches()
	{
		for (int i = 0; i < Input.touchCount; ++i)
		{
			Touch touch = Input.GetTouch(i);
			bool down = touch.phase == TouchPhase.Began;
			bool up = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
			ProcessPoint(touch.fingerId, touch.position, down, up);
		}
	}

	void ProcessPoint(int id, Vector2 pos, bool down, bool up)
	{
		currentTouchID = id;
		currentTouch = GetTouch(id);
		MouseOrTouch t = currentTouch;
		if (down)
		{
			t.delta = Vector2.zero;
			t.totalDelta = Vector2.zero;
			t.dragStarted = false;
			t.clickNotification = ClickNotification.Always;
		}
		else
		{
			t.delta = pos - t.pos;
			t.totalDelta += t.delta;
		}
		t.pos = pos;
		lastTouchPosition = pos;

		Camera before = currentCamera;
		t.current = Raycast(pos, out lastHit) ? lastHit.collider.gameObject : null;
		if (t.current == null)
			currentCamera = before;

		if (down)
		{
			t.pressed = t.current;
			Notify(t.pressed, "OnPress", true);
		}
		else if (t.pressed != null && t.delta.sqrMagnitude > 0f)
		{
			if (!t.dragStarted && t.totalDelta.magnitude > dragThreshold)
				t.dragStarted = true;
			if (t.dragStarted)
				Notify(t.pressed, "OnDrag", t.delta);
		}

		if (up)
		{
			GameObject pressedObject = t.pressed;
			Notify(pressedObject, "OnPress", false);
			bool click = t.clickNotification == ClickNotification.Always
				|| t.clickNotification == ClickNotification.BasedOnDelta && t.totalDelta.magnitude <= dragThreshold;
			if (pressedObject != null && pressedObject == t.current && click)
				Notify(pressedObject, "OnClick", null);
			t.pressed = null;
			t.dragStarted = false;
			mTouches.Remove(id);
		}
		currentTouch = null;
		currentTouchID = -1;
	}

	static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
