/*
 * Plays a one-shot 2D flash at a point, made of three sub-effects built over the same renderer
 * array: rays pointing in toward a centre, a single expanding ripple, and a burst of particles.
 * Construct creates each sub-builder with a rule that has empty ranges and no UVs or colours.
 * After SetRule and SetPos, Request fills those rules from the configured size and lifetime and
 * starts the particles, the ripple and the rays, in that order. Update advances all three and
 * calls Kill once none of them is alive.
 */
using System;
using UnityEngine;

public class Effect2DDirection_InstantFlashBuilder : EffectBuilderBase
{
    [Serializable]
    public class InitParam : EffectBuilderBase.InitParamBase
    {
        /// <summary>
        /// Passed as the ray count to the ray builder's InitParam.
        /// </summary>
        public int m_rayCount;
        /// <summary>
        /// Passed as the particle count to the particle emitter's InitParam.
        /// </summary>
        public int m_particleCount;

        //-------------------------------------------------------
        public InitParam(int rayCount, int particleCount)
        {
            m_rayCount = rayCount;
            m_particleCount = particleCount;
        }
    }

    [Serializable]
    public class Rule
    {
        /// <summary>
        /// Every radius, width and particle speed computed in Request is a multiple of this value.
        /// </summary>
        public float size;
        /// <summary>
        /// The rays and the ripple use exactly this duration; particles use 0.8 to 1 times it, and
        /// their speed is divided by it.
        /// </summary>
        public float lifeSpanSec;

        public UVRect[] rayUVRect;
        /// <summary>
        /// The rays take one plain Color per entry, while the ripple and the particles take
        /// ColorSet entries with birth and dead values.
        /// </summary>
        public Color[] rayColor;
        public UVRect[] rippleUVRect;
        public ColorSet[] rippleColor;
        public UVRect[] particleUVRect;
        public ColorSet[] particleColor;
    }

    protected EffectConcentrateRay2DBuilder m_ray;
    protected EffectConcentrateRay2DBuilder.Rule m_rayRule;
    protected EffectBillboardRippleBuilder m_ripple;
    protected EffectBillboardRippleBuilder.Rule m_rippleRule;
    protected EffectEasyParticle_2DBase_Builder m_particle;
    protected EffectEasyParticle_Base_Builder.Rule m_particleRule;

    //-----------
    protected Rule m_rule;

    protected Vector3 m_pos;

    public Effect2DDirection_InstantFlashBuilder()
	{
	}
    //---------------------------------------------
    public bool Construct(EffectMeshRenderer effectRenderer, InitParam initParam)
    {
        if (effectRenderer == null) return false;

        // Wraps the single renderer in a one-element array so the array overload does all the
        // work.
        EffectMeshRenderer[] effectRenderers = new EffectMeshRenderer[1];
        effectRenderers[0] = effectRenderer;
        return Construct(effectRenderers, initParam);
    }
    //---------------------------------------------
    public bool Construct(EffectMeshRenderer[] effectRenderer, InitParam initParam)
    {
        // Unlike the authentication builder, this one merges nothing; all three sub-builders
        // receive this same array.
        if (effectRenderer == null) return false;


        //-----
        m_rayRule = new EffectConcentrateRay2DBuilder.Rule();
         
        // Size- and time-based ranges stay empty here, and Request fills them in place.
        m_rayRule.birthRate = 1f;
        m_rayRule.insideRadiusRange = new RangeF();
        m_rayRule.outsideRadiusRange = new RangeF();
        m_rayRule.insideWidthRange = new RangeF();
        m_rayRule.outsideWidthRange = new RangeF();
        
        m_rayRule.rotateSpeed = new RangeF(-20f, 20f);  //ray上での各ポリゴンの自転

        m_rayRule.lifeSpanSec = new RangeF();

        // The UVs and colours stay null until Request copies them from m_rule.
        m_rayRule.uv = null;
        m_rayRule.uvSwapFlg = false;
        m_rayRule.color = null;

        m_rayRule.fadeInFlg = false;
        m_rayRule.fadeInSpeed = 0.1f;

        m_ray = new EffectConcentrateRay2DBuilder();
        m_ray.Construct(effectRenderer, new EffectConcentrateRay2DBuilder.InitParam(initParam.m_rayCount));
        m_ray.SetRule(m_rayRule);



        //-----
        m_rippleRule = new EffectBillboardRippleBuilder.Rule();
        
        m_rippleRule.moveType = EffectHelper.MOVE_TYPE.NORMAL;
        m_rippleRule.birthRate = 1f;
        m_rippleRule.birthRadius = new RangeF();
        m_rippleRule.deadRadius = new RangeF();

        m_rippleRule.lifeSpanSec = new RangeF();

        m_rippleRule.uv = null;
        m_rippleRule.color = null;

        m_rippleRule.fadeInFlg = false;
        
        m_ripple = new EffectBillboardRippleBuilder();
        // The ripple builder is given a count of 1, so each Request plays one ripple.
        m_ripple.Construct(effectRenderer, new EffectBillboardRippleBuilder.InitParam(1));
        m_ripple.SetRule(m_rippleRule);


        //-----
        m_particleRule = new EffectEasyParticle_Base_Builder.Rule();

        // As with the rays, only fixed traits are set here: emission over a full circle, with no
        // spin or gravity.
        m_particleRule.birthRate = 1f;
        m_particleRule.birthRadius = new RangeF();
        m_particleRule.birthAngle = new RangeF(-180f, 180f);
        m_particleRule.birthWidth = new RangeF();
        m_particleRule.deadWidth = new RangeF();
        m_particleRule.birthHeight = new RangeF();
        m_particleRule.deadHeight = new RangeF();
        m_particleRule.velocty = new RangeF();
        m_particleRule.rotSpeed = new RangeF(0f, 0f);
        m_particleRule.gravity = new RangeF(0f, 0f);
        m_particleRule.accelerationRate = new RangeF();

        m_particleRule.lifeSpanSec = new RangeF();


        m_particle = new EffectEasyParticle_2DBase_Builder();
        m_particle.Construct(effectRenderer, new EffectEasyParticle_Base_Builder.InitParam(initParam.m_particleCount));
        m_particle.SetRule(m_particleRule);

        return true;
    }

    //---------------------------------------------
    public void Dest()
    {
        // Each sub-builder is created in Construct, so this must not run before Construct.
        m_ray.Dest();
        
        m_ripple.Dest();

        m_particle.Dest();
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
        // When already dead this returns false and does nothing, so the Kill reached from Update
        // runs once.
        if( IsAlive() == false ) return false;

        m_ray.Kill();
        m_ripple.Kill();
        m_particle.Kill();

        base.Kill();
        
		return true;
    }
    //---------------------------------------------
    public override bool Request()
    {
        // Refuses to restart a flash that is still playing.
        if( IsAlive() == true )
		{
			return false;
		}

        //----
        m_particleRule.birthRadius.min = m_rule.size * 0f;
        // Every particle spawns at the centre, since both ends of the radius range are 0.
        m_particleRule.birthRadius.max = m_rule.size * 0f;
        // Birth and dead sizes are the same range, 0.24 to 0.36 times size, so particles do not
        // grow or shrink.
        m_particleRule.birthWidth.min = m_rule.size * 0.3f * 0.8f;
        m_particleRule.birthWidth.max = m_rule.size * 0.3f * 1.2f;
        m_particleRule.deadWidth.min = m_rule.size * 0.3f * 0.8f;
        m_particleRule.deadWidth.max = m_rule.size * 0.3f * 1.2f;
        m_particleRule.birthHeight.min = m_rule.size * 0.3f * 0.8f;
        m_particleRule.birthHeight.max = m_rule.size * 0.3f * 1.2f;
        m_particleRule.deadHeight.min = m_rule.size * 0.3f * 0.8f;
        m_particleRule.deadHeight.max = m_rule.size * 0.3f * 1.2f;
        // With size 1 and lifeSpanSec 0.5, particle speeds run from 4 to 8; this keeps the travel
        // distance tied to size whatever the duration.
        m_particleRule.velocty.min = m_rule.size * 2f / m_rule.lifeSpanSec;
        m_particleRule.velocty.max = m_rule.size * 4f / m_rule.lifeSpanSec;
        m_particleRule.accelerationRate.min = -1f;
        m_particleRule.accelerationRate.max = -1f;

        // With lifeSpanSec 0.5, each particle lives between 0.4 and 0.5 seconds.
        m_particleRule.lifeSpanSec.min = m_rule.lifeSpanSec * 0.8f;
        m_particleRule.lifeSpanSec.max = m_rule.lifeSpanSec * 1f;

        m_particleRule.UV = m_rule.particleUVRect;
        m_particleRule.color = m_rule.particleColor;


        m_particle.SetCenterPos(m_pos);
        m_particle.Request();


        //-----
        m_rippleRule.birthRadius.min = m_rule.size * 0f;
        // The ripple expands from radius 0 to twice the size, over exactly lifeSpanSec.
        m_rippleRule.birthRadius.max = m_rule.size * 0f;
        m_rippleRule.deadRadius.min = m_rule.size * 2f;
        m_rippleRule.deadRadius.max = m_rule.size * 2f;

        m_rippleRule.lifeSpanSec.min = m_rule.lifeSpanSec;
        m_rippleRule.lifeSpanSec.max = m_rule.lifeSpanSec;

        m_rippleRule.uv = m_rule.rippleUVRect;
        m_rippleRule.color = m_rule.rippleColor;

        m_ripple.SetPos(m_pos);
        m_ripple.Request();


        //-----
        m_rayRule.insideRadiusRange.min = -m_rule.size * 0.25f * 0.8f;
        // The inner radius is negative and the min end has the smaller magnitude: with size 1, min
        // is -0.2 and max is -0.3.
        m_rayRule.insideRadiusRange.max = -m_rule.size * 0.25f * 1.2f;
        // With size 1, the outer ends of the rays fall between 0.8 and 1.2 from the centre.
        m_rayRule.outsideRadiusRange.min = m_rule.size * 0.8f;
        m_rayRule.outsideRadiusRange.max = m_rule.size * 1.2f;
        // Both ends of each ray have a fixed width of half the size.
        m_rayRule.insideWidthRange.min = m_rule.size * 0.5f;
        m_rayRule.insideWidthRange.max = m_rule.size * 0.5f;
        m_rayRule.outsideWidthRange.min = m_rule.size * 0.5f;
        m_rayRule.outsideWidthRange.max = m_rule.size * 0.5f;

        m_rayRule.lifeSpanSec.min = m_rule.lifeSpanSec;
        m_rayRule.lifeSpanSec.max = m_rule.lifeSpanSec;

        m_rayRule.uv = m_rule.rayUVRect;
        m_rayRule.color = m_rule.rayColor;

        m_ray.SetCenterPos(m_pos);
        m_ray.Request();


        // Set only after all three sub-effects have been requested.
        m_isAlive = true;

        return true;
    }
    //---------------------------------------------
    public void Update()
	{
		if( IsAlive() == false ) return;
        
        // Counts how many of the three sub-effects are still running; it is 0 to 3.
        int alive = 0;
        
        //------
        m_ray.Update();
        alive += m_ray.IsAlive() ? 1 : 0;

        m_ripple.Update();
        alive += m_ripple.IsAlive() ? 1 : 0;

        m_particle.Update();
        alive += m_particle.IsAlive() ? 1 : 0;


        // The flash ends only when the rays, the ripple and the particles have all finished.
        if (alive == 0)
        {
            Kill();
        }
	}
}
