/*
 * Runs a looping coin-burst effect through an EffectSplashOutBuilder. Awake builds it from the
 * object's renderers, or from m_material if none are found, then sets m_coinCount, m_rule and the
 * locators. Each Update re-requests a burst at the first locator while active or auto-resuming,
 * advances the builder while alive, and calls KillRequest once the builder stops.
 */
using UnityEngine;

// コイン吹っ飛ばし的なエフェクト
public class EffectSplashOut : EffectBase
{
	protected EffectMeshRenderer[] m_effectRenderer;
	protected EffectSplashOutBuilder m_builder = null;
	public EffectMaterial[] m_material;

	public int m_coinCount = 0;
	public EffectSplashOutBuilder.Rule m_rule;
	public bool m_isAutoResume = false;

	public EffectSplashOut()
	{

	}

	public void Awake()
	{
		EffectMeshRenderer[] renderers = FindRendererComponents();
		if (renderers == null)
		{
			renderers = GetRenderers(m_material);
		}

		m_builder = new EffectSplashOutBuilder();
		m_builder.Construct(renderers , m_coinCount);
		m_builder.SetRule(m_rule);

		FindLocatorComponentsAndSetting();
	}

	void OnDestroy()
	{
		Dest();
	}

	public void Dest()
	{
		base.RenderersDestroy(m_effectRenderer);
		m_builder.Dest();
	}

	public override int GetLocatorCount()
	{
		return 1;
	}

	public override bool IsOneShotType()
	{
		return false;
	}

	public override bool Kill()
	{
		KillRequest();

		base.Kill();
		return true;
	}

	public override bool KillRequest()
	{
		if (IsOneShotType())
		{
			m_isActive = false;
		}

		if (!IsAlive())
		{
			return false;
		}

		base.KillRequest();

		m_builder.Kill();
		return true;
	}

	public override bool Request()
	{
		bool is_success;

		// Needs at least one locator transform, matching the single locator that GetLocatorCount
		// reports.
		Vector3 pos = m_transformArr[0].position;
		m_builder.SetPos(pos);

		is_success = m_builder.Request();
		if (is_success)
		{
			m_isAlive = true;
		}

		return is_success;
	}

	public void Update()
	{
		// With m_isAutoResume set, a burst is requested every frame even when the effect is not
		// active.
		if (m_isAutoResume || IsActive())
		{
			Request();
		}

		if (!IsAlive())
		{
			return;
		}

		m_builder.Update();

		if (!m_builder.IsAlive())
		{
			KillRequest();
		}
	}
}
