///<summary>
///アトラスランタイム作成者
///アトラス情報情報をランタイムで作成する
///</summary>
using System;
using UnityEngine;

/// <summary>
/// Loads atlas textures either synchronously from Resources or through a queued asset bundle
/// download, and wraps each in materials and NGUI-style UIAtlas components that are keyed by a
/// numeric ticket. Create registers an entry and returns its ticket. Asset bundle entries are
/// finished later by repeated UpdateMain calls, which handle only the head of the queue. Once an
/// entry's state is End, GetAtlasArray lazily builds its UIAtlas components, AtlasCopy clones it
/// with another render order or shader, and AtlasDestroy releases it. A per-texture reference count
/// decides when a shared texture is really unloaded.
/// </summary>
public class AtlasDynamicMaker : MonoBehaviour
{
	#region define
	/// <summary>
	/// Resource loads and single-texture bundles each produce exactly one material per entry.
	/// </summary>
	const int SINGLE_MAT_NUM = 1;
	public enum eLoadType
	{//どうやってアトラスを読み込んでくるか
		Resource,		//Resource直読み
		RSWithTXT,		//Resourceから複数テキストで作る
		ABundle,		//AssetBundle
		ABWithTXT,		//AssetBundleから複数テキストで作る
	};
	public enum eShader
	{//Shaderの種類
		ZOff,			//ZOff状態で描画
		ZOn_Normal,		//演出用
		ZOn_Red,		//演出用Red
		ZOn_Green,		//演出用Green
		ZOff_Mask,		//ZOff状態でRGBはZOffでAだけ感知しないマスク
	}
	#endregion

	#region member
	/// <summary>
	/// Host object that receives every UIAtlas component added by GetAtlasArray and AtlasCopy;
	/// AtlasDestroy destroys those components again.
	/// </summary>
	public GameObject	m_DynamicAtrasStrage;			// UIAtrasの格納場所
	/// <summary>
	/// The five template materials are copied by MakeMaterial according to eShader; the one
	/// matching a requested shader must be assigned or MakeMaterial fails.
	/// </summary>
	public Material     m_DynamicSyaderMaterialZOff;	// ZOff用
	public Material     m_DynamicSyaderMaterialZOnNormal;	// ZOn用
	public Material     m_DynamicSyaderMaterialZOnRed;	// ZOn用
	public Material     m_DynamicSyaderMaterialZOnGreen;	// ZOn用
	public Material     m_DynamicSyaderMaterialMask;	// マスク用
	public bool			m_DynamicDebug;					// テスト用
	public UnityEngine.Material[]	m_DyamicArrayMaterial;
	public Texture2D[]  m_DynamicArrayTexture;
	bool m_bErrorDisp;

	/// <summary>
	/// Last ticket handed out; tickets are pre-incremented, so with the default the first ticket is
	/// 101, and 0 is left free to signal failure.
	/// </summary>
	uint mTicketNum = 100;//Default
	
	/// <summary>
	/// Per-ticket record of how the atlas is loaded, its grid cell size, render order, materials,
	/// built atlases and load state.
	/// </summary>
	class clsAtlasInfo
	{
		public string mMatName = string.Empty;
		public string mFilePath = string.Empty;
		public eShader mShader;
		public int mAssetVersion;
		public Vector2 mSize = Vector2.zero;
		public int mRenderOrder;
		public Material[] mMaterials;
		public int mPadding;
		public eLoadType mLoadType = eLoadType.ABundle;

		public DynamicAssetMaker.eLoadState mState;
		public UIAtlas[] mAtlases;
		public TextAsset mAtlasGeometory;
	};
	/// <summary>
	/// FIFO of tickets waiting for an asset bundle download; UpdateMain works only on element 0.
	/// </summary>
	System.Collections.Generic.List<uint> mLoadTicket = new System.Collections.Generic.List<uint>();
	System.Collections.Generic.Dictionary<UInt32, clsAtlasInfo> mAtlasDic = new System.Collections.Generic.Dictionary<UInt32, clsAtlasInfo>();
	/// <summary>
	/// Ticket to CommonAssetBundle download handle, present only while a download is in flight.
	/// </summary>
	System.Collections.Generic.Dictionary<UInt32, UInt32> mHandleDic = new System.Collections.Generic.Dictionary<UInt32, UInt32>();
	/// <summary>
	/// Texture file name to ticket, so a second Create for the same name returns the existing
	/// ticket instead of loading again.
	/// </summary>
	System.Collections.Generic.Dictionary<string, UInt32> mNameTicketDic = new System.Collections.Generic.Dictionary<string, UInt32>();
	/// <summary>
	/// Number of live entries using each texture; an unload happens only when this drops to zero.
	/// </summary>
	System.Collections.Generic.Dictionary<Texture2D, UInt32> mTexRefDic = new System.Collections.Generic.Dictionary<Texture2D, uint>();
	#endregion

	#region singleton
	static AtlasDynamicMaker mInstance = null;
	public static AtlasDynamicMaker Instance
	{
		get { return mInstance; }
	}
	void Awake()
	{
		// The first instance to wake becomes the singleton, and later instances never replace it.
		if(mInstance == null)
			mInstance = this;
	}
	#endregion
	#region property

	public uint TicketNum
	{
		get
		{
			return mTicketNum;
		}
		// Lowering this is tolerated, because Create and AtlasCopy skip numbers already in
		// mAtlasDic.
		set
		{
			mTicketNum = value;
		}
	}
	#endregion

	#region pulbic
	/// <summary>
	/// Same as the padded overload with zero padding between grid cells.
	/// </summary>
	public UInt32 Create(string filePath, int version, eLoadType loadType, clsCommonDefine.eRenderOrder order, float width, float height, eShader shader)
	{
		return Create(filePath, version, loadType, order, width, height, 0, shader);
	}
	public UInt32 Create(string filePath, int version, eLoadType loadType, clsCommonDefine.eRenderOrder order, float width, float height, int padding, eShader shader)
	{
		// Only the file name is used as the key, so "a/atlas" and "b/atlas" share one ticket.
		string textureName = System.IO.Path.GetFileName(filePath);
		
		//既に作られてるMaterialを指定しているかチェック
		if(mNameTicketDic.ContainsKey(textureName) == true)
		{
			return mNameTicketDic[textureName];
		}
		// Advance past any ticket still in use, for example after TicketNum was set back.
		mTicketNum ++;
		while(mAtlasDic.ContainsKey(mTicketNum) == true)
			mTicketNum ++;
		mNameTicketDic[textureName] = mTicketNum;

		clsAtlasInfo mAtlasInfo = new clsAtlasInfo();
		mAtlasInfo.mMatName = textureName;
		mAtlasInfo.mAssetVersion = version;
		mAtlasInfo.mRenderOrder = (int)order;
		mAtlasInfo.mSize.x = width;
		mAtlasInfo.mSize.y = height;
		mAtlasInfo.mPadding = padding;
		mAtlasInfo.mShader = shader;
		mAtlasInfo.mLoadType = loadType;
		
		// Resource loads finish immediately: the entry is marked End and never enters the download
		// queue.
		if(loadType == eLoadType.Resource || loadType == eLoadType.RSWithTXT)
		{
			Texture2D texAtlas = Resources.Load(filePath, typeof(Texture2D)) as Texture2D;
			if(texAtlas == null)
			{
				Debug.LogError("Not Found Resource Texture");
				return 0;
			}
			//Material生成
			mAtlasInfo.mMaterials = new Material[SINGLE_MAT_NUM];
			mAtlasInfo.mMaterials[0] = MakeMaterial(texAtlas, textureName, mAtlasInfo.mRenderOrder, mAtlasInfo.mShader);

			// 読み込み終了
			mAtlasInfo.mState = DynamicAssetMaker.eLoadState.End;

			//ジオメトリの読み込み
			if(loadType == eLoadType.RSWithTXT)//座標があるならジオメトリを探しに行く
			{
				// The geometry text is loaded from the same path as the texture and is later
				// parsed by AtlasDataLoader in GetAtlasArray.
				TextAsset ast = (TextAsset)Resources.Load(filePath, typeof(TextAsset));
				mAtlasInfo.mAtlasGeometory = ast;
			}

			//生成したので作られている数をAdd
			TextureRef(texAtlas, mAtlasInfo.mAtlasGeometory, true);

		}
		else if(loadType == eLoadType.ABundle
		   || loadType == eLoadType.ABWithTXT)
		{//AssetBundle
			// Bundle entries stay in Load until UpdateMain reaches them at the head of the queue.
			mAtlasInfo.mState = DynamicAssetMaker.eLoadState.Load;
			mLoadTicket.Add(mTicketNum);	// ロードの流れがシーケンシャルなのでListに格納していく

			//ロード
			mAtlasInfo.mFilePath = ABInfo.ASSETSERVER_URL+"AssetBundles_Android/" + filePath + ".mrabi";
		}

		// Registered for both load types, so Sync and GetState can be polled right away.
		mAtlasDic[mTicketNum] = mAtlasInfo;
		
		return mTicketNum;
	}
	
	/// <summary>
	/// True once the entry is End; an unknown ticket logs an error and yields false.
	/// </summary>
	public bool Sync(UInt32 ticket)
	{
		if(mAtlasDic.ContainsKey(ticket) == false)
		{
			Debug.LogError("Atlas Sync Not Ticket");
			return false;
		}
		return (mAtlasDic[ticket].mState == DynamicAssetMaker.eLoadState.End);
	}
	
	/// <summary>
	/// Requires a loaded entry, because the atlas count is taken from mMaterials. The result is
	/// cached in mAtlases, so later calls return the same components.
	/// </summary>
	public UIAtlas[] GetAtlasArray(UInt32 ticket)
	{
		if(mAtlasDic.ContainsKey(ticket) == false)
		{
			Debug.LogError("Dont Search Atlas");
			return null;
		}
		if(mAtlasDic[ticket].mAtlases != null)//すでに生成済みならそれを返す
			return mAtlasDic[ticket].mAtlases;

		mAtlasDic[ticket].mAtlases = new UIAtlas[mAtlasDic[ticket].mMaterials.Length];

		// Text-backed atlases take their sprite rectangles from the geometry file instead of a
		// uniform grid.
		if(mAtlasDic[ticket].mLoadType == eLoadType.RSWithTXT || mAtlasDic[ticket].mLoadType == eLoadType.ABWithTXT)
		{
			//1テクスチャにつき一アトラスなので
			mAtlasDic[ticket].mAtlases[0] = m_DynamicAtrasStrage.AddComponent<UIAtlas>();
			mAtlasDic[ticket].mAtlases[0].spriteMaterial = mAtlasDic[ticket].mMaterials[0];
			AtlasDataLoader.LoadSpriteData(mAtlasDic[ticket].mAtlases[0], mAtlasDic[ticket].mAtlasGeometory);
		}
		else
		{
			//アトラステキストから座標生成
			for(int n=0;n<mAtlasDic[ticket].mAtlases.Length;n++)
			{
				// A width or height of zero or less means one cell covers the whole texture. The
				// value is written back to mSize, so later materials reuse the first material's
				// size.
				mAtlasDic[ticket].mSize.x = (mAtlasDic[ticket].mSize.x <= 0)? mAtlasDic[ticket].mMaterials[n].mainTexture.width : mAtlasDic[ticket].mSize.x;
				mAtlasDic[ticket].mSize.y = (mAtlasDic[ticket].mSize.y <= 0)? mAtlasDic[ticket].mMaterials[n].mainTexture.height : mAtlasDic[ticket].mSize.y;
				// Cells per row, truncated. For a 256-wide texture with 64-wide cells and no
				// padding this is 4; with padding 2 it is 256/66 = 3.
				int mNumX = (int)(mAtlasDic[ticket].mMaterials[n].mainTexture.width / (mAtlasDic[ticket].mSize.x + mAtlasDic[ticket].mPadding));
				int mNumY = (int)(mAtlasDic[ticket].mMaterials[n].mainTexture.height / (mAtlasDic[ticket].mSize.y + mAtlasDic[ticket].mPadding));
				int mSplitNum = mNumX*mNumY;

				System.Collections.Generic.List<UIAtlas.Sprite> spriteList = new System.Collections.Generic.List<UIAtlas.Sprite>();
				for(int c = 0 ; c < mSplitNum ; c ++)
				{
					UIAtlas.Sprite newSprite = new UIAtlas.Sprite();
					
					// Names continue across materials: with 16 cells per texture, cell 3 of
					// material 1 gets suffix 0019.
					newSprite.name = mAtlasDic[ticket].mMaterials[n].name + string.Format("{0:D4}", ((mSplitNum*n)+c));

					// Row-major layout from the top-left. With 4 columns and 64x64 cells, cell 5
					// sits at x = 64, y = 64.
					newSprite.outer = new Rect(
									(c%mNumX) *  (mAtlasDic[ticket].mSize.x + mAtlasDic[ticket].mPadding),
			                        (c / mNumX) * (mAtlasDic[ticket].mSize.y + mAtlasDic[ticket].mPadding),
			                        mAtlasDic[ticket].mSize.x,
			                        mAtlasDic[ticket].mSize.y);
					newSprite.inner = newSprite.outer;
					spriteList.Add(newSprite);
				}
				mAtlasDic[ticket].mAtlases[n] = m_DynamicAtrasStrage.AddComponent<UIAtlas>();

				mAtlasDic[ticket].mAtlases[n].spriteMaterial = mAtlasDic[ticket].mMaterials[n];
				mAtlasDic[ticket].mAtlases[n].spriteList = spriteList;
			}
		}
		return mAtlasDic[ticket].mAtlases;
	}
	
	/// <summary>
	/// Copies the atlas with ZOff, which AtlasCopy treats as keeping the source's shader.
	/// </summary>
	public UInt32 AtlasCopy(UInt32 ticket, clsCommonDefine.eRenderOrder order)
	{
		return AtlasCopy(ticket, order, eShader.ZOff);
	}
	/// <summary>
	/// The source must be End and its atlases must already have been built by GetAtlasArray,
	/// because their sprite lists are shared by the copy. The copy gets a new ticket but is not
	/// added to mNameTicketDic.
	/// </summary>
	public UInt32 AtlasCopy(UInt32 ticket, clsCommonDefine.eRenderOrder order, eShader shader)
	{
		if(mAtlasDic.ContainsKey(ticket) == false)
		{
			Debug.LogError("Dont Search Atlas");
			return 0;
		}
		if(mAtlasDic[ticket].mState != DynamicAssetMaker.eLoadState.End)
		{
			Debug.LogError("Dont Load End");
			return 0;
		}

		mTicketNum++;
		while(mAtlasDic.ContainsKey(mTicketNum) == true)
			mTicketNum ++;

		clsAtlasInfo atlasClone = new clsAtlasInfo();
		atlasClone.mRenderOrder = (int)order;
		atlasClone.mMatName = mAtlasDic[ticket].mMatName;
		atlasClone.mFilePath = mAtlasDic[ticket].mFilePath;
		atlasClone.mSize = mAtlasDic[ticket].mSize;
		atlasClone.mState = mAtlasDic[ticket].mState;
		atlasClone.mAssetVersion = mAtlasDic[ticket].mAssetVersion;
		atlasClone.mShader = mAtlasDic[ticket].mShader;
		atlasClone.mLoadType = mAtlasDic[ticket].mLoadType;
		atlasClone.mAtlasGeometory = mAtlasDic[ticket].mAtlasGeometory;

		// ZOff doubles as "no override", so a copy cannot switch a non-ZOff source back to ZOff.
		if(shader != eShader.ZOff)
		{
			atlasClone.mShader = shader;
		}

		atlasClone.mMaterials = new Material[mAtlasDic[ticket].mMaterials.Length];
		for(int m = 0 ; m < mAtlasDic[ticket].mMaterials.Length ; m ++)
		{
			// Each copy gets its own material over the same texture, so the texture's reference
			// count rises once per material.
			atlasClone.mMaterials[m] = MakeMaterial((Texture2D)mAtlasDic[ticket].mMaterials[m].mainTexture, mAtlasDic[ticket].mMaterials[m].name, atlasClone.mRenderOrder, atlasClone.mShader);
			TextureRef((Texture2D)mAtlasDic[ticket].mMaterials[m].mainTexture, mAtlasDic[ticket].mAtlasGeometory, true);
		}
		
		atlasClone.mAtlases = new UIAtlas[atlasClone.mMaterials.Length];
		for(int m =0 ; m < atlasClone.mAtlases.Length ; m ++)
		{
			atlasClone.mAtlases[m] = m_DynamicAtrasStrage.AddComponent<UIAtlas>();
			atlasClone.mAtlases[m].spriteMaterial = atlasClone.mMaterials[m];
			// The sprite list object is shared with the source atlas rather than rebuilt.
			atlasClone.mAtlases[m].spriteList = mAtlasDic[ticket].mAtlases[m].spriteList;
		}
		
		mAtlasDic[mTicketNum] = atlasClone;
		return mTicketNum;
	}
	
	/// <summary>
	/// Only End entries can be destroyed; a queued or downloading entry is rejected with an error
	/// log.
	/// </summary>
	public void AtlasDestroy(UInt32 ticket)
	{
		if(mAtlasDic.ContainsKey(ticket) == false)
		{
			Debug.LogError("Dont Search Atlas");
			return;
		}
		if(mAtlasDic[ticket].mState != DynamicAssetMaker.eLoadState.End)
		{
			Debug.LogError("Dont Load End");
			return;
		}

		// Resource atlases have their material and sprite list detached before their components
		// are destroyed.
		if(mAtlasDic[ticket].mLoadType == eLoadType.Resource)
		{
			if(mAtlasDic[ticket].mAtlases != null)
			{
				for(int n=0 ; n < mAtlasDic[ticket].mAtlases.Length ; n ++)
				{
					mAtlasDic[ticket].mAtlases[n].spriteMaterial = null;
					mAtlasDic[ticket].mAtlases[n].spriteList = null;
				}
			}
		}

		//作っていたのならDelete
		if(mAtlasDic[ticket].mAtlases != null)
		{
			for(int n=0;n<mAtlasDic[ticket].mAtlases.Length;n++)
			{
				GameObject.Destroy(mAtlasDic[ticket].mAtlases[n]);
				mAtlasDic[ticket].mAtlases[n] = null;
			}
		}

		if(mAtlasDic[ticket].mMaterials != null)//mMaterials阿が呼ばれたならTexture2D)mAtlasDic[ticket].mMaterials.mainTextureも作っているはず
		{
			for(int l=0 ; l < mAtlasDic[ticket].mMaterials.Length ; l ++)
			{
				// Only the last reference unloads the texture and geometry. For example, after
				// Create and one AtlasCopy the count is 2, so the first destroy only drops it to
				// 1.
				if(TextureRef((Texture2D)mAtlasDic[ticket].mMaterials[l].mainTexture, mAtlasDic[ticket].mAtlasGeometory, false) == true)
				{
					Resources.UnloadAsset(mAtlasDic[ticket].mMaterials[l].mainTexture);
					if(mAtlasDic[ticket].mLoadType == eLoadType.Resource)
					{
						Debug.Log ("============ mAtlasDic["+ticket+"].mMaterials[0].mainTexture:"+mAtlasDic[ticket].mMaterials[l].mainTexture+" Set Null ============");
						mAtlasDic[ticket].mMaterials[l].mainTexture = null;
					}
					if(mAtlasDic[ticket].mAtlasGeometory != null)
					{
						Resources.UnloadAsset(mAtlasDic[ticket].mAtlasGeometory);
						mAtlasDic[ticket].mAtlasGeometory = null;
					}
				}
			}
		}
		
		//別のAtlasから参照されているかチェックして被りなしならDicから削除
		bool bRemove = true;
		// If another entry, such as a copy, still uses this name, the name lookup is moved to that
		// ticket so that Create keeps finding a live entry.
		string mMatName = mAtlasDic[ticket].mMatName;
		foreach(UInt32 key in mAtlasDic.Keys)
		{
			if(key == ticket)continue;
			if(mAtlasDic[key].mMatName == mMatName)
			{
				bRemove = false;
				mNameTicketDic[mMatName] = key;
			}
		}
		if(bRemove == true)
			mNameTicketDic.Remove(mAtlasDic[ticket].mMatName);
		
		mAtlasDic.Remove(ticket);
	}
	#endregion

	#region private

	/// <summary>
	/// Copies the template material chosen by shader, then points it at tex; the render queue is
	/// set to the order, so a larger value draws later.
	/// </summary>
	Material MakeMaterial(Texture2D tex, string name, int order, eShader shader)
	{
		//Material生成
		Material mat = null;
		switch(shader)
		{
		case eShader.ZOff: mat = new Material(m_DynamicSyaderMaterialZOff); break;
		case eShader.ZOn_Normal: mat = new Material(m_DynamicSyaderMaterialZOnNormal); break;
		case eShader.ZOn_Red: mat = new Material(m_DynamicSyaderMaterialZOnRed); break;
		case eShader.ZOn_Green: mat = new Material(m_DynamicSyaderMaterialZOnGreen); break;
		case eShader.ZOff_Mask: mat = new Material(m_DynamicSyaderMaterialMask); break;
		}
		
		mat.mainTexture = tex;
		mat.name = name;
		mat.color = Color.white;
		mat.renderQueue = order;
		return mat;
	}
	/// <summary>
	/// Adds or removes one reference to tex. It returns true only when a removal brings the count
	/// to zero, and a removal for an unknown texture logs an error and returns false.
	/// </summary>
	bool TextureRef(Texture2D tex, TextAsset geo, bool plus)
	{
		if(tex == null)
		{
			Debug.LogError("Texture Null");
			return false;
		}
		if(plus == true)
		{
			if(mTexRefDic.ContainsKey(tex) == false)
				mTexRefDic[tex] = 1;
			else
				mTexRefDic[tex] ++;
		}
		else
		{
			if(mTexRefDic.ContainsKey(tex) == false)
			{
				Debug.LogError("Tex Ref Minus!!");
				return false;
			}
			mTexRefDic[tex] --;
			if(mTexRefDic[tex] <= 0)
			{
				mTexRefDic.Remove(tex);
				return true;
			}
		}
		return false;
	}

	void Update()
	{

	}
	
	/// <summary>
	/// 読み込み処理
	/// trueの場合ダウンロードエラー
	/// </summary>
	/// <returns></returns>
	public bool UpdateMain()
	{
		if(mLoadTicket.Count > 0)
		{
			// A Load (or lower) state means no request has been sent yet; Wait marks it as sent so
			// the next call polls it instead of requesting it again.
			if(mAtlasDic[mLoadTicket[0]].mState <= DynamicAssetMaker.eLoadState.Load)
			{//Loadの指示を出す
				mAtlasDic[mLoadTicket[0]].mState = DynamicAssetMaker.eLoadState.Wait;
				mHandleDic[mLoadTicket[0]] = CommonAssetBundle.Instance.mDownLoad(mAtlasDic[mLoadTicket[0]].mFilePath, mAtlasDic[mLoadTicket[0]].mAssetVersion);
			}
			else if(mHandleDic.ContainsKey(mLoadTicket[0]) == true && CommonAssetBundle.Instance.mGetDownLoadState(mHandleDic[mLoadTicket[0]]) == CommonAssetBundle.eDownLoadState.end)
			{
				UnityEngine.AssetBundle tmpAssetBundle = CommonAssetBundle.Instance.mGetAssetBundle(mHandleDic[mLoadTicket[0]]);
				// A bundle with a main asset is read as a single texture named after the material.
				if(tmpAssetBundle.mainAsset != null)
				{
					Texture2D texAtlas = (Texture2D)tmpAssetBundle.Load(mAtlasDic[mLoadTicket[0]].mMatName) ;

					//Material生成
					mAtlasDic[mLoadTicket[0]].mMaterials = new Material[SINGLE_MAT_NUM];
					mAtlasDic[mLoadTicket[0]].mMaterials[0] = MakeMaterial(texAtlas, mAtlasDic[mLoadTicket[0]].mMatName, mAtlasDic[mLoadTicket[0]].mRenderOrder, mAtlasDic[mLoadTicket[0]].mShader);

					//生成したので作られている数をAdd
					TextureRef(texAtlas, mAtlasDic[mLoadTicket[0]].mAtlasGeometory, true);
				}
				else if(mAtlasDic[mLoadTicket[0]].mLoadType == eLoadType.ABWithTXT)
				{
					// A text-backed bundle holds a texture and a text asset under the same name,
					// which are told apart by type.
					Texture2D texAtlas = (Texture2D)tmpAssetBundle.Load(mAtlasDic[mLoadTicket[0]].mMatName, typeof(Texture2D)) ;
					TextAsset assetGeo = (TextAsset)tmpAssetBundle.Load(mAtlasDic[mLoadTicket[0]].mMatName, typeof(TextAsset));

					//Material生成
					mAtlasDic[mLoadTicket[0]].mMaterials = new Material[SINGLE_MAT_NUM];
					mAtlasDic[mLoadTicket[0]].mMaterials[0] = MakeMaterial(texAtlas, mAtlasDic[mLoadTicket[0]].mMatName, mAtlasDic[mLoadTicket[0]].mRenderOrder, mAtlasDic[mLoadTicket[0]].mShader);
					mAtlasDic[mLoadTicket[0]].mAtlasGeometory = assetGeo;

					//生成したので作られている数をAdd
					TextureRef(texAtlas, assetGeo, true);
				}
				else
				{

					//Objectで読んだテクスチャはAssetBatchの近くにUIAtlasとしてプレハブ化されてる場合がある
					
					//テクスチャを取ってくる
					UnityEngine.Object[] tmpTexList = tmpAssetBundle.LoadAll();
					mAtlasDic[mLoadTicket[0]].mMaterials = new Material[tmpTexList.Length];//メモリ上にあるテクスチャ数
					for(int c = 0 ; c < tmpTexList.Length ; c ++)
					{
						mAtlasDic[mLoadTicket[0]].mMaterials[c] = MakeMaterial((Texture2D)tmpTexList[c], mAtlasDic[mLoadTicket[0]].mMatName + string.Format("_{0:D2}", c), mAtlasDic[mLoadTicket[0]].mRenderOrder, mAtlasDic[mLoadTicket[0]].mShader);
						
						//生成したので作られている数をAdd
						TextureRef((Texture2D)tmpTexList[c], null, true);
					}
				}

				//Ticket番号初期化
				CommonAssetBundle.Instance.mLoadEnd(mHandleDic[mLoadTicket[0]]);
				mHandleDic.Remove(mLoadTicket[0]);

				// 読み込み終了
				mAtlasDic[mLoadTicket[0]].mState = DynamicAssetMaker.eLoadState.End;
				mLoadTicket.Remove(mLoadTicket[0]);
			}
			else if(mHandleDic.ContainsKey(mLoadTicket[0]) == true && CommonAssetBundle.Instance.mGetDownLoadState(mHandleDic[mLoadTicket[0]]) == CommonAssetBundle.eDownLoadState.error)
			{
				// The head ticket is left queued and in Wait, so later calls keep returning true
				// for the same failure.
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Applies only while the ticket is still queued, and it changes the state of the entry at the
	/// head of the queue.
	/// </summary>
	public void InitState(UInt32 ticket)
	{
		if(mLoadTicket.Contains(ticket) == true)
			mAtlasDic[mLoadTicket[0]].mState = DynamicAssetMaker.eLoadState.Idle;
	}
	public DynamicAssetMaker.eLoadState GetState(uint ticket)
	{//State状態は共通
		
		// Tickets that are not queued, including unknown ones, count as finished; queued tickets
		// report the head entry's state.
		if(mLoadTicket.Contains(ticket) == false)//指定したチケットが待機中リストに入っていない場合
		{//読み込み終了を返す
			return DynamicAssetMaker.eLoadState.End;
		}
		//読み込み状態を返す
		return mAtlasDic[mLoadTicket[0]].mState;
	}
	
	public uint GetCommonAssetBundleTicket(UInt32 ticket)
	{
		// 0xffffffff means no download is currently in flight for this ticket.
		if(mHandleDic.ContainsKey(ticket) == false)
			return 0xffffffff;
		return mHandleDic[ticket];
	}
	#endregion

}
