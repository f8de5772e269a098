/*
 * Draws a spherical shockwave as a set of ring slices, one circle per slot, all held in a single
 * PrimCircleBuilder. Construct sizes the per-slot Param array and circle data, and SetRule must
 * run before Request or Update because both read m_rule. Request starts either every idle slot at
 * once or one idle slot at staggered intervals, choosing each slot's scales randomly or by its
 * index. Update ages every live slot and turns its remaining life into a cross-section angle of
 * the sphere. From that angle it writes radii, heights, colours and placement into the builder,
 * and it calls Kill once no slot is left alive.
 */
using UnityEngine;

/// <summary>
/// 球状衝撃波エフェクト
/// </summary>
public class EffectSphereShockwaveCustomBuilder : EffectBuilderBase
{
	#region Subclass
	/// <summary>
	/// 初期化パラメータ
	/// </summary>
	[System.Serializable]
	public class InitParam : EffectBuilderBase.InitParamBase
	{
		/// <summary>
		/// Number of slots; also sets the stagger threshold 1/m_sphereCount used by sequential
		/// Request.
		/// </summary>
		public int m_sphereCount;
		/// <summary>
		/// Passed straight to PrimCircleBuilder.Construct as the vertex count of each circle.
		/// </summary>
		public int m_vertexCount;

		public InitParam( int sphereCount, int vertexCount )
		{
			m_sphereCount = sphereCount;
			m_vertexCount = vertexCount;
		}
	}

	/// <summary>
	/// ルール
	/// </summary>
	[System.Serializable]
	public class Rule
	{
		public EffectHelper.MOVE_TYPE moveType;	// 動作タイプ

		public float birthAngle;		// 生まれた時の断面角度
		public float deadAngle;			// 死んだ時の断面角度

		public float radius;			// 球断面の長さ（半径）
		public RangeF radiusTopScale;		// 球断面の長さ（半径）トップスケール
		public RangeF radiusBottomScale;	// 球断面の長さ（半径）ボトムスケール
		public RangeF alphaTopScale;		// アルファトップスケール
		public RangeF alphaBottomScale;		// アルファボトムスケール
		public bool isScaleRandom;		// ランダムモードスケール

		public float length;			// 球断面の高さ

		public float widthAngle;		// 幅角度

		public float lifeSpanSec;		// 生存時間(秒)
		public UVRect uv;				// ＵＶ矩形
		public int uvRepeatCount;		// ＵＶリピート数
		public ColorSet color;			// 色情報
		public bool allRequestFlg;		// 一斉発動フラグ
	}

	/// <summary>
	/// システムパラメータ
	/// </summary>
	public struct Param
	{
		/// <summary>
		/// Runs from 1 at spawn down to 0; a value above 0 marks the slot as in use.
		/// </summary>
		public float lifeSpanRate;
		public float lifeSpanSec;
		/// <summary>
		/// Degrees added to the Z rotation of this slot, chosen once per spawn.
		/// </summary>
		public float randomRotAngle;
		public float radiusTopScale;
		public float radiusBottomScale;
		public float alphaTopScale;
		public float alphaBottomScale;
	}
	#endregion

	/// <summary>
	/// Grows each Update by the frame's share of m_rule.lifeSpanSec; with 4 spheres a staggered
	/// spawn becomes allowed every quarter lifespan.
	/// </summary>
	protected float m_interval;
	protected EffectHelper.GetRateRoutine getRate;
	protected int m_sphereCount;
	protected Param[] m_param;
	protected Rule m_rule;
	protected PrimCircleBuilder m_primCircle;

	protected Vector3 m_pos;
	protected Vector3 m_rot;

	/// <summary>
	/// 構築
	/// </summary>
	public bool Construct( EffectMeshRenderer effectRenderer, InitParam initParam )
	{
		if( effectRenderer == null ) return false;
		// Wraps the single renderer so both overloads share one path.
		return Construct( new[] { effectRenderer }, initParam );
	}

	public bool Construct( EffectMeshRenderer[] effectRenderer, InitParam initParam )
	{
		if( effectRenderer == null ) return false;

		InitParam initWk = initParam;

		m_sphereCount = initWk.m_sphereCount;
		m_primCircle = new PrimCircleBuilder();
		m_param = new Param[m_sphereCount];

		var circle = new PrimCircleBuilder.CircleData[m_sphereCount];

		for( int i=0; i<m_sphereCount; i++ )
		{
			m_param[i] = new Param();
			m_param[i].lifeSpanRate = 0f;

			circle[i] = new PrimCircleBuilder.CircleData();
			circle[i].baseAngle = 0f;
			circle[i].uvLoopDirR = false;
			circle[i].colorLoopDirR = false;
			circle[i].offsetPos = Vector3.zero;
			circle[i].offsetRot = Vector3.zero;
			circle[i].offsetScl = Vector3.zero;
		}

		// All slots are built into one primitive, so slot index i addresses circle i in every
		// later Set call.
		m_primCircle.Construct( effectRenderer, circle, initWk.m_vertexCount, 360f );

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
	/// ルールを設定
	/// </summary>
	public void SetRule( Rule rule )
	{
		m_rule = rule;
	}

	public void SetPos( Vector3 pos )
	{
		m_pos = pos;
	}
	public void SetRot( Vector3 rot )
	{
		m_rot = rot;
	}

	/// <summary>
	/// 消滅
	/// </summary>
	override public bool Kill()
	{
		// Returns false on a repeated Kill, leaving the builder untouched.
		if( !IsAlive() ) return false;

		m_primCircle.Minimize();
		m_primCircle.enabled = false;
		m_interval = 0f;

		base.Kill();

		return true;
	}

	/// <summary>
	/// 発動要求
	/// </summary>
	override public bool Request()
	{
		// 一斉発生
		if (m_rule.allRequestFlg)
		{
			for (int i = 0; i < m_sphereCount; i++)
			{
				// Busy slots are skipped, so a Request while all are busy spawns nothing but still
				// re-enables the effect below.
				if (m_param[i].lifeSpanRate > 0f) continue;

				if (m_rule.isScaleRandom)
				{
					m_param[i].radiusTopScale = m_rule.radiusTopScale.GetRandom();
					m_param[i].radiusBottomScale = m_rule.radiusBottomScale.GetRandom();
					m_param[i].alphaTopScale = m_rule.alphaTopScale.GetRandom();
					m_param[i].alphaBottomScale = m_rule.alphaBottomScale.GetRandom();
				}
				else
				{
					// Spreads slots evenly over each range: with 5 spheres, slot 2 gets 0.5; a
					// single sphere uses 0 to avoid dividing by zero.
					float cnt = m_sphereCount > 1 ? (float)i / (m_sphereCount - 1) : 0f;
					m_param[i].radiusTopScale = m_rule.radiusTopScale.GetLerp(cnt);
					m_param[i].radiusBottomScale = m_rule.radiusBottomScale.GetLerp(cnt);
					m_param[i].alphaTopScale = m_rule.alphaTopScale.GetLerp(cnt);
					m_param[i].alphaBottomScale = m_rule.alphaBottomScale.GetLerp(cnt);
				}
				m_param[i].lifeSpanRate = 1f;
				m_param[i].lifeSpanSec = m_rule.lifeSpanSec;
				m_param[i].randomRotAngle = Helper.GetDegreeRandom();

				m_primCircle.SetUV(i, m_rule.uv);
				m_primCircle.SetUVRepeatCount(i, m_rule.uvRepeatCount);

				m_interval = 0f;	// 発生抑制間隔
			}
		}
		// 順番発生
		else
		{
			// 発動間隔から出現タイミングなら
			if ( m_interval >= 1f/m_sphereCount || !IsAlive() )
			{
				// Reached when enough interval has passed or the effect is dead, so the first
				// Request after death always spawns; the break below limits this path to one slot
				// per call.
				for( int i=0; i<m_sphereCount; i++ )
				{
					if( m_param[i].lifeSpanRate > 0f ) continue;

					if (m_rule.isScaleRandom)
					{
						m_param[i].radiusTopScale = m_rule.radiusTopScale.GetRandom();
						m_param[i].radiusBottomScale = m_rule.radiusBottomScale.GetRandom();
						m_param[i].alphaTopScale = m_rule.alphaTopScale.GetRandom();
						m_param[i].alphaBottomScale = m_rule.alphaBottomScale.GetRandom();
					}
					else
					{
						float cnt = m_sphereCount > 1 ? (float)i / (m_sphereCount - 1) : 0f;
						m_param[i].radiusTopScale = m_rule.radiusTopScale.GetLerp(cnt);
						m_param[i].radiusBottomScale = m_rule.radiusBottomScale.GetLerp(cnt);
						m_param[i].alphaTopScale = m_rule.alphaTopScale.GetLerp(cnt);
						m_param[i].alphaBottomScale = m_rule.alphaBottomScale.GetLerp(cnt);
					}

					m_param[i].lifeSpanRate = 1f;
					m_param[i].lifeSpanSec = m_rule.lifeSpanSec;
					m_param[i].randomRotAngle = Helper.GetDegreeRandom();

					m_primCircle.SetUV( i, m_rule.uv );
					m_primCircle.SetUVRepeatCount( i, m_rule.uvRepeatCount );

					m_interval = 0f;	// 発生抑制間隔

					break;
				}
			}
		}

		// The rate curve is looked up again on every Request, so a changed moveType in the rule
		// takes effect.
		getRate = EffectHelper.Get_GetRateRoutine( m_rule.moveType, false );	// ロール毎にリセット

		m_primCircle.enabled = true;
		m_isAlive = true;

		return true;
	}

	/// <summary>
	/// パーティクル更新
	/// </summary>
	public void Update()
	{
		if( !IsAlive() ) return;

		int aliveCount = 0;
		Quaternion rot;
		Quaternion offsetRot = Quaternion.Euler( m_rot );

		m_interval += EffectHelper.GetRateDelta( m_rule.lifeSpanSec );

		for( int i=0; i<m_sphereCount; i++ )
		{
			if( m_param[i].lifeSpanRate > 0f )
			{
				// Both the Request check and this countdown use one lifeSpanRate scale: 1 at
				// birth, 0 at death.
				m_param[i].lifeSpanRate -= EffectHelper.GetRateDelta( m_param[i].lifeSpanSec );
				if( m_param[i].lifeSpanRate <= 0f )	// 死亡
				{
					// 円柱情報を初期化して非表示にする
					m_primCircle.SetRadiusIn( i, 0f );
					// Zero sizes and clear colours hide the dead slot while keeping it in the mesh
					// for reuse.
					m_primCircle.SetRadiusOut( i, 0f );
					m_primCircle.SetHeightIn( i, 0f );
					m_primCircle.SetHeightOut( i, 0f );
					m_primCircle.SetWidthOffsetTop( i, 0f );
					m_primCircle.SetWidthOffsetBottom( i, 0f );
					m_primCircle.SetHeightOffsetTop( i, 0f );
					m_primCircle.SetHeightOffsetBottom( i, 0f );
					m_primCircle.SetColorIn( i, Color.clear );
					m_primCircle.SetColorOut( i, Color.clear );
				}
				else	// 生存
				{
					float rate = getRate( m_param[i].lifeSpanRate );
					// The angle blends from deadAngle at rate 0 to birthAngle at rate 1; with
					// birth 0, dead 90 and rate 0.5 it gives 45, and widthAngle 10 then makes the
					// outer edge 55.
					float degInit = Mathf.Lerp( m_rule.deadAngle, m_rule.birthAngle, rate );
					if( degInit < 0f ) degInit = 0f;
					float deg = degInit + m_rule.widthAngle;
					if( deg < 0f ) deg = 0f;

					// Squaring the rate weights the radius scale toward the bottom value for most
					// of the curve; rate 0.5 uses only a quarter of the way to the top scale.
					float scl = Mathf.Lerp( m_param[i].radiusBottomScale, m_param[i].radiusTopScale, rate*rate );

					// 回転からサインコサインの値を求める
					rot = Quaternion.Euler( Vector3.right * degInit );
					// Rotating forward about X gives a vector whose y and z components carry the
					// sine and cosine of the angle, used below as ring radius and axial height.
					Vector3 move = rot * Vector3.forward;
					rot = Quaternion.Euler( Vector3.right * deg );
					Vector3 move2 = rot * Vector3.forward;

					// 色を求める
					Color col;
					col = m_rule.color.GetReverseLerp( m_param[i].lifeSpanRate );
					// Alpha is full until the last quarter of life, then fades linearly; a
					// lifeSpanRate of 0.125 halves it.
					col.a *= Mathf.Clamp( m_param[i].lifeSpanRate*4f, 0f, 1f );

					// メッシュ情報を更新する
					m_primCircle.SetRadiusIn( i, move.y*m_rule.radius*scl );
					m_primCircle.SetRadiusOut( i, move2.y*m_rule.radius*scl );
					m_primCircle.SetHeightIn( i, move.z*m_rule.length );
					m_primCircle.SetHeightOut( i, move2.z*m_rule.length );
					m_primCircle.SetWidthOffsetTop( i, 0f );
					m_primCircle.SetWidthOffsetBottom( i, 0f );
					m_primCircle.SetHeightOffsetTop( i, 0f );
					m_primCircle.SetHeightOffsetBottom( i, 0f );
					// The inner edge takes the top alpha scale and the outer edge takes the bottom
					// one.
					var tmpColor = new Color(col.r, col.g, col.b, col.a*m_param[i].alphaTopScale);
					m_primCircle.SetColorIn( i, tmpColor );	// 色情報
					tmpColor = new Color(col.r, col.g, col.b, col.a*m_param[i].alphaBottomScale);
					m_primCircle.SetColorOut( i, tmpColor );	// 色情報
					m_primCircle.SetColorLoopDirR( i, true );

					// Shifts the ring back by length along the rotated axis, then moves it to
					// m_pos.
					Vector3 offsetPos = offsetRot * new Vector3( 0f, 0f, -m_rule.length ) + m_pos;
					m_primCircle.SetOffsetPos( i, offsetPos );
					// The random Z angle is added to the shared rotation so the slices are not
					// drawn aligned.
					m_primCircle.SetOffsetRot( i, m_rot + Vector3.forward*m_param[i].randomRotAngle );

					aliveCount ++;
				}
			}
		}

		m_primCircle.Update();
		// The builder is updated first so that slots hidden this frame reach the mesh before Kill
		// disables it.
		if( aliveCount == 0 ) Kill();
	}
}
