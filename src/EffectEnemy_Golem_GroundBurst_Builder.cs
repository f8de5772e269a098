/*
 * Runs two land-crawl tracers, one for smoke and one for a burst, and sweeps their shared spawn
 * point in a straight line from a start position to an end position. Construct builds both tracers
 * with their own rule objects. Request fills those rules from m_rule and starts the sweep. Update
 * requests both tracers at the current sweep point until the sweep rate reaches zero. SetRule and
 * both positions must be set before Request and Update.
 */
using System;

using UnityEngine;

public class EffectEnemy_Golem_GroundBurst_Builder : EffectBuilderBase {
    protected EffectLandCrawlTracerShockwaveBuilder			m_landCrawlerSmoke;
    protected EffectLandCrawlTracerShockwaveBuilder.Rule	m_landCrawlerSmokeRule;
    protected EffectLandCrawlTracerShockwaveBuilder			m_landCrawlerBurst;
    protected EffectLandCrawlTracerShockwaveBuilder.Rule	m_landCrawlerBurstRule;
    protected EffectEnemy_Golem_GroundBurst_Builder.Rule	m_rule;
    protected Vector3										m_startPos;
    protected Vector3										m_endPos;
    /// <summary>
    /// Sweep progress, 1 at the start position falling toward 0 at the end; Update spawns only
    /// while it is above 0.
    /// </summary>
    protected float											m_lifeSpanRate = 0.0f;

    [System.Serializable]
    public class Rule{
        public float     width;
        public float     length;
        public float     moveLifeSpanSec;
        public float     burstLifeSpanSec;
        public ColorSet[]  smokeColor;
        public UVRect[]  smokeUVRect;
        public ColorSet[]  burstColor;
        public UVRect[]  burstUVRect;
        public Rule(){
        }
    }

    public EffectEnemy_Golem_GroundBurst_Builder(){
    }


    /// <summary>
    /// Both renderers are required; if either is null nothing is built and false is returned.
    /// </summary>
    public bool	Construct( EffectMeshRenderer effectRendererSmoke, EffectMeshRenderer effectRendererBurst, int smokeCount, int burstCount ){
        if( effectRendererSmoke == null ){
            return false;
        }
        if( effectRendererBurst == null ){
            return false;
        }
        EffectMeshRenderer[]	effectRendererSmokes = { effectRendererSmoke };
        EffectMeshRenderer[]	effectRendererBursts = { effectRendererBurst };
        return Construct( effectRendererSmokes, effectRendererBursts, smokeCount, burstCount );
    }

    public bool	Construct( EffectMeshRenderer[] effectRendererSmoke, EffectMeshRenderer[] effectRendererBurst, int smokeCount, int burstCount ){
        if( effectRendererSmoke == null ){
            return false;
        }
        if( effectRendererBurst == null ){
            return false;
        }

        m_landCrawlerSmokeRule = new EffectLandCrawlTracerShockwaveBuilder.Rule();
        m_landCrawlerSmokeRule.width		= new RangeF();
        m_landCrawlerSmokeRule.birthHeight	= new RangeF();
        m_landCrawlerSmokeRule.deadHeight	= new RangeF();
        m_landCrawlerSmokeRule.birthRadius	= new RangeF();
        // Only the slope range is final here, -10 to 10 degrees; the other ranges, life span, UV
        // and color are filled in by Request.
        m_landCrawlerSmokeRule.slopeAngle	= new RangeF( -10.0f, 10.0f );
        m_landCrawlerSmokeRule.lifeSpanSec	= 0.0f;
        m_landCrawlerSmokeRule.uv			= null;
        m_landCrawlerSmokeRule.color		= null;

        m_landCrawlerSmoke = new EffectLandCrawlTracerShockwaveBuilder();
        m_landCrawlerSmoke.Construct( effectRendererSmoke, new EffectLandCrawlTracerShockwaveBuilder.InitParam( smokeCount ) );
        m_landCrawlerSmoke.SetRule( m_landCrawlerSmokeRule );

        // A separate rule object, so the burst can take its own colors and textures.
        m_landCrawlerBurstRule = new EffectLandCrawlTracerShockwaveBuilder.Rule();
        m_landCrawlerBurstRule.width		= new RangeF();
        m_landCrawlerBurstRule.birthHeight	= new RangeF();
        m_landCrawlerBurstRule.deadHeight	= new RangeF();
        m_landCrawlerBurstRule.birthRadius	= new RangeF();
        m_landCrawlerBurstRule.slopeAngle	= new RangeF( -10.0f, 10.0f );
        m_landCrawlerBurstRule.lifeSpanSec	= 0.0f;
        m_landCrawlerBurstRule.uv			= null;
        m_landCrawlerBurstRule.color		= null;

        m_landCrawlerBurst = new EffectLandCrawlTracerShockwaveBuilder();
        m_landCrawlerBurst.Construct( effectRendererBurst, new EffectLandCrawlTracerShockwaveBuilder.InitParam( burstCount ) );
        m_landCrawlerBurst.SetRule( m_landCrawlerBurstRule );

        return true;
    }

    public void	Dest(){
        m_landCrawlerSmoke.Dest();
        m_landCrawlerBurst.Dest();
    }

    public void	SetRule( EffectEnemy_Golem_GroundBurst_Builder.Rule rule ){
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
        m_landCrawlerSmoke.Kill();
        m_landCrawlerBurst.Kill();

        base.Kill();
        return true;
    }

    /// <summary>
    /// Refuses while alive, so a running burst cannot be restarted; each start rewrites both rules
    /// and resets the sweep to 1.
    /// </summary>
    public override bool	Request(){
        if( IsAlive() ){
            return false;
        }

        // land crawler smoke
        m_landCrawlerSmokeRule.width.min	= m_rule.width*0.8f;
        m_landCrawlerSmokeRule.width.max	= m_rule.width*1.2f;
        m_landCrawlerSmokeRule.birthHeight.min		= m_rule.length*0.0f;
        m_landCrawlerSmokeRule.birthHeight.max		= m_rule.length*0.1f;
        m_landCrawlerSmokeRule.deadHeight.min		= m_rule.length*0.8f;
        m_landCrawlerSmokeRule.deadHeight.max		= m_rule.length*1.2f;
        m_landCrawlerSmokeRule.birthRadius.min		= m_rule.width*0.0f;
        m_landCrawlerSmokeRule.birthRadius.max		= m_rule.width*0.1f;
        m_landCrawlerSmokeRule.lifeSpanSec	= m_rule.burstLifeSpanSec;
        m_landCrawlerSmokeRule.uv			= m_rule.smokeUVRect;
        m_landCrawlerSmokeRule.color		= m_rule.smokeColor;

        // burst
        m_landCrawlerBurstRule.width.min	= m_rule.width*0.8f;
        m_landCrawlerBurstRule.width.max	= m_rule.width*1.2f;
        m_landCrawlerBurstRule.birthHeight.min		= m_rule.length*0.0f;
        m_landCrawlerBurstRule.birthHeight.max		= m_rule.length*0.1f;
        m_landCrawlerBurstRule.deadHeight.min		= m_rule.length*0.8f;
        m_landCrawlerBurstRule.deadHeight.max		= m_rule.length*1.2f;
        m_landCrawlerBurstRule.birthRadius.min		= m_rule.width*0.0f;
        m_landCrawlerBurstRule.birthRadius.max		= m_rule.width*0.1f;
        m_landCrawlerBurstRule.lifeSpanSec	= m_rule.burstLifeSpanSec;
        m_landCrawlerBurstRule.uv			= m_rule.burstUVRect;
        m_landCrawlerBurstRule.color		= m_rule.burstColor;

        m_lifeSpanRate	= 1.0f;
        m_isAlive		= true;
        return true;
    }

    public void	Update(){
        if( !IsAlive() ){
            return;
        }
        int	count = 0;
        if( m_lifeSpanRate > 0.0f ){
            Vector3		pos;
            // linear clamp
            pos = Vector3.Lerp( m_endPos, m_startPos, m_lifeSpanRate );
            m_landCrawlerSmoke.SetPos( pos );
            // Both tracers are requested at the same point on each call while the sweep runs, so
            // trail density follows the call rate.
            m_landCrawlerSmoke.Request();
            m_landCrawlerBurst.SetPos( pos );
            m_landCrawlerBurst.Request();
        }

        // land crawler update
        m_landCrawlerSmoke.Update();
        count += m_landCrawlerSmoke.IsAlive()? 1: 0;
        m_landCrawlerBurst.Update();
        count += m_landCrawlerBurst.IsAlive()? 1: 0;

        // moveLifeSpanSec sets the sweep time; the decrement comes after spawning, so the first
        // call spawns at the start position.
        m_lifeSpanRate -= EffectHelper.GetRateDelta( m_rule.moveLifeSpanSec );
        count += ( m_lifeSpanRate > 1.0f )? 1: 0;

        // Kill runs once both tracers report dead and the rate is not above 1.0.
        if( count == 0 ){
            Kill();
        }
    }
}
