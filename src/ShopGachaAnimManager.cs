/*
 * Runs the gacha reveal as a state machine that advances one step each time UpdateMain is called.
 * SetCardData fills three queues in step with each other (card data, texture path, detail flag)
 * and tracks the highest rarity. Play or ShortPlay then starts from eInitialize. Each card loads
 * its texture, may zoom in and wait for a swipe, plays the rest of the animation, may open the
 * commander detail dialog and confirmation, and is settled by destroying its texture handle.
 * Texture loads run one card ahead through m_TextureIDQueue. In multi-card mode the skip button
 * sends every handle through eWaitTextureDelete back to idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//========================================================================\
//! 
//! @brief ガチャアニメの統括クラス
//!
//------------------------------------------------------------------------
/*!
    \~japanese
    \brief  ガチャアニメの統括クラス
*/
//========================================================================/


public class ShopGachaAnimManager : MonoBehaviour
{
    //テクスチャとファイルパスの対称テーブルが増えたら値を変更してください
    const int TEXTURE_CASH_NUM = (1);
    //拡縮終了直後の動きがスライドに入るタイミングを少し調整
    const float PAUSE_SEC = (31.00f / 15.00f);
    /// <summary>
    /// 116 / 15 ≈ 7.73 s. This is the animation time where short play starts, and where full play
    /// resumes for the second and later cards, so those cards skip the zoom and the swipe.
    /// </summary>
    const float ROOP_START_SEC = (116.0f / 15.00f);            //\~english ループを始める頃合。 ループ長に応じて調整
    const float SHORT_PLAY_START_SEC = (116.0f / 15.00f);      //\~english スキップ表示の場合に開始される時間
    
    //! 状態遷移

    private enum eState
    {
        eIdle,                   //\~english Idle
        eInitialize,             //\~english initialize common system
        eLoadInitialTexture,     //\~english Load initial asset
        eZoomIn,                 //\~english Zoing-in before card display
        eWaitSwipe,              //\~english Swipe Wait
        ePlayRest,              //\~english Play Until End
        eCommanderDetail,
        eAskOneMore,
        eSettle,
        eWaitTextureCashing,     //\~english Texture Cashing
        eWaitTextureDelete,      //\~english Texture Delete
    }

    public ShopGachaAnim m_Anim;	//!< \~english Animation	\~japanese アニメーション
    public ShopGachaAnimUIController m_UIController;	//!< \~english UI	\~japanese UI
    public GameObject m_SkipObject;	//!< \~english Skip button	\~japanese スキップボタン
    public GameObject m_ShortBG;	//!< \~english Grayed background in skip display	\~japanese スキップ表示時の灰色く暗くした背景
    public GameObject m_AnimCamera;	//!< \~english TouchBarrier	\~japanese ﾀｯﾁ防止
    private CardData m_CurrentCardData;		//!< \~english Current Com	\~japanese 現在表示武将
    private uint m_LargeCharaHandle;	//!< \~english Asset handles	\~japanese アセットハンドル
    /// <summary>
    /// Holds handles whose load has been requested. Both load paths only add a handle when this
    /// queue holds fewer than one or TEXTURE_CASH_NUM entries, so it holds at most one prefetched
    /// texture.
    /// </summary>
    private Queue<uint> m_TextureIDQueue = new Queue<uint>(TEXTURE_CASH_NUM);	//!< \~english Texture cache	\~japanese テクスチャのキャッシュ
    /// <summary>
    /// Holds one path per card from SetCardData. A path is dequeued only when its load starts,
    /// which is earlier than the card itself is shown.
    /// </summary>
    private Queue<ABVersionParam.Element> m_TextureDataQueue = new Queue<ABVersionParam.Element>(TEXTURE_CASH_NUM);	//!< テクスチャパステーブル
    private Queue<CardData> m_CardDataQueue = new Queue<CardData>(TEXTURE_CASH_NUM);	//!< \~english Static avatar cache	\~japanese キャラのスタティック表示テクスチャキャッシュ    
    /// <summary>
    /// Holds one flag per card. It is dequeued only in multi-card mode, when a card's animation
    /// ends in ePlayRest.
    /// </summary>
    private Queue<bool> m_bDispDetailQueue = new Queue<bool>(TEXTURE_CASH_NUM);	//!< \~english Table whether to skip after check	\~japanese 確認後スキップするかどうかのフラグテーブル
    /// <summary>
    /// Filled only by OnClickSkipButton. Each handle in it waits for its load to finish before it
    /// is destroyed.
    /// </summary>
    private Queue<uint> m_DeleteTextureIDQueue = new Queue<uint>(TEXTURE_CASH_NUM);	//!< \~english Table of asset handles waiting to be deleted	\~japanese 削除を待っているアセットハンドルのテーブル
    private bool m_bPlayShort = false;	//!< \~english Skip display or not	\~japanese スキップ表示するかどうか
    private ShopGachaAnimManager.eState m_State = eState.eIdle;	//!< \~english Current state	\~japanese 現在表示
    /// <summary>
    /// Set to the queued card count by SetCardData and decremented once per settled card.
    /// </summary>
    private int m_RoopNum = 0;	//!< \~english Remaining display characters	\~japanese 残り表示キャラ数  
    /// <summary>
    /// -1 means no card has been queued. SetCardData raises it, and it is reset whenever the
    /// machine returns to idle. It is passed to SetArmorRarity only for the first card.
    /// </summary>
    private int m_MaxRarity = -1;	//!<\~english Top class among characters in gacha result	\~japanese ガチャ結果のキャラ表示する中で１番上位のレアリティ
    /// <summary>
    /// When true, every card opens the detail dialog, and the skip button only skips the current
    /// animation.
    /// </summary>
    private bool m_bSingle = true;	//< \~english 結果ガチャキャラが１体か？

    //! インスタンス       

    // インスタンスバックアップ
    public static ShopGachaAnimManager mInstance = null;
    /// <summary>
    /// Returns the instance whose Awake ran most recently.
    /// </summary>
    public static ShopGachaAnimManager Instance
    {
        get { return mInstance; }
    }


    //! 初期化

    void Awake()
    {
        //インスタンスバックアップ
        mInstance = this;
    }

    /// <summary>
    /// Setup runs once at scene start, so the queues are empty before any SetCardData call.
    /// </summary>
    void Start()
    {
        Setup();
    }


    //! セットアップ
    public void Setup()
    {
        //タッチ防止用背景を非表示
        m_AnimCamera.SetActive(false);

        m_UIController.Setup();
        // All five queues are cleared, so any card queued before Setup is dropped.
        m_TextureIDQueue.Clear();
        m_CardDataQueue.Clear();
        m_TextureDataQueue.Clear();
        m_DeleteTextureIDQueue.Clear();
        m_bDispDetailQueue.Clear();

        m_MaxRarity = -1;

        // The skip button is registered for display and then hidden. It is only shown once
        // playback starts.
        clsNguiRenderSupport.DispOn(m_SkipObject);
        m_SkipObject.SetActive(false);
        m_bPlayShort = false;
        m_ShortBG.SetActive(false);

    }
	//! @brief 更新メイン
	//! 
	//! 
	//! @return void
    public void UpdateMain()
    {
        // Idle returns before the switch, so the prefetch at the end does not run either.
        if (eState.eIdle == m_State)
            return;
                    
        {
            switch (m_State)
            {
                // eInitialize alternates with eLoadInitialTexture. The first pass starts the first
                // load. Once that load syncs, its handle is queued and the next pass takes the
                // else branch. With cards A and B, the first pass loads A, the second pass shows
                // A, and B's path is left for the prefetch. The card queue must hold a card when
                // the else branch runs.
                case eState.eInitialize:

                    {
                        m_AnimCamera.SetActive(true);

                        if (m_TextureDataQueue.Count > 0 && m_TextureIDQueue.Count < TEXTURE_CASH_NUM)
                        {
                            ABVersionParam.Element param = m_TextureDataQueue.Dequeue();
                            m_LargeCharaHandle = DynamicAssetMaker.Instance.CreateAtlas(param.m_FolderName + param.m_FileName, param.m_Version, AtlasDynamicMaker.eLoadType.ABundle, clsCommonDefine.eRenderOrder.BackGround, 512f, 512f, 0, AtlasDynamicMaker.eShader.ZOff);

                            // アセット読み込み中待ち表示を出す。
                            LoadingIndicater.Instance.Activate(true);

                            m_State = eState.eLoadInitialTexture;

                        }
                        else
                        {
                            LoadingIndicater.Instance.Deactivate();
                            CommonBlackBoardController.Instance.Hide();

							// Card data and handles are both FIFO and enqueued in card order, so
							// the dequeued card matches the dequeued texture.
							m_CurrentCardData = m_CardDataQueue.Dequeue();	// カード取得

							m_LargeCharaHandle = m_TextureIDQueue.Dequeue();
                            // The animation is given the texture of the first atlas in the
                            // handle's atlas array.
                            SetCharaTexture(DynamicAssetMaker.Instance.GetAtlasArray(m_LargeCharaHandle)[0]);

                            CardParam.Element cardParam = CardParam.Get(m_CurrentCardData.cardID);
                            m_Anim.SetRarity(cardParam.m_Rarity);
                            // Per-card rarity drives the text, and armor rarity uses the maximum
                            // across all queued cards.
                            m_Anim.SetArmorRarity(m_MaxRarity);

                            // Short mode starts at ROOP_START_SEC and goes straight to ePlayRest,
                            // with no zoom-in or swipe wait.
                            if (m_bPlayShort)
                            {
                                m_SkipObject.SetActive(true);
                                m_ShortBG.SetActive(true);
                                m_Anim.PlayShort(ROOP_START_SEC);
                                m_State = eState.ePlayRest;
                            }
                            else
                            {
                                // Full mode plays from the beginning and pauses later in eZoomIn.
                                m_Anim.Play();
                                m_State = eState.eZoomIn;
                                m_ShortBG.SetActive(false);
                            }

                            //\~english Stopped before playing	\~japanese 再生前に一旦止める
                            SoundManager.Instance.SetVolumBgm(0.0f, 1.0f);
                        }
                    }
                    break;
                case eState.eLoadInitialTexture:

                    // Polled each tick until the load completes. After that the handle goes back
                    // through eInitialize to be shown.
                    if (DynamicAssetMaker.Instance.Sync(m_LargeCharaHandle))
                    {
                        m_TextureIDQueue.Enqueue(m_LargeCharaHandle);
                        m_State = eState.eInitialize;
                    }
                    break;
                case eState.eZoomIn:       //\~english Start zoom-in

                    //イージングがかかっているのでDelayだけではぴったりとまらない

                    if (m_Anim.GetAnimTime() > PAUSE_SEC)
                    {
                        // The animation pauses once its time passes PAUSE_SEC (31 / 15 ≈ 2.07 s),
                        // and the swipe prompt takes over.
                        m_Anim.Pause(true);
                        m_UIController.EnableSwipeObject();
                        m_State = eState.eWaitSwipe;
                    }

                    break;
                case eState.eWaitSwipe:   //\~english Wait for swipe
                    // Reading the release flag clears it, so one release resumes the animation
                    // once.
                    if (m_UIController.IsReleraseSencer())
                    {
                        m_UIController.DisableSwipeObject();
                        m_Anim.Pause(false);
                        m_State = eState.ePlayRest;
                        m_SkipObject.SetActive(true);
                    }
                    break;
                case eState.ePlayRest:

                    if (!m_Anim.IsPlaying())
                    {
                        // The || short-circuits, so in single mode the detail flag queue is never
                        // dequeued. In multi-card mode one flag is consumed per card, in card
                        // order.
                        if (m_bSingle || m_bDispDetailQueue.Dequeue())
                        {
                            CommanderDetailController.Instance.UpdateData(m_CurrentCardData);

                            // The detail dialog gets the current handle. eSettle destroys that
                            // handle later, unless the same handle is still in m_TextureIDQueue.
                            CommanderDetailController.Instance.DispWithAtlasCopy(m_LargeCharaHandle);
                            m_State = eState.eCommanderDetail;
                            m_AnimCamera.SetActive(false);
                            m_SkipObject.SetActive(false);
                            m_ShortBG.SetActive(false);

                            //\~english Tutorial support
                            if (TutorialMainManager.Instance != null)
                            {
                                // While a tutorial manager exists, its high barrier blocks the
                                // screen until the detail dialog is dismissed.
                                TutorialMainManager.Instance.m_BarrierHi.gameObject.SetActive(true);//\~english Tutorial support を含むときだけ画面ブロックOn
                            }
                            else
                            {
                                //\~english Special bushi tutorial
                                if (TutorialMainManager.IsStartSpecialBushoTutorial(new CardParam.eID[] { m_CurrentCardData.cardID }))
                                {
                                    // This starts the special tutorial for this card. The start
                                    // state is read from the player data before Setup and
                                    // StartProc run.
                                    TutorialMainManager.RestartTutorial();
                                    TutorialMainManager.Instance.gameObject.SetActive(true);
                                    clsNguiRenderSupport.DispOn(TutorialMainManager.Instance.gameObject);
                                    TutorialMainManager.Instance.startState =
                                        (TutorialMainManager.eState)UserDataManager.Instance.GetPlayerDataManager().specialBushoTutorialState;
                                    TutorialMainManager.Instance.Setup();
                                    TutorialMainManager.Instance.SetUnitIcon(CastleMainManager.Instance.GetGeneralIconAtlas(), m_CurrentCardData.cardID);
                                    TutorialMainManager.Instance.StartProc();
                                }
                            }  
                        }
                        else
                        {
                            // Cards whose detail flag is false go straight to eSettle. The
                            // background is hidden here because eCommanderDetail is skipped.
                            m_State = eState.eSettle;
                            //背景は消すのだがする前がmCommanderDetailなのでここに記述
                            m_AnimCamera.SetActive(false);
                            m_SkipObject.SetActive(false);
                            m_ShortBG.SetActive(false);
                        }
                    }

                    break;
                case eState.eCommanderDetail:
                    //ガチャ結果モードの場合武将ダイアログが出ているため裏の背景ブロックを解除できるのは武将ダイアログを消してから。
                    
                    if(CommanderDetailController.Instance.GetAnswer() == CommanderDetailController.eAnswer.eBack)
                    {
                        // Without a tutorial, the dialog closes and the card settles. With a
                        // tutorial, the tutorial either advances directly at eGacha_05_TouchYes or
                        // shows the confirmation. Both paths move to eAskOneMore.
                        if (TutorialMainManager.Instance == null)
                        {
                            CommanderDetailController.Instance.Hide(true);
                            m_State = eState.eSettle;
                        }
                        else
                        {
                            TutorialMainManager.Instance.m_BarrierHi.gameObject.SetActive(false);//\~english Tutorial support

                            if (TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eGacha_05_TouchYes)
                            {
                                //確認画面省略
                                TutorialMainManager.Instance.gotoNextState();
                            }
                            else
                            {
                                //\~english Forced additional confirmation of new acquired characters
                                CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                                ConfirmWindow.Instance.SetSubTitle("確認");
                                ConfirmWindow.Instance.SetText("この武将でよろしいですか？");
                                ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
                                ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);

                                ConfirmWindow.Instance.Open();
                            }
                            m_State = eState.eAskOneMore;

                        }
                    }
                    break;
                case eState.eAskOneMore:
                    // Answers are read only while the confirmation window reports open, and the
                    // state stays here until then.
                    if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
                    {
                        ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
                        switch(answer)
                        {
                            case ConfirmWindow.eAnswer.eNo:
                                CommonBlackBoardController.Instance.Hide();
                                ConfirmWindow.Instance.Close();
                                CommanderDetailController.Instance.Hide(true);
                                m_State = eState.eSettle;
                                break;
                            case ConfirmWindow.eAnswer.eYes:
                                CommonBlackBoardController.Instance.Hide();
                                ConfirmWindow.Instance.Close();
                                CommanderDetailController.Instance.Hide(true);
                                m_State = eState.eSettle;
                                // eAskOneMore is entered only from the branch where a tutorial
                                // manager exists, so Instance is non-null here.
                                TutorialMainManager.Instance.gotoNextState();
                                break;
                        }
                    }
                    break;
                case eState.eSettle:

                    // The shown handle is destroyed unless the same handle is still queued for
                    // display.
                    if (!m_TextureIDQueue.Contains(m_LargeCharaHandle))
                    {
                        DynamicAssetMaker.Instance.DestroyAsset(m_LargeCharaHandle);
                    }

                    m_RoopNum--;

                    // By now the prefetch has usually queued the next handle, because it runs
                    // during ePlayRest. If that load is ready the card plays at once; otherwise
                    // the machine waits in eWaitTextureCashing.
                    if (m_TextureIDQueue.Count > 0)
                    {
                        m_CurrentCardData = m_CardDataQueue.Dequeue();	// 動的画像はキャラってことよね
                        m_LargeCharaHandle = m_TextureIDQueue.Dequeue();

                        if (DynamicAssetMaker.Instance.Sync(m_LargeCharaHandle))
                        {
                            //\~english 動的画像はキャラってことよね
                            SetCharaTexture(DynamicAssetMaker.Instance.GetAtlasArray(m_LargeCharaHandle)[0]);

                            CardParam.Element cardParam = CardParam.Get(m_CurrentCardData.cardID);
                            m_Anim.SetRarity(cardParam.m_Rarity);

                            m_State = eState.ePlayRest;
                            if (m_bPlayShort)
                            {
                                m_Anim.PlayShort(ROOP_START_SEC);
                                //\~english Visible on short skip
                                m_ShortBG.SetActive(true);
                            }
                            else
                            {
                                // Later cards in full mode also start at ROOP_START_SEC, with the
                                // short sound effect played first.
                                m_Anim.PlayShortSE();
                                m_Anim.Play(ROOP_START_SEC);
                                //\~english 通常表示中は非表示
                                m_ShortBG.SetActive(false);
                            }

                            m_AnimCamera.SetActive(true);
                            m_SkipObject.SetActive(true);
                        }
                        else
                        {
                            //\~english Texture wiat
                            m_State = eState.eWaitTextureCashing;
                            // アセット読み込み中待ち表示を出す。
                            LoadingIndicater.Instance.Activate(true);
                        }

                        
                    }
                    else
                    {
                        //\~english Back to volume before play
                        SoundManager.Instance.SetVolumBgm(1.0f, 1.0f);
                        // No handle is left queued, so the run ends and the BGM volume is
                        // restored.
                        m_State = eState.eIdle;
                        m_MaxRarity = -1;
                    }
                    break;
                case eState.eWaitTextureCashing:

                    // Polls the handle that eSettle dequeued. Once it is ready, this state starts
                    // playback the same way eSettle does.
                    if (DynamicAssetMaker.Instance.Sync(m_LargeCharaHandle))
                    {
                        LoadingIndicater.Instance.Deactivate();
						SetCharaTexture(DynamicAssetMaker.Instance.GetAtlasArray(m_LargeCharaHandle)[0]);

                        m_State = eState.ePlayRest;
                        if (m_bPlayShort)
                        {
                            m_Anim.PlayShort(ROOP_START_SEC);
                            m_ShortBG.SetActive(true);
                        }
                        else
                        {
                            m_Anim.PlayShortSE();
                            m_Anim.Play(ROOP_START_SEC);
                            m_ShortBG.SetActive(false);
                        }

                        m_AnimCamera.SetActive(true);
                        m_SkipObject.SetActive(true);
                    }

                    break;
                case eState.eWaitTextureDelete:

                    // A handle is destroyed only after its load has completed, then a garbage
                    // collection runs. The loop repeats with the next handle until the delete
                    // queue is empty.
                    if (DynamicAssetMaker.Instance.Sync(m_LargeCharaHandle))
                    {
                        DynamicAssetMaker.Instance.DestroyAsset(m_LargeCharaHandle);
                        System.GC.Collect();

                        // This branch goes on while the delete queue holds items.
                        if ( m_DeleteTextureIDQueue.Count > 0 )
                        {
                            m_LargeCharaHandle = m_DeleteTextureIDQueue.Dequeue();
                        }
                        else
                        {
                            LoadingIndicater.Instance.Deactivate();
                            m_State = eState.eIdle;
                            m_MaxRarity = -1;

                            //\~english Back sound
                            SoundManager.Instance.SetVolumBgm(1.0f, 1.0f);
                        }
                    }
                    else
                    {
                        // While a load is pending, the method returns before the shared prefetch
                        // block.
                        return;
                    }

                    break;
                default:
                    break;
            }


            //消すよりは隣を生成したほうがまだ早い

            //\~english Create the next one
            if (m_State > eState.eWaitSwipe &&
                m_State != eState.eWaitTextureDelete &&
                m_TextureDataQueue.Count > 0 && m_TextureIDQueue.Count < 1)
            {
                ABVersionParam.Element param = m_TextureDataQueue.Dequeue();
                uint handle = DynamicAssetMaker.Instance.CreateAtlas(param.m_FolderName + param.m_FileName, param.m_Version, AtlasDynamicMaker.eLoadType.ABundle, clsCommonDefine.eRenderOrder.BackGround, 512f, 512f, 0, AtlasDynamicMaker.eShader.ZOff);
                m_TextureIDQueue.Enqueue(handle);
            }
        }
    }

    /// <summary>
    /// The caller must queue all cards with SetCardData before this call, because m_bSingle is
    /// computed from the queue count now.
    /// </summary>
    public void Play()
    {
        //\~english Execute processing of each state in UpdateMain ()	\~japanese UpdateMain()の中で各ステータスの処理を実行する
        m_State = eState.eInitialize;
        m_bPlayShort = false;
        m_bSingle = (m_CardDataQueue.Count <= 1) ? true : false;
        m_Anim.Initialize(0f);
    }
    /// <summary>
    /// Unlike Play, this does not call m_Anim.Initialize. It starts every card at ROOP_START_SEC.
    /// </summary>
    public void ShortPlay()
    {
        //\~english Execute processing of each state in UpdateMain ()	\~japanese UpdateMain()の中で各ステータスの処理を実行する
        m_State = eState.eInitialize;
        m_bPlayShort = true;
        m_bSingle = (m_CardDataQueue.Count <= 1) ? true : false;
    }
    /// <summary>
    /// Stays true from Play or ShortPlay until eSettle or eWaitTextureDelete returns the machine to
    /// idle.
    /// </summary>
    public bool IsPlaying()
    {
        return !(m_State == eState.eIdle);
    }
    private void SetCharaTexture(UIAtlas atlas)
    { 
        m_Anim.SetCharaTexture(atlas.texture);
    }

    /// <summary>
    /// The texture path comes from the card's texture ID through ABVersionParam. For example,
    /// rarities 2, 4 and 3 queued in turn leave m_MaxRarity at 4 and m_RoopNum at 3.
    /// </summary>
    public void SetCardData(CardData data, bool bDispDetail)
    {
        m_CardDataQueue.Enqueue(data);

        CardParam.Element cardParam = CardParam.Get(data.cardID);
        ABVersionParam.Element param = ABVersionParam.Get(cardParam.m_CardTextureID);

        m_TextureDataQueue.Enqueue(param);

        m_bDispDetailQueue.Enqueue(bDispDetail);

        if (m_MaxRarity < cardParam.m_Rarity)
        {
            m_MaxRarity = cardParam.m_Rarity;
        }

        m_RoopNum = m_CardDataQueue.Count;
    }

    public void SetAnimKind(ShopGachaAnim.eKind kind )
    {
        //アニメーションを選択
        m_Anim.SetKind(kind);
    }

    //! スキップ

    private void OnClickSkipButton()
    {
        // In single mode only the current animation is skipped. The state machine then continues
        // into the detail dialog as normal.
        if(m_bSingle)
        {
            m_Anim.Skip();
            return;
        }

        m_SkipObject.SetActive(false);

        m_Anim.Skip();
        m_AnimCamera.SetActive(false);
        m_SkipObject.SetActive(false);
        m_ShortBG.SetActive(false);

        //\~english Delete queue set	\~japanese 削除Queueセット
        m_DeleteTextureIDQueue.Enqueue(m_LargeCharaHandle);
        // The current handle goes first, then the queued handles without duplicates. With current
        // handle A and queued handle B, the delete queue holds A and B; A is taken now and B after
        // A is destroyed.
        foreach (var handle in m_TextureIDQueue)
        {
            if (!m_DeleteTextureIDQueue.Contains(handle))
            {
                m_DeleteTextureIDQueue.Enqueue(handle);
            }
        }

        // The first handle to delete becomes the current one, because eWaitTextureDelete polls
        // m_LargeCharaHandle.
        m_LargeCharaHandle = m_DeleteTextureIDQueue.Dequeue();

        m_TextureIDQueue.Clear();
        m_CardDataQueue.Clear();
        m_TextureDataQueue.Clear();
        m_bDispDetailQueue.Clear();

        // The card, handle, texture path and detail flag queues are cleared, and the
        // prefetch does not run in eWaitTextureDelete.
        m_State = eState.eWaitTextureDelete;

        // The loading indicator stays on until eWaitTextureDelete empties its queue.
        LoadingIndicater.Instance.Activate(true);
 
    }
}
