/*
 * Animates a pool of ring-shaped circles as a spherical shockwave, all held in one
 * PrimCircleBuilder with one circle per slot. Construct sizes the slot array and the primitive,
 * and SetRule, SetPos and SetRot feed the values that Request and Update read, so the rule must be
 * set before either runs. Request starts the first idle slot once enough of a cycle has passed
 * since the last start, or at once if the effect is dead. Update counts each live slot's rate down
 * toward zero, turns it into an arc on a sphere and writes the radius, height, color and offset
 * into that circle, then calls Kill when no slot is still live.
 */
using System;

using UnityEngine;

//----------------------------------------------------------------------------------
public class EffectSphereShockwaveBuilder : EffectBuilderBase
{
	// ------------------------------------------------.
	// 初期化.
	// ------------------------------------------------.
	[Serializable]
	public class InitParam : InitParamBase
	{
		public int m_sphereCount;
		public int m_vertexCount;

		//-----------------------------------------------
		// この.NET™ Framework データ型のインスタンスの初期化を行います.
		//-----------------------------------------------
		public InitParam(int sphereCount, int vertexCount)
		{
			// サークルの数.
			m_sphereCount = sphereCount;
			// 1枚あたりの頂点数(HVi相当).
			m_vertexCount = vertexCount;
		}
	};

	// ------------------------------------------------.
	// ルール.
	// ------------------------------------------------.
	protected EffectHelper.GetRateRoutine getRate = null;
	[Serializable]
	public class Rule
	{
		/// <summary>
		/// Selects the easing routine that Request fetches into getRate and Update applies to each
		/// slot's rate.
		/// </summary>
		public EffectHelper.MOVE_TYPE moveType;
		// 開始角度.
		public float birthAngle;
		// 終了角度.
		public float deadAngle;
		// 径.
		public float radius;
		// 長さ.
		public float length;

		// 幅角度
		public float widthAngle;
		// 表示開始スケール.
		public float radiusTopScale = 1.0f;
		// 表示終了スケール.
		public float radiusBottomScale = 1.0f;

		/// <summary>
		/// Seconds for one circle to run from rate 1 down to 0; it also paces the spawn interval in
		/// Update.
		/// </summary>
		public float lifeSpanSec;

		// UVパラメータセット.
		public UVRect uv;
		public int uvRepeatCount;

		// α値.
		public float alphaTopScale = 1.0f;
		public float alphaBottomScale = 1.0f;

		// 頂点カラーセット.
		public ColorSet color;
	};
	/// <summary>
	/// Not null-checked: Request and Update read it directly.
	/// </summary>
	protected Rule m_rule;

	// ------------------------------------------------.
	// パラメータ.
	// ------------------------------------------------.
	public struct Param
	{
		// 生存割合.
		public float lifeSpanRate;
		/// <summary>
		/// Copied from the rule at spawn, so a later SetRule does not change the timing of circles
		/// already running.
		/// </summary>
		public float lifeSpanSec;
		/// <summary>
		/// Random roll in degrees, added to the Z Euler angle of that circle's rotation in Update.
		/// </summary>
		public float randomRotAngle;
	};
	/// <summary>
	/// Indexed in step with the circle index in m_primCircle.
	/// </summary>
	protected Param[] m_param = null;
	/// <summary>
	/// Fraction of a cycle since the last spawn; Request and Kill reset it to zero.
	/// </summary>
	protected float m_interval;
	protected int m_sphereCount;

	// ------------------------------------------------.
	protected PrimCircleBuilder m_primCircle;

	//-----------------------------------------------
	// 1回限りの呼び出し.
	//-----------------------------------------------
	public bool Construct(EffectMeshRenderer effectRenderer, InitParam initParam)
	{
		if (effectRenderer == null)
		{
			return false;
		}

		// Wraps the single renderer so both overloads share one construction path.
		return Construct(new EffectMeshRenderer[] { effectRenderer }, initParam);
	}
	//-----------------------------------------------
	// 1回限りの呼び出し.
	//-----------------------------------------------
	public bool Construct(EffectMeshRenderer[] effectRenderer, InitParam initParam)
	{
		if (effectRenderer == null)
		{
			return false;
		}

		InitParam init = initParam;

		// サークルの数.
		m_sphereCount = init.m_sphereCount;

		// 初期化.
		m_primCircle = new PrimCircleBuilder();

		// パラメータセルの生成.
		m_param = new Param[m_sphereCount];
		// Only used to build the primitive; later per-circle changes go through m_primCircle
		// setters.
		PrimCircleBuilder.CircleData[] circleData = new PrimCircleBuilder.CircleData[m_sphereCount];
		for (int i = 0; i < m_sphereCount; i++)
		{
			m_param[i] = new Param();
			// 発生していない状態.
			m_param[i].lifeSpanRate = 0.0f;

			// 独自プリミティブ構築用のパラメータ.
			circleData[i] = new PrimCircleBuilder.CircleData();
			circleData[i].baseAngle = 0.0f;
			circleData[i].uvLoopDirR = false;
			circleData[i].colorLoopDirR = false;
			circleData[i].offsetPos = Vector3.zero;
			circleData[i].offsetRot = Vector3.zero;
			circleData[i].offsetScl = Vector3.zero;
		}

		// 独自プリミティブの構築.
		// 基本角度は0固定、UVはR方向にループさせない、頂点カラーはR方向にループさせない、 各オフセット値は0.
		m_primCircle.Construct(effectRenderer, circleData, init.m_vertexCount, 360.0f);

		return true;
	}
	//-----------------------------------------------
	// 1回限りの呼び出し.
	//-----------------------------------------------
	public void Dest()
	{
		// 独自プリミティブの破棄.
		m_primCircle.Dest();
	}

	//-----------------------------------------------
	public void SetRule(Rule rule)
	{
		m_rule = rule;
	}
	//-----------------------------------------------
	protected Vector3 m_pos = Vector3.zero;
	public void SetPos(Vector3 pos)
	{
		m_pos = pos;
	}
	//-----------------------------------------------
	protected Vector3 m_rot = Vector3.zero;
	public void SetRot(Vector3 rot)
	{
		m_rot = rot;
	}

	//-----------------------------------------------
	public override bool Kill()
	{
		if (!IsAlive())
		{
			return false;
		}

		// すぐに不可視.
		m_primCircle.Minimize();
		// Minimize alone leaves the primitive drawn, and disabling it hides it until Request
		// re-enables it.
		m_primCircle.enabled = false;

		m_interval = 0.0f;
		base.Kill();

		return true;
	}
	//-----------------------------------------------
	public override bool Request()
	{
		// Throttles spawning: with 4 circles a new one starts only after the interval reaches
		// 0.25, a quarter of lifeSpanSec. If every slot is busy nothing starts and the interval
		// keeps growing.
		if (m_interval >= 1.0f / m_sphereCount || !IsAlive())
		{
			for (int i = 0; i < m_sphereCount; i++)
			{
				if (m_param[i].lifeSpanRate > 0.0f)
				{
					continue;
				}

				// A rate above zero marks the slot live, and Update counts it down to zero.
				m_param[i].lifeSpanRate = 1.0f;
				m_param[i].lifeSpanSec = m_rule.lifeSpanSec;
				m_param[i].randomRotAngle = Helper.GetDegreeRandom();

				// 生成.
				// サークルのUV情報を変更する.
				m_primCircle.SetUV(i, m_rule.uv);
				m_primCircle.SetUVRepeatCount(i, m_rule.uvRepeatCount);

				// レートリセット.
				m_interval = 0.0f;

				// At most one circle starts per call.
				break;
			}
		}

		// レート更新ルーチン取得.
		getRate = EffectHelper.Get_GetRateRoutine(m_rule.moveType, false);

		// 可視プリミティブに切り替え.
		m_primCircle.enabled = true;

		// The effect is marked alive even when no slot was free.
		m_isAlive = true;
		return true;
	}
	//-----------------------------------------------
	public void Update()
	{
		if (!IsAlive())
		{
			return;
		}

		// 生存サークルの数.
		int liveCount = 0;
		Quaternion quaternion;
		Quaternion quaternionForPos = Quaternion.Euler(m_rot);

		// Grows by the same per-frame step that a slot with the rule's lifeSpanSec loses from its
		// rate.
		m_interval += EffectHelper.GetRateDelta(m_rule.lifeSpanSec);

		for (int i = 0; i < m_sphereCount; i++)
		{
			// 生存中.
			if (m_param[i].lifeSpanRate > 0.0f)
			{
				// 移動割合.
				m_param[i].lifeSpanRate -= EffectHelper.GetRateDelta(m_param[i].lifeSpanSec);

				// 寿命を満了. (すぐに不可視状態にする)
				if (m_param[i].lifeSpanRate <= 0.0f)
				{
					// Collapses the finished circle to zero size and clear color so it disappears
					// at once.
					m_primCircle.SetRadiusIn(i, 0.0f);
					m_primCircle.SetRadiusOut(i, 0.0f);
					m_primCircle.SetHeightIn(i, 0.0f);
					m_primCircle.SetHeightOut(i, 0.0f);
					m_primCircle.SetWidthOffsetTop(i, 0.0f);
					m_primCircle.SetWidthOffsetBottom(i, 0.0f);
					m_primCircle.SetHeightOffsetTop(i, 0.0f);
					m_primCircle.SetHeightOffsetBottom(i, 0.0f);
					m_primCircle.SetColorIn(i, Color.clear);
					m_primCircle.SetColorOut(i, Color.clear);
				}
				// 生存中.
				else
				{
					// レートの取得.
					float rate = getRate(m_param[i].lifeSpanRate);

					// An eased rate of 1 gives birthAngle and 0 gives deadAngle, for example birth
					// 10, dead 90 and rate 0.5 give 50; negative angles are clamped to 0.
					float ang1 = Mathf.Lerp(m_rule.deadAngle, m_rule.birthAngle, rate);
					ang1 = ((ang1 < 0.0f) ? 0.0f : ang1);
					float ang2 = ang1 + m_rule.widthAngle;
					ang2 = ((ang2 < 0.0f) ? 0.0f : ang2);

					// Scale eases with rate squared: with top 1, bottom 2 and rate 0.5, the weight
					// 0.25 gives 1.75.
					float radsc = Mathf.Lerp(m_rule.radiusBottomScale, m_rule.radiusTopScale, rate * rate);

					Vector3 p1;
					// Turning forward about X puts the point on a unit circle: y is minus the sine
					// and z the cosine of the angle, so 30 gives y -0.5 and z about 0.866.
					quaternion = Quaternion.Euler(Vector3.right * ang1);
					p1 = quaternion * Vector3.forward;

					Vector3 p2;
					quaternion = Quaternion.Euler(Vector3.right * ang2);
					p2 = quaternion * Vector3.forward;

					// 色の更新.
					// ---------------------------------- タイミング調整用の値。
					Color resultColorIn = new Color();
					resultColorIn = (Color)m_rule.color.GetReverseLerp(m_param[i].lifeSpanRate);
					// Fades alpha over the last quarter of life: rate 0.1 scales it by 0.4, and
					// above 0.25 it is unchanged.
					resultColorIn.a *= Mathf.Clamp(m_param[i].lifeSpanRate * 4, 0, 1);

					// The inner edge follows ang1 and the outer edge ang2, so widthAngle sets the
					// band width on the sphere.
					m_primCircle.SetRadiusIn(i, p1.y * m_rule.radius * radsc);
					m_primCircle.SetRadiusOut(i, p2.y * m_rule.radius * radsc);
					m_primCircle.SetHeightIn(i, p1.z * m_rule.length);
					m_primCircle.SetHeightOut(i, p2.z * m_rule.length);
					m_primCircle.SetWidthOffsetTop(i, 0.0f);
					m_primCircle.SetWidthOffsetBottom(i, 0.0f);
					m_primCircle.SetHeightOffsetTop(i, 0.0f);
					m_primCircle.SetHeightOffsetBottom(i, 0.0f);
					Color cin = resultColorIn;
					cin.a *= m_rule.alphaTopScale;
					m_primCircle.SetColorIn(i, cin);
					Color cout = resultColorIn;
					cout.a *= m_rule.alphaBottomScale;
					m_primCircle.SetColorOut(i, cout);

					// サークル独自の設定.
					m_primCircle.SetColorLoopDirR(i, true);
					// 座標に反映.
					Vector3 setPos = quaternionForPos * (new Vector3(0, 0, -m_rule.length)) + m_pos;
					m_primCircle.SetOffsetPos(i, setPos);
					m_primCircle.SetOffsetRot(i, m_rot + Vector3.forward * m_param[i].randomRotAngle);

					// 死んだらカウントしない.
					liveCount++;
				}
			}
		}

		// 独自プリミティブの更新.
		m_primCircle.Update();

		// 生きているサークルがゼロなら、死亡させる.
		if (liveCount == 0)
		{
			// Kill clears the alive flag, so the next Request starts a circle without waiting.
			Kill();
		}
	}
};
