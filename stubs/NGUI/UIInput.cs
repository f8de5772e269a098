// NGUI stand-in: UIInput, a text field shown through its label. It holds the text (kept on the label too) and
// whether it has the keyboard focus; there is no keyboard.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;

	[SerializeField] string mText = "";
	bool mSelected = false;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (label != null)
				label.text = mText;
		}
	}

	public bool selected
	{
		get { return mSelected; }
		set { mSelected = value; }
	}
}
