/*
 * Draws a boss beam as two overlapping four-point line strips, an axis strip and an edge strip,
 * between a start and an end position. It adds a ripple effect at the start and, when
 * shockwaveCount is positive, a shockwave where the beam crosses a ground height. Construct builds
 * the child builders once; SetRule and the position setters must be called before Request, which
 * fills the child rules from the Rule on the first call after the effect is dead. Request raises a
 * shared alpha rate and Update lowers it, so the beam stays lit only while Request keeps being
 * called. Update kills the whole effect once the ripple, the shockwave and the alpha rate have all
 * run out.
 */
using System;
using UnityEngine;

public class EffectEnemy_LastBoss_Beam_Builder : EffectBuilderBase
{
    // ==============================
    // 保持インスタンス
    // ==============================

    protected PrimLineBuilder							m_primLineAxis			= null;
    protected PrimLineBuilder							m_primLineEdge			= null;
    /// <summary>
    /// The ripple rule is created with empty ranges in Construct and gets its values from m_rule in
    /// Request.
    /// </summary>
    protected EffectSmokeTracerBuilder					m_ripple				= null;
    protected EffectSmokeTracerBuilder.Rule				m_rippleRule			= null;
    /// <summary>
    /// Stays null when Construct is given a shockwaveCount of zero or less, so every later use
    /// checks it first.
    /// </summary>
    protected EffectLandCrawlTracerShockwaveBuilder		m_shockwave				= null;
    protected EffectLandCrawlTracerShockwaveBuilder.Rule
                                                        m_shockwaveRule			= null;

    /// <summary>
    /// Fade level from 0 to 1 that multiplies both strip colors' alpha. Request raises it and
    /// Update lowers it, and the shockwave only fires while it is at 1.
    /// </summary>
    protected float										m_alphaRate				= 0.0f;

    // Rule
    [Serializable]
    public class Rule
    {
        public float		widthAxis;
        public float		widthEdge;
        public float		rippleSize;
        public float		rippleCycleSpanSec;
        public float		shockwaveCycleSpanSec;
        public float		groundHeight;
        public float		shockwaveScale = 1.0f;

        public Color		beamAxisColor;
        public UVRect		beamAxisUVRect;
        public Color		beamEdgeColor;
        public UVRect		beamEdgeUVRect;
        public ColorSet[]	rippleColor;
        public UVRect[]		rippleUVRect;
        public ColorSet[]	shockwaveColor;
        public UVRect[]		shockwaveUVRect;
    }
    /// <summary>
    /// Request and Update read this directly, so SetRule must be called before the first Request.
    /// </summary>
    protected EffectEnemy_LastBoss_Beam_Builder.Rule		m_rule					= null;

    // 配置状況
    protected Vector3									m_startPos				= Vector3.zero;
    protected Vector3									m_endPos				= Vector3.zero;


    // ==============================
    // ビルダー用関数
    // ==============================

    // コンストラクタ
    public EffectEnemy_LastBoss_Beam_Builder()
    {

    }

    // 構築
    public bool Construct(EffectMeshRenderer effectRendererAxis, EffectMeshRenderer effectRendererEdge, int rippleCount, int shockwaveCount)
    {
        // チェック
        if (effectRendererAxis == null)
        {
            // Returns false before any child builder is made, so all of them stay null.
            return false;
        }
        if (effectRendererEdge == null)
        {
            return false;
        }

        // シンプルバージョン
        EffectMeshRenderer[] effectRendererAxisArray = new EffectMeshRenderer[1];
        EffectMeshRenderer[] effectRendererEdgeArray = new EffectMeshRenderer[1];
        effectRendererAxisArray[0] = effectRendererAxis;
        effectRendererEdgeArray[0] = effectRendererEdge;
        // Wraps each single renderer in a one-element array and defers to the array overload.
        return Construct(effectRendererAxisArray, effectRendererEdgeArray, rippleCount, shockwaveCount);
    }
    public bool Construct(EffectMeshRenderer[] effectRendererAxis, EffectMeshRenderer[] effectRendererEdge, int rippleCount, int shockwaveCount)
    {
        if (effectRendererAxis == null)
        {
            return false;
        }
        if (effectRendererEdge == null)
        {
            return false;
        }

        // ビルダー作成
        // たとえば良く使われるような、頻繁に再利用するようなモデルビルダーはここで作成しておくといい
        // 重いビルダーを動的に作成していると重くなってしまう
        // ビルダー自体を使いまわさず破壊してしまうと、パフォーマンスの低下を招く

        // 線
        m_primLineEdge						= new PrimLineBuilder();
        // One line of four points per strip, matching the point indices 0 to 3 that Request and
        // Update use.
        m_primLineEdge.Construct(effectRendererEdge, 1, 4);

        m_primLineAxis						= new PrimLineBuilder();
        m_primLineAxis.Construct(effectRendererAxis, 1, 4);

        // 波紋
        m_rippleRule						= new EffectSmokeTracerBuilder.Rule();
        // These ranges start empty and are given their values in Request, once m_rule is known.
        m_rippleRule.birthSize				= new RangeF();
        m_rippleRule.deadSize				= new RangeF();
        m_rippleRule.birthRadius			= new RangeF();
        m_rippleRule.speed					= new RangeF();
        m_rippleRule.rotSpeed				= new RangeF();
        m_rippleRule.lifeSpanSec			= 1.0f;
        m_rippleRule.color					= null;
        m_rippleRule.UV						= null;
        m_rippleRule.notFadeFlg				= false;

        m_ripple							= new EffectSmokeTracerBuilder();
        // The ripple draws with the edge renderers and takes rippleCount as its init parameter.
        m_ripple.Construct(effectRendererEdge, new EffectSmokeTracerBuilder.InitParam(rippleCount));
        m_ripple.SetRule(m_rippleRule);

        // 衝撃波
        if (shockwaveCount > 0)
        {
            m_shockwaveRule = new EffectLandCrawlTracerShockwaveBuilder.Rule();
            m_shockwaveRule.width				= new RangeF();
            m_shockwaveRule.birthHeight			= new RangeF();
            m_shockwaveRule.deadHeight			= new RangeF();
            m_shockwaveRule.birthRadius			= new RangeF();
            m_shockwaveRule.slopeAngle			= new RangeF();
            // The lifespan of each shockwave is fixed here; Request does not change it.
            m_shockwaveRule.lifeSpanSec			= 0.2f;

            m_shockwave							= new EffectLandCrawlTracerShockwaveBuilder();
            // The shockwave draws with the axis renderers, not the edge ones.
            m_shockwave.Construct(effectRendererAxis, new EffectLandCrawlTracerShockwaveBuilder.InitParam(shockwaveCount));
            m_shockwave.SetRule(m_shockwaveRule);
        }

        return true;
    }
    /// <summary>
    /// Construct must have succeeded first, since the strips and the ripple are used without null
    /// checks. The shockwave is only destroyed if it was built.
    /// </summary>
    public void Dest()
    {
        m_primLineAxis.Dest();
        m_primLineEdge.Dest();
        m_ripple.Dest();

        // 衝撃波
        if (m_shockwave != null)
        {
            m_shockwave.Dest();
        }
    }
    public void SetRule(EffectEnemy_LastBoss_Beam_Builder.Rule rule)
    {
        m_rule				= rule;
    }
    public void SetStartPos(Vector3 pos)
    {
        m_startPos			= pos;
    }
    public void SetEndPos(Vector3 pos)
    {
        m_endPos			= pos;
    }

    // 解放
    public override bool Kill()
    {
        // 生きていない場合には処理しない
        if (false == IsAlive())
        {
            // Returning false tells the caller that nothing was shut down.
            return false;
        }

        // 各フロー
        m_primLineAxis.Minimize();
        // Each strip is minimized and disabled so it stops drawing. The ripple and any shockwave
        // are then killed before the base class marks the effect dead.
        m_primLineAxis.enabled = false;
        m_primLineEdge.Minimize();
        m_primLineEdge.enabled = false;

        m_ripple.Kill();

        if (m_shockwave != null)
        {
            m_shockwave.Kill();
        }

        // 基底処理
        base.Kill();

        return true;
    }

    // 発生
    public override bool Request()
    {
        // 改めて初期化
        if (IsAlive() == false)
        {
            // 線の太さ
            m_primLineAxis.SetWidth(0, 0, m_rule.widthAxis);
            // This block runs only when the effect is not alive, so Rule changes made while it is
            // alive wait until it dies. The widths set here hold only until the first Update,
            // which rewrites them with a random jitter every frame.
            m_primLineAxis.SetWidth(0, 1, m_rule.widthAxis);
            m_primLineAxis.SetWidth(0, 2, m_rule.widthAxis);
            m_primLineAxis.SetWidth(0, 3, m_rule.widthAxis);

            // U runs from the rect's left edge to its middle over the first cap, stays at the
            // middle along the beam body, then runs to the right edge over the last cap. The
            // texture's left and right halves thus form the two ends, and its center column
            // stretches along the length. Example: calcX 0 and calcWidth 1 give U values 0, 0.5,
            // 0.5 and 1.
            m_primLineAxis.SetUV(0, 0, new Vector2(m_rule.beamAxisUVRect.calcX, m_rule.beamAxisUVRect.calcY));
            m_primLineAxis.SetUV(0, 1, new Vector2(m_rule.beamAxisUVRect.calcX + m_rule.beamAxisUVRect.calcWidth / 2, m_rule.beamAxisUVRect.calcY));
            m_primLineAxis.SetUV(0, 2, new Vector2(m_rule.beamAxisUVRect.calcX + m_rule.beamAxisUVRect.calcWidth / 2, m_rule.beamAxisUVRect.calcY));
            m_primLineAxis.SetUV(0, 3, new Vector2(m_rule.beamAxisUVRect.calcX + m_rule.beamAxisUVRect.calcWidth, m_rule.beamAxisUVRect.calcY));

            // Every point gets the rect's full height as its V span across the strip.
            m_primLineAxis.SetVWidth(0, 0, m_rule.beamAxisUVRect.calcHeight);
            m_primLineAxis.SetVWidth(0, 1, m_rule.beamAxisUVRect.calcHeight);
            m_primLineAxis.SetVWidth(0, 2, m_rule.beamAxisUVRect.calcHeight);
            m_primLineAxis.SetVWidth(0, 3, m_rule.beamAxisUVRect.calcHeight);

            m_primLineEdge.SetWidth(0, 0, m_rule.widthEdge);
            m_primLineEdge.SetWidth(0, 1, m_rule.widthEdge);
            m_primLineEdge.SetWidth(0, 2, m_rule.widthEdge);
            m_primLineEdge.SetWidth(0, 3, m_rule.widthEdge);

            // Same cap, body and cap U layout as the axis strip, taken from the edge rect.
            m_primLineEdge.SetUV(0, 0, new Vector2(m_rule.beamEdgeUVRect.calcX, m_rule.beamEdgeUVRect.calcY));
            m_primLineEdge.SetUV(0, 1, new Vector2(m_rule.beamEdgeUVRect.calcX + m_rule.beamEdgeUVRect.calcWidth / 2, m_rule.beamEdgeUVRect.calcY));
            m_primLineEdge.SetUV(0, 2, new Vector2(m_rule.beamEdgeUVRect.calcX + m_rule.beamEdgeUVRect.calcWidth / 2, m_rule.beamEdgeUVRect.calcY));
            m_primLineEdge.SetUV(0, 3, new Vector2(m_rule.beamEdgeUVRect.calcX + m_rule.beamEdgeUVRect.calcWidth, m_rule.beamEdgeUVRect.calcY));

            m_primLineEdge.SetVWidth(0, 0, m_rule.beamEdgeUVRect.calcHeight);
            m_primLineEdge.SetVWidth(0, 1, m_rule.beamEdgeUVRect.calcHeight);
            m_primLineEdge.SetVWidth(0, 2, m_rule.beamEdgeUVRect.calcHeight);
            m_primLineEdge.SetVWidth(0, 3, m_rule.beamEdgeUVRect.calcHeight);

            // 円
            m_rippleRule.birthSize.min			= m_rule.rippleSize * 0.5f;
            // Each ripple starts at half of rippleSize and grows to the full size. It has no spawn
            // offset, drift or spin, so it stays on the beam start, and its lifespan is one ripple
            // cycle.
            m_rippleRule.birthSize.max			= m_rule.rippleSize * 0.5f;
            m_rippleRule.deadSize.min			= m_rule.rippleSize;
            m_rippleRule.deadSize.max			= m_rule.rippleSize;
            m_rippleRule.birthRadius.min		= 0.0f;
            m_rippleRule.birthRadius.max		= 0.0f;
            m_rippleRule.speed.min				= 0.0f;
            m_rippleRule.speed.max				= 0.0f;
            m_rippleRule.rotSpeed.min			= 0.0f;
            m_rippleRule.rotSpeed.max			= 0.0f;
            m_rippleRule.lifeSpanSec			= m_rule.rippleCycleSpanSec;
            m_rippleRule.color					= m_rule.rippleColor;
            m_rippleRule.UV						= m_rule.rippleUVRect;

            // 衝撃波
            if (m_shockwave != null)
            {
                // The ranges scale with widthEdge and shockwaveScale. With widthEdge 1 and scale
                // 1, the width is 4 to 6, the height starts at 0.5 to 1 and ends at 1.75 to 2, the
                // birth radius is 0, and the slope is 0 to 10.
                m_shockwaveRule.width.min           = (m_rule.widthEdge * 2.0f) * 2.0f * m_rule.shockwaveScale;
                m_shockwaveRule.width.max           = (m_rule.widthEdge * 3.0f) * 2.0f * m_rule.shockwaveScale;
                m_shockwaveRule.birthHeight.min     = m_rule.widthEdge * 0.5f * m_rule.shockwaveScale;
                m_shockwaveRule.birthHeight.max     = m_rule.widthEdge * 1.0f * m_rule.shockwaveScale;
                m_shockwaveRule.deadHeight.min      = m_rule.widthEdge * 1.75f * m_rule.shockwaveScale;
                m_shockwaveRule.deadHeight.max      = m_rule.widthEdge * 2.0f * m_rule.shockwaveScale;
                m_shockwaveRule.birthRadius.min     = (m_rule.widthEdge * 0.0f);
                m_shockwaveRule.birthRadius.max     = (m_rule.widthEdge * 0.0f);
                m_shockwaveRule.slopeAngle.min      = 0.0f;
                m_shockwaveRule.slopeAngle.max      = 10.0f;
                m_shockwaveRule.color               = m_rule.shockwaveColor;
                m_shockwaveRule.uv                  = m_rule.shockwaveUVRect;
            }
        }

        // 座標設定
        m_ripple.SetPos(m_startPos);
        // These steps run on every Request. The ripple is re-requested at the current start
        // position, and both strips are re-enabled in case Kill disabled them.
        m_ripple.Request();
        
        m_primLineEdge.enabled				= true;
        m_primLineAxis.enabled				= true;

        m_isAlive							= true;
        // Each Request adds twice the delta that Update subtracts, so calling Request once per
        // frame raises the alpha, capped at 1. When those calls stop, Update fades it out.
        m_alphaRate							= Mathf.Min(1.0f, m_alphaRate + EffectHelper.GetRateDelta(0.25f) * 2.0f);
        return true;
    }

    // 更新
    public void Update()
    {
        // 生きていない場合は処理しない
        if (false == IsAlive())
        {
            return;
        }

        // 色設定
        int count = 0;
        // Both colors keep their RGB and have their alpha multiplied by m_alphaRate. At a rate of
        // 0.5, a color with alpha 0.8 is drawn at 0.4.
        Color col = m_rule.beamAxisColor;
        col.a *= m_alphaRate;
        for (int i = 0; i < 4; i++)
        {
            m_primLineAxis.SetColor(0, i, col);
        }
        col = m_rule.beamEdgeColor;
        col.a *= m_alphaRate;
        for (int i = 0; i < 4; i++)
        {
            m_primLineEdge.SetColor(0, i, col);
        }

        // 座標を更新
        Vector3 pos;
        // The cap points sit half a strip width in from each end, expressed as a fraction of the
        // beam length. Example: a length of 10 and a widthAxis of 2 put the axis cap points at 0.1
        // and 0.9 of the way; the edge strip uses its own width.
        float dist = (m_startPos - m_endPos).magnitude;

        pos = m_startPos;
        m_primLineAxis.SetPos(0, 0, pos);
        m_primLineEdge.SetPos(0, 0, pos);
        pos = Vector3.Lerp(m_startPos, m_endPos, m_rule.widthAxis / 2.0f / dist);
        m_primLineAxis.SetPos(0, 1, pos);
        pos = Vector3.Lerp(m_startPos, m_endPos, m_rule.widthEdge / 2.0f / dist);
        m_primLineEdge.SetPos(0, 1, pos);
        pos = Vector3.Lerp(m_startPos, m_endPos, 1.0f - m_rule.widthAxis / 2.0f / dist);
        m_primLineAxis.SetPos(0, 2, pos);
        pos = Vector3.Lerp(m_startPos, m_endPos, 1.0f - m_rule.widthEdge / 2.0f / dist);
        m_primLineEdge.SetPos(0, 2, pos);
        pos = m_endPos;
        m_primLineAxis.SetPos(0, 3, pos);
        m_primLineEdge.SetPos(0, 3, pos);

        // The width is redrawn every frame as 80% to 120% of the rule width, which makes the beam
        // flicker. Each strip uses one value for all four of its points.
        float width			= m_rule.widthAxis * Helper.GetFRandom(0.8f, 1.2f);
        m_primLineAxis.SetWidth(0, 0, width);
        m_primLineAxis.SetWidth(0, 1, width);
        m_primLineAxis.SetWidth(0, 2, width);
        m_primLineAxis.SetWidth(0, 3, width);

        width				= m_rule.widthEdge * Helper.GetFRandom(0.8f, 1.2f);
        m_primLineEdge.SetWidth(0, 0, width);
        m_primLineEdge.SetWidth(0, 1, width);
        m_primLineEdge.SetWidth(0, 2, width);
        m_primLineEdge.SetWidth(0, 3, width);

        // Both strips are updated only after all four points have this frame's color, position and
        // width.
        m_primLineAxis.Update();
        m_primLineEdge.Update();

        m_ripple.Update();
        // count tallies what is still active: the ripple, the shockwave if it was built, and a
        // nonzero alpha.
        count += m_ripple.IsAlive() ? 1 : 0;

        if (m_shockwave != null) {
            // A shockwave fires only while the beam runs from above groundHeight to at or below
            // it, at full alpha. ratio is where along the beam the height crosses the ground:
            // start y 10, end y -2 and ground 0 give 10 / 12, about 0.83. The point is then
            // lowered by 15% of widthEdge.
            if (m_startPos.y > m_rule.groundHeight && m_endPos.y <= m_rule.groundHeight && m_alphaRate >= 1.0f) {
                float ratio     = (m_startPos.y - m_rule.groundHeight) / (m_startPos.y - m_endPos.y);
                m_shockwave.SetPos(Vector3.Lerp(m_startPos, m_endPos, ratio) - Vector3.up * m_rule.widthEdge * 0.15f);
                m_shockwave.Request();
            }
            // Updated every frame even when no new shockwave fires, so earlier ones play out.
            m_shockwave.Update();
            count   += m_shockwave.IsAlive() ? 1 : 0;
        }

        // The alpha falls by one delta per frame and never goes below 0.
        m_alphaRate			= Mathf.Max(0.0f, m_alphaRate - EffectHelper.GetRateDelta(0.25f) * 1.0f);
        count += m_alphaRate > 0.0f ? 1 : 0;
        // The effect kills itself once the ripple and the shockwave are done and the alpha has
        // reached 0. Any one part still active keeps it alive.
        if (count == 0)
        {
            Kill();
        }
    }
}
