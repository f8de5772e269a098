// NGUI stand-in: UILabel, a widget showing text. It holds the text and effect settings and draws nothing; its
// printed size is estimated from the text (a wide character is one font unit, a narrow one half).
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	[SerializeField] string mText = "";
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Vector2 mEffectDistance = Vector2.one;
	[SerializeField] bool mEncoding = true;

	public string text
	{
		get { return mText; }
		set
		{
			string v = value ?? "";
			if (mText != v) { mText = v; MarkAsChanged(); }
		}
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { if (mEffectStyle != value) { mEffectStyle = value; MarkAsChanged(); } }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { if (mEffectColor != value) { mEffectColor = value; MarkAsChanged(); } }
	}

	public Vector2 effectDistance
	{
		get { return mEffectDistance; }
		set { if (mEffectDistance != value) { mEffectDistance = value; MarkAsChanged(); } }
	}

	/// <summary>Whether [RRGGBB] and [-] colour tags in the text are read as tags rather than shown.</summary>
	public bool supportEncoding
	{
		get { return mEncoding; }
		set { mEncoding = value; }
	}

	/// <summary>Size of the printed text in font units (multiply by the scale for pixels): widest line by line count.</summary>
	public override Vector2 relativeSize
	{
		get
		{
			if (string.IsNullOrEmpty(mText))
				return Vector2.zero;
			float width = 0f;
			float line = 0f;
			int lines = 1;
			for (int i = 0; i < mText.Length; ++i)
			{
				char c = mText[i];
				if (c == '\n')
				{
					++lines;
					line = 0f;
					continue;
				}
				if (mEncoding && c == '[')
				{
					int end = mText.IndexOf(']', i);
					if (end == i + 2 && mText[i + 1] == '-' || end == i + 7)
					{
						i = end;
						continue;
					}
				}
				line += c < 0x1100 ? 0.5f : 1f;
				if (line > width)
					width = line;
			}
			return new Vector2(width, lines);
		}
	}
}
