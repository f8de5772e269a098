/*
 * Draws a beam between a start and an end point as two stacked four-point lines. It adds a ripple
 * tracer at the start point and, when constructed with a shockwave count above zero, a land-crawl
 * shockwave where the beam crosses groundHeight. Construct builds the sub-builders and their rule
 * objects once. SetRule and both positions must be set before Request and Update, which read them.
 * Request refreshes the sub-rules only while dead and keeps the beam lit; Update lays out the
 * line, steps the children and fades m_alphaRate until everything is quiet and the effect kills
 * itself.
 */
using System;

using UnityEngine;

public class EffectEnemy_Golem_Beam_Builder : EffectBuilderBase {
    protected PrimLineBuilder				m_primLine;
    protected EffectSmokeTracerBuilder		m_ripple;
    protected EffectSmokeTracerBuilder.Rule	m_rippleRule;
    protected EffectLandCrawlTracerShockwaveBuilder			m_shockwave;
    protected EffectLandCrawlTracerShockwaveBuilder.Rule	m_shockwaveRule;
    protected float							m_alphaRate = 0.0f;
    protected EffectEnemy_Golem_Beam_Builder.Rule			m_rule;
    protected Vector3										m_startPos;
    protected Vector3										m_endPos;

    [System.Serializable]
    public class Rule{
        public float     width;
        public float     rippleSize;
        public float     rippleCycleSpanSec;
        public float     shockwaveCycleSpanSec;
        public float		shockwaveScale = 1.0f;
        public float     groundHeight;
        public Color     beamColor;
        public UVRect    beamUVRect;
        public ColorSet[]  rippleColor;
        public UVRect[]  rippleUVRect;
        public ColorSet[]  shockwaveColor;
        public UVRect[]  shockwaveUVRect;
        public Rule(){
        }
    }

    public EffectEnemy_Golem_Beam_Builder(){
    }

    public bool	Construct( EffectMeshRenderer effectRenderer, int rippleCount, int shockwaveCount ){
        if( effectRenderer == null ){
            return false;
        }
        EffectMeshRenderer[]	effectRenderers = { effectRenderer };
        return Construct( effectRenderers, rippleCount, shockwaveCount );
    }

    public bool	Construct( EffectMeshRenderer[] effectRenderer, int rippleCount, int shockwaveCount ){
        if( effectRenderer == null ){
            return false;
        }
        m_primLine = new PrimLineBuilder();
        m_primLine.Construct( effectRenderer, 2, 4 );
        // smoke tracer
        m_rippleRule = new EffectSmokeTracerBuilder.Rule();
        // The ranges start empty and color and UV start null; Request writes the real values into
        // these same rule objects from m_rule.
        m_rippleRule.birthSize		= new RangeF();
        m_rippleRule.deadSize		= new RangeF();
        m_rippleRule.birthRadius	= new RangeF();
        m_rippleRule.speed			= new RangeF();
        m_rippleRule.rotSpeed		= new RangeF();
        m_rippleRule.lifeSpanSec	= 1.0f;
        m_rippleRule.color			= null;   // init at Request
        m_rippleRule.UV				= null;   // init at Request
        m_rippleRule.notFadeFlg	= false;

        m_ripple = new EffectSmokeTracerBuilder();
        m_ripple.Construct( effectRenderer, new EffectSmokeTracerBuilder.InitParam( rippleCount ) );
        m_ripple.SetRule( m_rippleRule );

        // land crawler
        if( shockwaveCount > 0 ){
            // With no shockwaves, m_shockwave stays null, and Dest, Kill, Request and Update each
            // check it before use.
            m_shockwaveRule = new EffectLandCrawlTracerShockwaveBuilder.Rule();
            m_shockwaveRule.width		= new RangeF();
            m_shockwaveRule.birthHeight	= new RangeF();
            m_shockwaveRule.deadHeight	= new RangeF();
            m_shockwaveRule.birthRadius	= new RangeF();
            m_shockwaveRule.slopeAngle	= new RangeF();
            // Request rewrites every other shockwave field but not this one, so each shockwave
            // keeps this 0.2 second life span.
            m_shockwaveRule.lifeSpanSec	= 0.2f;

            m_shockwave = new EffectLandCrawlTracerShockwaveBuilder();
            m_shockwave.Construct( effectRenderer, new EffectLandCrawlTracerShockwaveBuilder.InitParam( shockwaveCount ) );
            m_shockwave.SetRule( m_shockwaveRule );
        }
        return true;
    }

    public void	Dest(){
        m_primLine.Dest();
        m_ripple.Dest();
        if( m_shockwave != null ){
            m_shockwave.Dest();
        }
    }

    public void	SetRule( EffectEnemy_Golem_Beam_Builder.Rule rule ){
        m_rule = rule;
    }
    public void	SetStartPos( Vector3 pos ){
        m_startPos = pos;
    }
    public void	SetEndPos( Vector3 pos ){
        m_endPos = pos;
    }

    /// <summary>
    /// Hides and shrinks the beam and kills the children; it returns false and does nothing if the
    /// effect is already dead.
    /// </summary>
    public override bool	Kill(){
        if( !IsAlive() ){
            return false;
        }
        m_primLine.Minimize();
        m_primLine.enabled = false;
        m_ripple.Kill();
        if( m_shockwave != null ){
            m_shockwave.Kill();
        }

        base.Kill();
        return true;
    }

    /// <summary>
    /// Succeeds even while alive and always returns true, so it can be called repeatedly to hold
    /// the beam on; each call spawns a ripple and raises the alpha.
    /// </summary>
    public override bool	Request(){
        if( !IsAlive() ){
            // re-set-up only at dead-state
            // beam
            m_primLine.SetWidth( 0, 0, m_rule.width * 1.0f );
            m_primLine.SetWidth( 0, 1, m_rule.width * 1.0f );
            m_primLine.SetWidth( 0, 2, m_rule.width * 1.0f );
            m_primLine.SetWidth( 0, 3, m_rule.width * 1.0f );
            // U runs start, middle, middle, end of beamUVRect: each end segment shows half the
            // texture and the middle segment stretches one column, so the caps look the same at
            // any beam length.
            m_primLine.SetUV( 0, 0, new Vector2( m_rule.beamUVRect.calcX,                           m_rule.beamUVRect.calcY ) );
            m_primLine.SetUV( 0, 1, new Vector2( m_rule.beamUVRect.calcX+m_rule.beamUVRect.calcWidth/2.0f, m_rule.beamUVRect.calcY ) );
            m_primLine.SetUV( 0, 2, new Vector2( m_rule.beamUVRect.calcX+m_rule.beamUVRect.calcWidth/2.0f, m_rule.beamUVRect.calcY ) );
            m_primLine.SetUV( 0, 3, new Vector2( m_rule.beamUVRect.calcX+m_rule.beamUVRect.calcWidth,      m_rule.beamUVRect.calcY ) );
            m_primLine.SetVWidth( 0, 0, m_rule.beamUVRect.calcHeight );
            m_primLine.SetVWidth( 0, 1, m_rule.beamUVRect.calcHeight );
            m_primLine.SetVWidth( 0, 2, m_rule.beamUVRect.calcHeight );
            m_primLine.SetVWidth( 0, 3, m_rule.beamUVRect.calcHeight );
            m_primLine.SetWidth( 1, 0, m_rule.width * 0.5f );
            m_primLine.SetWidth( 1, 1, m_rule.width * 0.5f );
            m_primLine.SetWidth( 1, 2, m_rule.width * 0.5f );
            m_primLine.SetWidth( 1, 3, m_rule.width * 0.5f );
            m_primLine.SetUV( 1, 0, new Vector2( m_rule.beamUVRect.calcX,                           m_rule.beamUVRect.calcY ) );
            m_primLine.SetUV( 1, 1, new Vector2( m_rule.beamUVRect.calcX+m_rule.beamUVRect.calcWidth/2.0f, m_rule.beamUVRect.calcY ) );
            m_primLine.SetUV( 1, 2, new Vector2( m_rule.beamUVRect.calcX+m_rule.beamUVRect.calcWidth/2.0f, m_rule.beamUVRect.calcY ) );
            m_primLine.SetUV( 1, 3, new Vector2( m_rule.beamUVRect.calcX+m_rule.beamUVRect.calcWidth,      m_rule.beamUVRect.calcY ) );
            m_primLine.SetVWidth( 1, 0, m_rule.beamUVRect.calcHeight );
            m_primLine.SetVWidth( 1, 1, m_rule.beamUVRect.calcHeight );
            m_primLine.SetVWidth( 1, 2, m_rule.beamUVRect.calcHeight );
            m_primLine.SetVWidth( 1, 3, m_rule.beamUVRect.calcHeight );

            // ripple
            m_rippleRule.birthSize.min  = m_rule.rippleSize*0.5f;
            m_rippleRule.birthSize.max  = m_rule.rippleSize*0.5f;
            m_rippleRule.deadSize.min	= m_rule.rippleSize;
            m_rippleRule.deadSize.max	= m_rule.rippleSize;

            m_rippleRule.birthRadius.min= 0.0f;
            m_rippleRule.birthRadius.max= 0.0f;
            m_rippleRule.speed.min		= 0.0f;
            m_rippleRule.speed.max		= 0.0f;
            m_rippleRule.rotSpeed.min	= 0.0f;
            m_rippleRule.rotSpeed.max	= 0.0f;
            m_rippleRule.lifeSpanSec	= m_rule.rippleCycleSpanSec;
            m_rippleRule.color			= m_rule.rippleColor;
            m_rippleRule.UV				= m_rule.rippleUVRect;

            // land crawler
            if( m_shockwave != null ){
                // Everything scales with width and shockwaveScale: for width 2 and scale 1 a
                // shockwave is 8 to 12 wide, 1 to 2 high at birth and 3.5 to 4 at death, with a 0
                // to 10 degree slope.
                m_shockwaveRule.width.min   = m_rule.width*2.0f*2.0f * m_rule.shockwaveScale;
                m_shockwaveRule.width.max   = m_rule.width*3.0f*2.0f * m_rule.shockwaveScale;
                m_shockwaveRule.birthHeight.min= m_rule.width*0.5f* m_rule.shockwaveScale;
                m_shockwaveRule.birthHeight.max= m_rule.width*1.0f* m_rule.shockwaveScale;
                m_shockwaveRule.deadHeight.min= m_rule.width*1.75f* m_rule.shockwaveScale;
                m_shockwaveRule.deadHeight.max= m_rule.width*2.0f* m_rule.shockwaveScale;
                m_shockwaveRule.birthRadius.min= m_rule.width*0.0f;
                m_shockwaveRule.birthRadius.max= m_rule.width*0.0f;
                m_shockwaveRule.slopeAngle.min= 0.0f;
                m_shockwaveRule.slopeAngle.max= 10.0f;
                m_shockwaveRule.color		= m_rule.shockwaveColor;
                m_shockwaveRule.uv			= m_rule.shockwaveUVRect;
            }
        }
        m_ripple.SetPos( m_startPos );
        m_ripple.Request();

        m_primLine.enabled = true;

        m_isAlive = true;

        // Request adds twice the step Update removes, so with equal steps and one call of each per
        // frame the alpha climbs one step per frame up to 1, then falls one step per frame to 0
        // once requests stop.
        m_alphaRate = Mathf.Min( 1.0f, m_alphaRate + EffectHelper.GetRateDelta( 0.25f ) * 2.0f );

        return true;
    }

    public void	Update(){
        if( !IsAlive() ){
            return;
        }
        int	count = 0;
        Color	col;
        col = m_rule.beamColor;
        col.a = col.a * m_alphaRate;
        for( int i = 0; i < 4; i++ ){
            m_primLine.SetColor( 0, i, col );
        }
        col = m_rule.beamColor;
        // The inner strip is the beam color at a quarter brightness, e.g. (1, 0.8, 0.4) becomes
        // (0.25, 0.2, 0.1), opaque before the alpha scaling.
        col.r = col.r * 0.25f;
        col.g = col.g * 0.25f;
        col.b = col.b * 0.25f;
        col.a = 1.0f * m_alphaRate;
        for( int i = 0; i < 4; i++ ){
            m_primLine.SetColor( 1, i, col );
        }

        // prim update
        Vector3	pos;
        // The inner points sit one beam width in from each end: for length 10 and width 1 they
        // fall at 10% and 90% of the way, matching the UV split.
        float	length = (m_startPos - m_endPos).magnitude;
        pos = m_startPos;
        for( int i = 0; i < 2; i++ ){
            m_primLine.SetPos( i, 0, pos );
        }
        pos = Vector3.Lerp( m_startPos, m_endPos, m_rule.width / length );
        for( int i = 0; i < 2; i++ ){
            m_primLine.SetPos( i, 1, pos );
        }
        pos = Vector3.Lerp( m_startPos, m_endPos, 1.0f - m_rule.width / length );
        for( int i = 0; i < 2; i++ ){
            m_primLine.SetPos( i, 2, pos );
        }
        pos = m_endPos;
        for( int i = 0; i < 2; i++ ){
            m_primLine.SetPos( i, 3, pos );
        }
        {
            float	width = m_rule.width * Helper.GetFRandom( 0.8f, 1.2f );
            m_primLine.SetWidth( 0, 0, width * 1.0f );
            m_primLine.SetWidth( 0, 1, width * 1.0f );
            m_primLine.SetWidth( 0, 2, width * 1.0f );
            m_primLine.SetWidth( 0, 3, width * 1.0f );
            m_primLine.SetWidth( 1, 0, width * 0.5f );
            m_primLine.SetWidth( 1, 1, width * 0.5f );
            m_primLine.SetWidth( 1, 2, width * 0.5f );
            m_primLine.SetWidth( 1, 3, width * 0.5f );
        }
        m_primLine.Update();

        // ripple update
        m_ripple.Update();
        count += m_ripple.IsAlive()? 1: 0;

        // shockwave update
        if( m_shockwave != null ){
            // A shockwave spawns only while the beam starts above groundHeight and ends at or
            // below it, and only once the alpha has reached full strength.
            bool	isHittedGround = ( m_startPos.y > m_rule.groundHeight && m_endPos.y <= m_rule.groundHeight );
            if( isHittedGround && m_alphaRate >= 1.0f ){
                // This ratio is measured against groundHeight, so the hit point lies on the ground.
                float	rate = ( m_startPos.y - m_rule.groundHeight ) / ( m_startPos.y - m_endPos.y );
                m_shockwave.SetPos( Vector3.Lerp( m_startPos, m_endPos, rate ) - Vector3.up * m_rule.width * 0.15f );
                m_shockwave.Request();
            }
            m_shockwave.Update();
            count += m_shockwave.IsAlive()? 1: 0;
        }
        m_alphaRate = Mathf.Max( 0.0f, m_alphaRate - EffectHelper.GetRateDelta( 0.25f ) * 1.0f );
        count += ( m_alphaRate > 0.0f )? 1: 0;

        // The effect ends only when the ripple and any shockwave report dead and the alpha has
        // reached zero.
        if( count == 0 ){
            Kill();
        }
    }
}
