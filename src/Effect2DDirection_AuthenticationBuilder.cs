/*
 * Plays a two-part 2D effect: one billboard core that grows and fades at the effect position, plus
 * a burst of smoke particles. Construct must run first; it builds both sub-builders over one
 * shared renderer list and gives the smoke emitter a rule whose ranges are still empty. SetRule
 * and SetPos must be called before Request, which turns the rule's size and base lifetime into
 * smoke ranges and resets the core's life rate. Each Update animates the core from that rate,
 * updates the smoke, and calls Kill once the core's rate and the smoke have both run out.
 */
using System;
using UnityEngine;

public class Effect2DDirection_AuthenticationBuilder : EffectBuilderBase
{
    [Serializable]
    public class InitParam : EffectBuilderBase.InitParamBase
    {
        /// <summary>
        /// Passed as the particle count to the smoke emitter's InitParam in Construct.
        /// </summary>
        public int m_smokeCount;

        //-------------------------------------------------------
        public InitParam(int smokeCount)
        {
            m_smokeCount = smokeCount;
        }
    }

    [Serializable]
    public class Rule
    {
        /// <summary>
        /// Scales every smoke range in Request and the core's width, which runs from 0.375 to 1.5
        /// times this value.
        /// </summary>
        public float size;
        /// <summary>
        /// Drives the core's rate decrease in Update; each smoke particle lives between 0.75 and
        /// 1.25 times this value.
        /// </summary>
        public float baseLifeSpanSec;
        public UVRect coreUVRect;
        /// <summary>
        /// Update blends from birth at the start of the core's life toward dead at its end.
        /// </summary>
        public ColorSet coreColor;
        public UVRect[] smokeUVRect;
        public ColorSet[] smokeColor;
    }

    protected Prim2DBillboardBuilder m_core;
    protected EffectEasyParticle_2DBase_Builder m_smoke;
    protected EffectEasyParticle_Base_Builder.Rule m_smokeRule;

    //-----------
    protected Rule m_rule;

    protected Vector3 m_pos;
    /// <summary>
    /// Set to 1 by Request and lowered each Update; the core counts as alive only while it is above
    /// 0, and Kill sets it back to 0.
    /// </summary>
    protected float m_lifeSpanRate;

    public Effect2DDirection_AuthenticationBuilder()
	{
	}
    //---------------------------------------------
    public bool Construct(EffectMeshRenderer effectRenderer_Decal, EffectMeshRenderer effectRenderer_Additive, InitParam initParam)
    {
        if (effectRenderer_Decal == null) return false;
        if (effectRenderer_Additive == null) return false;

        // Wraps each renderer in a one-element array so the array overload does all the work.
        EffectMeshRenderer[] effectRenderers_Decal = new EffectMeshRenderer[1];
        EffectMeshRenderer[] effectRenderers_Additive = new EffectMeshRenderer[1];
        effectRenderers_Decal[0] = effectRenderer_Decal;
        effectRenderers_Additive[0] = effectRenderer_Additive;
        return Construct(effectRenderers_Decal, effectRenderers_Additive, initParam);
    }
    //---------------------------------------------
    public bool Construct(EffectMeshRenderer[] effectRenderer_Decal, EffectMeshRenderer[] effectRenderer_Additive, InitParam initParam)
    {
        if (effectRenderer_Decal == null) return false;
        if (effectRenderer_Additive == null) return false;

        // Decal renderers come first, then additive ones; both sub-builders draw into this one
        // combined array.
        EffectMeshRenderer[] effectRenderers = new EffectMeshRenderer[effectRenderer_Decal.Length + effectRenderer_Additive.Length];
        int count = 0;
        for (int i = 0; i < effectRenderer_Decal.Length; ++i)
        {
            effectRenderers[count] = effectRenderer_Decal[i];
            ++count;
        }
        for (int i = 0; i < effectRenderer_Additive.Length; ++i)
        {
            effectRenderers[count] = effectRenderer_Additive[i];
            ++count;
        }

        //---
        m_core = new Prim2DBillboardBuilder();
        // The core holds a single billboard, which is why every later core call uses index 0.
        m_core.Construct(effectRenderers, 1);


        //-----
        m_smokeRule = new EffectEasyParticle_Base_Builder.Rule();

        // Only fixed traits are set here: emission over a full circle, with no spin or gravity;
        // the size-based ranges stay empty until Request.
        m_smokeRule.birthRate = 1f;
        m_smokeRule.birthRadius = new RangeF();
        m_smokeRule.birthAngle = new RangeF(-180f, 180f);
        m_smokeRule.birthWidth = new RangeF();
        m_smokeRule.deadWidth = new RangeF();
        m_smokeRule.birthHeight = new RangeF();
        m_smokeRule.deadHeight = new RangeF();
        m_smokeRule.velocty = new RangeF();
        m_smokeRule.rotSpeed = new RangeF(0f, 0f);
        m_smokeRule.gravity = new RangeF(0f, 0f);
        m_smokeRule.accelerationRate = new RangeF();

        m_smokeRule.lifeSpanSec = new RangeF();


        m_smoke = new EffectEasyParticle_2DBase_Builder();
        m_smoke.Construct(effectRenderers, new EffectEasyParticle_Base_Builder.InitParam(initParam.m_smokeCount));
        // Request later writes into the fields of this same m_smokeRule instance and does not call
        // SetRule again.
        m_smoke.SetRule(m_smokeRule);


        return true;
    }
    //---------------------------------------------
    public void Dest()
    {
        // Both sub-builders are created in Construct, so calling this before Construct throws on
        // the null fields.
        m_core.Dest();

        m_smoke.Dest();
    }
    //---------------------------------------------
    public void SetRule(Rule rule)
    {
        m_rule = rule;
    }
    //---------------------------------------------
    public void SetPos(Vector3 pos)
    {
        m_pos = pos;
    }
    //---------------------------------------------
    public override bool Kill()
    {
        // A second Kill returns false and does nothing, so the call from Update runs its body once
        // per effect.
        if (IsAlive() == false) return false;

        m_core.Minimize();
        m_core.enabled = false;

        m_smoke.Kill();
        m_lifeSpanRate = 0f;

        base.Kill();

        return true;
    }
    //---------------------------------------------
    public override bool Request()
    {
        // A running effect cannot be retriggered; Kill must come first, or the effect must end on
        // its own.
        if (IsAlive() == true)
        {
            return false;
        }

        // With size 2, particles spawn within radius 0 to 1, widths and heights grow from 1–2 to
        // 2–3, and speeds run from 5 to 10.
        m_smokeRule.birthRadius.min = m_rule.size * 0f;
        m_smokeRule.birthRadius.max = m_rule.size * 0.5f;
        m_smokeRule.birthWidth.min = m_rule.size * 0.5f;
        m_smokeRule.birthWidth.max = m_rule.size * 1f;
        m_smokeRule.deadWidth.min = m_rule.size * 1f;
        m_smokeRule.deadWidth.max = m_rule.size * 1.5f;
        m_smokeRule.birthHeight.min = m_rule.size * 0.5f;
        m_smokeRule.birthHeight.max = m_rule.size * 1f;
        m_smokeRule.deadHeight.min = m_rule.size * 1f;
        m_smokeRule.deadHeight.max = m_rule.size * 1.5f;
        m_smokeRule.velocty.min = m_rule.size * 2.5f;
        m_smokeRule.velocty.max = m_rule.size * 5f;
        // This fixed deceleration does not scale with size.
        m_smokeRule.accelerationRate.min = -10f;
        m_smokeRule.accelerationRate.max = -10f;

        // With baseLifeSpanSec 2, each smoke particle lives between 1.5 and 2.5 seconds.
        m_smokeRule.lifeSpanSec.min = m_rule.baseLifeSpanSec * 0.75f;
        m_smokeRule.lifeSpanSec.max = m_rule.baseLifeSpanSec * 1.25f;

        m_smokeRule.UV = m_rule.smokeUVRect;
        m_smokeRule.color = m_rule.smokeColor;

        m_smoke.SetCenterPos(m_pos);
        m_smoke.Request();


        // Restarts the core's curve: full colour, full alpha and its smallest width.
        m_lifeSpanRate = 1f;
        {
            //-----
            m_core.SetCenter(m_pos);
            m_core.SetUV(0, m_rule.coreUVRect);
            m_core.enabled = true;
        }
       
        m_isAlive = true;

        return true;
    }
    //---------------------------------------------
    public void Update()
    {
        if (IsAlive() == false) return;

        int alive = 0;

        {
            // At rate 0.5 the colour is halfway between dead and birth.
            Color color = Color.Lerp(m_rule.coreColor.dead, m_rule.coreColor.birth, m_lifeSpanRate);
            // The alpha is untouched while the rate is above one third and then fades linearly; at
            // rate 0.2 the alpha is scaled by 0.6.
            color.a *= Mathf.Min(1f, m_lifeSpanRate * 3f);
            
            // The three squarings and the last step give iwk = 1 - rate^16: 0 at rate 1 and about
            // 0.815 at rate 0.9, so the core swells quickly and then levels off.
            float iwk = m_lifeSpanRate * m_lifeSpanRate;
            iwk *= iwk;
            iwk *= iwk;
            iwk = 1f - iwk*iwk;

            // With size 2, the width is 0.75 at rate 1, about 2.58 at rate 0.9, and 3 at rate 0.
            float width = m_rule.size * 1.5f * (0.25f + 0.75f * iwk);
            m_core.SetWidth(0, width);
            m_core.SetHeight(0, width);
            m_core.SetColor(0, color);
            m_core.Update();
        }

        {
            // The core stays in the alive count until its rate drops to 0 or below.
            m_lifeSpanRate -= EffectHelper.GetRateDelta(m_rule.baseLifeSpanSec);
            alive += m_lifeSpanRate > 0f ? 1 : 0;
        }
        
        //--------------------------------
        m_smoke.Update();
        alive += m_smoke.IsAlive() ? 1 : 0;

        // The effect ends only when the core's rate and the smoke are both finished, so the core
        // keeps being updated while smoke remains.
        if (alive == 0)
        {
            Kill();
        }
    }
}
