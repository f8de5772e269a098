// NGUI stand-in: UISprite, a widget showing one sprite of a UIAtlas by name. Nothing is drawn.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { if (mAtlas != value) { mAtlas = value; MarkAsChanged(); } }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); } }
	}

	/// <summary>The atlas entry this sprite shows, or null.</summary>
	public UIAtlas.Sprite GetAtlasSprite()
	{
		return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
	}

	public override Material material
	{
		get { return mAtlas != null ? mAtlas.spriteMaterial : null; }
		set { }
	}

	/// <summary>A simple or filled sprite takes the pixel size of its atlas entry as its scale.</summary>
	public override void MakePixelPerfect()
	{
		UIAtlas.Sprite sp = GetAtlasSprite();
		if (sp != null && (type == Type.Simple || type == Type.Filled))
		{
			Vector3 scale = transform.localScale;
			scale.x = Mathf.Round(sp.outer.width);
			scale.y = Mathf.Round(sp.outer.height);
			transform.localScale = scale;
		}
		base.MakePixelPerfect();
	}
}
