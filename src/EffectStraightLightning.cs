/*
 * Drives a lightning effect drawn in a straight line between two locator transforms. Awake builds
 * an EffectStraightLightningBuilder from the renderers, and Request passes it the two locator
 * positions. Update keeps the builder running until it reports it has finished, then issues a kill
 * request. Awake must run before Request, Update or Dest, since all of them use the builder.
 */
using UnityEngine;

public class EffectStraightLightning : EffectBase
{
    protected EffectMeshRenderer[] m_effectRenderer;

    protected EffectStraightLightningBuilder m_builder;
	public		EffectMaterial[]					m_material;
	public		EffectStraightLightningBuilder.InitParam	m_initParam;
	public		EffectStraightLightningBuilder.Rule			m_rule;

    public bool m_isAutoResume = false;

    public EffectStraightLightning()
    {
    }

    public void Awake()
    {
        EffectMeshRenderer[] effectMeshRendererList = FindRendererComponents();
        // Renderers found on the object take priority; only when none are found are they built
        // from m_material.
        if (effectMeshRendererList == null)
        {
            effectMeshRendererList = GetRenderers(m_material);
        }

        m_builder = new EffectStraightLightningBuilder();
        m_builder.Construct(effectMeshRendererList, m_initParam);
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

	/// <summary>
	/// Index 0 is the start and index 1 is the end position that Request reads.
	/// </summary>
	public override int GetLocatorCount()
	{
		return( 2 );
	}

    public override bool IsOneShotType()
    {
        return false;
    }

    public override bool Kill()
    {
        KillRequest();

        base.Kill();

        return (true);
    }

    public override bool KillRequest()
    {
        if (IsOneShotType())
        {
            m_isActive = false;
        }

        // If the effect is already dead, this returns false without touching the builder.
        if (!IsAlive())
        {
            return false;
        }

        base.KillRequest();

        m_builder.Kill();

        return (true);
    }

    public override bool Request()
    {
		m_builder.SetPos(m_transformArr[0].position,m_transformArr[1].position);

        m_builder.Request();

        m_isAlive = true;

        return (true);
    }

    

    public void Update()
    {
        // With auto-resume on, or while active, Request runs every frame, so the endpoints follow
        // the locators as they move.
        if (m_isAutoResume || IsActive())
        {
            Request();
        }

        if (!IsAlive())
        {
            return;
        }

		m_builder.Update ();

		// 発射終わったらAliveをfalse
		if( !m_builder.IsAlive() ) {
			KillRequest();
		}
    }
}
