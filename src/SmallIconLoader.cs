/*
 * Loads one asset bundle of small card icons as a set of atlases and hands them out by card.
 * LoadCastle drops any earlier load and requests a new one, IsEnd polls until the load has synced,
 * and CreateAtlas then copies the atlases into m_AtlasList. GetIcon and the admin lookups only
 * find atlases after that step. m_uHandle holds uint.MaxValue whenever nothing is loaded, and
 * GetInstance supplies one shared instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmallIconLoader{
    private Vector2 SMALL_ICON_SIZE = new Vector2(128.0f, 128.0f);

    public const int PAGE_CARD_MAX = 256;
    public const int PAGE_CARD_NUM = 1000;

    private uint m_uHandle = uint.MaxValue;
    private List<UIAtlas> m_AtlasList = new List<UIAtlas>();
    
    public static SmallIconLoader m_Instance = null;
    /// <summary>
    /// The instance is created on the first call.
    /// </summary>
    public static SmallIconLoader GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new SmallIconLoader();
        }
        return m_Instance;
    }

    public bool LoadCastle()
    {
        Release();
        loadRequest();

        // Always returns true; whether the load has finished is checked through IsEnd.
        return true;
    }

    public bool IsEnd()
    {
        if (!DynamicAssetMaker.Instance.Sync(m_uHandle))
        {
            return false;
        }
        return true;
    }

    public void CreateAtlas()
    {
        // Fills the list once per load; a filled list is left alone until Release clears it.
        if (isLoaded() && isEmptyAtlasList())
        {
            UIAtlas[] atlasList = DynamicAssetMaker.Instance.GetAtlasArray(m_uHandle);

            foreach (UIAtlas uia in atlasList)
            {
                m_AtlasList.Add(uia);
            }
        }
    }

    /// <summary>
    /// Does nothing when no load is held; otherwise frees the asset, forgets the handle and empties
    /// the list.
    /// </summary>
    public void Release()
    {
        if (isLoaded())
        {
           DynamicAssetMaker.Instance.DestroyAsset(m_uHandle);
           m_uHandle = uint.MaxValue;

           m_AtlasList.Clear();
        }
    }
    
    public UIAtlas GetIcon(CardParam.eID eID)
    {
        CardParam.Element item = CardParam.Get(eID);
        ABVersionParam.Element verItem = ABVersionParam.Get(item.m_CardTextureID);

       // Each atlas covers PAGE_CARD_NUM icon IDs, so ID 2345 maps to atlas 2. The list must
       // already hold that many atlases.
       int atlasIdx = item.m_IconTextureID / PAGE_CARD_NUM;

        if (atlasIdx >= 0)
        {
            return m_AtlasList[atlasIdx];
        }

        return null;
    }

    /// <summary>
    /// Linear scan by texture name; returns null before CreateAtlas or when no atlas matches.
    /// </summary>
    public UIAtlas GetAdminIcon()
    {
        foreach (UIAtlas atlas in m_AtlasList)
        {
            if ("card_bribetor_icon" == atlas.texture.name)
            {
                return atlas;
            }
        }
        return null;
    }

    public string GetAdminSpriteName()
    {
        if( GetAdminIcon() == null ) return null;
        // Returns the name of that atlas's first sprite.
        return GetAdminIcon().spriteList[0].name;
    }
    
    private void loadRequest()
    {
        ABVersionParam.Element abvItem = ABVersionParam.Get(ABVersionParam.eID.eABVersion_CommanderIcon);
        // The path is the SmallGeneral folder plus the bundle file name from ABVersionParam, with
        // a 128 by 128 icon size.
        m_uHandle = DynamicAssetMaker.Instance.CreateAtlas("SmallGeneral/" + abvItem.m_FileName, abvItem.m_Version, AtlasDynamicMaker.eLoadType.ABundle, clsCommonDefine.eRenderOrder.GeneralIconLow, SMALL_ICON_SIZE.x, SMALL_ICON_SIZE.y, 0, AtlasDynamicMaker.eShader.ZOff);
    }

    private bool isLoaded()
    {
        return (m_uHandle != uint.MaxValue);
    }

    private bool isEmptyAtlasList()
    {
        return (m_AtlasList.Count == 0);
    }
}
