using UnityEngine;
using System;

/// <summary>
/// Firework burst in layers: each layer is one ring of 2D sparks thrown out from the burst point
/// at once, its radius set by the layer's sizeRate of basicSize. Layer i has
/// InitParam.m_particleCount[i] sparks; the rule's layerOption gives each layer's look.
/// </summary>
public class EffectDirection_SkyRocketMultiLayer_Builder : EffectBuilderBase
{
	[System.Serializable]
	public class InitParam : InitParamBase
	{
		public int		m_layerCount;
		public int[]	m_particleCount;

		public InitParam( int layerCount, int[] particleCount )
		{
			m_layerCount	= layerCount;
			m_particleCount	= particleCount;
		}
	}

	[System.Serializable]
	public class LayerOption
	{
		public float			sizeRate = 1.0f;	// 広がりの半径(basicSizeに対する率)
		public float			ptclScale;			// 火花の大きさ
		public float			gravity;
		public UVRect[]			UV;
		public ColorSet[]		color;
	};

	[System.Serializable]
	public class Rule
	{
		public float			basicSize;
		public float			lifeSpanSec;
		public Color			flashColor;
		public LayerOption[]	layerOption;
	};



	public bool Construct( EffectMeshRenderer effectRenderer, InitParam initParam )
	{
		if ( effectRenderer == null )
		{
			return false;
		}
		return this.Construct( new EffectMeshRenderer[]{ effectRenderer }, initParam );
	}

	public bool Construct( EffectMeshRenderer[] effectRenderer, InitParam initParam )
	{
		if ( effectRenderer == null )
		{
			return false;
		}

		m_layer		= new EffectEasyParticle_2DBase_Builder[initParam.m_layerCount];
		m_layerRule	= new EffectEasyParticle_Base_Builder.Rule[initParam.m_layerCount];
		for ( int i = 0; i < m_layer.Length; i++ )
		{
			// Sizes, speeds and looks are filled per Request from the layer's option.
			m_layerRule[i]					= new EffectEasyParticle_Base_Builder.Rule();
			m_layerRule[i].birthRate		= 1.0f;
			m_layerRule[i].birthRadius		= new RangeF(0,0);
			m_layerRule[i].birthRadiusScale	= Vector3.one;
			m_layerRule[i].birthAngle		= new RangeF(-180,180);
			m_layerRule[i].birthWidth		= new RangeF();
			m_layerRule[i].deadWidth		= new RangeF();
			m_layerRule[i].birthHeight		= new RangeF();
			m_layerRule[i].deadHeight		= new RangeF();
			m_layerRule[i].velocty			= new RangeF();
			m_layerRule[i].rotSpeed			= new RangeF(0,0);
			m_layerRule[i].gravity			= new RangeF();
			m_layerRule[i].accelerationRate	= new RangeF(-2.0f,-2.0f);
			m_layerRule[i].lifeSpanSec		= new RangeF();
			m_layerRule[i].isBlink			= false;

			m_layer[i] = new EffectEasyParticle_2DBase_Builder();
			m_layer[i].Construct( effectRenderer, new EffectEasyParticle_Base_Builder.InitParam( initParam.m_particleCount[i] ) );
			m_layer[i].SetRule( m_layerRule[i] );
		}

		return	true;
	}

	public void Dest()
	{
		for ( int i = 0; i < m_layer.Length; i++ )
		{
			m_layer[i].Dest();
		}
	}

	public void SetRule( Rule rule )
	{
		m_rule	= rule;
	}

	public void SetPos( Vector3 pos )
	{
		m_pos = pos;
	}

	public override bool Request()
	{
		if ( IsAlive() )
		{
			return	false;
		}

		// Layers beyond the rule's options stay unused.
		int	layerCount = Mathf.Min( m_layer.Length, m_rule.layerOption.Length );
		for ( int i = 0; i < layerCount; i++ )
		{
			LayerOption	option = m_rule.layerOption[i];
			// The sparks decelerate (rate -2), so the speed is set to carry them about the ring
			// radius within their life.
			float	radius = m_rule.basicSize * option.sizeRate;
			m_layerRule[i].birthWidth.min	= option.ptclScale;
			m_layerRule[i].birthWidth.max	= option.ptclScale;
			m_layerRule[i].deadWidth.min	= option.ptclScale * 0.5f;
			m_layerRule[i].deadWidth.max	= option.ptclScale * 0.5f;
			m_layerRule[i].birthHeight.min	= option.ptclScale;
			m_layerRule[i].birthHeight.max	= option.ptclScale;
			m_layerRule[i].deadHeight.min	= option.ptclScale * 0.5f;
			m_layerRule[i].deadHeight.max	= option.ptclScale * 0.5f;
			m_layerRule[i].velocty.min		= radius * 0.9f / m_rule.lifeSpanSec * 2;
			m_layerRule[i].velocty.max		= radius * 1.1f / m_rule.lifeSpanSec * 2;
			m_layerRule[i].gravity.min		= option.gravity;
			m_layerRule[i].gravity.max		= option.gravity;
			m_layerRule[i].lifeSpanSec.min	= m_rule.lifeSpanSec * 0.8f;
			m_layerRule[i].lifeSpanSec.max	= m_rule.lifeSpanSec;
			m_layerRule[i].color			= option.color;
			m_layerRule[i].UV				= option.UV;
			m_layer[i].SetCenterPos( m_pos );
			m_layer[i].Request();
		}

		m_isAlive	= true;
		return	true;
	}

	/// <summary>
	/// Does nothing while not alive; kills itself once every layer has died.
	/// </summary>
	public void Update()
	{
		if ( !IsAlive() )
		{
			return;
		}

		int	ptclCount = 0;
		for ( int i = 0; i < m_layer.Length; i++ )
		{
			m_layer[i].Update();
			ptclCount += m_layer[i].IsAlive() ? 1 : 0;
		}

		if ( ptclCount == 0 )
		{
			Kill();
		}
	}

	public override bool Kill()
	{
		if ( !IsAlive() )
		{
			return	false;
		}

		for ( int i = 0; i < m_layer.Length; i++ )
		{
			m_layer[i].Kill();
		}

		base.Kill();

		return	true;
	}



	protected EffectEasyParticle_2DBase_Builder[]		m_layer;
	protected EffectEasyParticle_Base_Builder.Rule[]	m_layerRule;

	protected Rule	m_rule;

	protected Vector3	m_pos;
}
