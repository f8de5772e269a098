using UnityEngine;

//************************************************************
// 一点の軌跡を線で表現する(帯トレーサーの一本線版)
//************************************************************
public class EffectLineTracerBuilder : EffectBuilderBase
{
	/// <summary>
	/// Number of trail points kept; the line has that many vertices.
	/// </summary>
	[System.Serializable]
	public class InitParam : EffectBuilderBase.InitParamBase
	{
		public int m_controlPointCount;

		public InitParam( int controlPointCount )
		{
			m_controlPointCount = controlPointCount;
		}
	}

	[System.Serializable]
	public class Rule
	{
		public int eraseSpeed = 1;
		public float width;			//線の幅
		public UVRect UV;			//ＵＶ
		public Color tipColor;		//尻尾の先端の色
		public Color lastColor;		//尻尾の最後の色
	}
	protected Rule m_rule = new Rule();

	protected PrimLineBuilder m_primLine;
	protected int m_controlPointCount;
	protected Vector3[] m_historyPos;
	protected int m_historyCount;
	protected Vector3 m_locatorPos;

	protected bool m_changeUV;
	protected bool m_changeColor;
	protected bool m_changeWidth;

	public void SetLocatorPos( Vector3 pos )
	{
		m_locatorPos = pos;
	}

	public void SetEraseSpeed( int speed )
	{ m_rule.eraseSpeed = speed; }

	public void SetWidth( float width )
	{
		if( m_rule.width != width )
		{
			m_rule.width = width;
			m_changeWidth = true;
		}
	}

	public void SetTipColor( Color color )
	{
		if( m_rule.tipColor != color )
		{
			m_rule.tipColor = color;
			m_changeColor = true;
		}
	}

	public void SetLastColor( Color color )
	{
		if( m_rule.lastColor != color )
		{
			m_rule.lastColor = color;
			m_changeColor = true;
		}
	}

	public void SetUV( UVRect UV )
	{
		if( m_rule.UV != UV )
		{
			m_rule.UV = UV;
			m_changeUV = true;
		}
	}

	//************************************************************
	// 構築
	//************************************************************
	public bool Construct( EffectMeshRenderer effectRenderer , InitParam initParam )
	{
		if( effectRenderer == null ) { return false; }
		return Construct( new EffectMeshRenderer[]{ effectRenderer } , initParam );
	}

	public bool Construct( EffectMeshRenderer[] effectRenderer , InitParam initParam )
	{
		if( effectRenderer == null ) { return false; }
		// A line needs at least two points.
		m_controlPointCount = initParam.m_controlPointCount;
		if( m_controlPointCount < 2 ) { m_controlPointCount = 2; }

		m_primLine = new PrimLineBuilder();
		m_primLine.Construct( effectRenderer, 1, m_controlPointCount );

		m_historyPos = new Vector3[m_controlPointCount];

		// ルール初期化
		m_rule.eraseSpeed = 1;
		m_rule.width = 0.0f;
		m_rule.tipColor = Color.white;
		m_rule.lastColor = Color.white;
		m_rule.UV = new UVRect( 0f , 0f , 1f , 1f );
		m_changeColor = true;
		m_changeUV = true;
		m_changeWidth = true;

		return true;
	}

	public void Dest()
	{
		m_primLine.Dest();
	}

	public override bool Kill()
	{
		if( IsAlive() == false )
		{
			return false;
		}
		m_primLine.Minimize();
		m_primLine.enabled = false;
		m_historyCount = 0;
		base.Kill();
		return true;
	}

	/// <summary>
	/// A fresh request restarts the trail at the locator; each request adds two points, capped at
	/// the point count, so the trail stays while requests keep coming.
	/// </summary>
	public override bool Request()
	{
		if( m_isAlive == false )
		{
			m_historyCount = 0;
			for( int i = 0 ; i < m_controlPointCount ; i++ )
			{
				m_historyPos[i] = m_locatorPos;
			}
			m_changeWidth = true;
		}
		m_historyCount += 2;
		if( m_historyCount > m_controlPointCount )
		{
			m_historyCount = m_controlPointCount;
		}
		m_primLine.enabled = true;
		m_isAlive = true;
		return true;
	}

	public void Update()
	{
		if( IsAlive() == false ) { return; }

		if( m_historyCount < 2 )
		{
			Kill();
			return;
		}

		// The trail shrinks by eraseSpeed every frame unless Request is called again.
		m_historyCount -= m_rule.eraseSpeed;

		// 履歴を後ろへずらして先頭に現在位置
		for( int i = m_controlPointCount - 1 ; i >= 1 ; i-- )
		{
			m_historyPos[i] = m_historyPos[i-1];
		}
		m_historyPos[0] = m_locatorPos;

		// Points past the live history collapse onto its last point.
		int count = Mathf.Clamp( m_historyCount, 1, m_controlPointCount );
		for( int i = 0 ; i < m_controlPointCount ; i++ )
		{
			m_primLine.SetPos( 0, i, m_historyPos[ (i < count) ? i : (count - 1) ] );
		}

		if( m_changeWidth )
		{
			for( int i = 0 ; i < m_controlPointCount ; i++ )
			{
				m_primLine.SetWidth( 0, i, m_rule.width );
			}
			m_changeWidth = false;
		}

		// UVs spread evenly along the length.
		if( m_changeUV )
		{
			for( int i = 0 ; i < m_controlPointCount ; i++ )
			{
				float percent = (float)i / (float)(m_controlPointCount - 1);
				m_primLine.SetUV( 0, i, new Vector2( m_rule.UV.calcX + (percent * m_rule.UV.calcWidth), m_rule.UV.calcY ) );
				m_primLine.SetVWidth( 0, i, m_rule.UV.calcHeight );
			}
			m_changeUV = false;
		}

		// Colour blends from tipColor at the head to lastColor at the tail.
		if( m_changeColor )
		{
			for( int i = 0 ; i < m_controlPointCount ; i++ )
			{
				float percent = (float)i / (float)(m_controlPointCount - 1);
				m_primLine.SetColor( 0, i, Color.Lerp( m_rule.tipColor , m_rule.lastColor , percent ) );
			}
			m_changeColor = false;
		}

		m_primLine.Update();
	}
}
