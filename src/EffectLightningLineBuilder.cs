using UnityEngine;

/*---------------------------------------------------------------------------*/
/// <summary>
/// 経路に沿った稲妻ビルダー
/// Lightning bolts along a path. The path is spread over controlPointCount base points, which
/// wander by up to controlPointRange and move to new offsets every cpUpdateTimingSec; each bolt's
/// joints follow a Catmull-Rom curve through the base points plus a zigzag that is rolled again
/// every zzUpdateTimingSec. A Request lights the bolts at full strength; without further requests
/// they fade out over fadeSpeed seconds and the builder dies. Sparks are thrown at the end point
/// whenever the zigzag is rolled.
/// </summary>
/*---------------------------------------------------------------------------*/
public class EffectLightningLineBuilder : EffectBuilderBase
{
    [System.Serializable]
    public class InitParam : EffectBuilderBase.InitParamBase
    {
        public int      m_lineCount = 0;            // 稲妻の本数
        public int      m_jointCount = 0;           // 接続点数
        public int      m_particleCount = 0;        // 終点の火花数
        public int      m_controlPointCount = 0;    // 制御点数
        public bool     m_flashFlg = false;         // フラッシュ

        public InitParam(int lineCount, int jointCount, int particleCount, int controlPointCount, bool flashFlg) {
            m_lineCount         = lineCount;
            m_jointCount        = jointCount;
            m_particleCount     = particleCount;
            m_controlPointCount = controlPointCount;
            m_flashFlg          = flashFlg;
        }
    }

    [System.Serializable]
    public class Rule
    {
        public float    cpUpdateTimingSec;          // 制御点の更新間隔
        public RangeF   zzUpdateTimingSec;          // ジグザグの更新間隔
        public RangeF   widthRange;                 // 幅
        public RangeF   controlPointRange;          // 制御点のずれ幅
        public RangeF   zigzagRange;                // ジグザグ具合
        public bool     startPointFixFlg = false;   // 始点固定
        public bool     endPointFixFlg = false;     // 終点固定
        public bool     bundleFlg = false;          // 全ての稲妻で制御点を共有するか
        public bool     zzUpdateTimingFadeFlg = false;  // ジグザグ更新毎にフェードするか
        public float    fadeSpeed;                  // リクエストが途絶えてから消えるまでの秒数
        public float    flashWidthScale;            // フラッシュの線の幅スケール
        public UVRect[] uvRect;
        public ColorSet[] color;
        public UVRect[] flashUVRect;
        public ColorSet[] flashColor;
    }

    protected struct Param
    {
        public Vector3[] cpOffsetOld;       // 制御点の移動元
        public Vector3[] cpOffsetNew;       // 制御点の移動先
        public Vector3[] basePoint;         // 制御点(ジグザグ無し)
        public Vector3[] zigzagOffset;
        public float zzRate;
        public float zzSec;
        public ColorSet color;
        public ColorSet flashColor;
    }

    protected PrimLineBuilder   m_primLine;
    protected PrimLineBuilder   m_primLineFlash;
    protected EffectEasyParticle_Base_Builder       m_particle;
    protected EffectEasyParticle_Base_Builder.Rule  m_particleRule;
    protected int               m_lightningCount;
    protected int               m_jointCount;
    protected int               m_controlPointCount;
    protected bool              m_flashFlg;
    protected Param[]           m_param;
    protected Rule              m_rule;
    protected Vector3[]         m_path;
    protected float             m_cpRate;
    protected float             m_alphaRate;

    public bool Construct(EffectMeshRenderer effectRenderer, InitParam initParam)
    {
        if (effectRenderer == null) { return false; }
        return Construct(new EffectMeshRenderer[] { effectRenderer }, initParam);
    }

    public bool Construct(EffectMeshRenderer[] effectRenderer, InitParam initParam)
    {
        if (effectRenderer == null) { return false; }

        m_lightningCount    = initParam.m_lineCount;
        m_jointCount        = Mathf.Max(2, initParam.m_jointCount);
        m_controlPointCount = Mathf.Max(2, initParam.m_controlPointCount);
        m_flashFlg          = initParam.m_flashFlg;

        m_param = new Param[m_lightningCount];
        for (int i = 0; i < m_lightningCount; ++i) {
            m_param[i].cpOffsetOld  = new Vector3[m_controlPointCount];
            m_param[i].cpOffsetNew  = new Vector3[m_controlPointCount];
            m_param[i].basePoint    = new Vector3[m_controlPointCount];
            m_param[i].zigzagOffset = new Vector3[m_jointCount];
        }

        m_primLine = new PrimLineBuilder();
        m_primLine.Construct(effectRenderer, m_lightningCount, m_jointCount);
        if (m_flashFlg) {
            m_primLineFlash = new PrimLineBuilder();
            m_primLineFlash.Construct(effectRenderer, m_lightningCount, m_jointCount);
        }

        m_particleRule = new EffectEasyParticle_Base_Builder.Rule();
        m_particleRule.birthRate        = 1.0f;
        m_particleRule.birthRadius      = new RangeF(0.0f, 0.0f);
        m_particleRule.birthRadiusScale = Vector3.one;
        m_particleRule.birthAngle       = new RangeF(-180.0f, 180.0f);
        m_particleRule.birthWidth       = new RangeF();
        m_particleRule.deadWidth        = new RangeF(0.0f, 0.0f);
        m_particleRule.birthHeight      = new RangeF();
        m_particleRule.deadHeight       = new RangeF(0.0f, 0.0f);
        m_particleRule.velocty          = new RangeF();
        m_particleRule.rotSpeed         = new RangeF(0.0f, 0.0f);
        m_particleRule.gravity          = new RangeF(0.0f, 0.0f);
        m_particleRule.accelerationRate = new RangeF(-4.0f, -4.0f);
        m_particleRule.lifeSpanSec      = new RangeF();
        m_particleRule.isBlink          = false;
        m_particle = new EffectEasyParticle_Base_Builder();
        m_particle.Construct(effectRenderer, new EffectEasyParticle_Base_Builder.InitParam(initParam.m_particleCount));
        m_particle.SetRule(m_particleRule);
        return true;
    }

    public void Dest()
    {
        m_primLine.Dest();
        if (m_primLineFlash != null) { m_primLineFlash.Dest(); }
        m_particle.Dest();
    }

    public void SetRule(Rule rule)
    {
        m_rule = rule;
    }

    /// <summary>
    /// The array is kept, not copied: a caller that refills it moves the bolts on the next Update.
    /// At least two points.
    /// </summary>
    public void SetPath(Vector3[] path)
    {
        m_path = path;
    }

    /// <summary>
    /// The base points of the first bolt, start to end, as last drawn.
    /// </summary>
    public Vector3[] GetBaseCalcPoint()
    {
        return m_param[0].basePoint;
    }

    public override bool Kill()
    {
        if (IsAlive() == false) { return false; }
        m_primLine.Minimize();
        m_primLine.enabled = false;
        if (m_flashFlg) {
            m_primLineFlash.Minimize();
            m_primLineFlash.enabled = false;
        }
        m_particle.Kill();
        base.Kill();
        return true;
    }

    /// <summary>
    /// Lights the bolts at full strength; a first request also rolls their colours, widths, UVs,
    /// control points and zigzags. color and uvRect must be non-empty.
    /// </summary>
    public override bool Request()
    {
        if (IsAlive() == false) {
            for (int i = 0; i < m_lightningCount; ++i) {
                int rndCol = Helper.GetIRandom() % m_rule.color.Length;
                m_param[i].color = m_rule.color[rndCol];
                m_param[i].flashColor = (m_rule.flashColor != null && m_rule.flashColor.Length > 0) ? m_rule.flashColor[rndCol % m_rule.flashColor.Length] : m_param[i].color;

                UVRect uv = m_rule.uvRect[Helper.GetIRandom() % m_rule.uvRect.Length];
                UVRect flashUV = (m_rule.flashUVRect != null && m_rule.flashUVRect.Length > 0) ? m_rule.flashUVRect[Helper.GetIRandom() % m_rule.flashUVRect.Length] : uv;
                for (int j = 0; j < m_jointCount; ++j) {
                    float t = (float)j / (float)(m_jointCount - 1);
                    m_primLine.SetUV(i, j, new Vector2(uv.calcX + uv.calcWidth * t, uv.calcY));
                    m_primLine.SetVWidth(i, j, uv.calcHeight);
                    if (m_flashFlg) {
                        m_primLineFlash.SetUV(i, j, new Vector2(flashUV.calcX + flashUV.calcWidth * t, flashUV.calcY));
                        m_primLineFlash.SetVWidth(i, j, flashUV.calcHeight);
                    }
                }
                RollControlPoint(i, true);
                RollZigzag(i);
            }
            m_cpRate = 0.0f;
            m_primLine.enabled = true;
            if (m_flashFlg) { m_primLineFlash.enabled = true; }
            m_isAlive = true;
        }
        m_alphaRate = 1.0f;
        return true;
    }

    public void Update()
    {
        if (IsAlive() == false) { return; }

        // 制御点: when the rate passes 1 the targets become the start and new targets are rolled.
        m_cpRate += EffectHelper.GetRateDelta(m_rule.cpUpdateTimingSec);
        if (m_cpRate > 1.0f) {
            m_cpRate -= 1.0f;
            for (int i = 0; i < m_lightningCount; ++i) {
                RollControlPoint(i, false);
            }
        }

        for (int i = 0; i < m_lightningCount; ++i) {
            // ジグザグ
            m_param[i].zzRate += EffectHelper.GetRateDelta(m_param[i].zzSec);
            if (m_param[i].zzRate > 1.0f) {
                RollZigzag(i);
            }

            for (int k = 0; k < m_controlPointCount; ++k) {
                float t = (float)k / (float)(m_controlPointCount - 1);
                Vector3 offset = (m_rule.bundleFlg ? m_param[0] : m_param[i]).cpOffsetOld[k];
                Vector3 offsetNew = (m_rule.bundleFlg ? m_param[0] : m_param[i]).cpOffsetNew[k];
                m_param[i].basePoint[k] = SamplePath(t) + Vector3.Lerp(offset, offsetNew, m_cpRate);
            }

            float alpha = m_alphaRate;
            if (m_rule.zzUpdateTimingFadeFlg) {
                alpha *= 1.0f - m_param[i].zzRate;
            }
            for (int j = 0; j < m_jointCount; ++j) {
                float t = (float)j / (float)(m_jointCount - 1);
                Vector3 pos = SampleCurve(m_param[i].basePoint, t) + m_param[i].zigzagOffset[j];
                Color c = m_param[i].color.GetReverseLerp(t);
                c.a *= alpha;
                m_primLine.SetPos(i, j, pos);
                m_primLine.SetColor(i, j, c);
                if (m_flashFlg) {
                    c = m_param[i].flashColor.GetReverseLerp(t);
                    c.a *= alpha;
                    m_primLineFlash.SetPos(i, j, pos);
                    m_primLineFlash.SetColor(i, j, c);
                }
            }
        }

        m_primLine.Update();
        if (m_flashFlg) { m_primLineFlash.Update(); }
        m_particle.Update();

        // Without new requests the bolts fade out over fadeSpeed seconds.
        m_alphaRate -= EffectHelper.GetRateDelta(m_rule.fadeSpeed);
        if (m_alphaRate <= 0.0f) {
            Kill();
        }
    }

    /// <summary>
    /// New control point targets; the first roll also sets the start. Fixed ends stay on the path.
    /// </summary>
    protected void RollControlPoint(int i, bool isFirst)
    {
        for (int k = 0; k < m_controlPointCount; ++k) {
            m_param[i].cpOffsetOld[k] = isFirst ? Vector3.zero : m_param[i].cpOffsetNew[k];
            Vector3 offset = Quaternion.Euler(Helper.GetFRandom(-90.0f, 90.0f), Helper.GetFRandom(0.0f, 360.0f), 0.0f) * Vector3.forward * m_rule.controlPointRange.GetRandom();
            if ((k == 0 && m_rule.startPointFixFlg) || (k == m_controlPointCount - 1 && m_rule.endPointFixFlg)) {
                offset = Vector3.zero;
            }
            m_param[i].cpOffsetNew[k] = offset;
        }
    }

    /// <summary>
    /// New zigzag, width and period for one bolt, and a throw of sparks at the end point.
    /// </summary>
    protected void RollZigzag(int i)
    {
        float width = m_rule.widthRange.GetRandom();
        for (int j = 0; j < m_jointCount; ++j) {
            Vector3 offset = new Vector3(Helper.GetFRandom(-1.0f, 1.0f), Helper.GetFRandom(-1.0f, 1.0f), Helper.GetFRandom(-1.0f, 1.0f)) * m_rule.zigzagRange.GetRandom();
            if ((j == 0 && m_rule.startPointFixFlg) || (j == m_jointCount - 1 && m_rule.endPointFixFlg)) {
                offset = Vector3.zero;
            }
            m_param[i].zigzagOffset[j] = offset;
            m_primLine.SetWidth(i, j, width);
            if (m_flashFlg) {
                m_primLineFlash.SetWidth(i, j, width * m_rule.flashWidthScale);
            }
        }
        m_param[i].zzRate = 0.0f;
        m_param[i].zzSec = m_rule.zzUpdateTimingSec.GetRandom();

        // Sparks the size of the bolt, flying out by a few widths.
        m_particleRule.birthWidth.min = width;
        m_particleRule.birthWidth.max = width * 2.0f;
        m_particleRule.birthHeight.min = width;
        m_particleRule.birthHeight.max = width * 2.0f;
        m_particleRule.velocty.min = width * 4.0f / m_param[i].zzSec;
        m_particleRule.velocty.max = width * 8.0f / m_param[i].zzSec;
        m_particleRule.lifeSpanSec.min = m_param[i].zzSec * 0.5f;
        m_particleRule.lifeSpanSec.max = m_param[i].zzSec;
        m_particleRule.color = (m_rule.flashColor != null && m_rule.flashColor.Length > 0) ? m_rule.flashColor : m_rule.color;
        m_particleRule.UV = (m_rule.flashUVRect != null && m_rule.flashUVRect.Length > 0) ? m_rule.flashUVRect : m_rule.uvRect;
        m_particle.SetPos(m_path[m_path.Length - 1]);
        m_particle.Request();
    }

    /// <summary>
    /// A point on the path at rate t (0 start, 1 end), straight between the path points.
    /// </summary>
    protected Vector3 SamplePath(float t)
    {
        float convertRate = (m_path.Length - 1) * t;
        int index = Mathf.Min((int)convertRate, m_path.Length - 2);
        return Vector3.Lerp(m_path[index], m_path[index + 1], convertRate - index);
    }

    /// <summary>
    /// A point at rate t on the Catmull-Rom curve through the points, end points repeated.
    /// </summary>
    protected static Vector3 SampleCurve(Vector3[] points, float t)
    {
        float convertRate = (points.Length - 1) * t;
        int index = Mathf.Min((int)convertRate, points.Length - 1);
        Vector3[] cp = new Vector3[4];
        cp[0] = points[Mathf.Max(index - 1, 0)];
        cp[1] = points[index];
        cp[2] = points[Mathf.Min(index + 1, points.Length - 1)];
        cp[3] = points[Mathf.Min(index + 2, points.Length - 1)];
        Vector3 result;
        MathFunc.CatmullRom(out result, cp, convertRate - index);
        return result;
    }
}
