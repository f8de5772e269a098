/*
 * Prepares an outgoing server request by branching on its request id and handing its JSON
 * parameter holder, req.jsonparam, to the BBwww routine named after that id. Most branches forward
 * only jsonparam. Some first cast req.param to a parameter type specific to that request and pass
 * it as a second argument, so the code that builds the request must store an object of exactly
 * that type in req.param. Any id without a case here, including None, reaches the default branch,
 * which clears the id, param and callback on the caller's request through the ref argument.
 * Nothing is returned; all effects come from the BBwww calls or from writes to req.
 */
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
			// Most branches have this single-argument shape: only req.jsonparam reaches BBwww, so
			// whatever req.param holds is neither read nor checked for this id. Each branch ends
			// in break because C# does not allow falling through to the next case.
			case GameServer.eWWWReqID.MailSend :
				BBwww.MailSend(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.MailGet :
				// Typed-parameter branches have this shape. The explicit cast throws
				// InvalidCastException if req.param holds an object of another type, so MailGet
				// must be paired with a Mail.GetParam. The cast runs before the BBwww call, so a
				// mismatch stops setup before the routine is reached.
				Mail.GetParam mailgetparam = (Mail.GetParam)req.param;
				
				BBwww.MailGet(
					req.jsonparam,
					mailgetparam
					);
			break;
			case GameServer.eWWWReqID.MailGet_List :
				// A local declared in a case without braces is scoped to the whole switch block,
				// not just its own case. That is why every cast result has a distinct name;
				// reusing a name from another case would not compile.
				Mail.Get_ListParam maillistgetparam = (Mail.Get_ListParam)req.param;
				
				BBwww.MailGet_List(
					req.jsonparam,
					maillistgetparam
					);
			break;
			// Building storage put, delete and take forward jsonparam only. The list request below
			// is the only one in this group that also needs a typed
			// Building_Storage.Get_ListParam.
			case GameServer.eWWWReqID.Building_StoragePut :
				BBwww.Building_StoragePut(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.Building_StorageDelete :
				BBwww.Building_StorageDelete(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.Building_StorageGet_List :
				// The mail list has the same cast-then-forward pattern. Only a
				// Building_Storage.Get_ListParam passes this cast.
				Building_Storage.Get_ListParam buildingstoragegetlistparam = (Building_Storage.Get_ListParam)req.param;
				
				BBwww.Building_StorageGet_List(
					req.jsonparam,
					buildingstoragegetlistparam
					);
			break;
			case GameServer.eWWWReqID.Building_StorageTake :
				BBwww.Building_StorageTake(
					req.jsonparam
					);
			break;
			// The sample and Local_Battle ids forward jsonparam alone, so any req.param the caller
			// sets for them goes unused.
			case GameServer.eWWWReqID.SampleEcho_Message :
				BBwww.SampleEcho_Message(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SampleWhereis :
				BBwww.SampleWhereis(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.Local_BattleGetcard_With_Level :
				BBwww.Local_BattleGetcard_With_Level(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.Local_BattleGetcard :
				BBwww.Local_BattleGetcard(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.Local_BattleGetbattlecard :
				BBwww.Local_BattleGetbattlecard(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.Local_BattleSet_Support_Bonus :
				BBwww.Local_BattleSet_Support_Bonus(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.LikeSend :
				BBwww.LikeSend(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.LikeGet_List :
				BBwww.LikeGet_List(
					req.jsonparam
					);
			break;
			// Every shop id in this switch, including both store purchase variants, forwards only
			// jsonparam. Purchase data for these requests has to travel in jsonparam, because
			// req.param is not passed on for them.
			case GameServer.eWWWReqID.ShopPurchase_At_Google_Play :
				BBwww.ShopPurchase_At_Google_Play(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.ShopGet_List :
				BBwww.ShopGet_List(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.ShopConsume_Ryo_Start :
				BBwww.ShopConsume_Ryo_Start(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.ShopFinish_Ryo_Consumption :
				BBwww.ShopFinish_Ryo_Consumption(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.ShopGet_Payload :
				BBwww.ShopGet_Payload(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.ShopPurchase_At_App_Store :
				BBwww.ShopPurchase_At_App_Store(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.ShopPrepare_Purchase :
				BBwww.ShopPrepare_Purchase(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.NoticeGet_List :
				// The notice list needs a Notice.Get_ListParam. NoticeSet_Read just below takes
				// none, so a param object set for it has no effect.
				Notice.Get_ListParam noticelistgetparam = (Notice.Get_ListParam)req.param;
				
				BBwww.NoticeGet_List(
					req.jsonparam,
					noticelistgetparam
					);
			break;
			case GameServer.eWWWReqID.NoticeSet_Read :
				BBwww.NoticeSet_Read(
					req.jsonparam
					);
			break;
			// Four friend searches cast req.param to their own types: by building, by location, by
			// speciality, and the plain search. FriendSearch_By_Recently_Logined takes no typed
			// parameter. A param object built for one search throws if it is sent under another
			// search id, for example a Search_By_LocationParam sent with the id
			// FriendSearch_By_Building.
			case GameServer.eWWWReqID.FriendSearch_By_Building :
				Friend.Search_By_BuildingParam friendsearchbybuildingparam = (Friend.Search_By_BuildingParam)req.param;
				
				BBwww.FriendSearch_By_Building(
					req.jsonparam,
					friendsearchbybuildingparam
					);
			break;
			case GameServer.eWWWReqID.FriendGet_List :
				BBwww.FriendGet_List(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.FriendWithdraw :
				BBwww.FriendWithdraw(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.FriendPropose :
				BBwww.FriendPropose(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.FriendDecline :
				BBwww.FriendDecline(
					req.jsonparam
					);
			break;
			// The cast does not convert between the friend search parameter types, so only a
			// Friend.Search_By_LocationParam is accepted here.
			case GameServer.eWWWReqID.FriendSearch_By_Location :
				Friend.Search_By_LocationParam friendsearchbylocationparam = (Friend.Search_By_LocationParam)req.param;
				
				BBwww.FriendSearch_By_Location(
					req.jsonparam,
					friendsearchbylocationparam
					);
			break;
			case GameServer.eWWWReqID.FriendSearch_By_Speciality :
				Friend.Search_By_SpecialityParam friendsearchbyspecialityparam = (Friend.Search_By_SpecialityParam)req.param;
				
				BBwww.FriendSearch_By_Speciality(
					req.jsonparam,
					friendsearchbyspecialityparam
					);
			break;
			// The plain search casts to Friend.SearchParam, a separate type from the three
			// narrower search parameters above.
			case GameServer.eWWWReqID.FriendSearch :
				Friend.SearchParam friendsearchparam = (Friend.SearchParam)req.param;
				
				BBwww.FriendSearch(
					req.jsonparam,
					friendsearchparam
					);
			break;
			case GameServer.eWWWReqID.FriendAccept :
				BBwww.FriendAccept(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.FriendGet_Candidates :
				BBwww.FriendGet_Candidates(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.FriendCancel :
				BBwww.FriendCancel(
					req.jsonparam
					);
			break;
			// Unlike the other friend searches, this one forwards jsonparam only.
			case GameServer.eWWWReqID.FriendSearch_By_Recently_Logined :
				BBwww.FriendSearch_By_Recently_Logined(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.Coop_BuildingBuild :
				BBwww.Coop_BuildingBuild(
					req.jsonparam
					);
			break;
			// Every Battle id from BattleRevive through BattleGetrecord forwards jsonparam only.
			// Giving one of them a typed argument would need a cast branch here like the mail
			// ones, plus a BBwww routine that accepts the second argument.
			case GameServer.eWWWReqID.BattleRevive :
				BBwww.BattleRevive(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleConfig :
				BBwww.BattleConfig(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetlist :
				BBwww.BattleGetlist(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleHitenemy :
				BBwww.BattleHitenemy(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleSetact :
				BBwww.BattleSetact(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleEntryfield :
				BBwww.BattleEntryfield(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetmap :
				BBwww.BattleGetmap(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetfieldinfo :
				BBwww.BattleGetfieldinfo(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetfieldcondition :
				BBwww.BattleGetfieldcondition(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleCancel :
				BBwww.BattleCancel(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetfieldunits :
				BBwww.BattleGetfieldunits(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetconfig :
				BBwww.BattleGetconfig(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetresult :
				BBwww.BattleGetresult(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGethistory :
				BBwww.BattleGethistory(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleSearch :
				BBwww.BattleSearch(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetturninfo :
				BBwww.BattleGetturninfo(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetentrystatus :
				BBwww.BattleGetentrystatus(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleSetmessage :
				BBwww.BattleSetmessage(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.BattleGetrecord :
				BBwww.BattleGetrecord(
					req.jsonparam
					);
			break;
			// The merchant list and exchange ids forward jsonparam only.
			case GameServer.eWWWReqID.MerchantGetlist :
				BBwww.MerchantGetlist(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.MerchantExchange :
				BBwww.MerchantExchange(
					req.jsonparam
					);
			break;
			// The Player ids mix both shapes. PlayerGet_Specialities, PlayerGet and
			// PlayerIncrease_Building_Storage_Capacity_Multi read req.param. The rest forward
			// jsonparam only, including PlayerLogin, PlayerSignup, PlayerSave and PlayerLoad.
			case GameServer.eWWWReqID.PlayerSet :
				BBwww.PlayerSet(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerGet_Specialities :
				// The caller must supply a Player.Get_SpecialitiesParam in req.param for this id,
				// or the cast throws.
				Player.Get_SpecialitiesParam playergetspecialitiesparam = (Player.Get_SpecialitiesParam)req.param;
				
				BBwww.PlayerGet_Specialities(
					req.jsonparam,
					playergetspecialitiesparam
					);
			break;
			case GameServer.eWWWReqID.PlayerExchange :
				BBwww.PlayerExchange(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerEnter_Invitation_Code :
				BBwww.PlayerEnter_Invitation_Code(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerLogin :
				BBwww.PlayerLogin(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerIncrease_Friend_Capacity :
				BBwww.PlayerIncrease_Friend_Capacity(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerGet_Items :
				BBwww.PlayerGet_Items(
					req.jsonparam
					);
			break;
			// PlayerGet requires a Player.GetParam, while PlayerGet_All below takes none. A caller
			// that switches between these two ids must also change what it puts in req.param.
			case GameServer.eWWWReqID.PlayerGet :
				Player.GetParam playergetparam = (Player.GetParam)req.param;
				
				BBwww.PlayerGet(
					req.jsonparam,
					playergetparam
					);
			break;
			case GameServer.eWWWReqID.PlayerIncrease_Deck_Capacity :
				BBwww.PlayerIncrease_Deck_Capacity(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerTutorial_Progress :
				BBwww.PlayerTutorial_Progress(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerGet_Buildings :
				BBwww.PlayerGet_Buildings(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerIncrease_Commander_Capacity :
				BBwww.PlayerIncrease_Commander_Capacity(
					req.jsonparam
					);
			break;
			// The non-Multi building storage capacity id forwards jsonparam only. Its _Multi
			// counterpart further down needs a typed parameter.
			case GameServer.eWWWReqID.PlayerIncrease_Building_Storage_Capacity :
				BBwww.PlayerIncrease_Building_Storage_Capacity(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerSignup :
				BBwww.PlayerSignup(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerGet_All :
				BBwww.PlayerGet_All(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerChange_Side :
				BBwww.PlayerChange_Side(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerSet_Push_Notification :
				BBwww.PlayerSet_Push_Notification(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerSave :
				BBwww.PlayerSave(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerSet_All :
				BBwww.PlayerSet_All(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerIncrease_Town_Capacity :
				BBwww.PlayerIncrease_Town_Capacity(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PlayerLoad :
				BBwww.PlayerLoad(
					req.jsonparam
					);
			break;
			// Only an object of this long Multi parameter type passes the cast. The non-Multi id
			// above ignores req.param, so the two ids cannot share a request setup.
			case GameServer.eWWWReqID.PlayerIncrease_Building_Storage_Capacity_Multi :
				Player.Increase_Building_Storage_Capacity_MultiParam playerincreasebuildingstoragecapacitymultiparam = (Player.Increase_Building_Storage_Capacity_MultiParam)req.param;
				
				BBwww.PlayerIncrease_Building_Storage_Capacity_Multi(
					req.jsonparam,
					playerincreasebuildingstoragecapacitymultiparam
					);
			break;
			case GameServer.eWWWReqID.PlayerChange_Kind :
				BBwww.PlayerChange_Kind(
					req.jsonparam
					);
			break;
			// Five of the six ranking ids cast req.param to their own daily-ranking parameter
			// type. Each daily type is distinct, so a Get_Daily_Visitor_RankingParam sent under
			// the speciality ranking id throws at its cast.
			case GameServer.eWWWReqID.RankingGet_Daily_Visitor_Ranking :
				Ranking.Get_Daily_Visitor_RankingParam rankinggetdailyvisitorrankingparam = (Ranking.Get_Daily_Visitor_RankingParam)req.param;
				
				BBwww.RankingGet_Daily_Visitor_Ranking(
					req.jsonparam,
					rankinggetdailyvisitorrankingparam
					);
			break;
			case GameServer.eWWWReqID.RankingGet_Daily_Speciality_Ranking :
				Ranking.Get_Daily_Speciality_RankingParam rankinggetdailyspecialityrankingparam = (Ranking.Get_Daily_Speciality_RankingParam)req.param;
				
				BBwww.RankingGet_Daily_Speciality_Ranking(
					req.jsonparam,
					rankinggetdailyspecialityrankingparam
					);
			break;
			case GameServer.eWWWReqID.RankingGet_Daily_Movement_Ranking :
				Ranking.Get_Daily_Movement_RankingParam rankinggetdailymovementrankingparam = (Ranking.Get_Daily_Movement_RankingParam)req.param;
				
				BBwww.RankingGet_Daily_Movement_Ranking(
					req.jsonparam,
					rankinggetdailymovementrankingparam
					);
			break;
			// Unlike the daily movement ranking just above, the total movement ranking passes no
			// typed argument. A Get_Daily_Movement_RankingParam left in req.param has no effect
			// here.
			case GameServer.eWWWReqID.RankingGet_Total_Movement_Ranking :
				BBwww.RankingGet_Total_Movement_Ranking(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.RankingGet_Daily_Battle_Ranking :
				Ranking.Get_Daily_Battle_RankingParam rankinggetdailybattlerankingparam = (Ranking.Get_Daily_Battle_RankingParam)req.param;
				
				BBwww.RankingGet_Daily_Battle_Ranking(
					req.jsonparam,
					rankinggetdailybattlerankingparam
					);
			break;
			case GameServer.eWWWReqID.RankingGet_Daily_Like_Ranking :
				Ranking.Get_Daily_Like_RankingParam rankinggetdailylikerankingparam = (Ranking.Get_Daily_Like_RankingParam)req.param;
				
				BBwww.RankingGet_Daily_Like_Ranking(
					req.jsonparam,
					rankinggetdailylikerankingparam
					);
			break;
			// All Commander ids forward jsonparam only. CommanderSetdeck and CommanderSetdecks are
			// separate ids with separate BBwww routines, so using one in place of the other
			// changes which routine receives jsonparam.
			case GameServer.eWWWReqID.CommanderGetdeck :
				BBwww.CommanderGetdeck(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.CommanderGetlist :
				BBwww.CommanderGetlist(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.CommanderGetdeckstatus :
				BBwww.CommanderGetdeckstatus(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.CommanderSell :
				BBwww.CommanderSell(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.CommanderSetdeck :
				BBwww.CommanderSetdeck(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.CommanderFavorite :
				BBwww.CommanderFavorite(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.CommanderSetdecks :
				BBwww.CommanderSetdecks(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.CommanderPowerup :
				BBwww.CommanderPowerup(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.CommanderGetparam :
				BBwww.CommanderGetparam(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.PromotionEnter_Code :
				BBwww.PromotionEnter_Code(
					req.jsonparam
					);
			break;
			// The version check is the only App id in this switch, and it requires an
			// App.Check_VersionParam in req.param.
			case GameServer.eWWWReqID.AppCheck_Version :
				App.Check_VersionParam appcheckversionparam = (App.Check_VersionParam)req.param;
				
				BBwww.AppCheck_Version(
					req.jsonparam,
					appcheckversionparam
					);
			break;
			// Every Search id from SearchStart through SearchPost forwards jsonparam only, so
			// state such as status, reward or retire choices has to come through jsonparam.
			case GameServer.eWWWReqID.SearchStart :
				BBwww.SearchStart(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchGet_Status :
				BBwww.SearchGet_Status(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchForce_Clear :
				BBwww.SearchForce_Clear(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchGet_Status_List :
				BBwww.SearchGet_Status_List(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchGet_Histories :
				BBwww.SearchGet_Histories(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchGet_Reward :
				BBwww.SearchGet_Reward(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchCont :
				BBwww.SearchCont(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchProceed :
				BBwww.SearchProceed(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchAbort :
				BBwww.SearchAbort(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchRetire :
				BBwww.SearchRetire(
					req.jsonparam
					);
			break;
			// SearchSkip and DebugSearch_Skip are distinct ids that dispatch to distinct BBwww
			// routines.
			case GameServer.eWWWReqID.SearchSkip :
				BBwww.SearchSkip(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.SearchPost :
				BBwww.SearchPost(
					req.jsonparam
					);
			break;
			// Every Debug id forwards jsonparam only, except DebugBattle_Getlist near the end of
			// this group.
			case GameServer.eWWWReqID.DebugTurn_Advance :
				BBwww.DebugTurn_Advance(
					req.jsonparam
					);
			break;
			// The three dummy-adding debug ids each map to their own routine: the plain one,
			// With_Deck and With_Decks. Picking the wrong id sends jsonparam to a different
			// handler.
			case GameServer.eWWWReqID.DebugBattle_Add_Dummy_With_Deck :
				BBwww.DebugBattle_Add_Dummy_With_Deck(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugAdd_Commanders :
				BBwww.DebugAdd_Commanders(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugAdd_Commander :
				BBwww.DebugAdd_Commander(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugBattle_Setact :
				BBwww.DebugBattle_Setact(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugBattle_Sync :
				BBwww.DebugBattle_Sync(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugAdd_Ryo :
				BBwww.DebugAdd_Ryo(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugAdd_Commanders_With_Level :
				BBwww.DebugAdd_Commanders_With_Level(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugBattle_Add_Dummy :
				BBwww.DebugBattle_Add_Dummy(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugBattle_Add_Dummy_With_Decks :
				BBwww.DebugBattle_Add_Dummy_With_Decks(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugForce_Friend_Accept :
				BBwww.DebugForce_Friend_Accept(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugReset_Last_Checkin_At :
				BBwww.DebugReset_Last_Checkin_At(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugLevelup :
				BBwww.DebugLevelup(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugSearch_Skip :
				BBwww.DebugSearch_Skip(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugPut_Specialities :
				BBwww.DebugPut_Specialities(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.DebugBattle_Getlist :
				// BattleGetlist above takes no typed parameter, but this debug list requires a
				// Debug.Battle_GetlistParam in req.param.
				Debug.Battle_GetlistParam debugbattlegetlistparam = (Debug.Battle_GetlistParam)req.param;
				
				BBwww.DebugBattle_Getlist(
					req.jsonparam,
					debugbattlegetlistparam
					);
			break;
			// All Gacha ids forward jsonparam only. The Flyingget and Get_List ids are separate
			// routines even though their names are close.
			case GameServer.eWWWReqID.GachaFlyingget_List :
				BBwww.GachaFlyingget_List(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.GachaPlay :
				BBwww.GachaPlay(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.GachaGet_List :
				BBwww.GachaGet_List(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.GachaFlyingget :
				BBwww.GachaFlyingget(
					req.jsonparam
					);
			break;
			// The Location ids forward jsonparam only, so any position data reaches BBwww through
			// jsonparam.
			case GameServer.eWWWReqID.LocationGetrecords :
				BBwww.LocationGetrecords(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.LocationPost :
				BBwww.LocationPost(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.LocationGet_Area :
				BBwww.LocationGet_Area(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.LocationCheckin :
				BBwww.LocationCheckin(
					req.jsonparam
					);
			break;
			// The present box list needs a Present_Box.Get_ListParam. Take and Take_Many below
			// forward jsonparam only.
			case GameServer.eWWWReqID.Present_BoxGet_List :
				Present_Box.Get_ListParam presentboxgetlistparam = (Present_Box.Get_ListParam)req.param;
				
				BBwww.Present_BoxGet_List(
					req.jsonparam,
					presentboxgetlistparam
					);
			break;
			case GameServer.eWWWReqID.Present_BoxTake_Many :
				BBwww.Present_BoxTake_Many(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.Present_BoxTake :
				BBwww.Present_BoxTake(
					req.jsonparam
					);
			break;
			// All Mission ids forward jsonparam only.
			case GameServer.eWWWReqID.MissionPost :
				BBwww.MissionPost(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.MissionGetlist :
				BBwww.MissionGetlist(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.MissionGetlimitedlist :
				BBwww.MissionGetlimitedlist(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.MissionClear :
				BBwww.MissionClear(
					req.jsonparam
					);
			break;
			case GameServer.eWWWReqID.MissionGetreward :
				BBwww.MissionGetreward(
					req.jsonparam
					);
			break;
			// Town load and visit each cast req.param to their own type, and a Town.LoadParam
			// fails the visit cast. TownSave below forwards jsonparam only.
			case GameServer.eWWWReqID.TownLoad :
				Town.LoadParam townloadparam = (Town.LoadParam)req.param;
				
				BBwww.TownLoad(
					req.jsonparam,
					townloadparam
					);
			break;
			case GameServer.eWWWReqID.TownVisit :
				Town.VisitParam townvisitparam = (Town.VisitParam)req.param;
				
				BBwww.TownVisit(
					req.jsonparam,
					townvisitparam
					);
			break;
			case GameServer.eWWWReqID.TownSave :
				BBwww.TownSave(
					req.jsonparam
					);
			break;
			// This branch is reached by None and by any id with no case above, and no BBwww
			// routine is called on this path. Because req is passed by ref, the resets land on the
			// caller's request, which ends up marked None. A newly added id therefore needs its
			// own case here, or its request is cleared instead of set up.
			default :
				req.id       = eWWWReqID.None;
				req.param    = null;
				// Clearing callback means the request no longer refers to any handler the caller
				// attached.
				req.callback = null;
			break;
		}
	}
}
