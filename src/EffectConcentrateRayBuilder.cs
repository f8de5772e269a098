/*
 * Keeps a fixed pool of rays in 3D, each a strip of divideCount + 2 vertices from an inside radius
 * to an outside radius around m_center. Directions are drawn within a cone around the orientation
 * given by SetBirthRot. Construct sizes the Param array and the PrimLineBuilder line data once.
 * Request fills free slots, those with lifeSpanRate <= 0, from the Rule and the current birth
 * rotation. Update ages, fades and turns each live ray and writes world positions directly. Slot i
 * of m_param drives line i of the PrimLineBuilder, and SetRule must precede Request and Update.
 */
using System;
using UnityEngine;

public class EffectConcentrateRayBuilder : EffectBuilderBase
{
    [Serializable]
    public class InitParam : EffectBuilderBase.InitParamBase
    {
        public InitParam(int rayCount) : this(rayCount, 0)
        {
        }

        public InitParam(int rayCount, int divideCount)
        {
            this.m_rayCount = rayCount;
            this.m_divideCount = divideCount;
        }

        public int m_rayCount;

        public int m_divideCount;
    }

    [Serializable]
    public class Rule
    {
        public float birthRate;

        public RangeF insideRadiusRange;

        public RangeF outsideRadiusRange;

        /// <summary>
        /// This is the full cone angle in degrees; each ray tilts up to half of it away from the
        /// birth axis.
        /// </summary>
        public float birthRotRange;

        public RangeF insideWidthRange;

        public RangeF outsideWidthRange;

        public RangeF rotateSpeed;

        public RangeF lifeSpanSec;

        public UVRect[] uv;

        public bool uvSwapFlg;

        public Color[] color;

        public bool fadeInFlg;

        public float fadeInSpeed = 0.1f;
    }

    public struct Param
    {
        public float insideRadius;

        public float outsideRadius;

        /// <summary>
        /// Euler angles in degrees. rotateSpeed adds to them per axis each frame.
        /// </summary>
        public Vector3 rotate;

        public Vector3 rotateSpeed;

        public float lifeSpanRate;

        public float lifeSpanSec;

        public float fadeInAlphaRate;

        public float fadeInSpeedSec;

        public Color color;
    }

    protected EffectMeshRenderer[] m_effectRenderer;

    protected int m_rayCount;

    protected int m_divideCount;

    protected Vector3 m_center;

    /// <summary>
    /// Read only in Request, so a change affects only rays spawned afterwards.
    /// </summary>
    protected Vector3 m_birthRot;

    protected PrimLineBuilder m_primLine;

    protected EffectConcentrateRayBuilder.Param[] m_param;

    protected EffectConcentrateRayBuilder.Rule m_rule;

    public EffectConcentrateRayBuilder()
    {
    }

    /// <summary>
    /// A null renderer returns false; otherwise the renderer is wrapped in a one-element array and
    /// passed to the array overload.
    /// </summary>
    public bool Construct(EffectMeshRenderer effectRenderer, EffectConcentrateRayBuilder.InitParam initParam)
    {
        if (effectRenderer == null)
        {
            return false;
        }
        EffectMeshRenderer[] effectRenderers = new EffectMeshRenderer[] { effectRenderer };
        return this.Construct(effectRenderers, initParam);
    }

    public bool Construct(EffectMeshRenderer[] effectRenderer, EffectConcentrateRayBuilder.InitParam initParam)
    {
        if (effectRenderer == null)
        {
            return false;
        }
        EffectConcentrateRayBuilder.InitParam initParam2 = initParam;
        this.m_rayCount = initParam2.m_rayCount;
        this.m_divideCount = initParam2.m_divideCount;
        // All slots start free, at lifeSpanRate 0.
        this.m_param = new EffectConcentrateRayBuilder.Param[this.m_rayCount];
        for (int i = 0; i < this.m_rayCount; i++)
        {
            this.m_param[i] = default(EffectConcentrateRayBuilder.Param);
            this.m_param[i].lifeSpanRate = 0f;
        }
        this.m_primLine = new PrimLineBuilder();
        PrimLineBuilder.LineData[] lineData = new PrimLineBuilder.LineData[this.m_rayCount];
        for (int j = 0; j < this.m_rayCount; j++)
        {
            lineData[j] = new PrimLineBuilder.LineData();
            // There are divideCount intermediate vertices plus the two ends. With divideCount 0
            // the ray is one segment at t = 0 and t = 1.
            lineData[j].lineVertexCount = this.m_divideCount + 2;
            lineData[j].lineVertex = new PrimLineBuilder.LineData.LineVertex[lineData[j].lineVertexCount];
            for (int k = 0; k < lineData[j].lineVertexCount; k++)
            {
                lineData[j].lineVertex[k] = new PrimLineBuilder.LineData.LineVertex();
                lineData[j].lineVertex[k].pos = Vector3.zero;
                lineData[j].lineVertex[k].width = 0f;
            }
        }
        this.m_primLine.Construct(effectRenderer, lineData);
        this.m_effectRenderer = effectRenderer;
        return true;
    }

    public void Dest()
    {
        this.m_primLine.Dest();
    }

    public override bool Kill()
    {
        if (!this.IsAlive())
        {
            return false;
        }
        for (int i = 0; i < this.m_rayCount; i++)
        {
            this.m_param[i].lifeSpanRate = 0f;
        }
        // Every ray is released, so a following Request can claim any slot.
        this.m_primLine.Minimize();
        this.m_primLine.enabled = false;
        base.Kill();
        return true;
    }

    public override bool Request()
    {
        if (this.m_rayCount < 0)
        {
            return false;
        }
        // The ray count is birthRate × rayCount, truncated. Example: 0.3 × 8 = 2.4 gives 2. Under
        // 1 it becomes one ray or none, by comparing f with GetFRandom(0, 1).
        float f = this.m_rule.birthRate * (float)this.m_rayCount;
        int num = (f < 1f) ? ((f > Helper.GetFRandom(0f, 1f)) ? 1 : 0) : (int)f;
        // A zero count still sets the builder alive; Update then kills it on the first frame with
        // no live rays.
        if (num < 1)
        {
            this.m_isAlive = true;
            return true;
        }
        Quaternion quaternion = Quaternion.Euler(this.m_birthRot);
        // The tilt bound is half the range. A birthRotRange of 30 tilts each ray by up to ±15
        // degrees.
        float num2 = this.m_rule.birthRotRange / 2f;
        for (int i = 0; i < this.m_rayCount; i++)
        {
            if (this.m_param[i].lifeSpanRate <= 0f)
            {
                this.m_param[i].lifeSpanRate = 1f;
                this.m_param[i].lifeSpanSec = this.m_rule.lifeSpanSec.GetRandom();
                if (this.m_rule.fadeInFlg)
                {
                    this.m_param[i].fadeInAlphaRate = 0f;
                }
                else
                {
                    this.m_param[i].fadeInAlphaRate = 1f;
                }
                // The X tilt moves the ray off the forward axis, and the random Z spin sweeps that
                // tilt around it. Together they give a direction inside a cone, which birthRot
                // then orients.
                Quaternion quaternion2 = Quaternion.Euler(0f, 0f, Helper.GetFRandom(-180f, 180f)) * Quaternion.Euler(Helper.GetFRandom(-num2, num2), 0f, 0f);
                quaternion2 = quaternion * quaternion2;
                // Only the Euler angles are kept, because Update rebuilds the direction from them
                // each frame.
                this.m_param[i].rotate = quaternion2.eulerAngles;
                // Each axis draws its own speed from the same range, so rays drift in different
                // directions.
                this.m_param[i].rotateSpeed = new Vector3(this.m_rule.rotateSpeed.GetRandom(), this.m_rule.rotateSpeed.GetRandom(), this.m_rule.rotateSpeed.GetRandom());
                // color and uv must hold at least one entry; a zero length makes the integer %
                // throw DivideByZeroException.
                this.m_param[i].color = this.m_rule.color[Helper.GetIRandom() % this.m_rule.color.Length];
                this.m_param[i].insideRadius = this.m_rule.insideRadiusRange.GetRandom();
                this.m_param[i].outsideRadius = this.m_rule.outsideRadiusRange.GetRandom();
                float num5 = this.m_rule.insideWidthRange.GetRandom();
                float num6 = this.m_rule.outsideWidthRange.GetRandom();
                UVRect uVRect = this.m_rule.uv[Helper.GetIRandom() % this.m_rule.uv.Length];
                // Width goes from the inside width to the outside width, and U advances across the
                // UV rect along the ray with V fixed at calcY.
                for (int j = 0; j < this.m_divideCount + 2; j++)
                {
                    float t = (float)j / (float)(this.m_divideCount + 1);
                    this.m_primLine.SetWidth(i, j, Mathf.Lerp(num5, num6, t));
                    this.m_primLine.SetUV(i, j, new Vector2(uVRect.calcX + t * uVRect.calcWidth, uVRect.calcY));
                    this.m_primLine.SetVWidth(i, j, uVRect.calcHeight);
                }
                this.m_primLine.SetUVSwap(i, this.m_rule.uvSwapFlg);
                // Spawning stops after num slots are claimed. Requests beyond the number of free
                // slots are lost.
                num--;
                if (num <= 0)
                {
                    break;
                }
            }
        }
        this.m_primLine.enabled = true;
        this.m_isAlive = true;
        return true;
    }

    public void SetRule(EffectConcentrateRayBuilder.Rule rule)
    {
        this.m_rule = rule;
    }

    public void SetCenterPos(Vector3 pos)
    {
        this.m_center = pos;
    }

    public void SetBirthRot(Vector3 rot)
    {
        this.m_birthRot = rot;
    }

    public void Update()
    {
        if (!this.IsAlive())
        {
            return;
        }
        int num = 0;
        float rateDelta = EffectHelper.GetRateDelta(1f);
        // rateDelta scales rotation; rateDelta2 is the fade-in step, taken from fadeInSpeed.
        float rateDelta2 = EffectHelper.GetRateDelta(this.m_rule.fadeInSpeed);
        for (int i = 0; i < this.m_rayCount; i++)
        {
            if (this.m_param[i].lifeSpanRate > 0f)
            {
                // lifeSpanRate drops from 1 to 0 in steps from GetRateDelta(lifeSpanSec).
                float rateDelta3 = EffectHelper.GetRateDelta(this.m_param[i].lifeSpanSec);
                this.m_param[i].lifeSpanRate = this.m_param[i].lifeSpanRate - rateDelta3;
                if (this.m_param[i].lifeSpanRate <= 0f)
                {
                    // On expiry the ray is hidden by collapsing its first two vertices to the
                    // origin with zero width and a clear colour.
                    this.m_primLine.SetPos(i, 0, Vector3.zero);
                    this.m_primLine.SetPos(i, 1, Vector3.zero);
                    this.m_primLine.SetWidth(i, 0, 0f);
                    this.m_primLine.SetWidth(i, 1, 0f);
                    this.m_primLine.SetColor(i, 0, Color.clear);
                    this.m_primLine.SetColor(i, 1, Color.clear);
                }
                else
                {
                    Color color = this.m_param[i].color;
                    // The factor rate × 5 keeps the ray fully opaque down to a rate of 0.2. Below
                    // 0.1 alpha is also multiplied by rate / 0.1. At 0.08, 0.4 × 0.8 = 0.32 of the
                    // base alpha.
                    float alpha = color.a * Mathf.Clamp(this.m_param[i].lifeSpanRate * 5f, 0f, 1f);
                    if (this.m_param[i].lifeSpanRate < 0.1f)
                    {
                        alpha *= this.m_param[i].lifeSpanRate / 0.1f;
                    }
                    if (this.m_rule.fadeInFlg)
                    {
                        this.m_param[i].fadeInAlphaRate = this.m_param[i].fadeInAlphaRate + rateDelta2;
                        if (this.m_param[i].fadeInAlphaRate >= 1f)
                        {
                            this.m_param[i].fadeInAlphaRate = 1f;
                        }
                        alpha *= this.m_param[i].fadeInAlphaRate;
                    }
                    // The ray points along Vector3.forward turned by its stored Euler angles.
                    Vector3 vector = Quaternion.Euler(this.m_param[i].rotate) * Vector3.forward;
                    for (int j = 0; j < this.m_divideCount + 2; j++)
                    {
                        float num2 = (float)j / (float)(this.m_divideCount + 1);
                        float num3 = (this.m_param[i].outsideRadius - this.m_param[i].insideRadius) * num2 + this.m_param[i].insideRadius;
                        // The inner end keeps the full alpha and the outer end reaches zero.
                        color.a = alpha * (1f - num2);
                        // The offset from m_center is added here, so the vertices are already in
                        // world space.
                        this.m_primLine.SetPos(i, j, vector * num3 + this.m_center);
                        this.m_primLine.SetColor(i, j, color);
                    }
                    // Rotation is applied after drawing, so it shows on the next frame.
                    this.m_param[i].rotate = this.m_param[i].rotate + this.m_param[i].rotateSpeed * rateDelta;
                    num++;
                }
            }
        }
        // Update takes no camera matrix here because the positions already include the centre.
        this.m_primLine.Update();
        // When no ray was live this frame, the builder kills itself and hides the lines.
        if (num == 0)
        {
            this.Kill();
        }
    }
}
