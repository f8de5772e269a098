/*
 * Plays a one-shot flash at a single locator through Effect2DDirection_InstantFlashBuilder,
 * configured in Awake with the init parameters and rule. Request starts it only when it is not
 * already alive, and marks it alive only if the builder accepts. Update advances it until the
 * builder ends.
 */
using UnityEngine;

public class Effect2DDirection_InstantFlash : EffectBase
{
	protected EffectMeshRenderer[] m_effectRenderer;
	protected Effect2DDirection_InstantFlashBuilder m_builder;

	public EffectMaterial[] m_material = null;
	public Effect2DDirection_InstantFlashBuilder.InitParam m_initParam;
	public Effect2DDirection_InstantFlashBuilder.Rule m_rule;

	public bool m_isAutoResume;


	//################################################################
	// Basic.

	public void Awake()
	{
		EffectMeshRenderer[] renderer = FindRendererComponents();
		if(renderer == null)
		{ renderer = GetRenderers(m_material); }

		m_builder = new Effect2DDirection_InstantFlashBuilder();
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
		if(IsOneShotType()) { m_isActive = false; }
		if(IsAlive() == false) return(false);
		base.KillRequest();
		m_builder.Kill();
		return(true);
	}

	public override bool Request()
	{
		// This guard keeps Update's per-frame Request from restarting a flash that is still
		// playing; after KillRequest clears the active flag, only m_isAutoResume can start it
		// again.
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
