// NGUI stand-in: UIDrawCall, one batch of a panel's widgets sharing a material. Nothing is drawn; it holds the
// material and, for a clipped panel, the copy of it that clipping uses.
using UnityEngine;

public class UIDrawCall
{
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip,
	}

	Material mMaterial;
	Material mClippedMat;
	Clipping mClipping = Clipping.None;

	public Material material { get { return mMaterial; } }

	public UIDrawCall(Material mat) { mMaterial = mat; }

	public Clipping clipping
	{
		get { return mClipping; }
		set
		{
			mClipping = value;
			if (mClipping != Clipping.None && mClippedMat == null && mMaterial != null)
			{
				mClippedMat = new Material(mMaterial);
				mClippedMat.name = mMaterial.name + " (Clipped)";
			}
		}
	}

	/// <summary>The material the clipped panel draws with, or null when the panel does not clip.</summary>
	public Material GetClippedMaterial()
	{
		return mClipping != Clipping.None ? mClippedMat : null;
	}
}
