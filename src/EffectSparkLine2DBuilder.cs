/*
 * Animates a fixed pool of two-vertex spark lines in the camera's plane around a centre point.
 * Construct builds a PrimLineBuilder holding one zero-width line per slot. SetRule and
 * SetCenterPos must be called before Request, which fills free slots with a random direction,
 * speed, width, colour set and UV drawn from the Rule. Update, called each frame, ages each live
 * slot, moves the line's head, drags its tail after it, and hands the lines to PrimLineBuilder
 * with the camera matrix moved to the centre. Once no slot is alive, Update calls Kill, which
 * frees every slot and disables the mesh.
 */
using System;
using UnityEngine;

/// <summary>
/// Screen-facing version of EffectSparkLineBuilder: the lines live in the camera's plane around a
/// centre. Positions are kept in camera-space units relative to the centre and placed in the world
/// through the camera's matrix when drawn, so the sparks always face the view.
/// </summary>
public class EffectSparkLine2DBuilder : EffectBuilderBase
{
    // ===========================
    #region public Class

    [System.Serializable]
    public class InitParam : EffectBuilderBase.InitParamBase
    {
        /// <summary>
        /// Number of line slots; it fixes the size of m_param and of the line data built in
        /// Construct.
        /// </summary>
        public int m_sparkLineCount;
        /// <summary>コンストラクタ</summary>
        /// <param name="sparkLineCount">スパーク（線）の本数</param>
        public InitParam(int sparkLineCount)
        {
            this.m_sparkLineCount = sparkLineCount;
        }
    }
    /// <summary>
    /// Ranges drawn once per spark in Request; uv and color need at least one entry, because
    /// Request picks an index modulo their length.
    /// </summary>
    [Serializable]
    public class Rule
    {
        /// <summary>誕生レート</summary>
        public float birthRate;

        /// <summary>誕生位置の半径の範囲</summary>
        public RangeF birthRadiusRange;

        /// <summary>幅</summary>
        public RangeF width;

        /// <summary>速度(負なら中心へ向かう)</summary>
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
    /// Per-slot state, where index i matches line i of m_primLine; a slot whose lifeSpanRate is at
    /// or below 0 is free.
    /// </summary>
    public struct Param
    {
        /// <summary>
        /// Set to 1 at birth and lowered each Update by GetRateDelta(lifeSpanSec); 0 or less frees
        /// the slot.
        /// </summary>
        public float lifeSpanRate;
        public float lifeSpanSec;
        public ColorSet colorSet;

        /// <summary>
        /// Head of the line, in camera-space units relative to the centre; it is written to vertex
        /// 0.
        /// </summary>
        public Vector3 posTop;
        /// <summary>
        /// Tail of the line, written to vertex 1; it starts equal to posTop, so a new spark has
        /// zero length.
        /// </summary>
        public Vector3 posBottom;
        public Vector3 velocity;
        /// <summary>
        /// Fraction of the tail-to-head gap the tail closes each Update: with the head at 10, the
        /// tail at 0 and 0.2, the tail moves to 2.
        /// </summary>
        public float velocityDif;
        /// <summary>
        /// Subtracted from velocity.y each Update, scaled by that frame's velocityRate.
        /// </summary>
        public float gravity;
    }

    #endregion
    // ===========================
    #region protected ValiableMember

    protected int m_sparkLineCount;
    protected PrimLineBuilder m_primLine;
    protected Param[] m_param;
    protected Rule m_rule;

    /// <summary>
    /// World position; Update writes it into the translation column of the camera matrix.
    /// </summary>
    protected Vector3 m_centerPos;

    #endregion
    // ===========================
    #region main

    /// <summary>コンストラクト</summary>
    public bool Construct(EffectMeshRenderer effectRenderer, InitParam initParam)
    {
        // A null renderer returns false and builds nothing.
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

        this.m_sparkLineCount = initParam.m_sparkLineCount;

        // New structs are zeroed, so every slot starts free with lifeSpanRate 0.
        this.m_param = new Param[this.m_sparkLineCount];

        this.m_primLine = new PrimLineBuilder();
        PrimLineBuilder.LineData[] lineData = new PrimLineBuilder.LineData[this.m_sparkLineCount];
        for (int lineLoopIndex = 0; lineLoopIndex < this.m_sparkLineCount; lineLoopIndex++)
        {
            lineData[lineLoopIndex] = new PrimLineBuilder.LineData();
            // Two vertices per line: index 0 is the head (posTop) and index 1 is the tail
            // (posBottom).
            lineData[lineLoopIndex].lineVertexCount = 2;
            lineData[lineLoopIndex].lineVertex = new PrimLineBuilder.LineData.LineVertex[2];
            for (int vertexLoopIndex = 0; vertexLoopIndex < 2; vertexLoopIndex++)
            {
                lineData[lineLoopIndex].lineVertex[vertexLoopIndex] = new PrimLineBuilder.LineData.LineVertex();
                lineData[lineLoopIndex].lineVertex[vertexLoopIndex].pos = Vector3.zero;
                // Zero width keeps unused slots invisible until Request gives them a width.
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

    /// <summary>中心(ワールド座標)</summary>
    public void SetCenterPos(Vector3 pos)
    {
        this.m_centerPos = pos;
    }

    /// <summary>
    /// Returns false if already dead; otherwise it frees all slots, shrinks and hides the mesh, and
    /// then lets the base class mark the effect dead.
    /// </summary>
    public override bool Kill()
    {
        if (this.IsAlive() == false)
        {
            return false;
        }

        for (int i = 0; i < this.m_sparkLineCount; i++)
        {
            // Zeroing the rate makes every slot free for the next Request.
            this.m_param[i].lifeSpanRate = 0;
        }
        this.m_primLine.Minimize();
        this.m_primLine.enabled = false;

        base.Kill();

        return true;
    }

    /// <summary>リクエスト: 空いている線に誕生させる(生存中も追加できる)</summary>
    public override bool Request()
    {
        if (m_sparkLineCount < 0)
        {
            return false;
        }

        // Same birth count as the 3D spark line: a fraction of the slots, or a chance of one.
        float brithCount = this.m_rule.birthRate*this.m_sparkLineCount;
        // With birthRate 0.25 and 20 slots, 5 sparks are born; with birthRate 0.02, 0.4 is the
        // chance of one spark; 7.9 truncates to 7.
        int request = (brithCount < 1) ? ((brithCount > Helper.GetFRandom(0, 1))? 1 : 0) : (int)(brithCount);
        if (request < 1)
        {
            // Even with no birth the effect is marked alive; if no slot is live, the next Update
            // finds a count of 0 and calls Kill.
            this.m_isAlive = true;
            return true;
        }

        for (int i = 0; i < this.m_sparkLineCount; i++)
        {
            // Live slots are skipped, so if too few are free, fewer than request sparks are born.
            if (this.m_param[i].lifeSpanRate > 0)
            {
                continue;
            }

            // A random direction in the screen plane.
            Vector3 baseVec = Quaternion.Euler(0, 0, Helper.GetFRandom(-180, 180)) * Vector3.right;

            this.m_param[i].lifeSpanRate = 1.0f;
            this.m_param[i].lifeSpanSec = this.m_rule.lifeSpanSec.GetRandom();
            this.m_param[i].colorSet = this.m_rule.color[Helper.GetIRandom() % this.m_rule.color.Length];

            // The birth point lies at a random radius along baseVec, and the velocity points the
            // same way.
            this.m_param[i].posTop = this.m_rule.birthRadiusRange.GetRandom()*baseVec;
            this.m_param[i].posBottom = this.m_param[i].posTop;
            this.m_param[i].velocity = this.m_rule.velocity.GetRandom()*baseVec;
            this.m_param[i].velocityDif = this.m_rule.velocityDif.GetRandom();
            this.m_param[i].gravity = this.m_rule.gravity.GetRandom();

            float width = this.m_rule.width.GetRandom();
            // Both ends get the same width, so the line does not taper.
            this.m_primLine.SetWidth(i, 0, width);
            this.m_primLine.SetWidth(i, 1, width);

            int UVIndex = Helper.GetIRandom() % this.m_rule.uv.Length;
            // Vertex 0 takes the left edge of the UV rect and vertex 1 the right edge (calcX plus
            // calcWidth), both with the rect's height, so the texture runs from head to tail.
            this.m_primLine.SetUV(i, 0, new Vector2(this.m_rule.uv[UVIndex].calcX, this.m_rule.uv[UVIndex].calcY));
            this.m_primLine.SetVWidth(i, 0, this.m_rule.uv[UVIndex].calcHeight);
            this.m_primLine.SetUV(i, 1, new Vector2(this.m_rule.uv[UVIndex].calcX + this.m_rule.uv[UVIndex].calcWidth, this.m_rule.uv[UVIndex].calcY));
            this.m_primLine.SetVWidth(i, 1, this.m_rule.uv[UVIndex].calcHeight);

            // Birth stops once request sparks are placed.
            request--;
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
        // velocityRate is the delta a one-second lifespan loses this frame; acceleration, movement
        // and gravity are all scaled by it.
        float deltaRate, velocityRate = EffectHelper.GetRateDelta(1);
        for (int i = 0; i < this.m_sparkLineCount; i++)
        {
            if (this.m_param[i].lifeSpanRate <= 0)
            {
                continue;
            }

            deltaRate = EffectHelper.GetRateDelta(this.m_param[i].lifeSpanSec);
            this.m_param[i].lifeSpanRate -= deltaRate;
            // An expired slot is collapsed to zero width, zero position and a clear colour so it
            // disappears; it is not counted as live.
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
                // Alpha fades over the last fifth of life: at rate 0.1 it is halved, and above 0.2
                // it is unchanged.
                getColor.a *= Mathf.Clamp(this.m_param[i].lifeSpanRate * 5, 0, 1);

                // Speed is multiplied each frame: with accelerationRate 0.5 and velocityRate 0.1
                // it grows by a factor of 1.05; a negative rate slows the spark.
                this.m_param[i].velocity = this.m_param[i].velocity * (this.m_rule.accelerationRate*velocityRate + 1);
                this.m_param[i].posTop = this.m_param[i].posTop + this.m_param[i].velocity * velocityRate;
                // The tail is pulled toward the head after the head has moved.
                this.m_param[i].posBottom = (this.m_param[i].posTop - this.m_param[i].posBottom)*this.m_param[i].velocityDif + this.m_param[i].posBottom;
                // Gravity pulls down the screen.
                this.m_param[i].velocity.y -= this.m_param[i].gravity*velocityRate;

                this.m_primLine.SetPos(i, 0, this.m_param[i].posTop);
                this.m_primLine.SetPos(i, 1, this.m_param[i].posBottom);
                this.m_primLine.SetColor(i, 0, getColor);
                this.m_primLine.SetColor(i, 1, getColor);
                // Counts the sparks still alive after this frame.
                count++;
            }
        }

        // Camera space around the centre: the camera's rotation with the centre as translation.
        Camera nowCamera = EffectHelper.GetNowCamera();
        // Without a camera the mesh is not placed this frame, but lifespans still advance.
        if (nowCamera != null)
        {
            Matrix4x4 matrix = nowCamera.cameraToWorldMatrix;
            // Column 3 is the translation; replacing it keeps the camera's axes but puts the
            // origin at the centre, so camera-space offsets become world points around it.
            matrix.SetColumn(3, new Vector4(this.m_centerPos.x, this.m_centerPos.y, this.m_centerPos.z, 1.0f));
            this.m_primLine.Update(Vector3.forward, matrix);
        }

        if (count == 0)
        {
            // Once no spark is left alive, Kill frees the effect.
            this.Kill();
        }
    }

    #endregion
}
