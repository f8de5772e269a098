/*
 * Runs a pool of billboard particles that each travel along a randomly picked path of points,
 * smoothed with Catmull-Rom, over their lifetime. A PrimBillboardBuilder owns the drawing; this
 * class only decides each slot's position, rotation, size, colour and UV. Construct sizes the pool
 * and builds the billboard, Request fills free slots from the Rule and the path list, and Update
 * moves live slots along their paths, pushes them to the billboard and calls Kill once none
 * remain. SetRule and SetPath must be called before Request, and Construct before every other
 * method.
 */
using UnityEngine;

//ビルボード
public class EffectEasyParticle_Path_Builder : EffectBuilderBase
{
	[System.Serializable]
	public class InitParam : EffectBuilderBase.InitParamBase
	{
		public int m_particleCount;
		
		public InitParam(int particleCount) {
			m_particleCount = particleCount;
		}
	};

	[System.Serializable]
	public class Rule {
		public float birthRate;
		public RangeF birthRadius;
		public RangeF deadRadius;
		public Vector3 birthRadiusScale = Vector3.one;
		public RangeF birthWidth;
		public RangeF deadWidth;
		public RangeF birthHeight;
		public RangeF deadHeight;
		public RangeF rotSpeed;
		public RangeF lifeSpanSec;
		public bool isBlink;
		public RangeF blinkSpanSec;
		public ColorSet[] color;
		public UVRect[] UV;
		public PrimBillboardBuilder.TYPE type;

		public ParticleControlDelegate controler;
	};
	
	public delegate void ParticleControlDelegate(Vector3 oldPos, ref Param param);
	
	[System.Serializable]
	public class PathPoint {
		public Vector3[] point;
	}

	/// <summary>
	/// Per-slot state; lifeSpanRate above 0 marks a live slot and also measures how far along
	/// usePath it is.
	/// </summary>
	public struct Param {
		public Vector3 birthOffset;
		public Vector3 deadOffset;
		public float birthWidth;
		public float deadWidth;
		public float birthHeight;
		public float deadHeight;
		public float rotSpeed;
		public float lifeSpanRate;
		public float lifeSpanSec;
		public float blinkSpanSec;
		public float blinkSpanRate;
		public ColorSet color;
		public PathPoint usePath;
	};

	protected int m_ptclCount;
	
	protected PrimBillboardBuilder m_billboard;

	protected Param[] m_param;
	protected Rule m_rule;
	/// <summary>
	/// Candidate paths; each new particle keeps one of them in Param.usePath for its whole life.
	/// </summary>
	protected PathPoint[] m_path;

	protected Vector3 m_offset;
	
	public EffectEasyParticle_Path_Builder() {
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
		for (int i = 0; i < m_ptclCount; i++) {
			m_param[i] = (new Param());
			m_param[i].lifeSpanRate = 0;
		}

		m_billboard = new PrimBillboardBuilder();
		m_billboard.Construct(effectRenderer,m_ptclCount);

		return true;
	}

	public void Dest() {
		m_billboard.Dest();
	}

	public void SetRule(Rule rule) {
		m_rule = rule;
	}
	
	public void SetPath(PathPoint[] path) {
		m_path = path;
	}

	public void SetOffset(Vector3 offset) {
		m_offset = offset;
	}
	
	/// <summary>
	/// Forwards to the billboard, so it only works after Construct.
	/// </summary>
	public void SetColorScale(Color colorScale) {
		m_billboard.SetColorScale(colorScale);
	}
	
	public override bool Kill() {
		if( !IsAlive() ) {
			return false;
		}
		
		for (int i = 0; i < m_ptclCount; i++) {
			m_param[i].lifeSpanRate = 0;
		}

		m_billboard.Minimize();
		m_billboard.enabled = false;
		
		base.Kill();
		return true;
	}
	

	public override bool Request() {
		if( m_ptclCount < 0 ) {
			return false;
		}
		
		// Same spawn rule as the confetti pool: floor(birthRate * count), or one particle with
		// chance p when p is below 1.
		float p = m_rule.birthRate * m_ptclCount;
		int count = (p < 1) ? (((p) > Helper.GetFRandom(0, 1)) ? 1 : 0) : (int)p;
		if( count < 1 ) {
			m_isAlive = true;
			return true;
		}
		
		Vector3 dir;
		
		for (int i = 0; i < m_ptclCount; i++) {
			if( m_param[i].lifeSpanRate > 0 ) {
				continue;
			}

			// Random pitch and yaw give a random direction for the start offset; the end offset
			// uses a second, separate direction.
			Quaternion qr = Quaternion.Euler(Helper.GetFRandom(-180,180), Helper.GetFRandom(-180,180), 0);
			
			dir = qr * Vector3.forward;
			m_param[i].birthOffset = m_rule.birthRadius.GetRandom() * dir;
			// Only the start offset is scaled per axis by birthRadiusScale.
			m_param[i].birthOffset = Vector3.Scale(m_param[i].birthOffset, m_rule.birthRadiusScale);

			qr = Quaternion.Euler(Helper.GetFRandom(-180,180), Helper.GetFRandom(-180,180), 0);
			dir = qr * Vector3.forward;
			m_param[i].deadOffset = m_rule.deadRadius.GetRandom() * dir;
			
			float r = Helper.GetFRandom(0,1);
			m_param[i].birthWidth = m_rule.birthWidth.GetLerp(r);
			m_param[i].birthHeight = m_rule.birthHeight.GetLerp(r);
			
			r = Helper.GetFRandom(0,1);
			m_param[i].deadWidth = m_rule.deadWidth.GetLerp(r);
			m_param[i].deadHeight = m_rule.deadHeight.GetLerp(r);

			if( m_rule.rotSpeed != null ) {
				m_param[i].rotSpeed = m_rule.rotSpeed.GetRandom();
			} else {
				m_param[i].rotSpeed = 0;
			}
			
			m_param[i].lifeSpanRate = 1;
			m_param[i].lifeSpanSec = m_rule.lifeSpanSec.GetRandom();
			
			m_param[i].color = m_rule.color[Helper.GetIRandom() % m_rule.color.Length];
			
			if( m_rule.isBlink ) {
				m_param[i].blinkSpanSec = m_rule.blinkSpanSec.GetRandom();
			}  else {
				m_param[i].blinkSpanSec = 0;
			}
			m_param[i].blinkSpanRate = 0;

			m_param[i].usePath = m_path[Helper.GetIRandom() % m_path.Length];

			int uv = Helper.GetIRandom() % m_rule.UV.Length;
			m_billboard.SetUV(i,m_rule.UV[uv]);
			
			m_billboard.SetType(i,m_rule.type);

			count--;
			if( count <= 0 ) {
				break;
			}
		}
		
		m_billboard.enabled = true;

		m_isAlive = true;
		
		return true;
	}
	
	public void Update() {
		if( !IsAlive() ) {
			return;
		}
		
		int count = 0;
		float dt = EffectHelper.GetRateDelta(1);
		Vector3[] p = new Vector3[4];
		for (int i = 0; i < m_ptclCount; i++) {
			if( m_param[i].lifeSpanRate <= 0 ) {
				continue;
			}
			
			float r = EffectHelper.GetRateDelta(m_param[i].lifeSpanSec);
			m_param[i].lifeSpanRate -= r;
			
			// A dead slot is parked at the origin, unrotated and fully transparent.
			if( m_param[i].lifeSpanRate <= 0 ) {
				m_billboard.SetPos(i,Vector3.zero);
				m_billboard.SetRot(i,0);
				m_billboard.SetColor(i,Color.clear);
			} else {
				int pointCount = m_param[i].usePath.point.Length;
				Color col = Color.Lerp(m_param[i].color.dead,m_param[i].color.birth,m_param[i].lifeSpanRate);
				float width = Mathf.Lerp(m_param[i].deadWidth,m_param[i].birthWidth,m_param[i].lifeSpanRate);
				float height = Mathf.Lerp(m_param[i].deadHeight,m_param[i].birthHeight,m_param[i].lifeSpanRate);
				// Offset drifts from birthOffset at birth to deadOffset at death.
				Vector3 offset = Vector3.Lerp(m_param[i].deadOffset,m_param[i].birthOffset,m_param[i].lifeSpanRate);

				// Progress along the path: with 5 points and rate 0.4, a = 4 * 0.6 = 2.4, so j =
				// 2, s = 0.4 and points 1, 2, 3 and 4 feed the spline.
				float a = (pointCount - 1) * (1.0f - m_param[i].lifeSpanRate);
				int j = (int)a; float s = a - j;
				Vector3 q;
				// Neighbour indices are clamped to the ends, so the first and last segments reuse
				// the end point as their outer control point.
				int i0 = j - 1; if( i0 < 0 ) i0 = 0;
				int i1 = j;
				int i2 = j + 1; if( i2 >= pointCount - 1 ) i2 = pointCount - 1;
				int i3 = j + 2; if( i3 >= pointCount - 1 ) i3 = pointCount - 1;
				
				p[0] = m_param[i].usePath.point[i0];
				p[1] = m_param[i].usePath.point[i1];
				p[2] = m_param[i].usePath.point[i2];
				p[3] = m_param[i].usePath.point[i3];
				
				MathFunc.CatmullRom(out q,p,s);
				
				if( m_param[i].lifeSpanRate > 0.9f ) {
					col.a = col.a * (1.0f - m_param[i].lifeSpanRate) / (1.0f - 0.9f);
				} else {
					// Fade-out here runs over the last third of life: a rate of 0.2 scales alpha
					// by 0.6.
					col.a *= Mathf.Clamp(m_param[i].lifeSpanRate * 3.0f,0,1);
				}

				if( m_param[i].blinkSpanSec > 0 ) {
					m_param[i].blinkSpanRate += EffectHelper.GetRateDelta(m_param[i].blinkSpanSec);
					float gg = (m_param[i].blinkSpanRate > 1) ? 2.0f - m_param[i].blinkSpanRate : m_param[i].blinkSpanRate;
					col.a *= Mathf.Clamp(gg * 1.25f,0,1);

					if( m_param[i].blinkSpanRate > 2 ) {
						m_param[i].blinkSpanRate -= 2.0f;
					}
				}

				// Read before SetPos, so the hook gets last frame's position.
				Vector3 oldPos = m_billboard.GetPos(i);

				m_billboard.SetPos(i,q + offset + m_offset);
				// Rotation adds up in the billboard itself, at rotSpeed per second.
				m_billboard.SetRot(i,m_billboard.GetRot(i) + m_param[i].rotSpeed * dt);
				m_billboard.SetWidth(i,width);
				m_billboard.SetHeight(i,height);
				m_billboard.SetColor(i,col);
				
				if( m_rule.controler != null ) {
					m_rule.controler(oldPos,ref m_param[i]);
				}
				
				count++;
			}
		}

		// The billboard is updated every frame, including the one where the last particle dies, so
		// parked slots are drawn cleared before Kill hides them.
		m_billboard.Update();
		
		if( count == 0 ) {
			Kill();
		}
	}
}
