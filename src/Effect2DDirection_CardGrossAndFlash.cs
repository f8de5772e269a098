/*
 * Runs a looping card effect with an added flash through
 * Effect2DDirection_CardGrossAndFlashBuilder. Awake builds it from the found or material renderers
 * and m_grossCount, then applies the shared CardGross rule and the flash rule before locators are
 * set. Request places and rotates the builder from the single locator, and Update advances it,
 * calling KillRequest once the builder reports it is no longer alive.
 */
using UnityEngine;

public class Effect2DDirection_CardGrossAndFlash : EffectBase
{
	protected EffectMeshRenderer[] m_effectRenderer;
	protected Effect2DDirection_CardGrossAndFlashBuilder m_builder;

	public EffectMaterial[] m_material = null;
	public Effect2DDirection_CardGrossBuilder.Rule m_rule;
    public Effect2DDirection_CardGrossAndFlashBuilder.FlashRule m_flashRule;
    public int m_grossCount = 1;

	public bool m_isAutoResume;


	//################################################################
	// Basic.

	public void Awake()
	{
        EffectMeshRenderer[] renderer = FindRendererComponents();
        if(renderer == null)
        { renderer = GetRenderers(m_material); }

        m_builder = new Effect2DDirection_CardGrossAndFlashBuilder();
        m_builder.Construct(renderer, m_grossCount);
		m_builder.SetRule(m_rule);
		m_builder.SetFlashRule(m_flashRule);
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
		if(IsOneShotType()) { m_isActive = false; }
		if(IsAlive() == false) return(false);
		base.KillRequest();
		m_builder.Kill();
		return(true);
	}

	public override bool Request()
	{
		// Request always reports success and marks the effect alive, without checking the
		// builder's own result or whether the effect is already alive.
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
