/*
 * Animates a burst of rays radiating from a centre point, each ray a strip of m_divideCount + 2
 * vertices drawn through a PrimLineBuilder. Construct sizes one line and one Param per ray slot.
 * SetRule must be called before Request or Update, since both read m_rule without a null check.
 * Request fills free slots with random values from the rule. Update counts each live ray's
 * lifeSpanRate down from 1, blends its birth values toward its dead values, writes the vertices in
 * the XY plane, and calls Kill once no ray is left alive.
 */
using UnityEngine;
using System;

public class EffectConcentrateRay2DCustomBuilder : EffectBuilderBase
{
	protected EffectMeshRenderer[] m_effectRenderer;
	
	/// <summary>
	/// Number of ray slots; it fixes the length of m_param and the number of lines built in
	/// m_primLine.
	/// </summary>
	protected int m_rayCount;
	
	/// <summary>
	/// Extra interior vertices per ray: every ray has m_divideCount + 2 vertices, so 0 gives a
	/// plain two-point segment.
	/// </summary>
	protected int m_divideCount;
	
	/// <summary>
	/// World position written into the translation column of the matrix handed to the line builder
	/// in Update.
	/// </summary>
	protected Vector3 m_center;
	
	// パーティクルデータ
	protected Param[] m_param;
	
	// ライン計算
	protected PrimLineBuilder m_primLine;
	
	// ルール
	protected Rule m_rule;
	
	//=========================================================================
	// クラス
	//=========================================================================
	[Serializable]
	public class InitParam : EffectBuilderBase.InitParamBase
	{
		public int m_rayCount;			// 発生量
		
		public int m_divideCount;
		
		/// <summary>
		/// Leaves m_divideCount at 0, so each ray is a single two-vertex segment.
		/// </summary>
		public InitParam( int rayCount )
		{
			m_rayCount = rayCount;
			
			m_divideCount = 0;
		}
		
		public InitParam( int rayCount, int divideCount )
		{
			m_rayCount = rayCount;
			
			m_divideCount = divideCount;
		}
	}
	
	[Serializable]
	public class Rule
	{
		/// <summary>
		/// Multiplied by m_rayCount in Request; a product below 1 acts as the probability of
		/// spawning one ray.
		/// </summary>
		public float birthRate;
		
		/// <summary>
		/// Each Birth and Dead range is sampled once per ray at spawn; Update lerps from the Birth
		/// sample at lifeSpanRate 1 to the Dead sample at 0.
		/// </summary>
		public RangeF insideRadiusBirthRange;
		
		public RangeF outsideRadiusBirthRange;
		
		public RangeF insideRadiusDeadRange;
		
		public RangeF outsideRadiusDeadRange;
		
		/// <summary>
		/// Starting angle in degrees about the Z axis, applied to Vector3.up to give the ray
		/// direction.
		/// </summary>
		public RangeF birthRotAngle;
		
		public RangeF insideWidthBirthRange;
		
		public RangeF outsideWidthBirthRange;
		
		public RangeF insideWidthDeadRange;
		
		public RangeF outsideWidthDeadRange;
		
		/// <summary>
		/// Degrees added to the angle, scaled by EffectHelper.GetRateDelta(1.0f), on each Update.
		/// </summary>
		public RangeF rotateSpeed;
		
		public RangeF lifeSpanSec;
		
		/// <summary>
		/// Must be non-empty before Request, which picks an entry by integer modulo on the length;
		/// an empty array throws DivideByZeroException.
		/// </summary>
		public UVRect[] uv = null;
		
		public bool uvSwapFlg;
		
		/// <summary>
		/// Same rule as uv: Request indexes it by modulo on its length, so it needs at least one
		/// entry.
		/// </summary>
		public Color[] color = null;
		
		// フェードイン
		public bool fadeInFlg;
		
		/// <summary>
		/// Passed to EffectHelper.GetRateDelta to get the per-Update increase of each ray's fade-in
		/// factor.
		/// </summary>
		public float fadeInSpeed = 0.1f;
	}
	
	/// <summary>
	/// Per-slot ray state; a slot is free whenever lifeSpanRate is at or below 0, which is how
	/// Request finds reusable rays.
	/// </summary>
	public struct Param
	{
		public float insideRadiusBirth;
		
		public float outsideRadiusBirth;
		
		public float insideRadiusDead;
		
		public float outsideRadiusDead;
		
		public float insideWidthBirth;
		
		public float outsideWidthBirth;
		
		public float insideWidthDead;
		
		public float outsideWidthDead;
		
		public float rotate;
		
		public float rotateSpeed;
		
		public float lifeSpanRate;
		
		public float lifeSpanSec;
		
		/// <summary>
		/// Multiplier on alpha: it starts at 0 and climbs to 1 when fade-in is on, and is set
		/// straight to 1 otherwise.
		/// </summary>
		public float fadeInAlphaRate;
		
		public float fadeInSpeedSec;
		
		public Color color;
	}
	//=========================================================================
	// メソッド
	//=========================================================================
	public EffectConcentrateRay2DCustomBuilder()
	{
	}
	
	public bool Construct( EffectMeshRenderer effectRenderer, InitParam initParam )
	{
		if( effectRenderer == null ){
			return false;
		}
		
		EffectMeshRenderer[] effectRenderers = new EffectMeshRenderer[1];
		effectRenderers[0] = effectRenderer;
		
		return Construct( effectRenderers, initParam );
	}
	
	/// <summary>
	/// initParam is dereferenced without a check. Every ray line starts with all vertices at the
	/// origin with zero width, so nothing shows until Update writes real values.
	/// </summary>
	public bool Construct( EffectMeshRenderer[] effectRenderer, InitParam initParam )
	{
		if( effectRenderer == null  ){
			return false;
		}
		
		InitParam param = initParam;
		
		m_rayCount = param.m_rayCount;
		
		m_divideCount = param.m_divideCount;
		
		m_param = new Param[m_rayCount];
		
		for( int i = 0 ; i < m_rayCount ; i ++ ){
			
			m_param[i] = new Param();
			
			m_param[i].lifeSpanRate = 0.0f;
		}
		
		m_primLine = new PrimLineBuilder();
		
		PrimLineBuilder.LineData[] lineData = new PrimLineBuilder.LineData[m_rayCount];
		
		for( int r = 0 ; r < m_rayCount ; r ++ ){
			
			lineData[r] = new PrimLineBuilder.LineData();
			
			lineData[r].lineVertexCount = m_divideCount + 2;
			
			lineData[r].lineVertex = new PrimLineBuilder.LineData.LineVertex[lineData[r].lineVertexCount];
			
			for( int i = 0 ; i < lineData[r].lineVertexCount ; i ++ ){
				
				lineData[r].lineVertex[i] = new PrimLineBuilder.LineData.LineVertex();
				
				lineData[r].lineVertex[i].pos = Vector3.zero;
				
				lineData[r].lineVertex[i].width = 0.0f;
			}
		}
		
		// The mesh lines are built first; m_effectRenderer is stored only after this call.
		m_primLine.Construct( effectRenderer, lineData );
		
		m_effectRenderer = effectRenderer;
		
		return true;
	}
	
	public void Dest()
	{
		m_primLine.Dest();
	}
	
	public void SetRule( Rule rule )
	{
		m_rule = rule;
	}
	
	public void SetCenterPos( Vector3 pos )
	{
		m_center = pos;
	}
	
	/// <summary>
	/// Zeroing every lifeSpanRate frees all slots for the next Request; the line is minimized and
	/// disabled before the base alive state is cleared.
	/// </summary>
	public override bool Kill()
	{
		if( IsAlive() == false ){
			return false;
		}
		
		for( int i = 0 ; i < m_rayCount ; i ++ ){
			
			m_param[i].lifeSpanRate = 0.0f;
		}
		
		m_primLine.Minimize();
		
		m_primLine.enabled = false;
		
		base.Kill();
		
		return true;
	}
	
	public override bool Request()
	{
		// A count of 0 passes this check; the spawn loop then runs zero times.
		if( m_rayCount < 0 ){
			return false;
		}
		
		float countFloat = m_rule.birthRate * m_rayCount;
		
		// Example: birthRate 0.3 with 2 rays gives 0.6, so one ray spawns when the random draw in
		// 0 to 1 is below 0.6; birthRate 0.5 with 10 rays gives (int)5.0 = 5 rays.
		int count = countFloat < 1.0f ? ( countFloat > Helper.GetFRandom( 0.0f, 1.0f ) ? 1 : 0 ) : (int) countFloat;
		
		// Nothing spawns, yet the effect still counts as alive; the next Update finds no live ray
		// and calls Kill.
		if( count < 1 ){
			
			m_isAlive = true;
			
			return true;
		}
		
		for( int i = 0 ; i < m_rayCount ; i ++ ){
			
			// Live slots are skipped, so no more rays spawn than there are free slots, even when
			// count is larger.
			if( 0 < m_param[i].lifeSpanRate ){
				continue;
			}
			
			m_param[i].lifeSpanRate = 1.0f;
			
			m_param[i].lifeSpanSec = m_rule.lifeSpanSec.GetRandom();
			
			if( m_rule.fadeInFlg ){

				m_param[i].fadeInAlphaRate = 0.0f;
			}
			else{
				
				m_param[i].fadeInAlphaRate = 1.0f;
			}
			
			m_param[i].rotate = m_rule.birthRotAngle.GetRandom();
			
			m_param[i].rotateSpeed = m_rule.rotateSpeed.GetRandom();
			
			m_param[i].color = m_rule.color[ Helper.GetIRandom() % m_rule.color.Length ];
			
			m_param[i].insideRadiusBirth = m_rule.insideRadiusBirthRange.GetRandom();
			
			m_param[i].outsideRadiusBirth = m_rule.outsideRadiusBirthRange.GetRandom();
			
			m_param[i].insideRadiusDead = m_rule.insideRadiusDeadRange.GetRandom();
			
			m_param[i].outsideRadiusDead = m_rule.outsideRadiusDeadRange.GetRandom();
			
			m_param[i].insideWidthBirth = m_rule.insideWidthBirthRange.GetRandom();
			
			m_param[i].outsideWidthBirth = m_rule.outsideWidthBirthRange.GetRandom();
			
			m_param[i].insideWidthDead = m_rule.insideWidthDeadRange.GetRandom();
			
			m_param[i].outsideWidthDead = m_rule.outsideWidthDeadRange.GetRandom();
			
			// uv indexを決める
			UVRect uv = m_rule.uv[ Helper.GetIRandom() % m_rule.uv.Length ];
			
			// u runs from calcX at the inner end to calcX + calcWidth at the outer end, with v
			// fixed at calcY and calcHeight as its span; with m_divideCount 1, r takes the values
			// 0, 0.5 and 1.
			for( int n = 0 ; n < m_divideCount + 2 ; n ++ ){
				
				float r = (float)n / (float)(m_divideCount+1);
				
				m_primLine.SetUV( i, n, new Vector2( uv.calcX + r * uv.calcWidth, uv.calcY ) );
				m_primLine.SetVWidth( i, n, uv.calcHeight );
			}
			
			// 交互flag
			m_primLine.SetUVSwap( i, m_rule.uvSwapFlg );
			
			count--;
			
			if( count <= 0 ){
				break;
			}
		}
		
		m_primLine.enabled = true;
		
		m_isAlive = true;
		
		return true;
	}
	
	public void Update()
	{
		if( IsAlive() == false ){
			return;
		}
		
		int activeCount = 0;
		
		float dlt = EffectHelper.GetRateDelta( 1.0f );
		
		float dltFadeIn = EffectHelper.GetRateDelta( m_rule.fadeInSpeed );
		
		for( int i = 0 ; i < m_rayCount ; i ++ ){
			
			if( m_param[i].lifeSpanRate <= 0.0f ){
				continue;
			}
			
			// きえーる
			float dltSpan = EffectHelper.GetRateDelta( m_param[i].lifeSpanSec );
			
			// lifeSpanRate falls from 1 toward 0 by a step derived from this ray's own
			// lifeSpanSec.
			m_param[i].lifeSpanRate -= dltSpan;
			
			// The ray has just expired: vertices 0 and 1 go to the origin with zero width and a
			// clear colour, and the slot becomes free for Request.
			if( m_param[i].lifeSpanRate <= 0.0f ){
				
				m_primLine.SetPos( i, 0, Vector3.zero );
				
				m_primLine.SetPos( i, 1, Vector3.zero );
				
				m_primLine.SetWidth( i, 0, 0.0f );
				
				m_primLine.SetWidth( i, 1, 0.0f );
				
				m_primLine.SetColor( i, 0, Color.clear );
				
				m_primLine.SetColor( i, 1, Color.clear );
				
				continue;
			}
			
			// フェードアウトのalpha値
			Color color = m_param[i].color;
			
			// Alpha stays at color.a while lifeSpanRate is above 0.2 and then ramps down; below
			// 0.1 a second factor makes it steeper. Example: lifeSpanRate 0.05 gives 0.25 from the
			// clamp, times 0.5, for 0.125 of color.a.
			float alpha = color.a * Mathf.Clamp( m_param[i].lifeSpanRate * 5.0f, 0.0f, 1.0f );
			
			if( m_param[i].lifeSpanRate < 0.1f ){
				
				alpha *= ( m_param[i].lifeSpanRate / 0.1f );
			}
			
			// フェードイン
			if( m_rule.fadeInFlg == true ){
				
				m_param[i].fadeInAlphaRate += dltFadeIn;
				
				if( m_param[i].fadeInAlphaRate >= 1.0f ){
					
					m_param[i].fadeInAlphaRate = 1.0f;
				}
				
				alpha *= m_param[i].fadeInAlphaRate;
			}
			
			// Unit direction in the XY plane: Vector3.up rotated by rotate degrees about Z, so 90
			// points along -X.
			Vector3 pos = Quaternion.Euler( Vector3.forward * m_param[i].rotate ) * Vector3.up;
			
			// The lerp weight is lifeSpanRate, so the Birth sample applies at spawn and the Dead
			// sample at expiry.
			float insideRadius = Mathf.Lerp( m_param[i].insideRadiusDead, m_param[i].insideRadiusBirth, m_param[i].lifeSpanRate );

			float outsideRadius = Mathf.Lerp( m_param[i].outsideRadiusDead, m_param[i].outsideRadiusBirth, m_param[i].lifeSpanRate );
			
			float insideWidth = Mathf.Lerp( m_param[i].insideWidthDead, m_param[i].insideWidthBirth, m_param[i].lifeSpanRate );
			
			float outsideWidth = Mathf.Lerp( m_param[i].outsideWidthDead, m_param[i].outsideWidthBirth, m_param[i].lifeSpanRate );
			
			for( int n = 0 ; n < m_divideCount + 2 ; n ++ ){
				
				// r goes from 0 at the inside radius to 1 at the outside radius; multiplying alpha
				// by 1 - r makes each ray transparent at its outer end.
				float r = (float)n / (float)(m_divideCount+1);
				float radius = ( outsideRadius - insideRadius ) * r + insideRadius;
				float width = ( outsideWidth - insideWidth ) * r + insideWidth;			
				
				color.a = alpha * ( 1.0f - r );
				
				m_primLine.SetPos( i, n, pos * radius );
				m_primLine.SetWidth( i, n, width );
				m_primLine.SetColor( i, n, color );
			}

			m_param[i].rotate += m_param[i].rotateSpeed * dlt;
			
			activeCount ++;
		}
		
		// Without a current camera, this frame's values are not submitted and Kill is not reached.
		Camera camera = EffectHelper.GetNowCamera();
		
		if( camera == null ){
			return;
		}
		
		Matrix4x4 matrix = camera.cameraToWorldMatrix;
		
		// Replacing only the translation column keeps the camera's rotation, so the rays drawn in
		// the XY plane take the camera's orientation while sitting at m_center.
		matrix.SetColumn( 3, new Vector4( m_center.x, m_center.y, m_center.z, 1.0f ) );
		
		m_primLine.Update( Vector3.forward, matrix );

		// Kill runs after the line update, once every slot has expired.
		if( activeCount == 0 ){
			
			Kill();
		}
	}
}
