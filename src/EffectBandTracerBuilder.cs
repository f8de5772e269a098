/*
 * Builds a two-row ribbon mesh that trails two moving locator points, one row per locator.
 * Construct gives every renderer a buffer with the same vertex and index layout. Each Update
 * samples the locators into a short history, shifts older vertices back along the ribbon and
 * writes the newest segment at its head, either directly or through Catmull-Rom interpolation.
 * Request lengthens the trail by two segments per call and Update shortens it by eraseSpeed, so
 * the trail grows while requested and shrinks to nothing, then kills itself, once requests stop.
 */
using UnityEngine;
using System.Collections.Generic;

//************************************************************
// 剣の軌道などを表現するためのメッシュを構築
//************************************************************
public class EffectBandTracerBuilder : EffectBuilderBase
{
	[System.Serializable]
	public class InitParam : EffectBuilderBase.InitParamBase
	{
		/// <summary>
		/// Number of segments along the ribbon; Construct raises any value of 3 or less to 4, and
		/// it caps m_historyCount.
		/// </summary>
		public int m_controlPointCount;
		/// <summary>
		/// Extra vertices inserted between control points; 0 selects the plain shifting path in
		/// Update, and Construct turns negative values into 0.
		/// </summary>
		public int m_interpolateCount;

		public InitParam( int controlPointCount , int interpolateCount )
		{
			m_controlPointCount = controlPointCount;
			m_interpolateCount = interpolateCount;
		}
	}

	protected EffectMeshRenderer[] m_effectRenderer;
	protected EffectMeshRenderer.MeshBuffer[] m_meshBuffer;
	protected int m_controlPointCount;
	protected int m_interpolateCount;

	[System.Serializable]
	public class Rule
	{
		public int eraseSpeed = 1;
        public UVRect UV;		//ＵＶ
		public Color tipColor;	//尻尾の先端の色
		public Color lastColor;	//尻尾の最後の色
	}
	protected Rule m_rule = new Rule();

	/// <summary>
	/// Last four locator samples, [0,n] for the top locator and [1,n] for the bottom, with n = 0
	/// the newest; Construct allocates it as 2 by 4.
	/// </summary>
	protected Vector3[,] m_historyPos;
	/// <summary>
	/// Number of live segments; Request adds 2 up to m_controlPointCount and Update subtracts
	/// eraseSpeed, killing the effect when it falls below 2.
	/// </summary>
	protected int m_historyCount;

	protected int GetBaseVertexCount()
	{
		// Vertices in one row, e.g. 4 control points with 2 interpolated gives 4 × 3 = 12; the
		// bottom row starts at this offset.
		return m_controlPointCount * (m_interpolateCount + 1);
	}

	protected int GetBaseVertexCount( int historyCount ) 
	{
		return historyCount * (m_interpolateCount + 1);
	}

	protected bool m_changeUV;
	protected bool m_changeColor;
	
	protected Vector3 m_locatorPosTop;
	protected Vector3 m_locatorPosBottom;

	public void SetLocatorPos( Vector3 topPos , Vector3 bottomPos )
	{
		m_locatorPosTop = topPos;
		m_locatorPosBottom = bottomPos;
	}
	

	public void SetEraseSpeed( int speed )
	{ m_rule.eraseSpeed = speed; }
	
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
		EffectMeshRenderer[] effectRendererArray = new EffectMeshRenderer[]{ effectRenderer };
		return Construct( effectRendererArray , initParam );
	}

	//************************************************************
	// 構築
	//************************************************************
	public bool Construct( EffectMeshRenderer[] effectRenderer , InitParam initParam )
	{
		// 設定保存など
		if( effectRenderer == null ) { return false; }
		m_controlPointCount = initParam.m_controlPointCount;
		m_interpolateCount = initParam.m_interpolateCount;
		// Clamping means a request of 3 or fewer points still builds a 4-point ribbon.
		if( m_controlPointCount <= 3 ) { m_controlPointCount = 4; }
		if( m_interpolateCount < 0 ) { m_interpolateCount = 0; }
		
		// 頂点数計算
		int baseVertCount = GetBaseVertexCount();
		
		//各useProceduralCamにVertex情報を設定
		this.m_effectRenderer = effectRenderer;
		m_meshBuffer = new EffectMeshRenderer.MeshBuffer[m_effectRenderer.Length];
		for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
		{
			// Each buffer holds both rows and six indices per quad: with 12 vertices per row and
			// interpolation 2 that is 24 vertices and (12 − 3) × 6 = 54 indices.
			m_meshBuffer[i] = m_effectRenderer[i].AddBuffer( baseVertCount * 2 , ( baseVertCount - (m_interpolateCount + 1) ) * 6 );
		}
		// 頂点インデックス
		for( int i = 0 ; i < baseVertCount - (m_interpolateCount + 1) ; i++ )
		{
			for( int j = 0 ; j < m_effectRenderer.Length ; j++ )
			{
				// Quad i joins top vertices i and i+1 with the bottom vertices at the same offsets
				// plus the row size, as triangles (i, i+base, i+1) and (i+base, i+1, i+base+1).
				m_meshBuffer[j].triIndices[i*6+0] = i;
				m_meshBuffer[j].triIndices[i*6+1] = i + baseVertCount;
				m_meshBuffer[j].triIndices[i*6+2] = i + 1;
				m_meshBuffer[j].triIndices[i*6+3] = i + baseVertCount;
				m_meshBuffer[j].triIndices[i*6+4] = i + 1;
				m_meshBuffer[j].triIndices[i*6+5] = i + baseVertCount + 1;
			}
		}
		for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
		{
			m_meshBuffer[i].UpdateVertices();
			m_meshBuffer[i].UpdateUVs();
			m_meshBuffer[i].UpdateColors();
			m_meshBuffer[i].UpdateTriIndices();
		}
		
		// 履歴情報
		m_historyPos = new Vector3[2,4];

		// ルール初期化
		m_rule.eraseSpeed = 1;
		m_rule.tipColor = Color.white;
		m_rule.lastColor = Color.white;
		m_rule.UV = new UVRect( 0f , 0f , 1f , 1f );
		// Both flags start raised so the first full Update writes UVs and colours for the default
		// rule.
		m_changeColor = true;
		m_changeUV = true;

		return true;
	}

	public void Dest()
	{
		for( int i = 0 ; i < m_meshBuffer.Length ; i++ )
		{
			m_meshBuffer[i].Remove();
		}
	}
	
	public override bool Kill()
	{
		if( IsAlive() == false )
		{
			return false;
		}
		for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
		{
			// Killing shrinks and hides every buffer and clears the history so the next Request
			// starts a fresh trail.
			m_meshBuffer[i].Minimize();
			m_meshBuffer[i].enabled = false;
		}
		m_historyCount = 0;
		base.Kill();
		return true;
	}

	public override bool Request()
	{
		// A request on a dead effect starts from 0, so the first Request yields a count of 2; each
		// further call adds 2, capped at m_controlPointCount.
		if( m_isAlive == false ) { m_historyCount = 0; }
		m_historyCount += 2;
		if( m_historyCount > m_controlPointCount )
		{
			m_historyCount = m_controlPointCount;
		}
		for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
		{
			m_meshBuffer[i].enabled = true;
		}
		m_isAlive = true;
		return true;
	}

	public void Update()
	{
		if( IsAlive() == false ) { return; }
		
		if( m_historyCount < 2 )
		{
			//描画する前のゴミエフェクトが来ていると値がおかしくなるので終了させる
			Kill();
			return;
		}
		
		m_historyCount -= m_rule.eraseSpeed;
		
		//頂点数
		int historyVertexCount = GetBaseVertexCount();
		
		// When the count decays to exactly 1, both rows collapse onto the current locator
		// positions, a zero-length band for one frame before the next Update kills it.
		if( m_historyCount == 1 )
		{
			//終点同士
			for( int i = 0 ; i < 4 ; i++ )
			{
				m_historyPos[0,i] = m_locatorPosTop;
				m_historyPos[1,i] = m_locatorPosBottom;
			}
			for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
			{
				for( int j = 0 ; j < historyVertexCount ; j++ )
				{
					m_meshBuffer[i].vertices[j] = m_locatorPosTop;
					m_meshBuffer[i].vertices[j + historyVertexCount] = m_locatorPosBottom;
				}
				m_meshBuffer[i].UpdateVertices();
			}
			return;
		}
		
		//移動させて
		for( int n = 3 ; n >= 1 ; n-- )
		{
			m_historyPos[0,n] = m_historyPos[0,n-1];
			m_historyPos[1,n] = m_historyPos[1,n-1];
		}
		m_historyPos[0,0] = m_locatorPosTop;
		m_historyPos[1,0] = m_locatorPosBottom;

		// With fewer than 3 segments the history is updated but the mesh is not, and any pending
		// UV or colour change waits for a later full Update.
		if( m_historyCount < 3 )
		{
			return;
		}
		
		//先頭に情報を挿入していく
		if( m_interpolateCount == 0 )
		{
			//補間情報を利用しない簡易計算バージョン
			for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
			{
				// Without interpolation each segment is one vertex, so every vertex moves back one
				// slot, the unused tail repeats the last live vertex, and slot 0 takes the current
				// locator.
				for( int j = m_historyCount - 1 ; j >= 1 ; j-- )
				{
					m_meshBuffer[i].vertices[j] = m_meshBuffer[i].vertices[j-1];
					m_meshBuffer[i].vertices[j+historyVertexCount] = m_meshBuffer[i].vertices[j+historyVertexCount-1];
				}
				for( int j = m_historyCount ; j < m_controlPointCount ; j++ )
				{
					m_meshBuffer[i].vertices[j] = m_meshBuffer[i].vertices[m_historyCount-1];
					m_meshBuffer[i].vertices[j+historyVertexCount] = m_meshBuffer[i].vertices[m_historyCount+historyVertexCount-1];
				}
				m_meshBuffer[i].vertices[0] = m_historyPos[0,0];
				m_meshBuffer[i].vertices[0+historyVertexCount] = m_historyPos[1,0];
				m_meshBuffer[i].UpdateVertices();
			}
		}
		else
		{
			for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
			{
				// Segments 2 and up are shifted back one segment; segments 0 and 1 are rebuilt
				// below from the history samples.
				for( int j = m_historyCount - 1 ; j >= 2 ; j-- )
				{
					for( int k = 0 ; k < m_interpolateCount + 1 ; k++ )
					{
						int index = (j * (m_interpolateCount + 1)) + k;
						m_meshBuffer[i].vertices[index] = m_meshBuffer[i].vertices[index - (m_interpolateCount + 1)];
						m_meshBuffer[i].vertices[index+historyVertexCount] = m_meshBuffer[i].vertices[index+historyVertexCount - (m_interpolateCount + 1)];
					}
				}
				// Segments past the live count are padded with the last vertex of the last live
				// segment so the unused tail folds onto it.
				for( int j = m_historyCount ; j < m_controlPointCount ; j++ )
				{
					for( int k = 0 ; k < m_interpolateCount + 1 ; k++ )
					{
						int index = (j * (m_interpolateCount + 1)) + k;
						m_meshBuffer[i].vertices[index] = m_meshBuffer[i].vertices[(m_historyCount * (m_interpolateCount + 1)) - 1];
						m_meshBuffer[i].vertices[index+historyVertexCount] = m_meshBuffer[i].vertices[(m_historyCount * (m_interpolateCount + 1)) + historyVertexCount - 1];
					}
				}
			}
			//情報を挿入する
			// 残りは頂点数を取得済みなので剣情報の2つ作るよ
			for( int i = 0 ; i < 2 ; i++ ) // 剣エフェクトなので2剣分
			{
				for( int j = 0 ; j < 2 ; j++ ) // 補完情報を作る
				{
					//Start情報 詳しくは CatMullRom の計算式
					int min = j-1;
					// Segment 0 has no older sample, so its window repeats sample 0: j = 0 uses
					// samples 0, 0, 1, 2 and j = 1 uses 0, 1, 2, 3.
					if( min < 0 ) min = 0; // 停止制御
					int historyMinIndex = min;
					int historyIndex = j;
					int historyPlusIndex = j + 1;
					int historyPlusPlusIndex = j + 2;
					Vector3[] cp = new Vector3[4];
					cp[0] = m_historyPos[i,historyMinIndex];
					cp[1] = m_historyPos[i,historyIndex];
					cp[2] = m_historyPos[i,historyPlusIndex];
					cp[3] = m_historyPos[i,historyPlusPlusIndex];

					// Interpolation times run from 0 up to, but not including, 1 in steps of
					// 1/(m_interpolateCount + 1); with 2 interpolated points they are 0, 1/3 and
					// 2/3.
					for( int k = 0 ; k < m_interpolateCount + 1 ; k++ )
					{
						//スレッド化に利用しやすいように配列に順番を付与しておく
						int AY = ( j * (m_interpolateCount + 1) ) + k;
						//補完の時間軸
						float time = (float)k / (m_interpolateCount + 1 );
						//補完計算
						Vector3 setPosition = Vector3.zero;
						MathFunc.CatmullRom( out setPosition, cp, time );
						//各オブジェクトで利用しているモデルの頂点にセットする
						for( int effectRendereNo = 0 ; effectRendereNo < m_effectRenderer.Length ; effectRendereNo++ )
						{
							m_meshBuffer[effectRendereNo].vertices[AY+(i*historyVertexCount)] = setPosition;
						}
					}
				}
			}
			//各オブジェクトの頂点情報を更新してあげましょう
			for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
			{
				m_meshBuffer[i].UpdateVertices();
			}
		}
		
		// UVカウンタで位置調整
		if( m_changeUV )
		{
			for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
			{
				for( int j = 0 ; j < historyVertexCount ; j++ )
				{
					// percent runs from 0 at the head to 1 at the row's last vertex; with 12
					// vertices per row, j = 11 gives 11/11 = 1.
					float percent = (float)j / (float)(historyVertexCount-1);
					m_meshBuffer[i].UVs[j].x = m_rule.UV.calcX + (percent * m_rule.UV.calcWidth );
					// The top row uses calcY and the bottom row calcY + calcHeight, stretching the
					// rect across the band's width.
					m_meshBuffer[i].UVs[j].y = m_rule.UV.calcY;
					m_meshBuffer[i].UVs[j+historyVertexCount].x = m_rule.UV.calcX + (percent * m_rule.UV.calcWidth );
					m_meshBuffer[i].UVs[j+historyVertexCount].y = m_rule.UV.calcY + m_rule.UV.calcHeight;
				}
				m_meshBuffer[i].UpdateUVs();
			}
			m_changeUV = false;
		}

		if( m_changeColor )
		{
			for( int i = 0 ; i < m_effectRenderer.Length ; i++ )
			{
				for( int j = 0 ; j < historyVertexCount ; j++ )
				{
					float percent = (float)j / (float)(historyVertexCount-1);
					// Colour fades from tipColor at the head to lastColor at the tail, and the
					// bottom row copies the top so each cross-section has one colour.
					m_meshBuffer[i].colors[j] = Color.Lerp( m_rule.tipColor , m_rule.lastColor , percent );
					m_meshBuffer[i].colors[j+historyVertexCount] = m_meshBuffer[i].colors[j];
				}
				m_meshBuffer[i].UpdateColors();
			}
			m_changeColor = false;
		}
	}
}
