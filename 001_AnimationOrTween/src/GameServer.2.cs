using UnityEngine;

public static partial class GameServer
{
	/// <summary>
	/// 通信確立時の引数やコールバック設定
	/// </summary>
	public static void SetupRequest(ref WWWReq req)
	{
		// この時点で、これから呼び出そうとしているサーバーAPIの正しいパラメータを生成したり
		// POSTパラメータをセットアップしたり
		switch (req.id) {
			// Cases that only forward req.jsonparam read nothing from req.param, so whatever param
			// holds is ignored for these ids. Only the cases that cast param pass a second, typed
			// argument.
			case GameServer.eWWWReqID.MailSend :
				BCwww.MailSend(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.MailGet :
				// In C# every case section of one switch shares a single declaration space, so
				// each typed parameter local needs its own name. Reusing a name from another case,
				// such as mailgetparam, will not compile.
				Mail.GetParam mailgetparam = (Mail.GetParam)req.param;
				
				BCwww.MailGet(
					req.jsonparam,
					mailgetparam
					);
			break;
			case GameServer.eWWWReqID.MailGet_List :
				Mail.Get_ListParam maillistgetparam = (Mail.Get_ListParam)req.param;
				
				BCwww.MailGet_List(
					req.jsonparam,
					maillistgetparam
					);
			break;
			case GameServer.eWWWReqID.Building_StoragePut :
				BCwww.Building_StoragePut(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.Building_StorageDelete :
				BCwww.Building_StorageDelete(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.Building_StorageGet_List :
				// Of the storage requests, only the list request carries a typed param. Put,
				// Delete and Take forward only the JSON.
				Building_Storage.Get_ListParam buildingstoragegetlistparam = (Building_Storage.Get_ListParam)req.param;
				
				BCwww.Building_StorageGet_List(
					req.jsonparam,
					buildingstoragegetlistparam
					);
			break;
			case GameServer.eWWWReqID.Building_StorageTake :
				BCwww.Building_StorageTake(
					req.jsonparam
					);
			break;
			// The sample echo and whereis requests go through the same dispatch and are sent
			// whenever their id is queued.
			case GameServer.eWWWReqID.SampleEcho_Message :
				BCwww.SampleEcho_Message(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SampleWhereis :
				BCwww.SampleWhereis(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.Local_BattleGetcard_With_Level :
				BCwww.Local_BattleGetcard_With_Level(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.Local_BattleGetcard :
				BCwww.Local_BattleGetcard(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.Local_BattleGetbattlecard :
				BCwww.Local_BattleGetbattlecard(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.Local_BattleSet_Support_Bonus :
				BCwww.Local_BattleSet_Support_Bonus(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.LikeSend :
				BCwww.LikeSend(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.LikeGet_List :
				BCwww.LikeGet_List(
					req.jsonparam
					);
			break;
			// The store purchase calls are dispatched like any other request, with only the JSON
			// payload. Any platform specific data has to be present in req.jsonparam before this
			// method runs.
			case GameServer.eWWWReqID.ShopPurchase_At_Google_Play :
				BCwww.ShopPurchase_At_Google_Play(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.ShopGet_List :
				BCwww.ShopGet_List(
					req.jsonparam
					);
			break;
			// Starting and finishing Ryo consumption are separate request ids. This method sends
			// whichever one is queued and keeps no state between the two calls.
			case GameServer.eWWWReqID.ShopConsume_Ryo_Start :
				BCwww.ShopConsume_Ryo_Start(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.ShopFinish_Ryo_Consumption :
				BCwww.ShopFinish_Ryo_Consumption(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.ShopGet_Payload :
				BCwww.ShopGet_Payload(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.ShopPurchase_At_App_Store :
				BCwww.ShopPurchase_At_App_Store(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.ShopPrepare_Purchase :
				BCwww.ShopPrepare_Purchase(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.NoticeGet_List :
				Notice.Get_ListParam noticelistgetparam = (Notice.Get_ListParam)req.param;
				
				BCwww.NoticeGet_List(
					req.jsonparam,
					noticelistgetparam
					);
			break;
			case GameServer.eWWWReqID.NoticeSet_Read :
				BCwww.NoticeSet_Read(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.FriendSearch_By_Building :
				// The four friend search variants each need their own param type.
				// FriendSearch_By_Recently_Logined is the exception and forwards only the JSON.
				Friend.Search_By_BuildingParam friendsearchbybuildingparam = (Friend.Search_By_BuildingParam)req.param;
				
				BCwww.FriendSearch_By_Building(
					req.jsonparam,
					friendsearchbybuildingparam
					);
			break;
			case GameServer.eWWWReqID.FriendGet_List :
				BCwww.FriendGet_List(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.FriendWithdraw :
				BCwww.FriendWithdraw(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.FriendPropose :
				BCwww.FriendPropose(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.FriendDecline :
				BCwww.FriendDecline(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.FriendSearch_By_Location :
				Friend.Search_By_LocationParam friendsearchbylocationparam = (Friend.Search_By_LocationParam)req.param;
				
				BCwww.FriendSearch_By_Location(
					req.jsonparam,
					friendsearchbylocationparam
					);
			break;
			case GameServer.eWWWReqID.FriendSearch_By_Speciality :
				Friend.Search_By_SpecialityParam friendsearchbyspecialityparam = (Friend.Search_By_SpecialityParam)req.param;
				
				BCwww.FriendSearch_By_Speciality(
					req.jsonparam,
					friendsearchbyspecialityparam
					);
			break;
			case GameServer.eWWWReqID.FriendSearch :
				Friend.SearchParam friendsearchparam = (Friend.SearchParam)req.param;
				
				BCwww.FriendSearch(
					req.jsonparam,
					friendsearchparam
					);
			break;
			case GameServer.eWWWReqID.FriendAccept :
				BCwww.FriendAccept(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.FriendGet_Candidates :
				BCwww.FriendGet_Candidates(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.FriendCancel :
				BCwww.FriendCancel(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.FriendSearch_By_Recently_Logined :
				BCwww.FriendSearch_By_Recently_Logined(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.Coop_BuildingBuild :
				BCwww.Coop_BuildingBuild(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleRevive :
				BCwww.BattleRevive(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleConfig :
				BCwww.BattleConfig(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetlist :
				BCwww.BattleGetlist(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleHitenemy :
				BCwww.BattleHitenemy(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleSetact :
				BCwww.BattleSetact(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleEntryfield :
				BCwww.BattleEntryfield(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetmap :
				BCwww.BattleGetmap(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetfieldinfo :
				BCwww.BattleGetfieldinfo(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetfieldcondition :
				BCwww.BattleGetfieldcondition(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleCancel :
				BCwww.BattleCancel(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetfieldunits :
				BCwww.BattleGetfieldunits(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetconfig :
				BCwww.BattleGetconfig(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetresult :
				BCwww.BattleGetresult(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGethistory :
				BCwww.BattleGethistory(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleSearch :
				BCwww.BattleSearch(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetturninfo :
				BCwww.BattleGetturninfo(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetentrystatus :
				BCwww.BattleGetentrystatus(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleSetmessage :
				BCwww.BattleSetmessage(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetrecord :
				BCwww.BattleGetrecord(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.MerchantGetlist :
				BCwww.MerchantGetlist(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.MerchantExchange :
				BCwww.MerchantExchange(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerSet :
				BCwww.PlayerSet(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerGet_Specialities :
				// Of the Player requests, only PlayerGet, PlayerGet_Specialities and the Multi
				// storage increase cast param. Every other Player case ignores it.
				Player.Get_SpecialitiesParam playergetspecialitiesparam = (Player.Get_SpecialitiesParam)req.param;
				
				BCwww.PlayerGet_Specialities(
					req.jsonparam,
					playergetspecialitiesparam
					);
			break;
			case GameServer.eWWWReqID.PlayerExchange :
				BCwww.PlayerExchange(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerEnter_Invitation_Code :
				BCwww.PlayerEnter_Invitation_Code(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerLogin :
				BCwww.PlayerLogin(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerIncrease_Friend_Capacity :
				BCwww.PlayerIncrease_Friend_Capacity(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerGet_Items :
				BCwww.PlayerGet_Items(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerGet :
				Player.GetParam playergetparam = (Player.GetParam)req.param;
				
				BCwww.PlayerGet(
					req.jsonparam,
					playergetparam
					);
			break;
			case GameServer.eWWWReqID.PlayerIncrease_Deck_Capacity :
				BCwww.PlayerIncrease_Deck_Capacity(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerTutorial_Progress :
				BCwww.PlayerTutorial_Progress(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerGet_Buildings :
				BCwww.PlayerGet_Buildings(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerIncrease_Commander_Capacity :
				BCwww.PlayerIncrease_Commander_Capacity(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerIncrease_Building_Storage_Capacity :
				BCwww.PlayerIncrease_Building_Storage_Capacity(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerSignup :
				BCwww.PlayerSignup(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerGet_All :
				BCwww.PlayerGet_All(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerChange_Side :
				BCwww.PlayerChange_Side(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerSet_Push_Notification :
				BCwww.PlayerSet_Push_Notification(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerSave :
				BCwww.PlayerSave(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerSet_All :
				BCwww.PlayerSet_All(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerIncrease_Town_Capacity :
				BCwww.PlayerIncrease_Town_Capacity(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerLoad :
				BCwww.PlayerLoad(
					req.jsonparam
					);
			break;
			// The Multi variant takes a typed parameter object, while
			// PlayerIncrease_Building_Storage_Capacity above forwards only the JSON. The queued
			// param must match whichever of the two ids is used.
			case GameServer.eWWWReqID.PlayerIncrease_Building_Storage_Capacity_Multi :
				Player.Increase_Building_Storage_Capacity_MultiParam playerincreasebuildingstoragecapacitymultiparam = (Player.Increase_Building_Storage_Capacity_MultiParam)req.param;
				
				BCwww.PlayerIncrease_Building_Storage_Capacity_Multi(
					req.jsonparam,
					playerincreasebuildingstoragecapacitymultiparam
					);
			break;
			case GameServer.eWWWReqID.PlayerChange_Kind :
				BCwww.PlayerChange_Kind(
					req.jsonparam
					);
			break;
			// Each daily ranking request casts param to its own Ranking type.
			// RankingGet_Total_Movement_Ranking below is the one ranking call that forwards only
			// the JSON, so a param set for it is ignored.
			case GameServer.eWWWReqID.RankingGet_Daily_Visitor_Ranking :
				Ranking.Get_Daily_Visitor_RankingParam rankinggetdailyvisitorrankingparam = (Ranking.Get_Daily_Visitor_RankingParam)req.param;
				
				BCwww.RankingGet_Daily_Visitor_Ranking(
					req.jsonparam,
					rankinggetdailyvisitorrankingparam
					);
			break;
			case GameServer.eWWWReqID.RankingGet_Daily_Speciality_Ranking :
				Ranking.Get_Daily_Speciality_RankingParam rankinggetdailyspecialityrankingparam = (Ranking.Get_Daily_Speciality_RankingParam)req.param;
				
				BCwww.RankingGet_Daily_Speciality_Ranking(
					req.jsonparam,
					rankinggetdailyspecialityrankingparam
					);
			break;
			case GameServer.eWWWReqID.RankingGet_Daily_Movement_Ranking :
				Ranking.Get_Daily_Movement_RankingParam rankinggetdailymovementrankingparam = (Ranking.Get_Daily_Movement_RankingParam)req.param;
				
				BCwww.RankingGet_Daily_Movement_Ranking(
					req.jsonparam,
					rankinggetdailymovementrankingparam
					);
			break;
			case GameServer.eWWWReqID.RankingGet_Total_Movement_Ranking :
				BCwww.RankingGet_Total_Movement_Ranking(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.RankingGet_Daily_Battle_Ranking :
				Ranking.Get_Daily_Battle_RankingParam rankinggetdailybattlerankingparam = (Ranking.Get_Daily_Battle_RankingParam)req.param;
				
				BCwww.RankingGet_Daily_Battle_Ranking(
					req.jsonparam,
					rankinggetdailybattlerankingparam
					);
			break;
			case GameServer.eWWWReqID.RankingGet_Daily_Like_Ranking :
				Ranking.Get_Daily_Like_RankingParam rankinggetdailylikerankingparam = (Ranking.Get_Daily_Like_RankingParam)req.param;
				
				BCwww.RankingGet_Daily_Like_Ranking(
					req.jsonparam,
					rankinggetdailylikerankingparam
					);
			break;
			case GameServer.eWWWReqID.CommanderGetdeck :
				BCwww.CommanderGetdeck(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.CommanderGetlist :
				BCwww.CommanderGetlist(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.CommanderGetdeckstatus :
				BCwww.CommanderGetdeckstatus(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.CommanderSell :
				BCwww.CommanderSell(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.CommanderSetdeck :
				BCwww.CommanderSetdeck(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.CommanderFavorite :
				BCwww.CommanderFavorite(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.CommanderSetdecks :
				BCwww.CommanderSetdecks(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.CommanderPowerup :
				BCwww.CommanderPowerup(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.CommanderGetparam :
				BCwww.CommanderGetparam(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PromotionEnter_Code :
				BCwww.PromotionEnter_Code(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.AppCheck_Version :
				// The version check takes a typed param like the other casting cases. If param is
				// missing or of the wrong type, the cast decides what happens before any request
				// is made.
				App.Check_VersionParam appcheckversionparam = (App.Check_VersionParam)req.param;
				
				BCwww.AppCheck_Version(
					req.jsonparam,
					appcheckversionparam
					);
			break;
			case GameServer.eWWWReqID.SearchStart :
				BCwww.SearchStart(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchGet_Status :
				BCwww.SearchGet_Status(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchForce_Clear :
				BCwww.SearchForce_Clear(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchGet_Status_List :
				BCwww.SearchGet_Status_List(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchGet_Histories :
				BCwww.SearchGet_Histories(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchGet_Reward :
				BCwww.SearchGet_Reward(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchCont :
				BCwww.SearchCont(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchProceed :
				BCwww.SearchProceed(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchAbort :
				BCwww.SearchAbort(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchRetire :
				BCwww.SearchRetire(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchSkip :
				BCwww.SearchSkip(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchPost :
				BCwww.SearchPost(
					req.jsonparam
					);
			break;
			// The Debug request ids are dispatched the same way as gameplay requests. Nothing in
			// this method checks the build type, so a Debug id that reaches this point is sent.
			case GameServer.eWWWReqID.DebugTurn_Advance :
				BCwww.DebugTurn_Advance(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugBattle_Add_Dummy_With_Deck :
				BCwww.DebugBattle_Add_Dummy_With_Deck(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugAdd_Commanders :
				BCwww.DebugAdd_Commanders(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugAdd_Commander :
				BCwww.DebugAdd_Commander(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugBattle_Setact :
				BCwww.DebugBattle_Setact(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugBattle_Sync :
				BCwww.DebugBattle_Sync(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugAdd_Ryo :
				BCwww.DebugAdd_Ryo(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugAdd_Commanders_With_Level :
				BCwww.DebugAdd_Commanders_With_Level(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugBattle_Add_Dummy :
				BCwww.DebugBattle_Add_Dummy(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugBattle_Add_Dummy_With_Decks :
				BCwww.DebugBattle_Add_Dummy_With_Decks(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugForce_Friend_Accept :
				BCwww.DebugForce_Friend_Accept(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugReset_Last_Checkin_At :
				BCwww.DebugReset_Last_Checkin_At(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugLevelup :
				BCwww.DebugLevelup(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugSearch_Skip :
				BCwww.DebugSearch_Skip(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugPut_Specialities :
				BCwww.DebugPut_Specialities(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugBattle_Getlist :
				// Debug here has to resolve to the type that declares Battle_GetlistParam.
				// UnityEngine.Debug, brought in by the using directive, has no such member.
				Debug.Battle_GetlistParam debugbattlegetlistparam = (Debug.Battle_GetlistParam)req.param;
				
				BCwww.DebugBattle_Getlist(
					req.jsonparam,
					debugbattlegetlistparam
					);
			break;
			case GameServer.eWWWReqID.GachaFlyingget_List :
				BCwww.GachaFlyingget_List(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.GachaPlay :
				BCwww.GachaPlay(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.GachaGet_List :
				BCwww.GachaGet_List(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.GachaFlyingget :
				BCwww.GachaFlyingget(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.LocationGetrecords :
				BCwww.LocationGetrecords(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.LocationPost :
				BCwww.LocationPost(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.LocationGet_Area :
				BCwww.LocationGet_Area(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.LocationCheckin :
				BCwww.LocationCheckin(
					req.jsonparam
					);
			break;
			// Present_BoxGet_List needs a Present_Box.Get_ListParam. Present_BoxTake and
			// Present_BoxTake_Many below read only the JSON.
			case GameServer.eWWWReqID.Present_BoxGet_List :
				Present_Box.Get_ListParam presentboxgetlistparam = (Present_Box.Get_ListParam)req.param;
				
				BCwww.Present_BoxGet_List(
					req.jsonparam,
					presentboxgetlistparam
					);
			break;
			case GameServer.eWWWReqID.Present_BoxTake_Many :
				BCwww.Present_BoxTake_Many(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.Present_BoxTake :
				BCwww.Present_BoxTake(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.MissionPost :
				BCwww.MissionPost(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.MissionGetlist :
				BCwww.MissionGetlist(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.MissionGetlimitedlist :
				BCwww.MissionGetlimitedlist(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.MissionClear :
				BCwww.MissionClear(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.MissionGetreward :
				BCwww.MissionGetreward(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.TownLoad :
				// TownLoad and TownVisit each require their own typed param. TownSave forwards
				// only the JSON, so a param set for it is ignored.
				Town.LoadParam townloadparam = (Town.LoadParam)req.param;
				
				BCwww.TownLoad(
					req.jsonparam,
					townloadparam
					);
			break;
			case GameServer.eWWWReqID.TownVisit :
				Town.VisitParam townvisitparam = (Town.VisitParam)req.param;
				
				BCwww.TownVisit(
					req.jsonparam,
					townvisitparam
					);
			break;
			case GameServer.eWWWReqID.TownSave :
				BCwww.TownSave(
					req.jsonparam
					);
			break;
			// Any id without a case lands here. The request is cleared rather than sent: the id
			// becomes None and the param and callback are dropped, so no options reach a web call
			// and no callback can fire for it. Because req is passed by ref, this reset is written
			// back to the caller's variable. Adding a new request id therefore needs a matching
			// case above, or requests with that id are silently turned into None.
			default :
				// None marks a request that has nothing left to send. Clearing the callback here
				// means a response handler can never be reached through this request.
				req.id       = eWWWReqID.None;
				req.param    = null;
				req.callback = null;
			break;
		}
	}
}
