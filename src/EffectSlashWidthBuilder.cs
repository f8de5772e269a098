/*
	幅も操作できるスラッシュのビルダー
*/

public class EffectSlashWidthBuilder : EffectBuilderBase
{
	//メンバー宣言=================================================================
	protected PrimCircleBuilder m_primCircle = null;
	/// <summary>
	/// The sweep comes from the first rule only, as deadAngle minus birthAngle, and is passed to
	/// SetCircleAngle.
	/// </summary>
	protected float m_angle = 0.0f;
	protected float m_lifeSpanSec = 0.0f;
	/// <summary>
	/// This is set to 1 by Request and reduced each Update. A value below zero ends the effect or
	/// freezes it, depending on m_isNotAutoDead.
	/// </summary>
	protected float m_lifeSpanRate = 0.0f;

	protected int m_slashMax = 0;
	protected int m_slashCount = 0;
	/// <summary>
	/// Each slash is cut into m_divCount+1 segments along its radius, and each segment is a pair of
	/// circles.
	/// </summary>
	protected int m_divCount = 0;
	protected Param[] m_param = null;
	
	protected bool m_isNotAutoDead = false;			// トレイルの寿命で消えるか？(trueの場合手動で消す必要アリ)

	protected Rule[] m_rule = null;

	protected UnityEngine.Vector3 m_pos;
	/// <summary>
	/// Like m_pos, this is copied into circles only during Request.
	/// </summary>
	protected UnityEngine.Vector3 m_rot;
	//===========================================================================

	//イニシャルパラメータ--------------------------------------
	[System.Serializable]
	public class InitParam : InitParamBase
	{
		public int m_slashMax;
		public int m_vertexCount;
		/// <summary>
		/// Zero gives a single segment per slash.
		/// </summary>
		public int m_divideCount;

		public InitParam(int vertexCount)
		{
			m_slashMax = 1;
			m_vertexCount = vertexCount;
			m_divideCount = 0;
		}

		public InitParam(int vertexCount, int divideCount)
		{
			m_slashMax = 1;
			m_vertexCount = vertexCount;
			m_divideCount = divideCount;
		}

		public InitParam(
			int slashCount,
			int vertexCount,
			int divideCount
		)
		{
			m_slashMax = slashCount;
			m_vertexCount = vertexCount;
			m_divideCount = divideCount;
		}
	};
	//-----------------------------------------------------------

	//ルール-----------------------------------------------------
	[System.Serializable]
	public class Rule
	{
		public float radiusIn;				//円中心側の半径
		public float radiusOut;				//外側の半径
		public float heightIn;				//円中心側の高さ
		public float heightOut;				//外側の高さ
		public float heightOffsetBottom;	//トレイルの根本の高さ
		public float heightOffsetTop;		//  〃  先の高さ
		public float widthOffsetBottom;		//  〃  根本の幅
		public float widthOffsetTop;		//  〃  先の幅
		public float width;					//トレイルの横幅
		public float birthAngle;			//発生角
		public float deadAngle;				//消滅角
		public UnityEngine.Color color;		//頂点カラー
		public UVRect UV;					//UV
		public bool uvLoopDirR;				//UVが流れる向き
		public float lifeSpanSec;			//寿命（秒）
	};
	//-----------------------------------------------------------

	//パラメータ-------------------------------------------------
	public struct Param
	{
		public float offsetHeight;
		public float offsetHeightBase;
		public float offsetWidth;
		public float offsetWidthBase;
		public UnityEngine.Color color;
		public bool enabled;
	};
	//-----------------------------------------------------------

	///構築
	public bool Construct(EffectMeshRenderer effectRenderer, InitParam initParam)
	{
		if(effectRenderer == null)
		{
			return false;
		}

		EffectMeshRenderer[] effectRendererArray = new EffectMeshRenderer[1];
		effectRendererArray[0] = effectRenderer;

		return Construct(effectRendererArray, initParam);
	}
	
	///構築
	public bool Construct(EffectMeshRenderer[] effectRenderer, InitParam initParam)
	{
		if(effectRenderer == null)
		{
			return false;
		}

		//初期化引数の取得
		InitParam p = initParam;

		// Slash i, segment t uses circles t*2 + i*(div+1)*2 for the upper half and the next index
		// for the lower half. With two slashes and divideCount 2, twelve circles are made, and
		// slash 1 segment 2 uses 10 and 11.
		PrimCircleBuilder.CircleData[] circleData = new PrimCircleBuilder.CircleData[ p.m_slashMax * (p.m_divideCount + 1) * 2 ];
		for(int i=0; i<p.m_slashMax * (p.m_divideCount + 1) * 2; i++)
		{
			circleData[i] = new PrimCircleBuilder.CircleData();

			circleData[i].baseAngle	= 0.0f;
			circleData[i].radiusIn	= 0.0f;
			circleData[i].radiusOut = 0.0f;
			circleData[i].heightIn	= 0.0f;
			circleData[i].heightOut = 0.0f;
			circleData[i].widthOffsetTop = 0.0f;
			circleData[i].widthOffsetBottom = 0.0f;
			circleData[i].heightOffsetTop = 0.0f;
			circleData[i].heightOffsetBottom = 0.0f;
			circleData[i].uvLoopDirR = false;
			circleData[i].colorLoopDirR = false;
			circleData[i].UV		= new UVRect();
		}

		//ビルダー作成
		m_primCircle = new PrimCircleBuilder();

		//構築
		m_primCircle.Construct(effectRenderer, circleData, p.m_vertexCount, 360.0f);

		//記憶
		m_slashMax = p.m_slashMax;
		m_slashCount = m_slashMax;
		// The index arithmetic in every other method depends on this value matching the one used
		// to size the circles.
		m_divCount = p.m_divideCount;

		//パラメータ
		m_param = new Param[m_slashMax];

		return true;
	}

	public void Dest()
	{
		// This requires a prior Construct, since the builder is created there.
		m_primCircle.Dest();
	}
		
	public void SetRule(Rule rule)
	{
		Rule[] rules = new Rule[1];
		rules[0] = rule;

		// Request reads m_rule, so a rule must be set beforehand.
		SetRule(rules);
	}

	public void SetRule(Rule[] rule)
	{
		m_rule = rule;
	}

	public void SetPos(UnityEngine.Vector3 pos)	{	m_pos = pos;	}
	public void SetRot(UnityEngine.Vector3 rot)	{	m_rot = rot;	}

	///出力スラッシュ本数を設定する
	public void SetRequestCount(int count)
	{
		// Counts above the constructed maximum are ignored and the old count stays.
		if(count > GetSlashCount())
		{
			return;
		}

		m_slashCount = count;
	}

	///最大スラッシュ本数を取得する
	public int GetSlashCount()
	{
		return m_slashMax;
	}

	///位置情報変更
	public void ChangePos(UnityEngine.Vector3 pos)
	{
		int idx;

		for(int i=0; i<m_slashCount; i++)
		{
			for(int j=0; j<=m_divCount; j++)
			{
				// This visits both circles of every segment of each active slash, using the same
				// index layout as Construct.
				idx = j * 2 + i * (m_divCount + 1) * 2;
				m_primCircle.SetOffsetPos(idx, pos);

				idx = j * 2 + 1 + i * (m_divCount + 1) * 2;
				m_primCircle.SetOffsetPos(idx, pos);
			}
		}
	}

	///回転情報変更
	public void ChangeRot(UnityEngine.Vector3 rot)
	{
		int idx;
		
		for(int i=0; i<m_slashCount; i++)
		{
			for(int j=0; j<=m_divCount; j++)
			{
				idx = j * 2 + i * (m_divCount + 1) * 2;
				m_primCircle.SetOffsetRot(idx, rot);

				idx = j * 2 + 1 + i * (m_divCount + 1) * 2;
				m_primCircle.SetOffsetRot(idx, rot);
			}
		}
	}

	///拡縮情報変更
	public void ChangeScl(UnityEngine.Vector3 scl)
	{
		int idx;

		for(int i=0; i<m_slashCount; i++)
		{
			for(int j=0; j<=m_divCount; j++)
			{
				idx = j * 2 + i * (m_divCount + 1) * 2;
				// One is subtracted so a scale of one maps to a zero offset.
				m_primCircle.SetOffsetScl(idx, scl - UnityEngine.Vector3.one);

				idx = j * 2 + 1 + i * (m_divCount + 1) * 2;
				m_primCircle.SetOffsetScl(idx, scl - UnityEngine.Vector3.one);
			}
		}
	}

	///発生フラッグ
	public void SetNotAutoDeadFlg(bool flg)
	{
		m_isNotAutoDead = flg;
	}

	///発生フラッグ
	public void SetBirthAngle(float angle)
	{
		// Request sets the base angle again from the rules, so this matters only when called after
		// Request.
		int idx;

		for(int i=0; i<m_slashCount; i++)
		{
			for(int j=0; j<=m_divCount; j++)
			{
				idx = j * 2 + i * (m_divCount + 1) * 2;
				m_primCircle.SetBaseAngle(idx, angle);

				idx = j * 2 + 1 + i * (m_divCount + 1) * 2;
				m_primCircle.SetBaseAngle(idx, angle);
			}
		}
	}

	///寿命テスト
	public bool IsLifeSpanEnd()
	{
		if(IsAlive() == false)
		{
			return true;
		}
		
		// With auto-death off the rate is held at zero, so this returns true while the effect is
		// still alive.
		if(m_lifeSpanRate <= 0.0f)
		{
			return true;
		}
		
		return false;
	}

	///殺す
	public override bool Kill()
	{
		if(IsAlive() == false)
		{
			return false;
		}

		//非表示
		m_primCircle.Minimize();
		m_primCircle.enabled = false;

		//パラメータ等初期化		
		for(int i=0; i<m_slashMax; i++)
		{
			// All slots are disabled so Update skips every slash until the next Request.
			m_param[i].enabled = false;
		}

		base.Kill();
		return true;
	}

	///実行ボタン
	public override bool Request()
	{
		// Request fails while alive, so the effect must end before it is requested again.
		if(IsAlive() == true)
		{
			return false;
		}

		//パラメータ設定
		for(int i=0; i<m_slashCount; i++)
		{
			//ルールがインデックスに足りない場合はそのスラッシュは飛ばす
			if(i >= m_rule.Length)
			{
				// Slashes without their own rule are hidden. Rules are not reused cyclically.
				m_param[i].offsetHeight = 0.0f;
				m_param[i].offsetHeightBase = 0.0f;
				m_param[i].offsetWidth = 0.0f;
				m_param[i].offsetWidthBase = 0.0f;
				m_param[i].color = UnityEngine.Color.clear;
				m_param[i].enabled = false;
				continue;
			}

			Rule rule = m_rule[i];

			//基本的にルールをパラメータに変換
			{
				// The delta lets Update move the bottom offset linearly toward the top value as
				// life runs out.
				m_param[i].offsetHeight = rule.heightOffsetTop - rule.heightOffsetBottom;
				m_param[i].offsetHeightBase = rule.heightOffsetBottom;

				m_param[i].offsetWidth = rule.widthOffsetTop - rule.widthOffsetBottom;
				m_param[i].offsetWidthBase = rule.widthOffsetBottom;

				m_param[i].color = rule.color;
				m_param[i].enabled = true;
			}

			//基本設定
			int idx;

			for(int t=0; t<=m_divCount; t++)
			{
				// These are the segment's start and end fractions along the slash. With divCount
				// 1, segment 0 covers 0 to 0.5 and segment 1 covers 0.5 to 1.
				float p0 = t / (float)(m_divCount+1);
				float p1 = (t+1) / (float)(m_divCount+1);

				// An ease-out curve 1-(1-p)^2 is used for radius placement. With radiusIn 1,
				// radiusOut 3 and divCount 1, the segments span radii 1 to 2.5 and 2.5 to 3.
				float progRate0 = 1.0f - (1.0f - p0) * (1.0f - p0);
				float progRate1 = 1.0f - (1.0f - p1) * (1.0f - p1);

				float diffRadius	= rule.radiusOut - rule.radiusIn;
				float pos0radius	= rule.radiusIn + diffRadius * progRate0;
				float pos1radius	= rule.radiusIn + diffRadius * progRate1;

				// The half-width tapers linearly to zero at the outer end. Width 2 with divCount 1
				// gives 1, then 0.5, then 0.
				float pos0width		= (1.0f - p0) * rule.width * 0.5f;
				float pos1width		= (1.0f - p1) * rule.width * 0.5f;

				// Each segment takes its own slice of the rule's UV rectangle, so the texture
				// stays continuous across segments.
				UVRect uv = rule.UV.Create(false, false);

				// The slice runs along x from the right end with negative width. With baseX 0 and
				// baseWidth 1, segment 0 is x = 1 with width -0.5, and segment 1 is x = 0.5 with
				// width -0.5.
				if(rule.uvLoopDirR)
				{
					uv.x = uv.baseX + uv.baseWidth * ( 1 - p0 );
					uv.width = 0 - uv.baseWidth * ( p1 - p0 );
				}
				else
				{
					// Otherwise the slice runs along y. With baseY 0 and baseHeight 1, segment 0
					// is y = 0 with height 0.5, and segment 1 is y = 0.5 with height 0.5.
					uv.y = (1 - uv.baseY) + (0 - uv.baseHeight) * ( 1 - p0 );
					uv.height = 0 - (0 - uv.baseHeight) * ( p1 - p0 );
				}

					// The first circle of the pair adds the half-width to the heights. The second
					// subtracts it, so together they form a band whose thickness tapers along the
					// slash.
					idx = t * 2 + i * (m_divCount + 1) * 2;

					m_primCircle.SetBaseAngle		(idx, rule.birthAngle);
					m_primCircle.SetRadiusOut		(idx, pos1radius);
					m_primCircle.SetRadiusIn		(idx, pos0radius);
					m_primCircle.SetHeightOut		(idx, rule.heightIn + pos1width);
					m_primCircle.SetHeightIn		(idx, rule.heightOut + pos0width);
					m_primCircle.SetWidthOffsetTop	(idx, rule.widthOffsetBottom);
					m_primCircle.SetHeightOffsetTop	(idx, rule.heightOffsetBottom);
					m_primCircle.SetOffsetPos		(idx, m_pos);
					m_primCircle.SetOffsetRot		(idx, m_rot);
					m_primCircle.SetUV				(idx, uv);
					m_primCircle.SetUVLoopDirR		(idx, rule.uvLoopDirR);

					// This index is the mirrored lower half of the same segment.
					idx = t * 2 + 1 + i * (m_divCount + 1) * 2;

					m_primCircle.SetBaseAngle		(idx, rule.birthAngle);
					m_primCircle.SetRadiusOut		(idx, pos1radius);
					m_primCircle.SetRadiusIn		(idx, pos0radius);
					m_primCircle.SetHeightOut		(idx, rule.heightIn - pos1width);
					m_primCircle.SetHeightIn		(idx, rule.heightOut - pos0width);
					m_primCircle.SetWidthOffsetTop	(idx, rule.widthOffsetBottom);
					m_primCircle.SetHeightOffsetTop	(idx, rule.heightOffsetBottom);
					m_primCircle.SetOffsetPos		(idx, m_pos);
					m_primCircle.SetOffsetRot		(idx, m_rot);
					m_primCircle.SetUV				(idx, uv);
					m_primCircle.SetUVLoopDirR		(idx, rule.uvLoopDirR);
			}
		}

		//角度
		m_angle = m_rule[0].deadAngle - m_rule[0].birthAngle;

		//寿命
		m_lifeSpanSec = m_rule[0].lifeSpanSec;
		// Life restarts full. The lifetime is taken from the first rule only.
		m_lifeSpanRate = 1.0f;

		//初期化
		m_primCircle.SetCircleAngle(m_angle);
		m_primCircle.enabled = true;
		// Update does nothing until this flag is set.
		m_isAlive = true;

		return true;
	}

	///アップデートボタン
	public void Update()
	{
		if(IsAlive() == false)
		{
			return;
		}
		
		//寿命の減衰量取得
		float lifeDelta = EffectHelper.GetRateDelta(m_lifeSpanSec);
		float lifePrev = m_lifeSpanRate;
		// GetRateDelta converts the frame's time into a fraction of m_lifeSpanSec.
		m_lifeSpanRate -= lifeDelta;
		
		//寿命の判定
		if(m_lifeSpanRate < 0.0f)
		{
			//超寿命を処理する場合
			if(m_isNotAutoDead == true)
			{
				// Holding the rate at zero keeps lifePrev at zero later, so the final values below
				// are written only once.
				m_lifeSpanRate = 0.0f;
				
				//一度だけ最終確定値を設定する
				if(lifePrev > 0.0f)
				{
					//メッシュ
					{
						// The final state shows the full sweep, bottom offsets at top values, and
						// unfaded colour on every segment.
						m_primCircle.SetCircleAngleRate(1.0f);
						
						//パラメータ最終確定値による表示
						for(int i=0; i<m_slashCount; i++)
						{
							//表示しないものはスキップ
							if(m_param[i].enabled == false)
							{
								continue;
							}

							int idx;
							for(int t=0; t<=m_divCount; t++)
							{
								//ポストロケーション
								idx = t * 2 + i * (m_divCount + 1) * 2;
								// Every segment of a slash shares the same offsets and colour.
								// Only radius, height and UV differ per segment.
								m_primCircle.SetHeightOffsetBottom	(idx, m_param[i].offsetHeight + m_param[i].offsetHeightBase); 
								m_primCircle.SetWidthOffsetBottom	(idx, m_param[i].offsetWidth + m_param[i].offsetWidthBase); 
								m_primCircle.SetColorIn				(idx, m_param[i].color);
								m_primCircle.SetColorOut			(idx, m_param[i].color);

								idx = t * 2 + 1 + i * (m_divCount + 1) * 2;
								m_primCircle.SetHeightOffsetBottom	(idx, m_param[i].offsetHeight + m_param[i].offsetHeightBase); 
								m_primCircle.SetWidthOffsetBottom	(idx, m_param[i].offsetWidth + m_param[i].offsetWidthBase); 
								m_primCircle.SetColorIn				(idx, m_param[i].color);
								m_primCircle.SetColorOut			(idx, m_param[i].color); 
							}
						}
					}
				}

				//メッシュ更新
				m_primCircle.Update();
			}
			//消滅する場合
			else
			{
				//消滅処理
				Kill();
			}
		}
		//寿命中
		else
		{
			//寿命の割合
			float lifeRate = 1.0f - m_lifeSpanRate;
			//カラー用
			float lifeRateA = UnityEngine.Mathf.Clamp(m_lifeSpanRate * 3.0f, 0.0f, 1.0f);

			//メッシュ
			{
				//アニメーション
				m_primCircle.SetCircleAngleRate(lifeRate);
				
				//パラメータから慣性を算出
				for(int i=0; i<m_slashCount; i++)
				{
					//表示しないものはスキップ
					if(m_param[i].enabled == false)
					{
						continue;
					}

					// With offsetHeight 0.8 and rate 0.25, the added height is 0.6.
					float height = m_param[i].offsetHeight * (1.0f - m_lifeSpanRate);
					float width = m_param[i].offsetWidth * (1.0f - m_lifeSpanRate);

					UnityEngine.Color color = m_param[i].color;
					if(m_isNotAutoDead == false)
					{
						// Alpha is scaled by m_lifeSpanRate * 3 clamped to 0..1, so fading starts
						// when a third of life remains. Rate 0.1 leaves 0.3 of the alpha.
						color.a = color.a * lifeRateA;
					}

					int idx;
					for(int t=0; t<=m_divCount; t++)
					{
						//ポストロケーション
						idx = t * 2 + i * (m_divCount + 1) * 2;
						// Both halves of each segment get identical values, so the band keeps its
						// shape while it moves and fades.
						m_primCircle.SetHeightOffsetBottom	(idx, height + m_param[i].offsetHeightBase); 
						m_primCircle.SetWidthOffsetBottom	(idx, width + m_param[i].offsetWidthBase); 
						m_primCircle.SetColorIn				(idx, color);
						m_primCircle.SetColorOut			(idx, color);

						idx = t * 2 + 1 + i * (m_divCount + 1) * 2;
						m_primCircle.SetHeightOffsetBottom	(idx, height + m_param[i].offsetHeightBase); 
						m_primCircle.SetWidthOffsetBottom	(idx, width + m_param[i].offsetWidthBase); 
						m_primCircle.SetColorIn				(idx, color);
						m_primCircle.SetColorOut			(idx, color);
					}
				}
					
				//メッシュ更新
				m_primCircle.Update();
			}
		}
	}
}
