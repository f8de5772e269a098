/**
	@file	EffectManager.cs
	@brief	エフェクトリソース管理クラス
*/

using UnityEngine;
using System.Collections.Generic;


 /**
 * @brief			エフェクトリソース管理クラス
 *
 */
public sealed class EffectManager : MonoBehaviour
{
	//アトラステクスチャの既定サイズ
	const int DEFAULT_ATLAS_TEXTURE_WIDTH = 512;
	const int DEFAULT_ATLAS_TEXTURE_HEIGHT = 512;

	//エフェクト描画優先順位データ
	public EffectRenderOrderSetting m_renderOrder_PRE;
	/// <summary>
	/// Each setting's renderOrder becomes the renderQueue of one row of materials in Init. PRE,
	/// ORDINARY and DEFERRED each cover a row, and SPRITE overrides the queue for every SPRITE
	/// write-mode slot in all three rows. Additive variants take renderOrder + 1, so they queue
	/// directly after their blend counterparts.
	/// </summary>
	public EffectRenderOrderSetting m_renderOrder_ORDINARY;
	public EffectRenderOrderSetting m_renderOrder_DEFERRED;
	public EffectRenderOrderSetting m_renderOrder_SPRITE;

	//テクスチャリストデータ
	[System.Serializable]
	public class TextureList
	{
		/// <summary>
		/// Init packs these into a single atlas, and each texture's name becomes its key in
		/// m_atlasUVRect. Names must therefore be unique across every TextureList, because
		/// Dictionary.Add throws on a duplicate key.
		/// </summary>
		public Texture2D[] textures;
		public int atlasPadding;
		/// <summary>
		/// When this is false the atlas is created as DXT5.
		/// </summary>
		public bool atlasUse32bit;		//テクスチャデータのビット数。つまりアルファチャンネルを使用する場合にtrue

		/// <summary>
		/// Used as the atlas size, as the maxSize passed to PackTextures (width only), and as the
		/// texel divisor for the UV inset.
		/// </summary>
		public int atlasWidth = DEFAULT_ATLAS_TEXTURE_WIDTH;
		public int atlasHeight = DEFAULT_ATLAS_TEXTURE_HEIGHT;
		/// <summary>
		/// Passed unchanged to the Texture2D constructor as its mipChain and linear arguments.
		/// </summary>
		public bool atlasUseMipmap = true;
		public bool atlasUseLinear = true;
	}

	//マネージャーはリストを複数持つことが可能
	public TextureList[] m_textureList = null;

	//コーディング補助のためにテクスチャデータリストを持つ
	private Dictionary<string, Rect> m_atlasUVRect;

	//ツール向け管理データ
	private class RendererSet
	{
		public Texture2D atlasTexture;
		/// <summary>
		/// Index order is [render order, blending mode, write mode], which is the same order
		/// GetMaterial and GetRenderer use when they cast the enums to int. Init fills
		/// first-dimension slots 0, 1 and 2 with PRE, ORDINARY and DEFERRED, second-dimension slots
		/// 0 and 1 with BLEND and ADDITIVE, and third-dimension slots 0 to 2 with ZTEST_ON,
		/// ZTEST_OFF and SPRITE.
		/// </summary>
		public Material[,,] effectMaterial;
		public EffectMeshRenderer[,,] effectRenderer;
	}
	/// <summary>
	/// Holds one entry per TextureList at the same index, and that index is the textureAtlasID used
	/// by GetMaterial, GetRenderer and GetTexture. It stays null until Init has run.
	/// </summary>
	private RendererSet[] m_rdSet;
	private Transform m_thisTransform;


	//シェーダへの参照
	public Shader m_decalBlendShader;
	public Shader m_decalAdditiveShader;
	public Shader m_effectBlendShader;
	public Shader m_effectAdditiveShader;


	//インスタンス変数
	private static EffectManager m_instance = null;
	/// <summary>
	/// Set by the first EffectManager whose Start runs, and null before that.
	/// </summary>
	public static EffectManager Instance
	{
		get { return m_instance; }
	}


	/**
	 * @brief			自身への参照を取得
	 *
	 * @param[out]	 	自分自身への参照
	 */
	private Transform GetTransform()
	{
		return m_thisTransform;
	}


	/**
	 * @brief			マテリアルの初期化
	 *
	 */
	private void Init()
	{
		//初期化前にテクスチャーリストの存在確認
		if( m_textureList == null )
		{
			// Returning here leaves m_rdSet and m_atlasUVRect null. The atlas size getters then
			// report 0, while the other lookups need a completed Init.
			return;
		}

		//自身のトランスフォームを取得
		m_thisTransform = this.gameObject.transform;

		// Both collections are rebuilt from scratch, and m_atlasUVRect is shared by all atlases,
		// so every texture name across every list lives in one lookup.
		m_rdSet = new RendererSet[m_textureList.Length];
		m_atlasUVRect = new Dictionary<string, Rect>();

		for( int i = 0; i < m_rdSet.Length; ++i )
		{
			// RGBA32 keeps full alpha; otherwise the compressed DXT5 format is used.
			TextureFormat textureFormat;
			if(m_textureList[i].atlasUse32bit)
			{
				textureFormat = TextureFormat.RGBA32;
			}
			else
			{
				textureFormat = TextureFormat.DXT5;
			}

			m_rdSet[i] = new RendererSet();
			// PackTextures below resizes this texture to fit its contents and returns one
			// normalized rect per input texture, in input order. Its final true argument makes the
			// atlas no longer readable from script.
			m_rdSet[i].atlasTexture = new Texture2D(m_textureList[i].atlasWidth, m_textureList[i].atlasHeight, textureFormat, m_textureList[i].atlasUseMipmap, m_textureList[i].atlasUseLinear);

			//テクスチャデータをのUV値を設定
			Rect[] rects = m_rdSet[i].atlasTexture.PackTextures( m_textureList[i].textures, m_textureList[i].atlasPadding, m_textureList[i].atlasWidth, true );
			// Clamp stops samples at the atlas border from wrapping around to the opposite edge.
			m_rdSet[i].atlasTexture.wrapMode = TextureWrapMode.Clamp;

			//Y値は下から算出しているので上からに書き換え
			for( int j = 0; j < rects.Length; ++j)
			{
				// Flips each rect from a bottom-left origin to a top-left one. For example, y = 0
				// and height = 0.25 becomes y = 1 - 0 - 0.25 = 0.75.
				rects[j].y = 1.0f - rects[j].y - rects[j].height;
			}

			//UVの外にいってしまうのを避けるため、縮小させる
			for( int j = 0; j < rects.Length; ++j )
			{
				// Moves each edge inward by 2 texels. For a 512 by 512 atlas, x grows by 2/512 ≈
				// 0.0039 and width shrinks by 4/512 ≈ 0.0078, so sampling stays inside the packed
				// image and does not reach its neighbours.
				rects[j].x += (2.0f / m_textureList[i].atlasWidth);
				rects[j].y += (2.0f / m_textureList[i].atlasHeight);
				rects[j].width -= (4.0f / m_textureList[i].atlasWidth);
				rects[j].height -= (4.0f / m_textureList[i].atlasHeight);
				// Pairing rects[j] with textures[j] depends on PackTextures returning rects in
				// input order. The key is the source texture's name.
				m_atlasUVRect.Add(m_textureList[i].textures[j].name, rects[j]);
			}

			// The third dimension is sized by EFFECT_WRITE_MODE.MAX, but Init assigns only slots 0
			// to 2 in it.
			m_rdSet[i].effectMaterial = new Material[3, 2, (int)EFFECT_WRITE_MODE.MAX];

			// Copies are made once per atlas, so every atlas builds its materials from the same
			// four shader references.
			Shader decal_blend		= m_decalBlendShader;
			Shader decal_additive	= m_decalAdditiveShader;

			Shader effect_blend		= m_effectBlendShader;
			Shader effect_additive	= m_effectAdditiveShader;

			// Every block follows the same pattern. The ZTEST_ON slot (index 0) uses the effect
			// shader, and the ZTEST_OFF and SPRITE slots use the decal shader. All materials
			// sample this atlas. Each block's queue comes from the row's setting, except the
			// SPRITE slot, which always uses m_renderOrder_SPRITE.
			m_rdSet[i].effectMaterial[0,0,0] = new Material( effect_blend );
			m_rdSet[i].effectMaterial[0,0,0].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[0,0,0].renderQueue = m_renderOrder_PRE.renderOrder;
			m_rdSet[i].effectMaterial[0,0,1] = new Material( decal_blend );
			m_rdSet[i].effectMaterial[0,0,1].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[0,0,1].renderQueue = m_renderOrder_PRE.renderOrder;
			m_rdSet[i].effectMaterial[0,0,2] = new Material( decal_blend );
			m_rdSet[i].effectMaterial[0,0,2].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[0,0,2].renderQueue = m_renderOrder_SPRITE.renderOrder;

			// The additive half mirrors the blend half but adds 1 to each queue. For example, a
			// PRE renderOrder of 3000 puts the blend materials at 3000 and the additive ones at
			// 3001.
			m_rdSet[i].effectMaterial[0,1,0] = new Material( effect_additive );
			m_rdSet[i].effectMaterial[0,1,0].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[0,1,0].renderQueue = m_renderOrder_PRE.renderOrder + 1;
			m_rdSet[i].effectMaterial[0,1,1] = new Material( decal_additive );
			m_rdSet[i].effectMaterial[0,1,1].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[0,1,1].renderQueue = m_renderOrder_PRE.renderOrder + 1;
			m_rdSet[i].effectMaterial[0,1,2] = new Material( decal_additive );
			m_rdSet[i].effectMaterial[0,1,2].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[0,1,2].renderQueue = m_renderOrder_SPRITE.renderOrder + 1;

			// Same layout for the ORDINARY row, with queues taken from m_renderOrder_ORDINARY.
			m_rdSet[i].effectMaterial[1,0,0] = new Material( effect_blend );
			m_rdSet[i].effectMaterial[1,0,0].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[1,0,0].renderQueue = m_renderOrder_ORDINARY.renderOrder;
			m_rdSet[i].effectMaterial[1,0,1] = new Material( decal_blend );
			m_rdSet[i].effectMaterial[1,0,1].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[1,0,1].renderQueue = m_renderOrder_ORDINARY.renderOrder;
			m_rdSet[i].effectMaterial[1,0,2] = new Material( decal_blend );
			m_rdSet[i].effectMaterial[1,0,2].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[1,0,2].renderQueue = m_renderOrder_SPRITE.renderOrder;

			m_rdSet[i].effectMaterial[1,1,0] = new Material( effect_additive );
			m_rdSet[i].effectMaterial[1,1,0].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[1,1,0].renderQueue = m_renderOrder_ORDINARY.renderOrder + 1;
			m_rdSet[i].effectMaterial[1,1,1] = new Material( decal_additive );
			m_rdSet[i].effectMaterial[1,1,1].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[1,1,1].renderQueue = m_renderOrder_ORDINARY.renderOrder + 1;
			m_rdSet[i].effectMaterial[1,1,2] = new Material( decal_additive );
			m_rdSet[i].effectMaterial[1,1,2].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[1,1,2].renderQueue = m_renderOrder_SPRITE.renderOrder + 1;

			// Same layout for the DEFERRED row, with queues taken from m_renderOrder_DEFERRED.
			m_rdSet[i].effectMaterial[2,0,0] = new Material( effect_blend );
			m_rdSet[i].effectMaterial[2,0,0].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[2,0,0].renderQueue = m_renderOrder_DEFERRED.renderOrder;
			m_rdSet[i].effectMaterial[2,0,1] = new Material( decal_blend );
			m_rdSet[i].effectMaterial[2,0,1].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[2,0,1].renderQueue = m_renderOrder_DEFERRED.renderOrder;
			m_rdSet[i].effectMaterial[2,0,2] = new Material( decal_blend );
			m_rdSet[i].effectMaterial[2,0,2].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[2,0,2].renderQueue = m_renderOrder_SPRITE.renderOrder;

			m_rdSet[i].effectMaterial[2,1,0] = new Material( effect_additive );
			m_rdSet[i].effectMaterial[2,1,0].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[2,1,0].renderQueue = m_renderOrder_DEFERRED.renderOrder + 1;
			m_rdSet[i].effectMaterial[2,1,1] = new Material( decal_additive );
			m_rdSet[i].effectMaterial[2,1,1].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[2,1,1].renderQueue = m_renderOrder_DEFERRED.renderOrder + 1;
			m_rdSet[i].effectMaterial[2,1,2] = new Material( decal_additive );
			m_rdSet[i].effectMaterial[2,1,2].mainTexture = m_rdSet[i].atlasTexture;
			m_rdSet[i].effectMaterial[2,1,2].renderQueue = m_renderOrder_SPRITE.renderOrder + 1;


			// The renderer grid has the same shape and indexing as effectMaterial, so each
			// renderer draws with the material stored at its own indices.
			m_rdSet[i].effectRenderer = new EffectMeshRenderer[3, 2, (int)EFFECT_WRITE_MODE.MAX];

			// Each renderer is created by EffectMeshBank.Instance for the enum combination that
			// matches its slot and then given that slot's material. EffectMeshBank.Instance must
			// therefore already exist when this Start runs.
			m_rdSet[i].effectRenderer[0,0,0] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.PRE, EFFECT_BLENDING_MODE.BLEND, EFFECT_WRITE_MODE.ZTEST_ON );
			m_rdSet[i].effectRenderer[0,0,0].material = m_rdSet[i].effectMaterial[0,0,0];
			m_rdSet[i].effectRenderer[0,0,1] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.PRE, EFFECT_BLENDING_MODE.BLEND, EFFECT_WRITE_MODE.ZTEST_OFF );
			m_rdSet[i].effectRenderer[0,0,1].material = m_rdSet[i].effectMaterial[0,0,1];
			m_rdSet[i].effectRenderer[0,0,2] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.PRE, EFFECT_BLENDING_MODE.BLEND, EFFECT_WRITE_MODE.SPRITE );
			m_rdSet[i].effectRenderer[0,0,2].material = m_rdSet[i].effectMaterial[0,0,2];

			m_rdSet[i].effectRenderer[0,1,0] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.PRE, EFFECT_BLENDING_MODE.ADDITIVE, EFFECT_WRITE_MODE.ZTEST_ON );
			m_rdSet[i].effectRenderer[0,1,0].material = m_rdSet[i].effectMaterial[0,1,0];
			m_rdSet[i].effectRenderer[0,1,1] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.PRE, EFFECT_BLENDING_MODE.ADDITIVE, EFFECT_WRITE_MODE.ZTEST_OFF );
			m_rdSet[i].effectRenderer[0,1,1].material = m_rdSet[i].effectMaterial[0,1,1];
			m_rdSet[i].effectRenderer[0,1,2] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.PRE, EFFECT_BLENDING_MODE.ADDITIVE, EFFECT_WRITE_MODE.SPRITE );
			m_rdSet[i].effectRenderer[0,1,2].material = m_rdSet[i].effectMaterial[0,1,2];

			m_rdSet[i].effectRenderer[1,0,0] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.ORDINARY, EFFECT_BLENDING_MODE.BLEND, EFFECT_WRITE_MODE.ZTEST_ON );
			m_rdSet[i].effectRenderer[1,0,0].material = m_rdSet[i].effectMaterial[1,0,0];
			m_rdSet[i].effectRenderer[1,0,1] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.ORDINARY, EFFECT_BLENDING_MODE.BLEND, EFFECT_WRITE_MODE.ZTEST_OFF );
			m_rdSet[i].effectRenderer[1,0,1].material = m_rdSet[i].effectMaterial[1,0,1];
			m_rdSet[i].effectRenderer[1,0,2] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.ORDINARY, EFFECT_BLENDING_MODE.BLEND, EFFECT_WRITE_MODE.SPRITE );
			m_rdSet[i].effectRenderer[1,0,2].material = m_rdSet[i].effectMaterial[1,0,2];

			m_rdSet[i].effectRenderer[1,1,0] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.ORDINARY, EFFECT_BLENDING_MODE.ADDITIVE, EFFECT_WRITE_MODE.ZTEST_ON );
			m_rdSet[i].effectRenderer[1,1,0].material = m_rdSet[i].effectMaterial[1,1,0];
			m_rdSet[i].effectRenderer[1,1,1] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.ORDINARY, EFFECT_BLENDING_MODE.ADDITIVE, EFFECT_WRITE_MODE.ZTEST_OFF );
			m_rdSet[i].effectRenderer[1,1,1].material = m_rdSet[i].effectMaterial[1,1,1];
			m_rdSet[i].effectRenderer[1,1,2] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.ORDINARY, EFFECT_BLENDING_MODE.ADDITIVE, EFFECT_WRITE_MODE.SPRITE );
			m_rdSet[i].effectRenderer[1,1,2].material = m_rdSet[i].effectMaterial[1,1,2];

			m_rdSet[i].effectRenderer[2,0,0] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.DEFERRED, EFFECT_BLENDING_MODE.BLEND, EFFECT_WRITE_MODE.ZTEST_ON );
			m_rdSet[i].effectRenderer[2,0,0].material = m_rdSet[i].effectMaterial[2,0,0];
			m_rdSet[i].effectRenderer[2,0,1] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.DEFERRED, EFFECT_BLENDING_MODE.BLEND, EFFECT_WRITE_MODE.ZTEST_OFF );
			m_rdSet[i].effectRenderer[2,0,1].material = m_rdSet[i].effectMaterial[2,0,1];
			m_rdSet[i].effectRenderer[2,0,2] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.DEFERRED, EFFECT_BLENDING_MODE.BLEND, EFFECT_WRITE_MODE.SPRITE );
			m_rdSet[i].effectRenderer[2,0,2].material = m_rdSet[i].effectMaterial[2,0,2];

			m_rdSet[i].effectRenderer[2,1,0] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.DEFERRED, EFFECT_BLENDING_MODE.ADDITIVE, EFFECT_WRITE_MODE.ZTEST_ON );
			m_rdSet[i].effectRenderer[2,1,0].material = m_rdSet[i].effectMaterial[2,1,0];
			m_rdSet[i].effectRenderer[2,1,1] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.DEFERRED, EFFECT_BLENDING_MODE.ADDITIVE, EFFECT_WRITE_MODE.ZTEST_OFF );
			m_rdSet[i].effectRenderer[2,1,1].material = m_rdSet[i].effectMaterial[2,1,1];
			m_rdSet[i].effectRenderer[2,1,2] = EffectMeshBank.Instance.Create( EFFECT_RENDER_ORDER.DEFERRED, EFFECT_BLENDING_MODE.ADDITIVE, EFFECT_WRITE_MODE.SPRITE );
			m_rdSet[i].effectRenderer[2,1,2].material = m_rdSet[i].effectMaterial[2,1,2];
		}
	}


	/**
	 * @brief			スタートメソッド
	 *
	 */
	private void Start()
	{
		// The first instance becomes the singleton, builds its atlases and materials once, and
		// survives scene loads. Any later EffectManager is removed before it can run Init.
		if(m_instance == null)
		{
			m_instance = this;
			Init();
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			// Removes the whole duplicate object at once, so only the first instance's atlases
			// stay in use.
			DestroyImmediate(this.gameObject);
		}
	}


	/**
	 * @brief			エフェクト用マテリアルを取得する
	 *
	 * @param[in]		textureAtlasID	取得対象の格納されたアトラステクスチャのID
	 * @param[in]		renderOrder		描画順
	 * @param[in]		blendingMode	ブレンドモード
	 * @param[in]		writeMode		描画のZ情報の取り扱い
	 * @param[out]	 Material描画に必要なエフェクト用マテリアル情報
	 */
	public Material GetMaterial( int textureAtlasID, EFFECT_RENDER_ORDER renderOrder, EFFECT_BLENDING_MODE blendingMode, EFFECT_WRITE_MODE writeMode )
	{
		// Each enum is checked only against its MAX value. textureAtlasID must already be a valid
		// index into m_rdSet.
		if( renderOrder >= EFFECT_RENDER_ORDER.MAX )
		{
			Debug.LogError( "EffectManager.GetMaterial :: renderOrder is RangeOver!!!!!" );
			return null;
		}
		if( blendingMode >= EFFECT_BLENDING_MODE.MAX )
		{
			Debug.LogError( "EffectManager.GetMaterial :: blendingMode is RangeOver!!!!!" );
			return null;
		}
		if( writeMode >= EFFECT_WRITE_MODE.MAX )
		{
			Debug.LogError( "EffectManager.GetMaterial :: writeMode is RangeOver!!!!!" );
			return null;
		}

		// This reads from the grid Init filled; with writeMode below MAX, the slot can still be
		// empty, which the null check below reports.
		Material material = m_rdSet[ textureAtlasID ].effectMaterial[ (int)renderOrder, (int)blendingMode, (int)writeMode ];

		if(material == null)
		{
			Debug.LogError( "EffectManager.GetMaterial :: material is null!!!!!" );
			return null;
		}

		return material;
	}

	/**
	 * @brief			エフェクト用テクスチャを取得する
	 *
	 * @param[in]		textureName			取得対象の名前
	 *
	 * @param[out] bool 該当するテクスチャの参照
	 */
	public Texture2D GetTexture( string textureName )
	{
		int dummy;
		// The out value is discarded; only the texture is wanted.
		return GetTexture( textureName, out dummy );
	}

	/**
	 * @brief			エフェクト用テクスチャを取得する
	 *
	 * @param[in]		textureName			取得対象の名前
	 * @param[out] 		textureAtrasID	格納されているアトラスの情報
	 *
	 * @param[out] bool 該当するテクスチャの参照
	 */
	public Texture2D GetTexture( string textureName, out int textureAtrasID )
	{
		// Stays -1 when no list holds a texture with this name.
		textureAtrasID = -1;

		//マネージャが管理しているアトラステクスチャを検索
		//なくても動作は可能だが、ヌルチェックが必要になるので警告
		for(int i = 0; i < m_rdSet.Length; i++)
		{
			for(int j = 0; j < m_textureList[i].textures.Length; j++)
			{
				if(m_textureList[i].textures[j].name == textureName)
				{
					textureAtrasID = i;
					return m_textureList[i].textures[j];
				}
			}
		}

		Debug.LogWarning( "EffectManager.GetTexture :: nothing same name texture in atlasTexture!!!!!" );
		return null;
	}


	/**
	 * @brief			エフェクト用レンダラーを取得する
	 *
	 * @param[in]		material		取得対象のマテリアル
	 *
	 * @param[out] エフェクト用レンダラーの参照
	 */
	public EffectMeshRenderer GetRenderer( EffectMaterial material )
	{
		// Applies the same range checks as GetMaterial, but reads the indices and the atlas ID
		// from the EffectMaterial.
		if( material.m_renderOrder >= EFFECT_RENDER_ORDER.MAX )
		{
			Debug.LogError( "EffectManager.GetRenderer :: renderOrder is RangeOver!!!!!" );
			return null;
		}
		if( material.m_blendingMode >= EFFECT_BLENDING_MODE.MAX )
		{
			Debug.LogError( "EffectManager.GetRenderer :: blendingMode is RangeOver!!!!!" );
			return null;
		}
		if( material.m_writeMode >= EFFECT_WRITE_MODE.MAX )
		{
			Debug.LogError( "EffectManager.GetRenderer :: writeMode is RangeOver!!!!!" );
			return null;
		}

		// The renderer shares indices with the material that GetMaterial would return for the same
		// values.
		EffectMeshRenderer renderer = m_rdSet[material.m_textureAtlasID].effectRenderer[ (int)material.m_renderOrder, (int)material.m_blendingMode, (int)material.m_writeMode ];

		if(renderer == null)
		{
			Debug.LogError( "EffectManager.GetRenderer :: renderer is null!!!!!" );
			return null;
		}

		return renderer;
	}


	/**
	 * @brief			エフェクト用レンダラーを取得する
	 *
	 * @param[in]		material		取得対象のマテリアル
	 *
	 * @param[out] 材質数分のレンダラーの配列
	 */
	public EffectMeshRenderer[] GetRenderer( EffectMaterial[] material )
	{
		// One result slot per input material. Any invalid or empty entry makes the whole call
		// return null, and entries already resolved are dropped.
		EffectMeshRenderer[] renderer = new EffectMeshRenderer[material.Length];

		for( int i = 0; i < material.Length; ++i )
		{
			if( material[i].m_renderOrder >= EFFECT_RENDER_ORDER.MAX )
			{
				Debug.LogError( "EffectManager.GetRenderer :: renderOrder is RangeOver!!!!!" );
				return null;
			}
			if( material[i].m_blendingMode >= EFFECT_BLENDING_MODE.MAX )
			{
				Debug.LogError( "EffectManager.GetRenderer :: blendingMode is RangeOver!!!!!" );
				return null;
			}
			if( material[i].m_writeMode >= EFFECT_WRITE_MODE.MAX )
			{
				Debug.LogError( "EffectManager.GetRenderer :: writeMode is RangeOver!!!!!" );
				return null;
			}

			renderer[i] = m_rdSet[material[i].m_textureAtlasID].effectRenderer[ (int)material[i].m_renderOrder, (int)material[i].m_blendingMode, (int)material[i].m_writeMode ];

			if( renderer[i] == null )
			{
				Debug.LogError( "EffectManager.GetRenderer :: renderer is null!!!!!" );
				return null;
			}

		}

		return renderer;
	}



	/**
	 * @brief			指定したテクスチャが格納されているかどうかのチェック
	 *
	 * @param[in]		マネージャで管理するアトラステクスチャに格納されているかチェック
	 * @param[out]		テクスチャが格納されていたらtrue、格納されていなければfalseを返す
	 */
	public bool IsContainsTexture( Texture2D texture )
	{
		// The check is by name only, so a different Texture2D with the same name counts as
		// contained.
		return m_atlasUVRect.ContainsKey( texture.name );
	}


	/**
	 * @brief			指定したテクスチャのUV値を取得
	 *
	 * @param[in]		マネージャで管理するアトラステクスチャに格納されている、指定したテクスチャに対応するUV値を返す
	 * @param[out]		矩形情報(左下を(0,0)、右上を(1,1)として算出される矩形)
	 */
	public Rect GetUVRect( Texture2D texture )
	{
		Rect uvRect;
		// The rect comes back already flipped to a top-left origin and inset by 2 texels, as Init
		// stored it.
		bool isSucceed = m_atlasUVRect.TryGetValue( texture.name , out uvRect );

		//指定した文字列のUVが取得できない場合は0,0から1,1までの矩形を返すので警告
		if(isSucceed != true)
		{
			// Falls back to the full 0..1 rect, so a caller gets a usable UV range even for an
			// unknown name.
			uvRect.x = 0.0f;
			uvRect.y = 0.0f;
			uvRect.width = 1.0f;
			uvRect.height = 1.0f;
			Debug.LogWarning( "EffectManager.GetUVRect :: nothing same name texture in atlasTexture!!!!!" );
		}

		return uvRect;
	}

	/**
	 * @brief			アトラステクスチャの個数を取得する
	 *
	 * @param[out]		アトラステクスチャの個数(未初期化の場合は0)
	 */
	public float GetAtlasTextureCount()
	{
		// Returns 0 before Init or when there was no texture list. The count comes back as a
		// float.
		if(m_rdSet == null)
		{
			return 0.0f;
		}
		return m_rdSet.Length;
	}

	/**
	 * @brief			格納されているアトラステクスチャの幅を取得する
	 *
	 * @param[in]		atlasID		対象のアトラステクスチャのID
	 * @param[out]		アトラステクスチャの幅(未初期化の場合は0)
	 */
	public float GetAtlasTextureWidth(int atlasID)
	{
		if(m_rdSet == null)
		{
			return 0.0f;
		}
		// Returns the configured atlasWidth, not the size of the texture PackTextures produced.
		// atlasID must be a valid index into m_textureList.
		return m_textureList[atlasID].atlasWidth;
	}

	/**
	 * @brief			格納されているアトラステクスチャの高さを取得する
	 *
	 * @param[in]		atlasID		対象のアトラステクスチャのID
	 * @param[out]		アトラステクスチャの高さ(未初期化の場合は0)
	 */
	public float GetAtlasTextureHeight(int atlasID)
	{
		if(m_rdSet == null)
		{
			return 0.0f;
		}
		// Like the width getter, this reports the configured atlasHeight.
		return m_textureList[atlasID].atlasHeight;
	}
}
