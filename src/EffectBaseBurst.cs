/*
 * Plays a one-shot burst at the first locator through EffectBaseBurstBuilder, configured in Awake
 * from the init parameters and rule, advanced by Update and killed once the builder stops being
 * alive.
 */
using UnityEngine;

public class EffectBaseBurst : EffectBase
{
	protected EffectMeshRenderer[] m_effectRenderer;
	protected EffectBaseBurstBuilder m_builder;

	public EffectMaterial[] m_material = null;
	public EffectBaseBurstBuilder.InitParam m_initParam;
	public EffectBaseBurstBuilder.Rule m_rule;

	public bool m_isAutoResume;


	//################################################################
	// Basic.

	public void Awake()
	{
		EffectMeshRenderer[] renderer = FindRendererComponents();
		if(renderer == null)
		{ renderer = GetRenderers(m_material); }

		m_builder = new EffectBaseBurstBuilder();
		m_builder.Construct(renderer,m_initParam);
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
		// The active flag drops before the alive check, so Update stops calling Request after any
		// kill request.
		if(IsOneShotType()) { m_isActive = false; }
		if(IsAlive() == false) return(false);
		base.KillRequest();
		m_builder.Kill();
		return(true);
	}

	public override bool Request()
	{
		// Without an alive guard, every Update while active or auto-resume is set passes the
		// position and calls the builder's Request; the effect becomes alive only if that call
		// succeeds.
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
