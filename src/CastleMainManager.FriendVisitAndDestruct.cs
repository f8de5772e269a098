/*
 * Runs the castle screen's friend-visit and building-destruction flows as step methods that return
 * early until their condition is met, then move on by assigning State. A friend visit rebuilds the
 * buildings and background from the server's visit data, waits for the background to load, then
 * fades into eFriendMain. The prev/next buttons request a new visit; on success they fade in,
 * rebuild and wait again. Update turns a mouse release that was not a drag into a building tap,
 * rejecting taps on fully transparent sprite pixels. Destruction confirms, checks the coin cap,
 * plays one explosion per destructible building in turn, then charges the cost, removes the
 * buildings and pops the saved state.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class CastleMainManager : MonoBehaviour
{       
    /// <summary>
    /// Builds the visited friend's castle from m_RDHTownVisit. It clears the old buildings and
    /// creates new ones from the friend data, which also fills a CastleDataManager used for the
    /// effect ID and the background. It then swaps the own-castle UI for the friend UI and sets the
    /// like-button sprite from isLiked. It ends in eWaitFriendLordBG so that waitFriendLordBG can
    /// wait for the background to finish loading.
    /// </summary>
    private void friendSetup()
    {
        CastleStorehouse.Instance.Hide();
        m_GetEstateDirection.gameObject.SetActive(false);
        // DestroyAll runs before Setup so that no building from the previous castle is left beside
        // the friend's buildings.
        m_BuildingObjectManager.DestroyAll();
        m_BuildingObjectManager.Setup(TWEEN_BUILDING_ROTATION_IN);

        // 建てる
        CastleDataManager castleManager;
        BuildingParam.eID buildingID =
            m_BuildingObjectManager.CreateFromFriendCastleData(
                m_RDHTownVisit,
                out castleManager
            );
        // castleManager is filled through the out parameter of the call above, so it can only be
        // read after that call.
        m_FriendEffectID = castleManager.effectID;
        
        m_GridManager.SetupBGManager(castleManager);
        
        m_MineUI.SetActive(false);
        m_FriendUI.SetActive(true);

        // The pushed sprite is used when the server reports the castle as liked, and the normal
        // sprite otherwise.
        m_bIIne = m_RDHTownVisit.isLiked;
        {
            m_SpriteIineBack.spriteName = m_bIIne
                                        ? TEXTURE_NAME_IINE_BUTTON_PUSHED
                                        : TEXTURE_NAME_IINE_BUTTON_NORMAL;
        }
        m_PlayerInfo.FriendDisp(buildingID, m_VisitFriendName, m_VisitFriendLv, m_RDHTownVisit);
        m_BadgeCastle.Hide();

        //友達カードデータを作る(ロードアセットはなし)
        m_FriendCardData = new CardData();
        // The card is built only from the commander ID, level and break count in the visit
        // response.
        m_FriendCardData.SetParameterByLevel((CardParam.eID)m_RDHTownVisit.commanderId,m_RDHTownVisit.commanderLevel,m_RDHTownVisit.commanderBreakCount);
        
        // The friend-castle panel is shown and initialized only when the list is in the
        // friend-table or friend-application state. In any other state its arrow is disabled
        // before the panel is hidden.
        if(m_List.GetState() == CastleListManager.eState.eFriendTable ||
           m_List.GetState() == CastleListManager.eState.eFriendApplication)
        {
            m_FriendCastle.gameObject.SetActive(true);
            m_FriendCastle.Initialize();
        }
        else
        {
            m_FriendCastle.DisableArrow();
            m_FriendCastle.gameObject.SetActive(false);
        }


        State = eState.eWaitFriendLordBG;
    }
    /// <summary>
    /// Polls the background manager until it stops loading, then hides the loading indicator,
    /// starts the fade-out and enters eFriendMain.
    /// </summary>
    private void waitFriendLordBG()
    {
        if(m_GridManager.GetBGManager().IsLoading())
        {
            return;
        }

        LoadingIndicater.Instance.Deactivate();
        LoadAnimManager.Instance.FadeOut();
        State = eState.eFriendMain;
    }
    /// <summary>
    /// Reached after a successful prev/next switch. It waits until the fade-in ends so that the
    /// rebuild happens behind the fade. It repeats friendSetup's rebuild but always initializes the
    /// friend-castle panel, because this path starts from the friend list.
    /// </summary>
    private void friendChangeWaitLoadAnim()
    {
        if(LoadAnimManager.Instance.IsEndFadeIn() == false)
        {
            return;
        }

        CastleStorehouse.Instance.Hide();
        m_GetEstateDirection.gameObject.SetActive(false);
        m_BuildingObjectManager.DestroyAll();
        m_BuildingObjectManager.Setup(TWEEN_BUILDING_ROTATION_IN);

        // 建てる
        CastleDataManager castleManager;
        BuildingParam.eID buildingID =
            m_BuildingObjectManager.CreateFromFriendCastleData(
                m_RDHTownVisit,
                out castleManager
            );
        m_FriendEffectID = castleManager.effectID;
        
        m_GridManager.SetupBGManager(castleManager);
        
        m_MineUI.SetActive(false);
        m_FriendUI.SetActive(true);

        m_bIIne = m_RDHTownVisit.isLiked;
        {
            m_SpriteIineBack.spriteName = m_bIIne
                                        ? TEXTURE_NAME_IINE_BUTTON_PUSHED
                                        : TEXTURE_NAME_IINE_BUTTON_NORMAL;
        }
        m_PlayerInfo.FriendDisp(buildingID, m_VisitFriendName, m_VisitFriendLv, m_RDHTownVisit);
        m_BadgeCastle.Hide();

        //友達カードデータを作る(ロードアセットはなし)
        m_FriendCardData = new CardData();
        m_FriendCardData.SetParameterByLevel((CardParam.eID)m_RDHTownVisit.commanderId,m_RDHTownVisit.commanderLevel,m_RDHTownVisit.commanderBreakCount);
        
        m_FriendCastle.Initialize();

        // The blackboard and UI barrier raised when the switch began are released only here, after
        // the new castle is built.
        CommonBlackBoardController.Instance.Hide();
        m_UIBarrier.SetActive(false);
        

        State = eState.eWaitFriendChangeLordBG;
    }
    /// <summary>
    /// Same wait as waitFriendLordBG, but reached from the friend-switch path.
    /// </summary>
    private void waitFriendChangeLordBG()
    {
        if(m_GridManager.GetBGManager().IsLoading())
        {
            return;
        }

        LoadingIndicater.Instance.Deactivate();
        LoadAnimManager.Instance.FadeOut();
        State = eState.eFriendMain;
    }
    /// <summary>
    /// Waits for the error window's button, then lowers the blackboard and barrier and returns to
    /// eFriendMain. The list selection is untouched, because CallBackChangeTownVisit moves it only
    /// after the data checks pass.
    /// </summary>
    private void waitFriendChangeCastleErrorWindow()
    {
        if(ErrorWindow.Instance.IsPushButton())
        {
            CommonBlackBoardController.Instance.Hide();
            m_UIBarrier.SetActive(false);
            ErrorWindow.Instance.Close();

            State = eState.eFriendMain;
        }
    }
    
    /// <summary>
    /// Only arrows that are currently active are tweened; bOut is passed through to PlayTween as
    /// the direction.
    /// </summary>
    private void FadeFriendChangeButton(bool bOut)
    {
        if(m_FriendChangeLeft.activeSelf == true)
        {
            PlayTween(m_FriendChangeLeft, bOut, 11);
        }
        if(m_FriendChangeRight.activeSelf == true)
        {
            PlayTween(m_FriendChangeRight,bOut,11);
        }
    }

    /// <summary>
    /// Does nothing while the apply button is inactive.
    /// </summary>
    private void FadeFriendApplyButton(bool bOut)
    {
        if(m_FriendApplyButton.activeSelf == false)
        {
            return;
        }

        PlayTween(m_FriendApplyButton,bOut,11);
    }
    
    // フレンド切り替え
    void OnClickPrevButton(GameObject go)    
    {
        // Ignored outside eFriendMain, so a second tap while a switch is pending cannot start
        // another visit.
        if(m_State != eState.eFriendMain)
        {
            return;
        }

        // The list controller at slot 8 is cast to FriendTableListController; the cast throws if
        // another type sits there.
        FriendTableListController listController= (FriendTableListController)m_List.m_ListControllerArray[8];
        int iCurrentIndex = listController.GetSelectedDataIndex();
        int iFriendListCount = listController.GetFriendDispListCount();

        // At index 0 there is no previous friend, so the tap is dropped; the list does not wrap
        // around.
        if(iCurrentIndex-1 <0)
        {
            return;
        }

         // m_iNextFriendIndex keeps the target index until CallBackChangeTownVisit commits it to
         // the list after a successful load.
         m_iNextFriendIndex = iCurrentIndex-1;
        RDHTypes.Friendship friend = listController.GetFriendDispList()[m_iNextFriendIndex];
        // Runs before KickChangeTownVisit, which sends the request with m_VisitFriendID and
        // m_VisitFriendTownID.
        Instance.SetVisitParam(friend.playerId,friend.level, friend.name ,0);  

        // While the barrier is active, isEnableBuildingInput returns false, so building taps are
        // blocked during the request.
        m_UIBarrier.SetActive(true);
        KickChangeTownVisit();

        State = eState.eWaitFriendChangeTownVisit;        
    }
    // フレンド切り替え
    void OnClickNextButton(GameObject go)    
    {
        if(m_State != eState.eFriendMain)
        {
            return;
        }

        FriendTableListController listController= (FriendTableListController)m_List.m_ListControllerArray[8];
        int iCurrentIndex = listController.GetSelectedDataIndex();
        int iFriendListCount = listController.GetFriendDispListCount();

        // Example: with 5 friends and current index 4, 4 + 1 >= 5, so the tap is ignored.
        if(iCurrentIndex+1 >= iFriendListCount)
        {
            return;
        }

         m_iNextFriendIndex = iCurrentIndex+1;
        RDHTypes.Friendship friend = listController.GetFriendDispList()[m_iNextFriendIndex];
        Instance.SetVisitParam(friend.playerId,friend.level, friend.name ,0);  

        m_UIBarrier.SetActive(true);
        KickChangeTownVisit();

        State = eState.eWaitFriendChangeTownVisit;      
    }

    // フレンド切り替え訪問開始
    private void KickChangeTownVisit()
    {
        // Shows the loading indicator and the blackboard, then sends Town.Visit with
        // CallBackChangeTownVisit as the callback and DialogCancel as the retry mode.
        LoadingIndicater.Instance.Activate(true);
        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
        
        GameServer.Town.Visit(
            new GameServer.Callback(CallBackChangeTownVisit),
            //ここからはTownVisitに渡すパラメータ
            m_VisitFriendID,
            m_VisitFriendTownID,
            GameServer.eRetry.DialogCancel
        );

    }
    // フレンド切り替え訪問終わった
    private void CallBackChangeTownVisit( RDHBase rd ){
		// Stores the response as m_RDHTownVisit and decodes its gridData into a CastleDataManager.
		// With no grid data or zero buildings, it opens the error window and waits in
		// eWaitFriendChangeCastleErrorWindow. Otherwise it commits m_iNextFriendIndex to the list
		// and starts the fade-in, after which friendChangeWaitLoadAnim rebuilds the castle.
		LoadingIndicater.Instance.Deactivate();
		
		// The cast throws InvalidCastException if the callback receives a response of another
		// type.
		m_RDHTownVisit = (RDHTownVisit)rd;
		// On an error or a non-success result, the blackboard is hidden and State is set to
		// eFriendMain; execution then continues to the grid-data check below.
		if( m_RDHTownVisit.IsErrorHappened() == true
		||  m_RDHTownVisit.GetResult() != GameServer.eResult.SUCCESS ){
			// ロード失敗
            CommonBlackBoardController.Instance.Hide();
            State = eState.eFriendMain;
		}	
		
        CastleDataManager castleData = null;
        if(m_RDHTownVisit.gridData != null)
        {
            castleData = new CastleDataManager();
            castleData.ImportBinary(m_RDHTownVisit.gridData);  
        }

		// The null test comes first, so GetBuildingDataArray is never called on a null manager; an
		// empty building array is handled the same way as missing data.
		if(castleData == null || castleData.GetBuildingDataArray().Length <= 0)
		{
            ErrorWindow.Instance.SetText("遊びに行けませんでした。");
            ErrorWindow.Instance.Open();
            State = eState.eWaitFriendChangeCastleErrorWindow;
            return;
        }

        // リストで現在の選択インデックスを変更する。
        FriendTableListController listController= (FriendTableListController)m_List.m_ListControllerArray[8];
        // The selection moves only here, after the visit data has passed the checks above.
        listController.SetSelectedDataIndex(m_iNextFriendIndex);

        LoadingIndicater.Instance.Activate(true);
        LoadAnimManager.Instance.FadeIn();
        State = eState.eFriendChangeWaitLoadAnim;
    }

    /// <summary>
    /// Every assignment stores m_State and, when building touch is on, sets m_bLockBuildingTouch.
    /// The lock makes the next isEnableBuildingInput check fail, and Update clears it right after
    /// that check, so a state change swallows one frame of building input.
    /// </summary>
    private eState State
    {
        set
        {
            m_State = value;
            if(SystemDataManager.Instance.touchBuilding == true)
            {
                lockBuildingTouch();
            }
        }
    }

    /// <summary>
    /// When building touch is off or a tutorial is running, the click goes straight to OnReleaseBG
    /// with touch enabled. In the other case Update's own hit test handles taps, because those are
    /// exactly the conditions under which isEnableBuildingInput allows it.
    /// </summary>
    private void OnClickBuilding(GameObject go)
    {
        if(SystemDataManager.Instance.touchBuilding == false ||
           TutorialMainManager.Instance != null)
        {
            m_bTouchEnable = true;
            OnReleaseBG(go);
        }
        else
        {
            lastOnClickBuildingObject = go; // チュートリアルでOKが押された時に再生成
        }
    }

    public void Update()
    {
        // The input check is read before the lock is cleared, so a lock set by a State change
        // blocks exactly this one check.
        bool bInput = isEnableBuildingInput();
        
        m_bLockBuildingTouch = false; // updateが終了したらいったん解除

        if( !bInput ){
            return;
        }

        if(m_GridManager != null &&
           m_BuildingObjectManager != null)
        {
            if(Input.GetMouseButtonUp(0))
            {
                // A release that ends a drag of more than 10 pixels only clears the drag flag and
                // skips the tap.
                if(m_bLockDragBuilding)
                {
                    m_bLockDragBuilding = false;
                    return;
                }

                // iPhoneでもNGUIが動くようにする
                bool bMobile = (  Application.platform == RuntimePlatform.WindowsEditor 
                              || Application.platform == RuntimePlatform.OSXEditor );
                               
                // UICamera.current is pointed at the event handler while NGUI processes the mouse
                // and touches, then reset to null.
                UICamera.current = UICamera.eventHandler;
                if(UICamera.current.useMouse || UICamera.current.useTouch && bMobile)
                {
				    UICamera.current.ProcessMouse();
                }
                
                // スマホのタッチをクリアする
                UICamera.current = UICamera.eventHandler;
                if(UICamera.current.useTouch == true)
                {
				    UICamera.current.ProcessTouches();
                }
                
                UICamera.current = null;

                Vector2 vScreenPos = Input.mousePosition;
                
                // The grid lookup and the raycast use NGUI's lastTouchPosition, while the pixel
                // test and the later grid position use Input.mousePosition (vScreenPos).
                Vector2 beginGridPos = m_GridManager.ScreenPosToGridPos(UICamera.lastTouchPosition);
                
                BuildingObject bo = m_BuildingObjectManager.GetObjectByGridPos(beginGridPos);
                if(bo == null)
                {// タッチから建物を特定する

                    RaycastHit hit;

                    bool isHitTest = UICamera.Raycast(UICamera.lastTouchPosition, out hit);
                    if(isHitTest == true)
                    {
                        // The hit collider sits on a child of the building, so the BuildingObject
                        // is read from its parent; if the parent has none, bo stays null.
                        bo = hit.collider.gameObject.transform.parent.gameObject.GetComponent<BuildingObject>();

                        // uvTextureから透過かどうか判断
                        if(bo != null)
                        {
                            // ここでタッチされた座標のテクスチャを引っ張ってくる
                            Vector2 bgPos=  m_GridManager.BGPosToScreenPos(bo.m_Sprite.transform.localPosition);
                            Debug.Log("spriteBuildingPos x:" + bgPos.x + " y:" + bgPos.y);
                            

                            // テクスチャSize
                            UIAtlas.Sprite data = bo.m_Sprite.atlas.GetSprite(bo.m_Sprite.spriteName);
                            Rect textureRect = data.inner;
                            Debug.Log("textureRect x:" + textureRect.x + " y:" + textureRect.y + " width:" + textureRect.width + " height:" + textureRect.height);
                            
                            // タッチ位置からテクスチャのオフセットを求める(100で割ってあるので実サイズ)
                            Vector2 textureOffset = (vScreenPos - bgPos);  
                            Debug.Log("textureOffset x: " + textureOffset.x + " y: " + textureOffset.y);
                            
                            // scale
                            float scaleX = bo.m_Sprite.transform.localScale.x / 100.0f;
                            float scaleY = bo.m_Sprite.transform.localScale.y / 100.0f;
                            
                            // These two world sizes are only written to the log.
                            float fWidth_World = textureRect.width / 100.0f;
                            float fHeight_World = textureRect.height / 100.0f;
                            
                            Debug.Log("textureBase width: " + fWidth_World + " height: " + fHeight_World);

                            Debug.Log("scale x: "+scaleX + " y: " + scaleY + " BGScale:" + m_GridManager.GetBGScale() );   
                            scaleX *= m_GridManager.GetBGScale();
                            scaleY *= m_GridManager.GetBGScale();

                            // こいつをテクスチャのピクセルサイズにするScale係数
                            Debug.Log("scale x: "+scaleX + " y: " + scaleY);   
                                                       
                            textureOffset.x*= scaleX;
                            textureOffset.y*= scaleY;
                            
                            Debug.Log("calc textureOffset x: " + textureOffset.x + " y: " + textureOffset.y);
                            
                            // Textureの起点を求める
                            Vector2 atlasBase = new Vector2(textureRect.xMin + textureRect.width / 2.0f, textureRect.yMin + textureRect.height);
                            Debug.Log("atlasBase x:" + atlasBase.x + " y:" + atlasBase.y); 
                            
                            Texture2D notifyAtlasTexture = (Texture2D)bo.m_Sprite.atlas.texture;
                            
                            // pixel座標に変換
                            textureOffset.x = atlasBase.x + textureOffset.x;
                            // Texture2D.GetPixel counts rows from the bottom, so the row is
                            // flipped against the texture height. Example: height 512, atlasBase.y
                            // 100 and an offset of 30 give 512 - (100 - 30) = 442.
                            textureOffset.y = notifyAtlasTexture.height - (atlasBase.y - textureOffset.y);
                            
                            Debug.Log("calc textureOffset x: " + textureOffset.x + " y: " + textureOffset.y); 



                            // The whole atlas is blitted into a temporary RenderTexture and read
                            // back with ReadPixels, which reads from the active render texture.
                            // This gives a readable copy for one GetPixel call; the temporary
                            // texture and the copy are released right after.
                            RenderTexture rt = RenderTexture.GetTemporary(notifyAtlasTexture.width, notifyAtlasTexture.height, 0, RenderTextureFormat.Default); 
                            RenderTexture.active = rt; 
                            
                            Graphics.Blit(notifyAtlasTexture, rt); 
                            
                            Texture2D notifyReadableTexture = new Texture2D(notifyAtlasTexture.width, notifyAtlasTexture.height, TextureFormat.ARGB32, false); 
                            notifyReadableTexture.ReadPixels(new Rect(0.0f, 0.0f, notifyAtlasTexture.width, notifyAtlasTexture.height), 0, 0); 
                            notifyReadableTexture.Apply(); 

                            //変換したピクセル座標のピクセル値を取得
                            Color pixelColor = notifyReadableTexture.GetPixel( (int) textureOffset.x, (int) textureOffset.y );

                            RenderTexture.ReleaseTemporary(rt); 
                            RenderTexture.active = null;
                            Object.Destroy(notifyReadableTexture); 
                            notifyReadableTexture = null;

                           
                            Debug.Log("notifyTexture format:" + notifyAtlasTexture.format);
                            Debug.Log("pixel color r: " + string.Format("{0:X1}/{1}",(int)pixelColor.r,pixelColor.r) + 
                                         " g: " + string.Format("{0:X1}/{1}",(int)pixelColor.g,pixelColor.g) +
                                         " b: " + string.Format("{0:X1}/{1}",(int)pixelColor.b,pixelColor.b) +
                                         " a: " + string.Format("{0:X1}/{1}",(int)pixelColor.a,pixelColor.a));
                            
                            // 少しでも乗ってたらあたりにしてみよう(タップずれしなくなるのでたまに挙動がへんかも)
                            if(pixelColor.a == 0.0f) // Building範囲外
                            {
                                bo = null;
                            }
                        }
                    }
                }            
                
                // The tap goes through only when the building's drag listener is disabled.
                if(bo != null &&
                   bo.m_DragEventListener.enabled == false)
                {
                    Debug.Log("getTouchedPos x: "+ vScreenPos.x + " y: " + vScreenPos.y);
                
                    Vector2 touchPos = m_GridManager.ScreenPosToGridPos(vScreenPos);
                    touchPos = m_GridManager.GridPosToBGPos(touchPos);
                    Vector3 viewPos  = UICamera.currentCamera.ScreenToViewportPoint(new Vector3(vScreenPos.x,vScreenPos.y,0.0f));
                    Vector3 worldPos = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(vScreenPos.x,vScreenPos.y,0.0f));
                    Debug.Log("touch BGPos x: "+ touchPos.x + " y: " + touchPos.y);   
                    Debug.Log("touch viewPos x:"+ viewPos.x + " y:" + viewPos.y);
                    Debug.Log("touch worldPos x:" + worldPos.x + " y:" + worldPos.y);
                
                    Vector2 buildingPos = m_GridManager.BGPosToScreenPos(bo.m_Sprite.transform.localPosition);
                    Debug.Log("spriteBuildingPos x:"+ buildingPos.x + " y:" + buildingPos.y);
                    
                    viewPos  = UICamera.currentCamera.ScreenToViewportPoint(new Vector3(buildingPos.x,buildingPos.y,0.0f));
                    worldPos = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(buildingPos.x,buildingPos.y,0.0f));
                    // FindChild returns null when there is no child named "default", and reading
                    // .gameObject from that null throws.
                    GameObject go = bo.gameObject.transform.FindChild("default").gameObject;

                    Debug.Log(go.name);


                    // When NGUI has no current touch, touch 0 is fetched and given the release
                    // position so that OnReleaseBG has a touch to read.
                    if(UICamera.currentTouch == null)
                    {
                        UICamera.currentTouch = UICamera.GetTouch(0);                    
                        UICamera.currentTouch.pos = vScreenPos;
                    }
                    
                    m_bTouchEnable = true;

                    OnReleaseBG(go);
                }

            }
            else if(Input.GetMouseButtonDown(0))
            {
                // The press position is the origin used to measure a drag while the button is
                // held.
                m_vLockBeginPos = Input.mousePosition;
            }
            else if(Input.GetMouseButton( 0) )
            {
                float fMove = (m_vLockBeginPos - Input.mousePosition).magnitude;
                // Example: a press at (100, 100) that is now at (106, 108) has moved exactly 10,
                // which is not over 10, so it is not yet a drag.
                if(fMove > 10.0f)
                {
                    m_bLockDragBuilding = true;
                }
            }
        }
    }
    /// <summary>
    /// Building input is allowed only when every check passes: building touch is on, no tutorial is
    /// running, the state is in the allowed list, the friend castle is not in balloon state, no
    /// barrier or window blocker is up, the fade-out has ended with no blackboard shown, and the
    /// touch lock is clear.
    /// </summary>
    private bool isEnableBuildingInput()
    {
        // ブロックがあるなら見ない
        if(SystemDataManager.Instance.touchBuilding == false)
        {
            return false;
        }

        // チュートリアル中は出さない(仮)
        if(TutorialMainManager.Instance != null)
        {
            return false;
        }

        // The listed states fall through to the remaining checks; any other state rejects input.
        switch(m_State)
        {
        case eState.eMain:
        case eState.eMapView:
            break;
        case eState.eFriendMain:
        case eState.eFriendMapView:
        case eState.eFriendBuildingMenu:
            break;
        case eState.eEditBuilding:
        case eState.eReduceTime:
        case eState.eMoveBuilding:
        case eState.eRangeSelection:
            break;
        default:
            return false;
        }

        // マップにタッチしても、バルーンが置かれている部分をタッチしたか
        if(m_FriendCastle.GetState() == FriendCastle.State.eBalloon)
        {
            return false;
        }

        // タッチできないか 出力ウインドウが出ているなら無理
        if(m_UIBarrier.activeSelf == true || 
           ConfirmWindow.Instance.m_TouchBlocker.activeSelf == true ||
           ErrorWindow.Instance.m_TouchBlocker.activeSelf == true)
        {
            return false;
        }

        // ロードアニメが終わっているか
        if(LoadAnimManager.Instance.IsEndFadeOut() == false ||
           CommonBlackBoardController.Instance.isDisplayed == true)
        {
            return false;
        }
        
        if(m_bLockBuildingTouch == true)
        {
            return false;
        }

        return true;
    }
    private void lockBuildingTouch()
    {
        m_bLockBuildingTouch = true;
    }

    /// <summary>
    /// Polls the dialog until UpdateMain reports it is done. Yes opens the range-destruction
    /// window; No returns to moving the range selection. Any other answer leaves the state
    /// unchanged, so the poll repeats.
    /// </summary>
    private void waitConfirmInvalidBuildingDestroy()
    {
        if(m_Dialog.UpdateMain() == false)
        {
            return;
        }
        ConfirmWindow.eAnswer answer = m_Dialog.GetAnswer();

        switch(answer){
        case ConfirmWindow.eAnswer.eYes:// 強引に破壊
            openDestructWindow();
            State = eState.eWaitConfirmDestructRangeSelection;
            break;
        case ConfirmWindow.eAnswer.eNo:// 移動を続ける
            CommonBlackBoardController.Instance.Hide();
            m_BGBarrier.DisableCollider();
            dispRangeSelectMenu();
            State = eState.eRangeSelectionMoveBuilding;
            break;
        }
    }
    private void waitConfirmDestructRangeSelection()
    {
        // Only Yes and Close act; any other answer state keeps the window open and the poll
        // repeating.
        BuildDestructConfirmWindowRangeSelection.eAnswerState answer 
            = m_BuildDestructConfirmWindowRangeSelection.GetAnswerState();
        if(answer == BuildDestructConfirmWindowRangeSelection.eAnswerState.eYes ||
           answer == BuildDestructConfirmWindowRangeSelection.eAnswerState.eClose)
        {
            m_BuildDestructConfirmWindowRangeSelection.Close();
         
            if(answer == BuildDestructConfirmWindowRangeSelection.eAnswerState.eYes)
            {
                BuildingParam.Element buildingParam = BuildingParam.Get(getBuildingObject().GetID());

                //料金が上限越えするとき
                LevelParam.Element levelParam = LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level);
                // The confirmation appears when the current coin count plus the destroy cost would
                // exceed the cap for the player's level. Example: 900 + 200 > 1000 asks first. The
                // cost is the total for the whole range selection.
                if(UserDataManager.Instance.GetPlayerDataManager().zeni + m_BuildingObjectList.GetDestroyCost() > levelParam.trade_max)
                {
                    // The over-cap dialog reuses m_Dialog, which
                    // waitConfirmOverLimitRyoForDestructRangeSelection then polls.
                    openDestroyOverConfirm();
                    State = eState.eWaitConfirmOverLimitRyoForDestructRangeSelection;
                }
                else
                {
                    // 強制撤去
                    playBuildingDestructEffct();
                    // playBuildingDestructEffct only hides the blackboard;
                    // waitBuildingDestructFade waits for it to be fully hidden before the effects
                    // start.
                    State = eState.eWaitBuildingDestructFade;
                }
            }
            else if(answer == BuildDestructConfirmWindowRangeSelection.eAnswerState.eClose)
            {
                // Close throws away the destruct lists built by createDestructEffect and returns
                // to range selection with the background barrier off.
                clearDestructList();
                CommonBlackBoardController.Instance.Hide();
                dispRangeSelectMenu();
                m_BGBarrier.DisableCollider();
                State = eState.eRangeSelectionMoveBuilding;
            }
        }
    }
    /// <summary>
    /// Yes destroys the buildings despite the cap; No clears the destruct lists and returns to
    /// range selection.
    /// </summary>
    private void waitConfirmOverLimitRyoForDestructRangeSelection()
    {        
        if(m_Dialog.UpdateMain() == false)
        {
            return;
        }
        ConfirmWindow.eAnswer answer = m_Dialog.GetAnswer();
        
        switch(answer){
        case ConfirmWindow.eAnswer.eYes:
            playBuildingDestructEffct();
            State = eState.eWaitBuildingDestructFade;         
            break;
        case ConfirmWindow.eAnswer.eNo: // Noが部屋選択に戻る
            clearDestructList();
            CommonBlackBoardController.Instance.Hide();
            m_BGBarrier.DisableCollider();
            dispRangeSelectMenu();
            State = eState.eRangeSelectionMoveBuilding;
            break;
        }
    }

    /// <summary>
    /// Raises the blackboard and the background barrier before the Yes/No dialog and hides the
    /// building menu; waitConfirmInvalidBuildingDestroy reads the answer.
    /// </summary>
    private void openInvalidBuildingConfirm()
    {
        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
        m_BGBarrier.EnableCollider();
        // 重なるところは進めない子か
        ConfirmWindowLight.DIALOG_ARG arg;
        arg = new ConfirmWindowLight.DIALOG_ARG();
        arg.m_eType = ConfirmWindowLight.DialogType.eYesNo;
        arg.m_strText = GameMessage.Get(GameMessage.eID.BuildingText_InvalidDestroy_Text);
        arg.m_strSubTitle = GameMessage.Get(GameMessage.eID.BuildingText_InvalidDestroy_SubTitle);
        arg.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;

        m_Dialog.Setup(arg);
        m_Dialog.Open();
        m_BuildingMenu.Hide();
    }
    /// <summary>
    /// Leaves the blackboard and barrier alone, as they are still up from the destruct window.
    /// </summary>
    private void openDestroyOverConfirm()
    {
        ConfirmWindowLight.DIALOG_ARG arg;
        arg = new ConfirmWindowLight.DIALOG_ARG();
        arg.m_eType = ConfirmWindowLight.DialogType.eYesNo;
        arg.m_strText = GameMessage.Get(GameMessage.eID.BuildingText_LimitOverDestroy_Text);
        arg.m_strSubTitle = GameMessage.Get(GameMessage.eID.BuildingText_LimitOverDestroy_SubTitle);
        arg.m_size = ConfirmWindowLight.DEFAULT_TEXT_SIZE;

        m_Dialog.Setup(arg);
        m_Dialog.Open();
    }
    private void openDestructWindow()
    {
        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
        m_BGBarrier.EnableCollider();
        m_BuildingMenu.Hide();
        // The effects and m_DestructList are created before the window receives the registered
        // grid list.
        createDestructEffect();
        m_BuildDestructConfirmWindowRangeSelection.SetupData(m_BuildingObjectList.GetRegisterGridList());
        m_BuildDestructConfirmWindowRangeSelection.Open();            
    }
    private void startDestructRangeselection()
    {
        // 料金精算
        int iDestroyCost = m_BuildingObjectList.GetDestroyCost();
        UserDataManager.Instance.GetPlayerDataManager().AddZeni(iDestroyCost);
        m_EstateDisp.UpdateDisp();
        
        List<BuildingObjectList.RegistBuilding> registList  = m_BuildingObjectList.GetRegisterGridList();
        foreach (BuildingObjectList.RegistBuilding bo in registList)
        {
            BuildingParam.Element param = BuildingParam.Get(bo.m_BuildingObject.GetID());
            if( param.m_bDestruct == false )
            {
                bo.m_BuildingObject.SetGridPosForRangeSelection(bo.m_vGridPos);
                continue;
            }
            bo.m_BuildingObject.SetGridPosForRangeSelection(bo.m_vGridPos);
            bo.m_BuildingObject.StartDestruct();
        }

        revertCurrentFilledArray();
    }

    private void endDestructRangeSelection()
    {
        // メニューを戻す
        eState nextState = m_StateStack.Pop();

        // 建設メニューを出していてマイルームかフレンドにもどるかで表示するボタンがちがう
        if(nextState == eState.eMain)
        {
            FadeAllButton(false);        
            m_SpriteView.spriteName = "UI_main_button_A_02";
        }
        else
        {
            m_SpriteView.spriteName = "UI_main_button_A_03";
            FadeParam(true);
        }
        FadeMainViewButton(false);
        
        clearBuildingList();
     
        // バリアが残っていたので解除
        m_BGBarrier.DisableCollider();
        CommonBlackBoardController.Instance.Hide();
        CastleStorehouse.Instance.Disp();
        m_NextState = nextState;
        State = eState.eWaitTween;
    }

    private void cancelBuildingDestroy()
    {
        // Ends range selection, deselects the grabbed building, hides the grid lines, disables
        // touch, releases the effects and clears the destruct lists. The finishing step
        // startDestructRangeselection reads m_BuildingObjectList's registered list, not
        // m_DestructList.
        endRangeSelectionCommon();
        
        getBuildingObject().SetSelected(false);
        m_GridManager.HideLine();
        m_bTouchEnable = false;
        deactivateDestructEffect();
        clearDestructList();
    }
    private void clearDestructList()
    {
        // The three lists are parallel: entry i of the effect and handle lists belongs to
        // m_DestructList[i].
        m_DestructList.Clear();
        m_EffectObjectList.Clear();
        m_EffectHandleList.Clear();
    }
    private void playBuildingDestructEffct()
    {
        CommonBlackBoardController.Instance.Hide();
    }

    private void waitBuildingDestructFade()
    {
        // Waits until the blackboard reports eHide, then resets the timer and starts the effect
        // sub-state at the load wait.
        if(CommonBlackBoardController.Instance.GetState() != CommonBlackBoardController.eState.eHide)
        {
            return;
        }

        State = eState.eWaitBuildingDestructEffect;
        m_fAnimationTime = 0.0f;
        m_eEffectState = EffectState.eEffectWaitLoad;
    }

    private void waitBuildingDestructEffect()
    {
        // eEffectNone and eEffectEnd do nothing, so the state stays here until another step
        // changes m_eEffectState.
        switch(m_eEffectState)
        {
        case EffectState.eEffectWaitLoad:
            destructEffectLoadEnd();
            break;
        case EffectState.eEffectPlay:
            destructEffectPlay();    
            break;
        case EffectState.eEffectPlayEndCheck:
            destructEffectPlayEndCheck();    
            break;
        case EffectState.eEffectAbort:
            destructEffectAbort();
            break;
        case EffectState.eEffectNone:
        case EffectState.eEffectEnd:
            // とくにすることはない
            break;
        }
    }
    /// <summary>
    /// Waits until every effect has loaded, then starts playing at index 0; an empty list passes
    /// straight through.
    /// </summary>
    private void destructEffectLoadEnd()
    {
        // ロード待ち
        foreach(BattleUnitDeadEffect effect in m_EffectObjectList)
        {
            if(!effect.IsLoadEnd()) 
            {
                return;       
            }
        }

        m_eEffectState = EffectState.eEffectPlay;
        m_iDestructCount = 0;
    }
    private void destructEffectPlay()
    {
        // Each building's effect starts and its sprite is hidden. The explosion sound plays only
        // on even indices, so 5 buildings give 3 sounds.
        m_EffectObjectList[m_iDestructCount].StartEffect();
        if(m_iDestructCount%2 == 0)
        {
            SoundManager.Instance.PlaySe( SEID.SE_EXPLOSION, 1.0f, 1.0f );
        }
        m_DestructList[m_iDestructCount].m_Sprite.enabled = false;
        m_eEffectState = EffectState.eEffectPlayEndCheck;
        m_fAnimationTime = 0.0f;
    }
    private void destructEffectPlayEndCheck()
    {
        m_fAnimationTime += Time.deltaTime;
        // Every building except the last waits BUILDING_DESTRUCT_ANIMATION_TIME_SKIP; the last
        // waits 0.5 seconds. Example: with 3 buildings, indices 0 and 1 use the skip time and
        // index 2 uses 0.5.
        float fAnimationTime =  m_iDestructCount+1 == m_DestructList.Count 
                             ? 0.5f 
                             : BUILDING_DESTRUCT_ANIMATION_TIME_SKIP;
        if(m_fAnimationTime > fAnimationTime)
        {
            m_iDestructCount++;
            if(m_iDestructCount == m_DestructList.Count)
            {
                // After the last effect: tear down the effects, charge the cost and remove the
                // buildings, then restore the previous state, in that order.
                cancelBuildingDestroy();
                startDestructRangeselection();
                endDestructRangeSelection();
            }
            else
            {
                m_eEffectState = EffectState.eEffectPlay;
            }
        }
    }
    /// <summary>
    /// Reached when a tap sets eEffectAbort. It skips the remaining effects and runs the same three
    /// finishing steps as the normal end.
    /// </summary>
    private void destructEffectAbort()
    {
        cancelBuildingDestroy();
        startDestructRangeselection();
        endDestructRangeSelection();
    }
    /// <summary>
    /// Clears any earlier effects, collects the registered buildings whose m_bDestruct is set, then
    /// creates one effect per building at its position, scaled by the scaling panel and the
    /// building size.
    /// </summary>
    private void createDestructEffect()
    {
        destroyBuildingDestroyEffect();

        CastleBuildingEffectManager effectManager = CastleBuildingEffectManager.Instance;
        List<BuildingObjectList.RegistBuilding> registList = m_BuildingObjectList.GetRegisterGridList() ;
        foreach (BuildingObjectList.RegistBuilding bo in registList)
        {
            BuildingObject buildingObject = bo.m_BuildingObject;
            BuildingParam.Element param = BuildingParam.Get(buildingObject.GetID());
            if( param.m_bDestruct == false )
            {
                continue;
            }
                
            m_DestructList.Add(buildingObject);
        }

        foreach(BuildingObject buildingObject in m_DestructList)
        {
            BattleUnitDeadEffect effect = new BattleUnitDeadEffect();
            Vector3 v = buildingObject.transform.position;
            int handle = effectManager.BuildingDestructEffect(
                              ref effect, 
                              v, 
                              this.m_GridManager.m_ScalingPanel.transform.localScale,
                              buildingObject.GetSize());
            m_EffectObjectList.Add(effect);
            m_EffectHandleList.Add(handle);
        }
    }
    /// <summary>
    /// Marks every effect so that it does not release its atlas and calls AtlasDestroy on the first
    /// effect only, then deactivates every handle. The lists themselves are cleared by
    /// clearDestructList.
    /// </summary>
    private void deactivateDestructEffect()
    {
        CastleBuildingEffectManager effectManager = CastleBuildingEffectManager.Instance;
        
        bool destroyAtlas = false;
        foreach(BattleUnitDeadEffect effect in m_EffectObjectList)
        {
            effect.releaseAtlas = false;// 外部アトラスだから解放しない
            // 1つだけ解放
            if(!destroyAtlas)
            {
                effect.AtlasDestroy();
                destroyAtlas = true;
            }
        }

        foreach(int handle in m_EffectHandleList)
        {
            effectManager.Deactivate(handle);
        }
    }
    /// <summary>
    /// A release during the effects requests an abort, which waitBuildingDestructEffect handles on
    /// its next call.
    /// </summary>
    private void onReleaseeWaitBuildingDestructEffect()
    {
        m_eEffectState = EffectState.eEffectAbort;        
    }
    /// <summary>
    /// Turns the sprites of every building in m_DestructList back on, closes the blackboard,
    /// barrier, dialog and window at once, and releases the effects without clearing the lists.
    /// </summary>
    private void closeAllDestructMenu()
    {
        foreach(BuildingObject bo in m_DestructList)
        {
            bo.m_Sprite.enabled = true;

        }
        CommonBlackBoardController.Instance.Hide();
        m_BGBarrier.DisableCollider();
        m_Dialog.Stop();
        m_BuildDestructConfirmWindowRangeSelection.CloseImmediate();
 
        deactivateDestructEffect();
    }
    /// <summary>
    /// Single-building variant: one effect and one building at index 0, which
    /// playBuildingDestroyEffect reads.
    /// </summary>
    private void createBuildingDestroyEffect()
    {
        destroyBuildingDestroyEffect();

        // エフェクトをいれる
        BuildingObject bo = getBuildingObject();
        
        CastleBuildingEffectManager effectManager = CastleBuildingEffectManager.Instance;
        BattleUnitDeadEffect effect = new BattleUnitDeadEffect();
        Vector3 v = bo.transform.position;
        int handle = effectManager.BuildingDestructEffect(
                        ref effect, 
                        v, 
                        this.m_GridManager.m_ScalingPanel.transform.localScale,
                        bo.GetSize());
        m_EffectObjectList.Add(effect);
        m_EffectHandleList.Add(handle);

        m_DestructList.Add(bo);
    }
    /// <summary>
    /// Ends in eEffectPlayEndCheck, which updateBuildingDestroyEffect times.
    /// </summary>
    private void playBuildingDestroyEffect()
    {
        // エフェクトをいれる
        m_EffectObjectList[0].StartEffect();

        SoundManager.Instance.PlaySe( SEID.SE_EXPLOSION, 1.0f, 1.0f );

        // 爆発
        m_DestructList[0].m_Sprite.enabled = false;
        m_eEffectState = EffectState.eEffectPlayEndCheck;
        m_fAnimationTime = 0.0f;
    }
    /// <summary>
    /// Releases the effects, empties the lists and resets the effect sub-state to eEffectNone.
    /// </summary>
    private void destroyBuildingDestroyEffect()
    {
        deactivateDestructEffect();
        clearDestructList();
        deactivateDestructEffect();
        m_eEffectState = EffectState.eEffectNone;
    }
    private void updateBuildingDestroyEffect()
    {
        // Runs only in eMain or eWaitTween. After 0.5 seconds in eEffectPlayEndCheck it tears the
        // effect down; other sub-states are ignored here.
        if(m_State != eState.eMain && m_State != eState.eWaitTween)
        {
            return;
        }
        switch(m_eEffectState)
        {
        case EffectState.eEffectPlayEndCheck:
            {
                m_fAnimationTime += Time.deltaTime;
                float fAnimationTime = 0.5f;
                if(m_fAnimationTime > fAnimationTime)
                {
                    destroyBuildingDestroyEffect();
                }
            }
            break;
        }
    }

    private void updateRangeSelection()
    {
        // The registrations are cleared first so that addRengeSelectionRegist starts from an empty
        // list. The rectangle from getGridBeginEndPosFromRB then goes to the drag end, the
        // manager's range select, the registrations and the grabbed building's range select with
        // the filled array.
        m_BuildingObjectList.ClearRegistGrid();
        getGridBeginEndPos(out m_BeginGridPos, out m_EndGridPos);
        Vector2 beginGridPos = Vector2.zero; 
        Vector2 endGridPos = Vector2.zero;
        getGridBeginEndPosFromRB(out beginGridPos, out endGridPos);
        setDragEndGridPos(beginGridPos, endGridPos); 
        m_BuildingObjectManager.SetupRangeSelect(beginGridPos, endGridPos);
        addRengeSelectionRegist();
        getBuildingObject().SetRangeSelect(beginGridPos, endGridPos, m_BuildingObjectList.GetGridFilledArray() );
    }

    private void getGridBeginEndPos(out Vector2 beginGridPos,out Vector2 endGridPos)
    {
        // The begin position is the grabbed building's grid position. The end position is the
        // touched grid cell, clamped through ClampObjectPos as a 1×1 object with eLB direction.
        Vector2 vTouchedPos = getTouchedPos();
        
        Vector2 touchedGridPos = m_GridManager.ScreenPosToGridPos(vTouchedPos);


        touchedGridPos = m_GridManager.ClampObjectPos(touchedGridPos , new Vector2(1.0f,1.0f)  , GridableObject.eDirection.eLB );
        
        Vector2 grabedGridPos = getBuildingObject().GetGridPos();
        
        
        beginGridPos =grabedGridPos;
        endGridPos =  touchedGridPos;
    }
}
