using System.Collections.Generic;
using UnityEngine;

///<summary>
///拠点用建物のアトラス読み込みクラス
///</summary>
public class BuildingAtlasLoader
{	
	/// <summary>
	/// The first four values are loaded sheets, one per grid size. The _UI values are copies added
	/// later. eAtlasLoadEnd equals eBuilding_11_UI, so slot 4 is the 1x1 copy.
	/// </summary>
	public enum AtlasType : int
	{//アトラスタイプ
		eBuilding_11 = 0,//サイズ 1グリッド分
		eBuilding_22 = 1,//サイズ 4グリッド分
		eBuilding_33 = 2,//サイズ 9グリッド分
		eBuilding_44 = 3,//サイズ16グリッド分
		eAtlasLoadEnd = 4,
		
		//読み込み終わったら複製して使う
		eBuilding_11_UI = 4,//サイズ 1グリッド分
		eBuilding_22_UI = 5,//サイズ 4グリッド分
		eBuilding_33_UI = 6,//サイズ 9グリッド分
		eBuilding_44_UI = 7,//サイズ16グリッド分
		eMax,
	};

	private struct BuildingAtlas
	{
		public List<uint>   m_HandleList;	//リソースアセットのリスト
		public List<UIAtlas>   m_AtlasList;		// アトラスのリスト
	}

	/// <summary>
	/// Version IDs for successive sheets of one size are this far apart. The n-th sheet of a size
	/// uses base ID + n * 10.
	/// </summary>
	private const int BUILDING_ABVERSION_OFFSET = 10;
	private readonly Vector2[] ATLAS_SIZE = new Vector2[]
	{
		new Vector2(64,64),
		new Vector2(128,128),
		new Vector2(192,192),
		new Vector2(256,256),
	};
	

	private readonly ABVersionParam.eID[][] ABVERSIONPARAM = new ABVersionParam.eID[][]
	{
		new ABVersionParam.eID[]{ABVersionParam.eID.eABVersion_Building11,ABVersionParam.eID.eABVersion_nightBuilding11},
		new ABVersionParam.eID[]{ABVersionParam.eID.eABVersion_Building22,ABVersionParam.eID.eABVersion_nightBuilding22},
		new ABVersionParam.eID[]{ABVersionParam.eID.eABVersion_Building33,ABVersionParam.eID.eABVersion_nightBuilding33},
		new ABVersionParam.eID[]{ABVersionParam.eID.eABVersion_Building44,ABVersionParam.eID.eABVersion_nightBuilding44}
	};

	private List<BuildingAtlas> m_BuildingAtlas = new List<BuildingAtlas>();
	//---------------------------------------------------------------
	//インスタンスの取得
	public static BuildingAtlasLoader m_Instance = null;
	public static BuildingAtlasLoader GetInstance(){
		if(m_Instance == null) m_Instance = new BuildingAtlasLoader();
		return m_Instance;
	}
	//----------------------------------------------------
	/*
	 * 建物のアトラスを読み込む
	 * 拠点内UIの以外読み込みをしなかったアトラスは複製して使用
	*/
	public bool Load(LocalClock.eDayState eDayState)
	{
		Release();
		/*
		 * 建物のアトラスを読み込む
		*/
		for(int iCnt = 0;iCnt < 4;iCnt++)
		{
			BuildingAtlas BuildingAtlas;
			BuildingAtlas = new BuildingAtlas();
			BuildingAtlas.m_AtlasList = new List<UIAtlas>();
			BuildingAtlas.m_HandleList = new List<uint>();
			
			int MaxAtlas = 0;
			ABVersionParam.eID MinID = ABVersionParam.eID.eInvalid;
			
			//昼夜の上限数と最小を取得する
			if(eDayState == LocalClock.eDayState.eDay)
			{
				MaxAtlas = getAtlasCount(ABVERSIONPARAM[iCnt][0]);
				MinID = ABVERSIONPARAM[iCnt][0];
			}
			else
			{
				MaxAtlas = getAtlasCount(ABVERSIONPARAM[iCnt][1]);
				MinID = ABVERSIONPARAM[iCnt][1];
			}
			
			for(int i = 0;i < MaxAtlas;i++)
			{
				// The enum is stepped by the offset; getAtlasCount has already checked that each
				// ID exists.
				ABVersionParam.Element elem = ABVersionParam.Get((ABVersionParam.eID)MinID + (i * BUILDING_ABVERSION_OFFSET));
				//アトラスをランタイムで作るコール
				BuildingAtlas.m_HandleList.Add(DynamicAssetMaker.Instance.CreateAtlas(elem.m_FolderName + elem.m_FileName,elem.m_Version
        		,AtlasDynamicMaker.eLoadType.ABWithTXT,clsCommonDefine.eRenderOrder.GeneralIconLow
                                         		,ATLAS_SIZE[iCnt].x,ATLAS_SIZE[iCnt].y
                                         		,0,AtlasDynamicMaker.eShader.ZOff));
			}
			m_BuildingAtlas.Add(BuildingAtlas);
		}
		return true;
	}
	
	//---------------------------------------------------------------
	//白日の上限を教える
	private int getAtlasCount(ABVersionParam.eID id)
	{
		int Count = 0;
		ABVersionParam.eID eID = id;
		while(true)
		{
			if(ABVersionParam.Get(eID) != null)
			{
				Count++;
			}
			else
			{
				break;
			}
			eID += BUILDING_ABVERSION_OFFSET;
		}
		return Count;
	}
	
	//---------------------------------------------------------------
	//指定したサイズのアトラスを生成(ABから)
	public void CreateAtlas(int size)
	{
		int index = size-1;
		int i;
		
		BuildingAtlas BuildingAtlas;
		BuildingAtlas = new BuildingAtlas();
		BuildingAtlas.m_AtlasList = new List<UIAtlas>();
		BuildingAtlas.m_HandleList = new List<uint>();
		
		for(i = 0;i < m_BuildingAtlas[index].m_HandleList.Count;i++)
		{
			BuildingAtlas.m_HandleList.Add(m_BuildingAtlas[index].m_HandleList[i]);
			BuildingAtlas.m_AtlasList.Add(DynamicAssetMaker.Instance.GetAtlasArray(m_BuildingAtlas[index].m_HandleList[i])[0]);
		}
		
		m_BuildingAtlas[index] = BuildingAtlas;
	}
	
	//---------------------------------------------------------------
	//指定したサイズのアトラスを複製して生成
	public void CreateAtlasUI(int size)
	{
		int index = size-1;
		int i;
		
		BuildingAtlas BuildingAtlas;
		BuildingAtlas = new BuildingAtlas();
		BuildingAtlas.m_AtlasList = new List<UIAtlas>();
		BuildingAtlas.m_HandleList = new List<uint>();
		
		for(i = 0;i < m_BuildingAtlas[index].m_HandleList.Count;i++)
		{
			BuildingAtlas.m_HandleList.Add(DynamicAssetMaker.Instance.AtlasCopy(m_BuildingAtlas[index].m_HandleList[i]
                             				                            ,clsCommonDefine.eRenderOrder.BuildingBaseLow
			                                                            ,AtlasDynamicMaker.eShader.ZOff));
			
			BuildingAtlas.m_AtlasList.Add(DynamicAssetMaker.Instance.GetAtlasArray(BuildingAtlas.m_HandleList[i])[0]);
		}
		
		m_BuildingAtlas.Add(BuildingAtlas);
	}
	
	//---------------------------------------------------------------
	//アトラスの読み込み終了チェック
	public bool IsEnd()
	{
		/*
		 * 建物のアトラスが読み終わっているかどうかを返す
		*/
		int index,i;
		// Checks only the four loaded slots; copies are finished as soon as they are made.
		for(index = 0;index < 4;index++)
		{
			for(i = 0;i < m_BuildingAtlas[index].m_HandleList.Count;i++)
			{
				if(!DynamicAssetMaker.Instance.Sync(m_BuildingAtlas[index].m_HandleList[i]))
				{
					return false;
				}
			}
		}
		
		return true;
	}
	
	//---------------------------------------------------------------
	//確保したアトラスをすべて破棄する
	public void Release()
	{
		int MainCount , SubCount;
		for(MainCount = 0;MainCount < m_BuildingAtlas.Count;MainCount++)
		{
			for(SubCount = 0;SubCount < m_BuildingAtlas[MainCount].m_HandleList.Count;SubCount++)
			{//セカンダリアトラスは解放しない
				// Handles equal to uint.MaxValue are skipped.
				if(m_BuildingAtlas[MainCount].m_HandleList[SubCount] == uint.MaxValue)continue;
				DynamicAssetMaker.Instance.DestroyAsset(m_BuildingAtlas[MainCount].m_HandleList[SubCount]);
			}
		}
		m_BuildingAtlas.Clear();
	}
	
	//---------------------------------------------------------------
	//アトラスを返す
	public enum Usage
	{
		eCastle,//拠点上配置するモノが使う
		eUI,
	}
	public UIAtlas GetAtlas(BuildingParam.Element elem,Usage eUsage)
	{
		/*
		 * エレメントと使われる用途を渡せば目的のアトラスを返す
		*/
		UIAtlas Result = null;
		
		// Slots 4 to 7 are read for castle use, so CreateAtlasUI must have run for every size
		// first. A grid count other than 1, 4, 9 or 16 returns null.
		if(m_BuildingAtlas.Count != 0)
		{
			switch(elem.m_GridNum)
			{
			case 1:
				if(eUsage == Usage.eCastle)
				{
					Result = m_BuildingAtlas[(int)AtlasType.eAtlasLoadEnd].m_AtlasList[
						elem.m_TextureNum];
				}
				else if(eUsage == Usage.eUI)
				{
					Result = m_BuildingAtlas[(int)AtlasType.eBuilding_11].m_AtlasList[
						elem.m_TextureNum];
				}
				break;
			case 4:
				if(eUsage == Usage.eCastle)
				{
					Result = m_BuildingAtlas[(int)AtlasType.eBuilding_22_UI].m_AtlasList[
						elem.m_TextureNum];
				}
				else if(eUsage == Usage.eUI)
				{
					Result = m_BuildingAtlas[(int)AtlasType.eBuilding_22].m_AtlasList[
						elem.m_TextureNum];
				}
				break;
			case 9:
				if(eUsage == Usage.eCastle)
				{
					Result = m_BuildingAtlas[(int)AtlasType.eBuilding_33_UI].m_AtlasList[
						elem.m_TextureNum];	
				}
				else if(eUsage == Usage.eUI)
				{
					Result = m_BuildingAtlas[(int)AtlasType.eBuilding_33].m_AtlasList[
						elem.m_TextureNum];
				}
				break;
			case 16:
				if(eUsage == Usage.eCastle)
				{
					Result = m_BuildingAtlas[(int)AtlasType.eBuilding_44_UI].m_AtlasList[
						elem.m_TextureNum];	
				}
				else if(eUsage == Usage.eUI)
				{
					Result = m_BuildingAtlas[(int)AtlasType.eBuilding_44].m_AtlasList[
						elem.m_TextureNum];
				}
				break;
			}
		}
		return Result;
	}
	
	//---------------------------------------------------------------
	//スプライトに適切なサイズを教える
	public int GetSpriteSize(BuildingParam.Element elem)
	{
		int Result = 1;
		switch(elem.m_GridNum)
		{
		case 1:
			Result = 1;
			break;
			
		case 4:
			Result = 2;
			break;
			
		case 9:
			Result = 3;
			break;
			
		case 16:
			Result = 4;
			break;
		}
		return Result;
	}
}
