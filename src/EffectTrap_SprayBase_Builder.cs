/*
 * Animates the same spray-shaped trap effect of rising cylinder lines plus spinning billboards,
 * but the far end is taken from SetTopPos instead of being derived from a rotation. Construct
 * builds the line and billboard builders, SetRule, SetRootPos and SetTopPos supply the shape, and
 * Request starts or sustains the effect. Each Update measures the axis between root and top, then
 * blends between lines and billboards by the camera's angle from that axis. It then fades the
 * shared alpha by one step. Because Request adds two steps, the effect lives only while Request
 * keeps being called, and it kills itself otherwise.
 */
using UnityEngine;

//============================================================
// class EffectTrap_SprayBase_Builder
//------------------------------------------------------------
// エフェクトトラップ噴射用
//============================================================
public class EffectTrap_SprayBase_Builder : EffectBuilderBase
{
	//----------
	// 定数
	//----------
	// ルール
	[System.Serializable]
	public class Rule
	{
		// 円柱部
		public float	rootRadius;			// 根本部分の半径
		/// <summary>
		/// Both values are radii; line widths double the interpolated radius.
		/// </summary>
		public float	topRadius;			// 先端部分の半径
		/// <summary>
		/// fadeSpeed, scrollCycleSpan, billboardScaleSpan and switchSpeed each pass through
		/// EffectHelper.GetRateDelta to give a per-update step.
		/// </summary>
		public float	fadeSpeed;			// 消滅速度
		public float	scrollCycleSpan;	// 上昇スピード(先端に行って根本に戻るまでの時間)
		// ビルボード部
		public float	billboardRotSpeed;	// ビルボードの回転スピード
		public float	billboardScaleSpan;	// ビルボードの出現までの時間
		// 共通
		public float	switchAngle;		// 包まれるように表示するかの切り替えの角度
		/// <summary>
		/// switchAngle is compared, halved, in degrees against the angle between the root-to-camera
		/// direction and the axis.
		/// </summary>
		public float	switchSpeed;		// 包まれるように表示するかの切り替え速度
	
		// 円柱部
		public Color	cylinderColor;
		public UVRect	cylinderUVRect;
		// ビルボード部
		public Color	billboardColor;
		public UVRect	billboardUVRect;
	}

	//----------
	// メンバ変数
	//----------
	// エフェクト
	protected PrimLineBuilder		m_primLine;							// ラインビルダ
	protected PrimBillboardBuilder	m_primBillboard;					// ビルボードビルダ
	// 共通
	protected Rule					m_rule;								// ルールへのポインタ
	protected Vector3				m_rootPos;							// 開始位置
	/// <summary>
	/// Only SetTopPos writes this; together with m_rootPos it defines the axis direction and length
	/// on every Update.
	/// </summary>
	protected Vector3				m_topPos;							// 終点位置
	/// <summary>
	/// Visibility in 0..1 that shortens the rising lines and fades both parts; Kill follows when it
	/// reaches 0 or below.
	/// </summary>
	protected float					m_alphaRate;						// アルファ率(エフェクト全体に対して)
	/// <summary>
	/// Shared phase in 0..1 that advances every frame while lines are shown.
	/// </summary>
	protected float					m_scrollRate;						// スクロール率
	/// <summary>
	/// 0 means lines only and 1 means billboards only.
	/// </summary>
	protected float					m_switchRate;						// 包む表示・通常表示の分岐率
	protected float					m_billboardRot;						// ビルボードの回転角度
	/// <summary>
	/// Restarts at 0 after passing 1, driving the repeating billboard grow-and-fade.
	/// </summary>
	protected float					m_billboardScaleRate;				// ビルボードの出現への率
	/// <summary>
	/// Lets the first live Update snap m_switchRate instead of easing.
	/// </summary>
	protected bool					m_isFirst;							// 初回かどうか
	// パラメータ
	protected int					m_lineVertexCount;					// ラインの頂点数

	//============================================================
	// 生成
	//============================================================
	public bool Construct(EffectMeshRenderer effectRenderer, int lineCount, int lineVertexCount, int billboardCount)
	{
		// The single renderer becomes a one-element array for the other overload.
		if (effectRenderer == null) { return false; }

		EffectMeshRenderer[] effectRendererTbl = new EffectMeshRenderer[1];
		effectRendererTbl[0] = effectRenderer;
		return Construct(effectRendererTbl, lineCount, lineVertexCount, billboardCount);
	}
	public bool Construct(EffectMeshRenderer[] effectRenderer, int lineCount, int lineVertexCount, int billboardCount)
	{
		// Only the array reference is checked; both builders share the same renderer array.
		if (effectRenderer == null) { return false; }

		// 記録
		m_lineVertexCount = lineVertexCount;

		// ビルダ生成
		m_primLine = new PrimLineBuilder();
		m_primLine.Construct(effectRenderer, lineCount, lineVertexCount);
		m_primBillboard = new PrimBillboardBuilder();
		m_primBillboard.Construct(effectRenderer, billboardCount);

		return true;
	}

	//============================================================
	// 破棄
	//============================================================
	public void Dest()
	{
		// ビルダ破棄
		m_primLine.Dest();
		// Valid only after Construct has created both builders.
		m_primBillboard.Dest();
	}

	//============================================================
	// セットアップ
	//============================================================
	// ルール設定
	public void SetRule(Rule rule)
	{
		m_rule			= rule;
	}

	//============================================================
	// 設定
	//============================================================
	public void SetRootPos(Vector3 pos)
	{
		m_rootPos	= pos;
	}
	public void SetTopPos(Vector3 pos)
	{
		m_topPos	= pos;
	}

	//============================================================
	// 停止
	//============================================================
	public override bool Kill()
	{
		// 生存していないなら停止しない
		if (!IsAlive()) { return false; }

		// ラインビルダ停止
		m_primLine.Minimize();
		m_primLine.enabled		= false;
		// ビルボードビルダ停止
		m_primBillboard.Minimize();
		m_primBillboard.enabled	= false;

		// パラメータ
		m_alphaRate				= 0.0f;
		m_billboardRot			= 0.0f;
		// These resets make the next Request restart alpha and the billboard cycle; scroll is
		// zeroed by Request instead.
		m_billboardScaleRate	= 0.0f;
		m_isFirst				= true;

		// 親処理呼び出し
		base.Kill();

		// Returns false above when already dead.
		return true;
	}

	//============================================================
	// 要求
	//============================================================
	public override bool Request()
	{
		// Setup runs only from dead. Every call then raises alpha by two fade steps, capped at 1,
		// against one step removed per Update.
		if (!IsAlive())
		{
			// ラインのUVを設定する
			for (int i = 0; i < m_primLine.m_lineCount; i++)
			{
				// The flags follow bits 0 and 1 of the index, cycling through four combinations.
				UVRect uvRect = m_rule.cylinderUVRect.Create((i % 2 > 0), (i % 4 / 2 > 0));

				for (int j = 0; j < m_lineVertexCount; j++)
				{
					// U spans calcX to calcX + calcWidth along the line; V is fixed at calcY.
					m_primLine.SetUV(i, j, new Vector2(
						uvRect.calcX + (float)j / (float)(m_lineVertexCount - 1) * uvRect.calcWidth,
						uvRect.calcY));
					m_primLine.SetVWidth(i, j, uvRect.calcHeight);
				}
			}

			// ビルボードのUVを設定する
			for (int i = 0; i < m_primBillboard.m_billboardCount; i++)
			{
				// All billboards share one UV rect.
				m_primBillboard.SetUV(i, m_rule.billboardUVRect);
			}

			// パラメータ
			m_scrollRate	= 0.0f;
			m_isFirst		= true;
		}

		// パラメータ
		m_alphaRate		= Mathf.Min(1.0f, m_alphaRate + EffectHelper.GetRateDelta(m_rule.fadeSpeed) * 2.0f);

		// 生存開始
		m_isAlive	= true;

		return true;
	}

	//============================================================
	// 更新
	//============================================================
	public void Update()
	{
		// 生存していないなら更新しない
		if (!IsAlive()) { return; }

		// カメラ取得
		Camera cam = EffectHelper.GetNowCamera();
		// Placement depends on the camera, so without one the effect is killed.
		if (cam == null) { Kill(); return; }

		// カメラから円柱へのベクトル
		Vector3 toCam		= (cam.transform.position - m_rootPos).normalized;

		// 円柱の長さ
		float	cylinderLength
							= (m_topPos - m_rootPos).magnitude;
		// 円柱の向き
		Vector3	cylinderDir	= (m_topPos - m_rootPos).normalized;

		// 表示エリアを監視する
		Vector3	vSubject	= cylinderDir;
		// The angle is in degrees. For example, with switchAngle 90, a camera within 45° of the
		// axis raises m_switchRate by one switchSpeed step per frame, clamped at 1.
		float	subjectAngle= Vector3.Angle(toCam, vSubject);
		if (subjectAngle > m_rule.switchAngle * 0.5f)
		{
			// 初回？ → エフェクトを表示しない
			if (m_isFirst)	{ m_switchRate = 0.0f; }
			// 2回目以降
			else			{ m_switchRate = Mathf.Max(0.0f, m_switchRate - EffectHelper.GetRateDelta(m_rule.switchSpeed)); }
		}
		else
		{
			// 初回？ → エフェクトを表示する
			if (m_isFirst)	{ m_switchRate = 1.0f; }
			// 2回目以降
			else			{ m_switchRate = Mathf.Min(1.0f, m_switchRate + EffectHelper.GetRateDelta(m_rule.switchSpeed)); }
		}

		// 包む表示が100%になっている場合は円柱部分を更新しない
		if (m_switchRate >= 1.0f)
		{
			// 無効にする
			m_primLine.enabled	= false;
		}
		else
		{
			// 色取得
			Color col			= m_rule.cylinderColor;
			// Kept because col.a is rewritten per line.
			float orgAlpha		= col.a;

			// ラインビルダ開始
			m_primLine.enabled	= true;
			for (int i = 0; i < m_primLine.m_lineCount; i++)
			{
				// ラインの割合計算
				float vRate		= m_scrollRate + 1.0f / m_primLine.m_lineCount * i;
				vRate			= vRate > 1.0f ? vRate - 1.0f : vRate;

				// スクロールに合わせて頂点を上昇させる
				float   len	= (1.0f - (1.0f - vRate) * (1.0f - vRate)) * cylinderLength * m_alphaRate;

				// アルファを求める
				// (上昇に伴いフェードさせる + 包む表示との切り替わり時にフェードさせる)
				float   fAlpha	= (1.0f - m_switchRate) * m_alphaRate;
				// The tail factor fades the last 20% of each rise, for example vRate 0.95 gives
				// 0.25, on top of the cylinder share and the overall alpha.
				fAlpha			= Mathf.Min(1.0f, (1.0f - vRate) * 5.0f) * fAlpha;
				col.a			= orgAlpha * fAlpha;

				for (int j = 0; j < m_lineVertexCount; j++)
				{
					// Runs 0 at the root vertex to 1 at the last.
					float linePosRate
						= (float)j / (float)(m_lineVertexCount - 1);	// ラインの位置率

					m_primLine.SetPos(i, j, m_rootPos + cylinderDir * len * linePosRate);
					// Grows from the root diameter toward the top diameter in proportion to alpha,
					// phase and position.
					m_primLine.SetWidth(i, j, (m_rule.rootRadius + (m_rule.topRadius - m_rule.rootRadius) * m_alphaRate * vRate * linePosRate) * 2.0f);
					m_primLine.SetColor(i, j, col);
				}
			}

			// スクロールの率を更新する
			m_scrollRate	= m_scrollRate + EffectHelper.GetRateDelta(m_rule.scrollCycleSpan);
			// The overshoot carries into the next cycle.
			if (m_scrollRate > 1.0f) { m_scrollRate	= m_scrollRate - 1.0f; }
		}

		// 包む表示が0%になっている場合はビルボード部分を更新しない
		if (m_switchRate <= 0.0f)
		{
			// 無効にする
			m_primBillboard.enabled	= false;
		}
		else
		{
			// ビルボードビルダ開始
			m_primBillboard.enabled	= true;

			// 仮の円柱終端位置
			Vector3	tmpTopPos		= m_topPos;
			float	tmpTopWidth		= m_rule.topRadius;
			// カメラ位置
			Vector3 vCamPos			= cam.transform.position;
			float	camLength		= (vCamPos - m_rootPos).magnitude;	// カメラまでの距離
			// A camera nearer than the spray length pulls the billboards' end back to its distance
			// along the axis, with the width interpolated to match.
			if (camLength <= cylinderLength)
			{
				// 円柱終端を変更する
				tmpTopPos	= cylinderDir * camLength + m_rootPos;
				tmpTopWidth	= Mathf.Lerp(m_rule.rootRadius, m_rule.topRadius, camLength / cylinderLength);
			}

			// ビルボードの位置間と大きさの変化を求める
			Vector3	bbFromPos	= Vector3.Lerp(m_rootPos, tmpTopPos, 0.0f);
			// Billboards cover the root to 80% of that end.
			Vector3	bbToPos		= Vector3.Lerp(m_rootPos, tmpTopPos, 0.8f);
			float	bbFromWidth	= Mathf.Lerp(m_rule.rootRadius, tmpTopWidth, 0.0f);
			float	bbToWidth	= Mathf.Lerp(m_rule.rootRadius, tmpTopWidth, 0.8f);

			// 色取得
			Color	bbCol		= m_rule.billboardColor;

			// 各ビルボードを設定する
			int		num			= m_primBillboard.m_billboardCount;
			// The (i+1)/num rate keeps the first billboard off the root; 2 billboards sit at 40%
			// and 80%.
			for (int i = 0; i < num; i++)
			{
				// ビルボードの位置率
				float	bbPosRate	= (float)(i + 1) / (float)num;

				// 位置を求める
				Vector3	bbPos		= Vector3.Lerp(bbFromPos, bbToPos, bbPosRate);

				// 横を求める
				float	bbWidth		= Mathf.Lerp(bbFromWidth, bbToWidth, bbPosRate) * 1.0f;

				// アルファを求める
				float	fAlpha		= m_switchRate * m_alphaRate;

				// ビルボードの出現への率
				// (アルファ0%→大きさ50% アルファ50%→大きさ100% が鮮やかな見た目になる)
				float	scaleRate	= Mathf.Lerp(0.5f, 1.0f, m_billboardScaleRate);
				// At scale rate 0.25, size is 0.625 and the alpha factor stays 1; at 1, size is
				// full and the alpha factor is 0.5.
				float	scaleAlpha	= Mathf.Min(1.0f, (1.0f - m_billboardScaleRate) * 2.0f) * 0.5f + 0.5f;
				bbWidth				*= scaleRate;
				fAlpha				*= scaleAlpha;

				// アルファを求める
				bbCol.a				= m_rule.billboardColor.a * fAlpha;

				// 設定する
				m_primBillboard.SetPos(i, bbPos);
				// The factor i*2-1 is -1 for the first billboard and 1, 3, … after it.
				m_primBillboard.SetRot(i, m_billboardRot * (i * 2 - 1));	// 回転方向を反転させる
				m_primBillboard.SetWidth(i, bbWidth);
				// Height matches width, giving square billboards.
				m_primBillboard.SetHeight(i, bbWidth);
				m_primBillboard.SetColor(i, bbCol);
			}

			// ビルボードの回転角度を更新する
			m_billboardRot = m_billboardRot + EffectHelper.GetRateDelta(1.0f) * m_rule.billboardRotSpeed;

			// ビルボードの出現への率
			m_billboardScaleRate = m_billboardScaleRate + EffectHelper.GetRateDelta(m_rule.billboardScaleSpan);
			// Snaps to 0 rather than keeping the overshoot.
			if (m_billboardScaleRate > 1.0f)
			{
				m_billboardScaleRate = 0.0f;
			}
		}

		// 初回でないことにする
		m_isFirst			= false;

		// フェードさせる
		m_alphaRate			= m_alphaRate - EffectHelper.GetRateDelta(m_rule.fadeSpeed);

		// 消滅させるか
		if (m_alphaRate <= 0.0f)
		{
			// Kill leaves both builders minimized and disabled until a new Request.
			Kill();
		}
		else
		{
			// 更新
			m_primLine.Update();
			m_primBillboard.Update();
		}
	}
}
