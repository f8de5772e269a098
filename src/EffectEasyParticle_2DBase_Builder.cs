/*
 * Animates a fixed pool of 2D particles through a Prim2DBillboardBuilder, using the Rule, Param
 * and InitParam types of EffectEasyParticle_Base_Builder. Construct sizes the pool and the
 * billboard, and SetRule must come before Request. Each Request spawns a batch into free slots,
 * emitting in the XY plane from the origin. Each Update call ages every live particle, writes it
 * to the billboard, steps its motion and passes the centre from SetCenterPos to the billboard.
 * When no particle is alive, Update calls Kill.
 */
using UnityEngine;

public class EffectEasyParticle_2DBase_Builder : EffectBuilderBase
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
    /// Marks every slot free with lifeSpanRate 0 and builds a billboard with the same count, so
    /// slot i drives billboard element i.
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
        this.m_billboard = new Prim2DBillboardBuilder();
        this.m_billboard.Construct(effectRenderer, this.m_ptclCount);
        return true;
    }

    /// <summary>
    /// Construct must have run first.
    /// </summary>
    public void Dest()
    {
        this.m_billboard.Dest();
    }

    public void SetRule(EffectEasyParticle_Base_Builder.Rule rule)
    {
        this.m_rule = rule;
    }

    public void SetCenterPos(Vector3 pos)
    {
        this.m_centerPos = pos;
    }

    public Vector3 GetCenterPos()
    {
        return this.m_centerPos;
    }

    /// <summary>
    /// Forwarded to the billboard; this builder does not apply the scale itself.
    /// </summary>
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
    /// There is no IsAlive check, so calling this while alive adds another batch into whatever
    /// slots are free.
    /// </summary>
    public override bool Request()
    {
        if (this.m_ptclCount < 0)
        {
            return false;
        }
        // birthRate 0.25 with 10 slots gives 2.5, truncated to 2. Below 1, e.g. 0.5, one particle
        // is born only when 0.5 exceeds a random draw in 0–1; otherwise none is born.
        float birthAmount = this.m_rule.birthRate * (float)this.m_ptclCount;
        int birthCount = (birthAmount >= 1f) ? ((int)birthAmount) : ((birthAmount <= Helper.GetFRandom(0f, 1f)) ? 0 : 1);
        // Even with no birth the builder is marked alive, so Update runs and calls Kill if nothing
        // is live.
        if (birthCount < 1)
        {
            this.m_isAlive = true;
            return true;
        }
        for (int j = 0; j < this.m_ptclCount; j++)
        {
            // Only free slots are reused; if fewer are free than birthCount, the remainder is
            // dropped.
            if (this.m_param[j].lifeSpanRate <= 0f)
            {
                // birthAngle is in degrees about z from up, so 0 emits straight up and 90 to the
                // left.
                Quaternion rotation = Quaternion.Euler(0f, 0f, this.m_rule.birthAngle.GetRandom());
                Vector3 direction = rotation * Vector3.up;
                // The birth position lies along the direction from the origin; no emitter position
                // is added here.
                this.m_param[j].pos = this.m_rule.birthRadius.GetRandom() * direction;
                this.m_param[j].velocity = direction * this.m_rule.velocty.GetRandom();
                // One draw sets both birth width and height at the same point in their ranges; a
                // second draw does the same for the dead size.
                float lerp = Helper.GetFRandom(0f, 1f);
                this.m_param[j].birthWidth = this.m_rule.birthWidth.GetLerp(lerp);
                this.m_param[j].birthHeight = this.m_rule.birthHeight.GetLerp(lerp);
                lerp = Helper.GetFRandom(0f, 1f);
                this.m_param[j].deadWidth = this.m_rule.deadWidth.GetLerp(lerp);
                this.m_param[j].deadHeight = this.m_rule.deadHeight.GetLerp(lerp);
                // rotSpeed is the only range checked for null; gravity, accelerationRate,
                // lifeSpanSec and the rest are read without a check.
                if (this.m_rule.rotSpeed != null)
                {
                    this.m_param[j].rotSpeed = this.m_rule.rotSpeed.GetRandom();
                }
                else
                {
                    this.m_param[j].rotSpeed = 0f;
                }
                this.m_param[j].gravity = this.m_rule.gravity.GetRandom();
                this.m_param[j].accelerationRate = this.m_rule.accelerationRate.GetRandom();
                this.m_param[j].lifeSpanRate = 1f;
                this.m_param[j].lifeSpanSec = this.m_rule.lifeSpanSec.GetRandom();
                // rule.color and rule.UV must be non-empty, because the index is taken modulo
                // their length.
                this.m_param[j].color = this.m_rule.color[Helper.GetIRandom() % this.m_rule.color.Length];
                if (this.m_rule.isBlink)
                {
                    this.m_param[j].blinkSpanSec = this.m_rule.blinkSpanSec.GetRandom();
                }
                else
                {
                    // A blinkSpanSec of 0 turns off blinking in Update.
                    this.m_param[j].blinkSpanSec = 0f;
                }
                this.m_param[j].blinkSpanRate = 0f;
                int uvIndex = Helper.GetIRandom() % this.m_rule.UV.Length;
                this.m_billboard.SetUV(j, this.m_rule.UV[uvIndex]);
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
        // rateDelta scales spin, motion, acceleration and gravity, while lifeDelta is computed
        // from each particle's own lifeSpanSec.
        float rateDelta = EffectHelper.GetRateDelta(1f);
        for (int i = 0; i < this.m_ptclCount; i++)
        {
            if (this.m_param[i].lifeSpanRate > 0f)
            {
                float lifeDelta = EffectHelper.GetRateDelta(this.m_param[i].lifeSpanSec);
                this.m_param[i].lifeSpanRate -= lifeDelta;
                if (this.m_param[i].lifeSpanRate <= 0f)
                {
                    // A particle that just expired is parked at zero with a clear colour, and its
                    // slot becomes free for Request.
                    this.m_billboard.SetPos(i, Vector3.zero);
                    this.m_billboard.SetRot(i, 0f);
                    this.m_billboard.SetColor(i, Color.clear);
                }
                else
                {
                    // lifeSpanRate is 1 at birth and 0 at death, so colour and size move from the
                    // birth values to the dead values.
                    Color color = Color.Lerp(this.m_param[i].color.dead, this.m_param[i].color.birth, this.m_param[i].lifeSpanRate);
                    float width = Mathf.Lerp(this.m_param[i].deadWidth, this.m_param[i].birthWidth, this.m_param[i].lifeSpanRate);
                    float height = Mathf.Lerp(this.m_param[i].deadHeight, this.m_param[i].birthHeight, this.m_param[i].lifeSpanRate);
                    if (!this.m_rule.notFadeFlg)
                    {
                        // Alpha fades in over the first tenth of life and out over the last third.
                        // At rate 0.95 it is halved, from 0.9 down to about 0.34 it is unchanged,
                        // and at 0.2 it is multiplied by 0.6.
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
                        // blinkSpanRate climbs from 0 to 2 and wraps, so blink rises to 1 and
                        // falls back. Alpha is full while blink is at least 0.8; at rate 1.5,
                        // blink is 0.5 and alpha is scaled by 0.625.
                        this.m_param[i].blinkSpanRate += EffectHelper.GetRateDelta(this.m_param[i].blinkSpanSec);
                        float blink = (this.m_param[i].blinkSpanRate <= 1f) ? this.m_param[i].blinkSpanRate : (2f - this.m_param[i].blinkSpanRate);
                        color.a *= Mathf.Clamp(blink * 1.25f, 0f, 1f);
                        if (this.m_param[i].blinkSpanRate > 2f)
                        {
                            this.m_param[i].blinkSpanRate -= 2f;
                        }
                    }
                    // The billboard gets the position from before this frame's step, and rotation
                    // builds up on the angle the billboard already stores.
                    this.m_billboard.SetPos(i, this.m_param[i].pos);
                    this.m_billboard.SetRot(i, this.m_billboard.GetRot(i) + this.m_param[i].rotSpeed * rateDelta);
                    this.m_billboard.SetWidth(i, width);
                    this.m_billboard.SetHeight(i, height);
                    this.m_billboard.SetColor(i, color);
                    Vector3 oldPos = this.m_param[i].pos;
                    // Motion is stepped after drawing: position moves by velocity, velocity is
                    // scaled by 1 + accelerationRate × rateDelta, and then gravity is taken off y.
                    this.m_param[i].pos += this.m_param[i].velocity * rateDelta;
                    this.m_param[i].velocity *= this.m_param[i].accelerationRate * rateDelta + 1f;
                    this.m_param[i].velocity.y -= this.m_param[i].gravity * rateDelta;
                    // The optional callback gets the position from before the step and can rewrite
                    // the particle through ref.
                    if (this.m_rule.controler != null)
                    {
                        this.m_rule.controler(oldPos, ref this.m_param[i]);
                    }
                    aliveCount++;
                }
            }
        }
        // The centre is passed after all particles are written, then the billboard is updated.
        this.m_billboard.SetCenter(this.m_centerPos);
        this.m_billboard.Update();
        if (aliveCount == 0)
        {
            this.Kill();
        }
    }

    protected int m_ptclCount;

    protected Prim2DBillboardBuilder m_billboard;

    /// <summary>
    /// One Param per slot; lifeSpanRate &lt;= 0 marks a free slot.
    /// </summary>
    protected EffectEasyParticle_Base_Builder.Param[] m_param;

    protected Vector3 m_centerPos;

    private EffectEasyParticle_Base_Builder.Rule m_rule;
}
