/*
 * Slides a pull-out panel between a closed and an opened local position, either by finger drag or
 * by automatic motion. A drag moves the panel directly; on release, the direction of the last drag
 * decides whether it snaps open or shut. Update then accelerates the panel toward that end until
 * Move reports it is clamped at one. During an automatic run isOpened names the state being left,
 * so an opened panel with autoProcessing set travels toward closed. The contents root is activated
 * before movement and deactivated when closing finishes.
 */
using UnityEngine;

public class CommonPullTabController : MonoBehaviour
{
	public UIButton m_pullTab;

	public GameObject m_pullObject;

	public GameObject m_contentsRoot;

	public Vector2 m_closedPos;

	public Vector2 m_openedPos;

	public float m_autoOpenRate = 0.5f;

	public float m_autoCloseRate = 0.1f;

	private Transform m_pullObjectTransform;

	private Vector2 m_openDir;

	private Vector2 m_delta;

	private float m_fullDistance;

	public bool autoProcessing { get; private set; }

	public bool isOpened { get; private set; }

	public bool dragging { get; private set; }

	private void Awake()
	{
		m_pullObjectTransform = m_pullObject.transform;
	}

	private void Start()
	{
		// The length is taken before Normalize so it keeps the full closed-to-opened distance; if
		// the two positions are equal, Normalize leaves a zero direction.
		m_openDir = m_openedPos - m_closedPos;
		m_fullDistance = m_openDir.magnitude;
		m_openDir.Normalize();
	}

	/// <summary>
	/// Treats the last drag as a movement toward the other end, so OnReleaseButton flips the
	/// state; a running animation is treated as zero movement, so it turns back. The animation
	/// then starts from zero speed.
	/// </summary>
	public void ChangeState()
	{
		if (!m_contentsRoot.activeInHierarchy)
		{
			DispOnContents();
		}
		m_delta = autoProcessing ? Vector2.zero : (isOpened ? -m_openDir : m_openDir);
		dragging = true;
		autoProcessing = false;
		OnReleaseButton();
		m_delta = Vector2.zero;
	}

	private void OnDragTab()
	{
		if (!autoProcessing)
		{
			if (!m_contentsRoot.activeInHierarchy)
			{
				DispOnContents();
			}
			dragging = true;
			// The touch delta is in screen pixels; the adjustment converts it to UI units so the
			// panel follows the finger.
			m_delta = UICamera.currentTouch.delta * UIRoot.GetPixelSizeAdjustment(base.gameObject);
			Move(m_delta);
		}
	}

	private void OnClickTab()
	{
		if (!m_contentsRoot.activeInHierarchy)
		{
			DispOnContents();
		}
		// Starts the automatic run in the direction given by the current isOpened, so a closed
		// panel opens and an opened one closes.
		autoProcessing = true;
		dragging = false;
		m_delta = Vector2.zero;
	}

	private void OnReleaseButton()
	{
		if (!autoProcessing && dragging)
		{
			if (!isOpened)
			{
				// Example with openDir (1,0): a last drag of (-3,0) gives a dot product of -3, so
				// isOpened becomes true and Update closes the panel; a drag of (2,0) leaves it
				// false and the panel opens.
				Vector2 vector = m_pullObjectTransform.localPosition;
				vector -= m_closedPos;
				autoProcessing = true;
				if (Vector2.Dot(m_delta, m_openDir) <= 0f)
				{
					isOpened = true;
				}
			}
			else
			{
				Vector2 vector2 = m_pullObjectTransform.localPosition;
				vector2 -= m_openedPos;
				autoProcessing = true;
				// On an opened panel, a drag toward open or no movement at all (dot >= 0) marks it
				// as being left, so it closes; a drag toward closed keeps it open.
				if (Vector2.Dot(m_delta, m_openDir) >= 0f)
				{
					isOpened = false;
				}
			}
		}
		dragging = false;
	}

	private void Update()
	{
		if (dragging)
		{
			// A drag that ends without a release event is caught here. It starts the automatic run
			// toward the end opposite isOpened, without checking the drag direction.
			if (UICamera.currentTouch == null && UICamera.dragCount == 0)
			{
				dragging = false;
				autoProcessing = true;
			}
		}
		else if (isOpened)
		{
			if (autoProcessing)
			{
				// The step grows by 15 units every frame (15, 30, 45...), so speed depends on
				// frame rate, until Move clamps at an end.
				m_delta += m_openDir * -10f * 1.5f;
				if (!Move(m_delta))
				{
					isOpened = false;
					autoProcessing = false;
					DispOffContents();
				}
			}
		}
		else if (autoProcessing)
		{
			m_delta += m_openDir * 10f * 1.5f;
			if (!Move(m_delta))
			{
				isOpened = true;
				autoProcessing = false;
			}
		}
	}

	private void DispOffContents()
	{
		m_contentsRoot.SetActive(value: false);
	}

	private void DispOnContents()
	{
		m_contentsRoot.SetActive(value: true);
	}

	private bool Move(Vector2 delta)
	{
		// Adds m_delta; both callers pass that same field as delta. Each axis is clamped to the
		// box spanned by the two positions, and the result is false once the panel sits exactly on
		// either end.
		Vector3 localPosition = m_pullObjectTransform.localPosition;
		localPosition.x += m_delta.x;
		localPosition.y += m_delta.y;
		if (m_closedPos.x < m_openedPos.x)
		{
			localPosition.x = Mathf.Clamp(localPosition.x, m_closedPos.x, m_openedPos.x);
		}
		else
		{
			localPosition.x = Mathf.Clamp(localPosition.x, m_openedPos.x, m_closedPos.x);
		}
		if (m_closedPos.y < m_openedPos.y)
		{
			localPosition.y = Mathf.Clamp(localPosition.y, m_closedPos.y, m_openedPos.y);
		}
		else
		{
			localPosition.y = Mathf.Clamp(localPosition.y, m_openedPos.y, m_closedPos.y);
		}
		m_pullObjectTransform.localPosition = localPosition;
		if (localPosition.x == m_closedPos.x && localPosition.y == m_closedPos.y)
		{
			return false;
		}
		if (localPosition.x == m_openedPos.x && localPosition.y == m_openedPos.y)
		{
			return false;
		}
		return true;
	}

	public void CloseImmediate()
	{
		isOpened = false;
		dragging = false;
		autoProcessing = false;
		// Snaps without animation; the Vector2 converts to a Vector3 with z set to 0.
		m_pullObjectTransform.localPosition = m_closedPos;
		DispOffContents();
	}

	public void Open()
	{
		if (!autoProcessing)
		{
			// isOpened false with autoProcessing true makes Update run toward open from zero
			// speed. The call is ignored while an automatic run is in progress.
			isOpened = false;
			dragging = false;
			autoProcessing = true;
			m_delta = Vector2.zero;
			if (!m_contentsRoot.activeInHierarchy)
			{
				DispOnContents();
			}
		}
	}

	public void Close(bool force = false)
	{
		if (force || !autoProcessing)
		{
			// isOpened true marks the opened state as being left, so Update closes the panel. With
			// force set, a run already in progress restarts toward closed from zero speed.
			isOpened = true;
			dragging = false;
			autoProcessing = true;
			m_delta = Vector2.zero;
		}
	}
}
