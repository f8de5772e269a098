/*
 * Keeps one persistent scene object that clones effect mesh renderers from prefabs assigned in the
 * inspector and parents each clone under itself. The first instance to wake becomes the shared
 * Instance and survives scene loads, and any later copy destroys itself. Callers pick a renderer
 * in one of two ways: by update style (manual or auto) with an optional material, or by an effect
 * material's render order, blending mode and write mode, which select one of eighteen atlas
 * prefabs. Renderers made here are released through Destroy, which removes their whole GameObject.
 */
using UnityEngine;

public sealed class EffectMeshBank : MonoBehaviour
{
    /// <summary>
    /// Prefab cloned by Create when manual update is requested; the EffectMeshRenderer component on
    /// the clone is returned.
    /// </summary>
    public GameObject m_rendererPrefab;
    /// <summary>
    /// Prefab cloned in the default, non-manual case; Create looks up the
    /// EffectMeshAutoUpdateRenderer component on the clone.
    /// </summary>
    public GameObject m_rendererAutoUpdatePrefab;
    /// <summary>
    /// Eighteen atlas prefabs, one for each combination of render order (PRE, ORDINARY, DEFERRED),
    /// blending mode (BLEND, ADDITIVE) and write mode (ZON, ZOFF, SPRITE); the enum-based Create
    /// picks exactly one from those three values.
    /// </summary>
    public GameObject m_atlasRenderer_PRE_BLEND_ZON_Prefab;
    public GameObject m_atlasRenderer_PRE_BLEND_ZOFF_Prefab;
    public GameObject m_atlasRenderer_PRE_BLEND_SPRITE_Prefab;
    public GameObject m_atlasRenderer_PRE_ADDITIVE_ZON_Prefab;
    public GameObject m_atlasRenderer_PRE_ADDITIVE_ZOFF_Prefab;
    public GameObject m_atlasRenderer_PRE_ADDITIVE_SPRITE_Prefab;
    public GameObject m_atlasRenderer_ORDINARY_BLEND_ZON_Prefab;
    public GameObject m_atlasRenderer_ORDINARY_BLEND_ZOFF_Prefab;
    public GameObject m_atlasRenderer_ORDINARY_BLEND_SPRITE_Prefab;
    public GameObject m_atlasRenderer_ORDINARY_ADDITIVE_ZON_Prefab;
    public GameObject m_atlasRenderer_ORDINARY_ADDITIVE_ZOFF_Prefab;
    public GameObject m_atlasRenderer_ORDINARY_ADDITIVE_SPRITE_Prefab;
    public GameObject m_atlasRenderer_DEFERRED_BLEND_ZON_Prefab;
    public GameObject m_atlasRenderer_DEFERRED_BLEND_ZOFF_Prefab;
    public GameObject m_atlasRenderer_DEFERRED_BLEND_SPRITE_Prefab;
    public GameObject m_atlasRenderer_DEFERRED_ADDITIVE_ZON_Prefab;
    public GameObject m_atlasRenderer_DEFERRED_ADDITIVE_ZOFF_Prefab;
    public GameObject m_atlasRenderer_DEFERRED_ADDITIVE_SPRITE_Prefab;

    /// <summary>
    /// Cached by SetTransform and used as the parent of every renderer this bank creates.
    /// </summary>
    Transform m_thisTransform;

    /// <summary>
    /// Set by the first Awake and not cleared anywhere in this class, so Instance stays null until
    /// a bank has woken.
    /// </summary>
    static EffectMeshBank m_instance = null;
    public static EffectMeshBank Instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// Caches the transform lazily, so both Awake and Create can rely on m_thisTransform whichever
    /// of them runs first.
    /// </summary>
    private void SetTransform()
    {
        if (m_thisTransform == null)
        {
            m_thisTransform = gameObject.transform;
        }
    }

    void Awake()
    {
        // The first bank becomes Instance. It moves to the origin with no rotation and unit scale,
        // so the renderers parented under it start from an identity parent, and it is kept across
        // scene loads.
        if (m_instance == null)
        {
            m_instance = this;
            SetTransform();
            m_thisTransform.position = Vector3.zero;
            m_thisTransform.eulerAngles = Vector3.zero;
            m_thisTransform.localScale = Vector3.one;

            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // A second bank, for example one that arrives with a newly loaded scene, is removed at
            // once so Instance keeps pointing at the first one.
            DestroyImmediate(this.gameObject);
        }
    }


    public EffectMeshRenderer Create()
    {
        // Defaults to the auto-update prefab.
        return Create(false);
    }

    public EffectMeshRenderer Create(bool isManualUpdate)
    {
        EffectMeshRenderer render;
        // true clones the manual-update prefab; false clones the auto-update prefab and looks up
        // its auto-update component.
        if (isManualUpdate) {
            GameObject instance = (GameObject)Instantiate(m_rendererPrefab);
            render = instance.GetComponent<EffectMeshRenderer>();
        } else {
            GameObject instance = (GameObject)Instantiate(m_rendererAutoUpdatePrefab);
            render = instance.GetComponent<EffectMeshAutoUpdateRenderer>();
        }

        // Parenting under the bank means the renderer persists across scene loads along with the
        // bank, because DontDestroyOnLoad keeps the whole hierarchy under the bank.
        SetTransform();
        render.transform.parent = m_thisTransform;

        return render;
    }

    public EffectMeshRenderer Create(Material material)
    {
        return Create(material, false);
    }

    public EffectMeshRenderer Create(Material material, bool isManualUpdate)
    {
        EffectMeshRenderer render = Create(isManualUpdate);
        // The null check lets a missing component come back as null instead of failing on the
        // material assignment.
        if (render != null) {
            render.material = material;
        }

        return render;
    }

    public EffectMeshRenderer Create(EffectMaterial material)
    {
        // Forwards the three settings of the effect material; the material itself is not assigned
        // to the renderer here.
        return Create(material.m_renderOrder, material.m_blendingMode, material.m_writeMode);
    }

    public EffectMeshRenderer Create(EFFECT_RENDER_ORDER renderOrder, EFFECT_BLENDING_MODE blendingMode, EFFECT_WRITE_MODE writeMode) { 
        EffectMeshRenderer render = null;

        // Holds the instantiated clone rather than the prefab; it stays null for any enum value
        // that none of the cases cover.
        GameObject tmpPrefab = null;

        // Chooses in nested order: write mode, then blending mode, then render order. Example:
        // ZTEST_OFF, ADDITIVE and DEFERRED clone m_atlasRenderer_DEFERRED_ADDITIVE_ZOFF_Prefab.
        switch (writeMode) {
            case EFFECT_WRITE_MODE.ZTEST_ON:
                switch (blendingMode) {
                    case EFFECT_BLENDING_MODE.BLEND:
                        switch (renderOrder) {
                            case EFFECT_RENDER_ORDER.PRE:       tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_PRE_BLEND_ZON_Prefab);		break;
                            case EFFECT_RENDER_ORDER.ORDINARY:  tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_ORDINARY_BLEND_ZON_Prefab);		break;
                            case EFFECT_RENDER_ORDER.DEFERRED:  tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_DEFERRED_BLEND_ZON_Prefab);		break;
                        }
                        break;

                    case EFFECT_BLENDING_MODE.ADDITIVE:
                        switch (renderOrder) {
                            case EFFECT_RENDER_ORDER.PRE:       tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_PRE_ADDITIVE_ZON_Prefab);			break;
                            case EFFECT_RENDER_ORDER.ORDINARY:  tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_ORDINARY_ADDITIVE_ZON_Prefab);	break;
                            case EFFECT_RENDER_ORDER.DEFERRED:  tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_DEFERRED_ADDITIVE_ZON_Prefab);	break;
                        }
                        break;
                }
                break;

            case EFFECT_WRITE_MODE.ZTEST_OFF:

                switch (blendingMode) {
                    case EFFECT_BLENDING_MODE.BLEND:
                        switch (renderOrder) {
                            case EFFECT_RENDER_ORDER.PRE:       tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_PRE_BLEND_ZOFF_Prefab);		break;
                            case EFFECT_RENDER_ORDER.ORDINARY:  tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_ORDINARY_BLEND_ZOFF_Prefab);	break;
                            case EFFECT_RENDER_ORDER.DEFERRED:  tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_DEFERRED_BLEND_ZOFF_Prefab);	break;
                        }
                        break;

                    case EFFECT_BLENDING_MODE.ADDITIVE:
                        switch (renderOrder) {
                            case EFFECT_RENDER_ORDER.PRE:       tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_PRE_ADDITIVE_ZOFF_Prefab);		break;
                            case EFFECT_RENDER_ORDER.ORDINARY:  tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_ORDINARY_ADDITIVE_ZOFF_Prefab);	break;
                            case EFFECT_RENDER_ORDER.DEFERRED:  tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_DEFERRED_ADDITIVE_ZOFF_Prefab); break;
                        }
                        break;
                }
                break;

            case EFFECT_WRITE_MODE.SPRITE:

                switch (blendingMode) {
                    case EFFECT_BLENDING_MODE.BLEND:
                        switch (renderOrder) {
                            case EFFECT_RENDER_ORDER.PRE:       tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_PRE_BLEND_SPRITE_Prefab);			break;
                            case EFFECT_RENDER_ORDER.ORDINARY:  tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_ORDINARY_BLEND_SPRITE_Prefab);		break;
                            case EFFECT_RENDER_ORDER.DEFERRED:  tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_DEFERRED_BLEND_SPRITE_Prefab);		break;
                        }
                        break;

                    case EFFECT_BLENDING_MODE.ADDITIVE:
                        switch (renderOrder) {
                            case EFFECT_RENDER_ORDER.PRE:       tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_PRE_ADDITIVE_SPRITE_Prefab);		break;
                            case EFFECT_RENDER_ORDER.ORDINARY:  tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_ORDINARY_ADDITIVE_SPRITE_Prefab);	break;
                            case EFFECT_RENDER_ORDER.DEFERRED:  tmpPrefab = (GameObject)Instantiate(m_atlasRenderer_DEFERRED_ADDITIVE_SPRITE_Prefab);	break;
                        }
                        break;
                }
                break;
        }
        // No matching combination means nothing was instantiated, so callers must handle a null
        // result.
        if (tmpPrefab == null) {
            return null;
        }
        render = tmpPrefab.GetComponent<EffectMeshRenderer>();
        
        SetTransform();
        // Same parenting under the bank as in the update-style Create.
        render.transform.parent = m_thisTransform;

        return render;
    }

    /// <summary>
    /// EffectMeshRenderer破棄用メソッド
    /// </summary>
    /// <param name='effectRenderer'>
    /// EffectMeshRenderer(Create作成されたもの)
    /// </param>
    public void Destroy(EffectMeshRenderer effectRenderer)
    {
        // A null renderer returns without doing anything.
        if (effectRenderer == null) {
            return;
        }
        
        // DestroyImmediate removes the renderer's GameObject right away instead of at the end of
        // the frame, together with its components and children.
        DestroyImmediate(effectRenderer.gameObject);
    }
}
