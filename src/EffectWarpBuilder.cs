/*
 * Drives a teleport effect made of stacked horizontal quad rings, written directly into mesh
 * buffers, and particles that follow spiral paths. Construct allocates the ring geometry and the
 * particle emitter. The first Request after the effect has stopped writes the ring UVs and scales
 * the particle rule from the stored Rule. Each Request raises a fade value that Update lowers
 * again. Update rebuilds the ring vertices every call, sizing them by the fade value and a pulse,
 * and reports whether the rings are at full collision size. Kill runs once the particles have died
 * and the fade value has reached zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary> テレポートのエフェクトビルダー </summary>
public class EffectWarpBuilder : EffectBuilderBase
{
	// メッシュレンダラ更新
	protected EffectMeshRenderer.MeshBuffer[] m_meshBuffer;

	// パーティクル生成
	protected EffectEasyParticle_Path_Builder m_particle;
	protected EffectEasyParticle_Path_Builder.Rule m_particleRule;
	protected EffectEasyParticle_Path_Builder.PathPoint[] m_particlePath;

	//--------------------------------------------------------
	/// <summary> ID </summary>
	private enum BILLBOARD_ID
	{
		CROSS_EMISSION0,	// 輻射板ここから
        MAIN_CORE,
		MAX
	}

	//--------------------------------------------------------

	/// <summary> リング数 </summary>
	protected int m_ringCount;

	/// <summary> ルール </summary>
	protected Rule m_rule;

	/// <summary> 原点座標 </summary>
	protected Vector3 m_pos;

	/// <summary> アルファ進行 </summary>
	protected float m_alphaRate;

	/// <summary> 点滅進行 </summary>
	protected float m_blinkRate;

	/// <summary> ルール </summary>
	[System.Serializable]
	public class Rule
	{
		/// <summary> 当たり判定半径 </summary>
		public float radius;

		/// <summary> 当たり判定高さ </summary>
		public float height;

		/// <summary> フェードスピード </summary>
		public float fadeSpeed;

		/// <summary> 点滅スピード </summary>
		public float blinkSpeed;

		/// <summary> リング色 </summary>
		public Color ringColor;

		/// <summary> リングUV </summary>
		public UVRect ringUVRect;

		/// <summary> パーティクルカラー </summary>
		public ColorSet[] particleColor;

		/// <summary> パーティクルUV座標 </summary>
		public UVRect[] particleUVRect;
	};

	//--------------------------------------------------------

    public EffectWarpBuilder()
    {
    }

	/// <summary> 準備工程 </summary>
	public bool Construct(EffectMeshRenderer effectRenderer, int ringCount, int particleCount, int pathCount)
	{
		if (effectRenderer == null)
		{
			return false;
		}
		// Wraps the single renderer in a one-element array so both overloads share the same setup
		// path.
		return Construct(new EffectMeshRenderer[] { effectRenderer }, ringCount, particleCount, pathCount);
	}

    /// <summary> 準備工程 </summary>
    public bool Construct(EffectMeshRenderer[] effectRenderer, int ringCount, int particleCount, int pathCount)
	{
		// Only the array itself is checked; its elements are dereferenced below without a null
		// check.
		if (effectRenderer == null)
		{
			return false;
		}

		// リング数
		m_ringCount = ringCount;

		// メッシュレンダラへの追加
		m_meshBuffer = new EffectMeshRenderer.MeshBuffer[effectRenderer.Length];
		for (int i = 0; i < m_meshBuffer.Length; ++i)
		{
			// Each renderer gets its own buffer, sized at four vertices and six indices per ring
			// to match the loops that fill it.
			m_meshBuffer[i] = effectRenderer[i].AddBuffer(ringCount * 4, ringCount * 6);
			for (int j = 0; j < m_ringCount; ++j)
			{
				// Each ring is one quad split into two triangles. For ring 1 the indices are 4, 6,
				// 5 and 6, 5, 7. The triangles are built from vertex 2 and vertex 1 plus one,
				// which relies on the vertex order that Update writes.
				m_meshBuffer[i].triIndices[j * 6 + 0] = (j * 4) + 0;
				m_meshBuffer[i].triIndices[j * 6 + 1] = (j * 4) + 2;
				m_meshBuffer[i].triIndices[j * 6 + 2] = (j * 4) + 1;
				m_meshBuffer[i].triIndices[j * 6 + 3] = m_meshBuffer[i].triIndices[j * 6 + 1] + 0;
				m_meshBuffer[i].triIndices[j * 6 + 4] = m_meshBuffer[i].triIndices[j * 6 + 2] + 0;
				m_meshBuffer[i].triIndices[j * 6 + 5] = m_meshBuffer[i].triIndices[j * 6 + 1] + 1;
			}
			m_meshBuffer[i].UpdateTriIndices();
		}

		// パスの作成
		m_particlePath = new EffectEasyParticle_Path_Builder.PathPoint[pathCount];
		for (int p = 0; p < m_particlePath.Length; ++p)
		{
			m_particlePath[p] = new EffectEasyParticle_Path_Builder.PathPoint();
			// Each spiral path has eight points, allocated once here; Request overwrites them in
			// place.
			m_particlePath[p].point = new Vector3[8];
		}

		// エフェクト化
		m_particleRule = new EffectEasyParticle_Path_Builder.Rule();
		// The rate is the reciprocal of the count: particleCount 10 gives 0.1. A count of zero
		// gives float infinity, not an exception.
		m_particleRule.birthRate = 1f / particleCount;
		m_particleRule.birthRadius = new RangeF();
		m_particleRule.deadRadius = new RangeF();
		m_particleRule.birthRadiusScale = Vector3.one;
		m_particleRule.birthWidth = new RangeF();
		m_particleRule.deadWidth = new RangeF();
		m_particleRule.birthHeight = new RangeF();
		m_particleRule.deadHeight = new RangeF();
		m_particleRule.rotSpeed = new RangeF(0f, 0f);
		m_particleRule.lifeSpanSec = new RangeF();
		m_particleRule.isBlink = true;
		m_particleRule.blinkSpanSec = new RangeF(0.2f, 0.3f);
		m_particleRule.color = null;
		m_particleRule.UV = null;
		m_particle = new EffectEasyParticle_Path_Builder();
		m_particle.Construct(effectRenderer, new EffectEasyParticle_Path_Builder.InitParam(particleCount));
		m_particle.SetRule(m_particleRule);
		// The emitter is given the same array that Request fills, so the path positions are valid
		// only after the first Request.
		m_particle.SetPath(m_particlePath);

		return true;
	}

	/// <summary> 破棄処理 </summary>
	public void Dest()
	{
		// バッファの破棄
		for (int i = 0; i < m_meshBuffer.Length; ++i)
		{
			// Needs a successful Construct first; otherwise the buffer array is null.
			m_meshBuffer[i].Remove();
		}

		// エフェクト削除
		m_particle.Dest();
	}

	/// <summary> ルール設定 </summary>
	public void SetRule(Rule rule)
	{
		// Read only when Request runs while the effect is not alive, and by every Update. SetRule
		// must come before the first Request.
		m_rule = rule;
	}

	/// <summary> ビルダーに座標値を入れる
	/// <para>マトリクスになるので拡大しない</para> </summary>
	public void SetPos(Vector3 pos)
	{
		m_pos = pos;
	}

	/// <summary> 静止 </summary>
	public override bool Kill()
	{
		// 再生終了済みの場合は反応しません
		if (!IsAlive())
		{
			// Returns false and does nothing when the effect has already stopped.
			return false;
		}

		// Resets the fade, so the next start grows the rings from zero size.
		m_alphaRate = 0f;
		for (int i = 0; i < m_meshBuffer.Length; ++i)
		{
			// The buffers are minimized and disabled, not removed. Request enables them again, and
			// only Dest removes them.
			m_meshBuffer[i].Minimize();
			m_meshBuffer[i].enabled = false;
        }
        m_particle.Kill();

		// 再生終了
		base.Kill();
		return true;
	}

	/// <summary> 更新要求 </summary>
	public override bool Request()
	{
		// 初回の場合はルールに合わせて更新を行います
		if (!IsAlive())
		{
			// UV 値を設定していきます
			for (int i = 0; i < m_meshBuffer.Length; ++i)
			{
				for (int j = 0; j < m_ringCount; ++j)
				{
					// Vertices 0 to 3 of a ring get the top-left, top-right, bottom-left and
					// bottom-right corners of the UV rect. These match the +right+forward,
					// -right+forward, +right-forward and -right-forward vertex layout that Update
					// writes.
					m_meshBuffer[i].UVs[j * 4].x = m_rule.ringUVRect.calcX;
					m_meshBuffer[i].UVs[j * 4].y = m_rule.ringUVRect.calcY;
					m_meshBuffer[i].UVs[j * 4 + 1].x = m_rule.ringUVRect.calcX + m_rule.ringUVRect.calcWidth;
					m_meshBuffer[i].UVs[j * 4 + 1].y = m_rule.ringUVRect.calcY;
					m_meshBuffer[i].UVs[j * 4 + 2].x = m_rule.ringUVRect.calcX;
					m_meshBuffer[i].UVs[j * 4 + 2].y = m_rule.ringUVRect.calcY + m_rule.ringUVRect.calcHeight;
					m_meshBuffer[i].UVs[j * 4 + 3].x = m_rule.ringUVRect.calcX + m_rule.ringUVRect.calcWidth;
					m_meshBuffer[i].UVs[j * 4 + 3].y = m_rule.ringUVRect.calcY + m_rule.ringUVRect.calcHeight;
				}
				m_meshBuffer[i].UpdateUVs();
				m_meshBuffer[i].enabled = true;
            }

			// パーティクルのパス生成
			for (int i = 0; i < m_particlePath.Length; ++i)
			{
				// Path starting angles are evenly spaced: three paths start at 0, 120 and 240
				// degrees.
				float init = i / (float)m_particlePath.Length * 360f;
				Quaternion quat;
				Vector3 dir = Vector3.right * m_rule.radius * 1.25f;
				for (int j = 0; j < m_particlePath[i].point.Length; ++j)
				{
					float rate = j / (float)m_particlePath[i].point.Length;
					float ang = init + (rate * 360f);
					quat = Quaternion.Euler(0f, ang, 0f);
					// Each path winds almost a full turn at 1.25 times the radius and rises to
					// 1.3125 times the height at its last point, which has rate 0.875.
					m_particlePath[i].point[j] = (quat * dir) + (Vector3.up * m_rule.height * 1.5f * rate);
				}
			}

			// パーティクルルール再設定
			m_particleRule.birthRadius.min = m_rule.radius * 0f;
			m_particleRule.birthRadius.max = m_rule.radius * 0.5f;
			m_particleRule.deadRadius.min = m_rule.radius * 0f;
			m_particleRule.deadRadius.max = m_rule.radius * 0.5f;
			m_particleRule.birthWidth.min = m_rule.radius * 0.1f;
			m_particleRule.birthWidth.max = m_rule.radius * 0.15f;
			m_particleRule.deadWidth.min = m_rule.radius * 0.1f;
			m_particleRule.deadWidth.max = m_rule.radius * 0.15f;
			m_particleRule.birthHeight.min = m_rule.radius * 0.1f;
			m_particleRule.birthHeight.max = m_rule.radius * 0.15f;
			m_particleRule.deadHeight.min = m_rule.radius * 0.1f;
			m_particleRule.deadHeight.max = m_rule.radius * 0.15f;

			// パーティクル寿命
			m_particleRule.lifeSpanSec.min = 0.4f;
			m_particleRule.lifeSpanSec.max = 0.6f;

			// パーティクルカラー
			m_particleRule.color = m_rule.particleColor;
			m_particleRule.UV = m_rule.particleUVRect;
		}
		// The paths are built around the origin and shifted here by the stored position. This runs
		// on every Request.
		m_particle.SetOffset(m_pos);
		m_particle.Request();

		// 生成値をONに
		m_isAlive = true;

		// キルタイム管理
		m_alphaRate = Mathf.Min(1f, m_alphaRate + (EffectHelper.GetRateDelta(m_rule.fadeSpeed) * 2f));

		return true;
	}

	/// <summary> 更新処理 </summary>
    public bool Update()
	{
		bool collisionActive = false; // 当たり判定有効中？
		if (!IsAlive())
		{
			return collisionActive;
		}

		// 生存中エフェクト数を調査します
		int aliveCount = 0;

		// メッシュ更新
		for (int i = 0; i < m_meshBuffer.Length; ++i)
		{
			// 脈動とアルファ深度を用意
			float beat = (m_blinkRate > 1f) ? 2f - m_blinkRate : m_blinkRate;
			// With radius 2 and full fade, a beat of 0 gives 1.9, a beat of 0.5 gives 2.0 and a
			// beat of 1 gives 2.1.
			float radius = m_rule.radius * m_alphaRate * Mathf.Lerp(0.95f, 1.05f, beat);
			float height = 0;

			// ビルボード化
			Vector3 vBase;
			Color color = m_rule.ringColor;
			// The rings stay fully opaque while the fade is at 0.5 or above, then fade out
			// linearly below that.
			color.a *= Mathf.Min(1f, m_alphaRate * 2f);

			// 高さを求めます
			for (int j = 0; j < m_ringCount; ++j)
			{
				// Rings sit evenly from one step above the origin up to the full height. With four
				// rings and height 2 they are at 0.5, 1, 1.5 and 2; none sits at ground level.
				height = ((j + 1) / (float)m_ringCount) * m_rule.height;
				vBase = m_pos + (Vector3.up * height);
				m_meshBuffer[i].vertices[j * 4 + 0] = vBase + (Vector3.right * radius) + (Vector3.forward * radius);
				m_meshBuffer[i].vertices[j * 4 + 1] = vBase - (Vector3.right * radius) + (Vector3.forward * radius);
				m_meshBuffer[i].vertices[j * 4 + 2] = vBase + (Vector3.right * radius) - (Vector3.forward * radius);
				m_meshBuffer[i].vertices[j * 4 + 3] = vBase - (Vector3.right * radius) - (Vector3.forward * radius);

				// 色も設定
				m_meshBuffer[i].colors[j * 4 + 0] = color;
				m_meshBuffer[i].colors[j * 4 + 1] = color;
				m_meshBuffer[i].colors[j * 4 + 2] = color;
				m_meshBuffer[i].colors[j * 4 + 3] = color;
			}
			m_meshBuffer[i].UpdateVertices();
			m_meshBuffer[i].UpdateColors();

			// 実態を持ってるか確かめます
			if ((m_rule.radius + 0.01f) >= radius &&
				(m_rule.radius - 0.01f) <= radius)
			{
				collisionActive = true;
			}
		}

		// パーティクル更新
		m_particle.Update();
		aliveCount += (m_particle.IsAlive()) ? 1 : 0;

		// キルタイム管理
		m_alphaRate = Mathf.Max(0f, m_alphaRate - EffectHelper.GetRateDelta(m_rule.fadeSpeed));
		// The rings count as alive while the fade stays above zero, so the effect survives as long
		// as either the rings or the particles remain.
		aliveCount += (m_alphaRate > 0f) ? 1 : 0;

		// 点滅管理
		m_blinkRate += EffectHelper.GetRateDelta(m_rule.blinkSpeed);
		if (m_blinkRate > 2f)
		{
			// Wrapping by subtracting 2 keeps any overshoot, so the pulse phase does not drift.
			m_blinkRate -= 2f;
		}

		// 生存中エフェクトが０になったら削除
		if (aliveCount == 0)
		{
			// Stops the effect once the particles are dead and the fade has reached zero, which
			// disables and collapses the rings.
			Kill();
		}
		return collisionActive;
	}
}
