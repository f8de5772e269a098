/*
 * Animates a pool of whirlwind bands, each one circle of a PrimCircleBuilder that draws into the
 * given mesh renderers. Construct sizes the per-band Param array and circle data from InitParam.
 * Request fills free slots with random start and end values drawn from the current Rule. Update
 * ages each live band, interpolates its radii, heights, width, spin and colour by remaining life,
 * then pushes them to the circle builder. When no band is left alive, Update calls Kill, which
 * frees every slot and hides the circle; SetRule must precede Request, and Construct must precede
 * any call that reaches m_primCircle.
 */
using UnityEngine;
using System;

public class EffectWhirlwindBuilder : EffectBuilderBase
{
	#region variable ---------------------------------------------------

	protected EffectMeshRenderer[] m_effectRenderer;

	/// <summary>
	/// Number of band slots; index i in m_param addresses circle i in m_primCircle.
	/// </summary>
	protected int m_windCount;
	protected int m_vertexCount;

	protected Rule m_rule;
	/// <summary>
	/// Param is a struct, so m_param[i].field assignments write into the array element itself.
	/// </summary>
	protected Param[] m_param;

	/// <summary>
	/// Copied onto a band's circle only when Request spawns it, so later changes affect only bands
	/// spawned afterwards.
	/// </summary>
	protected Vector3 m_pos;
	protected Vector3 m_rot;
	protected Vector3 m_scl;

	///	プリミティブ形状構築クラス
	protected PrimCircleBuilder m_primCircle;

	#endregion
	#region function ---------------------------------------------------

	public EffectWhirlwindBuilder()
	{
	}
	
	//	上からRotする用のCylinder
	public bool Construct(EffectMeshRenderer effectRenderer, InitParam initParam)
	{
		if( effectRenderer == null ) { return false; }
		if( initParam == null ) { return false; }
		// Wraps the single renderer so both overloads share one construction path.
		EffectMeshRenderer[] tmp = new EffectMeshRenderer[1] { effectRenderer };
		return this.Construct(tmp, initParam);
	}
	public bool Construct(EffectMeshRenderer[] effectRenderer, InitParam initParam)
	{
		if( effectRenderer == null ) { return false; }
		if( initParam == null ) { return false; }

		//	生成数取得
		InitParam param = initParam as InitParam;
		m_windCount = param.m_windCount;
		m_vertexCount = param.m_windVertexCount;

		//	演算パラメータ構築
		m_param = new Param[m_windCount];
		// Range objects are created up front so Request can assign min and max without null
		// checks; a lifeSpanRate of 0 marks a slot as free.
		for( int i = 0 ; i < m_windCount ; i++ )
		{
			m_param[i].width = new RangeF();
			m_param[i].radiusTop = new RangeF();
			m_param[i].radiusBottom = new RangeF();
			m_param[i].heightTop = new RangeF();
			m_param[i].heightBottom = new RangeF();

			m_param[i].rotateSpeed = new RangeF();

			//	ライフスパン
			m_param[i].lifeSpanRate = 0.0f;	//	ライフが0の間は制御を行わない
		}
		
		//	CSでの生成パラメータ
		PrimCircleBuilder.CircleData[] circleData = new PrimCircleBuilder.CircleData[m_windCount];
		for( int i = 0 ; i < m_windCount ; i++ )
		{
			circleData[i] = new PrimCircleBuilder.CircleData();
			circleData[i].baseAngle = 0.0f;
			circleData[i].uvLoopDirR = false;
			circleData[i].colorLoopDirR = false;
			circleData[i].offsetPos = Vector3.zero;
			// Every circle starts with a -90 degree X offset rotation and zero offset scale;
			// Request overwrites position, rotation and scale per band at spawn.
			circleData[i].offsetRot = new Vector3(-90.0f, 0.0f, 0.0f);
			circleData[i].offsetScl = Vector3.zero;
		}

		//	レンダラー、生成パラメータの保存
		m_effectRenderer = effectRenderer;

		m_primCircle = new PrimCircleBuilder();
		// One circle is built per band, so circle count and vertex count come straight from
		// InitParam.
		m_primCircle.Construct(m_effectRenderer, circleData, m_vertexCount, 360.0f);

		return true;
	}
	public void Dest()
	{
		m_primCircle.Dest();
	}

	//	生成パラメータ設定(ランタイム)
	public void SetRule(Rule rule) { m_rule = rule; }
	public void SetCenterPos(Vector3 center)
	{
		m_primCircle.SetCenterOffset(center);
	}
	public void SetCenterRot(Vector3 rot)
	{
		m_primCircle.SetCenterRotate(rot);
	}

	public void SetPos(Vector3 pos) { m_pos = pos; }
	public void SetRot(Vector3 rot) { m_rot = rot; }
	public void SetSclOffset(Vector3 scl) { m_scl = scl; }

	public void SetColorScale(Color colorScale)
	{
		m_primCircle.SetColorScale(colorScale);
	}

	public override bool Kill()
	{
		// Returns false when already dead, so a repeated Kill does nothing.
		if( IsAlive() == false ) { return false; }
		int i;
		for( i = 0 ; i < m_windCount ; i++ )
		{
			m_param[i].lifeSpanRate = 0.0f;
		}
		m_primCircle.Minimize();
		m_primCircle.enabled = false;
		base.Kill();
		return true;
	}
	
	//	生成
	public override bool Request()
	{
		if( m_windCount < 0 ) { return false; }

		//	割合生成
		float calc = m_rule.birthRate * m_windCount;
		// Fractional spawning: birthRate 0.3 with 4 slots gives calc 1.2 and one band; birthRate
		// 0.1 with 4 slots gives 0.4, which spawns one band only when 0.4 exceeds a random value
		// between 0 and 1.
		int count = calc < 1.0f ? (calc > Helper.GetFRandom(0.0f, 1.0f) ? 1 : 0) : (int)calc;
		// With nothing spawned the builder is still marked alive, so the next Update runs and
		// calls Kill if no band is live.
		if( count < 1 )
		{
			m_isAlive = true;
			return true;
		}

		//	生成
		for( int i = 0 ; i < m_windCount ; i++ )
		{
			// Busy slots are skipped; when every slot is busy nothing spawns and the remaining
			// count is dropped.
			if( m_param[i].lifeSpanRate > 0.0f ) { continue; }
			
			// Life starts at 1 and Update lowers it toward 0 over lifeSpanSec.
			m_param[i].lifeSpanRate = 1.0f;
			m_param[i].lifeSpanSec = m_rule.lifeSpanSec.GetRandom();

			//	渦カラーの生成
			m_param[i].colorSet = m_rule.color[Helper.GetIRandom() % m_rule.color.Length];
			// Each pair keeps the birth value in min and the death value in max; Update passes
			// lifeSpanRate to GetReverseLerp to blend between them.
			m_param[i].width.min = m_rule.birthWidthRange.GetRandom();
			m_param[i].width.max = m_rule.deadWidthRange.GetRandom();
			
			//	内外サイズ
			m_param[i].radiusTop.min = m_rule.birthTopRadiusRange.GetRandom();
			m_param[i].radiusTop.max = m_rule.deadTopRadiusRange.GetRandom();

			m_param[i].radiusBottom.min = m_rule.birthBottomRadiusRange.GetRandom();
			m_param[i].radiusBottom.max = m_rule.deadBottomRadiusRange.GetRandom();

			m_param[i].heightTop.min = m_rule.birthTopHeightRange.GetRandom();
			m_param[i].heightTop.max = m_rule.deadTopHeightRange.GetRandom();

			m_param[i].heightBottom.min = m_rule.birthBottomHeightRange.GetRandom();
			m_param[i].heightBottom.max = m_rule.deadBottomHeightRange.GetRandom();

			// The start angle comes from birthAngleRange only when the flag is set and the range
			// exists; otherwise it is drawn from 0 to 360.
			if( m_rule.isBirthAngleRange == true )
			{
				if(m_rule.birthAngleRange != null)
				{
					m_param[i].rotate = Helper.GetFRandom(m_rule.birthAngleRange.min, m_rule.birthAngleRange.max);
				}
				else
				{
					m_param[i].rotate = Helper.GetFRandom(0.0f, 360.0f);
				}
			}
			else
			{
				m_param[i].rotate = Helper.GetFRandom(0.0f, 360.0f);
			}
			m_param[i].rotateSpeed.min = m_rule.birthRotateSpeed.GetRandom();
			m_param[i].rotateSpeed.max = m_rule.deadRotateSpeed.GetRandom();

			m_param[i].fadeInFlg = m_rule.fadeInFlg;

			//	回転方向
			if( (Helper.GetIRandom() % 2) == 0 ) { m_param[i].widthDir = 1.0f; }
			else { m_param[i].widthDir = -1.0f; }

			//	ランタイムパラメータ設定
			m_primCircle.SetCircleAngle(m_rule.windLengthRate * 360.0f);

			//	ワールド座標で発生させる場合はここで座標を 設定した方が良い
			m_primCircle.SetOffsetPos(i, m_pos);
			m_primCircle.SetOffsetRot(i, m_rot);
			m_primCircle.SetOffsetScl(i, m_scl);

			//	UVを設定
			int ruleUVIndex = (Helper.GetIRandom() % m_rule.uv.Length);
			m_primCircle.SetUV(i, m_rule.uv[ruleUVIndex]);

			//	生成数デクリメント
			count--;
			// Stops once the number of bands computed above has been spawned.
			if( count <= 0 ) { break; }
		}

		//	構築後、表示する設定
		m_primCircle.SetReplaceYZFlg(m_rule.replaceYZFlg);
		m_primCircle.enabled = true;
		m_isAlive = true;
		return true;
	}
	
	//	更新
	public void Update()
	{
		if( IsAlive() == false ) { return; }

		//	時間差分算出
		int aliveCount = 0;
		float delta = EffectHelper.GetRateDelta(1.0f);

		//	ライフスパンにより制御を行わない物
		int i;
		for( i = 0 ; i < m_windCount ; i++ )
		{
			if( m_param[i].lifeSpanRate <= 0.0f ) { continue; }
			
			//	ライフ制御
			{
				//	演出時間により対象が存在したらタイマーを進め、パーティクルを更新する
				float d = EffectHelper.GetRateDelta(m_param[i].lifeSpanSec);
				m_param[i].lifeSpanRate = m_param[i].lifeSpanRate - d;
			}

			// A band that ends this frame gets zero geometry and clear colour, so its freed slot
			// draws nothing, and it is not counted as alive.
			if( m_param[i].lifeSpanRate <= 0.0f )
			{
				//	情報初期化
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
			else
			{
				//	アングルを取得
				m_param[i].rotate += m_param[i].rotateSpeed.GetReverseLerp(m_param[i].lifeSpanRate) * delta;
				// Keeps the angle within -180 to 180 with one correction, which holds as long as a
				// single frame's step stays under 360.
				if( m_param[i].rotate > 180.0f )
				{
					m_param[i].rotate -= 360.0f;
				}
				else if( m_param[i].rotate < -180.0f )
				{
					m_param[i].rotate += 360.0f;
				}

				//	データ演算
				float radiusTop = m_param[i].radiusTop.GetReverseLerp(m_param[i].lifeSpanRate);
				float radiusBottom = m_param[i].radiusBottom.GetReverseLerp(m_param[i].lifeSpanRate);
				// The difference between top and bottom radius becomes the bottom width offset
				// passed below.
				float widthBottom = radiusTop - radiusBottom;

				float heightTop = m_param[i].heightTop.GetReverseLerp(m_param[i].lifeSpanRate);
				float heightBottom = m_param[i].heightBottom.GetReverseLerp(m_param[i].lifeSpanRate);
				float heightBottomTop = heightTop - heightBottom;

				// Halved so inner and outer edges straddle the bottom radius: width 2 gives radii
				// bottom-1 and bottom+1, swapped when widthDir is -1.
				float width = m_param[i].width.GetReverseLerp(m_param[i].lifeSpanRate) * 0.5f;

				Color col = m_param[i].colorSet.GetReverseLerp(m_param[i].lifeSpanRate);

				//	ライフ終盤の不透明を戻す
				float inOut;
				// With fadeInFlg, alpha ramps in over the first 15% of life (life 0.925 gives
				// 0.5); in both branches it fades out once life drops below 0.2 (life 0.1 gives
				// 0.5).
				if(m_param[i].fadeInFlg == true)
				{
					if( m_param[i].lifeSpanRate >= 0.85f )
					{
						inOut = (1.0f - m_param[i].lifeSpanRate) / 0.15f;
					}
					else
					{
						inOut = Mathf.Clamp(m_param[i].lifeSpanRate * 5.0f, 0.0f, 1.0f);
					}
				}
				else
				{
					inOut = Mathf.Clamp(m_param[i].lifeSpanRate * 5.0f, 0.0f, 1.0f);
				}
				col.a = col.a * inOut;

				//	プリミティブへ反映
				m_primCircle.SetBaseAngle(i, m_param[i].rotate);
				{
					//	巻き込み向き
					m_primCircle.SetRadiusIn(i, radiusBottom - width * m_param[i].widthDir);
					m_primCircle.SetRadiusOut(i, radiusBottom + width * m_param[i].widthDir);
					m_primCircle.SetHeightIn(i, heightBottom - width);
					m_primCircle.SetHeightOut(i, heightBottom + width);
					m_primCircle.SetWidthOffsetTop(i, 0.0f);
					m_primCircle.SetWidthOffsetBottom(i, widthBottom);
					m_primCircle.SetHeightOffsetTop(i, 0.0f);
					m_primCircle.SetHeightOffsetBottom(i, heightBottomTop);
				}
				m_primCircle.SetColorIn(i, col);
				m_primCircle.SetColorOut(i, col);

				//	アクティブフラグを立てる
				aliveCount++;
			}
		}

		//	最後にプリミティブ更新
		m_primCircle.Update();
		// Shuts the builder down once every band has expired.
		if( aliveCount == 0 ) { Kill(); }
	}

	#endregion
	#region class/enum/具象構造体 ----------------------------------------

	[System.Serializable]
	new public class InitParam : EffectBuilderBase.InitParamBase
	{
		/// <summary>
		/// Number of band slots and per-circle vertex count handed to Construct.
		/// </summary>
		public int m_windCount;
		public int m_windVertexCount;

		public InitParam(int windCount, int windVertexCount)
		{
			m_windCount = windCount;
			m_windVertexCount = windVertexCount;
		}
	}

	[System.Serializable]
	public class Rule
	{
		/// <summary>
		/// The dead* ranges pair with the birth* ranges; Request draws one value from each pair for
		/// every new band.
		/// </summary>
		public float birthRate;	///<	生成割合
		public float windLengthRate;///<	渦アングル長割合
		public RangeF birthWidthRange;		///<	バンドの大きさ最小最大
		public RangeF deadWidthRange;		///<	バンドの大きさ最小最大
		public RangeF birthTopRadiusRange;	///<	半径の最小最大
		public RangeF deadTopRadiusRange;	///<	半径の最小最大
		public RangeF birthBottomRadiusRange;///<	半径の最小最大
		public RangeF deadBottomRadiusRange;///<	半径の最小最大
		public RangeF birthTopHeightRange;	///<	高さの最小最大
		public RangeF deadTopHeightRange;	///<	高さの最小最大
		public RangeF birthBottomHeightRange;///<	高さの最小最大
		public RangeF deadBottomHeightRange;///<	高さの最小最大
		public RangeF birthRotateSpeed;	///<	回転速度の最小最大
		public RangeF deadRotateSpeed;	///<	回転速度の最小最大
		public RangeF lifeSpanSec;		///<	渦のライフ期間(秒)

		public UVRect[] uv;
		public ColorSet[] color;
		public bool fadeInFlg;

		//角度初期設定用
		public bool isBirthAngleRange;
		public RangeF birthAngleRange;

		public bool replaceYZFlg;	///<	YZで回転させるフラグ
		public Rule() { }
	}
	/// <summary>
	/// Live state of one band, reset to free by setting lifeSpanRate to 0.
	/// </summary>
	public struct Param
	{
		public float lifeSpanRate;	///<	ライフスパンのレート(1で生成、0で終了)
		public float lifeSpanSec;	///<	ライフスパン(秒)
		public ColorSet colorSet;	///<	カラーセット
		public RangeF width;	///<	帯の大きさ
		public float widthDir;		///<	拡散方向
		public RangeF radiusTop;	///<	半径
		public RangeF radiusBottom;	///<	半径
		public RangeF heightTop;		///<	高さ
		public RangeF heightBottom;	///<	高さ
		public float rotate;		///<	回転
		public RangeF rotateSpeed;	///<	回転速度
		public bool fadeInFlg;
	}

	#endregion
}
