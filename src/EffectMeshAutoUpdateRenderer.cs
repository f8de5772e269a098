/**
	@file	EffectMeshAutoUpdateRenderer.cs
*/

using UnityEngine;

/**
* @brief     自動更新エフェクト描画用クラス
*
*
*/

[AddComponentMenu("EffectRenderer/Renderer")]
public class EffectMeshAutoUpdateRenderer : EffectMeshRenderer
{
	/// <summary>
	/// Rebuilds the mesh buffer once per frame, after every Update has run.
	/// </summary>
	private void LateUpdate()
	{
		UpdateBuffer();
	}
}
