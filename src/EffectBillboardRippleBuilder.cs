/*
 * Spawns and animates a pool of camera-facing ripple quads that grow or shrink between two radii
 * while their colour and alpha change over each quad's life. Construct sizes a
 * PrimBillboardBuilder and a matching Param array to the same slot count, and SetRule must run
 * before Request or Update, since both read m_rule. Each Request fills free slots with random
 * radii, lifetime, colour and UV taken from the rule. Each Update counts remaining life down,
 * pushes size and colour to the billboard, and calls Kill once no slot is left alive.
 */
using UnityEngine;

//* ********************************************************************************************************************************************************************
//* ビルボードの波紋 ビルダー
//* ********************************************************************************************************************************************************************
public class EffectBillboardRippleBuilder : EffectBuilderBase
{
	#region - メンバ変数 -
	protected EffectMeshRenderer[] m_effectRenderer;
	protected PrimBillboardBuilder m_billboard;
	/// <summary>
	/// Easing routine chosen from m_rule.moveType on each spawning Request; Update passes each
	/// slot's remaining life through it before lerping the radius.
	/// </summary>
	protected EffectHelper.GetRateRoutine getRate;

	/// <summary>
	/// Slot i drives billboard quad i; a slot is free while its lifeSpanRate is 0 or below, and
	/// Request reuses free slots in index order.
	/// </summary>
	protected Param[] m_param;				//!< パーティクルデータ
	protected int m_rippleCount;			//!< パーティクル数

	protected Rule m_rule;					//!< 生成ルール
	protected Vector3 m_pos;				//!< 中心位置(地表高度)
	#endregion


	#region - サブクラス -
	/// <summary>
	/// 初期化用パラメータ
	/// </summary>
	[System.Serializable]
	public class InitParam : InitParamBase
	{
		public int m_rippleCount;		//!< パーティクル数

		public InitParam(int rippleCount)
		{
			m_rippleCount = rippleCount;
		}
	}

	/// <summary>
	/// 生成ルール
	/// </summary>
	[System.Serializable]
	public class Rule
	{
		public EffectHelper.MOVE_TYPE moveType;
		public float birthRate;			//!< 生成割合
		public RangeF birthRadius;		//!< 生成時半径
		public RangeF deadRadius;		//!< 終了時半径
		public RangeF lifeSpanSec;		//!< 生存時間(秒)
		public UVRect[] uv;				//!< UV
		public ColorSet[] color;		//!< 頂点色
		public bool fadeInFlg;			//!< 生成時フェード
	}

	/// <summary>
	/// パーティクルパラメータ
	/// </summary>
	public struct Param
	{
		public float lifeSpanRate;
		public float lifeSpanSec;
		public float birthRadius;		//!< 生成時半径
		public float deadRadius;		//!< 終了時半径
		public ColorSet color;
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

		InitParam i_param		= (InitParam)initParam;

		m_rippleCount			= i_param.m_rippleCount;

		// ビルボード
		m_effectRenderer		= effectRenderer;
		m_billboard				= new PrimBillboardBuilder();
		// The billboard gets one quad per ripple slot so that it lines up index for index with
		// m_param.
		m_billboard.Construct(m_effectRenderer, m_rippleCount);
		m_param					= new Param[m_rippleCount];
		return true;
	}


	/// <summary>
	/// 破棄
	/// </summary>
	public void Dest()
	{
		m_billboard.Dest();
	}


	/// <summary>
	/// 生成ルール設定
	/// * 途中更新はできない
	/// </summary>
	/// <param name="rule">生成ルール</param>
	public void SetRule(Rule rule)
	{
		m_rule				= rule;
	}


	/// <summary>
	/// 発生位置
	/// </summary>
	/// <param name="pos">位置</param>
	/// * 地表高度
	public void SetPos(Vector3 pos)
	{
		m_pos				= pos;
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
		m_billboard.Minimize();
		m_billboard.enabled	= false;
		// パーティクルデータクリア
		for (int i=0; i<m_rippleCount; ++i)
		{
			// Zeroing every rate frees all slots, so the next Request can reuse any of them.
			m_param[i].lifeSpanRate		= 0f;
		}
		base.Kill();
		return true;
	}


	/// <summary>
	/// ブリット生成リクエスト
	/// </summary>
	/// <returns>成功したか</returns>
	public override bool Request()
	{
		float fBirthCnt		= m_rule.birthRate * m_rippleCount;
		// A fractional count becomes a chance of one spawn: birthRate 0.05 with 8 slots gives 0.4,
		// so one ripple spawns only when 0.4 exceeds the random value. Counts of 1 or more are
		// truncated, so 2.7 spawns 2.
		int birthCnt		= (fBirthCnt < 1.0f) ? ((fBirthCnt > Helper.GetFRandom(0.0f, 1.0f)) ? 1 : 0) : (int)fBirthCnt;
		if (birthCnt < 1)
		{
			// The builder is marked alive even when nothing spawns; Update then calls Kill if it
			// finds no active slot.
			m_isAlive		= true;
			return true;
		}

		getRate				= EffectHelper.Get_GetRateRoutine(m_rule.moveType, false);	// 移動タイプ

		// 再生可能なものを生成しなおす
		for (int i=0; i<m_rippleCount; ++i)
		{
			// 要求された数だけ
			if (m_param[i].lifeSpanRate > 0.0f)
			{
				continue;
			}

			// データ
			m_param[i].lifeSpanRate		= 1.0f;
			m_param[i].lifeSpanSec		= m_rule.lifeSpanSec.GetRandom();
			m_param[i].birthRadius		= m_rule.birthRadius.GetRandom();
			m_param[i].deadRadius		= m_rule.deadRadius.GetRandom();
			m_param[i].color			= m_rule.color[Helper.GetIRandom() % m_rule.color.Length];

			// 初期化
			m_billboard.SetPos(i, m_pos);										// 位置
			// Position and UV are sent only at spawn, so a later SetPos affects only ripples
			// spawned after it.
			m_billboard.SetUV(i, m_rule.uv[Helper.GetIRandom() % m_rule.uv.Length]);	// UV

			// 有効にする
			m_billboard.enabled			= true;
			m_isAlive					= true;

			// 一回の生成数を考慮して判定
			birthCnt--;
			// Stops once the requested count is reached; if there are fewer free slots, fewer
			// ripples spawn and no error is reported.
			if (birthCnt <= 0)
			{
				break;
			}
		}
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
		int activeCnt	= 0;
		for (int i=0; i<m_rippleCount; ++i)
		{
			// 生存チェック
			if (m_param[i].lifeSpanRate <= 0.0f)
			{
				continue;
			}

			// 時間更新
			m_param[i].lifeSpanRate		-= EffectHelper.GetRateDelta(m_param[i].lifeSpanSec);
			if (m_param[i].lifeSpanRate <= 0.0f)
			{
				// A dead slot is hidden by zero size and zero alpha rather than being removed.
				m_billboard.SetWidth(i, 0);
				m_billboard.SetHeight(i, 0);
				m_billboard.SetAlpha(i, 0);
			}else{
				float t				= getRate(m_param[i].lifeSpanRate);
				// A t of 1 gives birthRadius and a t of 0 gives deadRadius.
				float radiusSize	= Mathf.Lerp(m_param[i].deadRadius, m_param[i].birthRadius, t);

				Color color			= m_param[i].color.GetReverseLerp(m_param[i].lifeSpanRate);
				
				if (m_rule.fadeInFlg)
				{
					// 生成時にフェードイン
					if (m_param[i].lifeSpanRate > 0.8f)
					{
						// Fades in over the first fifth of life: a rate of 1.0 gives alpha 0, 0.9
						// gives half and 0.8 gives full. Below 0.8 the clamp fades out only under
						// a rate of 0.25, so 0.1 keeps 0.4 of the alpha.
						color.a		= color.a * (1.0f - m_param[i].lifeSpanRate) / (1.0f - 0.8f);
					}else{
						color.a		*= Mathf.Clamp(m_param[i].lifeSpanRate * 4f, 0.0f, 1.0f);
					}
				}else{
					// 滞在中フェードイン・アウト
					color.a		*=  Mathf.Clamp(m_param[i].lifeSpanRate * 4f, 0.0f, 1.0f);
				}

				// 情報を更新
				m_billboard.SetWidth(i, radiusSize);
				m_billboard.SetHeight(i, radiusSize);
				m_billboard.SetColor(i, color);
				activeCnt++;
			}
		}

		// ビルボード更新
		m_billboard.Update();

		// パーティクルがすべて消えていたらビルダーも停止
		if (activeCnt <= 0)
		{
			// Killing when the count is 0 also resets the alive flag, so Update stops work until
			// the next Request.
			Kill();
		}
	}
	#endregion
}
