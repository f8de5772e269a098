// NGUI stand-in: UIScrollBar, holds its position (scrollValue, 0..1) and bar size, and the alpha of its sprites.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public UISprite background;
	public UISprite foreground;

	[SerializeField] float mScroll = 0f;
	[SerializeField] float mSize = 1f;

	public float scrollValue
	{
		get { return mScroll; }
		set { mScroll = Mathf.Clamp01(value); }
	}

	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); }
	}

	public float alpha
	{
		get
		{
			if (foreground != null) return foreground.alpha;
			return background != null ? background.alpha : 1f;
		}
		set
		{
			if (foreground != null) foreground.alpha = value;
			if (background != null) background.alpha = value;
		}
	}
}
