/**
	@file	EffectRenderOrderSetting.cs
	@brief	エフェクト描画優先順位データ
*/

using UnityEngine;

/// <summary>
/// The render queue EffectManager gives the materials of one render order; additive materials
/// take the next queue.
/// </summary>
[System.Serializable]
public class EffectRenderOrderSetting
{
	public int renderOrder;
}
