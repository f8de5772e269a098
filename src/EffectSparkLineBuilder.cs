/*
 * Drives a pool of two-vertex spark lines that shoot outward from a position and fade out.
 * Construct sizes the pool and the line primitive, SetRule, SetPos and SetRot must be called
 * before Request, and Request fills free slots with a random direction, speed, color, width and
 * UV. Update is called each frame: it advances every live slot, pushes its vertices to the
 * primitive and calls Kill once no slot is live. Slot i in m_param always drives line i in
 * m_primLine.
 */
using System;
using UnityEngine;

public class EffectSparkLineBuilder : EffectBuilderBase
{
    // ===========================
    #region public Class

    [System.Serializable]
    public class InitParam : EffectBuilderBase.InitParamBase
    {
        /// <summary>
        /// Number of line slots, so this is the most sparks that can be live at once.
        /// </summary>
        public int m_sparkLineCount;
        /// <summary>コンストラクタ</summary>
        /// <param name="sparkLineCount">スパーク（線）の本数</param>
        public InitParam(int sparkLineCount)
        {
            this.m_sparkLineCount = sparkLineCount;
        }
    }
    [Serializable]
    public class Rule
    {
        /// <summary>誕生レート</summary>
        public float birthRate;

        /// <summary>誕生位置の半径の範囲</summary>
        public RangeF birthRadiusRange;
        /// <summary>誕生位置の輻の回転</summary>
        public RangeF birthRotRange;

        /// <summary>幅</summary>
        public RangeF width;

        /// <summary>速度</summary>
        public RangeF velocity;
        /// <summary>速度の差</summary>
        public RangeF velocityDif;
        /// <summary>速度の重力</summary>
        public RangeF gravity;
        /// <summary>加速レート</summary>
        public float accelerationRate;

        /// <summary>ライフスパン</summary>
        public RangeF lifeSpanSec;

        /// <summary>UV</summary>
        public UVRect[] uv;
        /// <summary>色設定</summary>
        public ColorSet[] color;
    }
    /// <summary>
    /// Per-slot state, with the same index as the line in the primitive.
    /// </summary>
    public struct Param
    {
        /// <summary>
        /// Set to 1 at birth and lowered each frame; a value of zero or less marks the slot as free
        /// for Request to reuse.
        /// </summary>
        public float lifeSpanRate;
        public float lifeSpanSec;
        public ColorSet colorSet;

        public float width;

        /// <summary>
        /// posTop is the moving head and posBottom the tail that trails after it; they start equal,
        /// so a new spark has zero length.
        /// </summary>
        public Vector3 posTop;
        public Vector3 posBottom;
        public Vector3 velocity;
        /// <summary>
        /// Fraction of the head-to-tail gap the tail closes each frame, which sets how long the
        /// streak grows.
        /// </summary>
        public float velocityDif;
        public float gravity;
    }

    #endregion
    // ===========================
    #region protected ValiableMember

    protected int m_sparkLineCount;
    protected PrimLineBuilder m_primLine;
    protected Param[] m_param;
    protected Rule m_rule;

    protected Vector3 m_pos;
    /// <summary>
    /// Euler angles in degrees; Request turns them into the base rotation for every new spark's
    /// direction.
    /// </summary>
    protected Vector3 m_rot;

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

        // Wraps the single renderer in a one-element array and goes through the array overload, so
        // both overloads set up the same state.
        return this.Construct(new EffectMeshRenderer[] {effectRenderer}, initParam);
    }

    /// <summary>コンストラクト</summary>
    public bool Construct(EffectMeshRenderer[] effectRenderer, InitParam initParam)
    {
        if (effectRenderer == null)
        {
            return false;
        }

        InitParam initParamCache = initParam;

        this.m_sparkLineCount = initParamCache.m_sparkLineCount;

        // A new slot starts with lifeSpanRate 0, so every slot is free until the first Request.
        this.m_param = new Param[this.m_sparkLineCount];
        for (int i = 0; i < this.m_sparkLineCount; i++)
        {
            this.m_param[i] = new Param();

            this.m_param[i].lifeSpanRate = 0;
        }

        this.m_primLine = new PrimLineBuilder();
        PrimLineBuilder.LineData[] lineData = new PrimLineBuilder.LineData[this.m_sparkLineCount];
        for (int lineLoopIndex = 0; lineLoopIndex < this.m_sparkLineCount; lineLoopIndex++)
        {
            lineData[lineLoopIndex] = new PrimLineBuilder.LineData();
            // Each spark is a two-vertex line: vertex 0 follows posTop and vertex 1 follows
            // posBottom in Update. Zero width and position keep unused lines invisible.
            lineData[lineLoopIndex].lineVertexCount = 2;
            lineData[lineLoopIndex].lineVertex = new PrimLineBuilder.LineData.LineVertex[lineData[lineLoopIndex].lineVertexCount];
            for (int vertexLoopIndex = 0; vertexLoopIndex < 2; vertexLoopIndex++)
            {
                lineData[lineLoopIndex].lineVertex[vertexLoopIndex] = new PrimLineBuilder.LineData.LineVertex();
                lineData[lineLoopIndex].lineVertex[vertexLoopIndex].pos = Vector3.zero;
                lineData[lineLoopIndex].lineVertex[vertexLoopIndex].width = 0;
            }
        }
        this.m_primLine.Construct(effectRenderer, lineData);

        return true;
    }

    public void Dest()
    {
        this.m_primLine.Dest();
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

    public void SetRot(Vector3 rot)
    {
        this.m_rot = rot;
    }

    public override bool Kill()
    {
        if (this.IsAlive() == false)
        {
            return false;
        }

        // Lines are collapsed and hidden, but lifeSpanRate is left as it is for each slot.
        this.m_primLine.Minimize();
        this.m_primLine.enabled = false;

        base.Kill();

        return true;
    }

    /// <summary>リクエスト</summary>
    public override bool Request()
    {
        if (m_sparkLineCount < 0)
        {
            return false;
        }

        float brithCount = this.m_rule.birthRate*this.m_sparkLineCount;
        // Below one expected birth, a single spark appears with probability equal to the count.
        // For example, birthRate 0.3 with 2 slots gives 0.6, so one spark is spawned when the
        // random value falls below 0.6. At 1 or above the count is truncated, so 0.5 with 10 slots
        // gives 5.
        int request = (brithCount < 1) ? ((brithCount > Helper.GetFRandom(0, 1))? 1 : 0) : (int)(brithCount);
        if (request < 1)
        {
            // Nothing is spawned this call, yet the effect still counts as alive, so Update keeps
            // running any sparks already live.
            this.m_isAlive = true;
            return true;
        }

        Quaternion baseRot = Quaternion.Euler(this.m_rot);
        Quaternion rot;

        Vector3 baseVec;

        for (int i = 0; i < this.m_sparkLineCount; i++)
        {
            if (this.m_param[i].lifeSpanRate > 0)
            {
                continue;
            }

            float rotMin = this.m_rule.birthRotRange.min;
            float rotMax = this.m_rule.birthRotRange.max;
            // Spins a random amount around Z, then tilts around X by the rule's rotation range, so
            // the forward vector lands on a cone around the base rotation.
            rot = baseRot*Quaternion.Euler(0, 0, Helper.GetFRandom(-180, 180))*Quaternion.Euler(Helper.GetFRandom(rotMin, rotMax), 0, 0);
            baseVec = rot*Vector3.forward;

            this.m_param[i].lifeSpanRate = 1.0f;   
            this.m_param[i].lifeSpanSec = this.m_rule.lifeSpanSec.GetRandom();  
            // The color set is picked at random; an empty color or uv array in the rule would make
            // the modulo divide by zero.
            this.m_param[i].colorSet =  this.m_rule.color[Helper.GetIRandom() % this.m_rule.color.Length];
            
            this.m_param[i].posTop = this.m_rule.birthRadiusRange.GetRandom()*baseVec + this.m_pos;
            this.m_param[i].posBottom = this.m_param[i].posTop;
            this.m_param[i].velocity = this.m_rule.velocity.GetRandom()*baseVec;
            this.m_param[i].velocityDif = this.m_rule.velocityDif.GetRandom();
            this.m_param[i].gravity = this.m_rule.gravity.GetRandom();

            float width = this.m_rule.width.GetRandom();
            this.m_primLine.SetWidth(i, 0, width);
            this.m_primLine.SetWidth(i, 1, width);

            int UVIndex = Helper.GetIRandom() % this.m_rule.uv.Length;
            // Vertex 0 sits at the UV rect's left edge and vertex 1 at its right edge, so the
            // texture runs along the line. The V extent is the rect's height.
            this.m_primLine.SetUV(i, 0, new Vector2(this.m_rule.uv[UVIndex].calcX, this.m_rule.uv[UVIndex].calcY));
            this.m_primLine.SetVWidth(i, 0, this.m_rule.uv[UVIndex].calcHeight);
            
            this.m_primLine.SetUV(i, 1, new Vector2(this.m_rule.uv[UVIndex].calcX + this.m_rule.uv[UVIndex].calcWidth, this.m_rule.uv[UVIndex].calcY));
            this.m_primLine.SetVWidth(i, 1, this.m_rule.uv[UVIndex].calcHeight);

            request--;
            // Spawning stops once the requested count is met; if fewer slots are free, fewer
            // sparks are born.
            if (request <= 0)
            {
                break;
            }
        }

        this.m_primLine.enabled = true;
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
        // velocityRate is the per-frame rate for a one-second span. It scales movement,
        // acceleration and gravity so they are measured per second rather than per frame.
        float deltaRate, velocityRate = EffectHelper.GetRateDelta(1);
        for (int i = 0; i < this.m_sparkLineCount; i++)
        {
            if (this.m_param[i].lifeSpanRate <= 0)
            {
                continue;
            }

            deltaRate = EffectHelper.GetRateDelta(this.m_param[i].lifeSpanSec);
            this.m_param[i].lifeSpanRate -= deltaRate;
            // An expired slot is collapsed to zero size and a clear color, so it draws nothing
            // until it is reused.
            if (this.m_param[i].lifeSpanRate <= 0)
            {
                this.m_primLine.SetPos(i, 0, Vector3.zero);
                this.m_primLine.SetPos(i, 1, Vector3.zero);
                this.m_primLine.SetWidth(i, 0, 0);
                this.m_primLine.SetWidth(i, 1, 0);
                this.m_primLine.SetColor(i, 0, Color.clear);
                this.m_primLine.SetColor(i, 1, Color.clear);
            }
            else
            {
                Color getColor = this.m_param[i].colorSet.GetReverseLerp(this.m_param[i].lifeSpanRate);
                // Fades out only over the last fifth of life. For example, a rate of 0.1 gives 0.5
                // times the alpha, and any rate of 0.2 or more keeps the full alpha.
                getColor.a *= Mathf.Clamp(this.m_param[i].lifeSpanRate * 5, 0, 1);

                // Velocity is scaled each frame by 1 plus accelerationRate times velocityRate; a
                // negative accelerationRate slows the spark down.
                this.m_param[i].velocity = this.m_param[i].velocity * (this.m_rule.accelerationRate*velocityRate + 1);
                Vector3 getPos;

                getPos = this.m_param[i].posTop + this.m_param[i].velocity * velocityRate;
                this.m_param[i].posTop = getPos;
                // The tail moves toward the new head by velocityDif of the gap. For example, a gap
                // of 4 with velocityDif 0.25 moves the tail by 1.
                this.m_param[i].posBottom = (this.m_param[i].posTop - this.m_param[i].posBottom)*this.m_param[i].velocityDif + this.m_param[i].posBottom;

                // Gravity is applied after this frame's move, so it first bends the path on the
                // next Update.
                this.m_param[i].velocity.y -= this.m_param[i].gravity*velocityRate;

                this.m_primLine.SetPos(i, 0, this.m_param[i].posTop);
                this.m_primLine.SetPos(i, 1, this.m_param[i].posBottom);
                this.m_primLine.SetColor(i, 0, getColor);
                this.m_primLine.SetColor(i, 1, getColor);
                count++;
            }
        }

        this.m_primLine.Update();

        // Once no slot is live, the effect kills itself and IsAlive turns false until the next
        // Request.
        if (count == 0)
        {
            this.Kill();
        }
    }

    #endregion
}
