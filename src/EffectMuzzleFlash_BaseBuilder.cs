/*
 * Builds one muzzle flash: a fan of crossed blade quads along a shared forward axis, plus an
 * optional disk quad and ring quad. Construct fixes the blade count, whether the two extra quads
 * exist and the easing curve, then reserves one mesh buffer per renderer and writes fixed triangle
 * indices. After SetRule, SetPos and SetRot, Request starts a flash only when none is alive,
 * sampling its size, lifetime and color and writing UVs. Update rebuilds every quad from the
 * remaining life each frame, shrinking and fading it, and kills the builder once life falls below
 * zero.
 */
using UnityEngine;

public class EffectMuzzleFlash_BaseBuilder : EffectBuilderBase
{
   	[System.Serializable]
    public class InitParam : InitParamBase
    {
        /// <summary>
        /// Construct replaces an m_overlapCount at or below zero with 2, and m_moveType selects the
        /// curve that shapes blade size over the flash's life.
        /// </summary>
        public int						m_overlapCount		= 0;
        public bool                     m_usePartition      = true;
        public EffectHelper.MOVE_TYPE   m_moveType          = EffectHelper.MOVE_TYPE.DECELERATION;

        public InitParam(int overlapCount) { m_overlapCount = overlapCount; m_usePartition = true; m_moveType = EffectHelper.MOVE_TYPE.DECELERATION; }
        public InitParam(int overlapCount, bool usePartition) { m_overlapCount = overlapCount; m_usePartition = usePartition; m_moveType = EffectHelper.MOVE_TYPE.DECELERATION; }
        public InitParam(int overlapCount, bool usePartition, EffectHelper.MOVE_TYPE moveType) { m_overlapCount = overlapCount; m_usePartition = usePartition; m_moveType = moveType; }
    }

    /// <summary>
    /// Request samples each range once per flash and picks one UV entry and one color entry at
    /// random, so both arrays must be non-empty; partitionUV and ringUV are read only when the
    /// extra quads are enabled.
    /// </summary>
    [System.Serializable]
	public class Rule
	{
		public RangeF					widthRange;
		public RangeF					lengthRange;
		public RangeF					lifeSpanSec;
        public UVRect[]					UV;
        public UVRect                   partitionUV;
        public UVRect                   ringUV;
		
		public ColorSet[]				color;
	
		public Rule() {}
	}

	/// <summary>
	/// State of the single flash; pos and rot are snapshots taken in Request.
	/// </summary>
	public struct Param
	{
		public Vector3		pos;
		public Quaternion	rot;
		
		public float		width;
		public float		length;
		public float		lifeSpanRate;
		public float		lifeSpanSec;

		public ColorSet		color;
	}

    /// <summary>
    /// The disk and the ring are one quad each, placed after the blades: blades at 0..overlap-1,
    /// the disk at overlap, the ring at overlap+1.
    /// </summary>
    protected const int PARTITION_COUNT = 1;
    protected const int RING_COUNT      = 1;

	protected EffectMeshRenderer[]			m_effectRenderer	= null;			// 描画担当商品.
	protected EffectMeshRenderer.MeshBuffer[]	m_meshBuffer	= null;			// 描画用メッシュ.
	protected Param							m_param;							// 実体制御用のパラメータ.

	protected int							m_overlapCount		= 0;				// 重なり(＝一つのフレアを構成する三角形ポリゴンの数)

    protected bool                          m_usePartition      = false;

    protected EffectHelper.GetRateRoutine 	getRate				= null;

	protected Rule							m_rule;									//!< 演算ルール.
	
	protected Vector3						m_pos;
	/// <summary>
	/// Euler angles in degrees, turned into a rotation only when Request runs.
	/// </summary>
	protected Vector3						m_rot;

	public EffectMuzzleFlash_BaseBuilder()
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
        m_overlapCount = _initParam.m_overlapCount;
        m_usePartition = _initParam.m_usePartition;
        // The easing curve is chosen once here and kept for every flash this builder plays.
        getRate = EffectHelper.Get_GetRateRoutine(_initParam.m_moveType, false);

        // 使用するメッシュの重なりを定義.
        if (m_overlapCount <= 0)
        { m_overlapCount = 2; }

        m_effectRenderer = effectRenderer;
        m_meshBuffer = new EffectMeshRenderer.MeshBuffer[m_effectRenderer.Length];

        // With the extra quads enabled, two more quads are reserved, so overlap 3 gives 5 quads,
        // 20 vertices and 30 indices.
        for (int i = 0; i < m_effectRenderer.Length; ++i)
        {
            // メッシュ取得の確保... plusOne は、土台になる部分の分.
            if (m_usePartition)
            { m_meshBuffer[i] = m_effectRenderer[i].AddBuffer(4 * (m_overlapCount + PARTITION_COUNT + RING_COUNT), 6 * (m_overlapCount + PARTITION_COUNT + RING_COUNT)); }
            else
            { m_meshBuffer[i] = m_effectRenderer[i].AddBuffer(4 * m_overlapCount, 6 * m_overlapCount); }
        }

        m_param = new Param();

        //	一括Ver.以外でないと正常に描画してくれない.
        for (int i = 0; i < m_effectRenderer.Length; ++i)
        {
            // UV の上下が逆になっているため、適切な角度で表示をするため、 UV の入力位置を.
            int triVertNum;

            if (m_usePartition)
            { triVertNum = m_overlapCount + PARTITION_COUNT + RING_COUNT; }
            else
            { triVertNum = m_overlapCount; }

            for (int tri = 0; tri < triVertNum; ++tri)
            {
                // Each quad is split into triangles (4t, 4t+2, 4t+1) and (4t+1, 4t+2, 4t+3), which
                // fits the corner order Update writes.
                m_meshBuffer[i].triIndices[tri * 6]     = tri * 4;
                m_meshBuffer[i].triIndices[tri * 6 + 1] = tri * 4 + 2;
                m_meshBuffer[i].triIndices[tri * 6 + 2] = tri * 4 + 1;

                m_meshBuffer[i].triIndices[tri * 6 + 3] = m_meshBuffer[i].triIndices[tri * 6 + 2];
                m_meshBuffer[i].triIndices[tri * 6 + 4] = m_meshBuffer[i].triIndices[tri * 6 + 1];
                m_meshBuffer[i].triIndices[tri * 6 + 5] = m_meshBuffer[i].triIndices[tri * 6 + 1] + 1;
            }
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
    public void SetRot(Vector3 rot) { m_rot = rot; }

    public override bool Kill()
    {
        if (!IsAlive())
        { return false; }

        // Kill leaves life at zero, and it returns false without changing anything when no flash
        // is alive.
        m_param.lifeSpanRate = 0.0f;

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
		// Only one flash can play at a time; a Request while one is alive returns false and
		// changes nothing.
		if (IsAlive())
		{ return false; }

		m_param.pos			= m_pos;
		// Position and rotation are captured here, so SetPos and SetRot only affect the next
		// flash.
		m_param.rot			= Quaternion.Euler(m_rot);
		m_param.lifeSpanRate= 1.0f;
		m_param.lifeSpanSec	= m_rule.lifeSpanSec.GetRandom();
		m_param.width		= m_rule.widthRange.GetRandom();
        m_param.length		= m_rule.lengthRange.GetRandom();
        // 色情報.
        m_param.color       = m_rule.color[Helper.GetIRandom() % m_rule.color.Length];


        //  各 UI の UV 処理
        UVRect flareUV = m_rule.UV[Helper.GetIRandom() % m_rule.UV.Length];
        // Every blade shares this one randomly picked flare UV rectangle.
        Vector2 uv00    = new Vector2(flareUV.calcX, flareUV.calcY);
        Vector2 uv10    = new Vector2(flareUV.calcX + flareUV.calcWidth, flareUV.calcY);
        Vector2 uv01    = new Vector2(flareUV.calcX, flareUV.calcY + flareUV.calcHeight);
        Vector2 uv11    = new Vector2(flareUV.calcX + flareUV.calcWidth, flareUV.calcY + flareUV.calcHeight);

        // When the extra quads are off, these stay zero and are never written, because the loops
        // that use them run only under m_usePartition.
        Vector2 partition_uv00   = Vector2.zero;
        Vector2 partition_uv10   = Vector2.zero;
        Vector2 partition_uv01   = Vector2.zero;
        Vector2 partition_uv11   = Vector2.zero;

        Vector2 ring_uv00 = Vector2.zero;
        Vector2 ring_uv10 = Vector2.zero;
        Vector2 ring_uv01 = Vector2.zero;
        Vector2 ring_uv11 = Vector2.zero;

        if(m_usePartition)
        {
            //	中心の円.
            partition_uv00   = new Vector2(m_rule.partitionUV.calcX, m_rule.partitionUV.calcY);
            partition_uv10   = new Vector2(m_rule.partitionUV.calcX + m_rule.partitionUV.calcWidth, m_rule.partitionUV.calcY);
            partition_uv01   = new Vector2(m_rule.partitionUV.calcX, m_rule.partitionUV.calcY + m_rule.partitionUV.calcHeight);
            partition_uv11   = new Vector2(m_rule.partitionUV.calcX + m_rule.partitionUV.calcWidth, m_rule.partitionUV.calcY + m_rule.partitionUV.calcHeight);
            //	リング.
            ring_uv00 = new Vector2(m_rule.ringUV.calcX, m_rule.ringUV.calcY);
            ring_uv10 = new Vector2(m_rule.ringUV.calcX + m_rule.ringUV.calcWidth, m_rule.ringUV.calcY);
            ring_uv01 = new Vector2(m_rule.ringUV.calcX, m_rule.ringUV.calcY + m_rule.ringUV.calcHeight);
            ring_uv11 = new Vector2(m_rule.ringUV.calcX + m_rule.ringUV.calcWidth, m_rule.ringUV.calcY + m_rule.ringUV.calcHeight);
        }


        for (int i = 0; i < m_effectRenderer.Length; ++i)
		{
			for (int j = 0; j < m_overlapCount; ++j)
			{
				int k = j * 4;
                m_meshBuffer[i].UVs[k]     = uv00;
                m_meshBuffer[i].UVs[k + 1] = uv10; ;
                m_meshBuffer[i].UVs[k + 2] = uv01; ;
                m_meshBuffer[i].UVs[k + 3] = uv11; ;
            }

            if (m_usePartition)
            {
                //  中央を塗りつぶす部分.
                for (int j = m_overlapCount; j < (m_overlapCount + PARTITION_COUNT); ++j)
                {
                    int k = j * 4;
                    m_meshBuffer[i].UVs[k] = partition_uv00;
                    m_meshBuffer[i].UVs[k + 1] = partition_uv10; ;
                    m_meshBuffer[i].UVs[k + 2] = partition_uv01; ;
                    m_meshBuffer[i].UVs[k + 3] = partition_uv11; ;
                }
                //  中央のリングの部分.
                for (int j = (m_overlapCount + PARTITION_COUNT); j < (m_overlapCount + PARTITION_COUNT + RING_COUNT); ++j)
                {
                    int k = j * 4;
                    m_meshBuffer[i].UVs[k] = ring_uv00;
                    m_meshBuffer[i].UVs[k + 1] = ring_uv10; ;
                    m_meshBuffer[i].UVs[k + 2] = ring_uv01; ;
                    m_meshBuffer[i].UVs[k + 3] = ring_uv11; ;
                }
            }

            m_meshBuffer[i].enabled = true;
            m_meshBuffer[i].UpdateUVs();
        }

        m_isAlive = true;
        return true;
	}

    public void Update()
    {
        if (!IsAlive())
        { return; }

        // lifeDelta is computed up front but subtracted at the end, so each frame draws with the
        // life value from before its own step; the first frame draws at 1.0.
        float lifeDelta = EffectHelper.GetRateDelta(m_param.lifeSpanSec);

        // Blade size is scaled by one minus the eased value: if getRate returns 0.25, a width of
        // 0.4 draws as 0.3.
        float	rate        = getRate(m_param.lifeSpanRate);
        float	revRate     = (1 - rate);
        float	width       = revRate * m_param.width;     // 幅は時間経過で、（０に近く）小さくなるように.
        float	length      = revRate * m_param.length;    // 長さは時間経過で、（０に近く）小さくなるように.

        // Update kills the flash on the first call that finds life below zero, after the previous
        // frame's step, and draws nothing on that call.
        if (m_param.lifeSpanRate < 0.0f)
        {
            Kill();
            m_param.lifeSpanRate -= lifeDelta;
            return;
        }

        float    rotDegOffset;
        Quaternion   rotate;

        // The blades are spread over 180 degrees because each blade is symmetric about its own
        // axis; 2 blades sit at 0 and 90 degrees, 3 at 0, 60 and 120.
        rotDegOffset = 180.0f / ((float)m_overlapCount);

        Color   color   = m_param.color.GetReverseLerp(m_param.lifeSpanRate);
        // Alpha keeps the color's own value until a third of life remains, then falls linearly: a
        // life of 0.2 gives 0.6.
        color.a *= Mathf.Clamp(m_param.lifeSpanRate * 3.0f, 0.0f, 1.0f);

        //	三角ポリゴン構成する頂点ポジションを計算.
        Vector3 vert00 = new Vector3(0.0f,  width,   length);
        Vector3 vert10 = new Vector3(0.0f,  width,   0.0f);
        Vector3 vert01 = new Vector3(0.0f, -width,   length);
        Vector3 vert11 = new Vector3(0.0f, -width,  0.0f);
        for (int i = 0; i < m_overlapCount; ++i)
        {
            // The roll about local Z is applied before the flash rotation, which turns each blade
            // around the forward axis.
            rotate = m_param.rot * Quaternion.Euler(0, 0, rotDegOffset * i);

            //  回転を考慮した、ワールド座標系の現在位置を求める
            int k = i * 4;
            Vector3 worldVert00 = rotate * vert00 + m_param.pos;
            Vector3 worldVert10 = rotate * vert10 + m_param.pos;
            Vector3 worldVert01 = rotate * vert01 + m_param.pos;
            Vector3 worldVert11 = rotate * vert11 + m_param.pos;

            for (int j = 0; j < m_effectRenderer.Length; ++j)
            {
                m_meshBuffer[j].vertices[k]     = worldVert00;
                m_meshBuffer[j].vertices[k + 1] = worldVert10;
                m_meshBuffer[j].vertices[k + 2] = worldVert01;
                m_meshBuffer[j].vertices[k + 3] = worldVert11;

                m_meshBuffer[j].colors[k]       = color;
                m_meshBuffer[j].colors[k + 1]   = color;
                m_meshBuffer[j].colors[k + 2]   = color;
                m_meshBuffer[j].colors[k + 3]   = color;
            }
        }

        if (m_usePartition)
        {
            //  スケールによる表示の対応ではなく、頂点座標を変える形で対処
            float partitionSize     = width * 0.75f;
            // The disk's half-size follows the shrinking blade width; a width of 0.4 gives a
            // square from -0.3 to 0.3 in the local XY plane, facing along the forward axis.
            vert00 = new Vector3(partitionSize, partitionSize,  0.0f);
            vert10 = new Vector3(-partitionSize, partitionSize,  0.0f);
            vert01 = new Vector3(partitionSize, -partitionSize,  0.0f);
            vert11 = new Vector3(-partitionSize, -partitionSize,  0.0f);

            for (int i = m_overlapCount; i < (m_overlapCount + PARTITION_COUNT); ++i)
            {
                // The disk sits a fifth of the current blade length down the forward axis, so a
                // length of 1 places it 0.2 ahead of pos.
                float    forwardLength   = length / 5.0f;
                Vector3 forwardOffset   = m_param.rot * (Vector3.forward * forwardLength);

                int k = i * 4;
                Vector3 worldVert00 = m_param.rot * vert00 + forwardOffset + m_param.pos;
                Vector3 worldVert10 = m_param.rot * vert10 + forwardOffset + m_param.pos;
                Vector3 worldVert01 = m_param.rot * vert01 + forwardOffset + m_param.pos;
                Vector3 worldVert11 = m_param.rot * vert11 + forwardOffset + m_param.pos;
                for (int j = 0; j < m_effectRenderer.Length; ++j)
                {
                    m_meshBuffer[j].vertices[k] = worldVert00;
                    m_meshBuffer[j].vertices[k + 1] = worldVert10;
                    m_meshBuffer[j].vertices[k + 2] = worldVert01;
                    m_meshBuffer[j].vertices[k + 3] = worldVert11;

                    m_meshBuffer[j].colors[k] = color;
                    m_meshBuffer[j].colors[k + 1] = color;
                    m_meshBuffer[j].colors[k + 2] = color;
                    m_meshBuffer[j].colors[k + 3] = color;
                }
            }

            //  リングの表示.
            color           = Color.Lerp(color, Color.white, 0.5f);
            // The ring blends the flash color halfway toward white and replaces its alpha rather
            // than scaling it: 0.5 above a life of about 0.583, zero at 0.25 or below, and 0.375
            // at 0.5.
            color.a         = Mathf.Clamp((m_param.lifeSpanRate - 0.25f) * 3.0f, 0.0f, 1.0f) * 0.5f; ;

            for (int i = (m_overlapCount + PARTITION_COUNT); i < (m_overlapCount + PARTITION_COUNT + RING_COUNT); ++i)
            {

                int k = i * 4;
                // The ring reuses the disk corners at twice their size, a half-size of 1.5 times
                // the width, centered on pos with no forward offset.
                Vector3 worldVert00 = m_param.rot * vert00 * 2.0f + m_param.pos;
                Vector3 worldVert10 = m_param.rot * vert10 * 2.0f + m_param.pos;
                Vector3 worldVert01 = m_param.rot * vert01 * 2.0f + m_param.pos;
                Vector3 worldVert11 = m_param.rot * vert11 * 2.0f + m_param.pos;
                for (int j = 0; j < m_effectRenderer.Length; ++j)
                {
                    m_meshBuffer[j].vertices[k]     = worldVert00;
                    m_meshBuffer[j].vertices[k + 1] = worldVert10;
                    m_meshBuffer[j].vertices[k + 2] = worldVert01;
                    m_meshBuffer[j].vertices[k + 3] = worldVert11;

                    m_meshBuffer[j].colors[k]       = color;
                    m_meshBuffer[j].colors[k + 1]   = color;
                    m_meshBuffer[j].colors[k + 2]   = color;
                    m_meshBuffer[j].colors[k + 3]   = color;
                }
            }
        }

        //	書き換え命令.
        for (int i = 0; i < m_effectRenderer.Length; ++i)
        {
            // Vertices and colors of every quad are uploaded each frame, because all of them were
            // rebuilt above.
            m_meshBuffer[i].UpdateVertices();
            m_meshBuffer[i].UpdateColors();
        }

        //	寿命の調整.
		m_param.lifeSpanRate -= lifeDelta;
    }

}
