using UnityEngine;

/// <summary>
/// One sky rocket from its locator: the tail rises, then the layered firework and its flash burst
/// at the top. One-shot; the decal and additive renderers are kept in separate arrays.
/// </summary>
public class EffectDirection_SkyRocketBase : EffectBase
{
	protected EffectMeshRenderer[] m_effectRendererDecal;
	protected EffectMeshRenderer[] m_effectRendererDecalAdd;
	protected EffectDirection_SkyRocketBase_Builder m_builder;

	public EffectMaterial[] m_materialDecal = null;
	public EffectMaterial[] m_materialDecalAdd = null;
	public EffectDirection_SkyRocketBase_Builder.InitParam m_initParam;
	public EffectDirection_SkyRocketBase_Builder.Rule m_rule;

	public bool m_isAutoResume;


	public void Awake()
	{
		bool isStandard = true;
		EffectMeshRenderer[] rendererDecal = FindRendererComponents();
		if(rendererDecal == null)
		{
			isStandard = false;
			rendererDecal = GetRenderers(m_materialDecal);
		}
		EffectMeshRenderer[] rendererDecalAdd = FindRendererComponents();
		if(rendererDecalAdd == null)
		{
			isStandard = false;
			rendererDecalAdd = GetRenderers(m_materialDecalAdd);
		}

		m_builder = new EffectDirection_SkyRocketBase_Builder();
		// As in the grenade burst, two found renderers become the decal pair.
		if(isStandard && 2 <= rendererDecal.Length)
		{ m_builder.Construct(rendererDecal[0], rendererDecal[1], m_initParam); }
		else
		{ m_builder.Construct(rendererDecal, rendererDecalAdd, m_initParam); }
		// The rule object is shared, so changes made to m_rule after Awake reach the builder.
		m_builder.SetRule(m_rule);
		FindLocatorComponentsAndSetting();
	}
	private void OnDestroy()
	{
		Dest();
	}

	public void Dest()
	{
		RenderersDestroy(m_effectRendererDecal);
		RenderersDestroy(m_effectRendererDecalAdd);
		m_builder.Dest();
	}

	/// <summary>
	/// The flash of the current burst, for lighting that follows it.
	/// </summary>
	public EffectDirection_SkyRocketBase_Builder.BurstParam GetBurst()
	{
		return m_builder.GetBurst();
	}

	public override int GetLocatorCount()
	{
		return(1);
	}

	public override bool IsOneShotType()
	{
		return(true);
	}

	public override bool Kill()
	{
		KillRequest();
		base.Kill();
		return(true);
	}

	public override bool KillRequest()
	{
		if(IsOneShotType()) { m_isActive = false; }
		if(IsAlive() == false) return(false);
		base.KillRequest();
		m_builder.Kill();
		return(true);
	}

	/// <summary>
	/// The builder refuses while a rocket is in flight, so repeated requests do not restart it.
	/// </summary>
	public override bool Request()
	{
		m_builder.SetPos(m_transformArr[0].position);
		bool isSuccess = m_builder.Request();
		if(isSuccess)
		{ m_isAlive = true; }
		return(isSuccess);
	}

	public void Update()
	{
		if(m_isAutoResume || IsActive()) Request();
		if(IsAlive() == false) return;
		m_builder.Update();
		if(m_builder.IsAlive() == false) KillRequest();
	}
}
