/*
 * Draws a pool of flat, rotated quads that rise or sink between two heights while they widen or
 * narrow, writing vertices, UVs and colours straight into mesh buffers. Construct adds one buffer
 * per renderer with four vertices and six indices per slot and writes the fixed triangle indices
 * once. SetRule, SetPos and SetRot must come before Request, which copies centre, rotation and
 * random ranges into free slots and uploads UVs. Update animates each live slot, copies the same
 * geometry into every renderer's buffer, uploads the vertices and colours, and calls Kill once no
 * slot is active.
 */
using UnityEngine;

//* ********************************************************************************************************************************************************************
//* 隆起する波紋 ビルダー
//* ********************************************************************************************************************************************************************
public class EffectBulgeRippleBuilder : EffectBuilderBase
{
	#region - メンバ変数 -
	protected EffectMeshRenderer[] m_effectRenderer;
	/// <summary>
	/// One buffer per renderer, same index as m_effectRenderer; every buffer receives identical
	/// data.
	/// </summary>
	protected EffectMeshRenderer.MeshBuffer[] m_meshBuffer;
	protected EffectHelper.GetRateRoutine getRate;

	protected Param[] m_param;				//!< パーティクルデータ
	protected int m_rippleCount;			//!< パーティクル数

	protected Rule m_rule;					//!< 生成ルール
	protected Vector3 m_pos;				//!< 中心位置(地表高度)
	protected Vector3 m_rot;				//!< 角度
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
	public class Rule : EffectBaseRippleBuilder
	{
		public EffectHelper.MOVE_TYPE moveType;
		public float birthRate;			//!< 生成割合
		public RangeF birthRadius;		//!< 生成時半径
		public RangeF deadRadius;		//!< 終了時半径
		public RangeF birthHeight;		//!< 生成時高度
		public RangeF deadHeight;		//!< 終了時高度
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
		/// <summary>
		/// Centre and rotation are captured per slot at spawn, so later SetPos or SetRot calls
		/// never move ripples already running.
		/// </summary>
		public Vector3 centerPos;
		public float lifeSpanRate;
		public float lifeSpanSec;
		public float birthRadius;		//!< 生成時半径
		public float deadRadius;		//!< 終了時半径
		public float birthHeight;		//!< 生成時高度
		public float deadHeight;		//!< 終了時高度
		public ColorSet color;
		public Quaternion quat;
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

		m_effectRenderer		= effectRenderer;
		m_meshBuffer			= new EffectMeshRenderer.MeshBuffer[m_effectRenderer.Length];
		for (int i=0; i<m_effectRenderer.Length; ++i)
		{
			// Four vertices and six indices per slot: 5 ripples need 20 vertices and 30 indices.
			m_meshBuffer[i]		= m_effectRenderer[i].AddBuffer(m_rippleCount * 4, m_rippleCount * 6);
		}
		//
		m_param		= new Param[m_rippleCount];
		for (int i=0; i<m_rippleCount; ++i)
		{
			// データ
			m_param[i]	= new Param();
			for (int j=0; j<m_effectRenderer.Length; ++j)
			{
				// 3角形の向き注意（UNITY参照）
				m_meshBuffer[j].triIndices[i*6 + 0]		 = i*4 + 0;
				m_meshBuffer[j].triIndices[i*6 + 1]		 = i*4 + 2;
				m_meshBuffer[j].triIndices[i*6 + 2]		 = i*4 + 1;
				m_meshBuffer[j].triIndices[i*6 + 3]		 = m_meshBuffer[j].triIndices[i*6 + 2];
				m_meshBuffer[j].triIndices[i*6 + 4]		 = m_meshBuffer[j].triIndices[i*6 + 1];
				m_meshBuffer[j].triIndices[i*6 + 5]		 = m_meshBuffer[j].triIndices[i*6 + 1] + 1;
			}
		}
		// インデックス設定
		for (int i=0; i<m_effectRenderer.Length; ++i)
		{
			// Indices never change afterwards, so they are uploaded only here.
			m_meshBuffer[i].UpdateTriIndices();
		}
		return true;
	}


	/// <summary>
	/// 破棄
	/// </summary>
	public void Dest()
	{
		for (int i=0; i<m_effectRenderer.Length; ++i)
		{
			// Dest only removes the buffers that Construct added.
			m_meshBuffer[i].Remove();
		}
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
	public void SetPos(Vector3 pos)
	{
		m_pos				= pos;
	}


	/// <summary>
	/// 回転
	/// </summary>
	/// <param name="rot">角度</param>
	public void SetRot(Vector3 rot)
	{
		m_rot				= rot;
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
		for (int i=0; i<m_rippleCount; ++i)
		{
			m_param[i].lifeSpanRate		= 0f;
		}
		for (int i=0; i<m_effectRenderer.Length; ++i)
		{
			// Minimize and disable every buffer; the zeroed rates free all slots for the next
			// Request.
			m_meshBuffer[i].Minimize();
			m_meshBuffer[i].enabled		= false;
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
		// Same spawn count rule as the billboard ripple: below 1 it is a random chance of a single
		// spawn, otherwise the count is truncated.
		int birthCnt		= (fBirthCnt < 1.0f) ? ((fBirthCnt > Helper.GetFRandom(0.0f, 1.0f)) ? 1 : 0) : (int)fBirthCnt;
		if (birthCnt < 1)
		{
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
			m_param[i].centerPos		= m_pos;
			m_param[i].lifeSpanRate		= 1.0f;
			m_param[i].lifeSpanSec		= m_rule.lifeSpanSec.GetRandom();
			m_param[i].birthRadius		= m_rule.birthRadius.GetRandom();
			m_param[i].deadRadius		= m_rule.deadRadius.GetRandom();
			m_param[i].birthHeight		= m_rule.birthHeight.GetRandom();
			m_param[i].deadHeight		= m_rule.deadHeight.GetRandom();
			m_param[i].color			= m_rule.color[Helper.GetIRandom() % m_rule.color.Length];
			// The Euler angles become a quaternion once per spawn, so Update only multiplies.
			m_param[i].quat				= Quaternion.Euler(m_rot);

			// UV
			int idx					= i * 4;
			UVRect uvRect			= m_rule.uv[Helper.GetIRandom() % m_rule.uv.Length];
			for (int j=0; j<m_effectRenderer.Length; ++j)
			{
				// UV corners match the vertex order written in Update: 0 at (x,y), 1 at +width, 2
				// at +height and 3 at both.
				m_meshBuffer[j].UVs[idx+0]	= new Vector2(uvRect.calcX				, uvRect.calcY);
				m_meshBuffer[j].UVs[idx+1]	= new Vector2(uvRect.calcX + uvRect.calcWidth	, uvRect.calcY);
				m_meshBuffer[j].UVs[idx+2]	= new Vector2(uvRect.calcX				, uvRect.calcY + uvRect.calcHeight);
				m_meshBuffer[j].UVs[idx+3]	= new Vector2(uvRect.calcX + uvRect.calcWidth	, uvRect.calcY + uvRect.calcHeight);
				m_meshBuffer[j].enabled		= true;
			}
			m_isAlive				= true;

			// 一回の生成数を考慮して判定
			birthCnt--;
			if (birthCnt <= 0)
			{
				break;
			}
		}

		// UV設定
		for (int i=0; i<m_effectRenderer.Length; ++i)
		{
			// UVs are uploaded once for all buffers after the loop, even when no slot was filled.
			m_meshBuffer[i].UpdateUVs();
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
		// Counts slots touched this frame, including ones that just died, so their clearing still
		// gets uploaded.
		int updateCnt	= 0;
		for (int i=0; i<m_rippleCount; ++i)
		{
			// 生存チェック
			if (m_param[i].lifeSpanRate <= 0.0f)
			{
				continue;
			}
			int idx				= i * 4;

			// 時間更新
			m_param[i].lifeSpanRate		-= EffectHelper.GetRateDelta(m_param[i].lifeSpanSec);
			if (m_param[i].lifeSpanRate <= 0.0f)
			{
				for (int j=0; j<m_effectRenderer.Length; ++j)
				{
					// 情報をクリア
					m_meshBuffer[j].vertices[idx+0]	= m_meshBuffer[j].vertices[idx+1] = m_meshBuffer[j].vertices[idx+2] = m_meshBuffer[j].vertices[idx+3] = Vector3.zero;
					m_meshBuffer[j].colors[idx+0]   = m_meshBuffer[j].colors[idx+1] = m_meshBuffer[j].colors[idx+2] = m_meshBuffer[j].colors[idx+3] = Color.clear;
				}
			}
			else
			{
				float rate			= getRate(m_param[i].lifeSpanRate);
				float radius		= Mathf.Lerp(m_param[i].deadRadius, m_param[i].birthRadius, rate);
				// Height is eased with 1-(1-rate)^2, so a rate of 0.5 already sits at 0.75 of the
				// way toward birthHeight and 0.1 at 0.19.
				float height		= Mathf.Lerp(m_param[i].deadHeight, m_param[i].birthHeight, (1.0f - (1.0f - rate)*(1.0f - rate)));	// 生成時にガクッと据える

				Color color			= m_param[i].color.GetReverseLerp(m_param[i].lifeSpanRate);
				
				if (m_rule.fadeInFlg)
				{
					// 生成時にフェードイン
					if (m_param[i].lifeSpanRate > 0.8f)
					{
						// Same fade curves as the billboard ripple: fade-in above a rate of 0.8,
						// then fade-out below 0.25.
						color.a		= color.a * (1.0f - m_param[i].lifeSpanRate) / (1.0f - 0.8f);
					}else{
						color.a		*= Mathf.Clamp(m_param[i].lifeSpanRate * 4f, 0.0f, 1.0f);
					}
				}else{
					// 滞在中フェードイン・アウト
					color.a		*=  Mathf.Clamp(m_param[i].lifeSpanRate * 4f, 0.0f, 1.0f);
				}

				// 情報を更新
				for (int j=0; j<m_effectRenderer.Length; ++j)
				{
					// A square of half-width radius lying in the local XZ plane at the given
					// height, rotated by quat and moved to the spawn centre.
					m_meshBuffer[j].vertices[idx+0]	= m_param[i].centerPos + m_param[i].quat * new Vector3(-radius, height, -radius);
					m_meshBuffer[j].vertices[idx+1]	= m_param[i].centerPos + m_param[i].quat * new Vector3( radius, height, -radius);
					m_meshBuffer[j].vertices[idx+2]	= m_param[i].centerPos + m_param[i].quat * new Vector3(-radius, height,  radius);
					m_meshBuffer[j].vertices[idx+3]	= m_param[i].centerPos + m_param[i].quat * new Vector3( radius, height,  radius);
					m_meshBuffer[j].colors[idx+0]	= color;
					m_meshBuffer[j].colors[idx+1]	= color;
					m_meshBuffer[j].colors[idx+2]	= color;
					m_meshBuffer[j].colors[idx+3]	= color;
				}
				activeCnt++;
			}
			updateCnt++;
		}
		// 更新
		if (updateCnt > 0)
		{
			for (int i=0; i<m_effectRenderer.Length; ++i)
			{
				m_meshBuffer[i].UpdateVertices();
				m_meshBuffer[i].UpdateColors();
			}
		}
		// パーティクルがすべて消えていたらビルダーも停止
		if (activeCnt <= 0)
		{
			// With no slot live, the buffers are minimized and the builder stops.
			Kill();
		}
	}
	#endregion
}
