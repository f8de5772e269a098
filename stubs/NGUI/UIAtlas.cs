// NGUI stand-in: UIAtlas, a material whose texture holds many sprites, each found by name.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	/// <summary>One sprite of the atlas: its rectangles on the texture (pixels) and the padding around it.</summary>
	[System.Serializable]
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
		public bool rotated = false;
		public float paddingLeft = 0f;
		public float paddingRight = 0f;
		public float paddingTop = 0f;
		public float paddingBottom = 0f;
	}

	[SerializeField] Material material;
	[SerializeField] List<Sprite> sprites = new List<Sprite>();

	public Material spriteMaterial
	{
		get { return material; }
		set { material = value; }
	}

	public List<Sprite> spriteList
	{
		get { return sprites; }
		set { sprites = value; }
	}

	public Texture texture
	{
		get { return material != null ? material.mainTexture : null; }
	}

	/// <summary>The sprite of that name, or null.</summary>
	public Sprite GetSprite(string name)
	{
		if (sprites == null || string.IsNullOrEmpty(name))
			return null;
		foreach (Sprite s in sprites)
		{
			if (s != null && s.name == name)
				return s;
		}
		return null;
	}
}
