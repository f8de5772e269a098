/**
	@file	EffectMaterial.cs
	@brief	エフェクト用マテリアル指定
*/

using UnityEngine;

/// <summary>
/// Picks one of EffectManager's shared materials and renderers: the atlas that holds the
/// texture, then render order, blending mode and write mode.
/// </summary>
[System.Serializable]
public class EffectMaterial
{
	public int m_textureAtlasID = 0;
	public EFFECT_RENDER_ORDER m_renderOrder = EFFECT_RENDER_ORDER.ORDINARY;
	public EFFECT_BLENDING_MODE m_blendingMode = EFFECT_BLENDING_MODE.BLEND;
	public EFFECT_WRITE_MODE m_writeMode = EFFECT_WRITE_MODE.ZTEST_ON;
}
