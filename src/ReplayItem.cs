/*
 * One text row in a replay list. Set resets the transform, points the drag and button message
 * listeners at the parent, and stores the turn, text and color. A starting color other than white
 * marks the row so that SetColor swaps the default color for NEW_COLOR.
 */
using UnityEngine;

public class ReplayItem : MonoBehaviour
{
	public UILabel m_label;

	private BoxCollider m_collider;

	private int m_userID;

	public Color DEF_COLOR = Color.white;

	protected Color CUR_COLOR = new Color(234f / 255f, 1f, 0f);

	public Color NEW_COLOR = new Color(234f / 255f, 192f / 255f, 0f);

	private bool m_bThinking;

	/// <summary>
	/// Height in parent units: label relative height times its vertical scale.
	/// </summary>
	public float height
	{
		get
		{
			return m_label.relativeSize.y * m_label.transform.localScale.y;
		}
	}

	public int turn { get; set; }

	public string text
	{
		get
		{
			return m_label.text;
		}
	}

	public void Set(GameObject parent, int _turn, string text, Color color)
	{
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		DragEventListener drag = gameObject.GetComponent<DragEventListener>();
		drag.target = parent;
		var buttons = gameObject.GetComponents<UIButtonMessage>();
		foreach (var button in buttons)
		{
			button.target = parent;
		}

		turn = _turn;
		m_collider = gameObject.collider as BoxCollider;
		m_label.text = text;
		m_label.color = color;

		m_bThinking = color == Color.white ? false : true;
	}

	public void SetColor(Color col)
	{
		if (m_bThinking && col == DEF_COLOR)
		{
			col = NEW_COLOR;
		}
		m_label.color = col;
	}
	public enum eType
	{
		System,

	}

}
