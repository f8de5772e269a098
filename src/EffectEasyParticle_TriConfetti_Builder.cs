/*
 * Builds and animates a pool of triangle confetti particles, each drawn as one triangle of three
 * vertices in a mesh buffer held per renderer. Construct sizes the particle array and buffers and
 * fixes the triangle indices. SetRule, SetPos, SetRot and SetColorScale supply the spawn rules and
 * transform. Request fills free slots and writes their UVs, and Update ages, moves and colours
 * live particles, writes vertices and colours, and calls Kill once none are left. Request reads
 * m_rule without a null check, so SetRule must come first.
 */
using UnityEngine;

/// <summary>
/// 紙吹雪エフェクト.
/// </summary>
public class EffectEasyParticle_TriConfetti_Builder : EffectBuilderBase
{
	/// <summary>
	/// パラメータ.
	/// </summary>
	[System.Serializable]
	new public class InitParam : InitParamBase
	{
		/// <summary>
		/// Sets the size of the particle array, and each mesh buffer gets three vertices and three
		/// indices per particle.
		/// </summary>
		public int			m_particleCount	= 0;
	
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public InitParam( int particleCount )
		{
			m_particleCount	= particleCount;
		}
	};
	
	/// <summary>
	/// ルール
	/// </summary>
	[System.Serializable]
	public class Rule
	{
		public float birthRate;	// 生成割合(生存中パーティクルが少ない時だけ利用される)
		
		public RangeF birthRadius = null;
		public Vector3 birthRadiusScale = Vector3.one;
		public RangeF birthAngle = null;
		public RangeF birthWidth = null;
		public RangeF deadWidth = null;
		public RangeF birthHeight = null;
		public RangeF deadHeight = null;
		public RangeF velocty = null;
		public RangeF rotSpeed = null;
		public RangeF gravity = null;
		public RangeF accelerationRate = null;
		public RangeF lifeSpanSec = null;
		public bool isBlink	= false;
		public RangeF blinkSpanSec = null;
		
		/// <summary>
		/// Request picks one entry per particle by index modulo Length, so this array must not be
		/// empty; the same holds for UV.
		/// </summary>
		public ColorSet[] color = null;
		public UVRect[] UV = null;
		
		/// <summary>
		/// Update calls this for each live particle after it moves, passing the position from
		/// before the move; changes to the param take effect because it is passed by ref.
		/// </summary>
		public ParticleControlDelegate controler;
	}
	
	/// <summary>
	/// パーティクルのパラメータ.
	/// </summary>
	public struct Param
	{
		public Vector3 pos;
		public Vector3 rot;
		public Vector3 velocity;
		public Vector3 rotVelocity;
		public float birthWidth;
		public float deadWidth;
		public float birthHeight;
		public float deadHeight;
		public float gravity;
		public float accelerationRate;
		/// <summary>
		/// Set to 1 at birth and lowered toward 0 by Update; a slot with a value of 0 or less is
		/// free and can be reused by Request.
		/// </summary>
		public float lifeSpanRate;
		public float lifeSpanSec;
		public float blinkSpanSec;
		/// <summary>
		/// Blink phase in the range 0 to 2; Update wraps it back by 2.
		/// </summary>
		public float blinkSpanRate;
		public ColorSet color;
	};
	
	protected int	m_ptclCount	= 0;
	protected EffectMeshRenderer[] m_effectRenderer;
	protected EffectMeshRenderer.MeshBuffer[] m_meshBuffer;
	protected Param[] m_param = null;
	protected Rule m_rule;
	protected Vector3 m_pos;
	protected Vector3 m_rot;
	protected Color m_colorScale = Color.white;
	
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public bool Construct( EffectMeshRenderer effectRenderer, InitParam initParam )
	{
		if ( effectRenderer == null ) return false;
		
		EffectMeshRenderer[] s = new EffectMeshRenderer[]
		{ effectRenderer };
		
		// A single renderer is wrapped in a one-element array, so both overloads share the same
		// setup.
		return Construct( s, initParam );
	}
	
	public bool Construct( EffectMeshRenderer[] effectRenderer, InitParam initParam )
	{
		if( effectRenderer == null ) return false;
		
		InitParam param	= initParam; 
		m_ptclCount = param.m_particleCount;
		
		m_param = new Param[ m_ptclCount ];
		for( int i = 0; i < m_ptclCount; ++i )
		{
			m_param[i] = new Param();
			m_param[i].lifeSpanRate = 0.0f;
		}
		
		m_effectRenderer	= effectRenderer;
		m_meshBuffer = new EffectMeshRenderer.MeshBuffer[ m_effectRenderer.Length ];
		for( int r = 0; r < m_effectRenderer.Length; ++r )
		{
			m_meshBuffer[r] = m_effectRenderer[r].AddBuffer( m_ptclCount*3, m_ptclCount*3 );	// 1ポリゴンで1枚
			
			for( int i = 0; i < m_ptclCount; ++i )
			{
				// All renderers get the same index order 0, 2, 1 for each triangle, which sets the
				// winding of the face.
				m_meshBuffer[r].triIndices[i*3+0] = i*3;
				m_meshBuffer[r].triIndices[i*3+1] = i*3+2;
				m_meshBuffer[r].triIndices[i*3+2] = i*3+1;
			}
			m_meshBuffer[r].UpdateTriIndices();
		}
		
		return true;
	}
	
	public void Dest()
	{
		for ( int r = 0; r < m_effectRenderer.Length; ++r )
		{
			m_meshBuffer[r].Remove();
		}
	}
	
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
	/// ブレンド前色倍率の設定.
	/// 各カラーチャンネルに乗る倍率.
	/// </summary>
	public void SetColorScale( Color colorScale )
	{
		m_colorScale = colorScale;
	}
	
	/// <summary>
	/// Kill.
	/// </summary>
	public override bool Kill()
	{
		if ( !IsAlive() ) return false;
		
		for ( int i = 0; i < m_ptclCount; ++i )
		{
			// Zeroing every rate frees every slot, and the buffers are then minimized and disabled
			// so nothing stays on screen.
			m_param[i].lifeSpanRate = 0.0f;
		}
		
		for ( int r = 0; r < m_effectRenderer.Length; ++r )
		{
			m_meshBuffer[ r ].Minimize();
			m_meshBuffer[ r ].enabled = false;
		}
		
		base.Kill();
		
		return true;
	}
	
	/// <summary>
	/// 生成リクエスト.
	/// </summary>
	public override bool Request()
	{
		if ( m_ptclCount < 0 ) return false;
		
		float birthCnt = m_rule.birthRate * m_ptclCount;
		// Worked example: a birthRate of 0.05 with 100 particles gives 5 spawns per call. A rate
		// of 0.005 gives 0.5, so one particle spawns with about a 50% chance. Fractional counts of
		// 1 or more are truncated, so 2.7 gives 2.
		int reqCnt = (birthCnt<1.0f) ? ((birthCnt>Helper.GetFRandom(0,1))?1:0) : (int)birthCnt;
		if ( reqCnt < 1 )
		{
			// The builder is marked alive even when nothing spawns, so Update keeps running for
			// particles that are already live.
			m_isAlive = true;
			return true;
		}
		
		Quaternion qt = Quaternion.Euler( m_rot );
		
		for ( int i = 0; i < m_ptclCount; ++i )
		{
			if ( m_param[i].lifeSpanRate > 0 ) continue;
			
			// A random roll around the local z axis, followed by a pitch drawn from birthAngle,
			// points the spawn direction somewhere on a cone around the builder's rotation.
			Quaternion qtRnd = qt*Quaternion.Euler( 0,0,Helper.GetFRandom(-180,180) )
				*Quaternion.Euler(Helper.GetFRandom(m_rule.birthAngle.min,m_rule.birthAngle.max),0,0);
			Vector3 nv = qtRnd*Vector3.forward;
			m_param[i].pos = m_rule.birthRadius.GetRandom() * nv;
			// The scale is applied only to the position offset; the velocity below still uses the
			// unscaled direction.
			m_param[i].pos = Vector3.Scale(m_param[i].pos,m_rule.birthRadiusScale);
			m_param[i].pos += m_pos;
			m_param[i].velocity = nv*m_rule.velocty.GetRandom();
			// A null rotSpeed range gives a particle with no spin.
			float rotSpeed = (m_rule.rotSpeed!=null)?m_rule.rotSpeed.GetRandom():0;
			m_param[i].rot = new Vector3( Helper.GetFRandom(-180,180),Helper.GetFRandom(-180,180),Helper.GetFRandom(-180,180) );
			m_param[i].rotVelocity = Quaternion.Euler(Helper.GetFRandom(-180,180),Helper.GetFRandom(-180,180),0)*Vector3.forward*rotSpeed;
			
			// One random value drives both width and height, so the two grow together inside their
			// ranges.
			float randomRate = Helper.GetFRandom(0,1);
			m_param[i].birthWidth = m_rule.birthWidth.GetLerp( randomRate );
			m_param[i].birthHeight = m_rule.birthHeight.GetLerp( randomRate );
			
			randomRate = Helper.GetFRandom(0,1);
			m_param[i].deadWidth = m_rule.deadWidth.GetLerp( randomRate );
			m_param[i].deadHeight = m_rule.deadHeight.GetLerp( randomRate );

			m_param[i].gravity = m_rule.gravity.GetRandom();
			m_param[i].accelerationRate = m_rule.accelerationRate.GetRandom();
			m_param[i].lifeSpanRate = 1.0f;
			m_param[i].lifeSpanSec = m_rule.lifeSpanSec.GetRandom();
			m_param[i].color = m_rule.color[ Helper.GetIRandom()%m_rule.color.Length ];
			
			if ( m_rule.isBlink )
			{
				m_param[i].blinkSpanSec = m_rule.blinkSpanSec.GetRandom();
				
			}else{
				
				m_param[i].blinkSpanSec = 0.0f;
			}
			m_param[i].blinkSpanRate = 0.0f;
			
			UVRect uv = m_rule.UV[ Helper.GetIRandom()%m_rule.UV.Length ];
			
			for ( int r = 0; r < m_effectRenderer.Length; ++r )
			{
				// Vertex 0 and vertex 1 map to the two corners along the UV rect's top edge.
				// Vertex 2, the lower point, maps to the middle of the opposite edge.
				m_meshBuffer[r].UVs[i*3+0].x = uv.calcX;
				m_meshBuffer[r].UVs[i*3+0].y = uv.calcY;
				m_meshBuffer[r].UVs[i*3+1].x = uv.calcX+uv.calcWidth;
				m_meshBuffer[r].UVs[i*3+1].y = uv.calcY;
				m_meshBuffer[r].UVs[i*3+2].x = uv.calcX+uv.calcWidth*0.5f;
				m_meshBuffer[r].UVs[i*3+2].y = uv.calcY+uv.calcHeight;
			}
			
			--reqCnt;
			// Spawning stops after reqCnt slots are filled, and fewer particles appear if fewer
			// slots are free.
			if ( reqCnt <= 0 ) break;
		}
		
		for ( int r = 0; r < m_effectRenderer.Length; ++r )
		{
			m_meshBuffer[r].UpdateUVs();
			m_meshBuffer[r].enabled = true;		// 描画を有効にする
		}
		
		m_isAlive = true;
		return true;
	}
	
	public void Update()
	{
		if ( !IsAlive() ) return;
		
		int aliveCnt = 0;
		// This is the step for a one-second span. It scales velocity, acceleration, gravity and
		// spin, while each particle's life advances by its own lifeSpanSec.
		float deltaSec = EffectHelper.GetRateDelta( 1.0f );
		
		for ( int i = 0; i < m_ptclCount; ++i )
		{
			if ( m_param[i].lifeSpanRate <= 0.0f ) continue;
			
			float dt = EffectHelper.GetRateDelta( m_param[i].lifeSpanSec );
			m_param[i].lifeSpanRate -= dt;
			
			if ( m_param[i].lifeSpanRate <= 0.0f )
			{
				for ( int r = 0; r < m_effectRenderer.Length; ++r )
				{
					// A particle that has just died is collapsed to the origin, so its triangle
					// has no area.
					m_meshBuffer[r].vertices[i*3+0] = Vector3.zero;
					m_meshBuffer[r].vertices[i*3+1] = Vector3.zero;
					m_meshBuffer[r].vertices[i*3+2] = Vector3.zero;
				}
				
				continue;
			}
			
			// Because lifeSpanRate falls from 1, each particle starts at its birth colour and size
			// and ends at its dead values.
			Color mC = Color.Lerp( m_param[i].color.dead,m_param[i].color.birth,m_param[i].lifeSpanRate )*m_colorScale;
			float width = Mathf.Lerp( m_param[i].deadWidth,m_param[i].birthWidth,m_param[i].lifeSpanRate )*0.5f;
			float height = Mathf.Lerp( m_param[i].deadHeight,m_param[i].birthHeight,m_param[i].lifeSpanRate )*0.5f;
			
			// Alpha fades in over the first tenth of life and out over the last tenth. For
			// example, a rate of 0.95 gives alpha × 0.5, and a rate of 0.05 also gives alpha ×
			// 0.5.
			if ( m_param[i].lifeSpanRate > 0.9f )
			{
				mC.a = mC.a*(1.0f-m_param[i].lifeSpanRate)/(1.0f-0.9f);
				
			}else{
				
				mC.a *= Mathf.Clamp( m_param[i].lifeSpanRate*10,0,1 );
			}
			
			// ブレンド前色倍率.
			// パーティクルが表裏どちらに向いているかで明るさを変える.
			float factor = (int)(m_param[i].rot.x) % 180;
			factor += (int)(m_param[i].rot.y) % 180;
			factor = factor / 360.0f;
			// The C# remainder keeps the sign, so the sum lies between -358 and 358 and the factor
			// lies between about 0.6 and 1.0. For example, rot (90, 45) gives 135/360 = 0.375 and
			// a factor of 0.875.
			factor = factor * 0.2f + 0.8f;
		    mC.r *= factor;
		    mC.g *= factor;
		    mC.b *= factor;
			
			if ( m_param[i].blinkSpanSec > 0.0f )
			{
				m_param[i].blinkSpanRate += EffectHelper.GetRateDelta( m_param[i].blinkSpanSec );
				
				// This forms a triangle wave that rises over 0 to 1 and falls over 1 to 2. Scaling
				// by 1.25 and clamping keeps the particle fully opaque while the wave is at 0.8 or
				// above.
				float a = (m_param[i].blinkSpanRate>1.0f) ? (2.0f-m_param[i].blinkSpanRate) : m_param[i].blinkSpanRate;
				mC.a *= Mathf.Clamp( a*1.25f, 0,1 );
			
				if ( m_param[i].blinkSpanRate > 2.0f )
				{
					m_param[i].blinkSpanRate -= 2.0f;
				}
			}
				
			Quaternion qtRot = Quaternion.Euler( m_param[i].rot );
			for ( int r = 0; r < m_effectRenderer.Length; ++r )
			{
				// The triangle lies in the local XY plane, with its top corners at plus and minus
				// half the width and its point at minus half the height. It is rotated and then
				// placed at the position from before this frame's move.
				m_meshBuffer[r].vertices[i*3+0] = qtRot*(Vector3.right*width + Vector3.up*height) + m_param[i].pos;
				m_meshBuffer[r].vertices[i*3+1] = qtRot*(-Vector3.right*width + Vector3.up*height) + m_param[i].pos;
				m_meshBuffer[r].vertices[i*3+2] = qtRot*(Vector3.right*0 - Vector3.up*height) + m_param[i].pos;
				
				m_meshBuffer[r].colors[i*3+0] = mC;
				m_meshBuffer[r].colors[i*3+1] = mC;
				m_meshBuffer[r].colors[i*3+2] = mC;
			}
			
			Vector3 prevPos = m_param[i].pos;
			
			m_param[i].pos += m_param[i].velocity * deltaSec;
			// A negative accelerationRate damps the velocity. For example, -0.5 with a step of 0.1
			// multiplies it by 0.95.
			m_param[i].velocity *= (m_param[i].accelerationRate*deltaSec+1);
			m_param[i].velocity.y -= m_param[i].gravity*deltaSec;	// 下向きに力を加えておく( y=0の面は水平になっている )
			m_param[i].rot += m_param[i].rotVelocity*deltaSec;
			
			if ( m_rule.controler != null ) m_rule.controler( prevPos, ref m_param[i] );
			
			++aliveCnt;
		}
		
		if ( aliveCnt == 0 )
		{
			// When no particle is alive, Kill clears and disables the buffers, and the next
			// Request enables them again.
			Kill ();
			
		}else{
			
			for ( int r = 0; r < m_effectRenderer.Length; ++r )
			{
				// Vertex and colour data are uploaded only when at least one particle is still
				// alive.
				m_meshBuffer[r].UpdateVertices();
				m_meshBuffer[r].UpdateColors();
			}
		}
	}
	
	// パーティクルのコントロールコールバック設定
	public delegate void ParticleControlDelegate( Vector3 oldPos,ref Param param );
}
