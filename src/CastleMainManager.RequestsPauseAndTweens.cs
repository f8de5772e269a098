/*
 * Handles the castle screen's server round trips, pause and save hooks, and tween helpers. Each
 * Kick method sends one GameServer request and names the matching callback. Each callback turns
 * off the loading indicator and checks first for a transport error (IsErrorHappened) and then for
 * a non-SUCCESS result code. On failure it restores the menu and state the player came from; on
 * success it copies server values into UserDataManager, applies the change and saves locally. The
 * callbacks share the State / m_NextState pair, m_StateStack, the UI and BG barriers and the
 * selected-building list, so they assume the caller has set these up before the request.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class CastleMainManager : MonoBehaviour {
    /// <summary>
    /// Centres the view on a grid cell. The cell is offset by one on each axis, converted grid to
    /// BG to screen coordinates, and subtracted from the screen centre. The result is scaled by the
    /// grid's pixel-size adjustment and BG scale and passed to SetScroll.
    /// </summary>
    public void SetBGScrollToCentering_Proc(Vector2 vec)
    {
        // Adds one cell on each axis before converting, e.g. grid (3,5) is treated as (4,6).
        Vector2 pos = vec + Vector2.one;
        pos = m_GridManager.GridPosToBGPos(pos);
        pos = m_GridManager.BGPosToScreenPos(pos);

        // Offset from the converted point to the screen centre, e.g. on a 1080x1920 screen a point
        // at (540,800) gives (0,160).
        Vector2 move = new Vector2(Screen.width, Screen.height) * 0.5f - pos;

        m_GridManager.SetScroll(move * m_GridManager.GetPixelSizeAdjustment() * m_GridManager.GetBGScale());
    }

    // 建物の配置開始場所の補正
    private Vector2 MoveBuildPos(Vector2 pos, Vector2 size, eBuildingDirection dir)
    {
        // Shifts the start by the building size along one axis chosen by the direction. eInvalid
        // and any unlisted value return pos unchanged. Example with pos (10,10) and size (3,2):
        // eRB gives (7,10), eLB (10,8), eLT (13,10), eRT (10,12).
        switch (dir)
        {
        case eBuildingDirection.eInvalid:
            break;

        case eBuildingDirection.eRB:
            pos.x -= size.x;
            break;

        case eBuildingDirection.eLB:
            pos.y -= size.y;
            break;

        case eBuildingDirection.eLT:
            pos.x += size.x;
            break;

        case eBuildingDirection.eRT:
            pos.y += size.y;
            break;
        }

        return pos;
    }

    /// <summary>
    /// Sends a currency exchange with cost and houju in the third and fourth arguments and the
    /// first two at zero. The reply is handled by CallbackPlayerExchangeForBuilding.
    /// </summary>
    private void KickPlayerExchangeForBuilding(int cost, int houju)
    {
        GameServer.Player.Exchange(CallbackPlayerExchangeForBuilding,
        0, 0, cost, houju, GameServer.eRetry.DialogCancel, null);
    }

    // 建物建設の消費を決定
    private void CallbackPlayerExchangeForBuilding(RDHBase rd)
    {
        // Runs before the branches, so the indicator is cleared whatever the outcome.
        LoadingIndicater.Instance.Deactivate();

        //　失敗したなら建ててはいけない
        if (rd.IsErrorHappened())
        {
            // Transport error: nothing is charged locally. The building menu is shown again for
            // the current object, the barriers are released and the state goes back to position
            // selection.
            m_BGBarrier.DisableCollider();
            m_BuildingMenu.Disp(getBuildingObject(), m_bBuildingStore);
            m_UIBarrier.SetActive(false);

            CommonBlackBoardController.Instance.Hide();
            State = eState.eBuildPosSelect;
        }
        else
        {
            // Assumes a non-error reply to Exchange is always an RDHPlayerExchange; any other type
            // would make this cast throw.
            RDHPlayerExchange rd_exchange = (RDHPlayerExchange)rd;

            GameServer.eResult result = (GameServer.eResult)rd_exchange.resultCode;
            //　失敗したなら建ててはいけない
            if (result != GameServer.eResult.SUCCESS)
            {
                m_BuildingMenu.Disp(getBuildingObject(), m_bBuildingStore);
                m_BGBarrier.DisableCollider();
                m_UIBarrier.SetActive(false);

                CommonBlackBoardController.Instance.Hide();
                State = eState.eBuildPosSelect;
            }
            else
            {
                // The player's ryo is replaced with the server's total rather than reduced
                // locally, e.g. limited 300 plus unlimited 1200 gives 1500.
                UserDataManager.Instance.GetPlayerDataManager().ryo = rd_exchange.limitedRyo + rd_exchange.unlimitedRyo;

                // プレハブから作る最初のケースは即時描画
                if (m_BuildingObjectList.GetBuildingObjectList().Count + m_BuildingObjectList.GetRegisterGridList().Count == 1)
                {
                    StartBuildingSimple(false);
                    m_UIBarrier.SetActive(false);
                    m_BGBarrier.DisableCollider();

                    CommonBlackBoardController.Instance.Hide();

                    // If buildings are still queued, the menu moves to the next one and position
                    // selection resumes. The houju build button is disabled when that next
                    // building cannot be placed.
                    if (isBuildingListEmpty() == false)
                    {
                        dispBuildingMenu();
                        State = eState.eBuildPosSelect;

                        if (m_BuildingObjectManager.IsPuttable(getBuildingObject()) == false)
                        {
                            m_BuildingMenu.DisableButton(CastleBuildingMenuController.eAnswor.eBuildHouju);
                        }
                    }

                    // Local data is saved only on this immediate path; the deferred path below
                    // does not save here.
                    LocalSaveDataManager.Instance.Save();
                    LocalSaveDataManager.Instance.SaveSystem();
                }
                else
                {
                    StartBuilding(false);
                    setBuildEndState(eState.eWaitPlayerExchangeBuildEnd);
                }
            }
        }
    }

    /// <summary>
    /// Same exchange request as for buildings, but the reply goes to the background purchase
    /// callback.
    /// </summary>
    private void KickPlayerExchangeForBG(int cost, int houju)
    {
        GameServer.Player.Exchange(CallbackPlayerExchangeForBG,
        0, 0, cost, houju, GameServer.eRetry.DialogCancel, null);
    }

    private void CallbackPlayerExchangeForBG(RDHBase rd)
    {
        LoadingIndicater.Instance.Deactivate();

        //　失敗したなら建ててはいけない
        if (rd.IsErrorHappened())
        {
            m_BGBarrier.DisableCollider();
            // On failure the menu reopens for the selected background and the state returns to the
            // background preview.
            m_BuildingMenu.Disp(m_SelectedBGID);
            m_UIBarrier.SetActive(false);

            CommonBlackBoardController.Instance.Hide();
            State = eState.eBGPreview;
        }
        else
        {
            RDHPlayerExchange rd_exchange = (RDHPlayerExchange)rd;

            GameServer.eResult result = (GameServer.eResult)rd_exchange.resultCode;

            //　失敗したなら建ててはいけない
            if (result != GameServer.eResult.SUCCESS)
            {
                m_BuildingMenu.Disp(m_SelectedBGID);
                m_BGBarrier.DisableCollider();
                m_UIBarrier.SetActive(false);

                CommonBlackBoardController.Instance.Hide();
                State = eState.eBGPreview;
            }
            else
            {
                // Success stores the server ryo, makes m_SelectedBGID the castle's background and
                // adds it to the owned backgrounds.
                UserDataManager.Instance.GetPlayerDataManager().ryo = rd_exchange.limitedRyo + rd_exchange.unlimitedRyo;
                UserDataManager.Instance.GetSelectedCastleDataManager().bgID = m_SelectedBGID;
                UserDataManager.Instance.GetBGManager().AddBG(m_SelectedBGID);

                m_EstateDisp.UpdateDisp();

                CommonBlackBoardController.Instance.Hide();
                // Every success path here returns to the main view the same way: buttons faded
                // out, the main button sprite set, m_NextState set to eMain and State set to
                // eWaitTween.
                FadeAllButton(false);
                FadeMainViewButton(false);
                m_SpriteView.spriteName = "UI_main_button_A_02";
                m_NextState = eState.eMain;
                State = eState.eWaitTween;

                // The building list is cleared before the barriers are released and the storehouse
                // is shown again.
                clearBuildingList();

                m_UIBarrier.SetActive(false);
                m_BGBarrier.DisableCollider();

                CastleStorehouse.Instance.Disp();

                LocalSaveDataManager.Instance.Save();
                LocalSaveDataManager.Instance.SaveSystem();
            }
        }
    }

    /// <summary>
    /// Same exchange request, answered by the effect purchase callback.
    /// </summary>
    private void KickPlayerExchangeForEffect(int cost, int houju)
    {
        GameServer.Player.Exchange(CallbackPlayerExchangeForEffect,
        0, 0, cost, houju, GameServer.eRetry.DialogCancel, null);
    }

    private void CallbackPlayerExchangeForEffect(RDHBase rd)
    {
        LoadingIndicater.Instance.Deactivate();

        //　失敗したなら建ててはいけない
        if (rd.IsErrorHappened())
        {
            // On failure the menu reopens for m_SelectedEffectID and the state returns to the
            // effect preview.
            m_BuildingMenu.Disp(m_SelectedEffectID);
            m_BGBarrier.DisableCollider();
            m_UIBarrier.SetActive(false);

            CommonBlackBoardController.Instance.Hide();
            State = eState.eEffectPreview;
        }
        else
        {
            RDHPlayerExchange rd_exchange = (RDHPlayerExchange)rd;

            GameServer.eResult result = (GameServer.eResult)rd_exchange.resultCode;

            //　失敗したなら建ててはいけない
            if (result != GameServer.eResult.SUCCESS)
            {
                m_BuildingMenu.Disp(m_SelectedEffectID);
                m_BGBarrier.DisableCollider();
                m_UIBarrier.SetActive(false);

                CommonBlackBoardController.Instance.Hide();
                State = eState.eEffectPreview;
            }
            else
            {
                // Mirrors the background success path, but writes effectID and calls AddEffect
                // instead.
                UserDataManager.Instance.GetPlayerDataManager().ryo = rd_exchange.limitedRyo + rd_exchange.unlimitedRyo;
                UserDataManager.Instance.GetSelectedCastleDataManager().effectID = m_SelectedEffectID;
                UserDataManager.Instance.GetBGManager().AddEffect(m_SelectedEffectID);

                m_EstateDisp.UpdateDisp();

                CommonBlackBoardController.Instance.Hide();

                FadeAllButton(false);
                FadeMainViewButton(false);
                m_SpriteView.spriteName = "UI_main_button_A_02";
                m_NextState = eState.eMain;
                State = eState.eWaitTween;

                clearBuildingList();

                m_UIBarrier.SetActive(false);
                m_BGBarrier.DisableCollider();

                CastleStorehouse.Instance.Disp();

                LocalSaveDataManager.Instance.Save();
                LocalSaveDataManager.Instance.SaveSystem();
            }
        }
    }

    /// <summary>
    /// Same exchange request, answered by the extension callback below.
    /// </summary>
    private void KickPlayerExchangeForExtention(int cost, int houju)
    {
        GameServer.Player.Exchange( CallbackPlayerExchangeForExtention,
        0, 0, cost, houju, GameServer.eRetry.DialogCancel, null);
    }

    // 建物拡張の処理
    private void CallbackPlayerExchangeForExtention(RDHBase rd)
    {
        // Every branch pops m_StateStack to choose where to return, so the caller must have pushed
        // a state before sending this request.
        LoadingIndicater.Instance.Deactivate();

        //　失敗したなら建ててはいけない
        if (rd.IsErrorHappened())
        {
            CommonBlackBoardController.Instance.Hide();
            // A popped eMain fades all buttons and uses the A_02 sprite. Any other state uses the
            // A_03 sprite and fades the parameter panel in.
            eState next_state = m_StateStack.Pop();
            if (next_state == eState.eMain)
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
            m_NextState = next_state;
            State = eState.eWaitTween;

            // The failure paths deselect the building before the list is cleared, so no selection
            // is left on screen.
            getBuildingObject().SetSelected(false);
            clearBuildingList();

            m_UIBarrier.SetActive(false);
            m_BGBarrier.DisableCollider();

            CastleStorehouse.Instance.Disp();
        }
        else
        {
            RDHPlayerExchange rd_exchange = (RDHPlayerExchange)rd;

            GameServer.eResult result = (GameServer.eResult)rd_exchange.resultCode;

            //　失敗したなら建ててはいけない
            if (result != GameServer.eResult.SUCCESS)
            {
                CommonBlackBoardController.Instance.Hide();
                eState next_state = m_StateStack.Pop();
                if (next_state == eState.eMain)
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
                m_NextState = next_state;
                State = eState.eWaitTween;

                getBuildingObject().SetSelected(false);
                clearBuildingList();

                m_UIBarrier.SetActive(false);
                m_BGBarrier.DisableCollider();

                CastleStorehouse.Instance.Disp();
            }
            else
            {
                // Success stores the server ryo, then starts the extension and finishes it at
                // once, in that order.
                UserDataManager.Instance.GetPlayerDataManager().ryo = rd_exchange.limitedRyo + rd_exchange.unlimitedRyo;

                getBuildingObject().StartExtension();
                getBuildingObject().ExtentionImmediate();

                m_EstateDisp.UpdateDisp();

                CommonBlackBoardController.Instance.Hide();
                eState next_state = m_StateStack.Pop();
                if (next_state == eState.eMain)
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
                m_NextState = next_state;
                State = eState.eWaitTween;

                clearBuildingList();

                m_UIBarrier.SetActive(false);
                m_BGBarrier.DisableCollider();

                CastleStorehouse.Instance.Disp();

                // Only the success path saves local data; the two failure paths above leave it
                // untouched.
                LocalSaveDataManager.Instance.Save();
                LocalSaveDataManager.Instance.SaveSystem();
            }
        }
    }

    /// <summary>
    /// Unlike the other exchanges, the amount goes in the second argument (time) with cost at zero.
    /// </summary>
    private void KickPlayerExchangeForReduceTime(int time, int houju)
    {
        GameServer.Player.Exchange(CallbackPlayerExchangeForReduceTime,
        0, time, 0, houju, GameServer.eRetry.DialogCancel, null);
    }

    private void CallbackPlayerExchangeForReduceTime(RDHBase rd)
    {
        LoadingIndicater.Instance.Deactivate();

        // Only the ryo update and the building completion depend on success. The return navigation
        // and save below run on every outcome.
        if (rd.IsErrorHappened() == false)
        {
            RDHPlayerExchange rd_exchange = (RDHPlayerExchange)rd;

            GameServer.eResult result = (GameServer.eResult)rd_exchange.resultCode;

            //　失敗したなら建ててはいけない
            if (rd_exchange.IsErrorHappened() == false && result == GameServer.eResult.SUCCESS)
            {
                // After paying, the building's current state picks the action: eWaitDestruct
                // finishes destruction, eWaitExtention finishes the extension, and any other state
                // finishes construction.
                UserDataManager.Instance.GetPlayerDataManager().ryo = rd_exchange.limitedRyo + rd_exchange.unlimitedRyo;

                m_EstateDisp.UpdateDisp();

                if (getBuildingObject().GetState() == BuildingObject.eState.eWaitDestruct)
                {
                    getBuildingObject().DestructImmediate();
                }
                else if (getBuildingObject().GetState() == BuildingObject.eState.eWaitExtention)
                {
                    getBuildingObject().ExtentionImmediate();
                }
                else
                {
                    getBuildingObject().BuildImmediate(true, true, true);
                }
            }
        }

        // Same stack-driven return as the extension callback, so a state must have been pushed
        // before the request.
        eState next_state = m_StateStack.Pop();
        if (next_state == eState.eMain)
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
        m_NextState = next_state;
        State = eState.eWaitTween;

        clearBuildingList();

        // Hides the grid lines here, where other callbacks release the UI barrier.
        m_GridManager.HideLine();
        m_BGBarrier.DisableCollider();

        CastleStorehouse.Instance.Disp();

        // Saves even when the request failed, after any building completion above.
        LocalSaveDataManager.Instance.Save();
        LocalSaveDataManager.Instance.SaveSystem();
    }

    private void KickFriendPropose()
    {
        // Sends a friend request to the player stored in m_CooprateFriend.
        GameServer.Friend.Propose(CallBackFriendPropose, m_CooprateFriend.playerId, GameServer.eRetry.DialogCancel, null);
    }

    private void CallBackFriendPropose(RDHBase rd)
    {
        // The reply is cast before the error check, so it must be an RDHFriendPropose even on
        // error.
        RDHFriendPropose rd_propose = (RDHFriendPropose)rd;

        LoadingIndicater.Instance.Deactivate();

        // An error or a non-SUCCESS result both reopen the friend application window and return to
        // its state.
        if (rd_propose.IsErrorHappened())
        {
            m_FriendApplicationWindow.Open();
            State = eState.eFriendApplication;
            return;
        }

        GameServer.eResult result = rd_propose.GetResult();

        if (result != GameServer.eResult.SUCCESS)
        {
            m_FriendApplicationWindow.Open();
            State = eState.eFriendApplication;
        }
        else
        {
            // Success returns to the main view, then advances the tutorial only if a
            // TutorialMainManager exists.
            m_UIBarrier.SetActive(false);

            State = eState.eWaitTween;
            m_NextState = eState.eMain;
            FadeAllButton(false);
            FadeMainViewButton(false);
            m_SpriteView.spriteName = "UI_main_button_A_02";

			if (TutorialMainManager.Instance != null)
			{
				TutorialMainManager.Instance.gotoNextState();
			}
        }
    }

    private void KickCoopBuildingBuild()
    {
        // Uses DialogRetry where most requests here use DialogCancel.
        GameServer.Coop_Building.Build(CallBackCoopBuildingBuild, m_CooprateFriend.playerId, GameServer.eRetry.DialogRetry, null);
    }

    private void CallBackCoopBuildingBuild(RDHBase rd)
    {
        RDHCoop_BuildingBuild rd_build = (RDHCoop_BuildingBuild)rd;

        LoadingIndicater.Instance.Deactivate();

        // All three outcomes (error, failure result, success) release the barrier and return to
        // the main view the same way.
        if (rd_build.IsErrorHappened())
        {
            m_UIBarrier.SetActive(false);

            State = eState.eWaitTween;
            m_NextState = eState.eMain;
            FadeAllButton(false);
            FadeMainViewButton(false);
            m_SpriteView.spriteName = "UI_main_button_A_02";
            return;
        }

        GameServer.eResult result = rd_build.GetResult();

        if (result != GameServer.eResult.SUCCESS)
        {
            m_UIBarrier.SetActive(false);

            State = eState.eWaitTween;
            m_NextState = eState.eMain;
            FadeAllButton(false);
            FadeMainViewButton(false);
            FadeMainViewButton(false);
            m_SpriteView.spriteName = "UI_main_button_A_02";
        }
        else
        {
            m_UIBarrier.SetActive(false);

            State = eState.eWaitTween;
            m_NextState = eState.eMain;
            FadeAllButton(false);
            FadeMainViewButton(false);
            m_SpriteView.spriteName = "UI_main_button_A_02";
        }
    }

    private void KickTownVisit()
    {
        // Inside the tutorial the visit is sent with DialogRetry, outside it with DialogCancel.
        if (TutorialMainManager.Instance == null) {
            GameServer.Town.Visit(CallBackTownVisit, m_VisitFriendID, m_VisitFriendTownID, GameServer.eRetry.DialogCancel, null);
        }
		else {
            GameServer.Town.Visit(CallBackTownVisit, m_VisitFriendID, m_VisitFriendTownID, GameServer.eRetry.DialogRetry, null);
		}
    }

    private void CallBackTownVisit(RDHBase rd)
    {
        // The reply is kept in a field because KickLikeSend later reads townCd from it.
        m_RDHTownVisit = (RDHTownVisit)rd;

        // On error the list is reopened with its current list state, the load animation fades out
        // and the state returns to eList.
        if (m_RDHTownVisit.IsErrorHappened())
        {
            CommonBlackBoardController.Instance.Hide();
            m_UIBarrier.SetActive(false);
            OpenList();
            m_List.Setup(m_List.GetState(), false);
            LoadAnimManager.Instance.FadeOut();
            State = eState.eList;
            return;
        }

        GameServer.eResult result = m_RDHTownVisit.GetResult();
        if (result != GameServer.eResult.SUCCESS)
        {
			CommonBlackBoardController.Instance.Hide();
            m_UIBarrier.SetActive(false);
            OpenList();
            m_List.Setup(m_List.GetState(), false);
            LoadAnimManager.Instance.FadeOut();
            State = eState.eList;
        }
        else
        {
            // A visit only counts as usable when gridData is present and imports to at least one
            // building.
            CastleDataManager cdm = null;
            if (m_RDHTownVisit.gridData != null)
            {
                cdm = new CastleDataManager();
                cdm.ImportBinary(m_RDHTownVisit.gridData);
            }

            // A missing grid or an empty building array shows the error window. It also enables
            // the UI barrier and moves to eWaitFriendCastleErrorWindow instead of setting up the
            // friend's castle.
            if (cdm == null || cdm.GetBuildingDataArray().Length <= 0)
            {
                LoadingIndicater.Instance.Deactivate();
                ErrorWindow.Instance.SetText("遊びに行けませんでした。");
                ErrorWindow.Instance.Open();
                m_UIBarrier.SetActive(true);

                CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
                State = eState.eWaitFriendCastleErrorWindow;
            }
            else
            {
                // Success hands over to eFriendSetup, which can use m_RDHTownVisit.
                State = eState.eFriendSetup;
            }
        }
    }

    private void KickLikeSend()
    {
        // Needs a successful town visit first, since the town code comes from the stored visit
        // reply.
        GameServer.Like.Send(CallBackLikeSend, m_VisitFriendID, m_RDHTownVisit.townCd, GameServer.eRetry.DialogCancel, null);
    }

    private void CallBackLikeSend(RDHBase rd)
    {
        RDHLikeSend rd_likesend = (RDHLikeSend)rd;

        // On error or a failed result, the like flag and button sprite are reset to not-liked and
        // the state returns to eFriendMain.
        if (rd_likesend.IsErrorHappened())
        {
            m_UIBarrier.SetActive(false);

            LoadingIndicater.Instance.Deactivate();

            CommonBlackBoardController.Instance.Hide();
            m_bIIne = false;
            m_SpriteIineBack.spriteName = TEXTURE_NAME_IINE_BUTTON_NORMAL;
            State = eState.eFriendMain;
            return;
        }

        GameServer.eResult result = rd_likesend.GetResult();
        if (result != GameServer.eResult.SUCCESS)
        {
            m_UIBarrier.SetActive(false);

            LoadingIndicater.Instance.Deactivate();

            CommonBlackBoardController.Instance.Hide();
            m_bIIne = false;
            m_SpriteIineBack.spriteName = TEXTURE_NAME_IINE_BUTTON_NORMAL;
            State = eState.eFriendMain;
        }
        else
        {
            LoadingIndicater.Instance.Deactivate();

            // friendPoint is overwritten with the server value, and the mission manager is told a
            // like was sent.
            UserDataManager.Instance.GetPlayerDataManager().friendPoint = rd_likesend.friendPoint;
			UserDataManager.Instance.GetMissionManager().OnUseIIneButton();
            
            string ret_txt = "「いいね」を送信しました。";
            // The gained-points line is added only when points were gained, e.g. gainedFriendPoint
            // 5 appends a second line with 5. A value of 0 shows the first sentence alone.
            if (rd_likesend.gainedFriendPoint > 0)
            {
                ret_txt += "\nガチャPを "+rd_likesend.gainedFriendPoint.ToString()+" 獲得!";
            }

            ErrorWindow.Instance.SetText(ret_txt);
            ErrorWindow.Instance.Open();
            State = eState.eWaitFriendErrorWindow;

            // Marks the cached friendship entry as liked; if the friend is not in the cache,
            // nothing is updated.
            RDHTypes.Friendship data = GlobalData.GetInstance().SearchFriendData(m_VisitFriendID);
            if (data != null)
            {
                data.liked = true;
            }

            // Set after the window opens; the pushed sprite and the flag stay in step on every
            // path.
            m_bIIne = true;
            m_SpriteIineBack.spriteName = TEXTURE_NAME_IINE_BUTTON_PUSHED;
        }
    }

    public void CloseListForBaseManager(bool bPlayEffect = true)
    {
        // Does nothing outside eList or eOtherScene. When it acts, m_NextState is set to
        // eCheckDispLoginBonus before CloseList runs.
        if (m_State == eState.eList || m_State == eState.eOtherScene)
        {
            m_NextState = eState.eCheckDispLoginBonus;
            CloseList(bPlayEffect);
        }
    }

    public void ChangeListForBaseManager(CastleListManager.eState state)
    {
        // Same guard as above; the state is set to eList before the list changes its own state.
        if (m_State == eState.eList || m_State == eState.eOtherScene)
        {
            State = eState.eList;
            m_List.ChangeStateForMainManager(state);
        }
    }

    public void ReturnFriendMainForBaseManager()
    {
        // Restores the visited friend's effect on the background manager and plays it.
        State = eState.eFriendMain;

        m_GridManager.GetBGManager().SetEffectID(m_FriendEffectID);
        m_GridManager.GetBGManager().PlayEffect();
    }

    public UIAtlas[] GetGeneralIconAtlas()
    {
        return m_GeneralIconAtlas;
    }

    /// <summary>
    /// The battle balloon shows only when is_active is true, an entry exists and the battle is not
    /// against the CPU. Every other combination hides it.
    /// </summary>
    public void SetBalloonBattleActive(bool is_active)
    {
        if (is_active == true)
        {
            if (BattleEntryInfo.isEntry == true && BattleEntryInfo.vsCPU == false)
            { // メンテなどで強制クリアされている場合にフキダシ表示してしまわないように
                if (BattleEntryInfo.regulation.battle_end_date.Year == 9999 && BattleEntryInfo.vsCPU == false) // 強制クリアで渡されるお日付は9999/1/1
                {
                    // The cleared entry is stored to player data and saved locally before the
                    // balloon is hidden.
                    BattleEntryInfo.Clear(ForceClear: true);
                    BattleEntryInfo.StoreToPlayerData();
                    LocalSaveDataManager.Instance.Save();
                    m_BalloonBattle.Hide();
                }
                else
                {
                    m_BalloonBattle.Disp();
                }
            }
            else
            {
                m_BalloonBattle.Hide();
            }
        }
        else
        {
            m_BalloonBattle.Hide();
        }
    }

    /// <summary>
    /// Undoes temporary edits that depend on the current state, so the saved data does not keep a
    /// half-finished placement, move or build animation.
    /// </summary>
    public void OnBeforeSave(bool bApplicationQuit)
    {
        Debug.Log("OnBeforeSave:"+bApplicationQuit);

        switch (m_State)
        {
        case eState.eWaitConfirmBuildingHouju:
        case eState.eWaitErrorBuildingShortRyo:
        case eState.eBuildPosSelect:
            // 確認ウィンドウが開いたら連結情報を戻し
            BuildingObject.AllRevertChipState();
            break;

        case eState.eWaitConfirmAdult:
        case eState.eWaitShopGetList:
        case eState.eWaitRyoShop:
        case eState.eWaitConfirmJumpRyoShop:
            // 建設モードでショップを開いていたら、確認ウィンドウが開く前の状態に戻す
            if (m_StateStack.Count != 0)
            {
                eState state = m_StateStack.Pop();
                if (state == eState.eWaitConfirmBuildingHouju)
                {
                    BuildingObject.AllRevertChipState();
                }
                m_StateStack.Push(state);
            }
            break;

        case eState.eMoveBuilding:
            // The move is ended and the building goes back to its previous grid position and
            // chips. Editing then resumes, and the building's cells are marked filled again in the
            // grid.
            getBuildingObject().EndMove();
            getBuildingObject().RevertGridPos();
            getBuildingObject().RevertChipState();
            BuildingObject.AllRevertChipState();
            m_BuildingMenu.Disp(getBuildingObject(), m_bBuildingStore);
            m_BuildingRotationWindow.gameObject.SetActive(false);
            State = eState.eEditBuilding;
            m_BuildingObjectManager.ChangeGridFilledArray(getBuildingObject(), true);
            m_GridManager.HideLine();
            break;

        case eState.eStartBuildBuilding:
        case eState.eStartBuildEnd:
            // StopCoroutine with a string only stops coroutines started by the same string name.
            // buildSkip then completes the build at once.
            StopCoroutine("startBuildBuilding");
            buildSkip();
            break;
        }
    }

    /// <summary>
    /// Leaves modes that cannot survive a pause. In build states it backs up connection chip states
    /// for OnPauseEnd. Range-selection, destruct and store flows are closed and returned to
    /// building edit with pinch and scroll enabled.
    /// </summary>
    public void OnPauseBegin()
    {
        Debug.Log("OnPauseBegin");

        switch (m_State)
        {
        case eState.eWaitConfirmBuildingHouju:
        case eState.eWaitErrorBuildingShortRyo:
        case eState.eBuildPosSelect:
            backupConnect();
            break;

        case eState.eWaitConfirmAdult:
        case eState.eWaitShopGetList:
        case eState.eWaitRyoShop:
        case eState.eWaitConfirmJumpRyoShop:
            // Same Pop/Push peek as in OnBeforeSave; backs up only when the shop flow started from
            // the houju build confirmation.
            if (m_StateStack.Count != 0)
            {
                eState state = m_StateStack.Pop();
                if (state == eState.eWaitConfirmBuildingHouju)
                {
                    backupConnect();
                }
                m_StateStack.Push(state);
            }
            break;

        case eState.eRangeSelection:
            // Ends range selection, reselects the building and shows its menu again in
            // eEditBuilding.
            endRangeSelectionCommon();
            getBuildingObject().SetSelected(true);
            m_BuildingMenu.Disp(getBuildingObject(), m_bBuildingStore);
            m_GridManager.HideLine();
            enablePinch();
            enableBGScroll();
            State = eState.eEditBuilding;
            break;

        case eState.eRangeSelectionMoveBuilding:
            returnBuldingEditFromRangeSelectionMove();
            enablePinch();
            enableBGScroll();
            break;
                
        case eState.eWaitConfirmInvalidBuildingDestroy:
        case eState.eWaitConfirmDestructRangeSelection:
        case eState.eWaitConfirmOverLimitRyoForDestructRangeSelection:
        case eState.eWaitBuildingDestructFade:
        case eState.eWaitBuildingDestructEffect:
            closeAllDestructMenu();
            returnBuldingEditFromRangeSelectionMove();
            enablePinch();
            enableBGScroll();
            clearDestructList();
            break;

        case eState.eCheckRangeSelectStore:
        case eState.eWaitConfirmInvalidBuildingStore:
        case eState.eWaitConfirmRangeSelectStore:
        case eState.eRangeSelectStoreShopFlow:
        case eState.eWaitRangeSelectStoreInclease:
        case eState.eStoreError:
        case eState.eStoreErrorRetry:
            // Store flows also close the gem confirmation window and release the UI barrier before
            // the same cleanup as the destruct states.
            UseGemConfirmWindow.Instance.Close();
            m_UIBarrier.SetActive(false);
            closeAllDestructMenu();
            returnBuldingEditFromRangeSelectionMove();
            enablePinch();
            enableBGScroll();
            clearDestructList();
            break;
        }
    }

    /// <summary>
    /// Restores connection chip states from the backup taken in OnPauseBegin for the same state
    /// groups.
    /// </summary>
    public void OnPauseEnd()
    {
        Debug.Log("OnPauseEnd");
        switch (m_State)
        {
        case eState.eWaitConfirmBuildingHouju:
        case eState.eWaitErrorBuildingShortRyo:
        case eState.eBuildPosSelect:
            // 確認ウィンドウが開いたら連結情報を戻し
            revertConnect();
            break;

        case eState.eWaitConfirmAdult:
        case eState.eWaitShopGetList:
        case eState.eWaitRyoShop:
        case eState.eWaitConfirmJumpRyoShop:
            // 建設モードでショップを開いていたら、確認ウィンドウが開く前の状態に戻す
            if (m_StateStack.Count != 0)
            {
                eState state = m_StateStack.Pop();
                if (state == eState.eWaitConfirmBuildingHouju)
                {
                    revertConnect();
                }
                m_StateStack.Push(state);
            }
            break;

        case eState.eWaitConfirmInvalidBuildingDestroy:
        case eState.eWaitConfirmDestructRangeSelection:
        case eState.eWaitConfirmOverLimitRyoForDestructRangeSelection:
        case eState.eWaitBuildingDestructFade:
        case eState.eWaitBuildingDestructEffect:
            revertConnect();
            break;
        }
    }

    /// <summary>
    /// Clears the backup, then records the chip state of every building in the connect dictionary,
    /// keyed by building object.
    /// </summary>
    private void backupConnect()
    {
        m_ConnectBackup.Clear();

        Dictionary<Vector2, BuildingObject> dic = BuildingObject.GetConnectDictionary();
        foreach(KeyValuePair<Vector2, BuildingObject> data in dic)
        {
            m_ConnectBackup.Add(data.Value, data.Value.GetChipState());
        }
    }

    /// <summary>
    /// Needs an entry in m_ConnectBackup from the last backupConnect for every building now in the
    /// connect dictionary. Buildings added since then would have no saved state to look up.
    /// </summary>
    private void revertConnect()
    {
        Dictionary<Vector2, BuildingObject> dic = BuildingObject.GetConnectDictionary();
        foreach (KeyValuePair<Vector2, BuildingObject> data in dic)
        {
            data.Value.SetChipState(m_ConnectBackup[data.Value]);
        }
    }

    public void OnApplicationQuitForCommonManage()
    {
        // On quit, every building object held by the manager is destroyed.
        m_BuildingObjectManager.DestroyAll();
    }

    /// <summary>
    /// Passes the pause on to each of these managers that currently has an instance; absent ones
    /// are skipped.
    /// </summary>
    public void OnAppricationPauseForCommonManage()
    {
        if (UnitEditManager.Instance != null)
        {
            UnitEditManager.Instance.OnAppricationPauseForCommonManage();
        }

        if (CardEnpowerManager.Instance != null)
        {
            CardEnpowerManager.Instance.OnAppricationPauseForCommonManage();
        }
        
        if (CardSaleManager.Instance != null)
        {
            CardSaleManager.Instance.OnAppricationPauseForCommonManage();
        }
        
        if (CastleSelectManager.Instance != null)
        {
            CastleSelectManager.Instance.OnAppricationPauseForCommonManage();
        }
        
        if (LordSelectManager.Instance != null)
        {
            LordSelectManager.Instance.OnAppricationPauseForCommonManage();
        }
    }

    /// <summary>
    /// BroadcastMessage calls Play on every component of go and its children. DontRequireReceiver
    /// means objects without a tween raise no error.
    /// </summary>
    public static void PlayTween(GameObject go, bool forward, int tweenGroup = 0)
    {
        UITweener.PlaySetting setting = new UITweener.PlaySetting();
        setting.forward = forward;
        setting.tweenGroup = tweenGroup;

        go.BroadcastMessage("Play", setting, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// SendMessage reaches only the components on go itself, not its children, and tweenGroup has
    /// no default here.
    /// </summary>
    public static void PlayTweenLight(GameObject go, bool forward, int tweenGroup)
    {
        UITweener.PlaySetting setting = new UITweener.PlaySetting();
        setting.forward = forward;
        setting.tweenGroup = tweenGroup;

        go.SendMessage("Play", setting, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Passes the bare group number, not a PlaySetting, to Stop.
    /// </summary>
    public static void StopTween(GameObject go, int tweenGroup)
    {
        go.BroadcastMessage("Stop", tweenGroup, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Same broadcast as PlayTween, but calls ForceReset with the direction and group.
    /// </summary>
    public static void ResetTween(GameObject go, bool forward, int tweenGroup = 0)
    {
        UITweener.PlaySetting setting = new UITweener.PlaySetting();
        setting.forward = forward;
        setting.tweenGroup = tweenGroup;

        go.BroadcastMessage("ForceReset", setting, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Broadcasts ForceEnd with only the group number.
    /// </summary>
    public static void ForceEndTween(GameObject go, int tweenGroup = 0)
    {
        go.BroadcastMessage("ForceEnd", tweenGroup, SendMessageOptions.DontRequireReceiver);
    }

    public eState GetState()
    {
        return m_State;
    }

    /// <summary>
    /// Delete sets this to -1.
    /// </summary>
    public int GetMoveState()
    {
        return m_MoveState;
    }

    /// <summary>
    /// Leaving for another scene: the move state becomes -1, the background effect stops and the
    /// state becomes eOtherScene. CloseListForBaseManager and ChangeListForBaseManager then accept
    /// calls.
    /// </summary>
    public void Delete()
    {
        m_MoveState = -1;
        m_GridManager.GetBGManager().StopEffect();
        State = eState.eOtherScene;
    }

    private void OnClickDebugButton(string name)
    {
        // Only "ChangeGrid" is handled; it resizes the grid to grid_num for the player's current
        // level. Other names are ignored.
        switch (name)
        {
        case "ChangeGrid":
            m_GridManager.ChangeGridSize(LevelParam.Get((int)UserDataManager.Instance.GetPlayerDataManager().level).grid_num);
            break;
        }
    }

    private void OnClickPlayDirection()
    {
        // Starts the scroll direction sequence with the flags false and true.
        ScrollDirectionController.Instance.Begin(false, true);
    }

    public void DebugLocationCheckIn(AreaParam.eID id, bool bAppOnly)
    {
        // Works only from the main state; calls in any other state are ignored.
        if (m_State != eState.eMain)
        {
            return;
        }

        State = eState.eLocation;

        m_LocationManager.DebugDisp(id, bAppOnly);

        // The battle balloon is hidden and the blackboard is shown while the location view is
        // open.
        SetBalloonBattleActive(false);
        CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);
    }
}
