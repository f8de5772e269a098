/*
 * Keeps a fixed pool of rays drawn through a PrimLineBuilder. Each ray is a strip of divideCount +
 * 2 vertices running outward from an inside radius to an outside radius. Construct sizes the
 * per-ray Param array and the line data once. Request claims free slots, marked by lifeSpanRate <=
 * 0, and randomizes them from the Rule. Update ages, fades and spins each live ray in a plane,
 * then places the set using the current camera's orientation at m_center. Index i links m_param[i]
 * to line i of the PrimLineBuilder, and SetRule must be called before Request or Update.
 */
using System;
using UnityEngine;

public class EffectConcentrateRay2DBuilder : EffectBuilderBase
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

    /// <summary>
    /// Per-ray state. lifeSpanRate counts down from 1 to 0 over lifeSpanSec, and rotate is the
    /// ray's angle in degrees about the Z axis.
    /// </summary>
    public struct Param
    {
        public float insideRadius;

        public float outsideRadius;

        public float rotate;

        public float rotateSpeed;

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

    protected PrimLineBuilder m_primLine;

    protected EffectConcentrateRay2DBuilder.Param[] m_param;

    protected EffectConcentrateRay2DBuilder.Rule m_rule;

    public EffectConcentrateRay2DBuilder()
    {
    }

    /// <summary>
    /// A null renderer returns false; otherwise the renderer is wrapped in a one-element array.
    /// </summary>
    public bool Construct(EffectMeshRenderer effectRenderer, EffectConcentrateRay2DBuilder.InitParam initParam)
    {
        if (effectRenderer == null)
        {
            return false;
        }
        EffectMeshRenderer[] effectRenderers = new EffectMeshRenderer[] { effectRenderer };
        return this.Construct(effectRenderers, initParam);
    }

    public bool Construct(EffectMeshRenderer[] effectRenderer, EffectConcentrateRay2DBuilder.InitParam initParam)
    {
        if (effectRenderer == null)
        {
            return false;
        }
        EffectConcentrateRay2DBuilder.InitParam initParam2 = initParam;
        this.m_rayCount = initParam2.m_rayCount;
        this.m_divideCount = initParam2.m_divideCount;
        // Every slot starts with lifeSpanRate 0, which Request treats as free.
        this.m_param = new EffectConcentrateRay2DBuilder.Param[this.m_rayCount];
        for (int i = 0; i < this.m_rayCount; i++)
        {
            this.m_param[i] = default(EffectConcentrateRay2DBuilder.Param);
            this.m_param[i].lifeSpanRate = 0f;
        }
        this.m_primLine = new PrimLineBuilder();
        PrimLineBuilder.LineData[] lineData = new PrimLineBuilder.LineData[this.m_rayCount];
        for (int j = 0; j < this.m_rayCount; j++)
        {
            lineData[j] = new PrimLineBuilder.LineData();
            // The vertices are the inner end, the outer end and divideCount points evenly spaced
            // between them. With divideCount 3 there are 5 vertices at t = 0, 0.25, 0.5, 0.75 and
            // 1.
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
        // Freeing every slot lets the next Request reuse the whole pool.
        for (int i = 0; i < this.m_rayCount; i++)
        {
            this.m_param[i].lifeSpanRate = 0f;
        }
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
        // The spawn count is birthRate times the pool size, truncated. Example: 0.25 × 10 = 2.5
        // gives 2 rays. Below 1, at most one ray spawns, chosen by comparing f with GetFRandom(0,
        // 1). Example: 0.05 × 10 = 0.5 is tested against that random value.
        float f = this.m_rule.birthRate * (float)this.m_rayCount;
        int num = (f < 1f) ? ((f > Helper.GetFRandom(0f, 1f)) ? 1 : 0) : (int)f;
        // Even when nothing spawns, the builder is marked alive, so Update runs and kills it if no
        // ray is live.
        if (num < 1)
        {
            this.m_isAlive = true;
            return true;
        }
        // Free slots are filled in index order until num reaches zero. If fewer slots are free
        // than requested, the rest of the request is dropped.
        for (int i = 0; i < this.m_rayCount; i++)
        {
            if (this.m_param[i].lifeSpanRate <= 0f)
            {
                this.m_param[i].lifeSpanRate = 1f;
                this.m_param[i].lifeSpanSec = this.m_rule.lifeSpanSec.GetRandom();
                if (this.m_rule.fadeInFlg)
                {
                    // With fade-in the ray starts transparent and Update raises fadeInAlphaRate
                    // toward 1.
                    this.m_param[i].fadeInAlphaRate = 0f;
                }
                else
                {
                    this.m_param[i].fadeInAlphaRate = 1f;
                }
                this.m_param[i].rotate = Helper.GetFRandom(-180f, 180f);
                this.m_param[i].rotateSpeed = this.m_rule.rotateSpeed.GetRandom();
                // color and uv must be non-empty, because an integer % by a zero length throws
                // DivideByZeroException.
                this.m_param[i].color = this.m_rule.color[Helper.GetIRandom() % this.m_rule.color.Length];
                this.m_param[i].insideRadius = this.m_rule.insideRadiusRange.GetRandom();
                this.m_param[i].outsideRadius = this.m_rule.outsideRadiusRange.GetRandom();
                float num3 = this.m_rule.insideWidthRange.GetRandom();
                float num4 = this.m_rule.outsideWidthRange.GetRandom();
                UVRect uVRect = this.m_rule.uv[Helper.GetIRandom() % this.m_rule.uv.Length];
                // Width is interpolated from the inside width to the outside width along the ray.
                // U sweeps across the chosen UV rect from calcX to calcX + calcWidth, while V
                // stays at calcY with calcHeight passed as the V extent.
                for (int j = 0; j < this.m_divideCount + 2; j++)
                {
                    float t = (float)j / (float)(this.m_divideCount + 1);
                    this.m_primLine.SetWidth(i, j, Mathf.Lerp(num3, num4, t));
                    this.m_primLine.SetUV(i, j, new Vector2(uVRect.calcX + t * uVRect.calcWidth, uVRect.calcY));
                    this.m_primLine.SetVWidth(i, j, uVRect.calcHeight);
                }
                this.m_primLine.SetUVSwap(i, this.m_rule.uvSwapFlg);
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

    public void SetRule(EffectConcentrateRay2DBuilder.Rule rule)
    {
        this.m_rule = rule;
    }

    public void SetCenterPos(Vector3 pos)
    {
        this.m_center = pos;
    }

    public void Update()
    {
        if (!this.IsAlive())
        {
            return;
        }
        int num = 0;
        // rateDelta scales the rotation speed each frame; rateDelta2 is the per-frame step of the
        // fade-in.
        float rateDelta = EffectHelper.GetRateDelta(1f);
        float rateDelta2 = EffectHelper.GetRateDelta(this.m_rule.fadeInSpeed);
        for (int i = 0; i < this.m_rayCount; i++)
        {
            if (this.m_param[i].lifeSpanRate > 0f)
            {
                // Each frame subtracts GetRateDelta(lifeSpanSec), so a longer lifeSpanSec gives a
                // smaller step and a longer life.
                float rateDelta3 = EffectHelper.GetRateDelta(this.m_param[i].lifeSpanSec);
                this.m_param[i].lifeSpanRate = this.m_param[i].lifeSpanRate - rateDelta3;
                if (this.m_param[i].lifeSpanRate <= 0f)
                {
                    // An expired ray is hidden by collapsing its first two vertices to the origin
                    // with zero width and clear colour.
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
                    // Alpha stays full until lifeSpanRate falls to 0.2, then fades linearly. Below
                    // 0.1 it gets an extra linear factor. At rate 0.15 alpha is 0.75 of the base;
                    // at 0.05 it is 0.25 × 0.5 = 0.125.
                    float alpha = color.a * Mathf.Clamp(this.m_param[i].lifeSpanRate * 5f, 0f, 1f);
                    if (this.m_param[i].lifeSpanRate < 0.1f)
                    {
                        alpha *= this.m_param[i].lifeSpanRate / 0.1f;
                    }
                    if (this.m_rule.fadeInFlg)
                    {
                        this.m_param[i].fadeInAlphaRate = this.m_param[i].fadeInAlphaRate + rateDelta2;
                        // The fade-in is clamped at 1, so it stops growing once the ray is fully
                        // visible.
                        if (this.m_param[i].fadeInAlphaRate >= 1f)
                        {
                            this.m_param[i].fadeInAlphaRate = 1f;
                        }
                        alpha *= this.m_param[i].fadeInAlphaRate;
                    }
                    // Rotating Vector3.up about Z keeps every ray in the local XY plane, pointing
                    // at rotate degrees.
                    Vector3 vector = Quaternion.Euler(Vector3.forward * this.m_param[i].rotate) * Vector3.up;
                    for (int j = 0; j < this.m_divideCount + 2; j++)
                    {
                        float num2 = (float)j / (float)(this.m_divideCount + 1);
                        float num3 = (this.m_param[i].outsideRadius - this.m_param[i].insideRadius) * num2 + this.m_param[i].insideRadius;
                        // Alpha falls linearly along the ray, from the inner alpha at t = 0 to
                        // fully transparent at the outer end, t = 1.
                        color.a = alpha * (1f - num2);
                        this.m_primLine.SetPos(i, j, vector * num3);
                        this.m_primLine.SetColor(i, j, color);
                    }
                    // The angle advances after the vertices are written, so the new angle first
                    // shows on the next frame.
                    this.m_param[i].rotate = this.m_param[i].rotate + this.m_param[i].rotateSpeed * rateDelta;
                    num++;
                }
            }
        }
        // Without a camera the method returns before updating the lines and before the kill check,
        // so the builder stays alive.
        Camera nowCamera = EffectHelper.GetNowCamera();
        if (nowCamera == null)
        {
            return;
        }
        // The camera's rotation is kept and its translation column is replaced by m_center. This
        // lays the planar rays in the camera's view plane, centred on m_center.
        Matrix4x4 cameraToWorldMatrix = nowCamera.cameraToWorldMatrix;
        cameraToWorldMatrix.SetColumn(3, new Vector4(this.m_center.x, this.m_center.y, this.m_center.z, 1f));
        this.m_primLine.Update(Vector3.forward, cameraToWorldMatrix);
        if (num == 0)
        {
            this.Kill();
        }
    }
}
