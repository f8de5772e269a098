/*
 * Runs a looping card effect through Effect2DDirection_CardGrossBuilder, built in Awake with
 * m_grossCount and the rule, positioned and rotated from the single locator on each Request, and
 * advanced by Update until the builder stops being alive.
 */
using UnityEngine;

public class Effect2DDirection_CardGross : EffectBase
{
	protected EffectMeshRenderer[] m_effectRenderer;
	protected Effect2DDirection_CardGrossBuilder m_builder;

	public EffectMaterial[] m_material = null;
	public Effect2DDirection_CardGrossBuilder.Rule m_rule;
	public int m_grossCount = 1;

	public bool m_isAutoResume;


	//################################################################
	// Basic.

	public void Awake()
	{
		EffectMeshRenderer[] renderer = FindRendererComponents();
		if(renderer == null)
		{ renderer = GetRenderers(m_material); }

		m_builder = new Effect2DDirection_CardGrossBuilder();
		m_builder.Construct(renderer,m_grossCount);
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
		// IsOneShotType is false here, so the active flag is left set and only the alive state and
		// the builder are stopped.
		if(IsOneShotType()) { m_isActive = false; }
		if(IsAlive() == false) return(false);
		base.KillRequest();
		m_builder.Kill();
		return(true);
	}

	public override bool Request()
	{
		// There is no alive guard, so while auto-resume or active is set, Update passes the
		// locator's current position and rotation to the builder every frame.
		m_builder.SetPos(m_transformArr[0].position);
		m_builder.SetRot(m_transformArr[0].eulerAngles);
		m_builder.Request();
		m_isAlive = true;
		return(true);
	}

	public void Update()
	{
		if(m_isAutoResume || IsActive()) Request();
		if(IsAlive() == false) return;
		m_builder.Update();
        if(m_builder.IsAlive() == false) KillRequest();
	}
}
