/*
 * Drives a one-shot decal effect through Effect2DDirection_AuthenticationBuilder: Awake picks
 * renderers and configures the builder, Request starts it at the first locator, and Update
 * advances it until the builder is no longer alive. Dest, run from OnDestroy, releases the
 * renderers and the builder.
 */
using UnityEngine;

public class Effect2DDirection_Authentication : EffectBase
{
	protected EffectMeshRenderer[] m_effectRenderer;
	protected Effect2DDirection_AuthenticationBuilder m_builder;

	public EffectMaterial[] m_materialDecal = null;
	public EffectMaterial[] m_materialDecalAdd= null;
	public Effect2DDirection_AuthenticationBuilder.InitParam m_initParam;
	public Effect2DDirection_AuthenticationBuilder.Rule m_rule;

	public bool m_isAutoResume;


	//################################################################
	// Basic.

	public void Awake()
	{
		// Stays true only when both renderer lookups find components; any fallback to the material
		// arrays switches to the array-based Construct overload.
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

		m_builder = new Effect2DDirection_AuthenticationBuilder();
		if(isStandard)
		{
			// With two or more found renderers, elements 0 and 1 become the two layers, so a
			// length of 3 ignores the third; with only one, the second layer comes from element 0
			// of the other lookup.
			if(2 <= rendererDecal.Length)
			{ m_builder.Construct(rendererDecal[0],rendererDecal[1],m_initParam); }
			else
			{ m_builder.Construct(rendererDecal[0],rendererDecalAdd[0],m_initParam); }
		}
		else
		{
			m_builder.Construct(rendererDecal,rendererDecalAdd,m_initParam);
		}
		m_builder.SetRule(m_rule);
		FindLocatorComponentsAndSetting();
	}
	private void OnDestroy()
	{
		Dest();
	}

    public void Dest()
    {
        RenderersDestroy(m_effectRenderer);
        m_builder.Dest();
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
		// The active flag is cleared before the alive check, so Update stops re-requesting even
		// when the effect has already finished.
		if(IsOneShotType()) { m_isActive = false; }
		if(IsAlive() == false) return(false);
		base.KillRequest();
		m_builder.Kill();
		return(true);
	}

	public override bool Request()
	{
		if(IsAlive()) return(false);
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
