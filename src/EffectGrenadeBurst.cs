/*
 * Plays a one-shot grenade burst at the first locator through EffectGrenadeBurstBuilder, which
 * takes a decal layer and an additive decal layer. Awake chooses between the single-renderer and
 * array forms of Construct, and Update advances the builder and issues KillRequest when it dies.
 * Dest releases both renderer arrays and the builder.
 */
using UnityEngine;

public class EffectGrenadeBurst : EffectBase
{
	protected EffectMeshRenderer[] m_effectRendererDecal;
	protected EffectMeshRenderer[] m_effectRendererDecalAdd;
	protected EffectGrenadeBurstBuilder m_builder;

	public EffectMaterial[] m_materialDecal = null;
	public EffectMaterial[] m_materialDecalAdd= null;
	public EffectGrenadeBurstBuilder.Rule m_rule;

	public bool m_isAutoResume;


	//################################################################
	// Basic.

	public void Awake()
	{
		// Becomes false if either lookup falls back to its material array, which selects the array
		// overload of Construct.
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

		m_builder = new EffectGrenadeBurstBuilder();
		if(isStandard)
		{
			// A found array of two or more supplies both layers from elements 0 and 1; otherwise
			// element 0 of each lookup is used.
			if(2 <= rendererDecal.Length)
			{ m_builder.Construct(rendererDecal[0],rendererDecal[1]); }
			else
			{ m_builder.Construct(rendererDecal[0],rendererDecalAdd[0]); }
		}
		else
		{
			m_builder.Construct(rendererDecal,rendererDecalAdd);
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
        RenderersDestroy(m_effectRendererDecal);
        RenderersDestroy(m_effectRendererDecalAdd);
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
		if(IsOneShotType()) { m_isActive = false; }
		if(IsAlive() == false) return(false);
		base.KillRequest();
		m_builder.Kill();
		return(true);
	}

	public override bool Request()
	{
		// Request has no alive guard, so the builder's success on each call decides whether the
		// effect is marked alive.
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
