/*
 * Builds one or more whole or partial spheres as vertex grids inside EffectMeshRenderer buffers,
 * and writes the same data into every renderer's buffer. Construct copies the per-sphere data,
 * allocates one buffer per renderer and writes the triangle indices once. After that, the setters
 * only store values and raise dirty flags. Update then rebuilds a shared unit-sphere grid from the
 * angle ranges and rewrites positions, colors and UVs only for spheres whose flags are set. The
 * setters and enabled index arrays that exist only after a successful Construct.
 */
using UnityEngine;

public class PrimSphereBuilder
{
	//エフェクトレンダラー
	protected EffectMeshRenderer[] m_effectRenderer;
	//メッシュ
	protected EffectMeshRenderer.MeshBuffer[] m_meshBuffer;

	//球体の数
	public int m_sphereCount { get; set; }

	//個々のデータ
	protected SphereData[] m_sphereData;

	//分割数（縦）
	protected int m_divideCountV { get; set; }
	//分割数（横）
	protected int m_divideCountH { get; set; }

	//表示角度
	protected RangeF m_angleV;
	/// <summary>
	/// Both ranges are in degrees and become radians in Update. The V range is the angle measured
	/// down from +Y, which sets the ring height, and the H range is the angle around Y in the XZ
	/// plane.
	/// </summary>
	protected RangeF m_angleH;

	//ベースの頂点情報
	protected Vector3[] m_baseVertices;

	//更新
	protected bool m_changeUV;
	/// <summary>
	/// Each global flag says that a pass in Update must run, and the per-sphere flag of the same
	/// name picks which spheres that pass rewrites.
	/// </summary>
	protected bool m_changeColor;
	protected bool m_changeVertices;
	protected bool m_changeBaseVertices;
	/// <summary>
	/// Multiplies every vertex color channel by channel, so white leaves the sphere colors
	/// unchanged.
	/// </summary>
	protected Color m_colorScale = Color.white;

	public bool enabled
	{
		// Reads only the first buffer and the setter compares against it, so all buffers are kept
		// in the same state.
		get { return m_meshBuffer[0].enabled; }
		set
		{ 
			if (m_meshBuffer[0].enabled == value)
				return;
			for (int meshNum = 0; meshNum < m_effectRenderer.Length; meshNum++)
			{
				m_meshBuffer[meshNum].enabled = value;
			}
		}
	}

	//表示角度の更新
	public void SetAngleV(RangeF angleV)
	{
		m_angleV = angleV;
		m_changeBaseVertices = true;
		// Update's base-vertex pass flags every sphere but does not set m_changeVertices, so this
		// line is what makes the vertex pass run in the same Update.
		m_changeVertices = true;
	}
	//表示角度の更新
	public void SetAngleH(RangeF angleH)
	{
		m_angleH = angleH;
		m_changeBaseVertices = true;
		m_changeVertices = true;
	}

	//球体ごとの更新系
	public void SetOffsetPos(int iIndex, Vector3 value){
		// The index is not range-checked, so it must be below m_sphereCount. Each setter marks
		// both the sphere and the global pass.
		m_sphereData[iIndex].offsetPos = value;
		m_sphereData[iIndex].changeVertices = true;
		m_changeVertices = true;
	}
	public void SetOffsetRot(int iIndex,Vector3 value){
		m_sphereData[iIndex].offsetRot = value;
		m_sphereData[iIndex].changeVertices = true;
		m_changeVertices = true;
	}
	public void SetOffsetScl(int iIndex,Vector3 value){
		m_sphereData[iIndex].offsetScl = value;
		m_sphereData[iIndex].changeVertices = true;
		m_changeVertices = true;
	}
	public void SetColorUp(int iIndex, Color value)
	{
		m_sphereData[iIndex].colorUp = value;
		m_sphereData[iIndex].changeColor = true;
		m_changeColor = true;
	}
	public void SetColorDown(int iIndex, Color value)
	{
		m_sphereData[iIndex].colorDown = value;
		m_sphereData[iIndex].changeColor = true;
		m_changeColor = true;
	}
	public void SetUV(int iIndex, UVRect value)
	{
		m_sphereData[iIndex].UV = value;
		m_sphereData[iIndex].changeUV = true;
		m_changeUV = true;
	}
	public void SetColorScale(Color value) {
		// The early return avoids marking every sphere for a color rewrite when the scale has not
		// changed.
		if (m_colorScale == value)
			return;
		m_colorScale = value;
		for (int i = 0; i < m_sphereCount; i++)
		{
			m_sphereData[i].changeColor = true;
		}
		m_changeColor = true;
	}

	//球体ごとのデータ
	[System.Serializable]
	public class SphereData
	{
		//UV
		public UVRect UV;
		//Color
		public Color colorUp;
		public Color colorDown;
		//移動系
		public Vector3 offsetPos;
		public Vector3 offsetRot;
		public Vector3 offsetScl;
		//更新
		public bool changeUV {get;set;}
		public bool changeColor { get; set; }
		public bool changeVertices { get; set; }
	}

	//コンストラクタ
	public bool Construct(EffectMeshRenderer effectRenderer,
						int sphereDataCount,	//球体データの数
						int divideCountV,		//分割数
						int divideCountH,		//分割数
						RangeF angleV,			//表示角度
						RangeF angleH			//表示角度
						)
	{
		//レンダラーチェック
		if (effectRenderer == null)
			return false;
		
		//球体データの数チェック
		if (sphereDataCount <= 0)
			return false;

		// These default-constructed entries have zero colors and zero offsets, which gives black,
		// fully transparent spheres at unit scale until the setters are called.
		SphereData[] sphereData = new SphereData[sphereDataCount];
		//配列の作成
		for (int i = 0; i < sphereDataCount; i++)
		{
			sphereData[i] = new SphereData();
		}

		return Construct(effectRenderer,
					sphereData,
					divideCountV,
					divideCountH,
					angleV,
					angleH
					);
	}


	//コンストラクタ
	public bool Construct(EffectMeshRenderer effectRenderer,
						SphereData[] sphereData,//球体データ
						int divideCountV,		//分割数
						int divideCountH,		//分割数
						RangeF angleV,			//表示角度
						RangeF angleH			//表示角度
						)
	{
		//レンダラーチェック
		if (effectRenderer == null)
			return false;

		//データチェック
		if (sphereData == null)
			return false;

		//データチェック
		if (sphereData.Length <= 0)
			return false;

		// Wraps the single renderer in a one-element array so that all the work happens in the
		// array overload.
		return Construct(new EffectMeshRenderer[1] { effectRenderer },
						sphereData,
						divideCountV,
						divideCountH,
						angleV,
						angleH
						);
	}
	
	//コンストラクタ
	public bool Construct(EffectMeshRenderer[] effectRenderer,
						int sphereDataCount,	//球体データの数
						int divideCountV,		//分割数
						int divideCountH,		//分割数
						RangeF angleV,			//表示角度
						RangeF angleH			//表示角度
						)
	{
		//レンダラーチェック
		if (effectRenderer == null)
			return false;

		//球体データの数チェック
		if (sphereDataCount <= 0)
			return false;

		SphereData[] sphereData = new SphereData[sphereDataCount];
		//配列の作成
		for (int i = 0; i < sphereDataCount; i++)
		{
			sphereData[i] = new SphereData();
		}
		
		return Construct(effectRenderer,
					sphereData,
					divideCountV,
					divideCountH,
					angleV,
					angleH
					);
	}
	
	
	//コンストラクタ
	public bool Construct(EffectMeshRenderer[] effectRenderer,
						SphereData[] sphereData,//球体データ
						int divideCountV,		//分割数
						int divideCountH,		//分割数
						RangeF angleV,			//表示角度
						RangeF angleH			//表示角度
						)
	{
		//レンダラーチェック
		if (effectRenderer == null)
			return false;
		
		//データチェック
		if (sphereData == null)
			return false;

		//データチェック
		if (sphereData.Length <= 0)
			return false;

		//球体の数
		m_sphereCount = sphereData.Length;

		//データの作成
		m_sphereData = new SphereData[m_sphereCount];

		//分割数
		m_divideCountV = divideCountV;
		m_divideCountH = divideCountH;

		//表示角度
		m_angleV = angleV;
		m_angleH = angleH;
		
		// Copies field by field into new objects, so later setters never change the caller's
		// array. Change flags are not copied and are set below instead.
		for (int i = 0; i < m_sphereCount; i++)
		{
			m_sphereData[i] = new SphereData();
			m_sphereData[i].UV = sphereData[i].UV;
			m_sphereData[i].colorUp = sphereData[i].colorUp;
			m_sphereData[i].colorDown = sphereData[i].colorDown;
			m_sphereData[i].offsetPos = sphereData[i].offsetPos;
			m_sphereData[i].offsetRot = sphereData[i].offsetRot;
			m_sphereData[i].offsetScl = sphereData[i].offsetScl;
		}
		
		//面と頂点の数
		int vertexCount = m_sphereCount * m_divideCountV * (m_divideCountH+1);
		// One unit-sphere grid shared by all spheres, which Update transforms separately for each
		// sphere.
		m_baseVertices = new Vector3[m_divideCountV * (m_divideCountH+1)];
		
		m_effectRenderer = effectRenderer;
		//バッファの作成
		m_meshBuffer = new EffectMeshRenderer.MeshBuffer[m_effectRenderer.Length];
		for (int meshNum = 0; meshNum < m_effectRenderer.Length; meshNum++)
		{
			// Allocates (V-1)*H quads of 6 indices per sphere: with V=5 and H=8 that is 192
			// indices per sphere.
			m_meshBuffer[meshNum] = m_effectRenderer[meshNum].AddBuffer(vertexCount, m_sphereCount * ((m_divideCountV - 1) * m_divideCountH) * 6);
		}
		
		vertexCount = 0;
		int index = 0;
		//球体ごとに頂点の設定
		for (int i = 0; i < m_sphereCount; i++)
		{
			//配列の先頭
			int head = m_divideCountV * (m_divideCountH+1) * i;
			
			//上から設定していく
			for (int v = 0; v < m_divideCountV - 1; v++)
			{
				for (int h = 0; h < m_divideCountH; h++)
				{
					for (int meshNum = 0; meshNum < m_effectRenderer.Length; meshNum++)
					{
						// Quad corners are the current vertex, its right neighbour, and the
						// matching two in the next row. With head 0, H=8, v=0 and h=0 this gives
						// the triangles 0,1,9 and 9,1,10.
						m_meshBuffer[meshNum].triIndices[index + 0] = head + (h) + v * (m_divideCountH + 1);
						m_meshBuffer[meshNum].triIndices[index + 1] = head + (h) + v * (m_divideCountH + 1) + 1;
						m_meshBuffer[meshNum].triIndices[index + 2] = head + (h) + v * (m_divideCountH + 1) + (m_divideCountH + 1);

						m_meshBuffer[meshNum].triIndices[index + 3] = m_meshBuffer[meshNum].triIndices[index + 2];
						m_meshBuffer[meshNum].triIndices[index + 4] = m_meshBuffer[meshNum].triIndices[index + 1];
						m_meshBuffer[meshNum].triIndices[index + 5] = m_meshBuffer[meshNum].triIndices[index + 2] + 1;
					}
					
					// Advances once per quad, after every buffer has received the same six
					// indices.
					index += 6;
				}
			}

			//ひとまず全部フラグを立てておく
			m_sphereData[i].changeUV = true;
			m_sphereData[i].changeColor = true;
			m_sphereData[i].changeVertices = true;
		}
		
		for (int meshNum = 0; meshNum < m_effectRenderer.Length; meshNum++)
		{
			// Indices are uploaded only here, and Update never changes them.
			m_meshBuffer[meshNum].UpdateTriIndices();
		}
		
		m_changeUV = true;
		m_changeColor = true;
		m_changeVertices = true;
		m_changeBaseVertices = true;
		
		return true;
	}
	
	//デストラクタ
	public void Dest()
	{
		// Depends on Construct having succeeded, since m_effectRenderer and m_meshBuffer are used
		// without a check.
		for (int meshNum = 0; meshNum < m_effectRenderer.Length; meshNum++)
		{
			m_meshBuffer[meshNum].Remove();
		}
	}
	
	//球体の最小化
	public void Minimize()
	{
		for (int i = 0; i < m_sphereCount; i++)
		{
			// With offsetScl at -1, the TRS scale of Vector3.one + offsetScl is zero, so every
			// vertex of the sphere collapses onto its offsetPos.
			SetOffsetScl(i, -Vector3.one);
		}
		
		// If the first renderer is not rendering, Update returns early and the flags stay set
		// until a later Update call.
		Update();
	}
	
	//更新
	public void Update()
	{
		//レンダラーチェック
		if (m_effectRenderer == null)
			return;

		//描画しているかチェック
		if (!m_effectRenderer[0].RenderFlg)
			return;

		int index;

		//ベースとなる頂点の更新
		if (m_changeBaseVertices)
		{
			index = 0;

			float PI = Mathf.PI;
			
			// Step sizes in radians. Both ends of each range are included, so V rows have V-1 gaps
			// and H+1 columns have H gaps. For example, 0–180 with V=5 gives steps of 45°, and
			// 0–360 with H=8 gives steps of 45°, where the ninth column coincides with the first.
			float v = ((m_angleV.max - m_angleV.min) / (180.0f)) * PI * (1.0f/(m_divideCountV-1));
			float h = ((m_angleH.max - m_angleH.min) / (180.0f)) * PI * (1.0f/(m_divideCountH  ));
			float x = m_angleV.min / (180.0f) * PI;
			for (int i = 0; i < m_divideCountV; i++)
			{
				//y軸の円の半径
				float r = Mathf.Sin(x);
				
				float y = m_angleH.min / (180.0f) * PI;
				for (int j = 0; j < m_divideCountH + 1; j++)
				{
					m_baseVertices[index].x = Mathf.Cos(y) * r;
					m_baseVertices[index].y = Mathf.Cos(x);
					m_baseVertices[index].z = Mathf.Sin(y) * r;
					
					index++;
					
					// Wrapping into [-PI, PI] leaves sin and cos unchanged and only keeps the
					// accumulated angle bounded.
					y += h;
					//調整
					if (y > PI)
						y -= PI*2.0f;
					else if (y < -PI)
						y += PI*2.0f;
				}
				
				//調整
				x += v;
				if (x > PI)
					x -= PI*2.0f;
				else if (x < -PI)
					x += PI*2.0f;
			}

			// A new base grid makes every sphere's transformed vertices out of date.
			for (int i = 0; i < m_sphereCount; i++)
				m_sphereData[i].changeVertices = true;
			m_changeBaseVertices = false;
		}
		
		//頂点の更新
		if (m_changeVertices)
		{
			for (int i = 0; i < m_sphereCount; i++)
			{
				if (m_sphereData[i].changeVertices)
				{
					// Each sphere owns a contiguous block of (H+1)*V vertices, laid out the same
					// as head in Construct.
					index = i * ((m_divideCountH + 1) * m_divideCountV);
					
					// offsetRot is in Euler degrees. The scale is one plus offsetScl, so a zero
					// offset keeps the unit radius.
					Matrix4x4 matrix = Matrix4x4.TRS(m_sphereData[i].offsetPos, Quaternion.Euler(m_sphereData[i].offsetRot), Vector3.one + m_sphereData[i].offsetScl);

					for (int v = 0; v < m_divideCountV; v++)
					{
						for (int h = 0; h < m_divideCountH + 1; h++)
						{
							Vector3 vVec = matrix.MultiplyPoint(m_baseVertices[v * (m_divideCountH + 1) + h]);

							for (int meshNum = 0; meshNum < m_effectRenderer.Length; meshNum++)
							{
								m_meshBuffer[meshNum].vertices[index] = vVec;
							}

							index++;
						}
					}
					
					//フラグも落としとく
					m_sphereData[i].changeVertices = false;
				}
			}
			
			
			for (int meshNum = 0; meshNum < m_effectRenderer.Length; meshNum++)
			{
				// Every buffer is re-uploaded whenever the pass runs, even if no single sphere was
				// flagged.
				m_meshBuffer[meshNum].UpdateVertices();
			}
			
			m_changeVertices = false;
		}
		
		//色の更新
		if (m_changeColor)
		{
			for (int i = 0; i < m_sphereCount; i++)
			{
				if (m_sphereData[i].changeColor)
				{
					index = i * ((m_divideCountH + 1) * m_divideCountV);
					for (int v = 0; v < m_divideCountV; v++)
					{
						// Each row gets one color, blended from colorUp at the first row to
						// colorDown at the last. With V=5, row 2 uses t = 2/4 = 0.5.
						Color color = Color.Lerp(m_sphereData[i].colorUp, m_sphereData[i].colorDown, (float)v / (m_divideCountV - 1)) * m_colorScale;
						
						for (int h = 0; h < m_divideCountH + 1; h++)
						{
							for (int meshNum = 0; meshNum < m_effectRenderer.Length; meshNum++)
							{
								m_meshBuffer[meshNum].colors[index] = color;
							}
							
							index++;
						}
					}
					
					//フラグも落としとく
					m_sphereData[i].changeColor = false;
				}
			}
			
			for (int meshNum = 0; meshNum < m_effectRenderer.Length; meshNum++)
			{
				m_meshBuffer[meshNum].UpdateColors();
			}
			
			m_changeColor = false;
		}
		
		//UVの設定
		if (m_changeUV)
		{
			for (int i = 0; i < m_sphereCount; i++)
			{
				if (m_sphereData[i].changeUV)
				{
					index = i * ((m_divideCountH + 1) * m_divideCountV);
					
					for (int v = 0; v < m_divideCountV; v++)
					{
						// v runs from 0 at the first row to 1 at the last, and u runs from 0 to 1
						// across the columns. Both are mapped into the sphere's UVRect, so with
						// H=8, column 4 lands halfway across calcWidth.
						float valV = (float)v / (float)(m_divideCountV - 1);
						
						for (int h = 0; h < m_divideCountH + 1; h++)
						{
							float valH = (float)h / (m_divideCountH);
							
							for (int meshNum = 0; meshNum < m_effectRenderer.Length; meshNum++)
							{
								m_meshBuffer[meshNum].UVs[index].x = m_sphereData[i].UV.calcX + valH * m_sphereData[i].UV.calcWidth;
								m_meshBuffer[meshNum].UVs[index].y = m_sphereData[i].UV.calcY + valV * m_sphereData[i].UV.calcHeight;
							}
							
							index++;
						}
					}
					
					//フラグも落としとく
					m_sphereData[i].changeUV = false;
				}
			}
			
			for (int meshNum = 0; meshNum < m_effectRenderer.Length; meshNum++)
			{
				m_meshBuffer[meshNum].UpdateUVs();
			}
			
			m_changeUV = false;
		}
	}
}
