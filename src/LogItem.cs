/*
 * Stores one log line for a LogWindow. Set places the line at its parent's origin, points its drag
 * and button-message targets at the window, stores the user and deck IDs and the type, and colours
 * the label by type. Exists lets the window detect a repeated entry.
 */
using UnityEngine;

public class LogItem : MonoBehaviour
{
	public enum eType
	{
		System,
		East,
		West,
		Comment,
		Damage,
		Skill,
		Died,
		Revive,
	}

    public UILabel m_label;

    protected Color SYS_COLOR  = new Color(   1f,   1f,   1f, 1f );
    protected Color EAST_COLOR = new Color(   1f, 0.14117648f, 0.14117648f, 1f );
    protected Color WEST_COLOR = new Color(   0f, 0.80f,    1f, 1f );
    protected Color COM_COLOR  = new Color(0.91764706f,    1f,   0f, 1f );
    protected Color DMG_COLOR  = new Color(   1f, 0.40784314f, 0.40f, 1f );
    protected Color SKL_COLOR  = new Color(0.20392157f, 0.7372549f, 0.3019608f, 1f );
	protected Color DIED_COLOR = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1f );
	protected Color REV_COLOR  = new Color(   1f, 0.5019608f,    1f, 1f );

	/// <summary>
	/// Filled in Set; it is null if the collider is not a BoxCollider.
	/// </summary>
	BoxCollider m_collider;

	int m_userID;
	int m_deckID;
	eType m_type;

	/// <summary>
	/// Label height in parent units: the label's relative height times its vertical scale.
	/// </summary>
	public float height
	{
		get {
            return m_label.relativeSize.y * (float)m_label.transform.localScale.y;
		}
	}

	public int userID
	{
		get{ return m_userID; }
	}

	public int deckID
	{
		get{ return m_deckID; }
	}
	
	public eType type
	{
		get{ return m_type; }
	}

	public string text 
	{
		get{ return m_label.text; }
	}
	    
	void Start()
	{
	}

	public void Set(LogWindow parent, eType type, int userID, int deckID, string text)
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;

		// Requires a DragEventListener on the same GameObject, so drags reach the parent window.
		DragEventListener dragEvent = this.gameObject.GetComponent<DragEventListener>();
		dragEvent.target = parent.gameObject;

		UIButtonMessage[] objs = this.gameObject.GetComponents<UIButtonMessage>();

		// Every UIButtonMessage on this object sends its message to the parent window.
		foreach( UIButtonMessage button in objs )
		{
			button.target = parent.gameObject;
		}

		m_userID = userID;
		m_deckID = deckID;

        m_collider = this.gameObject.collider as BoxCollider;

        m_label.text = text;

        m_type = type;

		// Each eType has its own colour; a value outside the enum leaves the label colour
		// unchanged.
		switch (type)
		{
			case eType.System : m_label.color = SYS_COLOR;  		break;
			case eType.East   : m_label.color = EAST_COLOR; 		break;
			case eType.West   : m_label.color = WEST_COLOR; 		break;
			case eType.Comment: m_label.color = COM_COLOR;  		break;
			case eType.Damage : m_label.color = DMG_COLOR;  		break;
			case eType.Skill  : m_label.color = SKL_COLOR;  		break;
			case eType.Died   : m_label.color = DIED_COLOR; 		break;
			case eType.Revive : m_label.color = REV_COLOR;  		break;
		}
	}

	void OnClick()
	{		
	}
	
	public void Clear()
	{
	}
	
	/// <summary>
	/// Counts as a match only when the user ID, deck ID and text all match; text is compared by
	/// string value.
	/// </summary>
	public bool Exists(int _userID, int _deckID, string _text)
	{
		if (userID != _userID)
		{
			return false;
		}
		
		if (deckID != _deckID)
		{
			return false;
		}
		
		if (text != _text)
		{
		    return false;
		}
		
		return true;
	}
}
