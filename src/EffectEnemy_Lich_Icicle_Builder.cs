/*
 * Builds a volley of icicle darts from quad meshes plus smoke and sparkle particles, and moves
 * them from a shared start point to a shared end point. Construct allocates one mesh buffer per
 * icicle renderer and two particle builders. SetRule, SetStartPos and SetEndPos must come before
 * Request. The first Request places each dart's launch point and writes colors and UVs, and Update
 * then grows the darts in place. A second Request starts the departure, after which Update moves
 * the darts toward the end and emits particles each frame. Update calls Kill once the darts and
 * both particle builders are finished.
 */
using UnityEngine;

public class EffectEnemy_Lich_Icicle_Builder : EffectBuilderBase
{
	protected const int PARTITION_COUNT = 1;

	#region SERIALIZE
	[System.Serializable]
	public class Rule
	{
		/// <summary>
		/// Half-height of each side quad: its vertices sit at plus and minus this value from the
		/// dart axis.
		/// </summary>
		public float width = 0;	//幅
		/// <summary>
		/// Each side quad reaches this far forward from the dart position.
		/// </summary>
		public float length = 0;	//長さ
		/// <summary>
		/// Multiplies the current half width to give the half side of the square bottom quad; e.g.
		/// width 0.2 and partitionScale 1.5 give a 0.6-wide square at full fade.
		/// </summary>
		public float partitionScale = 0;	//底面のサイズ
		public float smokeSize = 0;	//煙1個のサイズ
		public float brightSize = 0;	//輝き1個のサイズ
		/// <summary>
		/// Half-axes of the ellipse outline on which each dart's launch point is placed around the
		/// start position.
		/// </summary>
		public float birthWidthRange = 0;	//発生位置の半径
		public float birthHeightRange = 0;	//発生位置の高さ
		public float lifeSpanSec = 0;	//寿命
		public float fadeSpeed = 0;	//フェード速度
		public UVRect uv = null;	//UV
		public Color color = Color.white;	//色
		public UVRect partitionUV = null;	//底面のUV
		public Color partitionColor = Color.white;	//底面の色
		public UVRect[] smokeUVRect = null;	//煙のUV
		public ColorSet[] smokeColor = null;	//煙の色
		public UVRect[] brightUVRect = null;	//輝きのUV
		public ColorSet[] brightColor = null;	//輝きの色
	}
	#endregion

	#region PLAY_PARAM
	/// <summary>
	/// Holds one dart's launch point, the shared target and the rotation facing from one to the
	/// other; the first Request fills it.
	/// </summary>
	public struct Param
	{
		public Quaternion quat;
		public Vector3 startPos;
		public Vector3 endPos;
	}
	#endregion


	////////////////////////////////////////////////////////////////
	// MEMBER
	////////////////////////////////////////////////////////////////
	protected EffectMeshRenderer.MeshBuffer[] m_meshBuffer = null;

	/// <summary>
	/// Smoke and sparkle emitters share the particle renderers; Construct creates their rules, and
	/// each appearing Request resizes them from m_rule.
	/// </summary>
	protected EffectEasyParticle_Base_Builder m_smoke = null;
	protected EffectEasyParticle_Base_Builder.Rule m_smokeRule = null;
	protected EffectEasyParticle_Base_Builder m_bright = null;
	protected EffectEasyParticle_Base_Builder.Rule m_brightRule = null;


	protected EffectEnemy_Lich_Icicle_Builder.Rule m_rule = null;	//ルール
	protected EffectEnemy_Lich_Icicle_Builder.Param[] m_param = null;	//パラメータ
	protected Vector3 m_startPos = new Vector3();	//始点
	protected Vector3 m_endPos = new Vector3();	//終点

	/// <summary>
	/// Set to 1 by the first Request and drained toward 0 in Update after departure; it places each
	/// dart between start and end, and at 0 the darts are hidden.
	/// </summary>
	protected float m_lifeSpanRate = 0;	//寿命

	//出現演出用
	protected float m_fadeRate = 0;	//フェード率

	/// <summary>
	/// Both are fixed by Construct; each dart owns m_overlapCount side quads plus one bottom quad.
	/// </summary>
	protected int m_dartsCount = 0;	//破片の数
	protected int m_overlapCount = 0;	//重なり数
	/// <summary>
	/// Set by the second Request; only then does Update drain m_lifeSpanRate, and further Requests
	/// are refused until Kill.
	/// </summary>
	protected bool m_isDeparture = false;	//退場


	////////////////////////////////////////////////////////////////
	// PUBLIC
	////////////////////////////////////////////////////////////////

	//構築
	public bool Construct(EffectMeshRenderer effectRendererIcicle, EffectMeshRenderer effectRendererParticle, int dartsCount, int overlapCount, int smokeCount, int brightCount)
	{
		// Wraps the single renderers in one-element arrays and delegates to the array overload; a
		// null renderer fails before anything is allocated.
		if (null == effectRendererIcicle) {
			return false;
		}
		if (null == effectRendererParticle) {
			return false;
		}

		EffectMeshRenderer[] effectRendererIcicleList = { effectRendererIcicle };
		EffectMeshRenderer[] effectRendererParticleList = { effectRendererParticle };

		return this.Construct(effectRendererIcicleList, effectRendererParticleList, dartsCount, overlapCount, smokeCount, brightCount);
	}

	//構築
	public bool Construct(EffectMeshRenderer[] effectRendererIcicle, EffectMeshRenderer[] effectRendererParticle, int dartsCount, int overlapCount, int smokeCount, int brightCount)
	{
		if (null == effectRendererIcicle) {
			return false;
		}

		if (null == effectRendererParticle) {
			return false;
		}

		m_dartsCount = dartsCount;
		m_overlapCount = overlapCount;

		m_param = new EffectEnemy_Lich_Icicle_Builder.Param[dartsCount];

		// Each icicle renderer gets its own buffer sized for dartsCount × (overlapCount + 1) quads
		// at 4 vertices and 6 indices each; e.g. 3 darts with overlapCount 2 give 9 quads, 36
		// vertices and 54 indices.
		m_meshBuffer = new EffectMeshRenderer.MeshBuffer[effectRendererIcicle.Length];
		for (int i = 0; i < m_meshBuffer.Length; i++)
			m_meshBuffer[i] = effectRendererIcicle[i].AddBuffer(dartsCount * 4 * (m_overlapCount + 1), dartsCount * 6 * (m_overlapCount + 1));

		for (int e = 0; e < m_meshBuffer.Length; e++) {
			for (int i = 0; i < m_dartsCount; i++) {
				for (int j = 0; j < m_overlapCount + 1; j++) {
					// A dart's quads are contiguous: side quads first at j < overlapCount, then
					// the bottom quad last.
					int index = i * (m_overlapCount + 1) + j;

					// Two triangles per quad share the 1–2 diagonal, (0,2,1) and (1,2,3); slot 5
					// is derived as vertex 2 plus 1, which is vertex 3.
					m_meshBuffer[e].triIndices[index * 6 + 0] = index * 4 + 0;
					m_meshBuffer[e].triIndices[index * 6 + 1] = index * 4 + 2;
					m_meshBuffer[e].triIndices[index * 6 + 2] = index * 4 + 1;

					m_meshBuffer[e].triIndices[index * 6 + 3] = m_meshBuffer[e].triIndices[index * 6 + 2];
					m_meshBuffer[e].triIndices[index * 6 + 4] = m_meshBuffer[e].triIndices[index * 6 + 1];
					m_meshBuffer[e].triIndices[index * 6 + 5] = m_meshBuffer[e].triIndices[index * 6 + 1] + 1;
				}
			}

			m_meshBuffer[e].UpdateTriIndices();
		}

		//煙
		m_smokeRule = new EffectEasyParticle_Base_Builder.Rule();
		// Rate is 1 divided by dartsCount and by smokeCount, e.g. 4 darts and 8 particles give
		// 1/32; Update requests smoke once per dart each frame.
		m_smokeRule.birthRate = 1f / (float)dartsCount / (float)smokeCount;
		// Radius, size and velocity ranges start empty, and color and UV stay null; an appearing
		// Request fills all of them from m_rule.
		m_smokeRule.birthRadius = new RangeF();
		m_smokeRule.birthAngle = new RangeF(-180f, 180f);
		m_smokeRule.birthWidth = new RangeF();
		m_smokeRule.deadWidth = new RangeF();
		m_smokeRule.birthHeight = new RangeF();
		m_smokeRule.deadHeight = new RangeF();
		m_smokeRule.velocty = new RangeF();
		m_smokeRule.rotSpeed = new RangeF(0f, 0f);
		m_smokeRule.gravity = new RangeF(0f, 0f);
		m_smokeRule.accelerationRate = new RangeF(0f, 0f);
		m_smokeRule.lifeSpanSec = new RangeF(0.4f, 0.6f);
		m_smokeRule.isBlink = false;
		m_smokeRule.blinkSpanSec = new RangeF(0.15f, 0.30f);
		m_smokeRule.color = null;
		m_smokeRule.UV = null;

		m_smoke = new EffectEasyParticle_Base_Builder();
		m_smoke.Construct(effectRendererParticle, new EffectEasyParticle_Base_Builder.InitParam(smokeCount));
		m_smoke.SetRule(m_smokeRule);

		//輝き
		m_brightRule = new EffectEasyParticle_Base_Builder.Rule();
		m_brightRule.birthRate = 1f / (float)dartsCount / (float)brightCount;
		m_brightRule.birthRadius = new RangeF();
		m_brightRule.birthAngle = new RangeF(-180f, 180f);
		m_brightRule.birthWidth = new RangeF();
		m_brightRule.deadWidth = new RangeF();
		m_brightRule.birthHeight = new RangeF();
		m_brightRule.deadHeight = new RangeF();
		m_brightRule.velocty = new RangeF();
		m_brightRule.rotSpeed = new RangeF(0f, 0f);
		m_brightRule.gravity = new RangeF(0f, 0f);
		m_brightRule.accelerationRate = new RangeF(0f, 0f);
		m_brightRule.lifeSpanSec = new RangeF(0.4f, 0.6f);
		// Same setup as the smoke rule, except that sparkles blink.
		m_brightRule.isBlink = true;
		m_brightRule.blinkSpanSec = new RangeF(0.15f, 0.30f);
		m_brightRule.color = null;
		m_brightRule.UV = null;

		m_bright = new EffectEasyParticle_Base_Builder();
		m_bright.Construct(effectRendererParticle, new EffectEasyParticle_Base_Builder.InitParam(brightCount));
		m_bright.SetRule(m_brightRule);

		return true;
	}

	//破棄
	public void Dest()
	{
		// Requires a successful Construct, because the buffer array and both particle builders are
		// used without null checks.
		for (int i = 0; i < m_meshBuffer.Length; i++)
			m_meshBuffer[i].Remove();

		m_smoke.Dest();
		m_bright.Dest();
	}

	//ルール設定
	public void SetRule(EffectEnemy_Lich_Icicle_Builder.Rule rule)
	{
		m_rule = rule;
	}

	//位置設定（始点）
	public void SetStartPos(Vector3 pos)
	{
		m_startPos = pos;
	}

	//位置設定（終点）
	public void SetEndPos(Vector3 pos)
	{
		m_endPos = pos;
	}

	//出現演出が始まっているかどうか
	public bool IsReady()
	{
		// Becomes true only after Update raises m_fadeRate following the first Request; Kill
		// resets it to false.
		return 0f < m_fadeRate;
	}

	//エフェクト削除（パーティクルはエフェクトとして扱う）
	public override bool Kill()
	{
		// Returns false when already dead; otherwise it resets all animation state so the next
		// Request starts a fresh appearance.
		if (false == this.IsAlive()) {
			return false;
		}

		m_lifeSpanRate = 0f;
		m_fadeRate = 0f;

		m_isDeparture = false;

		for (int i = 0; i < m_meshBuffer.Length; i++) {
			// Buffers are minimized and disabled but kept so Request can reuse them; Dest is what
			// removes them.
			m_meshBuffer[i].Minimize();
			m_meshBuffer[i].enabled = false;
		}

		m_smoke.Kill();
		m_bright.Kill();

		m_isAlive = false;

		return true;
	}

	//エフェクト作成要求
	public override bool Request()
	{
		//フェード中なら新しく作らない
		if (this.IsAlive() && m_isDeparture) {
			// A departing volley cannot be restarted or extended until Kill runs.
			return false;
		}

		//出現演出
		if (0f >= m_fadeRate) {

			// Only the yaw of this start-to-end heading is used below, to turn the launch ellipse
			// toward the target.
			Quaternion quat = Quaternion.LookRotation(m_endPos - m_startPos);

			//パラメータ設定
			for (int i = 0; i < m_param.Length; i++) {

				//発生位置をランダムで決定（円の中）
				Vector3 birthPos = Quaternion.Euler(new Vector3(0f, 0f, Helper.GetDegreeRandom())) * Vector3.right;
				// Rotating Vector3.right by a random angle about Z gives a unit-circle point in
				// the XY plane; scaling x and y puts it on an ellipse outline, e.g. angle 90 with
				// ranges 1 and 0.5 gives (0, 0.5, 0).
				birthPos.x *= m_rule.birthWidthRange;
				birthPos.y *= m_rule.birthHeightRange;

				//回転
				birthPos = Quaternion.Euler(new Vector3(0f, quat.eulerAngles.y, 0f)) * birthPos;

				// Each dart launches from its own offset point but all converge on the shared end,
				// so each gets its own facing.
				m_param[i].startPos = birthPos + m_startPos;
				m_param[i].endPos = m_endPos;

				m_param[i].quat = Quaternion.LookRotation(m_param[i].endPos - m_param[i].startPos);
			}

			//頂点カラー・UV値の設定
			Vector2 v0 = new Vector2(m_rule.uv.calcX, m_rule.uv.calcY);
			Vector2 v1 = new Vector2(m_rule.uv.calcX + m_rule.uv.calcWidth, m_rule.uv.calcY);
			Vector2 v2 = new Vector2(m_rule.uv.calcX, m_rule.uv.calcY + m_rule.uv.calcHeight);
			Vector2 v3 = new Vector2(m_rule.uv.calcX + m_rule.uv.calcWidth, m_rule.uv.calcY + m_rule.uv.calcHeight);

			//底面
			Vector2 pv0 = new Vector2(m_rule.partitionUV.calcX, m_rule.partitionUV.calcY);
			Vector2 pv1 = new Vector2(m_rule.partitionUV.calcX + m_rule.partitionUV.calcWidth, m_rule.partitionUV.calcY);
			Vector2 pv2 = new Vector2(m_rule.partitionUV.calcX, m_rule.partitionUV.calcY + m_rule.partitionUV.calcHeight);
			Vector2 pv3 = new Vector2(m_rule.partitionUV.calcX + m_rule.partitionUV.calcWidth, m_rule.partitionUV.calcY + m_rule.partitionUV.calcHeight);

			for (int e = 0; e < m_meshBuffer.Length; e++) {
				for (int i = 0; i < m_param.Length; i++) {
					for (int j = 0; j < m_overlapCount; j++) {

						// Vertex offset of side quad j of dart i, matching the layout built in
						// Construct.
						int index = (i * (m_overlapCount + 1) + j) * 4;

						m_meshBuffer[e].colors[index + 0] = m_rule.color;
						m_meshBuffer[e].colors[index + 1] = m_rule.color;
						m_meshBuffer[e].colors[index + 2] = m_rule.color;
						m_meshBuffer[e].colors[index + 3] = m_rule.color;

						// Side quads take the rule UV corners in reverse order, which flips the
						// texture on both axes relative to the bottom quad's pv0 to pv3 order.
						m_meshBuffer[e].UVs[index + 0] = v3;
						m_meshBuffer[e].UVs[index + 1] = v2;
						m_meshBuffer[e].UVs[index + 2] = v1;
						m_meshBuffer[e].UVs[index + 3] = v0;
					}

					//底面
					for (int j = m_overlapCount; j < m_overlapCount + 1; j++) {

						int index = (i * (m_overlapCount + 1) + j) * 4;

						m_meshBuffer[e].colors[index + 0] = m_rule.partitionColor;
						m_meshBuffer[e].colors[index + 1] = m_rule.partitionColor;
						m_meshBuffer[e].colors[index + 2] = m_rule.partitionColor;
						m_meshBuffer[e].colors[index + 3] = m_rule.partitionColor;

						m_meshBuffer[e].UVs[index + 0] = pv0;
						m_meshBuffer[e].UVs[index + 1] = pv1;
						m_meshBuffer[e].UVs[index + 2] = pv2;
						m_meshBuffer[e].UVs[index + 3] = pv3;
					}

					m_meshBuffer[e].enabled = true;

					m_meshBuffer[e].UpdateColors();
					m_meshBuffer[e].UpdateUVs();
				}
			}

			//煙のルールを設定
			m_smokeRule.birthRadius.min = (m_rule.brightSize + m_rule.width) * 0f;
			// Particles spawn 0 to brightSize + width from each dart; sizes are half of smokeSize
			// scaled by 0.8 to 1.2, e.g. smokeSize 2 gives 0.8 to 1.2.
			m_smokeRule.birthRadius.max = (m_rule.brightSize + m_rule.width) * 1f;
			m_smokeRule.birthWidth.min = m_rule.smokeSize * 0.5f * 0.8f;
			m_smokeRule.birthWidth.max = m_rule.smokeSize * 0.5f * 1.2f;
			m_smokeRule.deadWidth.min = m_rule.smokeSize * 0.5f * 0.8f;
			m_smokeRule.deadWidth.max = m_rule.smokeSize * 0.5f * 1.2f;
			m_smokeRule.birthHeight.min = m_rule.smokeSize * 0.5f * 0.8f;
			m_smokeRule.birthHeight.max = m_rule.smokeSize * 0.5f * 1.2f;
			m_smokeRule.deadHeight.min = m_rule.smokeSize * 0.5f * 0.8f;
			m_smokeRule.deadHeight.max = m_rule.smokeSize * 0.5f * 1.2f;
			m_smokeRule.velocty.min = m_rule.smokeSize * 0f;
			// Top speed is half the size times the 0.6 s maximum lifespan, e.g. smokeSize 2 gives
			// 0.6.
			m_smokeRule.velocty.max = m_rule.smokeSize * 0.5f * m_smokeRule.lifeSpanSec.max;
			m_smokeRule.color = m_rule.smokeColor;
			m_smokeRule.UV = m_rule.smokeUVRect;

			//輝きのルールを設定
			m_brightRule.birthRadius.min = (m_rule.brightSize + m_rule.width) * 0f;
			m_brightRule.birthRadius.max = (m_rule.brightSize + m_rule.width) * 1f;
			m_brightRule.birthWidth.min = m_rule.brightSize * 0.5f * 0.8f;
			m_brightRule.birthWidth.max = m_rule.brightSize * 0.5f * 1.2f;
			m_brightRule.deadWidth.min = m_rule.brightSize * 0.5f * 0.8f;
			m_brightRule.deadWidth.max = m_rule.brightSize * 0.5f * 1.2f;
			m_brightRule.birthHeight.min = m_rule.brightSize * 0.5f * 0.8f;
			m_brightRule.birthHeight.max = m_rule.brightSize * 0.5f * 1.2f;
			m_brightRule.deadHeight.min = m_rule.brightSize * 0.5f * 0.8f;
			m_brightRule.deadHeight.max = m_rule.brightSize * 0.5f * 1.2f;
			m_brightRule.velocty.min = m_rule.brightSize * 0f;
			// Reads the smoke rule's maximum lifespan, which Construct set to the same 0.4–0.6 s
			// as the sparkle rule.
			m_brightRule.velocty.max = m_rule.brightSize * 0.5f * m_smokeRule.lifeSpanSec.max;
			m_brightRule.color = m_rule.brightColor;
			m_brightRule.UV = m_rule.brightUVRect;

			// Full life holds each dart at its launch point until departure begins.
			m_lifeSpanRate = 1f;
		} else {
			// A Request after the appearance has begun launches the volley: departure starts and
			// the darts snap to full size.
			m_isDeparture = true;
			m_fadeRate = 1f;
		}

		for (int i = 0; i < m_meshBuffer.Length; i++)
			m_meshBuffer[i].enabled = true;

		m_isAlive = true;

		return true;
	}

	//更新
	public void Update()
	{
		// Requires SetRule, because fade speed, sizes and lifespan all come from m_rule.
		if (false == this.IsAlive()) {
			return;
		}

		int cnt = 0;

		//フェード（終了演出待ちなら残す）
		m_fadeRate = Mathf.Min(1f, m_fadeRate + EffectHelper.GetRateDelta(m_rule.fadeSpeed));
		// Sizes scale with the fade, so darts grow from nothing to full width and length; once the
		// fade reaches the cap of 1 it stays there, including during departure.
		float fadeWidth = m_fadeRate * m_rule.width;
		float fadeLength = m_fadeRate * m_rule.length;

		//底面
		float fadePartitionWidth = fadeWidth * m_rule.partitionScale;

		//重なりの角度
		float angle = 180f / (float)m_overlapCount;

		// Side quads are spread over 180 degrees about the dart axis, e.g. overlapCount 3 gives
		// planes at 0, 60 and 120 degrees, which cross to form six fins.
		for (int j = 0; j < m_param.Length; j++) {

			// Eased position: t = 1 − (1 − lifeSpanRate)² runs from the start at rate 1 to the end
			// at rate 0, slowly at first and then faster; e.g. rate 0.5 gives t = 0.75, a quarter
			// of the way to the end.
			Vector3 fixedPos = Vector3.Lerp(m_param[j].endPos, m_param[j].startPos, 1f - (1f - m_lifeSpanRate) * (1f - m_lifeSpanRate));

			// Particles are emitted at every live dart each frame, including before departure
			// while the darts sit at their launch points.
			if (m_lifeSpanRate > 0f) {
				//煙
				m_smoke.SetPos(fixedPos);
				m_smoke.Request();

				//輝き
				m_bright.SetPos(fixedPos);
				m_bright.Request();
			}

			if (m_lifeSpanRate > 0f) {
				//頂点位置
				for (int i = 0; i < m_overlapCount; i++) {
					// Turns the dart's facing about its own forward axis to place side plane i.
					Quaternion quat = m_param[j].quat * Quaternion.Euler(0f, 0f, angle * (float)i);

					int index = (j * (m_overlapCount + 1) + i) * 4;

					// Each side quad spans plus and minus the half width across, and from 0 to the
					// full length forward of the dart position.
					Vector3 v0 = quat * new Vector3(0f, fadeWidth, fadeLength) + fixedPos;
					Vector3 v1 = quat * new Vector3(0f, fadeWidth, 0f) + fixedPos;
					Vector3 v2 = quat * new Vector3(0f, -fadeWidth, fadeLength) + fixedPos;
					Vector3 v3 = quat * new Vector3(0f, -fadeWidth, 0f) + fixedPos;

					for (int e = 0; e < m_meshBuffer.Length; e++) {
						m_meshBuffer[e].vertices[index + 0] = v0;
						m_meshBuffer[e].vertices[index + 1] = v1;
						m_meshBuffer[e].vertices[index + 2] = v2;
						m_meshBuffer[e].vertices[index + 3] = v3;
					}
				}

				//底面
				for (int i = m_overlapCount; i < m_overlapCount + 1; i++) {

					//底面は底の部分を少し開けた位置に
					float fadeLengthPartition = fadeLength / 3f;
					// The bottom square is pushed a third of the length forward along the dart,
					// e.g. length 0.9 puts it 0.3 ahead.
					Vector3 shiftLine = m_param[j].quat * (Vector3.forward * fadeLengthPartition);

					int index = (j * (m_overlapCount + 1) + i) * 4;

					// Square with half side fadePartitionWidth in the dart's local XY plane,
					// facing along the dart.
					Vector3 v0 = m_param[j].quat * new Vector3(fadePartitionWidth, fadePartitionWidth, 0f) + shiftLine + fixedPos;
					Vector3 v1 = m_param[j].quat * new Vector3(-fadePartitionWidth, fadePartitionWidth, 0f) + shiftLine + fixedPos;
					Vector3 v2 = m_param[j].quat * new Vector3(fadePartitionWidth, -fadePartitionWidth, 0f) + shiftLine + fixedPos;
					Vector3 v3 = m_param[j].quat * new Vector3(-fadePartitionWidth, -fadePartitionWidth, 0f) + shiftLine + fixedPos;

					for (int e = 0; e < m_meshBuffer.Length; e++) {
						m_meshBuffer[e].vertices[index + 0] = v0;
						m_meshBuffer[e].vertices[index + 1] = v1;
						m_meshBuffer[e].vertices[index + 2] = v2;
						m_meshBuffer[e].vertices[index + 3] = v3;
					}
				}
			} else {
				// A spent dart collapses all its quads to the origin, so nothing is drawn while
				// the particles finish.
				for (int i = 0; i < m_overlapCount + 1; i++) {
					int index = (j * (m_overlapCount + 1) + i) * 4;

					for (int e = 0; e < m_meshBuffer.Length; e++) {
						m_meshBuffer[e].vertices[index + 0] = Vector3.zero;
						m_meshBuffer[e].vertices[index + 1] = Vector3.zero;
						m_meshBuffer[e].vertices[index + 2] = Vector3.zero;
						m_meshBuffer[e].vertices[index + 3] = Vector3.zero;
					}
				}
			}
		}

		for (int e = 0; e < m_meshBuffer.Length; e++) {
			//頂点情報の更新
			m_meshBuffer[e].UpdateVertices();
		}

		//退場演出
		if (m_isDeparture) {
			// Life drains only after departure starts, and the darts reach the end as it hits 0.
			m_lifeSpanRate = Mathf.Max(0f, m_lifeSpanRate - EffectHelper.GetRateDelta(m_rule.lifeSpanSec));
		}

		// The effect stays alive while the darts have life or either particle builder is alive;
		// when none remain, it kills itself and is reset for a new appearance.
		cnt += (m_lifeSpanRate > 0f ? 1 : 0);

		//パーティクル更新
		m_smoke.Update();
		cnt += (m_smoke.IsAlive() ? 1 : 0);

		m_bright.Update();
		cnt += (m_bright.IsAlive() ? 1 : 0);

		if (cnt == 0) {
			Kill();
		}
	}
}
