/*
 * Prepares the battle manager for a new battle and starts the asset and server loads it depends
 * on. Setup resets flags, windows, proc queues and turn state, then picks one of three entry
 * paths: vs CPU, vs players, or watching a battle field. It also starts the general icon, skill
 * icon and player number atlas loads and the config request, each marked by an m_load or m_get
 * flag. LoadMapData builds the map from BattleEntryInfo.mapDataList when an entry matches m_mapID,
 * and otherwise asks the server through Battle.Getmap. IsProcEnded reports whether m_procList has
 * been used up.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using static GameServer;
using Debug = UnityEngine.Debug;

public partial class BattleMainManager : MonoBehaviour {

    public void Setup()
    {
        // Talk flags are allocated only when none exist yet, with one false entry per battle talk
        // ID of the regulation's talk element, so flags already present are kept.
        if (!debugBattleMode
            && BattleEntryInfo.vsCPU
			&& UserDataManager.Instance.GetPlayerDataManager().finishedBattleTalk == null)
        {
			//CPU戦呼び出し初期化
            cpu_battle_list_talk.Element element = cpu_battle_list_talk.Get((cpu_battle_list_talk.eID)BattleEntryInfo.regulation.id);
            bool[] bt = new bool[element.m_BattleTalkID.Length];
			UserDataManager.Instance.GetPlayerDataManager().finishedBattleTalk = bt;
        }

        // This must run before turnHistories is filled further down. Otherwise the length check in
        // UpdateJoinCnt would always return early.
        UpdateJoinCnt();

        // Both atlases draw from the same m_battleUI texture. The high atlas queue is 2100 + 3000
        // = 5100, so its sprites render after the low ones.
        this.m_battleAtlasLo = this.m_battleStatus.m_CorpsLight[0].atlas;
        this.m_battleAtlasHi = this.m_3wayDLMark.atlas;
        this.m_battleAtlasLo.spriteMaterial.mainTexture = this.m_battleUI;
        this.m_battleAtlasHi.spriteMaterial.mainTexture = this.m_battleUI;
        this.m_battleAtlasLo.spriteMaterial.renderQueue = 2100;
        this.m_battleAtlasHi.spriteMaterial.renderQueue = this.m_battleAtlasLo.spriteMaterial.renderQueue + 3000;

		SetMode(eMode.SetUp);

        // One commandable flag is kept for each deck-plus-helper slot reported by GlobalData.
        m_bPlayerCommandable = new bool[GlobalData.GetInstance().GetDeckAndHelperNum()];

        this.m_MapChipManager = this.GetComponentInChildren<BattleMapChipManager>();
        this.m_unitManager = this.GetComponentInChildren<BattleUnitManager>();
        // The icon manager is set up after the atlases above are assigned, because it receives
        // both of them.
        this.m_unitManager.Setup();
        this.m_iconManager = GetComponentInChildren<BattleUnitIconManager>();
        this.m_iconManager.Setup(this.m_battleAtlasHi, this.m_battleAtlasLo);
        this.m_MoveState = -1;

        // The shaker is registered on the lowest NGUI camera object, found by its scene path.
        this.m_camShaker = Shaker.RegistObject(GameObject.Find("StartUp/CameraNguiLowest"));

        this.m_battleStatus.Setup();
        this.m_battleStatus.gameObject.SetActive(false);
        // The grid object builder and the anim effect manager get the same high/low atlas pair as
        // the icon manager.
        this.m_GridManager.m_ObjectBuilder.Setup(this.m_battleAtlasHi, this.m_battleAtlasLo);
        BattleAnimEffectManager.Instance.Setup(this.m_battleAtlasHi, this.m_battleAtlasLo);

        this.PlayBGM();

        this.m_BGBarrierCommand.SetActive(false);

        this.m_rootCommandList.SetActive(false);
        this.m_DecideCancelCommandList.SetActive(false);
        this.m_attackCommandList.SetActive(false);
        this.m_eastUnitStatusWindow.gameObject.SetActive(false);
        this.m_westUnitStatusWindow.gameObject.SetActive(false);
        this.m_UnitSkillWindow.gameObject.SetActive(false);
        this.m_SkillNameWindow.gameObject.SetActive(false);
		this.m_ContinueButton.gameObject.SetActive(false);
        this.m_resultWindow.gameObject.SetActive(false);
        this.m_resultWindowMini.gameObject.SetActive(false);
        this.m_UnitDetailWindow.gameObject.SetActive(false);
        this.m_FriendApplicationController.gameObject.SetActive(false);
        this.m_aimWindow.Setup();
        this.m_aimWindow.gameObject.SetActive(false);
        m_skillRecordWindow.gameObject.SetActive(false);

        
        // Every player mark starts hidden.
        foreach (GameObject playerMark in this.m_PlayerMarks)
        {
            playerMark.SetActive(false);
        }

        this.m_rightButtons3.SetActive(false);
        this.m_leftButtons2.SetActive(true);
        PlayTween (this.m_leftButtons2, false, TWGRP_L_Buttons2);
        this.m_bottomButtons.SetActive(false);
        this.m_buttonSkipBTalk.gameObject.SetActive(false);

        this.m_spriteUpdate[1].gameObject.SetActive(false);
        // Each quake tween is reset to its start before it is disabled, so a later enable replays
        // it from the beginning.
        foreach (var item in m_QuakeTween)
        {
            item.Reset();
            item.enabled = false;
        }

        // The log window is closed, its contents deleted and its display turned off, in that
        // order.
        this.m_logWindow.CloseImmediate();
        this.m_logWindow.Delete();
        this.m_logWindow.DispOff();
        this.m_playerListWindow.Init();
        this.m_playerListWindow.CloseImmediate();
        this.m_playerListWindow.DispOff();
		this.m_EStateDispController.Setup();
        this.m_EStateDispController.gameObject.SetActive(false);
        this.m_battleAnimeIcon.SetActive(false);
		this.m_UnitDetailWindow.gameObject.SetActive(false);

        this.m_PlayerSettingController = this.m_bottomButtons.GetComponent<BattlePlayerSettingController>();

        // The turn count resumes from BattleEntryInfo.localTurn, and the turn change time is
        // derived from that count.
        this.m_turnCount = BattleEntryInfo.localTurn;
        this.isFinished = false;
        m_turnChangeTime = BattleEntryInfo.getTurnEndTime(m_turnCount);

        m_waitedBattleStart = false;

        m_WaitCallByCommand = false;

        m_NoMoveAttack = false;
        m_WaitSkipTouch = false;

        m_BGBarrier.gameObject.SetActive(false);
        m_bPressFF = false;
        m_BGBarrierFF.gameObject.SetActive(false);

        m_waitConfirmProc = false;

        m_GetTurnHistoryWatching = false;

        m_loadMapData = false;

        m_noGridFocusPlayer = false;
        m_updateMessageInGetTurnInfo = true;
        m_focusBeforeUnitMove = true;

        // 特別武将対戦デッキ判定用、SPフォント追加に伴って仕方なく固定
        m_SPBushoList = new List<CardParam.eID>();
        // Entries that are null or have an ID of 0 or below are skipped, so only real busho IDs
        // enter m_SPBushoList.
        cpu_special_busho.Element[] csb = cpu_special_busho.Get(BattleEntryInfo.regulation.battle_id);
        foreach (var item in csb)
        {
            if (item != null && item.m_bushoID > 0)
            {
                m_SPBushoList.Add((CardParam.eID)item.m_bushoID);
            }
        }

        SetAutoClipSetting(true);

        m_mapID = 0;

        // The additive atlas is created once per component and reused on later Setup calls. It
        // copies the high material, shares its sprite list and swaps the shader. Its queue becomes
        // 5100 + 1 = 5101.
        if (m_battleAtlasAdditive == null)
        {
            m_battleAtlasAdditive = gameObject.AddComponent<UIAtlas>();
            m_battleAtlasAdditive.spriteMaterial = new Material(m_battleAtlasHi.spriteMaterial);
            m_battleAtlasAdditive.spriteList = m_battleAtlasHi.spriteList;
            m_battleAtlasAdditive.spriteMaterial.shader = Shader.Find("Telvilio/SpriteAdditive");
            m_battleAtlasAdditive.spriteMaterial.renderQueue = m_battleAtlasAdditive.spriteMaterial.renderQueue + 1;
        }

        // Clearing both proc lists and zeroing their indices makes IsProcEnded return true until
        // new procs are queued.
        replayMode = eReplayMode.None;
        m_procList.Clear ();
        m_currentProcIndex = 0;
        m_procListBackground.Clear ();
        m_currentProcIndexBackground = 0;

        m_GetZeniNum = m_GetKomeNum = m_GetTreasureNum = 0;

        hiddenUIMode = ehiddenUIType.None;

        UISprite sprite = m_buttonView.tweenTarget.GetComponent<UISprite>();
        sprite.spriteName = "UI_main_home_00";

        // Existing turn histories are kept. Only a null or empty array is replaced by 101 empty
        // slots, and the displayed log lengths below use the same size.
        if (this.turnHistories == null || this.turnHistories.Length == 0) 
        {
            turnHistories = new BattleEntryInfo.TurnHistory[101];
        } 

        this.m_dispedLogLengh = new int[101];

        watchingMode = false;
        continuationWatch = false;

        // 各種都市技ユーザーパラメータ設定
        BattleUtil.SetCityBattleSkillParam();

        // The indicator is shown here so the loading icon is visible before the atlas loads below
        // start.
        LoadingIndicater.Instance.Activate(true);	// ローディングアイコンだけ先に表示させたいので・・・

        // 武将アイコン読み込み
        LoadIcon();
        // 数字データ読み込み
        LoadPlayerNumber();

        // Entry battles split into vs-player and vs-CPU paths. A positive battleFieldId with no
        // entry means watching mode. Any other case only logs an error and setup continues.
        if(BattleEntryInfo.isEntry)
        {
            if(!BattleEntryInfo.vsCPU)
            {
                m_logWindow.gameObject.SetActive(true);
                this.m_rightButtons.SetActive(true);
                this.m_buttonUpdate.gameObject.SetActive(true);
                this.m_buttonUpdate.transform.localPosition = new UnityEngine.Vector3(140, this.m_buttonUpdate.transform.localPosition.y, this.m_buttonUpdate.transform.localPosition.z);
                this.m_buttonRTCastle.gameObject.SetActive(true);

                // Auto play is enabled only when the config autoplay value is exactly 1.
                this.m_enablePlayerAI = m_configData.autoplay == 1;
                this.ChangeAutoButtonState(m_enablePlayerAI);

            }
            else
            {
                this.m_logWindow.gameObject.SetActive(false);
                this.m_rightButtons.SetActive(false);
                this.m_rightButtons3.SetActive(true);
                this.m_leftButtons2.SetActive(true);
                this.m_buttonUpdate.gameObject.SetActive(false);
                this.m_buttonRTCastle.gameObject.SetActive(true);
                // A local turn count below 1 means the battle has not started yet, so the start
                // wait flag is set.
                if(m_turnCount < 1)
                {
                    m_waitedBattleStart = true;
                }

                // Whenever a tutorial manager exists, AI is forced off. Otherwise the stored
                // system setting for CPU battles applies.
                if (TutorialMainManager.Instance != null)
                {
                    m_enablePlayerAI = false;
                }
                else
                {
                    m_enablePlayerAI = SystemDataManager.Instance.aiONinCPU;
                }
                this.ChangeAutoButtonState(m_enablePlayerAI);
            }
        }
        else if(BattleEntryInfo.battleFieldId > 0)
        {
            watchingMode = true;
            this.m_logWindow.gameObject.SetActive(false);
            this.m_rightButtons.SetActive(true);
            this.m_buttonUpdate.gameObject.SetActive(true);
            // In watching mode the update button sits at x = 72 instead of the x = 140 used in
            // vs-player battles.
            this.m_buttonUpdate.transform.localPosition = new UnityEngine.Vector3(72, this.m_buttonUpdate.transform.localPosition.y, this.m_buttonUpdate.transform.localPosition.z);
            this.m_buttonRTCastle.gameObject.SetActive(false);
            this.m_leftButtons2.SetActive(false);
            this.m_enablePlayerAI = false;
            this.ChangeAutoButtonState(m_enablePlayerAI);

            // In watching mode the side comes from the global battle corps: East is side 1,
            // otherwise side 2. BattleEntryInfo and ownCorps are both derived the same way.
            BattleEntryInfo.battleEntrySide = (int)GlobalData.GetInstance().GetBattleCorps() == (int)BattleUtil.eCorps.East ? 1 : 2;
            ownCorps = (int)GlobalData.GetInstance().GetBattleCorps() == (int)BattleUtil.eCorps.East ? BattleUtil.eCorps.East : BattleUtil.eCorps.West;
        }
        else
        {
            Debug.LogError("No way!");
        }

        // The config request is sent after the mode branch. In a tutorial it is skipped.
        GetConfig();

        // 前回のポップを消すためにTrueで呼ぶ(一回目)
        HideTurnUI(watchingMode ? false : true, true, true);

		// A start turn count of -1 marks that no start turn has been recorded yet.
		m_startTurnCount = -1;
    }

    /// <summary>
    /// 対戦回数の更新<br/>
    /// 競技場時のみ実施
    /// </summary>
    private void UpdateJoinCnt()
    {
        // 競技場の時のみ
        if (!BattleEntryInfo.vsCPU)
        {
            // The count is updated only for CPU battles. Every other battle returns here.
            return;
        }

        if (turnHistories != null && turnHistories.Length > 0)
        {
            // A non-empty turn history means the battle is resuming, so it is not counted again.
            return;
        }

        // The stored counts are rebuilt into a new array. A matching battle_id is incremented, and
        // an unseen one is appended with a count of 1. For example, [{5,2},{7,1}] becomes
        // [{5,2},{7,2}] for battle 7, while battle 9 appends {9,1}.
        BattleUtil.JoinCnt[] cntData = UserDataManager.Instance.GetPlayerDataManager().battleJoinCnt;
        List<BattleUtil.JoinCnt> newCntData = new List<BattleUtil.JoinCnt> ();
        if (cntData == null)
        {
            BattleUtil.JoinCnt jc;
            jc = new BattleUtil.JoinCnt();
            jc.battle_id = BattleEntryInfo.regulation.battle_id;
            jc.cnt = 1;
            newCntData.Add(jc);
        }
        else
        {
            // 更新フラグ
            bool hit = false;

            // 当たるまでぶんまわし
            for (int i = 0; i < cntData.Length; i++)
            {
                // Every entry with a matching battle_id is incremented, so duplicate entries each
                // gain one.
                if (cntData[i].battle_id == BattleEntryInfo.regulation.battle_id)
                {
                    // 回数を増やす
                    cntData[i].cnt = cntData[i].cnt + 1;
                    hit = true;
                }
                newCntData.Add(cntData[i]);

            }

            // 見のがしちゃだめよ△
            if (!hit)
            {
                BattleUtil.JoinCnt jc;
                jc = new BattleUtil.JoinCnt();
                jc.battle_id = BattleEntryInfo.regulation.battle_id;
                jc.cnt = 1;
                newCntData.Add(jc);
            }
        }
        // 差し戻し
        UserDataManager.Instance.GetPlayerDataManager().battleJoinCnt = newCntData.ToArray();

        // The updated counts are written to local save slot 0 right away.
        LocalSaveDataManager.Instance.Save(0);
    }

    // 背景を設置
	public void LoadBG(string bgName)
	{
	}

	// 背景（固定）を設置
	public void LoadFixedBG(string bgName)
	{
        // Each call creates a new atlas from Resources and overwrites m_fixedBgHandle. The loaded
        // name is kept in m_loadBGName.
        m_loadBGName = bgName;
        int state = 0;
        m_fixedBgHandle = DynamicAssetMaker.Instance.CreateAtlas("Texture/Battle/" + bgName, state, AtlasDynamicMaker.eLoadType.Resource, clsCommonDefine.eRenderOrder.BackGround, 16, 256, 0, AtlasDynamicMaker.eShader.ZOn_Normal);
        m_loadFixedBG = true;
	}

    private void LoadIcon()
    {
        int state = 0;
        // A handle is created only while it is 0, so a repeated Setup reuses an atlas already
        // loaded. m_loadIcon is set either way.
        if (m_generalIconHandle == 0)
        {
            m_generalIconHandle = DynamicAssetMaker.Instance.CreateAtlas("SmallGeneral/SmallGeneral", state, AtlasDynamicMaker.eLoadType.ABundle, clsCommonDefine.eRenderOrder.GeneralIconLow, 128, 128, 0, AtlasDynamicMaker.eShader.ZOff);
        }
        m_loadIcon = true;

        if (m_skillIconHandle == 0)
        {
            // Skill icons come from an asset bundle loaded together with its text data, as a
            // 512x512 atlas.
            m_skillIconHandle = DynamicAssetMaker.Instance.CreateAtlas("SkillIcon/SkillIcon", state, AtlasDynamicMaker.eLoadType.ABWithTXT, clsCommonDefine.eRenderOrder.TitleTexHeight, 512, 512, 0, AtlasDynamicMaker.eShader.ZOff);
        }
        m_loadSkillIcon = true;
    }

	// プレイヤー数字を設置
	private void LoadPlayerNumber()
	{
        int state = 0;
        // As with the icons, the number atlas is created only when no handle exists, and
        // m_loadPNum is set either way.
        if (m_playerNumberHandle == 0)
        {
            m_playerNumberHandle = DynamicAssetMaker.Instance.CreateAtlas("Texture/Battle/UI_battle_number_00", state, AtlasDynamicMaker.eLoadType.Resource, clsCommonDefine.eRenderOrder.GameFontHeight, 32, 32, 0, AtlasDynamicMaker.eShader.ZOff);
        }
        m_loadPNum = true;
	}

    private bool StartDownLoadMapData()
    {
        // The download starts only once while m_loadMapData stays false, and the method returns
        // true in every case.
        if (!m_loadMapData)
        {
            LoadingIndicater.Instance.Activate(true);
            ABVersionParam.Element element = ABVersionParam.Get(ABVersionParam.eID.eABVersion_MapData_001);
            // The bundle URI is the asset server URL, the Android bundle folder, and the element's
            // folder and file name plus ".mrabi". The element version is passed along with it.
            string uri = ABInfo.ASSETSERVER_URL + "AssetBundles_Android/" + element.m_FolderName + element.m_FileName + ".mrabi";
            Debug.Log("CommonAssetBundle DL Start:: Name: " + element.m_FileName + "\nVer." + element.m_Version);
            m_MapDataHandle = CommonAssetBundle.Instance.mDownLoad(uri, element.m_Version);

            m_loadMapData = true;
        }
        return true;
    }

    private void LoadMapData()
    {
        int state = 0;
        // CPU battles load no map data here.
        if (BattleEntryInfo.vsCPU)
        {
        }
        else
        {
            if (BattleEntryInfo.mapDataList != null)
            {
                foreach (BattleMapDataStructure mapData in BattleEntryInfo.mapDataList)
                {
                    // Only the first cached entry whose mapId equals m_mapID is used. The method
                    // returns right after building it.
                    if (mapData.mapId == m_mapID)
                    {
                        // When environment is 1, no fixed background is loaded and the map is
                        // created directly.
                        if (BattleEntryInfo.regulation.environment == 1)
                        {
                            // ハロウィンなので即終了
                        }
                        else
                        {
                            DateTime now = LocalClock.GetNowTime();
                            int wkBgNum = 3; // 夜
                            // The background number follows the local hour: 6–15 gives 1, 16–18
                            // gives 2, and any other hour gives 3. At 17:30, for example,
                            // "BackGround_b002" is loaded.
                            if (now.Hour >= 16 && now.Hour < 19)
                            {
                                wkBgNum = 2;
                            }
                            else if (now.Hour >= 6 && now.Hour < 16)
                            {
                                wkBgNum = 1;
                            }
                            LoadFixedBG("BackGround_b00" + wkBgNum); // 背景読み込み
                        }
                        CreateMap(mapData);
                        return;
                    }
                }
            }

            // With no cached match, the map is requested from the server by ID, and
            // CallbackGetMapData handles the reply.
            Battle.Getmap(
                CallbackGetMapData,
                m_mapID
                );
            LoadingIndicater.Instance.Activate(true);
        }
    }

    private void GetConfig()
    {
        // チュートリアル時は無しで行く
        if (TutorialMainManager.Instance != null)
        {
            // m_getConfig stays false in a tutorial, since no config request is sent.
            m_getConfig = false;
            return;
        }

        Battle.Getconfig(
            CallbackGetConfig
            );

        LoadingIndicater.Instance.Activate(true);
        // m_getConfig is set once the request has been sent, marking it as pending.
        m_getConfig = true;
    }

    /// <summary>
    /// プロセスが終了したかを返します
    /// </summary>
    public bool IsProcEnded()
    {
        // An empty list counts as ended.
        if (m_procList.Count == 0)
        {
            return true;
        }

        // The index counts procs already consumed. With 3 procs and an index of 3, all have run.
        if (m_currentProcIndex >= m_procList.Count)
        {
            return true;
        }

        return false;
    }
}
