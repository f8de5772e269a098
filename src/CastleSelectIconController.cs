using UnityEngine;

/// <summary>
/// List icon for one castle. It draws the castle sprite and its shadow taken from the castle's main
/// castle building, or a default castle when there is none, plus the NEW and lock overlays.
/// UpdateData hides the whole icon when there is no data, and AfterSetUp switches the parts back on
/// for reuse. checkTutorial reports whether the last UpdateData found a real main castle.
/// </summary>
public class CastleSelectIconController : UnitEditListButtonController {
    //--------------------------------------------------------------
    // Member.
    //--------------------------------------------------------------
    public UISprite             m_SpriteBack;       // 背景画像.
    public UISprite             m_SpriteCastle;     // 城.
    public UISprite             m_SpriteShadow;     // 影.
    public UISprite             m_SpriteFrame;      // 枠画像.
    public UISprite             m_SpriteNew;        // NEW画像.
    public UISprite             m_SpriteLock;       // ロック画像.
    public Collider             m_DisableSencer;    // センサー.

    /// <summary>
    /// Cleared in AfterSetUp; nothing shown here sets it.
    /// </summary>
    private bool m_bLock = false;   // ロックしたかどうか.
    private bool m_bCheckTutorial = false;  // チュートリアル用.

    /// <summary>
    /// True only when the last UpdateData found a main castle building.
    /// </summary>
    public bool checkTutorial {
        get { return m_bCheckTutorial; }
    }

    /// <summary>
    /// Switches the background, castle, shadow, frame, state label and lock sprite back on and
    /// enables the collider, undoing hiding from an earlier use.
    /// </summary>
    public override void AfterSetUp() {
        m_bLock = false;
        m_bCheckTutorial = false;
        if (m_SpriteBack != null) m_SpriteBack.gameObject.SetActive(true);
        m_SpriteCastle.gameObject.SetActive(true);
        if (m_SpriteShadow != null) m_SpriteShadow.gameObject.SetActive(true);
        if (m_SpriteFrame != null) m_SpriteFrame.gameObject.SetActive(true);
        if (m_LabelState != null) m_LabelState.gameObject.SetActive(true);
        if (m_SpriteLock != null) m_SpriteLock.gameObject.SetActive(true);
        if (collider != null) collider.enabled = true;
    }

    public void UpdateData(CastleSelectDetailData detailData) {
        if(detailData == null) {
            // Hides the whole icon instead of drawing stale content.
            gameObject.SetActive(false);
            return;
        }

        CastleDataManager data = detailData.m_DataManager;
        if(data == null)
        {
            gameObject.SetActive(false);
            return;
        }

        // Reactivates the icon when a null update hid it earlier.
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }


        // 存在する本城を探す.
        bool isExistMainCastle = false;
        foreach (BuildingData buildingData in data.GetBuildingDataArray())
        {
            BuildingParam.Element buildingParam = BuildingParam.Get(buildingData.GetID());
	        // Only the first building whose item type is castle is used; the loop breaks after it.
	        if( buildingParam.m_Item == BuildingParam.eBuildingItem.eCastle )
            {
                // 城のアトラス情報を設定.
                m_SpriteCastle.atlas = BuildingAtlasLoader.GetInstance().GetAtlas(buildingParam, BuildingAtlasLoader.Usage.eUI);
                // The shadow is drawn from the same atlas and sprite name as the castle.
                if (m_SpriteShadow != null) m_SpriteShadow.atlas = m_SpriteCastle.atlas;

                m_SpriteCastle.gameObject.SetActive(true);
                m_SpriteCastle.spriteName = buildingParam.m_BuildingTextureID;

		        // 拡大率を調べる.
                Vector4 geometry = BuildingUtil.CalcClippedGeometry( 4, m_SpriteCastle.atlas.GetSprite(buildingParam.m_BuildingTextureID) );
                // The sprite is sized as 100 times the z and w parts of the clipped geometry, so
                // castle images of different sizes fit the same icon.
                m_SpriteCastle.cachedTransform.localScale = new Vector3(100.0f * geometry.z, 100.0f * geometry.w);

                // 影があれば影も表示する.
                if (m_SpriteShadow != null) {
                    m_SpriteShadow.gameObject.SetActive(true);
                    m_SpriteShadow.spriteName = buildingParam.m_BuildingTextureID;
                    m_SpriteShadow.cachedTransform.localScale = new Vector3(100.0f * geometry.z, 100.0f * geometry.w);
                }

                isExistMainCastle = true;
		        break;
	        }
        }
        m_bCheckTutorial = isExistMainCastle;

        // なければデフォルトを使用.
        if (!isExistMainCastle) {
            // Without a main castle the default building's image is used, and the tutorial flag
            // stays false.
            BuildingParam.Element buildingParam = BuildingParam.Get(BuildingParam.eID.eBuilding_00001_001);
            m_SpriteCastle.atlas = BuildingAtlasLoader.GetInstance().GetAtlas(buildingParam, BuildingAtlasLoader.Usage.eUI);
            if (m_SpriteShadow != null) m_SpriteShadow.atlas = m_SpriteCastle.atlas;
            m_SpriteCastle.spriteName = buildingParam.m_BuildingTextureID;
            if (m_SpriteShadow != null) m_SpriteShadow.spriteName = buildingParam.m_BuildingTextureID;

            // The scale is set only when an atlas was found; in this path the shadow's scale and
            // visibility are left as they were.
            if (m_SpriteCastle.atlas != null) {
                Vector4 geometry = BuildingUtil.CalcClippedGeometry(4, m_SpriteCastle.atlas.GetSprite(buildingParam.m_BuildingTextureID));
                m_SpriteCastle.cachedTransform.localScale = new Vector3(100.0f * geometry.z, 100.0f * geometry.w);
            }
        }

        // NEWかどうか.
        if (m_SpriteNew != null) {
            // The NEW badge follows the castle's bNewCastle flag each time the data is updated.
            m_SpriteNew.cachedGameObject.SetActive(data.bNewCastle);
        }
    }

    //--------------------------------------------------
    // ロックを設定する
    //--------------------------------------------------
    public void SetLock(bool flg) {
        // The lock color is reset to white every time the lock is shown or hidden.
        m_SpriteLock.gameObject.SetActive(flg);
        m_SpriteLock.color = Color.white;
    }
}
