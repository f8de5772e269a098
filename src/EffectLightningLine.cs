/*
 * Wraps an EffectLightningLineBuilder. Awake builds it on renderers that are either found or made
 * from materials, and hands it a two-point path array. Each Update copies the locator positions
 * into that array, requests again while active or auto-resuming, and advances the builder. When
 * the builder fades out and dies, the component ends itself through KillRequest.
 */
using UnityEngine;

/// <summary>
/// Lightning along the path through its locators (start, then end). Not one-shot: while active it
/// is requested every frame, and once requests stop the bolts fade out and it ends.
/// </summary>
public class EffectLightningLine : EffectBase
{
    protected EffectMeshRenderer[] m_effectRenderer;

    protected EffectLightningLineBuilder m_builder;
    public      EffectMaterial[]                        m_material;
    public      EffectLightningLineBuilder.InitParam    m_initParam;
    public      EffectLightningLineBuilder.Rule         m_rule;

    /// <summary>
    /// When true, Update requests every frame even while inactive, so the bolts never fade out.
    /// </summary>
    public bool m_isAutoResume = false;

    protected Vector3[] m_path;

    public void Awake()
    {
        EffectMeshRenderer[] effectMeshRendererList = FindRendererComponents();
        if (effectMeshRendererList == null)
        {
            // When no renderer components are found, renderers are made from m_material.
            effectMeshRendererList = GetRenderers(m_material);
        }

        FindLocatorComponentsAndSetting();

        // Sized by GetLocatorCount, so the path holds exactly the start and end points.
        m_path = new Vector3[GetLocatorCount()];
        m_builder = new EffectLightningLineBuilder();
        m_builder.Construct(effectMeshRendererList, m_initParam);
        m_builder.SetRule(m_rule);
        m_builder.SetPath(m_path);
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

    /// <summary>
    /// IsOneShotType is false here, so m_isActive is kept; while it stays set, Update requests the
    /// bolts again on the next frame.
    /// </summary>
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

        return (true);
    }

    /// <summary>
    /// Runs whether alive or not, so each call refreshes the path and puts the builder back at full
    /// strength.
    /// </summary>
    public override bool Request()
    {
        SetPath();

        m_builder.Request();

        m_isAlive = true;

        return (true);
    }

    /// <summary>
    /// The builder holds m_path, so refilling it moves the bolts with the locators.
    /// </summary>
    protected void SetPath()
    {
        for (int i = 0; i < m_path.Length; ++i)
        {
            // m_transformArr needs at least two entries, one for each path point.
            m_path[i] = m_transformArr[i].position;
        }
    }

    public void Update()
    {
        // Requests every frame while active; once requests stop, the builder fades over its
        // fadeSpeed.
        if (m_isAutoResume || IsActive())
        {
            Request();
        }

        if (!IsAlive())
        {
            return;
        }

        SetPath();
        m_builder.Update();

        // The builder kills itself once faded, and KillRequest then passes that end on to the base
        // class.
        if( !m_builder.IsAlive() ) {
            KillRequest();
        }
    }
}
