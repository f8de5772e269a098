/*
 * Builds and animates a bundle of straight, zigzagging lines stretched between two points. The
 * lines are drawn through one PrimLineBuilder, plus an optional "flash" PrimLineBuilder that takes
 * the same positions and UVs but its own width scale and colors. Construct sizes every array from
 * InitParam. SetRule and SetPos must come before Request, which rolls each line's random colors,
 * offsets, widths and UVs and then marks the effect alive. Each Update places the joints between
 * the two points, applies offsets, fade and UV scroll, advances a normalized progress value, and
 * calls Kill once that value passes 1.
 */
using UnityEngine;
using System;

/*---------------------------------------------------------------------------*/
/// <summary>
/// スピード線ビルダー
/// </summary>
/*---------------------------------------------------------------------------*/
public class EffectStraightLightningBuilder : EffectBuilderBase
{
    /// <summary>
    /// Main line primitive, created in every successful Construct.
    /// </summary>
    protected PrimLineBuilder	m_primLine;		// ライン
    /// <summary>
    /// Stays null unless the flash flag was set in Construct, which is why Dest checks it for null.
    /// </summary>
    protected PrimLineBuilder	m_primLineFlash;// フラッシュライン

    /// <summary>
    /// m_lightningCount and m_jointCount fix the size of m_param and of each line's vertex array,
    /// and bound every per-joint loop below.
    /// </summary>
    protected int		        m_lightningCount= 0;// ラインの本数
    protected int               m_jointCount= 0;    // 接続点数
    /// <summary>
    /// Per-line random state rolled by Request, one entry per line.
    /// </summary>
    protected Param[]           m_param;            // 実データ
    
    [System.Serializable]
    public class InitParam : EffectBuilderBase.InitParamBase
    {
        public int      m_lineCount = 0; // ラインの本数
        public int      m_jointCount = 0; // 接続点数
        public bool     m_flashFlg = false; // フラッシュ

        /// <summary>
        /// Only sizes and the flash switch are set here; everything random comes later from Rule.
        /// </summary>
        public InitParam(int lineCount, int jointCount, bool flashFlg) {
            m_lineCount     = lineCount;
            m_jointCount    = jointCount;
            m_flashFlg      = flashFlg;
        }
    }

    [System.Serializable]
    public class Rule
    {
        /// <summary>
        /// Passed to EffectHelper.GetRateDelta to advance the normalized progress each Update, so
        /// it sets the effect's lifetime.
        /// </summary>
        public float    updateFrameTiming;  // 更新フレームのタイミング.
        public RangeF   widthRange;         // 幅.
        public RangeF   zigzagRange;        // ジグザグ具合
        public bool     isZigzagMove = false;                       // ジグザグ移動するか
        public RangeF   zigzagMoveLevel;    // ジグザグ移動の強度
        public bool     startPointFixFlg = false;                   // 始点固定
        public bool     endPointFixFlg = false;                     // 終点固定
        public bool     bundleFlg = false;                          // 破り状態にするか
        public bool     fadeFlg = false;                            // 終了時にフェードアウトするか
        /// <summary>
        /// Flash width is the main joint width times this value.
        /// </summary>
        public float    flashWidthScale = 0.0f;                     // フラッシュの線の幅スケール
        /// <summary>
        /// One entry is picked at random per joint via a modulo on Length, so the array must not be
        /// empty.
        /// </summary>
        public UVRect[] UV;                                         // UV
        public RangeF   scrollUVSpeed;      // スクロール速度
        /// <summary>
        /// Must not be empty; flashColor is indexed with the same random index, so if given it
        /// needs at least as many entries.
        /// </summary>
        public ColorSet[] color;        // 色
        public ColorSet[] flashColor;   // フラッシュ側の色
    }
    protected Rule              m_rule; // ルール

    /// <summary>
    /// Normalized progress: reset to 0 by Request; once it exceeds 1, Update calls Kill.
    /// </summary>
    protected float				m_frameCount = 0;	// フレームカウント
    /// <summary>
    /// Holds Rule.updateFrameTiming, copied by Request.
    /// </summary>
    protected float				m_frameCountMax;	// フレームカウント割合
    protected bool              m_flashFlg = false; // フラッシュ

    protected Vector3           m_startPoint;       // 始点
    protected Vector3           m_endPoint;         // 終点
    protected bool              m_isZigzagMove = false; // ジグザグ移動フラグ
    protected bool              m_isFadeout = false;    // フェードアウトするか

    /// <summary>
    /// Positions are pushed to the builders only while this is set; SetPos, Request and zigzag
    /// movement set it, and Update clears it after pushing.
    /// </summary>
    protected bool              m_changeVertices = false; // 座標が変わっているか

    // 実データ構造体
    public struct Param
    {   
        /// <summary>
        /// Offset added to each joint's evenly spaced position on the start-end segment.
        /// </summary>
        public Vector3[] zigzagOffset;      // ジグザグオフセット値
        /// <summary>
        /// Per-joint drift added to zigzagOffset, scaled by the frame's rate delta, when zigzag
        /// movement is on.
        /// </summary>
        public Vector3[] zigzagMoveLevel;   // ジグザグ移動値
        public float scrollUVSpeed;         // スクロール速度
        public ColorSet color;              // 色
        public ColorSet flashColor;         // フラッシュ色
    };

    /*-------------------------------------------------------------------------*/
    /// <summary>
    /// 生成
    /// </summary>
    /*-------------------------------------------------------------------------*/
    public bool Construct(EffectMeshRenderer effectRenderer, InitParam initParam)
    {   if(effectRenderer == null)  {   return false;   }
        // Wraps the single renderer so both overloads share one construction path.
        EffectMeshRenderer[] effects = new EffectMeshRenderer[]{effectRenderer};
        return Construct(effects, initParam);
    }
    public bool Construct(EffectMeshRenderer[] effectRenderer, InitParam initParam)
    {   if(effectRenderer == null)  {   return false;   }
        {   InitParam work = (InitParam)initParam;
            
            this.m_lightningCount   = work.m_lineCount;     // ラインの本数.
            this.m_jointCount       = work.m_jointCount;    // 接続点の数.
            this.m_flashFlg         = work.m_flashFlg;      // フラッシュフラグ.

            this.m_primLine = new PrimLineBuilder();
            this.m_primLineFlash = null;
        }

        // Param is a struct array, so each element exists at once and only its two arrays need
        // allocating below.
        this.m_param = new Param[m_lightningCount];
        // The same lineData array is filled twice: first for the flash builder, then with fresh
        // LineData objects for the main builder.
        PrimLineBuilder.LineData[] lineData = new PrimLineBuilder.LineData[m_lightningCount];

        // フラッシュ有り
        if(m_flashFlg)
        {
            m_primLineFlash = new PrimLineBuilder();

            for (int i = 0; i < m_lightningCount; i++)
            {
                lineData[i] = new PrimLineBuilder.LineData();
                // Joints start at zero position, zero width and clear color, so nothing is visible
                // until Request and Update fill them.
                lineData[i].lineVertex = new PrimLineBuilder.LineData.LineVertex[m_jointCount];
			    for(int m = 0; m < m_jointCount; ++m)
			    {	
                    lineData[i].lineVertex[m] = new PrimLineBuilder.LineData.LineVertex();
				    lineData[i].lineVertex[m].pos = Vector3.zero;
				    lineData[i].lineVertex[m].width = 0.0f;
				    lineData[i].lineVertex[m].color = Color.clear;
			    }
            }
            m_primLineFlash.Construct(effectRenderer, lineData);
        }

        // 実データ
        for(int i = 0; i < m_lightningCount; ++i)
        {
            // The only place these arrays are allocated; Request writes into them and Update reads
            // them.
            this.m_param[i].zigzagOffset        = new Vector3[m_jointCount];
            this.m_param[i].zigzagMoveLevel     = new Vector3[m_jointCount];

            lineData[i] = new PrimLineBuilder.LineData();
			lineData[i].lineVertex = new PrimLineBuilder.LineData.LineVertex[m_jointCount];

			for(int m = 0; m < m_jointCount; ++m)
			{	
                lineData[i].lineVertex[m] = new PrimLineBuilder.LineData.LineVertex();
                lineData[i].lineVertex[m].pos = Vector3.zero;
                lineData[i].lineVertex[m].width = 0.0f;
                lineData[i].lineVertex[m].color = Color.clear;
            }
        }
        m_primLine.Construct(effectRenderer, lineData);        
        return(true);
    }
	
	/*-------------------------------------------------------------------------*/
	/// <summary>
	/// 破棄
	/// </summary>
	/*-------------------------------------------------------------------------*/
	public void Dest()
    {
        // m_primLine exists after Construct, while the flash builder may not.
        m_primLine.Dest();

        if(m_primLineFlash != null)
        {   m_primLineFlash.Dest();   }
    }
    /*-------------------------------------------------------------------------*/
    /// <summary>
    /// ルール設定
    /// </summary>
    /*-------------------------------------------------------------------------*/
    public void SetRule(Rule rule)
    {   m_rule = rule;
    }
    /*-------------------------------------------------------------------------*/
    /// <summary>
    /// 座標設定
    /// </summary>
    /*-------------------------------------------------------------------------*/
    public void SetPos(Vector3 startPoint, Vector3 endPoint)
    {   this.m_startPoint   = startPoint;
        this.m_endPoint     = endPoint;

        // Forces the next Update to reposition every joint even when zigzag movement is off.
        m_changeVertices = true;
    }
    /*-------------------------------------------------------------------------*/
	/// <summary>
	/// 終了
	/// </summary>
	/*-------------------------------------------------------------------------*/
	public override bool Kill()
    {
        // Returns false when the effect is not alive, true after teardown.
        if(IsAlive()==false)
        {	return(false);
		}
        // The main line is only minimized and disabled, while the flash line first has every joint
        // zeroed and cleared.
        m_primLine.Minimize();
        m_primLine.enabled = false;

        if (m_flashFlg) {
            for (int i = 0; i < m_lightningCount; i++) {
                for (int j = 0; j < m_jointCount; j++) {
                    m_primLineFlash.SetPos(i, j, Vector3.zero);
                    m_primLineFlash.SetWidth(i, j, 0.0f);
                    m_primLineFlash.SetColor(i, j, Color.clear);
                }
            }
            m_primLineFlash.Minimize();
            m_primLineFlash.enabled = false;
        }

        // The base class's Kill runs after this class has collapsed its own primitives.
        base.Kill();
        return true;
    }
    /*-------------------------------------------------------------------------*/
	/// <summary>
	/// リクエスト
	/// </summary>
	/*-------------------------------------------------------------------------*/
    public override bool Request()
    {
		// A Request while already alive changes nothing but still returns true.
		if(IsAlive() == false)
		{
            // ランダム値
            for (int i = 0; i < m_lightningCount; i++) {
                // The same random index picks the flash color below, pairing main and flash
                // colors.
                int rndCol = Helper.GetIRandom() % m_rule.color.Length; // 色のランダムインデックス.

                this.m_param[i].color = m_rule.color[rndCol];
                if (m_flashFlg) {
                    if (m_rule.flashColor != null) {
                        this.m_param[i].flashColor = m_rule.flashColor[rndCol];
                    }
                    else {  // 色設定がなければ純粋な色を設定.
                        // Without flash colors, the flash line reuses the line's main color.
                        this.m_param[i].flashColor = this.m_param[i].color;
                    }
                }
                this.m_param[i].scrollUVSpeed   = m_rule.scrollUVSpeed.GetRandom();     // スクロール速度.
            }
            // 各率数.
            m_isZigzagMove      = m_rule.isZigzagMove;
            m_isFadeout         = m_rule.fadeFlg;

            // 始点と終点の間の一様乱数の方向・率数でジグザグが生成される.
            // bundleFlg = true：先端が広がりのないバージョン(綺麗なもの).
            // bundleFlg = false：シュート上のジグザグのズレ(一般的なもの).
            if (m_rule.bundleFlg) {
                Vector3 rot;
	            // Bundle mode rolls one random rotation around the start-to-end axis and one scale
	            // for all lines, so every line is displaced toward the same direction.
	            Quaternion oyaRotate_ = Quaternion.AngleAxis( Helper.GetFRandom(0.0f, 360.0f), m_endPoint - m_startPoint );
                rot = oyaRotate_ * Vector3.right;
                float tmp   = m_rule.zigzagRange.GetRandom();   // 倍率.
                // Each joint also gets a per-axis jitter drawn uniformly from plus or minus
                // widthRange.max.
                float zigWidth = m_rule.widthRange.max * 2.0f;  // スピード線の先端側に対しての影響率数.
                
                for (int i = 0; i < m_lightningCount; i++) {
                    for (int j = 0; j < m_jointCount; j++) {
                        float zigParam = 1.0f;                      // ジグザグ加算.

                        // ジグザグの処理 : スピード線の一部分(jcount / 2)の影響率数を徐々に減らしていく.
                        if (m_jointCount > 3) {
                            if (j < m_jointCount / 2) {
                                zigParam = 1.0f - ((float)j / (float)((m_jointCount / 2) - 1));
                                zigParam = 1.0f - (zigParam * zigParam);
                            }
                            if (j >= (m_jointCount / 2)) {
                                zigParam = ((float)(j - (m_jointCount / 2)) / (float)((m_jointCount / 2) - 1));
                                zigParam = 1.0f - (zigParam * zigParam);
                            }
                        }

                        // 始点固定時は拡散しない. 終点固定時も拡散しない.
                        float zigZagStopParam = 1.0f;
                        // The jitter is scaled by the profile only when either end is fixed;
                        // otherwise every joint gets full jitter.
                        if (m_rule.startPointFixFlg) {
                            zigZagStopParam = zigParam;
                        }
                        if (m_rule.endPointFixFlg) {
                            zigZagStopParam = zigParam;
                        }


                        // オフセット = ランダム方向 + 一様乱数
                        this.m_param[i].zigzagOffset[j]   = (rot * zigParam * tmp) + new Vector3(Helper.GetFRandom(-(zigWidth / 2.0f), (zigWidth / 2.0f)), Helper.GetFRandom(-(zigWidth / 2.0f), (zigWidth / 2.0f)), Helper.GetFRandom(-(zigWidth / 2.0f), (zigWidth / 2.0f))) * zigZagStopParam;
                        if (m_rule.isZigzagMove){   // 移動するジグザグ時は, 別変数でオフセットを移動させる.
                            // Drift direction comes from two random angles applied to forward, and
                            // its length from zigzagMoveLevel.
                            this.m_param[i].zigzagMoveLevel[j]= Quaternion.Euler(Helper.GetDegreeRandom(), Helper.GetDegreeRandom(), 0) * Vector3.forward * m_rule.zigzagMoveLevel.GetRandom();
                        }
                        // Width is rolled separately for each joint of each line.
                        float width = m_rule.widthRange.GetRandom();                // 乱数幅変更で太さ設定.
                        this.m_primLine.SetWidth(i, j, width);
                        
                        int rndUv = Helper.GetIRandom() % m_rule.UV.Length;         // UVのインデックス乱数.
    				    // U steps across the chosen UV rect: the first joint gets calcX and the
    				    // last gets calcX plus calcWidth, with V fixed at calcY.
    				    this.m_primLine.SetUV(i, j, new Vector2(m_rule.UV[rndUv].calcX + m_rule.UV[rndUv].calcWidth * j / (m_jointCount - 1), m_rule.UV[rndUv].calcY));
    				    this.m_primLine.SetVWidth(i, j, m_rule.UV[rndUv].calcHeight);
                        
                        if (m_flashFlg)    // フラッシュあり.
                        {
                            // The flash reuses the joint's width (scaled) and the same UV rect, so
                            // its texture lines up with the main line.
                            this.m_primLineFlash.SetWidth(i, j, width * m_rule.flashWidthScale);
                        
                            this.m_primLineFlash.SetUV(i, j, new Vector2(m_rule.UV[rndUv].calcX + m_rule.UV[rndUv].calcWidth * j / (m_jointCount - 1), m_rule.UV[rndUv].calcY));
                            this.m_primLineFlash.SetVWidth(i, j, m_rule.UV[rndUv].calcHeight);
		                }
                    }
                }
            } else {
                for (int i = 0; i < m_lightningCount; i++) {
                    for (int j = 0; j < m_jointCount; j++) {
                        float zigParam = 1.0f;

                        // ジグザグの処理 : スピード線の一部分(jcount / 2)の影響率数を徐々に減らしていく.
                            // 始点固定・終点固定 = 先端側の影響率数を0にしたい場合に使用する.
                        if (m_jointCount > 3) {
                            // Outside bundle mode, the profile tapers only the half whose end is
                            // fixed; with neither flag set, every joint gets the full offset.
                            if (m_rule.startPointFixFlg && (j < (m_jointCount / 2))) {
                                zigParam = 1.0f - ((float)j / (float)((m_jointCount / 2) - 1));
                                zigParam = 1.0f - (zigParam * zigParam);
                            }
                            if ( (m_rule.endPointFixFlg) && (j >= (m_jointCount / 2)) ) {
                                zigParam = ((float)(j - (m_jointCount / 2)) / (float)((m_jointCount / 2) - 1));
                                zigParam = 1.0f - (zigParam * zigParam);
                            }
                        }

                        // For a non-negative random integer, the % 2 * 2 - 1 part gives +1 or -1,
                        // so each axis gets a random sign times a magnitude from zigzagRange.
                        float flag1 = (Helper.GetIRandom() % 2 * 2 - 1) * m_rule.zigzagRange.GetRandom();
                        float flag2 = (Helper.GetIRandom() % 2 * 2 - 1) * m_rule.zigzagRange.GetRandom();
                        float flag3 = (Helper.GetIRandom() % 2 * 2 - 1) * m_rule.zigzagRange.GetRandom();
                        
                        // The offset is scaled by the taper, so a fixed end's outermost joint ends
                        // up with no offset.
                        this.m_param[i].zigzagOffset[j]   = (new Vector3(flag1, flag2, flag3)) * zigParam;
                        if (m_rule.isZigzagMove){
                            this.m_param[i].zigzagMoveLevel[j]= Quaternion.Euler(Helper.GetDegreeRandom(), Helper.GetDegreeRandom(), 0) * Vector3.forward * m_rule.zigzagMoveLevel.GetRandom();
                        }
                        float width = m_rule.widthRange.GetRandom();
                        this.m_primLine.SetWidth(i, j, width);
                        
                        int rndUv = Helper.GetIRandom() % m_rule.UV.Length;
    				    this.m_primLine.SetUV(i, j, new Vector2(m_rule.UV[rndUv].calcX + m_rule.UV[rndUv].calcWidth * j / (m_jointCount - 1), m_rule.UV[rndUv].calcY));
    				    this.m_primLine.SetVWidth(i, j, m_rule.UV[rndUv].calcHeight);
                        
                        if (m_flashFlg)    // フラッシュあり.
                        {
                            this.m_primLineFlash.SetWidth(i, j, width * m_rule.flashWidthScale);
                        
                            this.m_primLineFlash.SetUV(i, j, new Vector2(m_rule.UV[rndUv].calcX + m_rule.UV[rndUv].calcWidth * j / (m_jointCount - 1), m_rule.UV[rndUv].calcY));
                            this.m_primLineFlash.SetVWidth(i, j, m_rule.UV[rndUv].calcHeight);
		                }
                    }
                }
            }

            // Makes the first Update push positions, and restarts progress at 0 with this rule's
            // timing.
            m_changeVertices = true;
			this.m_frameCount = 0.0f;
			this.m_frameCountMax = m_rule.updateFrameTiming;
			m_primLine.enabled = true;
            if (m_flashFlg)
                m_primLineFlash.enabled = true;
			// Set last, after every joint has its random state.
			this.m_isAlive = true;
		}
		return(true);
    }

    /*-------------------------------------------------------------------------*/
	/// <summary>
	/// 更新
	/// </summary>
	/*-------------------------------------------------------------------------*/
    public void Update()
    {
        if(this.IsAlive()==false)
        {	return;
		}
        // Time step that scales zigzag drift and UV scroll for this frame.
        float rateDelta = EffectHelper.GetRateDelta(1.0f);

        float rate = m_frameCount;
        float alpha = 1.0f;
        // With fading on, alpha stays 1 until progress reaches 0.5 and then falls linearly to 0 at
        // 1; for example, progress 0.75 gives alpha 0.5.
        if (m_isFadeout) {
            alpha = Mathf.Clamp((1.0f - rate) * 2.0f, 0.0f, 1.0f);
        }

        for(int lightningLoop = 0; lightningLoop < m_lightningCount; ++lightningLoop)
        {
            Vector3 pos;
            Color c;

            // Lines with zero scroll speed skip the UV read-back and write below.
            bool scrollFlag = (m_param[lightningLoop].scrollUVSpeed != 0.0f);

            for (int jointLoop = 0; jointLoop < m_jointCount; ++jointLoop) {
                // Joints are evenly spaced, with t going from 0 at the first joint to 1 at the
                // last.
                pos = Vector3.Lerp(m_startPoint, m_endPoint, (float)(jointLoop) / (float)(m_jointCount - 1));
                // Color is sampled at the same t, and its alpha is then multiplied by the fade.
                c = m_param[lightningLoop].color.GetReverseLerp((float)(jointLoop) / (float)(m_jointCount - 1));
                c.a = c.a * alpha;

                if (m_isZigzagMove) {
                    // The drift accumulates into the stored offset, so displacement keeps growing
                    // over the effect's lifetime.
                    m_param[lightningLoop].zigzagOffset[jointLoop] += (m_param[lightningLoop].zigzagMoveLevel[jointLoop] * rateDelta);
                    m_changeVertices = true;
                }

                if (m_changeVertices) {
                    // Positions are pushed only when something changed, but colors are pushed
                    // every frame so the fade always applies.
                    m_primLine.SetPos(lightningLoop, jointLoop, (pos + m_param[lightningLoop].zigzagOffset[jointLoop]));
                }
                m_primLine.SetColor(lightningLoop, jointLoop, c);

                if (m_flashFlg) {
                    c = m_param[lightningLoop].flashColor.GetReverseLerp((float)(jointLoop) / (float)(m_jointCount - 1));
                    c.a = c.a * alpha;
                    if (m_changeVertices) {
                        // The flash takes exactly the same positions as the main line.
                        m_primLineFlash.SetPos(lightningLoop, jointLoop, (pos + m_param[lightningLoop].zigzagOffset[jointLoop]));
                    }
                    m_primLineFlash.SetColor(lightningLoop, jointLoop, c);
                }

                if (scrollFlag) {
                    Vector2 tmpUV;
                    // UV is read back from the main builder and shifted, and the flash receives
                    // that same value, keeping both scrolls in step.
                    m_primLine.GetUV(lightningLoop, jointLoop, out tmpUV);
                    tmpUV.x -= m_param[lightningLoop].scrollUVSpeed * rateDelta;
                    m_primLine.SetUV(lightningLoop, jointLoop, tmpUV);

                    if (m_flashFlg) {
                        m_primLineFlash.SetUV(lightningLoop, jointLoop, tmpUV);
                    }
                }

            }   // JointLoop
        }

        // Cleared only after every joint of every line has been pushed.
        m_changeVertices = false;
        // The builders' own Update runs after all setters for the frame.
        m_primLine.Update();
        if (m_flashFlg)
            m_primLineFlash.Update();

        // Progress advances by a delta derived from updateFrameTiming.
        m_frameCount += EffectHelper.GetRateDelta(m_frameCountMax);

        // Kill runs on the first frame past 1, right after the frame in which a fading effect
        // reaches zero alpha.
        if (m_frameCount > 1.0f)
        {   Kill();
		}
    }
}
