/*
 * Animates a fixed pool of 3D particles through a PrimBillboardBuilder and defines the Rule,
 * Param, InitParam and callback types that the 2D builder also uses. Construct sizes the pool, and
 * SetRule, SetPos and SetRot set up the emitter. Each Request spawns a batch into free slots, in a
 * cone around the emitter's forward axis. Each Update call ages every particle, writes it to its
 * billboard element, steps its motion and runs the optional callback, then calls Kill once no
 * particle is alive.
 */
using System;
using UnityEngine;

public class EffectEasyParticle_Base_Builder : EffectBuilderBase
{
    public bool Construct(EffectMeshRenderer effectRenderer, EffectEasyParticle_Base_Builder.InitParam initParam)
    {
        if (effectRenderer == null)
        {
            return false;
        }
        return this.Construct(new EffectMeshRenderer[]
        {
            effectRenderer
        }, initParam);
    }

    /// <summary>
    /// Marks one Param slot free per particle and builds a billboard with a matching element count,
    /// so slot i drives element i.
    /// </summary>
    public bool Construct(EffectMeshRenderer[] effectRenderer, EffectEasyParticle_Base_Builder.InitParam initParam)
    {
        if (effectRenderer == null)
        {
            return false;
        }
        this.m_ptclCount = initParam.m_particleCount;
        this.m_param = new EffectEasyParticle_Base_Builder.Param[this.m_ptclCount];
        for (int i = 0; i < this.m_ptclCount; i++)
        {
            this.m_param[i] = default(EffectEasyParticle_Base_Builder.Param);
            this.m_param[i].lifeSpanRate = 0f;
        }
        this.m_billboard = new PrimBillboardBuilder();
        this.m_billboard.Construct(effectRenderer, this.m_ptclCount);
        return true;
    }

    /// <summary>
    /// Releases the billboard built in Construct.
    /// </summary>
    public void Dest()
    {
        this.m_billboard.Dest();
    }

    public void SetRule(EffectEasyParticle_Base_Builder.Rule rule)
    {
        this.m_rule = rule;
    }

    /// <summary>
    /// Added to each particle at birth; particles already alive keep their own position.
    /// </summary>
    public void SetPos(Vector3 pos)
    {
        this.m_pos = pos;
    }

    /// <summary>
    /// Euler angles in degrees that orient the emission cone, read at the next Request.
    /// </summary>
    public void SetRot(Vector3 rot)
    {
        this.m_rot = rot;
    }

    public void SetColorScale(Color colorScale)
    {
        this.m_billboard.SetColorScale(colorScale);
    }

    /// <summary>
    /// Frees every slot and hides the billboard; returns false when already dead.
    /// </summary>
    public override bool Kill()
    {
        if (!this.IsAlive())
        {
            return false;
        }
        for (int i = 0; i < this.m_ptclCount; i++)
        {
            this.m_param[i].lifeSpanRate = 0f;
        }
        this.m_billboard.Minimize();
        this.m_billboard.enabled = false;
        base.Kill();
        return true;
    }

    /// <summary>
    /// There is no IsAlive check, so repeated calls add batches while alive; m_ptclCount is 0
    /// before Construct.
    /// </summary>
    public override bool Request()
    {
        if (this.m_ptclCount < 0)
        {
            return false;
        }
        // birthRate 0.3 with 20 slots gives 6 particles. 0.02 with 20 gives 0.4, so one particle
        // is born only when 0.4 exceeds a random draw in 0–1.
        float birthAmount = this.m_rule.birthRate * (float)this.m_ptclCount;
        int birthCount = (birthAmount >= 1f) ? ((int)birthAmount) : ((birthAmount <= Helper.GetFRandom(0f, 1f)) ? 0 : 1);
        // Even with no birth it is marked alive, so the next Update finds nothing live and calls
        // Kill.
        if (birthCount < 1)
        {
            this.m_isAlive = true;
            return true;
        }
        Quaternion baseRotation = Quaternion.Euler(this.m_rot);
        for (int i = 0; i < this.m_ptclCount; i++)
        {
            if (this.m_param[i].lifeSpanRate <= 0f)
            {
                // Forward is tilted about x by an angle in birthAngle, spun by a random roll about
                // z, then turned by m_rot. That gives a cone around m_rot's forward: 0 emits
                // straight along it, and 90 gives a ring perpendicular to it.
                Quaternion dirRotation = baseRotation * Quaternion.Euler(0f, 0f, Helper.GetFRandom(-180f, 180f)) * Quaternion.Euler(Helper.GetFRandom(this.m_rule.birthAngle.min, this.m_rule.birthAngle.max), 0f, 0f);
                Vector3 direction = dirRotation * Vector3.forward;
                this.m_param[i].pos = this.m_rule.birthRadius.GetRandom() * direction;
                // birthRadiusScale stretches the spawn offset along world axes, so (1,0,1)
                // flattens it into the XZ plane; velocity keeps the unscaled direction.
                this.m_param[i].pos = Vector3.Scale(this.m_param[i].pos, this.m_rule.birthRadiusScale);
                this.m_param[i].pos += this.m_pos;
                this.m_param[i].velocity = direction * this.m_rule.velocty.GetRandom();
                // One random fraction sets birth width and height, and another sets dead width and
                // height, so each pair moves through its ranges together.
                float lerp = Helper.GetFRandom(0f, 1f);
                this.m_param[i].birthWidth = this.m_rule.birthWidth.GetLerp(lerp);
                this.m_param[i].birthHeight = this.m_rule.birthHeight.GetLerp(lerp);
                lerp = Helper.GetFRandom(0f, 1f);
                this.m_param[i].deadWidth = this.m_rule.deadWidth.GetLerp(lerp);
                this.m_param[i].deadHeight = this.m_rule.deadHeight.GetLerp(lerp);
                this.m_param[i].gravity = this.m_rule.gravity.GetRandom();
                // rotSpeed is the only range checked for null; the others are read without a
                // check.
                if (this.m_rule.rotSpeed != null)
                {
                    this.m_param[i].rotSpeed = this.m_rule.rotSpeed.GetRandom();
                }
                else
                {
                    this.m_param[i].rotSpeed = 0f;
                }
                this.m_param[i].accelerationRate = this.m_rule.accelerationRate.GetRandom();
                this.m_param[i].lifeSpanRate = 1f;
                this.m_param[i].lifeSpanSec = this.m_rule.lifeSpanSec.GetRandom();
                // rule.color and rule.UV must be non-empty, because the index is taken modulo
                // their length.
                this.m_param[i].color = this.m_rule.color[Helper.GetIRandom() % this.m_rule.color.Length];
                if (this.m_rule.isBlink)
                {
                    this.m_param[i].blinkSpanSec = this.m_rule.blinkSpanSec.GetRandom();
                }
                else
                {
                    this.m_param[i].blinkSpanSec = 0f;
                }
                this.m_param[i].blinkSpanRate = 0f;
                int uvIndex = Helper.GetIRandom() % this.m_rule.UV.Length;
                this.m_billboard.SetUV(i, this.m_rule.UV[uvIndex]);
                // Each reborn slot takes the rule's billboard type.
                this.m_billboard.SetType(i, this.m_rule.type);
                birthCount--;
                if (birthCount <= 0)
                {
                    break;
                }
            }
        }
        this.m_billboard.enabled = true;
        this.m_isAlive = true;
        return true;
    }

    public void Update()
    {
        if (!this.IsAlive())
        {
            return;
        }
        int aliveCount = 0;
        // rateDelta scales spin, motion, acceleration and gravity; lifeDelta is computed from each
        // particle's own lifeSpanSec.
        float rateDelta = EffectHelper.GetRateDelta(1f);
        for (int i = 0; i < this.m_ptclCount; i++)
        {
            if (this.m_param[i].lifeSpanRate > 0f)
            {
                float lifeDelta = EffectHelper.GetRateDelta(this.m_param[i].lifeSpanSec);
                this.m_param[i].lifeSpanRate -= lifeDelta;
                if (this.m_param[i].lifeSpanRate <= 0f)
                {
                    // An expired particle is parked at the origin, unrotated and clear, and its
                    // slot becomes free.
                    this.m_billboard.SetPos(i, Vector3.zero);
                    this.m_billboard.SetRot(i, 0f);
                    this.m_billboard.SetColor(i, Color.clear);
                }
                else
                {
                    // Rate 1 is birth and rate 0 is death, so colour and size go from the birth
                    // values to the dead values.
                    Color color = Color.Lerp(this.m_param[i].color.dead, this.m_param[i].color.birth, this.m_param[i].lifeSpanRate);
                    float width = Mathf.Lerp(this.m_param[i].deadWidth, this.m_param[i].birthWidth, this.m_param[i].lifeSpanRate);
                    float height = Mathf.Lerp(this.m_param[i].deadHeight, this.m_param[i].birthHeight, this.m_param[i].lifeSpanRate);
                    if (!this.m_rule.notFadeFlg)
                    {
                        // Without notFadeFlg, alpha ramps up over the first 10% of life and down
                        // over the last third: rate 0.98 scales it by 0.2, 0.5 leaves it
                        // unchanged, and 0.1 scales it by 0.3.
                        if (this.m_param[i].lifeSpanRate > 0.9f)
                        {
                            color.a = color.a * (1f - this.m_param[i].lifeSpanRate) / (1f - 0.9f);
                        }
                        else
                        {
                            color.a *= Mathf.Clamp(this.m_param[i].lifeSpanRate * 3f, 0f, 1f);
                        }
                    }
                    if (this.m_param[i].blinkSpanSec > 0f)
                    {
                        // blinkSpanRate runs from 0 to 2 and wraps, and the triangle wave peaks at
                        // 1. Alpha is full while blink is at least 0.8; rate 1.9 gives blink 0.1
                        // and scales alpha by 0.125.
                        this.m_param[i].blinkSpanRate += EffectHelper.GetRateDelta(this.m_param[i].blinkSpanSec);
                        float blink = (this.m_param[i].blinkSpanRate <= 1f) ? this.m_param[i].blinkSpanRate : (2f - this.m_param[i].blinkSpanRate);
                        color.a *= Mathf.Clamp(blink * 1.25f, 0f, 1f);
                        if (this.m_param[i].blinkSpanRate > 2f)
                        {
                            this.m_param[i].blinkSpanRate -= 2f;
                        }
                    }
                    // The particle is drawn at its position from before this frame's step, and
                    // rotation builds up on the billboard's stored value.
                    this.m_billboard.SetPos(i, this.m_param[i].pos);
                    this.m_billboard.SetRot(i, this.m_billboard.GetRot(i) + this.m_param[i].rotSpeed * rateDelta);
                    this.m_billboard.SetWidth(i, width);
                    this.m_billboard.SetHeight(i, height);
                    this.m_billboard.SetColor(i, color);
                    Vector3 oldPos = this.m_param[i].pos;
                    // Position moves by velocity, velocity is scaled by 1 + accelerationRate ×
                    // rateDelta (negative rates slow it), and gravity is taken off world y.
                    this.m_param[i].pos += this.m_param[i].velocity * rateDelta;
                    this.m_param[i].velocity *= this.m_param[i].accelerationRate * rateDelta + 1f;
                    this.m_param[i].velocity.y -= this.m_param[i].gravity * rateDelta;
                    // The callback gets the position from before the step and the slot by ref, so
                    // it can override the results of the step.
                    if (this.m_rule.controler != null)
                    {
                        this.m_rule.controler(oldPos, ref this.m_param[i]);
                    }
                    aliveCount++;
                }
            }
        }
        // Pushes this frame's element data to the billboard, then kills the builder if no particle
        // survived.
        this.m_billboard.Update();
        if (aliveCount == 0)
        {
            this.Kill();
        }
    }

    protected int m_ptclCount;

    protected EffectMeshRenderer m_effectRenderer;

    protected PrimBillboardBuilder m_billboard;

    protected EffectEasyParticle_Base_Builder.Param[] m_param;

    protected EffectEasyParticle_Base_Builder.Rule m_rule;

    protected Vector3 m_pos;

    protected Vector3 m_rot;

    /// <summary>
    /// Fixed pool size; Construct allocates exactly this many slots and billboard elements.
    /// </summary>
    [Serializable]
    public class InitParam : EffectBuilderBase.InitParamBase
    {
        public InitParam(int particleCount)
        {
            this.m_particleCount = particleCount;
        }

        public int m_particleCount;
    }

    /// <summary>
    /// Ranges are drawn per particle at birth. notFadeFlg and controler are also read on every
    /// Update.
    /// </summary>
    [Serializable]
    public class Rule
    {
        /// <summary>
        /// Fraction of the pool spawned per Request.
        /// </summary>
        public float birthRate;

        public RangeF birthRadius;

        /// <summary>
        /// In degrees: the cone angle from the emit axis in the 3D builder, or the rotation about z
        /// from up in the 2D builder.
        /// </summary>
        public RangeF birthAngle;

        public RangeF birthWidth;

        public RangeF deadWidth;

        public RangeF birthHeight;

        public RangeF deadHeight;

        public RangeF velocty;

        public RangeF rotSpeed;

        /// <summary>
        /// Subtracted from velocity.y on each step, scaled by rateDelta.
        /// </summary>
        public RangeF gravity;

        /// <summary>
        /// Velocity is multiplied by 1 + this × rateDelta on each step.
        /// </summary>
        public RangeF accelerationRate;

        public RangeF lifeSpanSec;

        public bool isBlink;

        public RangeF blinkSpanSec;

        public bool notFadeFlg;

        public ColorSet[] color;

        public UVRect[] UV;

        public PrimBillboardBuilder.TYPE type;

        public EffectEasyParticle_Base_Builder.ParticleControlDelegate controler;

        /// <summary>
        /// Component-wise scale of the spawn offset; the default of one leaves it unchanged.
        /// </summary>
        public Vector3 birthRadiusScale = Vector3.one;
    }

    /// <summary>
    /// lifeSpanRate runs from 1 at birth to 0, and a slot at 0 or below is free; blinkSpanRate
    /// cycles from 0 to 2.
    /// </summary>
    public struct Param
    {
        public Vector3 pos;

        public Vector3 velocity;

        public float birthWidth;

        public float deadWidth;

        public float birthHeight;

        public float deadHeight;

        public float rotSpeed;

        public float gravity;

        public float accelerationRate;

        public float lifeSpanRate;

        public float lifeSpanSec;

        public float blinkSpanSec;

        public float blinkSpanRate;

        public ColorSet color;
    }

    /// <summary>
    /// Called in Update for each live particle after its motion step; oldPos is the position before
    /// that step, and changes made through param are kept.
    /// </summary>
    public delegate void ParticleControlDelegate(Vector3 oldPos, ref EffectEasyParticle_Base_Builder.Param param);
}
