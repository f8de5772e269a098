/*
	クロス状のスラッシュのビルダー
*/

public class EffectSlashCrossBuilder : EffectBuilderBase
{
	/// <summary>
	/// Request checks only for X. CROSS, MAX and any other value all take the cross layout.
	/// </summary>
	public enum CROSS_TYPE
	{
		CROSS = 0,
		X = 1,

		MAX,
	};

	//メンバー宣言=================================================================
	protected PrimCircleBuilder m_primCircle = null;
	/// <summary>
	/// This is the sweep in degrees, taken as deadAngle minus birthAngle of the first rule only and
	/// handed to SetCircleAngle. For example, birth 30 and dead 210 give 180.
	/// </summary>
	protected float m_angle = 0.0f;
	/// <summary>
	/// The lifetime in seconds comes from the first rule. Update passes it to
	/// EffectHelper.GetRateDelta each frame to get how much of the rate to consume.
	/// </summary>
	protected float m_lifeSpanSec = 0.0f;
	/// <summary>
	/// The remaining-life fraction is set to 1 by Request and drops toward 0 in Update. Progress
	/// through the slash is 1 minus this value.
	/// </summary>
	protected float m_lifeSpanRate = 0.0f;

	/// <summary>
	/// This is the capacity fixed at Construct. It sizes m_param, and the circle builder holds
	/// twice this many circles.
	/// </summary>
	protected int m_slashMax = 0;
	/// <summary>
	/// This is the number of slashes Request and Update actually drive. It never exceeds m_slashMax
	/// and is reset to it by Construct.
	/// </summary>
	protected int m_slashCount = 0;
	protected Param[] m_param = null;
	
	/// <summary>
	/// When true, Update clamps the rate at zero and keeps redrawing the final state instead of
	/// calling Kill.
	/// </summary>
	protected bool m_isNotAutoDead = false;			// トレイルの寿命で消えるか？(trueの場合手動で消す必要アリ)

	protected Rule[] m_rule = null;

	/// <summary>
	/// Position and rotation are copied into every active circle only during Request. ChangePos and
	/// ChangeRot alter circles directly without touching these fields.
	/// </summary>
	protected UnityEngine.Vector3 m_pos;
	protected UnityEngine.Vector3 m_rot;
	//===========================================================================

	//イニシャルパラメータ--------------------------------------
	[System.Serializable]
	public class InitParam : InitParamBase
	{
		/// <summary>
		/// Each slash becomes two circles, a main strip and a cross strip.
		/// </summary>
		public int m_slashMax;
		public int m_vertexCount;

		public InitParam(int vertexCount)
		{
			m_slashMax = 1;
			m_vertexCount = vertexCount;
		}

		public InitParam(
			int slashCount,
			int vertexCount
		)
		{
			m_slashMax = slashCount;
			m_vertexCount = vertexCount;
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
		public UnityEngine.Color crossColor;	//クロス部分の頂点カラー
		public CROSS_TYPE type;				//クロスのタイプ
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
		public UnityEngine.Color crossColor;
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

		// Circle index i*2 is the main strip of slash i and i*2+1 is its cross strip. With three
		// slashes, six circles are allocated and slash 2 uses circles 4 and 5.
		PrimCircleBuilder.CircleData[] circleData = new PrimCircleBuilder.CircleData[ p.m_slashMax * 2];
		for(int i=0; i<p.m_slashMax * 2; i++)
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
		// All slashes are active until SetRequestCount lowers the count.
		m_slashCount = m_slashMax;

		//パラメータ
		m_param = new Param[m_slashMax];

		return true;
	}

	public void Dest()
	{
		// This requires Construct to have run, since m_primCircle is created there.
		m_primCircle.Dest();
	}
		
	public void SetRule(Rule rule)
	{
		Rule[] rules = new Rule[1];
		rules[0] = rule;

		// A single rule is wrapped so the array overload stores it. SetRule must be called before
		// Request, which reads m_rule.Length and m_rule[0].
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
		// Counts above the constructed maximum are ignored and the previous count stays. There is
		// no lower bound check here.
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
		// Only circles of active slashes, the first m_slashCount*2, are moved.
		for(int i=0; i<m_slashCount * 2; i++)
		{
			m_primCircle.SetOffsetPos(i, pos);
		}
	}

	///回転情報変更
	public void ChangeRot(UnityEngine.Vector3 rot)
	{
		for(int i=0; i<m_slashCount * 2; i++)
		{
			m_primCircle.SetOffsetRot(i, rot);
		}
	}

	///拡縮情報変更
	public void ChangeScl(UnityEngine.Vector3 scl)
	{
		for(int i=0; i<m_slashCount * 2; i++)
		{
			// One is subtracted so a scale of (1,1,1) becomes a zero offset. For example, (2,2,2)
			// is passed as (1,1,1).
			m_primCircle.SetOffsetScl(i, scl - UnityEngine.Vector3.one);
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
		// Request sets the base angle from each rule again, so this only has lasting effect when
		// called after Request.
		for(int i=0; i<m_slashCount*2; i++)
		{
			m_primCircle.SetBaseAngle(i, angle);
		}
	}

	///寿命テスト
	public bool IsLifeSpanEnd()
	{
		if(IsAlive() == false)
		{
			return true;
		}
		
		// With auto-death off, Update holds the rate at zero, so this reports the end even though
		// the effect is still alive.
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
		// The mesh is collapsed first, then the builder is disabled.
		m_primCircle.enabled = false;

		//パラメータ等初期化		
		for(int i=0; i<m_slashMax; i++)
		{
			// Every slot up to the maximum is cleared, not only the active ones, so Update skips
			// them all until the next Request.
			m_param[i].enabled = false;
		}

		base.Kill();
		return true;
	}

	///実行ボタン
	public override bool Request()
	{
		// A running effect cannot be restarted. It must be killed, or die on its own, before
		// Request succeeds again.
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
				// Slashes without a matching rule are left hidden, because Update skips disabled
				// params. Their circles keep whatever values they had.
				m_param[i].offsetHeight = 0.0f;
				m_param[i].offsetHeightBase = 0.0f;
				m_param[i].offsetWidth = 0.0f;
				m_param[i].offsetWidthBase = 0.0f;
				m_param[i].color = UnityEngine.Color.clear;
				m_param[i].enabled = false;
				continue;
			}

			// Here i is always below m_rule.Length, so the modulo yields i itself.
			Rule rule = m_rule[ i % m_rule.Length ];

			//基本的にルールをパラメータに変換
			{
				// The top-minus-bottom delta is stored so Update can blend from bottom to top.
				// With bottom 0.2 and top 1.0 the delta is 0.8, and at rate 0.5 the offset is 0.2
				// + 0.8 * 0.5 = 0.6.
				m_param[i].offsetHeight = rule.heightOffsetTop - rule.heightOffsetBottom;
				m_param[i].offsetHeightBase = rule.heightOffsetBottom;

				m_param[i].offsetWidth = rule.widthOffsetTop - rule.widthOffsetBottom;
				m_param[i].offsetWidthBase = rule.widthOffsetBottom;

				m_param[i].color = rule.color;
				m_param[i].crossColor = rule.crossColor;
				m_param[i].enabled = true;
			}

			//基本設定
			{
				//カーブ
				{
					m_primCircle.SetBaseAngle(i*2+0, rule.birthAngle);
					// The top offsets take the rule's bottom values. The bottom offsets are the
					// ones Update animates.
					m_primCircle.SetWidthOffsetTop(i*2+0, rule.widthOffsetBottom);
					m_primCircle.SetHeightOffsetTop(i*2+0, rule.heightOffsetBottom);
					m_primCircle.SetOffsetPos(i*2+0, m_pos);
					m_primCircle.SetOffsetRot(i*2+0, m_rot);
					m_primCircle.SetUV(i*2+0, rule.UV);
					m_primCircle.SetUVLoopDirR(i*2+0, rule.uvLoopDirR);

					m_primCircle.SetBaseAngle(i*2+1, rule.birthAngle);
					m_primCircle.SetWidthOffsetTop(i*2+1, rule.widthOffsetBottom);
					m_primCircle.SetHeightOffsetTop(i*2+1, rule.heightOffsetBottom);
					m_primCircle.SetOffsetPos(i*2+1, m_pos);
					m_primCircle.SetOffsetRot(i*2+1, m_rot);
					m_primCircle.SetUV(i*2+1, rule.UV);
					m_primCircle.SetUVLoopDirR(i*2+1, rule.uvLoopDirR);

					//クロス
					if(rule.type == CROSS_TYPE.X)
					{
						// In X type the two circles get opposite height tilts, so they cross. With
						// heightIn = heightOut = 0 and width 2, circle 0 goes from -1 at its In
						// edge to +1 at its Out edge, and circle 1 from +1 to -1.
						m_primCircle.SetRadiusOut(i*2+0, rule.radiusIn);
						m_primCircle.SetRadiusIn(i*2+0,  rule.radiusOut);
						m_primCircle.SetHeightOut(i*2+0, rule.heightIn + rule.width * 0.5f);
						m_primCircle.SetHeightIn(i*2+0,  rule.heightOut - rule.width * 0.5f);

						m_primCircle.SetRadiusOut(i*2+1, rule.radiusIn);
						m_primCircle.SetRadiusIn(i*2+1,  rule.radiusOut);
						m_primCircle.SetHeightOut(i*2+1, rule.heightIn - rule.width * 0.5f);
						m_primCircle.SetHeightIn(i*2+1,  rule.heightOut + rule.width * 0.5f);
					}
					else	// ルールミスを考慮し、Cross側の設定を初期設定とする
					{
						// Circle 0 is the plain strip. Circle 1 gets the same radius on both
						// edges, the midpoint of the two radii (radiusIn 1 and radiusOut 3 give
						// 2), with heights spread by half the width, so it forms a bar across the
						// strip.
						m_primCircle.SetRadiusOut(i*2+0, rule.radiusIn);
						m_primCircle.SetRadiusIn(i*2+0,  rule.radiusOut);
						m_primCircle.SetHeightOut(i*2+0, rule.heightIn);
						m_primCircle.SetHeightIn(i*2+0,  rule.heightOut);

						m_primCircle.SetRadiusOut(i*2+1, (rule.radiusIn + rule.radiusOut) * 0.5f);
						m_primCircle.SetRadiusIn(i*2+1,  (rule.radiusIn + rule.radiusOut) * 0.5f);
						m_primCircle.SetHeightOut(i*2+1, 0 - rule.width * 0.5f + rule.heightIn);
						m_primCircle.SetHeightIn(i*2+1,  rule.width * 0.5f + rule.heightOut);
					}
				}
			}
		}

		//角度
		m_angle = m_rule[0].deadAngle - m_rule[0].birthAngle;

		//寿命
		m_lifeSpanSec = m_rule[0].lifeSpanSec;
		// A full rate means no life used yet. The sweep and lifetime come from the first rule
		// only, so at least one rule is required.
		m_lifeSpanRate = 1.0f;

		//初期化
		m_primCircle.SetCircleAngle(m_angle);
		// The builder is enabled before the alive flag is set, and the first Update draws from
		// this state.
		m_primCircle.enabled = true;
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
		// The previous rate lets the final-state block run only on the frame the rate first falls
		// below zero.
		float lifePrev = m_lifeSpanRate;
		m_lifeSpanRate -= lifeDelta;
		
		//寿命の判定
		if(m_lifeSpanRate < 0.0f)
		{
			//超寿命を処理する場合
			if(m_isNotAutoDead == true)
			{
				// Clamping to zero makes lifePrev zero on later frames, so the final values are
				// written once. The mesh still updates every frame after that.
				m_lifeSpanRate = 0.0f;
				
				//一度だけ最終確定値を設定する
				if(lifePrev > 0.0f)
				{
					//メッシュ
					{
						// The end state is a full sweep, bottom offsets at their top values, and
						// unfaded colours.
						m_primCircle.SetCircleAngleRate(1.0f);
						
						//パラメータ最終確定値による表示
						for(int i=0; i<m_slashCount; i++)
						{
							//表示しないものはスキップ
							if(m_param[i].enabled == false)
							{
								continue;
							}

							//ポストロケーション
							m_primCircle.SetHeightOffsetBottom	(i*2+0, m_param[i].offsetHeight + m_param[i].offsetHeightBase); 
							m_primCircle.SetWidthOffsetBottom	(i*2+0, m_param[i].offsetWidth + m_param[i].offsetWidthBase); 
							m_primCircle.SetColorIn				(i*2+0, m_param[i].color);
							m_primCircle.SetColorOut			(i*2+0, m_param[i].color);

							m_primCircle.SetHeightOffsetBottom	(i*2+1, m_param[i].offsetHeight + m_param[i].offsetHeightBase); 
							m_primCircle.SetWidthOffsetBottom	(i*2+1, m_param[i].offsetWidth + m_param[i].offsetWidthBase); 
							// The cross strip uses crossColor, while the main strip uses color.
							m_primCircle.SetColorIn				(i*2+1, m_param[i].crossColor);
							m_primCircle.SetColorOut			(i*2+1, m_param[i].crossColor); 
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
						// Slashes beyond the rule count stay hidden here.
						continue;
					}

					// The offset grows from 0 at the start to the full delta at the end, then is
					// added to the base.
					float height = m_param[i].offsetHeight * (1.0f - m_lifeSpanRate);
					float width = m_param[i].offsetWidth * (1.0f - m_lifeSpanRate);

					UnityEngine.Color color = m_param[i].color;
					if(m_isNotAutoDead == false)
					{
						// lifeRateA is m_lifeSpanRate * 3 clamped to 0..1, so alpha stays full
						// until a third of life remains, then fades linearly. For example, rate
						// 0.2 gives 0.6 of the original alpha.
						color.a = color.a * lifeRateA;
					}

					//ポストロケーション
					m_primCircle.SetHeightOffsetBottom	(i*2+0, height + m_param[i].offsetHeightBase); 
					m_primCircle.SetWidthOffsetBottom	(i*2+0, width + m_param[i].offsetWidthBase); 
					m_primCircle.SetColorIn				(i*2+0, color);
					m_primCircle.SetColorOut			(i*2+0, color);

					// The cross strip fades by the same factor, applied to its own colour.
					color = m_param[i].crossColor;
					if(m_isNotAutoDead == false)
					{
						color.a = color.a * lifeRateA;
					}

					m_primCircle.SetHeightOffsetBottom	(i*2+1, height + m_param[i].offsetHeightBase); 
					m_primCircle.SetWidthOffsetBottom	(i*2+1, width + m_param[i].offsetWidthBase); 
					m_primCircle.SetColorIn				(i*2+1, color);
					m_primCircle.SetColorOut			(i*2+1, color);
				}
					
				//メッシュ更新
				m_primCircle.Update();
			}
		}
	}
}
