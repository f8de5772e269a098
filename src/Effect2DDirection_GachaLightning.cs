/*
 * Runs a looping lightning effect between two locators through
 * Effect2DDirection_GachaLightningBuilder, sized in Awake by the three count fields (4, 3 and 6 by
 * default) and the rule. Each Request passes the current start and end positions, and Update
 * advances the builder and stops the effect once the builder dies.
 */
using UnityEngine;

public class Effect2DDirection_GachaLightning : EffectBase
{
	protected EffectMeshRenderer[] m_effectRenderer;
	protected Effect2DDirection_GachaLightningBuilder m_builder;

	public EffectMaterial[] m_material = null;
	public Effect2DDirection_GachaLightningBuilder.Rule m_rule;

	public int m_lightningCount = 4;
	public int m_lightningLineCount = 3;
	public int m_lightningJointCount = 6;

	public bool m_isAutoResume;


	//################################################################
	// Basic.

	public void Awake()
	{
		EffectMeshRenderer[] renderer = FindRendererComponents();
		if(renderer == null)
		{ renderer = GetRenderers(m_material); }

		m_builder = new Effect2DDirection_GachaLightningBuilder();
		m_builder.Construct(renderer,m_lightningCount,m_lightningLineCount,m_lightningJointCount);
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
        // Two locators are needed because Request reads m_transformArr[0] as the start and
        // m_transformArr[1] as the end.
        return(2);
    }

	public override bool IsOneShotType()
	{
		return(false);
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
		m_builder.SetStartPos(m_transformArr[0].position);
		m_builder.SetEndPos(m_transformArr[1].position);
		m_builder.Request();
		m_isAlive = true;
		return(true);
	}

	public void Update()
	{
		// With auto-resume or active set, Request runs every frame, so movement of either endpoint
		// reaches the builder each frame.
		if(m_isAutoResume || IsActive()) Request();
		if(IsAlive() == false) return;
		m_builder.Update();
        if(m_builder.IsAlive() == false) KillRequest();
	}
}
