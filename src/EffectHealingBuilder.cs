/*
 * Drives a healing effect made of two particle emitters that share the same renderers: a
 * ground-level burst, and glowing particles that follow spiral paths around the origin. Construct
 * builds both emitters and their rule objects once. SetRule and SetPos store the caller's
 * settings. The first Request after the effect has stopped scales every size, gravity and path
 * from the stored Rule; every Request then re-anchors both emitters at the stored position and
 * requests them. Update advances both emitters and calls Kill once neither reports alive. SetRule
 * must come before the first Request.
 */
using System;
using UnityEngine;

/// <summary> 回復のエフェクトビルダー </summary>
public class EffectHealingBuilder : EffectBuilderBase
{
	/// <summary> パーティクル生成 </summary>
	protected EffectEasyParticle_Base_Builder m_particle;
	protected EffectEasyParticle_Base_Builder.Rule m_particleRule;

	/// <summary> 溜め光 </summary>
	protected EffectEasyParticle_Path_Builder m_bright;
	protected EffectEasyParticle_Path_Builder.Rule m_brightRule;
	protected EffectEasyParticle_Path_Builder.PathPoint[] m_brightPath;

	//--------------------------------------------------------

	/// <summary> ルール </summary>
	protected Rule m_rule;

	/// <summary> 原点座標 </summary>
	protected Vector3 m_pos;

	//--------------------------------------------------------

	/// <summary> ルール </summary>
	[System.Serializable]
	public class Rule
	{
		/// <summary> 当たり判定半径 </summary>
		public float radius;

		/// <summary> 当たり判定高さ </summary>
		public float height;

		// パーティクルカラー
		public ColorSet[] particleColor;
		// パーティクルUV座標
		public UVRect[] particleUVRect;

		// 溜め光カラー
		public ColorSet[] brightColor;
		// 溜め光UV座標
		public UVRect[] brightUVRect;
	};

	//--------------------------------------------------------

    public EffectHealingBuilder()
    {
    }

    /// <summary> 準備工程 </summary>
    public bool Construct(EffectMeshRenderer effectRenderer, int particleCount, int brightCount, int brightPathCount)
	{
		if (effectRenderer == null)
		{
			return false;
		}
		// Wraps the single renderer in a one-element array so both overloads share the same setup
		// path.
		return Construct(new EffectMeshRenderer[] { effectRenderer }, particleCount, brightCount, brightPathCount);
	}

	/// <summary> 準備工程 </summary>
	public bool Construct(EffectMeshRenderer[] effectRenderer, int particleCount, int brightCount, int brightPathCount)
	{
		// Only the array itself is checked; its elements are passed on to the emitters as they
		// are.
		if (effectRenderer == null)
		{
			return false;
		}

		// 演出用パーティクル出現処理
		m_particleRule = new EffectEasyParticle_Base_Builder.Rule();
        // The rate is the reciprocal of the count: particleCount 20 gives 0.05. A count of zero
        // gives float infinity here, not an exception.
        m_particleRule.birthRate = 1f / particleCount;
        m_particleRule.birthRadius = new RangeF();
		// The Y component of this scale is zero, while X and Z stay at one.
		m_particleRule.birthRadiusScale = new Vector3(1f, 0f, 1f);
		m_particleRule.birthAngle = new RangeF(-180f, 180f);
		m_particleRule.birthWidth = new RangeF(); // 構築時に上書きします
		m_particleRule.deadWidth = new RangeF();
		m_particleRule.birthHeight = new RangeF();
		m_particleRule.deadHeight = new RangeF();
		m_particleRule.velocty = new RangeF(0f, 0f);
		m_particleRule.rotSpeed = new RangeF(0f, 0f);
		m_particleRule.gravity = new RangeF();
		m_particleRule.accelerationRate = new RangeF(0f, 0f);
		// Unlike the glow, whose life span Request sets to 0.4 to 0.6, this 0.8 to 1.2 second
		// range is fixed here and never changed afterwards.
		m_particleRule.lifeSpanSec = new RangeF(0.8f, 1.2f);
		m_particleRule.isBlink = false;
		m_particleRule.blinkSpanSec = null;
		m_particleRule.color = null; // 構築時に上書きします
		m_particleRule.UV = null; // 構築時に上書きします
		m_particle = new EffectEasyParticle_Base_Builder();
		m_particle.Construct(effectRenderer, new EffectEasyParticle_Base_Builder.InitParam(particleCount));
		m_particle.SetRule(m_particleRule);

		// 溜め光のパス
		m_brightPath = new EffectEasyParticle_Path_Builder.PathPoint[brightPathCount];
		for (int i = 0; i < m_brightPath.Length; ++i)
		{
			m_brightPath[i] = new EffectEasyParticle_Path_Builder.PathPoint();
			m_brightPath[i].point = new Vector3[8];
		}
		m_brightRule = new EffectEasyParticle_Path_Builder.Rule();
		m_brightRule.birthRate = 1f / brightCount;
		m_brightRule.birthRadius = new RangeF();
		m_brightRule.deadRadius = new RangeF();
		m_brightRule.birthRadiusScale = Vector3.one;
		m_brightRule.birthWidth = new RangeF();
		m_brightRule.deadWidth = new RangeF();
		m_brightRule.birthHeight = new RangeF();
		m_brightRule.deadHeight = new RangeF();
		m_brightRule.rotSpeed = new RangeF(0f, 0f);
		m_brightRule.lifeSpanSec = new RangeF();
		m_brightRule.isBlink = true;
		m_brightRule.blinkSpanSec = new RangeF(0.2f, 0.3f);
		m_brightRule.color = null;
		m_brightRule.UV = null;
		m_bright = new EffectEasyParticle_Path_Builder();
		m_bright.Construct(effectRenderer, new EffectEasyParticle_Path_Builder.InitParam(brightCount));
		// Request later changes the fields of this rule object in place; no further SetRule call
		// is made on the emitter.
		m_bright.SetRule(m_brightRule);
		// The emitter is given the same array that Request later fills, so Request must run before
		// the glow paths hold real positions.
		m_bright.SetPath(m_brightPath);

		return true;
	}

	/// <summary> 破棄処理 </summary>
	public void Dest()
	{
		// エフェクト削除
		m_particle.Dest();
		// Needs a successful Construct first, because both emitters are null until then.
		m_bright.Dest();
	}

	/// <summary> ルール設定 </summary>
	public void SetRule(Rule rule)
	{
		// The reference is stored as it is and read only when Request runs while the effect is not
		// alive, so changes made during playback apply after the next stop.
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
			// Returns false and does nothing when the effect has already stopped, so repeated
			// calls are harmless.
			return false;
		}

		// エフェクト終了
        m_particle.Kill();
        m_bright.Kill();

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
			// 演出用パーティクル
			m_particleRule.birthRadius.min = m_rule.radius * 0f;
			// All sizes scale with radius. With radius 2: birth radius 0 to 2, birth width 0.2 to
			// 0.25, dead width 0.05 to 0.0625, birth height 0.1 to 0.125, dead height 0.8 to 1.0.
			m_particleRule.birthRadius.max = m_rule.radius * 1f;
			m_particleRule.birthWidth.min = m_rule.radius * 0.1f;
			m_particleRule.birthWidth.max = m_rule.radius * 0.125f;
			m_particleRule.deadWidth.min = m_rule.radius * 0.1f / 4f;
			m_particleRule.deadWidth.max = m_rule.radius * 0.125f / 4f;
			m_particleRule.birthHeight.min = m_rule.radius * 0.1f / 2f;
			m_particleRule.birthHeight.max = m_rule.radius * 0.125f / 2f;
			m_particleRule.deadHeight.min = m_rule.radius * 0.1f * 4f;
			m_particleRule.deadHeight.max = m_rule.radius * 0.125f * 4f;
			// Gravity is scaled by the negated height: with height 2, min is -2.4 and max is -3.6.
			m_particleRule.gravity.min = -m_rule.height * 0.8f * 1.5f;
			m_particleRule.gravity.max = -m_rule.height * 1.2f * 1.5f;
			m_particleRule.color = m_rule.particleColor;
			m_particleRule.UV = m_rule.particleUVRect;

			// 溜め光のパス生成
			for (int i = 0; i < m_brightPath.Length; ++i)
			{
				// Spreads the path starting angles evenly: with four paths, init is 0, 90, 180 and
				// 270 degrees.
				float init = i / (float)m_brightPath.Length * 360f;
				Quaternion quat;
				Vector3 dir = Vector3.right * m_rule.radius * 1.25f;
				for (int j = 0; j < m_brightPath[i].point.Length; ++j)
				{
					float rate = j / (float)m_brightPath[i].point.Length;
					float ang = init + (rate * 360f);
					quat = Quaternion.Euler(0f, ang, 0f);
					// Each path turns almost a full circle at 1.25 times the radius while it
					// climbs. With radius 2 and height 2, point 2 of the path starting at 90
					// degrees has rate 0.25 and an angle of 180 degrees, which gives about (-2.5,
					// 0.75, 0). The highest point, rate 0.875, sits at 1.3125 times the height.
					m_brightPath[i].point[j] = (quat * dir) + (Vector3.up * m_rule.height * 1.5f * rate);
				}
			}

			// 溜め光のルール
			m_brightRule.birthRadius.min = m_rule.radius * 0f;
			m_brightRule.birthRadius.max = m_rule.radius * 0.5f;
			m_brightRule.deadRadius.min = m_rule.radius * 0f;
			m_brightRule.deadRadius.max = m_rule.radius * 0.5f;
			m_brightRule.birthWidth.min = m_rule.radius * 0.1f;
			m_brightRule.birthWidth.max = m_rule.radius * 0.15f;
			m_brightRule.deadWidth.min = m_rule.radius * 0.1f;
			m_brightRule.deadWidth.max = m_rule.radius * 0.15f;
			m_brightRule.birthHeight.min = m_rule.radius * 0.1f;
			m_brightRule.birthHeight.max = m_rule.radius * 0.15f;
			m_brightRule.deadHeight.min = m_rule.radius * 0.1f;
			m_brightRule.deadHeight.max = m_rule.radius * 0.15f;
			m_brightRule.lifeSpanSec.min = 0.4f;
			m_brightRule.lifeSpanSec.max = 0.6f;
			m_brightRule.color = m_rule.brightColor;
			m_brightRule.UV = m_rule.brightUVRect;
		}
		// Runs on every Request, not only on the first one. The burst is placed with SetPos, while
		// the glow uses SetOffset because its paths are built around the origin.
		m_particle.SetPos(m_pos);
		m_particle.Request();
		m_bright.SetOffset(m_pos);
		m_bright.Request();

		// 生成値をONに
		m_isAlive = true;

		return true;
	}

	/// <summary> 更新処理 </summary>
	public void Update()
	{
        // Does nothing until Request has made the effect alive.
        if (!IsAlive())
        {
			return;
        }

		// 生存中エフェクト数を調査します
		int aliveCount = 0;

		// エフェクト更新
		m_particle.Update();
		aliveCount += (m_particle.IsAlive())? 1 : 0;

		// エフェクト更新
		m_bright.Update();
		aliveCount += (m_bright.IsAlive())? 1 : 0;

		// 生存中エフェクトが０になったら削除
		if (aliveCount == 0)
		{
			// Stops this effect once both emitters have finished. A later Request then applies the
			// rule again.
			Kill();
		}
	}
}
