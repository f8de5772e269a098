/*
 * Draws one line strip of m_divideCount + 2 vertices through a chain of Transforms. The strip is
 * curved by Catmull-Rom interpolation and can be pulled toward the straight segment from the first
 * control point to the last. Construct builds the single line, the SetWidth, SetUV and SetColor
 * overloads spread per-vertex values along it, and Request switches it on. Each Update recomputes
 * every vertex position from the current Transforms and pushes them to the line builder. It skips
 * this while hidden or when fewer than two control points are usable.
 */
using UnityEngine;

public class EffectCurvedLineBuilder : EffectBuilderBase
{
	// ライン計算
	protected PrimLineBuilder m_primLine;
	
	// 分割
	protected int m_divideCount;
	
	// 直線率
	protected float m_straightRate;
	
	// カーブ
	protected float m_curveScale = 1f;
	
	// 制御位置
	protected Transform[] m_controlPointTransform;
	
	// 非表示
	protected bool m_isHide;
	
	//=========================================================================
	// メソッド
	//=========================================================================
	public EffectCurvedLineBuilder()
	{
	}
	
	public bool Construct( EffectMeshRenderer effectRenderer, int divideCount )
	{
		if( effectRenderer == null ){
			return false;
		}
		
		EffectMeshRenderer[] effectRenderers = new EffectMeshRenderer[1];
		effectRenderers[0] = effectRenderer;
		
		return Construct( effectRenderers, divideCount );
	}
	
	public bool Construct( EffectMeshRenderer[] effectRenderer, int divideCount )
	{
		if( effectRenderer == null ){
			return false;
		}
		
		m_divideCount = divideCount;
		
		int points = m_divideCount + 2;
		
		m_primLine = new PrimLineBuilder();
		
		// One line with divideCount + 2 vertices; divideCount 0 gives just the two end vertices.
		m_primLine.Construct( effectRenderer, 1, points );
		
		return true;
	}
	
	public void Dest()
	{
		m_primLine.Dest();
	}
	
	public void SetControlPointTransform( Transform[] transform )
	{
		m_controlPointTransform = transform;
	}
	
	// 太さ設定
	public void SetWidth( float width )
	{
		int vCount = m_divideCount + 2;
		
		for( int i = 0 ; i < vCount ; i ++ ){
			
			m_primLine.SetWidth( 0, i, width );
		}
	}
	
	// 太さ設定
	public void SetWidth( float startWidth, float endWidth )
	{
		int vCount = m_divideCount + 2;
		
		for( int i = 0 ; i < vCount ; i ++ ){
			
			// rate runs from 0 to 1 over the vertices; for example, 4 vertices get 0, 1/3, 2/3 and
			// 1.
			float rate = (float)i / (float)( vCount - 1 );
			
			float width = Mathf.Lerp( startWidth, endWidth, rate );
			
			m_primLine.SetWidth( 0, i, width );
		}
	}
	
	// UV設定
	public void SetUV( UVRect uvRect )
	{
		int vCount = m_divideCount + 2;

		for( int i = 0 ; i < vCount ; i ++ ){

			float rate = (float)i / (float)( vCount - 1 );

			// u spans calcX to calcX + calcWidth along the line at a fixed v of calcY, with
			// calcHeight as the v span.
			m_primLine.SetUV( 0, i, new Vector2( uvRect.calcX + rate * uvRect.calcWidth, uvRect.calcY ) );
			
			m_primLine.SetVWidth( 0, i, uvRect.calcHeight );
		}
	}
	
	// 色設定
	public void SetColor( Color color )
	{
		int vCount = m_divideCount + 2;
		
		for( int i = 0 ; i < vCount ; i ++ ){
			
			m_primLine.SetColor( 0, i, color );
		}
	}
	
	// 色設定
	public void SetColor( Color startColor, Color endColor )
	{
		int vCount = m_divideCount + 2;
		
		for( int i = 0 ; i < vCount ; i ++ ){
			
			float rate = (float)i / (float)( vCount - 1 );
			
			Color color = Color.Lerp( startColor, endColor, rate );
			
			m_primLine.SetColor( 0, i, color );
		}
	}
	
	// 直線率
	public void SetStraightRate( float rate )
	{
		// Clamped to 0..1: 0 keeps the pure curve, 1 gives the straight line, and values between
		// blend the two in Update.
		m_straightRate = rate;
		
		if( m_straightRate < 0f ){
			
			m_straightRate = 0f;
		}
		else if( m_straightRate > 1f ){
			
			m_straightRate = 1f;
		}
	}
	
	// カーブ調整
	public void SetCurveScale( float scale )
	{
		// Scales the length of the end tangents that place the extra points beyond the first and
		// last control points.
		m_curveScale = scale;
	}
		
	// 終了
	public override bool Kill()
	{
		if( IsAlive() == false ){
			return false;
		}
		
		m_primLine.Minimize();
		
		m_primLine.enabled = false;
		
		base.Kill();
		
		return true;
	}
	
	// 発生リクエスト
	public override bool Request()
	{
		// A live line is not restarted; a successful Request also clears any earlier Hide.
		if( IsAlive() == true ){
			return false;
		}
		
		m_isHide = false;
		
		m_isAlive = true;
		
		m_primLine.enabled = true;

		return true;
	}

	// 表示(非表示)しているか
	public bool IsHide()
	{
		return m_isHide;
	}
	
	// 一時的に非表示にする
	public void Hide()
	{
		if( IsAlive() == false ){
			return;
		}
		
		if( IsHide() == true ){
			return;
		}
		
		// Only the renderer is disabled; the line stays alive, Update skips work while hidden, and
		// Show re-enables it.
		m_primLine.enabled = false;
		
		m_isHide = true;
	}
	
	// 再表示
	public void Show()
	{
		if( IsAlive() == false ){
			return;
		}
		
		if( IsHide() == false ){
			return;
		}
		
		m_primLine.enabled = true;
		
		m_isHide = false;
	}
	
	// 更新
	public void Update()
	{
		if( IsAlive() == false ){
			return;
		}
		
		if( IsHide() == true ){
			return;
		}
		
		if( m_controlPointTransform == null ){
			return;
		}
		
		// Needs at least two control points; the null checks below cover only elements 0 and 1.
		if( m_controlPointTransform.Length < 2 ){
			return;
		}
		
		if( m_controlPointTransform[0] == null ){
			return;
		}
		
		if( m_controlPointTransform[1] == null ){
			return;
		}

		int countMax = m_divideCount + 2;
		
		int controlMax = m_controlPointTransform.Length;
		
		Vector3 pos;
		
		Vector3[] controlPos = new Vector3[4];
		
		Vector3 startPos, endPos;
		
		// Extra point before the start: the first Transform's forward direction, scaled by its
		// distance to the second point times m_curveScale, added to the first position; endPos
		// does the same with the last two points.
		float startRatio = ( m_controlPointTransform[0].position - m_controlPointTransform[1].position ).magnitude * m_curveScale;
		
		startPos = ( m_controlPointTransform[0].rotation * Vector3.forward ) * startRatio + m_controlPointTransform[0].position;
		
		float endRatio = ( m_controlPointTransform[controlMax-1].position - m_controlPointTransform[controlMax-2].position ).magnitude * m_curveScale;
		
		endPos = ( m_controlPointTransform[controlMax-1].rotation * Vector3.forward ) * endRatio + m_controlPointTransform[controlMax-1].position;
		
		for( int count = 0 ; count < countMax ; count ++ ){

			float rate = (float)count / (float)( countMax - 1 );
			
			// Maps the vertex to segment indexInt with fraction indexFloat. Example: 3 control
			// points and divideCount 3 give rates 0, .25, .5, .75 and 1, hence indexInt 0, 0, 1,
			// 1, 2 and indexFloat 0, .5, 0, .5, 0.
			int indexInt = (int)( ( controlMax - 1 ) * rate );
			
			float indexFloat = ( controlMax - 1 ) * rate - indexInt;
			
			pos = Vector3.zero;
			
			// 曲線率を使用している場合
			if( m_straightRate < 1.0f ){
			
				for( int i = 0 ; i < 4 ; i ++ ){
					
					// The four points are indexInt - 1 to indexInt + 2, and indices past either
					// end take startPos or endPos; in the example above, the last vertex uses
					// indices 1 to 4, so 3 and 4 both become endPos.
					int index = indexInt - 1 + i;
					
					// 先頭の点は+のベクトルを計算して外挿
					if( index < 0 ){
						
						controlPos[i] = startPos;
					}
					// 終端の点は-のベクトルを計算して外挿
					else if( index >= controlMax ){

						controlPos[i] = endPos;
					}
					else{
						
						controlPos[i] = m_controlPointTransform[index].position;
					}
				}

				// CatmullRom補間で求められた位置
				MathFunc.CatmullRom( out pos, controlPos, indexFloat );
			}

			// 曲線率と直線率、混ぜる
			if( m_straightRate > 0f && m_straightRate < 1f ){
				
				// Pulls the curve point toward the same rate along the first-to-last segment; at
				// m_straightRate 0 this branch is skipped and the pure curve stands.
				Vector3 linePos = Vector3.Lerp( m_controlPointTransform[0].position, m_controlPointTransform[controlMax-1].position, rate );
				
				pos = Vector3.Lerp( pos, linePos, m_straightRate );
			}
			// 直線率、原点とコントローラーの点で補間
			else if( m_straightRate >= 1f ){
				
				// At 1 the Catmull-Rom step is skipped, so pos comes only from this straight
				// interpolation.
				pos = Vector3.Lerp( m_controlPointTransform[0].position, m_controlPointTransform[controlMax-1].position, rate );
			}

			m_primLine.SetPos( 0, count, pos );
		}
		
		// Submits all the positions written above to the mesh.
		m_primLine.Update();
	}
}
