/*
 * Runs a fixed pool of flat square ripples that change size around the points where they were
 * spawned. Construct reserves one mesh buffer per renderer, sized for m_rippleCount quads, and
 * sets their triangle indices once. SetRule and SetPos must be called before Request, which fills
 * free pool slots with a random radius, lifetime, color and UV and uploads the UVs. Update then
 * ages each live slot every frame and rewrites its corners and faded color in every buffer. It
 * calls Kill once no slot is still alive, and Dest removes the buffers.
 */
using UnityEngine;

public class EffectBaseRippleBuilder : EffectBuilderBase
{
    /// <summary>
    /// m_rippleCount fixes the slot count for the builder's lifetime, because Construct sizes every
    /// array from it.
    /// </summary>
    [System.Serializable]
    public class InitParam : InitParamBase
    {
		public int				m_rippleCount	= 0;

        public InitParam(int rippleCount) { m_rippleCount = rippleCount; }
    }

	/// <summary>
	/// Request samples each RangeF once per ripple and picks one uv entry and one color entry at
	/// random, so both arrays must be non-empty for its modulo pick.
	/// </summary>
	[System.Serializable]
	public class Rule
	{
        public EffectHelper.MOVE_TYPE   moveType;
        /// <summary>
        /// A fraction of the pool per Request: Request multiplies it by m_rippleCount, so 0.25 with
        /// eight slots asks for two ripples.
        /// </summary>
        public float        			birthRate;
        public RangeF       			birthRadius;
        public RangeF       			deadRadius;
		public RangeF					lifeSpanSec;
		public UVRect[]					uv;
			
		public ColorSet[]				color;

		public bool						fadeInFlg;

		public Rule() {}
	}

	/// <summary>
	/// One pool slot; a lifeSpanRate above zero marks it as in use, and Request only refills slots
	/// at or below zero.
	/// </summary>
	public struct Param
	{//<	パーティクルパラメータ.
		public Vector3	centerPos;			//!< 発生座標.
		
		public float	lifeSpanRate;		//!< 生存割合(1..100%生存 0..消滅) .
		public float	lifeSpanSec;		//!< 生存秒数.

		public float	birthRadius;		//!< 発生半径.
		public float	deadRadius;			//!< 消滅半径(birthRadius より小さくする).
		
		public ColorSet	color;				//!< 色.
	}

	protected EffectMeshRenderer[]			m_effectRenderer	= null;			// 描画担当商品.
	protected EffectMeshRenderer.MeshBuffer[]	m_meshBuffer	= null;			// 描画用メッシュ.

    /// <summary>
    /// Request assigns this only when at least one ripple spawns, and Update calls it only for live
    /// slots, so it is always set before it is used.
    /// </summary>
    protected EffectHelper.GetRateRoutine getRate				= null;

    protected Param[]						m_param;								// 実体制御用のパラメータ.

	protected int							m_rippleCount		= 0;				// リップル数.

	protected Rule							m_rule;									//!< 演算ルール.
	
	protected Vector3						m_pos;
	
	public EffectBaseRippleBuilder()
	{
	}

	/// <summary>
	/// インスタンス初期化.
	/// </summary>
	/// <returns>初期化が成功した場合は <c>true</c>, それ以外の場合は <c>false</c>.</returns>
	/// <param name="effectRenderer">対象のレンダラー.</param>
	/// <param name="initParam">初期化用のパラメータ.</param>
	public bool Construct(EffectMeshRenderer effectRenderer, InitParam initParam)
	{
		if (effectRenderer == null)
		{ return false; }

        return Construct(new EffectMeshRenderer[] { effectRenderer }, initParam);
	}

    public bool Construct(EffectMeshRenderer[] effectRenderer, InitParam initParam)
    {
        if (effectRenderer == null)
        { return false; }

        InitParam _initParam = (InitParam)initParam;
        m_rippleCount = _initParam.m_rippleCount;

        m_effectRenderer = effectRenderer;
        m_meshBuffer = new EffectMeshRenderer.MeshBuffer[m_effectRenderer.Length];

        for (int i = 0; i < m_effectRenderer.Length; ++i)
        {
            // Each ripple is one quad with four vertices and six indices, so a pool of 8 reserves
            // 32 vertices and 48 indices.
            m_meshBuffer[i] = m_effectRenderer[i].AddBuffer(m_rippleCount * 4, m_rippleCount * 6);
        }

        //  パーティクルパラメータ初期化
        m_param = new Param[m_rippleCount];

        //	一括Ver.以外でないと正常に描画してくれない.
        for (int i = 0; i < m_effectRenderer.Length; ++i)
        {
            for (int p = 0; p < m_rippleCount; ++p)
            {
                m_param[p] = new Param();
                // Quad p draws triangles (4p, 4p+2, 4p+1) and (4p+1, 4p+2, 4p+3); for p = 1 that
                // is 4,6,5 and 5,6,7, splitting the square along the diagonal between its second
                // and third corners in the order Update writes them.
                m_meshBuffer[i].triIndices[p * 6] = p * 4;
                m_meshBuffer[i].triIndices[p * 6 + 1] = p * 4 + 2;
                m_meshBuffer[i].triIndices[p * 6 + 2] = p * 4 + 1;

                m_meshBuffer[i].triIndices[p * 6 + 3] = m_meshBuffer[i].triIndices[p * 6 + 2];
                m_meshBuffer[i].triIndices[p * 6 + 4] = m_meshBuffer[i].triIndices[p * 6 + 1];
                m_meshBuffer[i].triIndices[p * 6 + 5] = m_meshBuffer[i].triIndices[p * 6 + 1] + 1;
            }
        }
        for (int i = 0; i < m_effectRenderer.Length; ++i)
        {
            // Indices never change after this, so they are uploaded once here; Request and Update
            // only push UVs, vertices and colors.
            m_meshBuffer[i].UpdateTriIndices();
        }

        return true;
    }

	/// <summary>
	/// インスタンス破棄.
	/// </summary>
	public void Dest()
	{
		// The loop takes m_effectRenderer.Length as the buffer count, so Construct must have
		// succeeded.
		for (int i = 0; i < m_effectRenderer.Length; ++i)
		{ m_meshBuffer[i].Remove(); }
	}
	
	/// <summary>
	/// 表示設定.
	/// </summary>
	/// <param name="rule"></param>
	public void SetRule(Rule rule)
	{
		m_rule = rule;
	}
    public void SetPos(Vector3 pos) { m_pos = pos; }

    public override bool Kill()
    {
        if (!IsAlive())
        { return false; }

        // Zeroing every rate frees all slots for a later Request; when the builder is already
        // dead, Kill returns false and changes nothing.
        for (int i = 0; i < m_rippleCount; ++i)
        { m_param[i].lifeSpanRate = 0.0f; }

        for (int i = 0; i < m_effectRenderer.Length; ++i)
        {
            // メッシュバッファを縮小.
            m_meshBuffer[i].Minimize();
            m_meshBuffer[i].enabled = false;
        }

        base.Kill();
        return true;
    }

    public override bool Request()
    {
        // A total below one becomes a chance: 0.05 with 8 slots gives 0.4, so one ripple spawns
        // when the draw in [0,1] falls below 0.4. A total of one or more is truncated, so 2.7
        // gives 2.
        float birthRate = m_rule.birthRate * m_rippleCount;

        int birthRippleNum;

        if (birthRate < 1.0f)
        {
            if (birthRate > Helper.GetFRandom(0.0f, 1.0f))
            {
                birthRippleNum = 1;
            }
            else
            {
                birthRippleNum = 0;
            }
        }else
        {
            birthRippleNum = (int)birthRate;
        }

        if (birthRippleNum < 1)
        {
            // With nothing to spawn, the builder still reports alive, so Update keeps running and
            // calls Kill if no older ripple is left.
            m_isAlive = true;
            return true;
        }

        getRate = EffectHelper.Get_GetRateRoutine(m_rule.moveType, false);

        for (int i = 0; i < m_rippleCount; ++i)
		{
            // Only free slots are filled, so a full pool starts fewer ripples than requested and
            // the rest are dropped.
            if(m_param[i].lifeSpanRate > 0.0f)
            {
                continue;
            }

			// The position is copied from the last SetPos when the ripple spawns, so a later
			// SetPos does not move ripples already running.
			m_param[i].centerPos		= m_pos;
			m_param[i].lifeSpanRate	= 1.0f;
            m_param[i].lifeSpanSec	= m_rule.lifeSpanSec.GetRandom();
			m_param[i].birthRadius	= m_rule.birthRadius.GetRandom();
            m_param[i].deadRadius	= m_rule.deadRadius.GetRandom();
            m_param[i].color        = m_rule.color[Helper.GetIRandom() % m_rule.color.Length];

            int j = i * 4;

            //  リップルのUV
            UVRect ripleUV = m_rule.uv[Helper.GetIRandom() % m_rule.uv.Length];

            for (int k = 0; k < m_effectRenderer.Length; ++k)
			{
                // UV corners (x,y), (x+w,y), (x,y+h) and (x+w,y+h) line up with the corners
                // (-r,-r), (r,-r), (-r,r) and (r,r) that Update writes.
                m_meshBuffer[k].UVs[j] = new Vector2(ripleUV.calcX, ripleUV.calcY);
                m_meshBuffer[k].UVs[j + 1] = new Vector2(ripleUV.calcX + ripleUV.calcWidth, ripleUV.calcY);
                m_meshBuffer[k].UVs[j + 2] = new Vector2(ripleUV.calcX, ripleUV.calcY + ripleUV.calcHeight);
                m_meshBuffer[k].UVs[j + 3] = new Vector2(ripleUV.calcX + ripleUV.calcWidth, ripleUV.calcY + ripleUV.calcHeight);

                m_meshBuffer[k].enabled = true;
            }
            m_isAlive = true;

            birthRippleNum--;
            if (birthRippleNum <= 0)
            {
                break;
            }
        }

        for (int i = 0; i < m_effectRenderer.Length; ++i)
        {
            // UVs are uploaded once, after every new ripple in this Request has been written.
            m_meshBuffer[i].UpdateUVs();
        }

        return true;
	}

    public void Update()
    {
        if (!IsAlive())
        { return; }

		//	パーティクル数分ループ.
        int aliveParamNum = 0;
        int totalParamNum = 0;
		for (int i = 0; i < m_rippleCount; ++i)
		{
            if (m_param[i].lifeSpanRate <= 0.0f)
            { continue; }

            int verOffset = i * 4;

			//	経過割合を求める.
			m_param[i].lifeSpanRate -= EffectHelper.GetRateDelta(m_param[i].lifeSpanSec);
			// After this frame's step from GetRateDelta is subtracted, lifeSpanRate falls from 1
			// toward 0, and getRate turns it into the factor for the radius.
			float rate		= getRate(m_param[i].lifeSpanRate);

			if(m_param[i].lifeSpanRate <= 0.0f)
			{
                // A ripple that ends this frame collapses to the origin with clear color and still
                // counts toward totalParamNum, so that change is uploaded.
                for (int j = 0; j < m_effectRenderer.Length; ++j)
                {
                    m_meshBuffer[j].vertices[verOffset] = m_meshBuffer[j].vertices[verOffset + 1] = m_meshBuffer[j].vertices[verOffset + 2] = m_meshBuffer[j].vertices[verOffset + 3] = Vector3.zero;
                    m_meshBuffer[j].colors[verOffset] = m_meshBuffer[j].colors[verOffset + 1] = m_meshBuffer[j].colors[verOffset + 2] = m_meshBuffer[j].colors[verOffset + 3] = Color.clear;
                }
                totalParamNum++;
                continue;
			}

            // The radius equals deadRadius at rate 0 and birthRadius at rate 1; with deadRadius 1,
            // birthRadius 3 and rate 0.5 the half-width is 2.
            float cRadius  = Mathf.Lerp(m_param[i].deadRadius, m_param[i].birthRadius, rate);

			//	アルファ計算.
			Color col	= m_param[i].color.GetReverseLerp(m_param[i].lifeSpanRate);
			// With fadeInFlg, alpha rises over the first fifth of life (0.9 gives (1-0.9)/0.2 =
			// 0.5), holds, then falls over the last quarter (0.1 gives 0.4); without the flag only
			// the fall applies.
			if (m_rule.fadeInFlg)
			{
				//	フェードイン.
				if (m_param[i].lifeSpanRate > 0.8f)
				{
					//	0.8～1.0の間はいきなり透明化.
					col.a *= ((1.0f - m_param[i].lifeSpanRate) / (1.0f - 0.8f));
				}
				else
				{
					col.a *= Mathf.Clamp(m_param[i].lifeSpanRate * 4.0f, 0.0f, 1.0f);
				}
			}
			else
			{
				col.a *= Mathf.Clamp(m_param[i].lifeSpanRate * 4.0f, 0.0f, 1.0f);
			}
            for (int j = 0; j < m_effectRenderer.Length; ++j)
            {
                // The corners lie in the XZ plane around the spawn point, so each ripple is a flat
                // square facing up or down.
                m_meshBuffer[j].vertices[verOffset] = m_param[i].centerPos + new Vector3(-cRadius, 0.0f, -cRadius);
                m_meshBuffer[j].vertices[verOffset + 1] = m_param[i].centerPos + new Vector3(cRadius, 0.0f, -cRadius);
                m_meshBuffer[j].vertices[verOffset + 2] = m_param[i].centerPos + new Vector3(-cRadius, 0.0f, cRadius);
                m_meshBuffer[j].vertices[verOffset + 3] = m_param[i].centerPos + new Vector3(cRadius, 0.0f, cRadius);
                m_meshBuffer[j].colors[verOffset] = col;
                m_meshBuffer[j].colors[verOffset + 1] = col;
                m_meshBuffer[j].colors[verOffset + 2] = col;
                m_meshBuffer[j].colors[verOffset + 3] = col;
            }
            aliveParamNum++;
            totalParamNum++;
        }

        //  書き換え命令.
        if (totalParamNum > 0)
        {
            // The upload is skipped only when no slot was live at the start of this frame.
            for (int i = 0; i < m_effectRenderer.Length; ++i)
            {
                m_meshBuffer[i].UpdateVertices();
                m_meshBuffer[i].UpdateColors();
            }
        }
        if (aliveParamNum <= 0)
        {
            // Kill runs once the last ripple has expired, shrinking and disabling every buffer.
            Kill();
            return;
        }
    }

}
