/*
 * Drives a concentration-line effect by turning a compact Rule into the rule of an inner
 * EffectSparkLine2DBuilder, which spawns and draws the lines. Construct creates that inner builder
 * and must run before Request, Update, Kill or Dest. SetRule must run before the first Request,
 * because Request reads every field of m_rule. Update forwards each frame to the inner builder and
 * kills this builder once the inner one is no longer alive.
 */
using System;
using UnityEngine;

public class EffectConcentrateLineBuilder : EffectBuilderBase
{
    [Serializable]
    public class Rule
    {
        public UVRect[] lineUVRect;

        public ColorSet[] lineColor;

        public float scale = 1f;

        public float startRadius = 1.25f;

        public float endRadius = 0.25f;

        public float depth = 1f;

        public float width = 0.05f;

        public float birthRate = 1f;

        public float lifeSpanSec = 0.3f;
    }

    protected EffectSparkLine2DBuilder m_line;

    protected EffectSparkLine2DBuilder.Rule m_lineRule;

    protected EffectConcentrateLineBuilder.Rule m_rule;

    protected Vector3 m_pos;

    public EffectConcentrateLineBuilder()
    {
    }

    /// <summary>
    /// The single-renderer overload wraps the renderer in a one-element array; a null renderer
    /// returns false without creating anything.
    /// </summary>
    public bool Construct(EffectMeshRenderer effectRenderer, int lineCount)
    {
        if (effectRenderer == null)
        {
            return false;
        }
        EffectMeshRenderer[] effectRenderers = new EffectMeshRenderer[] { effectRenderer };
        return this.Construct(effectRenderers, lineCount);
    }

    public bool Construct(EffectMeshRenderer[] effectRenderer, int lineCount)
    {
        if (effectRenderer == null)
        {
            return false;
        }
        // Each RangeF gets its own fresh instance because Request later writes min and max into
        // these objects in place. velocityDif, gravity and accelerationRate are set to zero here
        // and Request never changes them.
        this.m_lineRule = new EffectSparkLine2DBuilder.Rule();
        this.m_lineRule.birthRate = 1f;
        this.m_lineRule.birthRadiusRange = new RangeF();
        this.m_lineRule.width = new RangeF();
        this.m_lineRule.velocity = new RangeF();
        this.m_lineRule.velocityDif = new RangeF(0f, 0f);
        this.m_lineRule.gravity = new RangeF(0f, 0f);
        this.m_lineRule.accelerationRate = 0f;
        this.m_lineRule.lifeSpanSec = new RangeF();
        this.m_line = new EffectSparkLine2DBuilder();
        this.m_line.Construct(effectRenderer, new EffectSparkLine2DBuilder.InitParam(lineCount));
        this.m_line.SetRule(this.m_lineRule);
        return true;
    }

    public void Dest()
    {
        this.m_line.Dest();
    }

    public override bool Kill()
    {
        if (!this.IsAlive())
        {
            return false;
        }
        this.m_line.Kill();
        base.Kill();
        return true;
    }

    /// <summary>
    /// The rule is mapped and the centre placed only while not alive. A Request during a running
    /// effect asks the inner builder for more lines with the rule and centre already set. It
    /// returns false only when no camera is found.
    /// </summary>
    public override bool Request()
    {
        if (!this.IsAlive())
        {
            Camera nowCamera = EffectHelper.GetNowCamera();
            if (nowCamera == null)
            {
                return false;
            }
            this.m_lineRule.birthRate = this.m_rule.birthRate;
            // Lines are born on a ring between startRadius and 10% beyond it, so the defaults give
            // 1.25 to 1.375.
            this.m_lineRule.birthRadiusRange.min = this.m_rule.startRadius * 1f;
            this.m_lineRule.birthRadiusRange.max = this.m_rule.startRadius * 1.1f;
            this.m_lineRule.width.min = this.m_rule.width * 0.8f;
            this.m_lineRule.width.max = this.m_rule.width * 1.2f;
            // The speed covers the distance from startRadius to endRadius within one lifetime.
            // With the defaults, (0.25 - 1.25) / 0.3 ≈ -3.33, so the lines move inward, and max =
            // -3.67 is the faster inward speed.
            this.m_lineRule.velocity.min = (this.m_rule.endRadius - this.m_rule.startRadius) / this.m_rule.lifeSpanSec;
            this.m_lineRule.velocity.max = this.m_lineRule.velocity.min * 1.1f;
            this.m_lineRule.lifeSpanSec.min = this.m_rule.lifeSpanSec;
            this.m_lineRule.lifeSpanSec.max = this.m_rule.lifeSpanSec;
            this.m_lineRule.uv = this.m_rule.lineUVRect;
            this.m_lineRule.color = this.m_rule.lineColor;
            // The centre sits depth units along the current camera's forward axis.
            this.m_line.SetCenterPos(nowCamera.transform.position + nowCamera.transform.forward * this.m_rule.depth);
        }
        this.m_line.Request();
        this.m_isAlive = true;
        return true;
    }

    public void SetRule(EffectConcentrateLineBuilder.Rule rule)
    {
        this.m_rule = rule;
    }

    public void Update()
    {
        if (!this.IsAlive())
        {
            return;
        }
        int num = 0;
        this.m_line.Update();
        // This builder holds no lines of its own, so its liveness follows the inner builder alone.
        num += ((!this.m_line.IsAlive()) ? 0 : 1);
        if (num == 0)
        {
            this.Kill();
        }
    }
}
