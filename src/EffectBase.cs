/**
	@file	EffectBase.cs
	@brief	エフェクトコンポーネントの基底クラス
*/

using UnityEngine;

/// <summary>
/// Base of every effect component. m_isActive asks the effect to (re)start: the subclass Update
/// calls Request while it is set, and one-shot types clear it in KillRequest. m_isAlive is set by
/// a successful Request and cleared by KillRequest once the builder has finished.
/// EffectManagerEx deletes an auto-kill effect when both flags are down.
/// </summary>
public class EffectBase : MonoBehaviour
{
	protected bool m_isActive = false;
	protected bool m_isAlive = false;

	/// <summary>
	/// Locator transforms, GetLocatorCount() of them, filled by FindLocatorComponentsAndSetting.
	/// </summary>
	protected Transform[] m_transformArr;

	public bool IsActive() { return m_isActive; }
	public bool IsAlive() { return m_isAlive; }

	//----------------------------------.
	//	発動と停止.
	//----------------------------------.
	public virtual void Activate()
	{
		m_isActive = true;
	}

	public virtual void Deactivate()
	{
		m_isActive = false;
	}

	/// <summary>
	/// Parameters passed through EffectManagerEx.Create; effects that take none ignore them.
	/// </summary>
	public virtual void SetParams(object[] objs)
	{
	}

	//----------------------------------.
	//	サブクラスが決めるもの.
	//----------------------------------.
	public virtual int GetLocatorCount() { return 0; }
	public virtual bool IsOneShotType() { return false; }
	public virtual bool Request() { return false; }

	/// <summary>
	/// Stops at once: neither requested again nor alive.
	/// </summary>
	public virtual bool Kill()
	{
		m_isActive = false;
		m_isAlive = false;
		return true;
	}

	/// <summary>
	/// Ends the running effect; whether it starts again is left to m_isActive.
	/// </summary>
	public virtual bool KillRequest()
	{
		m_isAlive = false;
		return true;
	}

	/// <summary>
	/// Out of range gives null.
	/// </summary>
	public virtual Transform GetLocator(int id)
	{
		if (m_transformArr == null || id < 0 || id >= m_transformArr.Length)
		{
			return null;
		}
		return m_transformArr[id];
	}

	//----------------------------------.
	//	レンダラー.
	//----------------------------------.
	/// <summary>
	/// Renderer components on this object, or null when it has none.
	/// </summary>
	protected EffectMeshRenderer[] FindRendererComponents()
	{
		EffectMeshRenderer[] effectRenderer = gameObject.GetComponents<EffectMeshRenderer>();
		if (effectRenderer.Length <= 0)
		{
			return null;
		}
		return effectRenderer;
	}

	/// <summary>
	/// The shared atlas renderers of EffectManager for the materials.
	/// </summary>
	protected EffectMeshRenderer[] GetRenderers(EffectMaterial[] material)
	{
		return EffectManager.Instance.GetRenderer(material);
	}

	protected void RenderersDestroy(EffectMeshRenderer[] effectRenderer)
	{
		if (effectRenderer == null || EffectMeshBank.Instance == null)
		{
			return;
		}
		for (int i = 0; i < effectRenderer.Length; ++i)
		{
			EffectMeshBank.Instance.Destroy(effectRenderer[i]);
		}
	}

	//----------------------------------.
	//	ロケーター.
	//----------------------------------.
	/// <summary>
	/// Takes the EffectLocator components below this object, in hierarchy order, as the locators;
	/// a locator the prefab lacks is this object's own transform.
	/// </summary>
	protected void FindLocatorComponentsAndSetting()
	{
		EffectLocator[] locators = gameObject.GetComponentsInChildren<EffectLocator>();
		m_transformArr = new Transform[GetLocatorCount()];
		for (int i = 0; i < m_transformArr.Length; ++i)
		{
			m_transformArr[i] = (i < locators.Length) ? locators[i].GetTransform() : transform;
		}
	}
}
