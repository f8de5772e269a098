/*
 * Animates a single shockwave built from three concentric circle bands drawn through a
 * PrimCircleBuilder. Construct sets the three circles once at 0, 120 and 240 degrees, tipped by
 * -90 degrees on X. Request starts one wave only when none is running, sets radii, transforms and
 * UVs, and arms a per-frame start counter. Each Update derives radius and colour scales from the
 * move type and remaining life, then calls Kill when life reaches 0.
 */
using UnityEngine;

//* ********************************************************************************************************************************************************************
//* 衝撃波 ビルダー
//* ********************************************************************************************************************************************************************
public class EffectImpactShockwaveBuilder : EffectBuilderBase
{
	#region - 定数 -
	private const int				MAX_CIRCLE_COUNT	= 3;		//!< 最大円数
	/// <summary>
	/// Number of frames spent in the SMALL_OUT growth phase before the shrink phase starts.
	/// </summary>
	private const int				FRAME_BIRTH_COUNT	= 3;		//!< 生成フレーム数

	public enum MOVE_TYPE
	{
		SMALL_OUT,
		LARGE_OUT,
	}
	#endregion


	#region - メンバ変数 -
	protected EffectImpactShockwaveBuilder.Rule			m_rule;				//!< ルール
	protected int										m_colorElem;

	protected float										m_lifeSpanBase;		//!< 生存時間
	protected float										m_lifeSpanCnt;		//!< 生存時間
	/// <summary>
	/// Frames left in the SMALL_OUT growth phase; it is 0 for LARGE_OUT, which starts counting life
	/// at once.
	/// </summary>
	protected int										m_birthCnt;			//!< 生存カウンタ

	protected PrimCircleBuilder							m_primCircle;		//!< 円ビルダー

	protected Vector3									m_pos;				//!< 位置
	protected Vector3									m_rot;				//!< 角度
	protected Vector3									m_sclOffset;		//!< スケールオフセット
	#endregion


	#region - サブクラス -
	/// <summary>
	/// 初期化用パラメータ
	/// </summary>
	[System.Serializable]
	public class InitParam : InitParamBase
	{
		public int m_vertexCount;		//!< 円の頂点数
		public InitParam(int vertexCount)
		{
			m_vertexCount = vertexCount;
		}
	}

	/// <summary>
	/// 生成ルール
	/// </summary>
	[System.Serializable]
	public class Rule
	{
		public float baseSize;			//!< 基本の大きさ
		public float aspectRate;		//!< 縦横比率
		public float lifeSpanSec;		//!< 生存時間
		public UVRect uv;				//!< UV
		public int uvRepeatCount;		//!< UVリピートカウント
		public Color outColor;			//!< 外側
		public Color centerColor;		//!< 内側
		public MOVE_TYPE moveType;		//!< 動作タイプ
	}
	#endregion


	//* ===============================================================================
	#region - 公開メソッド -
	/// <summary>
	/// 生成
	/// </summary>
	/// <returns>成功したか</returns>
	/// <param name="effectRenderer">使用するエフェクトレンダラー</param>
	public bool Construct(EffectMeshRenderer effectRenderer, InitParam initParam)
	{
		if (effectRenderer == null)
		{
			return false;
		}
		return Construct(new EffectMeshRenderer[]{effectRenderer}, initParam);
	}

	/// <summary>
	/// 生成
	/// </summary>
	/// <returns>成功したか</returns>
	/// <param name="effectRenderer">使用するエフェクトレンダラー</param>
	public bool Construct(EffectMeshRenderer[] effectRenderer, InitParam initParam)
	{
		if (effectRenderer == null)
		{
			return false;
		}

		InitParam i_param			= (InitParam)initParam;

		// 円ビルダー
		m_primCircle				= new PrimCircleBuilder();
		PrimCircleBuilder.CircleData[] circle		= new PrimCircleBuilder.CircleData[MAX_CIRCLE_COUNT];
		for (int i=0; i<MAX_CIRCLE_COUNT; ++i)
		{
			circle[i]				= new PrimCircleBuilder.CircleData();
			// Spreads the circles evenly: 0, 120 and 240 degrees.
			circle[i].baseAngle		= ((float)i / (float)MAX_CIRCLE_COUNT) * 360.0f;	//!< 法線方向
			circle[i].uvLoopDirR	= false;	//!< UVループ方向（true : 右回り）
			circle[i].colorLoopDirR	= true;		//!< カラーループ方向（true : 右回り）
			circle[i].offsetPos		= Vector3.zero;	//!< オフセット座標
			circle[i].offsetRot		= new Vector3(-90.0f, 0.0f, 0.0f);	//!< オフセット角度
			circle[i].offsetScl		= Vector3.zero;	//!< オフセットスケール
		}
		m_primCircle.Construct(effectRenderer, circle, i_param.m_vertexCount, 360.0f);
		return true;
	}


	/// <summary>
	/// 破棄
	/// </summary>
	public void Dest()
	{
		m_primCircle.Dest();
	}


	/// <summary>
	/// 生成ルール設定
	/// * 途中更新はできない
	/// </summary>
	/// <param name="rule">生成ルール</param>
	public void SetRule(Rule rule)
	{
		m_rule			= rule;
	}


	/// <summary>
	/// 発生位置
	/// </summary>
	/// <param name="pos">位置</param>
	/// * 地表高度
	public void SetPos(Vector3 pos)
	{
		m_pos			= pos;
	}


	/// <summary>
	/// 回転
	/// </summary>
	/// <param name="rot">角度</param>
	public void SetRot(Vector3 rot)
	{
		m_rot			= rot;
	}


	/// <summary>
	/// オフセットスケール
	/// </summary>
	/// <param name="scl">スケール</param>
	public void SetSclOffset(Vector3 scl)
	{
		m_sclOffset		= scl;
	}


	/// <summary>
	/// エフェクトを停止
	/// </summary>
	/// <returns>成功したか</returns>
	public override bool Kill()
	{
		if (!IsAlive())
		{
			return false;
		}
		m_primCircle.Minimize();
		m_primCircle.enabled	= false;
		base.Kill();
		return true;
	}


	/// <summary>
	/// ブリット生成リクエスト
	/// </summary>
	/// <returns>成功したか</returns>
	public override bool Request()
	{
		// A wave already running blocks a restart; Request returns false until Kill.
		if (IsAlive())
		{
			return false;
		}
		// スケールを設定
		for (int i=0; i<MAX_CIRCLE_COUNT; ++i)
		{
			// Starting radii that the first Update overwrites; for baseSize 2, circle 1 gets an
			// inner radius of 4 - 1/3 and an outer radius of 2 - 1/3.
			float size			= m_rule.baseSize * 2.0f - (1.0f / MAX_CIRCLE_COUNT) * i;
			float sizeOut		= m_rule.baseSize * 1.0f - (1.0f / MAX_CIRCLE_COUNT) * i;

			float radiusYIn		= (m_rule.baseSize * (2.0f/3.0f)  +  (m_rule.baseSize/2.0f) * i) * m_rule.aspectRate;
			float radiusYOut	= 0.0f;

			m_primCircle.SetRadiusIn(i, size);
			m_primCircle.SetRadiusOut(i, sizeOut);
			m_primCircle.SetHeightIn(i, radiusYIn);
			m_primCircle.SetHeightOut(i, radiusYOut);
			m_primCircle.SetWidthOffsetTop(i, 0.0f);
			m_primCircle.SetWidthOffsetBottom(i, 0.0f);
			m_primCircle.SetHeightOffsetTop(i, 0.0f);
			m_primCircle.SetHeightOffsetBottom(i, 0.0f);
			m_primCircle.SetBaseAngle(i, 360.0f / MAX_CIRCLE_COUNT * i);

			m_primCircle.SetOffsetPos(i, m_pos);
			m_primCircle.SetOffsetRot(i, m_rot);
			m_primCircle.SetOffsetScl(i, m_sclOffset);
			m_primCircle.SetUV(i, m_rule.uv);
			m_primCircle.SetUVRepeatCount(i, m_rule.uvRepeatCount);
		}
		m_primCircle.enabled	= true;
		m_isAlive				= true;

		// 生存カウンタ
		switch(m_rule.moveType)
		{
			case MOVE_TYPE.SMALL_OUT :	m_birthCnt = FRAME_BIRTH_COUNT;		break;
			case MOVE_TYPE.LARGE_OUT :	m_birthCnt = 0;						break;
		}

		// 経過割合
		m_lifeSpanBase		= m_rule.lifeSpanSec;
		// Life starts at 1.0 and counts down by a step derived from lifeSpanSec.
		m_lifeSpanCnt		= 1.0f;

		return true;
	}


	/// <summary>
	/// 更新
	/// </summary>
	public void Update()
	{
		if (!IsAlive())
		{
			return;
		}
		float scaleRate		= 0.0f;
		float buffMul		= m_rule.baseSize;
		Color col;
		float alpha;

		float radNumGoal	= 0.0f;
		float scaleMulGoal	= 0.0f;
		// 移動
		switch(m_rule.moveType)
		{
			case MOVE_TYPE.SMALL_OUT :
				if (m_birthCnt >= 0)
				{
					// Growth runs for four frames (counter 3, 2, 1, 0), giving scaleRate 0, 1/3,
					// 2/3 and 1, so scaleMulGoal rises from 1 to 1.5.
					scaleRate		= 1.0f - (float)m_birthCnt / FRAME_BIRTH_COUNT;
					radNumGoal		= 1.0f;			// 最大
					scaleMulGoal	= 1.0f + 0.5f*scaleRate;
					m_birthCnt--;
				}else{
					// Afterwards, as life drops from 1 to 0, radNumGoal goes from 1 to 2 and
					// scaleMulGoal from 1 to 0.25.
					scaleRate		= m_lifeSpanCnt;
					radNumGoal		= 1.0f + ((1.0f - scaleRate)*1.0f);				// 拡張
					scaleMulGoal	= 0.25f + scaleRate*(1.0f - 0.25f);				// 縮小
				}
				break;
			case MOVE_TYPE.LARGE_OUT :
				scaleRate			= m_lifeSpanCnt;
				// With life s, radNumGoal goes from 0.5 at s=1 to 1 at s=0 and scaleMulGoal from 0
				// to 1; s=0.5 gives 0.875 and 0.75.
				radNumGoal			= (1.0f - (scaleRate * scaleRate)) * 0.5f + 0.5f;	// 最小
				scaleMulGoal		= 1.0f - (scaleRate * scaleRate);					// 拡張
				break;
		}

		// 色
		alpha				= Mathf.Clamp(scaleRate * 4.0f, 0.0f, 1.0f);

		// 振り分け
		for (int i=0; i<MAX_CIRCLE_COUNT; ++i)
		{
			// 大きさ

			float radiusYBase	= buffMul * (2.0f/3.0f + i * 0.5f);
			// For baseSize 2 and circle 1 at both scales 1 with aspect 1: base 2*(2/3+0.5)=2.33,
			// outer 2*0.75=1.5 and inner radius 1.5+1=2.5.
			float radiusYIn		= radiusYBase * m_rule.aspectRate * scaleMulGoal;
			float radiusYOut	= buffMul * (1.0f - 0.25f * i) * radNumGoal;

			float radiusXY		= radiusYOut + m_rule.baseSize * 0.5f * scaleMulGoal;

			// 場合分け
			col					= Color.Lerp(m_rule.outColor, m_rule.centerColor, (float)i/(MAX_CIRCLE_COUNT - 1));
			// Alpha is clamp(scaleRate*4), so the wave fades out over the last quarter of
			// scaleRate and is invisible on the first SMALL_OUT frame.
			col.a				= col.a * alpha;
			m_primCircle.SetRadiusIn(i, radiusXY);
			m_primCircle.SetRadiusOut(i, radiusYOut);
			m_primCircle.SetHeightIn(i, radiusYIn);

			m_primCircle.SetColorOut(i, col);
			// The inner edge gets half of the outer edge's alpha.
			col.a				= col.a * 0.5f;
			m_primCircle.SetColorIn(i, col);
		}

		// 更新
		m_primCircle.Update();

		// 寿命処理
		if (m_birthCnt <= 0)
		{
			// The countdown begins on the frame that brings m_birthCnt to 0, so in SMALL_OUT life
			// starts running during the last two growth frames.
			m_lifeSpanCnt		-= EffectHelper.GetRateDelta(m_lifeSpanBase);
		}

		if (m_lifeSpanCnt <= 0.0f)
		{
			Kill();
		}
	}
	#endregion
}
