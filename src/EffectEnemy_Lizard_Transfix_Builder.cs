/*
 * Plays a shockwave ring and a pair of counter-rotating whirlwinds at one position and
 * orientation, using two child builders that share the given renderers. Construct builds both
 * children with fixed rules, and SetRule, SetPos and SetRot must come before Request. Sizes
 * derived from the rule are copied into the child rules only when a Request starts from a dead
 * state. Every Request emits one shockwave and two winds. Update advances both children each frame
 * and kills this effect once neither is alive.
 */
using UnityEngine;

public class EffectEnemy_Lizard_Transfix_Builder : EffectBuilderBase
{
	#region SERIALIZE
	[System.Serializable]
	public class Rule
	{
		/// <summary>
		/// Base sizes: the shockwave uses them directly, and the wind's widths, radii and heights
		/// are multiples of them.
		/// </summary>
		public float radius = 0f;	//半径
		public float length = 0f;	//長さ
		public UVRect shockwaveUVRect = null;	//衝撃波 UV
		public int shockwaveUVRectRepeatCount = 0;	//衝撃波 UV周回数
		public ColorSet shockwaveColor = null;	//衝撃波 色
		public UVRect[] windUVRect = null;	//風 UV
		public ColorSet[] windColor = null;	//風 色
	}
	#endregion


	protected EffectSphereShockwaveBuilder m_shockwave = null;	//衝撃波
	protected EffectSphereShockwaveBuilder.Rule m_shockwaveRule = null;	//衝撃波・ルール

	protected EffectWhirlwindBuilder m_wind = null;	//風
	protected EffectWhirlwindBuilder.Rule m_windRule = null;	//風・ルール



	protected EffectEnemy_Lizard_Transfix_Builder.Rule m_rule = null;	//ルール
	protected Vector3 m_pos = new Vector3();	//位置
	protected Vector3 m_rot = new Vector3();	//向き



	//構築
	public bool Construct(EffectMeshRenderer effectRenderer, int ringCount, int ringVertexCount, int windCount, int windVertexCount)
	{
		// Wraps the single renderer in a one-element array; a null renderer fails before anything
		// is built.
		if (null == effectRenderer) {
			return false;
		}

		EffectMeshRenderer[] effectRendererList = { effectRenderer };

		return this.Construct(effectRendererList, ringCount, ringVertexCount, windCount, windVertexCount);
	}

	//構築
	public bool Construct(EffectMeshRenderer[] effectRenderer, int ringCount, int ringVertexCount, int windCount, int windVertexCount)
	{
		if (null == effectRenderer) {
			return false;
		}

		//衝撃波
		m_shockwaveRule = new EffectSphereShockwaveBuilder.Rule();
		m_shockwaveRule.moveType = EffectHelper.MOVE_TYPE.NORMAL;
		m_shockwaveRule.birthAngle = 0f;
		m_shockwaveRule.deadAngle = 45f;
		// Radius, length, UV and color are placeholders that Request overwrites from m_rule.
		m_shockwaveRule.radius = 0f;
		m_shockwaveRule.radiusTopScale = 0f;
		m_shockwaveRule.radiusBottomScale = 1f;
		m_shockwaveRule.alphaTopScale = 1f;
		m_shockwaveRule.alphaBottomScale = 1f;
		m_shockwaveRule.length = 0f;
		m_shockwaveRule.widthAngle = 22.5f;
		// Lifespan grows by 0.1 s per ring, e.g. 5 rings last 0.5 s.
		m_shockwaveRule.lifeSpanSec = 0.1f * ringCount;
		m_shockwaveRule.uv = null;
		m_shockwaveRule.uvRepeatCount = 1;
		m_shockwaveRule.color = null;

		m_shockwave = new EffectSphereShockwaveBuilder();
		m_shockwave.Construct(effectRenderer, new EffectSphereShockwaveBuilder.InitParam(ringCount, ringVertexCount));
		m_shockwave.SetRule(m_shockwaveRule);

		//風
		m_windRule = new EffectWhirlwindBuilder.Rule();
		// Rate is the reciprocal of the wind count, e.g. 10 winds give 0.1.
		m_windRule.birthRate = 1f / (float)windCount;
		m_windRule.windLengthRate = 0.5f;
		// Ranges created empty here are filled in Request; every Request also overwrites the
		// rotate speeds set here.
		m_windRule.birthWidthRange = new RangeF();
		m_windRule.deadWidthRange = new RangeF();
		m_windRule.birthTopRadiusRange = new RangeF(0f, 0f);
		m_windRule.deadTopRadiusRange = new RangeF();
		m_windRule.birthBottomRadiusRange = new RangeF(0f, 0f);
		m_windRule.deadBottomRadiusRange = new RangeF(0f, 0f);
		m_windRule.birthTopHeightRange = new RangeF(0f, 0f);
		m_windRule.deadTopHeightRange = new RangeF();
		m_windRule.birthBottomHeightRange = new RangeF(0f, 0f);
		m_windRule.deadBottomHeightRange = new RangeF(0f, 0f);
		m_windRule.birthRotateSpeed = new RangeF(300f, 400f);
		m_windRule.deadRotateSpeed = new RangeF(300f, 400f);
		m_windRule.lifeSpanSec = new RangeF(0.2f, 0.3f);
		m_windRule.uv = null;
		m_windRule.color = null;
		m_windRule.fadeInFlg = false;
		m_windRule.isBirthAngleRange = false;
		m_windRule.birthAngleRange = null;
		m_windRule.replaceYZFlg = false;

		m_wind = new EffectWhirlwindBuilder();
		m_wind.Construct(effectRenderer, new EffectWhirlwindBuilder.InitParam(windCount, windVertexCount));
		m_wind.SetRule(m_windRule);

		return true;
	}

	//破棄
	public void Dest()
	{
		//衝撃波
		m_shockwave.Dest();

		//風
		m_wind.Dest();
	}

	//ルール設定
	public void SetRule(EffectEnemy_Lizard_Transfix_Builder.Rule rule)
	{
		m_rule = rule;
	}

	//位置設定
	public void SetPos(Vector3 pos)
	{
		m_pos = pos;
	}

	//向き設定
	public void SetRot(Vector3 rot)
	{
		m_rot = rot;
	}

	//エフェクト削除
	public override bool Kill()
	{
		// Returns false when already dead; otherwise it kills both children before the base class
		// clears the alive flag.
		if (false == this.IsAlive()) {
			return false;
		}

		//衝撃波
		m_shockwave.Kill();

		//風
		m_wind.Kill();

		base.Kill();

		return true;
	}

	//エフェクト作成要求
	public override bool Request()
	{
		//衝撃波
		if (false == this.IsAlive()) {
			// Rule-derived settings are copied only when starting from a dead state, so a rule
			// change takes effect on the next fresh Request.
			m_shockwaveRule.moveType = EffectHelper.MOVE_TYPE.NORMAL;
			m_shockwaveRule.radius = m_rule.radius;
			m_shockwaveRule.length = -m_rule.length;
			m_shockwaveRule.uv = m_rule.shockwaveUVRect;
			m_shockwaveRule.uvRepeatCount = m_rule.shockwaveUVRectRepeatCount;
			m_shockwaveRule.color = m_rule.shockwaveColor;
		}

		m_shockwave.SetPos(m_pos);
		m_shockwave.SetRot(m_rot);
		m_shockwave.Request();

		//風
		if (false == this.IsAlive()) {
			// Widths scale with radius, e.g. radius 2 gives birth widths 0.3–0.4 and dead widths
			// 0.4–0.5.
			m_windRule.birthWidthRange.min = m_rule.radius * 0.15f;
			m_windRule.birthWidthRange.max = m_rule.radius * 0.2f;
			m_windRule.deadWidthRange.min = m_rule.radius * 0.2f;
			m_windRule.deadWidthRange.max = m_rule.radius * 0.25f;
			m_windRule.uv = m_rule.windUVRect;
			m_windRule.color = m_rule.windColor;
		}

		m_wind.SetCenterPos(m_pos);
		m_wind.SetCenterRot(m_rot);
		//上から下
		m_windRule.deadTopRadiusRange.min = m_rule.radius * 3f;
		m_windRule.deadTopRadiusRange.max = m_rule.radius * 4f;
		m_windRule.deadTopHeightRange.min = m_rule.length * 0.75f;
		m_windRule.deadTopHeightRange.max = m_rule.length * 1.25f;
		m_windRule.deadBottomRadiusRange.min = m_rule.radius * 0.1f;
		m_windRule.deadBottomRadiusRange.max = m_rule.radius * 0.1f;
		m_windRule.deadBottomHeightRange.min = 0;
		m_windRule.deadBottomHeightRange.max = 0;
		m_windRule.birthRotateSpeed.min = 200f;
		m_windRule.birthRotateSpeed.max = 300f;
		m_windRule.deadRotateSpeed.min = 200f;
		m_windRule.deadRotateSpeed.max = 300f;
		m_wind.Request();
		//下から上
		m_windRule.deadTopRadiusRange.min = m_rule.radius * 0.1f;
		m_windRule.deadTopRadiusRange.max = m_rule.radius * 0.1f;
		m_windRule.deadTopHeightRange.min = 0;
		m_windRule.deadTopHeightRange.max = 0;
		m_windRule.deadBottomRadiusRange.min = m_rule.radius * 3f;
		m_windRule.deadBottomRadiusRange.max = m_rule.radius * 4f;
		m_windRule.deadBottomHeightRange.min = m_rule.length * 0.75f;
		m_windRule.deadBottomHeightRange.max = m_rule.length * 1.25f;
		m_windRule.birthRotateSpeed.min = -200f;
		m_windRule.birthRotateSpeed.max = -300f;
		m_windRule.deadRotateSpeed.min = -200f;
		m_windRule.deadRotateSpeed.max = -300f;
		m_wind.Request();

		m_isAlive = true;

		return true;
	}

	//更新
	public void Update()
	{
		if (false == this.IsAlive()) {
			return;
		}

		int cnt = 0;

		//衝撃波
		m_shockwave.Update();
		// Each child counts once while alive; when neither is alive, the effect kills itself.
		cnt += (m_shockwave.IsAlive() ? 1 : 0);

		//風
		m_wind.Update();
		cnt += (m_wind.IsAlive() ? 1 : 0);

		if (cnt == 0) {
			Kill();
		}
	}
}
