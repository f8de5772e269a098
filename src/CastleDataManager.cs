/*
 * Holds one castle's state: its list of BuildingData plus stored kome and zeni, name, background,
 * effect and lord ID. The same state can be loaded from a Base64 binary blob, a
 * CastleDataStructure or JSON. It can be written back out as JSON, Base64 binary or a TownData
 * record. The binary and JSON forms are written and read field by field, so their layouts must
 * stay in step with BuildingData's own Import, Export and GetDataRaw. The building list is the
 * single owner of the castle's buildings; other code changes it through AddBuilding,
 * RemoveBuilding and ClearBuilding, or directly through GetBuildingList.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class CastleDataManager
{
    //------------------------------------------------------------------
    // Property.
    //------------------------------------------------------------------
    private List<BuildingData> m_BuildingList;

    /// <summary>
    /// Stored rice held by the castle, saved and loaded with the building data.
    /// </summary>
    public long kome { get; set; } // 領地で作られた兵糧(合戦で獲得する)
    /// <summary>
    /// Stored coin held by the castle, saved and loaded alongside kome.
    /// </summary>
    public long zeni { get; set; } // 領地で作られた銭(軍資金で使われて、城からは消える)

    public string name { get; set; }

    public BGParam.eID bgID { get; set; } // 背景ID.
    public CastleEffectParam.eID effectID { get; set; } // エフェクトID

    /// <summary>
    /// Card manage ID of the castle's lord; CastleDispController looks the lord card up with it,
    /// and 0 stands for no lord, as the constructor notes.
    /// </summary>
    public int loadManageID { get; set; } // 城主ID.

    /// <summary>
    /// Drives the NEW badge in CastleSelectIconController.
    /// </summary>
    public bool bNewCastle { get; set; } // 新しい城かどうか.

    public CastleDataManager()
    {
        m_BuildingList = new List<BuildingData>();
        // Placeholder name; Initialize and both Import paths may replace it with the player's
        // name.
        name = "しろくろ";
        bgID = BGParam.eID.eBG_00000_001;
        effectID = CastleEffectParam.eID.eInvalid;
        loadManageID = 0; // 0は「所属なし」.
        bNewCastle = false;
    }

    //------------------------------------------------------------------
    //! @brief 領地を初期化する.
    //------------------------------------------------------------------
    public void Initialize()
    {
        // Loads a fixed built-in layout for a fresh castle through the same binary path used for
        // saved castles, which also sets kome, zeni, bgID and effectID.
        ImportBinary("GwAAAOkDAAANDQMAAgAAAIDNzfwAQQ0DAAoKAwACAAAAgAAAAIApEQMACg4DAAIAAACAAAAAgNGmJAANDAIBAsvA/ADTx/wAcbYkAAwMAgUCzcD8ANXH/ADpoiQADA0DAALRwPwA2cf8AOmiJAAMDgMAAtLA/ADax/wA6aIkAAwPAwAC08D8ANvH/ADpoiQADBADAALTwPwA28f8AKGuJAAMEQIDAt/A/ADnx/wA0aYkAA0RAgEC4sD8AOrH/ADRpiQADhECAQLiwPwA6sf8ANGmJAAPEQIBAuPA/ADrx/wA0aYkABARAgEC48D8AOvH/ACJsiQAERECBALkwPwA7Mf8AOmiJAAREAMAAubA/ADux/wA6aIkABEPAwAC58D8AO/H/ADpoiQAEQ4DAALnwPwA78f8AOmiJAARDQMAAujA/ADwx/wAuaokABEMAgIC6cD8APHH/ADRpiQAEAwCAQLswPwA9Mf8ANGmJAAPDAIBAuzA/AD0x/wAcS0mAA4MAgECu8D8AMPH/ACplSEADgsDAALHwPwAz8f8AKmVIQAOCgMAAsfA/ADPx/wAqZUhAA4JAwACysD8ANLH/ACplSEADggDAALMwPwA1Mf8AAAAAAAAAAAAAAAAAAAAAAABAAAAvVEAAHRAAAA=");

        // GetBuildingDataArray copies the list into a new array, but the elements are the same
        // BuildingData objects, so the timers set below change the stored buildings.
        BuildingData[] buildingArray = GetBuildingDataArray();
        foreach (BuildingData buildingData in buildingArray) {
            // 生産タイマー.
            BuildingParam.Element buildingParam = BuildingParam.Get(buildingData.GetID());
            // Only buildings that yield rice or coin get a production timer; decorations and other
            // buildings keep whatever the import left.
            if (buildingParam.m_Meal > 0 || buildingParam.m_Commerce > 0) {
                // The first harvest is due one production period from now; for example, an
                // m_ProductTime of 600 seconds makes it due ten minutes after Initialize runs.
                buildingData.NextProductTime = LocalClock.now.AddSeconds(buildingParam.m_ProductTime);
            }
        }

        // A freshly initialized castle is named after the player and flagged as new.
        name = UserDataManager.Instance.GetPlayerDataManager().name;
        bNewCastle = true;
    }

    public void Import(IList<BuildingData> data) {
        // Copies the incoming elements into a new list, so later changes to the caller's list do
        // not affect this castle.
        m_BuildingList = new List<BuildingData>(data);
    }

    public void ImportBinary(string data)
    {
        byte[] byteArray = Convert.FromBase64String(data);
        using (MemoryStream memoryStream = new MemoryStream(byteArray))
        {
            // The Unicode encoding only affects strings that BuildingData.Import reads; the
            // numbers here are read as little-endian binary.
            BinaryReader reader = new BinaryReader(memoryStream, System.Text.Encoding.Unicode);
            
            // Replaces the whole building list, so buildings present before the import are
            // dropped.
            m_BuildingList = new List<BuildingData>();
            // Read order must match the order ExportBinary writes: building count, each building,
            // kome, zeni, background ID, then effect ID.
            int datasCount = reader.ReadInt32();
            for (int cnt = 0; cnt < datasCount; cnt++)
            {
                BuildingData work = new BuildingData();
                // Each building consumes its own bytes from the shared reader, so the reads after
                // the loop depend on BuildingData.Import reading exactly what BuildingData.Export
                // wrote.
                work.Import(reader);

                m_BuildingList.Add(work);
            }

            kome = reader.ReadInt64();
            zeni = reader.ReadInt64();
            // The stored int is cast to the enum without checking that it is a defined value.
            bgID = (BGParam.eID)reader.ReadInt32();
            effectID = (CastleEffectParam.eID)reader.ReadInt32();
        }
    }

    public void Import(CastleDataStructure data)
    {
        m_BuildingList = new List<BuildingData>();
        foreach (BuildingDataStructure dataStructure in data.m_BuildingList) {
            m_BuildingList.Add(new BuildingData(dataStructure));
        }
        zeni = data.zeni;
        kome = data.kome;
        name = data.name;
        // A saved castle with no name takes the player's current name.
        if (String.IsNullOrEmpty(name)) name = UserDataManager.Instance.GetPlayerDataManager().name;
        bgID = (BGParam.eID)data.m_BGID;
        effectID = (CastleEffectParam.eID)data.m_EffectID;
        bNewCastle = data.m_bNewCastle;
        // Unlike the binary path, this form also restores the new-castle flag and the lord ID.
        loadManageID = data.m_LordManageID;
    }

    public void ImportJson(string json)
    {
        // Any JSON that cannot be mapped to CastleDataStructure fails here, before any field of
        // this object is changed.
        CastleDataStructure castle = JsonMapper.ToObject<CastleDataStructure>(json);
        Import(castle);
    }

    public string ExportJson() {
        CastleDataStructure castle = new CastleDataStructure();
        List<BuildingDataStructure> buildingList = new List<BuildingDataStructure>();
        foreach (BuildingData data in m_BuildingList) {
            // Each building converts itself to its plain data form, and the list order is kept.
            buildingList.Add(data.GetDataRaw());
        }
        castle.m_BuildingList = buildingList;
        castle.kome = kome;
        castle.zeni = zeni;
        castle.name = name;
        // The same empty-name fallback is used on export, so the written JSON always carries a
        // name when the player has one.
        if (String.IsNullOrEmpty(castle.name)) castle.name = UserDataManager.Instance.GetPlayerDataManager().name;
        castle.m_BGID = (int)bgID;
        castle.m_EffectID = (int)effectID;
        castle.m_LordManageID = loadManageID;
        castle.m_bNewCastle = bNewCastle;
        
        return JsonMapper.ToJson(castle);
    }

    public string ExportBinary()
    {
        string encodedText = string.Empty;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            // Writes, in order: building count, each building through BuildingData.Export, kome,
            // zeni, background ID, effect ID, and finally the lord ID.
            BinaryWriter writer = new BinaryWriter(memoryStream, System.Text.Encoding.Unicode);

            //--------------------------
            // Building情報.
            //--------------------------
            // 件数.
            writer.Write(m_BuildingList.Count);
            // 1つずつ出力.
            foreach (BuildingData data in m_BuildingList)
            {
                data.Export(ref writer);
            }

            //--------------------------
            // 所持米.
            //--------------------------
            writer.Write(kome);

            //--------------------------
            // 銭.
            //--------------------------
            writer.Write(zeni);

            //--------------------------
            // 背景タイプ.
            //--------------------------
            writer.Write((int)bgID);

            //--------------------------
            // 効果エフェクトID.
            //--------------------------
            writer.Write((int)effectID);

            //--------------------------
            // ロードデータ.
            //--------------------------
            writer.Write(loadManageID);

            //--------------------------
            // パラメータを1本の文字列に収める.
            //--------------------------
            encodedText = System.Convert.ToBase64String(memoryStream.ToArray());
        }
        // Base64 text of the whole byte buffer, suitable for passing to ImportBinary.
        return encodedText;
    }

    public RDHTypes.TownData ExportTownData() {
        // Packs the castle into the TownData record: the binary grid blob, the castle name and the
        // lord ID.
        return new RDHTypes.TownData() {
            gridData = ExportBinary(),
            name = name,
            playersCommanderId = loadManageID,
        };
    }

    //------------------------------------------------------------------
    //! @brief 建物を追加する.
    //------------------------------------------------------------------
    public void AddBuilding(BuildingData data)
    {
        // 配列へ追加.
        m_BuildingList.Add(data);
    }

    //------------------------------------------------------------------
    //! @brief 建物を削除する.
    //------------------------------------------------------------------
    public void RemoveBuilding(BuildingData data)
    {
        // 配列から削除.
        if (m_BuildingList.Contains(data))
        {
            // Runs only after Contains confirms the item is present, and removes just the first
            // matching entry.
            m_BuildingList.Remove(data); 
        }
    }
    
    //------------------------------------------------------------------
    //! @brief 建物データを取得.
    //------------------------------------------------------------------
    public BuildingData[] GetBuildingDataArray()
    {
        // Gives a new array each call, so callers can loop over it while the list is being
        // changed.
        return m_BuildingList.ToArray();
    }

    //------------------------------------------------------------------
    //! @brief 建物を全部削除する.
    //------------------------------------------------------------------
    public void ClearBuilding()
    {
        m_BuildingList.Clear();
    }

    //------------------------------------------------------------------
    //! @brief 指定建物が存在するかどうか
    //------------------------------------------------------------------
    public bool IsExistBuilding(int id)
    {
        foreach(BuildingData data in m_BuildingList)
        {
            // Matches on buildingSpecID and stops at the first match; an empty list gives false.
            if(data.buildingSpecID == id)
            {
                return true;
            }
        }
        return false;
    }

    //------------------------------------------------------------------
    //! @brief 指定の建物の数を取得.
    //------------------------------------------------------------------
    public int CountBuilding( int id )
    {
        int ret = 0;
        foreach( BuildingData data in m_BuildingList )
        {
            // Counts every building with this spec ID; an empty list gives 0.
            if( data.buildingSpecID == id ) ret++;
        }
        return ret;
    }

    //------------------------------------------------------------------
    //! @brief 建物リストの取得
    //------------------------------------------------------------------
    public List<BuildingData> GetBuildingList()
    {
        // Returns the live list itself rather than a copy, so changes made by the caller alter
        // this castle directly.
        return m_BuildingList;
    }

    //------------------------------------------------------------------
    //! @brief デバッグインポート.
    //------------------------------------------------------------------
    public void DebugImport()
    {
        BuildingData data = new BuildingData();
        data.buildingID = BuildingParam.eID.eBuilding_00001_001;
        data.gridX = 0;
        data.gridY = 0;
    }
}
