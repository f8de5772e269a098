/*
 * Runs the battle scene as a frame-driven state machine, with ManageInit, ManageUpdate and
 * ManageDelete handing off to Initialize, UpdateManage and Deleted. The first Initialize call
 * starts an additive asynchronous load of the battle scene and returns. Later calls wait for the
 * BattleMainManager singleton and its GameObject, request the map chip and character atlases, and
 * enter LoadTexture. UpdateManage polls those atlases each frame, passes finished ones to
 * BattleMainManager, activates it, and then runs its main update until its move state asks to
 * leave for the castle or the title. Deleted releases the atlases and, when the manager exists,
 * tears it down and clears the construct flag so the next Initialize loads the scene again.
 */
using System;
using UnityEngine;

// バトル管理のクラス
public class clsBattleManage : clsManageInheritance
{
    //シーン名
    public const string MY_SCENE_NAME = "BattleMaster";
    private enum eAddtiveScene
    {
        Max,
    }

    /// <summary>
    /// UpdateManage moves through LoadTexture, then InitMain, then Main, one step per frame at
    /// most.
    /// </summary>
    public enum eState
    {
        LoadTexture = 0,
        InitMain,
        Main,
        Castle,
        Title,
    }

    /// <summary>
    /// Handles come from DynamicAssetMaker.CreateAtlas, and Deleted treats 0 as "no atlas
    /// requested".
    /// </summary>
    private uint mBGHandle;
    private uint mMapChip00Handle;
    private uint mUnit00Handle;
    private uint mUnit01Handle;
    //ロード中設定
    private bool mbLoadingBG = false;
    private bool mbLoadingMapChip00 = false;
    private bool mbLoadingUnit00 = false;
    private bool mbLoadingUnit01;
    //ステータス
    private eState mState = eState.Main;
    //子供
    private clsManageInheritance[] mcManage = new clsManageInheritance[ 0 ];

    // ctor
    public clsBattleManage()
    {
    }

    /************************************************/
    /*! \brief      初期化.
     */
    override public void	ManageInit()
    {
        //初期化
        Initialize();
    }

    /************************************************/
    /*! \brief      管理.
     */
    override public void	ManageUpdate()
    {
        // Until Initialize has finished, this only retries Initialize and runs no state logic.
        UpdateManage();
    }

    /************************************************/
    /*! \brief      削除.
     */
    override public void    ManageDelete()
    {
        //削除
        Deleted();

    }

    /// <summary>
    /// Returns false for any name passed in.
    /// </summary>
    override public bool    CheckSceneName( string name )
    {
        return false;
    }

    /************************************************/
    /*! \brief      初期化 
     */
    private void Initialize()
    {
        //初期化フラグを初期化
        mInitializeFlag = false;

        // The first call only starts the scene load and returns with mInitializeFlag still false,
        // so the next UpdateManage calls Initialize again.
        if ( !mConstructFlag )
        {
            mConstructFlag = true;
            //指定シーン名を加算ロード
            Application.LoadLevelAdditiveAsync(MY_SCENE_NAME); 
            return;
        }
        else
        {
            // Later calls keep returning early, leaving mInitializeFlag false, until the loaded
            // scene has produced the BattleMainManager singleton and its GameObject.
            if ( BattleMainManager.Instance == null )
            {
                //構築されていなければ抜ける
                return;
            }

            if(BattleMainManager.Instance.gameObject == null )
            {
                //ゲームオブジェクトが確保されていなければ抜ける
                return;
            }
        }
        // Once this is set, UpdateManage stops calling Initialize, so the steps below run once per
        // construct.
        mInitializeFlag = true;
        mStateMoveNum = -1;

        // Display is switched on only for layer 13 or below, or exactly 23. For example, layer 20
        // skips it.
        if (BattleMainManager.Instance.gameObject.layer <= 13 || BattleMainManager.Instance.gameObject.layer == 23)
        {
            clsNguiRenderSupport.DispOn(BattleMainManager.Instance.gameObject);
        }

        // With a non-empty mCallSceneStr no atlas is requested, so LoadTexture finds no pending
        // flag and goes straight to InitMain without calling Setup.
        if ( mCallSceneStr == string.Empty )
        {
            {
                // The flag guard stops a second request from being made while the first is still
                // pending.
                if ( !mbLoadingMapChip00 )
                {
                    var t0 = ABVersionParam.Get(ABVersionParam.eID.eABVersion_BattleMap);

                    // The map chip atlas is built from the bundle path made of folder plus file
                    // name, at the listed version, with 128 by 128 sizes and the ZOff shader.
                    mMapChip00Handle = DynamicAssetMaker.Instance.CreateAtlas(
                        t0.m_FolderName +
                        t0.m_FileName,
                        t0.m_Version,
                        AtlasDynamicMaker.eLoadType.ABundle,
                        clsCommonDefine.eRenderOrder.MapChip,
                        128.0f,
                        128.0f,
                        0,
                        AtlasDynamicMaker.eShader.ZOff
                    );

                    mbLoadingMapChip00 = true;
                }

                if ( !mbLoadingUnit00 )
                {
                    var t1 = ABVersionParam.Get(ABVersionParam.eID.eABVersion_BattleChara);

                    // The character atlas uses the ABWithTXT load type and the BuildingUILow
                    // render order, unlike the map chip atlas.
                    mUnit00Handle = DynamicAssetMaker.Instance.CreateAtlas(
                        t1.m_FolderName +
                        t1.m_FileName,
                        t1.m_Version,
                        AtlasDynamicMaker.eLoadType.ABWithTXT,
                        clsCommonDefine.eRenderOrder.BuildingUILow,
                        128.0f,
                        128.0f,
                        0,
                        AtlasDynamicMaker.eShader.ZOff
                    );

                    mbLoadingUnit00 = true;
                }
            }


        }

        // Setting LoadTexture here overrides the initial Main value before the switch in
        // UpdateManage ever runs.
        mState = eState.LoadTexture;
    }

    /************************************************/
    /*! \brief      管理 
     */
    private void UpdateManage()
    {
        if ( !mInitializeFlag )
        {
            Initialize();
            return;
        }

        // ステータスによる管理分岐
        switch ( mState )
        {
            // When an atlas is not yet synced, break leaves the switch, so the atlases after it
            // wait and the next frame repeats the checks from the top. Finished atlases have their
            // flags cleared and are skipped. Only a frame with nothing pending reaches InitMain.
            case eState.LoadTexture:
                // チュートリアルバトルアップデート
                if ( TutorialMainManager.Instance != null )
                {
                    // The tutorial is updated only while its state lies between BattleFstWait and
                    // BuildDecide, inclusive.
                    if ( TutorialMainManager.Instance.GetState() >= TutorialMainManager.eTutorial.BattleFstWait && TutorialMainManager.Instance.GetState() <= TutorialMainManager.eTutorial.BuildDecide )
                    {
                        TutorialMainManager.Instance.UpdateMain();
                    }
                }

                // BGテクスチャ参照切れ対応
                if ( mbLoadingBG )
                {
                    if ( DynamicAssetMaker.Instance.Sync( mBGHandle ) )
                    {
                        // Only the first atlas in the returned array is used.
                        UIAtlas[] cAtlas = DynamicAssetMaker.Instance.GetAtlasArray( mBGHandle );
                        BattleMainManager.Instance.SetBGAtlas( cAtlas[ 0 ] );
                        mbLoadingBG = false;
                    }
                    else
                        break;
                }

                // マップチップテクスチャ参照切れ対応
                {
                    if ( mbLoadingMapChip00 )
                    {
                        if ( DynamicAssetMaker.Instance.Sync( mMapChip00Handle ) )
                        {
                            UIAtlas[] cAtlas = DynamicAssetMaker.Instance.GetAtlasArray( mMapChip00Handle );
                            BattleMainManager.Instance.SetAtlasMapChip00( cAtlas[ 0 ] );
                            mbLoadingMapChip00 = false;
                            // The GameObject is active only for the length of Setup, then hidden
                            // again until InitMain shows it.
                            BattleMainManager.Instance.gameObject.SetActive( true );
                            BattleMainManager.Instance.Setup();
                            BattleMainManager.Instance.gameObject.SetActive( false );
                        }
                        else
                            break;
                    }
                }

                // キャラテクスチャ参照切れ対応
                if ( mbLoadingUnit00 )
                {
                    if ( DynamicAssetMaker.Instance.Sync( mUnit00Handle ) )
                    {
                        UIAtlas[] cAtlas = DynamicAssetMaker.Instance.GetAtlasArray( mUnit00Handle );
                        BattleMainManager.Instance.SetAtlasUnit00( cAtlas[ 0 ] );
                        mbLoadingUnit00 = false;
                    }
                    else
                        break;
                }

                // キャラテクスチャ参照切れ対応
                if ( mbLoadingUnit01 )
                {
                    if ( DynamicAssetMaker.Instance.Sync( mUnit01Handle ) )
                    {
                        UIAtlas[] cAtlas = DynamicAssetMaker.Instance.GetAtlasArray( mUnit01Handle );
                        BattleMainManager.Instance.SetAtlasUnit01( cAtlas[ 0 ] );
                        mbLoadingUnit01 = false;
                    }
                    else
                        break;
                }

                //ステータス更新
                mState = eState.InitMain;
                break;

            // The battle object becomes visible one frame after loading completes, and Main starts
            // on the following frame.
            case eState.InitMain:
                BattleMainManager.Instance.gameObject.SetActive( true );
                mState = eState.Main;
                break;

            case eState.Main:
                // チュートリアルバトルアップデート
                if ( TutorialMainManager.Instance != null )
                {
                    if ( TutorialMainManager.Instance.GetState() >= TutorialMainManager.eTutorial.BattleFstWait && TutorialMainManager.Instance.GetState() <= TutorialMainManager.eTutorial.BuildDecide )
                    {
                        TutorialMainManager.Instance.UpdateMain();
                    }
                }

                //バトルのメインアップデート
                BattleMainManager.Instance.UpdateMain();

                //バトルメインから出る
                if (BattleMainManager.Instance.GetMoveState() == 3)
                {
                    if (LoadAnimManager.Instance.IsEndFadeIn())
                    {
                        //城に戻る
                        BattleMainManager.Instance.Delete();
                        BattleMainManager.Instance.gameObject.SetActive(false);
                        // Turn histories are reloaded from player data only when they are null.
                        if ( BattleEntryInfo.turnHistories == null )
                            BattleEntryInfo.LoadFromPlayerData();
                        clsGameMaster.SetMasterMode(clsGameMaster.eGameMasterMode.Castle);
                    }
                }
                else if (BattleMainManager.Instance.GetMoveState() == 4)
                {
                    if (LoadAnimManager.Instance.IsEndFadeIn())
                    {
                        //タイトルに戻る
                        BattleMainManager.Instance.Delete();
                        BattleMainManager.Instance.gameObject.SetActive(false);
                        if ( BattleEntryInfo.turnHistories == null )
                            BattleEntryInfo.LoadFromPlayerData();
						// The title path calls ForceReturnTitle before switching the master mode.
						clsGameMaster.ForceReturnTitle();
                        clsGameMaster.SetMasterMode(clsGameMaster.eGameMasterMode.Title);
                    }
                }
                break;

        }
    }

    /************************************************/
    /*! \brief      削除.
     */
    private void Deleted()
    {
        //チェックしてから抜ける
        if (!mInitializeFlag)
        {
            return;
        }

        //初期化フラグを初期化
        mInitializeFlag = false;

        // Pending server requests are dropped before any asset is released.
        GameServer.ClearAllRequest();

        //マップチップのアトラス解放
        if ( mMapChip00Handle != 0 )
        {
            // The atlas is detached from the manager only if it finished loading, since a pending
            // one was never assigned. The asset is destroyed in either case.
            if ( !mbLoadingMapChip00 )
                BattleMainManager.Instance.SetAtlasMapChip00( null );
            DynamicAssetMaker.Instance.DestroyAsset( mMapChip00Handle );
        }
        // Resetting the handle and flag makes the next Initialize issue a fresh request.
        mMapChip00Handle = 0;
        mbLoadingMapChip00 = false;

        //キャラのアトラス解放
        if ( mUnit00Handle != 0 )
        {
            DynamicAssetMaker.Instance.DestroyAsset( mUnit00Handle );
        }
        mUnit00Handle = 0;
        mbLoadingUnit00 = false;

        //削除
        if (BattleMainManager.Instance != null)
        {
			// The object is deactivated before DestructForReturnTitle. Clearing mConstructFlag
			// makes the next Initialize start again with the additive scene load.
			BattleMainManager.Instance.gameObject.SetActive(false);
            BattleMainManager.Instance.DestructForReturnTitle();

			//構築フラグOFF
            mConstructFlag = false;
		}
		
        //使われていないリソースを解放する
        Resources.UnloadUnusedAssets();
        //ガベージコレクション
        GC.Collect();
    }
}
