/*
 * Fires a fan of darts, each a two-point line, from around a start position to around an end
 * position. Request gives each dart a random offset perpendicular to the flight axis and stores
 * its path in m_param. Update moves every dart along its path as m_lifeSpanRate falls from 1 and
 * kills the effect once the rate drops below 0.
 */
using System;

using UnityEngine;

public class EffectEnemy_Harpy_Darts_Builder : EffectBuilderBase {
    protected PrimLineBuilder				m_darts;
    protected EffectEnemy_Harpy_Darts_Builder.Rule			m_rule;
    /// <summary>
    /// One path per dart, sized by Construct to match the line count.
    /// </summary>
    protected EffectEnemy_Harpy_Darts_Builder.Param[]		m_param;
    protected Vector3										m_startPos;
    protected Vector3										m_endPos;
    protected float											m_lifeSpanRate = 0.0f;

    [System.Serializable]
    public class Rule{
        public float     width;
        public float     length;
        public float     birthRadius;
        public float     deadRadius;
        public float     lifeSpanSec;
        public Color     dartsColor;
        public UVRect    dartsUVRect;
        public Rule(){
        }
    }
    public struct Param{
        public Vector3    startPos;
        public Vector3    endPos;
        public Vector3    dir;	// derived from startPos and endPos
    }

    public EffectEnemy_Harpy_Darts_Builder(){
    }

    public bool	Construct( EffectMeshRenderer effectRenderer, int dartsCount ){
        if( effectRenderer == null ){
            return false;
        }
        EffectMeshRenderer[]	effectRenderers = { effectRenderer };
        return Construct( effectRenderers, dartsCount );
    }

    public bool	Construct( EffectMeshRenderer[] effectRenderer, int dartsCount ){
        if( effectRenderer == null ){
            return false;
        }
        m_param = new Param[dartsCount];
        m_darts = new PrimLineBuilder();
        // dartsCount lines of two points each: point 0 is the dart head, point 1 its tail.
        m_darts.Construct( effectRenderer, dartsCount, 2 );
        return true;
    }

    public void	Dest(){
        m_darts.Dest();
    }

    public void	SetRule( EffectEnemy_Harpy_Darts_Builder.Rule rule ){
        m_rule = rule;
    }
    public void	SetStartPos( Vector3 pos ){
        m_startPos = pos;
    }
    public void	SetEndPos( Vector3 pos ){
        m_endPos = pos;
    }

    public override bool	Kill(){
        if( !IsAlive() ){
            return false;
        }
        m_lifeSpanRate = 0.0f;
        m_darts.Minimize();
        m_darts.enabled = false;

        base.Kill();
        return true;
    }

    /// <summary>
    /// Refuses while alive; otherwise re-rolls every dart path and restarts the flight.
    /// </summary>
    public override bool	Request(){
        if( IsAlive() ){
            return false;
        }

        Vector3		dir;
        // q faces along the flight axis, so rolling Vector3.right by a random angle gives a
        // direction perpendicular to the flight; each dart starts birthRadius and ends deadRadius
        // off the axis on the same side, so 0.5 and 2 make the fan spread out.
        Quaternion	q = Quaternion.LookRotation( m_endPos - m_startPos );
        for( int i = 0; i < m_param.Length; i++ ){
            dir = q * Quaternion.Euler( 0.0f, 0.0f, Helper.GetDegreeRandom() ) * Vector3.right;
            m_param[i].startPos = dir * m_rule.birthRadius + m_startPos;
            m_param[i].endPos	= dir * m_rule.deadRadius + m_endPos;
            m_param[i].dir		= ( m_param[i].endPos - m_param[i].startPos ).normalized;

            m_darts.SetColor( i, 0, m_rule.dartsColor );
            m_darts.SetColor( i, 1, m_rule.dartsColor );
            m_darts.SetWidth( i, 0, m_rule.width );
            m_darts.SetWidth( i, 1, m_rule.width );
            m_darts.SetUV( i, 0, new Vector2( m_rule.dartsUVRect.calcX,                      m_rule.dartsUVRect.calcY ) );
            m_darts.SetUV( i, 1, new Vector2( m_rule.dartsUVRect.calcX+m_rule.dartsUVRect.calcWidth, m_rule.dartsUVRect.calcY ) );
            m_darts.SetVWidth( i, 0, m_rule.dartsUVRect.calcHeight );
            m_darts.SetVWidth( i, 1, m_rule.dartsUVRect.calcHeight );

        }

        m_darts.enabled = true;

        m_lifeSpanRate = 1.0f;
        m_isAlive = true;
        return true;
    }

    public void	Update(){
        if( !IsAlive() ){
            return;
        }
        int	 count = 0;
        for( int i = 0; i < m_param.Length; i++ ){
            Vector3	pos;
            // Rate 1 puts the head at the dart's start and 0 at its end; the tail trails by length
            // along the dart's own direction.
            pos = Vector3.Lerp( m_param[i].endPos, m_param[i].startPos, m_lifeSpanRate );
			m_darts.SetPos( i, 0, pos );
			m_darts.SetPos( i, 1, pos - m_param[i].dir * m_rule.length );
        }
        m_darts.Update();

        // The rate is lowered after drawing, so the call that takes it below 0 still places the
        // darts near their end points before the effect kills itself.
        m_lifeSpanRate -= EffectHelper.GetRateDelta( m_rule.lifeSpanSec );
        count += ( m_lifeSpanRate >= 0.0f )? 1: 0;
        if( count == 0 ){
            Kill();
        }
    }
}
