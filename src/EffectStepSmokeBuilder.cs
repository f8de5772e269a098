/*
 * Spawns a ring of ground smoke billboards around a position, spread evenly around the circle,
 * which then grow and fade. Construct builds one billboard per slot, SetRule, SetPos and
 * SetReqCount must be called before Request, and Request fills free slots. Update runs each frame,
 * drives size and alpha from each slot's remaining life, and calls Kill once no slot is live. Slot
 * i in m_param always matches billboard i.
 */
using System;
using UnityEngine;

public class EffectStepSmokeBuilder : EffectBuilderBase
{
    // ===========================
    #region public Class

    [System.Serializable]
    public class InitParam : EffectBuilderBase.InitParamBase
    {
        /// <summary>
        /// Number of billboard slots, which caps how many smokes can be live at once.
        /// </summary>
        public int m_smokeCount;
        /// <summary>コンストラクタ</summary>
        /// <param name="smokeCount">煙の枚数</param>
        public InitParam(int smokeCount)
        {
            this.m_smokeCount = smokeCount;
        }
    }

    #endregion
    // ===========================
    #region protected ValiableMember

    protected int m_smokeCount;
    protected PrimBillboardBuilder m_billboard;
    protected Param[] m_param;
    protected Rule m_rule;

    protected Vector3 m_pos;
    /// <summary>
    /// Number of smokes each Request tries to spawn; it also sets the angular spacing of the ring.
    /// </summary>
    protected int m_reqCount;

    #endregion
    // ===========================
    #region public Class

    [Serializable]
    public class Rule
    {
        /// <summary>煙１つの幅（誕生時）</summary>
        public RangeF baseSizeW;
        /// <summary>煙１つの高さ（誕生時）</summary>
        public RangeF baseSizeH;

        /// <summary>煙の誕生位置の最大半径</summary>
        public RangeF birthRadius;

        /// <summary>ライフスパン</summary>
        public RangeF lifeSpanSec;

        /// <summary>色セット</summary>
        public Color[] color;

        /// <summary>UVセット</summary>
        public UVRect[] UV;

        /// <summary>加減速</summary>
        public bool isAcceleration;
    }
    public struct Param
    {
        public Vector3 pos;
        public float sizeW;
        public float sizeH;
        public float alpha;

        /// <summary>
        /// Starts at 1 at birth and counts down; a value of zero or less marks the slot as free.
        /// </summary>
        public float lifeSpanRate;
        public float lifeSpanSec;

        /// <summary>
        /// Copied from the rule at spawn time, so changing the rule later does not affect smokes
        /// already live.
        /// </summary>
        public bool isAcceleration;
    }

    #endregion
    // ===========================
    #region main

    /// <summary>コンストラクト</summary>
    public bool Construct(EffectMeshRenderer effectRenderer, InitParam initParam)
    {
        if (effectRenderer == null)
        {
            return false;
        }

        return this.Construct(new EffectMeshRenderer[] {effectRenderer}, initParam);
    }

    /// <summary>コンストラクト</summary>
    public bool Construct(EffectMeshRenderer[] effectRenderer, InitParam initParam)
    {
        if (effectRenderer == null)
        {
            return false;
        }

        InitParam    initParamCache = initParam;

        this.m_billboard = new PrimBillboardBuilder();
        this.m_billboard.Construct(effectRenderer, initParamCache.m_smokeCount);

        this.m_smokeCount = initParamCache.m_smokeCount;

        this.m_param = new Param[this.m_smokeCount];
        for (int i = 0; i < this.m_smokeCount; i++)
        {
            this.m_param[i] = new Param();

            this.m_param[i].lifeSpanRate = 0;
        }

        return true;
    }

    public void Dest()
    {
        this.m_billboard.Dest();
    }

    /// <summary>ルールセット</summary>
    public void SetRule(Rule rule)
    {
        this.m_rule = rule;
    }

    public void SetPos(Vector3 pos)
    {
        this.m_pos = pos;
    }

    public void SetReqCount(int count)
    {
        this.m_reqCount = count;
    }

    public override bool Kill()
    {
        if (this.IsAlive() == false)
        {
            return false;
        }

        for (int i = 0; i < this.m_smokeCount; i++)
        {
            // Every slot is marked free, so the next Request can reuse the whole pool.
            this.m_param[i].lifeSpanRate = 0;
        }
        this.m_billboard.Minimize();
        this.m_billboard.enabled = false;

        base.Kill();

        return true;
    }

    /// <summary>リクエスト</summary>
    public override bool Request()
    {
        if (this.m_smokeCount < 0)
        {
            return false;
        }

        int request = this.m_reqCount;

        int getIRandom;
        float getFRandom;
        float baseAngle = Helper.GetFRandom(0, 360);
        // The circle is split into one sector per requested smoke. For example, a request of 4
        // gives 90 degrees per sector.
        float spanAngle = 1.0f / request * 360;
        // With a request count of zero or less, the first free slot is still filled before the
        // loop stops.
        for (int i = 0; i < this.m_smokeCount; i++)
        {
            if (this.m_param[i].lifeSpanRate > 0)
            {
                continue;
            }

            getFRandom = Helper.GetFRandom(0, 1);
            // 1 minus the random value squared leans the radius toward its maximum. For example, a
            // random value of 0.5 gives t 0.75.
            getFRandom = Mathf.Lerp(this.m_rule.birthRadius.min, this.m_rule.birthRadius.max, 1 - (getFRandom*getFRandom));
            // The angle uses the slot index i, not the spawn count, plus jitter of up to a quarter
            // of the sector.
            this.m_param[i].pos = this.m_pos + Quaternion.Euler(0, baseAngle + (spanAngle*i) + Helper.GetFRandom(0, spanAngle*0.25f), 0) * Vector3.forward*getFRandom;
            this.m_param[i].sizeW = this.m_rule.baseSizeW.GetRandom();
            this.m_param[i].sizeH = this.m_rule.baseSizeH.GetRandom();
            // Sinks the bottom-anchored billboard by 20% of its height, so its base starts below
            // the spawn point.
            this.m_param[i].pos.y -= this.m_param[i].sizeH*0.2f;
            
            this.m_param[i].lifeSpanRate = 1.0f;
            this.m_param[i].lifeSpanSec = this.m_rule.lifeSpanSec.GetRandom();

            this.m_billboard.SetAnchor(i, PrimBillboardBuilder.ANCHOR.BOTTOM);

            getIRandom = Helper.GetIRandom() % this.m_rule.UV.Length;
            this.m_billboard.SetUV(i, this.m_rule.UV[getIRandom]);
                        
            getIRandom =  Helper.GetIRandom() % this.m_rule.color.Length;
            this.m_billboard.SetColor(i, 0, this.m_rule.color[getIRandom]);
            this.m_billboard.SetColor(i, 1, this.m_rule.color[getIRandom]);
            // Vertices 2 and 3 get the color divided by 1.5 on every channel, including alpha,
            // giving the billboard a darker edge.
            this.m_billboard.SetColor(i, 2, this.m_rule.color[getIRandom] / 1.5f);
            this.m_billboard.SetColor(i, 3, this.m_rule.color[getIRandom] / 1.5f);
            // The picked color's alpha is kept as the peak that Update fades from.
            this.m_param[i].alpha = this.m_rule.color[getIRandom].a;

            this.m_param[i].isAcceleration = this.m_rule.isAcceleration;

            request--;
            if (request <= 0)
            {
                break;
            }
        }

        this.m_billboard.enabled = true;
        this.m_isAlive = true;

        return true;
    }
        
    public void Update()
    {
        if (this.IsAlive() == false)
        {
            return;
        }

        int count = 0;
        float deltaRate, alpha, sizeW, sizeH;
        for (int i = 0; i < this.m_smokeCount; i++)
        {
            if (this.m_param[i].lifeSpanRate <= 0)
            {
                continue;
            }

            deltaRate = EffectHelper.GetRateDelta(this.m_param[i].lifeSpanSec);
            this.m_param[i].lifeSpanRate -= deltaRate;
            if (this.m_param[i].lifeSpanRate <= 0)
            {
                this.m_billboard.SetPos(i, Vector3.zero);
                this.m_billboard.SetColor(i, Color.clear);
            }
            else
            {
                deltaRate = this.m_param[i].lifeSpanRate;
                if (this.m_param[i].isAcceleration == true)
                {
                    // With acceleration on, the curve is the life rate cubed, so growth is fast
                    // early on. For example, a rate of 0.5 becomes 0.125.
                    deltaRate *= deltaRate* deltaRate;
                }

                alpha = this.m_param[i].alpha;
                // Size grows from 1 to 1.5 times the base as the curve goes from 1 to 0; the width
                // is also halved. For example, a curve of 0.5 gives 1.25.
                sizeW = this.m_param[i].sizeW*(1 + ((1-deltaRate)*0.5f))/2;
                sizeH = this.m_param[i].sizeH*(1 + ((1-deltaRate)*0.5f));

                if (this.m_param[i].lifeSpanRate > 0.85f)
                {
                    // Fades in over the first 15% of life. For example, a rate of 0.9 gives (1 -
                    // 0.9) / 0.15, about 0.67.
                    alpha *= (1 - this.m_param[i].lifeSpanRate)/0.15f;
                }
                else
                {
                    if (this.m_param[i].lifeSpanRate < 0.5f)
                    {
                        // Fades out linearly over the second half of life, so a rate of 0.25 gives
                        // 0.5. Between 0.5 and 0.85 the alpha stays at its full value.
                        alpha *= this.m_param[i].lifeSpanRate/0.5f;
                    }
                }

                this.m_billboard.SetPos(i, this.m_param[i].pos);
                this.m_billboard.SetWidth(i, sizeW);
                this.m_billboard.SetHeight(i, sizeH);
                this.m_billboard.SetAlpha(i, 0, alpha);
                this.m_billboard.SetAlpha(i, 1, alpha);
                // Vertices 2 and 3 stay dimmer than vertices 0 and 1, matching the darker color
                // set at spawn.
                this.m_billboard.SetAlpha(i, 2, alpha / 1.25f);
                this.m_billboard.SetAlpha(i, 3, alpha / 1.25f);
                count++;
            }
        }

        this.m_billboard.Update();

        if (count == 0)
        {
            // Once no smoke is live, Kill resets the pool and hides the billboards.
            this.Kill();
        }
    }

    #endregion
}
