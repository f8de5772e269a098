/*
 * Runs a pool of confetti particles: flat quads that fly out from a point, tumble in 3D, slow or
 * speed up, fall under gravity, fade and optionally blink. Construct sizes the pool and builds
 * quad indices in one mesh buffer per renderer. Each Request then fills some free slots from the
 * current Rule, and Update advances every live slot, writes vertices and colours into all buffers,
 * and calls Kill once none remain. SetRule must be called before Request, and Construct before the
 * rest; position, rotation and colour scale are shared by all particles.
 */
using UnityEngine;

//紙吹雪
public class EffectEasyParticle_Confetti_Builder : EffectBuilderBase
{
	[System.Serializable]
	public class InitParam : EffectBuilderBase.InitParamBase
	{
		public int m_particleCount;
		
		public InitParam(int particleCount) {
			m_particleCount = particleCount;
		}
	};

	/// <summary>
	/// Spawn settings: each RangeF is sampled per particle in Request; birthRate is the share of
	/// the pool spawned per Request.
	/// </summary>
	[System.Serializable]
	public class Rule {
		public float birthRate;
		public RangeF birthAngle;
		public RangeF birthRadius;
		public Vector3 birthRadiusScale = Vector3.one;
		public RangeF birthWidth;
		public RangeF deadWidth;
		public RangeF birthHeight;
		public RangeF deadHeight;
		public RangeF velocty;
		public RangeF rotSpeed;
		public RangeF gravity;
		public RangeF accelerationRate;
		public RangeF lifeSpanSec;
		public bool isBlink;
		public RangeF blinkSpanSec;
		public ColorSet[] color;
		public UVRect[] UV;

		/// <summary>
		/// Optional hook run every Update after a live particle moves; it may overwrite that
		/// particle's state.
		/// </summary>
		public ParticleControlDelegate controler;
	};
	
	public delegate void ParticleControlDelegate(Vector3 oldPos, ref Param param);

	/// <summary>
	/// Per-slot state; a lifeSpanRate above 0 marks a live slot, falling from 1 at birth to 0 at
	/// death.
	/// </summary>
	public struct Param {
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
		public float lifeSpanRate;
		public float lifeSpanSec;
		public float blinkSpanSec;
		public float blinkSpanRate;
		public ColorSet color;
	};

	protected int m_ptclCount;
	
	protected EffectMeshRenderer[] m_effectRenderer;
	/// <summary>
	/// One buffer per entry of m_effectRenderer, same index, each holding 4 vertices and 6 indices
	/// per particle slot.
	/// </summary>
	protected EffectMeshRenderer.MeshBuffer[] m_meshBuffer;

	protected Param[] m_param;
	protected Rule m_rule;

	protected Vector3 m_pos;
	protected Vector3 m_rot;
	protected Color m_colorScale = Color.white;
	
	public EffectEasyParticle_Confetti_Builder() {
	}

	public bool Construct(EffectMeshRenderer effectRenderer,InitParam initParam) {
		if( effectRenderer == null ) {
			return false;
		}
		return Construct(new EffectMeshRenderer[]{ effectRenderer },initParam);
	}

	public bool Construct(EffectMeshRenderer[] effectRenderer,InitParam initParam) {
		if( effectRenderer == null ) {
			return false;
		}
		InitParam par = initParam;
		m_ptclCount = par.m_particleCount;
		m_param = new Param[m_ptclCount];
		// Every slot starts free (lifeSpanRate 0), so the first Request can use any of them.
		for (int i = 0; i < m_ptclCount; i++) {
			m_param[i] = (new Param());
			m_param[i].lifeSpanRate = 0;
		}

		m_effectRenderer = effectRenderer;		
		m_meshBuffer = new EffectMeshRenderer.MeshBuffer[m_effectRenderer.Length];
		for (int i = 0; i < m_effectRenderer.Length; i++) {
			m_meshBuffer[i] = m_effectRenderer[i].AddBuffer(m_ptclCount * 4,m_ptclCount * 6);
			// Slot j owns vertices j*4..j*4+3; the six indices come out as triangles (0,2,1) and
			// (1,2,3) of that quad, which match the corner layout written in Update and Request.
			for (int j = 0; j < m_ptclCount; j++) {
				m_meshBuffer[i].triIndices[j * 6 + 0] = j * 4 + 0;
				m_meshBuffer[i].triIndices[j * 6 + 1] = j * 4 + 2;
				m_meshBuffer[i].triIndices[j * 6 + 2] = j * 4 + 1;
				m_meshBuffer[i].triIndices[j * 6 + 3] = m_meshBuffer[i].triIndices[j * 6 + 2];
				m_meshBuffer[i].triIndices[j * 6 + 4] = m_meshBuffer[i].triIndices[j * 6 + 1];
				m_meshBuffer[i].triIndices[j * 6 + 5] = m_meshBuffer[i].triIndices[j * 6 + 1] + 1;
			}
			m_meshBuffer[i].UpdateTriIndices();
		}

		return true;
	}

	public void Dest() {
		for (int i = 0; i < m_effectRenderer.Length; i++) {
			m_meshBuffer[i].Remove();
		}
	}

	public void SetRule(Rule rule) {
		m_rule = rule;
	}
	
	public void SetPos(Vector3 pos) {
		m_pos = pos;
	}
	
	public void SetRot(Vector3 rot) {
		m_rot = rot;
	}
	
	public void SetColorScale(Color colorScale) {
		m_colorScale = colorScale;
	}
	
	/// <summary>
	/// Frees every slot and hides the buffers; returns false if the effect was not alive.
	/// </summary>
	public override bool Kill() {
		if( !IsAlive() ) {
			return false;
		}
		
		for (int i = 0; i < m_ptclCount; i++) {
			m_param[i].lifeSpanRate = 0;
		}

		for (int i = 0; i < m_effectRenderer.Length; i++) {
			m_meshBuffer[i].Minimize();
			m_meshBuffer[i].enabled = false;
		}
		
		base.Kill();
		return true;
	}

	public override bool Request() {
		if( m_ptclCount < 0 ) {
			return false;
		}
		
		// Spawn count: with 100 slots, birthRate 0.05 gives p = 5 and five particles, while
		// birthRate 0.005 gives p = 0.5 and one particle only if p beats a GetFRandom(0,1) draw.
		float p = m_rule.birthRate * m_ptclCount;
		int count = (p < 1) ? (((p) > Helper.GetFRandom(0, 1)) ? 1 : 0) : (int)p;
		// Nothing spawns, but the effect is still marked alive so Update keeps running any
		// particles already live.
		if( count < 1 ) {
			m_isAlive = true;
			return true;
		}
		
		Quaternion rot = Quaternion.Euler(m_rot);
		Quaternion qr;
		Vector3 dir;
		
		// Only free slots are reused; when fewer free slots exist than count, fewer particles
		// spawn.
		for (int i = 0; i < m_ptclCount; i++) {
			if( m_param[i].lifeSpanRate > 0 ) {
				continue;
			}

			// Random roll about Z, then a pitch from birthAngle, all turned by m_rot, so forward
			// points somewhere on a cone around the emitter axis.
			qr = rot * Quaternion.Euler(0,0,Helper.GetFRandom(-180,180)) * Quaternion.Euler(Helper.GetFRandom(m_rule.birthAngle.min,m_rule.birthAngle.max),0,0);
			
			dir = qr * Vector3.forward;
			m_param[i].pos = m_rule.birthRadius.GetRandom() * dir;
			// Radius is scaled per axis after the direction is chosen, so birthRadiusScale can
			// flatten the spawn sphere into an ellipsoid.
			m_param[i].pos = Vector3.Scale(m_param[i].pos, m_rule.birthRadiusScale);
			m_param[i].pos = m_param[i].pos + m_pos;

			m_param[i].velocity = dir * m_rule.velocty.GetRandom();

			float velo;
			if( m_rule.rotSpeed != null ) {
				velo = m_rule.rotSpeed.GetRandom();
			}  else {
				velo = 0;
			}
			
			m_param[i].rot = new Vector3(Helper.GetFRandom(-180,180), Helper.GetFRandom(-180,180), Helper.GetFRandom(-180,180));
			m_param[i].rotVelocity = (Quaternion.Euler(Helper.GetFRandom(-180,180), Helper.GetFRandom(-180,180), 0)  * Vector3.forward) * velo;
			
			// One shared draw for width and height keeps each quad's aspect within the ranges; the
			// dead size gets its own draw.
			float r = Helper.GetFRandom(0,1);
			m_param[i].birthWidth = m_rule.birthWidth.GetLerp(r);
			m_param[i].birthHeight = m_rule.birthHeight.GetLerp(r);
			
			r = Helper.GetFRandom(0,1);
			m_param[i].deadWidth = m_rule.deadWidth.GetLerp(r);
			m_param[i].deadHeight = m_rule.deadHeight.GetLerp(r);

			m_param[i].gravity = m_rule.gravity.GetRandom();
			m_param[i].accelerationRate = m_rule.accelerationRate.GetRandom();

			m_param[i].lifeSpanRate = 1;
			m_param[i].lifeSpanSec = m_rule.lifeSpanSec.GetRandom();
			
			m_param[i].color = m_rule.color[Helper.GetIRandom() % m_rule.color.Length];
			
			if( m_rule.isBlink ) {
				m_param[i].blinkSpanSec = m_rule.blinkSpanSec.GetRandom();
			}  else {
				m_param[i].blinkSpanSec = 0;
			}
			m_param[i].blinkSpanRate = 0;
			
			// UV corners follow the vertex order: corner 0 at (x,y), 1 at x+width, 2 at y+height,
			// 3 at both.
			UVRect uv = m_rule.UV[Helper.GetIRandom() % m_rule.UV.Length];
			for (int j = 0; j < m_effectRenderer.Length; j++) {
				m_meshBuffer[j].UVs[i * 4 + 0].x = uv.calcX;
				m_meshBuffer[j].UVs[i * 4 + 0].y = uv.calcY;
				m_meshBuffer[j].UVs[i * 4 + 1].x = uv.calcX + uv.calcWidth;
				m_meshBuffer[j].UVs[i * 4 + 1].y = uv.calcY;
				m_meshBuffer[j].UVs[i * 4 + 2].x = uv.calcX;
				m_meshBuffer[j].UVs[i * 4 + 2].y = uv.calcY + uv.calcHeight;
				m_meshBuffer[j].UVs[i * 4 + 3].x = uv.calcX + uv.calcWidth;
				m_meshBuffer[j].UVs[i * 4 + 3].y = uv.calcY + uv.calcHeight;
			}

			count--;
			if( count <= 0 ) {
				break;
			}
		}
		
		// UVs are pushed for all buffers once, after every new particle is set up.
		for (int i = 0; i < m_effectRenderer.Length; i++) {
			m_meshBuffer[i].UpdateUVs();
			m_meshBuffer[i].enabled = true;
		}
		m_isAlive = true;
		
		return true;
	}
	
	public void Update() {
		if( !IsAlive() ) {
			return;
		}
		
		int count = 0;
		float dt = EffectHelper.GetRateDelta(1);
		for (int i = 0; i < m_ptclCount; i++) {
			if( m_param[i].lifeSpanRate <= 0 ) {
				continue;
			}
			
			// Each frame removes the part of lifeSpanSec that passed, so the rate reaches 0 after
			// about lifeSpanSec seconds.
			float r = EffectHelper.GetRateDelta(m_param[i].lifeSpanSec);
			m_param[i].lifeSpanRate -= r;
			
			if( m_param[i].lifeSpanRate <= 0 ) {
				// A dead particle collapses its quad to a point at the origin so it draws nothing.
				for (int j = 0; j < m_effectRenderer.Length; j++) {
					m_meshBuffer[j].vertices[i * 4 + 0] = Vector3.zero;
					m_meshBuffer[j].vertices[i * 4 + 1] = Vector3.zero;
					m_meshBuffer[j].vertices[i * 4 + 2] = Vector3.zero;
					m_meshBuffer[j].vertices[i * 4 + 3] = Vector3.zero;
				}
			} else {
				Color col = Color.Lerp(m_param[i].color.dead,m_param[i].color.birth,m_param[i].lifeSpanRate) * m_colorScale;
				float width = Mathf.Lerp(m_param[i].deadWidth,m_param[i].birthWidth,m_param[i].lifeSpanRate) * 0.5f;
				float height = Mathf.Lerp(m_param[i].deadHeight,m_param[i].birthHeight,m_param[i].lifeSpanRate) * 0.5f;
				// Alpha fades in over the first tenth of life and out over the last: a rate of
				// 0.95 or 0.05 both halve alpha.
				if( m_param[i].lifeSpanRate > 0.9f ) {
					col.a = col.a * (1.0f - m_param[i].lifeSpanRate) / (1.0f - 0.9f);
				} else {
					col.a *= Mathf.Clamp(m_param[i].lifeSpanRate * 10,0,1);
				}
				// Shading from tilt: rot.x = 90 and rot.y = 90 give (90 + 90) / 360 * 0.2 + 0.8 =
				// 0.9; C# % keeps the sign, so negative angles can darken below 0.8.
				float gg = ((int)m_param[i].rot.x % 180 + (int)m_param[i].rot.y % 180) / 360.0f * 0.2f + 0.8f;
				col.r *= gg;
				col.g *= gg;
				col.b *= gg;

				if( m_param[i].blinkSpanSec > 0 ) {
					// blinkSpanRate climbs 0→2 and is folded into a triangle wave 0→1→0; at 1.5,
					// gg = 0.5 and alpha is scaled by 0.625, and from 0.8 to 1.2 alpha is left as
					// is.
					m_param[i].blinkSpanRate += EffectHelper.GetRateDelta(m_param[i].blinkSpanSec);
					gg = (m_param[i].blinkSpanRate > 1) ? 2.0f - m_param[i].blinkSpanRate : m_param[i].blinkSpanRate;
					col.a *= Mathf.Clamp(gg * 1.25f,0,1);

					if( m_param[i].blinkSpanRate > 2 ) {
						m_param[i].blinkSpanRate -= 2.0f;
					}
				}
				
				// Vertices are written from the position before this frame's move, so the drawn
				// quad lags the simulation by one step.
				Quaternion qr = Quaternion.Euler(m_param[i].rot);
				for (int j = 0; j < m_effectRenderer.Length; j++) {
					m_meshBuffer[j].vertices[i * 4 + 0] = qr * (Vector3.right * width + Vector3.up * height) + m_param[i].pos;
					m_meshBuffer[j].vertices[i * 4 + 1] = qr * (-Vector3.right * width + Vector3.up * height) + m_param[i].pos;
					m_meshBuffer[j].vertices[i * 4 + 2] = qr * (Vector3.right * width - Vector3.up * height) + m_param[i].pos;
					m_meshBuffer[j].vertices[i * 4 + 3] = qr * (-Vector3.right * width - Vector3.up * height) + m_param[i].pos;
					
					m_meshBuffer[j].colors[i * 4 + 0] = col;
					m_meshBuffer[j].colors[i * 4 + 1] = col;
					m_meshBuffer[j].colors[i * 4 + 2] = col;
					m_meshBuffer[j].colors[i * 4 + 3] = col;
				}
				
				Vector3 oldPos = m_param[i].pos;
				
				// Explicit Euler: position uses the old velocity, then velocity is scaled by (1 +
				// accelerationRate * dt) and gravity is subtracted from y only.
				m_param[i].pos = m_param[i].pos + m_param[i].velocity * dt;

				m_param[i].velocity = m_param[i].velocity * (m_param[i].accelerationRate * dt + 1);
				m_param[i].velocity.y = m_param[i].velocity.y - m_param[i].gravity * dt;
				
				m_param[i].rot = m_param[i].rot + m_param[i].rotVelocity * dt;
				
				// oldPos is the position before this frame's move; changes the hook makes to the
				// Param take effect from the next Update.
				if( m_rule.controler != null ) {
					m_rule.controler(oldPos,ref m_param[i]);
				}
				
				count++;
			}
		}
		
		// When no particle is left alive, Kill hides the buffers; otherwise vertices and colours
		// are uploaded for every renderer.
		if( count == 0 ) {
			Kill();
		} else {
			for (int i = 0; i < m_effectRenderer.Length; i++) {
				m_meshBuffer[i].UpdateVertices();
				m_meshBuffer[i].UpdateColors();
			}
		}
	}
}
