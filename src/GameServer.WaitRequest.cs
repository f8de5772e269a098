//GameServer.cs

using UnityEngine;
using System.Net.Sockets;

/// <summary>
/// GameServer
/// ゲーム内で使うサーバー通信専用メソッド
/// </summary>
public static partial class GameServer
{
	//--------------------------------------------------------------
	/// <summary>
	/// リクエストの待機
	/// </summary>
	/// <returns><c>true</c> if this instance wait request the specified rdBase; otherwise, <c>false</c>.</returns>
	/// <param name="rdBase">Rd base.</param>
	private static bool		WaitRequest( ref RDHBase rdBase )
	{
		// One local per reply type is declared because each BBwww.WaitFor method takes an out
		// parameter of its own concrete reply type. C# does not let the ref RDHBase parameter be
		// passed where an out of a derived type is expected, so each reply lands in its typed
		// local first and is then assigned to rdBase as its base type. The order of these
		// declarations has no effect; they only need to cover every type used in the switch below.
		RDHMailSend					rdMailSend					;
		// These mail locals, like every local in this block, live only for one call of this
		// method. Nothing written to them survives to the next poll, so a reply that a wait method
		// reports on a given poll has to be taken through rdBase on that same call.
		RDHMailGet					rdMailGet					;
		RDHMailGet_List				rdMailGet_List				;
		// The Building_Storage locals belong to separate cases, and declaring them side by side
		// does not link the requests. A switch runs one case per call, so at most one local in the
		// whole block is assigned in a single call. The rest stay unassigned and are never read.
		RDHBuilding_StoragePut		rdBuilding_StoragePut		;
		RDHBuilding_StorageDelete	rdBuilding_StorageDelete	;
		RDHBuilding_StorageGet_List	rdBuilding_StorageGet_List	;
		RDHBuilding_StorageTake		rdBuilding_StorageTake		;
		// The compiler treats these Sample locals, like all the others, as unassigned until their
		// out call has run. That is why each one can be read only after its own WaitFor call
		// inside its own case. Moving the rdBase assignment after the switch, for example, would
		// fail to compile with an unassigned-local error.
		RDHSampleEcho_Message		rdSampleEcho_Message		;
		RDHSampleWhereis			rdSampleWhereis				;
		// The Local_Battle locals are typed per reply because each wait method's out parameter has
		// its own concrete type. Passing a local of another reply type to a WaitFor call is a
		// compile error, which keeps every wait method tied to its own local.
		RDHLocal_BattleGetcard_With_Level	rdLocal_BattleGetcard_With_Level	;
		RDHLocal_BattleGetcard				rdLocal_BattleGetcard				;
		RDHLocal_BattleGetbattlecard		rdLocal_BattleGetbattlecard			;
		RDHLocal_BattleSet_Support_Bonus	rdLocal_BattleSet_Support_Bonus		;
		// For each request, the Like pair included, the same suffix appears in the eWWWReqID
		// member, the WaitFor method and the local. Keeping that suffix identical in all three
		// places is what lets a reader check a case line by eye.
		RDHLikeSend					rdLikeSend					;
		RDHLikeGet_List				rdLikeGet_List				;
		// There are two store purchase locals, one for each store. This method never looks at the
		// platform, so which of them is used depends only on the id the caller placed in s_CurReq.
		RDHShopPurchase_At_Google_Play	rdShopPurchase_At_Google_Play	;
		RDHShopGet_List					rdShopGet_List					;
		RDHShopConsume_Ryo_Start		rdShopConsume_Ryo_Start			;
		RDHShopFinish_Ryo_Consumption	rdShopFinish_Ryo_Consumption	;
		RDHShopGet_Payload				rdShopGet_Payload				;
		RDHShopPurchase_At_App_Store	rdShopPurchase_At_App_Store		;
		RDHShopPrepare_Purchase			rdShopPrepare_Purchase			;
		// The Notice locals are ordinary reply holders. Nothing in this method treats a notice
		// reply differently from any other reply once it arrives.
		RDHNoticeGet_List				rdNoticeGet_List				;
		RDHNoticeSet_Read				rdNoticeSet_Read				;
		// The Friend locals, including the several search variants, each have their own reply
		// type. After a friend reply arrives, rdBase holds an object of that concrete type seen as
		// RDHBase. A caller that needs its fields has to cast it back, and s_CurReq.id tells which
		// type to expect.
		RDHFriendSearch_By_Building		rdFriendSearch_By_Building		;
		RDHFriendGet_List				rdFriendGet_List				;
		RDHFriendWithdraw				rdFriendWithdraw				;
		RDHFriendPropose				rdFriendPropose					;
		RDHFriendDecline				rdFriendDecline					;
		RDHFriendSearch_By_Location		rdFriendSearch_By_Location		;
		RDHFriendSearch_By_Speciality	rdFriendSearch_By_Speciality	;
		RDHFriendSearch					rdFriendSearch					;
		RDHFriendAccept					rdFriendAccept					;
		RDHFriendGet_Candidates			rdFriendGet_Candidates			;
		RDHFriendCancel					rdFriendCancel					;
		RDHFriendSearch_By_Recently_Logined	rdFriendSearch_By_Recently_Logined	;
		RDHCoop_BuildingBuild			rdCoop_BuildingBuild			;
		// When a new battle request is added, its local can go anywhere in this block. The
		// compiler catches a wrong local in the case line, because other locals have other types
		// and are unassigned. It does not catch a case label paired with the wrong WaitFor method
		// when that method's type matches its local.
		RDHBattleRevive					rdBattleRevive					;
		RDHBattleConfig					rdBattleConfig					;
		RDHBattleGetlist				rdBattleGetlist					;
		RDHBattleHitenemy				rdBattleHitenemy				;
		RDHBattleSetact					rdBattleSetact					;
		RDHBattleEntryfield				rdBattleEntryfield				;
		RDHBattleGetmap					rdBattleGetmap					;
		RDHBattleGetfieldinfo			rdBattleGetfieldinfo			;
		RDHBattleGetfieldcondition		rdBattleGetfieldcondition		;
		RDHBattleCancel					rdBattleCancel					;
		RDHBattleGetfieldunits			rdBattleGetfieldunits			;
		RDHBattleGetconfig				rdBattleGetconfig				;
		RDHBattleGetresult				rdBattleGetresult				;
		RDHBattleGethistory				rdBattleGethistory				;
		RDHBattleSearch					rdBattleSearch					;
		RDHBattleGetturninfo			rdBattleGetturninfo				;
		RDHBattleGetentrystatus			rdBattleGetentrystatus			;
		RDHBattleSetmessage				rdBattleSetmessage				;
		RDHBattleGetrecord				rdBattleGetrecord				;
		RDHMerchantGetlist				rdMerchantGetlist				;
		RDHMerchantExchange				rdMerchantExchange				;
		// The Player locals include several Increase_*_Capacity replies with similar names. Each
		// is a distinct type with its own case, so the replies are never shared between those
		// requests.
		RDHPlayerSet					rdPlayerSet						;
		RDHPlayerGet_Specialities		rdPlayerGet_Specialities		;
		RDHPlayerExchange				rdPlayerExchange				;
		RDHPlayerEnter_Invitation_Code	rdPlayerEnter_Invitation_Code	;
		RDHPlayerLogin					rdPlayerLogin					;
		RDHPlayerIncrease_Friend_Capacity	rdPlayerIncrease_Friend_Capacity	;
		RDHPlayerGet_Items				rdPlayerGet_Items				;
		RDHPlayerGet					rdPlayerGet						;
		RDHPlayerIncrease_Deck_Capacity	rdPlayerIncrease_Deck_Capacity	;
		RDHPlayerTutorial_Progress		rdPlayerTutorial_Progress		;
		RDHPlayerGet_Buildings			rdPlayerGet_Buildings			;
		RDHPlayerIncrease_Commander_Capacity	rdPlayerIncrease_Commander_Capacity		;
		RDHPlayerIncrease_Building_Storage_Capacity	rdPlayerIncrease_Building_Storage_Capacity	;
		RDHPlayerSignup					rdPlayerSignup					;
		RDHPlayerGet_All				rdPlayerGet_All					;
		RDHPlayerChange_Side			rdPlayerChange_Side				;
		RDHPlayerSet_Push_Notification	rdPlayerSet_Push_Notification	;
		RDHPlayerSave					rdPlayerSave					;
		RDHPlayerSet_All				rdPlayerSet_All					;
		RDHPlayerIncrease_Town_Capacity	rdPlayerIncrease_Town_Capacity	;
		RDHPlayerLoad					rdPlayerLoad					;
		RDHPlayerIncrease_Building_Storage_Capacity_Multi	rdPlayerIncrease_Building_Storage_Capacity_Multi	;
		RDHPlayerChange_Kind			rdPlayerChange_Kind				;
		// The Ranking locals differ only in which ranking each reply carries. Every one of them
		// still goes through the same wait-then-assign step and ends up in rdBase.
		RDHRankingGet_Daily_Visitor_Ranking	rdRankingGet_Daily_Visitor_Ranking		;
		RDHRankingGet_Daily_Speciality_Ranking	rdRankingGet_Daily_Speciality_Ranking	;
		RDHRankingGet_Daily_Movement_Ranking	rdRankingGet_Daily_Movement_Ranking		;
		RDHRankingGet_Total_Movement_Ranking	rdRankingGet_Total_Movement_Ranking		;
		RDHRankingGet_Daily_Battle_Ranking		rdRankingGet_Daily_Battle_Ranking		;
		RDHRankingGet_Daily_Like_Ranking		rdRankingGet_Daily_Like_Ranking			;
		// Commander locals such as Setdeck and Setdecks differ by one letter but are separate
		// types. Swapping them in a case line fails to compile, which guards against mixing the
		// two.
		RDHCommanderGetdeck						rdCommanderGetdeck						;
		RDHCommanderGetlist						rdCommanderGetlist						;
		RDHCommanderGetdeckstatus				rdCommanderGetdeckstatus				;
		RDHCommanderSell						rdCommanderSell							;
		RDHCommanderSetdeck						rdCommanderSetdeck						;
		RDHCommanderFavorite					rdCommanderFavorite						;
		RDHCommanderSetdecks					rdCommanderSetdecks						;
		RDHCommanderPowerup						rdCommanderPowerup						;
		RDHCommanderGetparam					rdCommanderGetparam						;
		RDHPromotionEnter_Code					rdPromotionEnter_Code					;
		RDHAppCheck_Version						rdAppCheck_Version						;
		// The Search locals cover many steps of one area, yet this method attaches no step order
		// to them. Each is waited on only when its own id is the current one.
		RDHSearchStart							rdSearchStart							;
		RDHSearchGet_Status						rdSearchGet_Status						;
		RDHSearchForce_Clear					rdSearchForce_Clear						;
		RDHSearchGet_Status_List				rdSearchGet_Status_List					;
		RDHSearchGet_Histories					rdSearchGet_Histories					;
		RDHSearchGet_Reward						rdSearchGet_Reward						;
		RDHSearchCont							rdSearchCont							;
		RDHSearchProceed						rdSearchProceed							;
		RDHSearchAbort							rdSearchAbort							;
		RDHSearchRetire							rdSearchRetire							;
		RDHSearchSkip							rdSearchSkip							;
		RDHSearchPost							rdSearchPost							;
		// The Debug locals are declared with no conditional compilation around them, so they exist
		// in every build that compiles this method.
		RDHDebugTurn_Advance					rdDebugTurn_Advance						;
		RDHDebugBattle_Add_Dummy_With_Deck					rdDebugBattle_Add_Dummy_With_Deck					;
		RDHDebugAdd_Commanders							rdDebugAdd_Commanders							;
		RDHDebugAdd_Commander							rdDebugAdd_Commander							;
		RDHDebugBattle_Setact							rdDebugBattle_Setact							;
		RDHDebugBattle_Sync								rdDebugBattle_Sync								;
		RDHDebugAdd_Ryo									rdDebugAdd_Ryo									;
		
		// The blank line above splits the Debug locals only visually. These belong to the same
		// flat list and are handled exactly like the ones before it.
		RDHDebugAdd_Commanders_With_Level				rdDebugAdd_Commanders_With_Level				;
		RDHDebugBattle_Add_Dummy						rdDebugBattle_Add_Dummy							;
		RDHDebugBattle_Add_Dummy_With_Decks				rdDebugBattle_Add_Dummy_With_Decks				;
		RDHDebugForce_Friend_Accept						rdDebugForce_Friend_Accept						;
		RDHDebugReset_Last_Checkin_At					rdDebugReset_Last_Checkin_At					;
		RDHDebugLevelup									rdDebugLevelup									;
		RDHDebugSearch_Skip								rdDebugSearch_Skip								;
		RDHDebugPut_Specialities						rdDebugPut_Specialities							;
		RDHDebugBattle_Getlist							rdDebugBattle_Getlist							;
		// The Gacha locals follow the same rule as the others: each is read once, on the arrival
		// path of its own case.
		RDHGachaFlyingget_List							rdGachaFlyingget_List							;
		RDHGachaPlay									rdGachaPlay										;
		RDHGachaGet_List								rdGachaGet_List									;
		RDHGachaFlyingget								rdGachaFlyingget								;
		// The Location locals each pair with one case further down, and none of them is used
		// outside that case.
		RDHLocationGetrecords							rdLocationGetrecords							;
		RDHLocationPost									rdLocationPost									;
		RDHLocationGet_Area								rdLocationGet_Area								;
		RDHLocationCheckin								rdLocationCheckin								;
		// Present_BoxTake and Present_BoxTake_Many have separate locals and types. A single-take
		// reply is never mistaken for a many-take reply.
		RDHPresent_BoxGet_List							rdPresent_BoxGet_List							;
		RDHPresent_BoxTake_Many							rdPresent_BoxTake_Many							;
		RDHPresent_BoxTake								rdPresent_BoxTake								;
		// The Mission locals, like the rest, need a matching case in the switch. A local declared
		// without one would simply never be assigned.
		RDHMissionPost									rdMissionPost									;
		RDHMissionGetlist								rdMissionGetlist								;
		RDHMissionGetlimitedlist						rdMissionGetlimitedlist							;
		RDHMissionClear									rdMissionClear									;
		RDHMissionGetreward								rdMissionGetreward								;
		// The Town locals close the list. A new request type added here still needs its own case
		// below, or its id reaches the final return false with rdBase untouched.
		RDHTownLoad										rdTownLoad										;
		RDHTownVisit									rdTownVisit										;
		RDHTownSave										rdTownSave										;
		// Dispatch is on the id of the request currently pending in s_CurReq. Each case polls only
		// the BBwww wait method that matches that id. A reply of another type is never looked at
		// here, even if one were ready. To add a new request kind, declare its typed local above
		// and add one case of the same shape. Without a case, the new id falls through to the
		// final return false, and rdBase keeps whatever it held on entry.
		switch( s_CurReq.id )
		{
		// Every case follows the same two steps. First, ask BBwww whether the reply has arrived.
		// If it has not, return true at once so the caller polls again later, and leave rdBase
		// unchanged. Only once the wait method reports arrival is the typed reply copied into
		// rdBase and the switch left with break. Keep this order: assigning rdBase before checking
		// the result would hand the caller an out value from a call that reported no reply yet.
		case	eWWWReqID.MailSend					:	if( !BBwww.WaitForMailSend					( out rdMailSend					) )	return	true	;	rdBase	= rdMailSend					;	break	;
		// When a wait method such as WaitForMailGet returns false, C# still requires it to assign
		// its out argument. The return true runs before the assignment, so that value is dropped
		// and never reaches the caller.
		case	eWWWReqID.MailGet					:	if( !BBwww.WaitForMailGet					( out rdMailGet						) )	return	true	;	rdBase	= rdMailGet						;	break	;
		case	eWWWReqID.MailGet_List				:	if( !BBwww.WaitForMailGet_List				( out rdMailGet_List				) )	return	true	;	rdBase	= rdMailGet_List				;	break	;
		// The extra tab before some WaitFor calls, as on this line, is layout only. Control flow
		// is the same as on every other case line.
		case	eWWWReqID.Building_StoragePut		:	if( !BBwww.WaitForBuilding_StoragePut		( out rdBuilding_StoragePut			) )	return	true	;	rdBase	= rdBuilding_StoragePut			;	break	;
		case	eWWWReqID.Building_StorageDelete	:	if( !BBwww.WaitForBuilding_StorageDelete		( out rdBuilding_StorageDelete		) )	return	true	;	rdBase	= rdBuilding_StorageDelete		;	break	;
		case	eWWWReqID.Building_StorageGet_List	:	if( !BBwww.WaitForBuilding_StorageGet_List	( out rdBuilding_StorageGet_List	) )	return	true	;	rdBase	= rdBuilding_StorageGet_List	;	break	;
		case	eWWWReqID.Building_StorageTake		:	if( !BBwww.WaitForBuilding_StorageTake		( out rdBuilding_StorageTake		) )	return	true	;	rdBase	= rdBuilding_StorageTake		;	break	;
		// The Sample cases are reached only when s_CurReq.id holds a Sample member. No other id
		// leads to these wait methods.
		case	eWWWReqID.SampleEcho_Message		:	if( !BBwww.WaitForSampleEcho_Message			( out rdSampleEcho_Message			) )	return	true	;	rdBase	= rdSampleEcho_Message			;	break	;
		case	eWWWReqID.SampleWhereis				:	if( !BBwww.WaitForSampleWhereis				( out rdSampleWhereis				) )	return	true	;	rdBase	= rdSampleWhereis				;	break	;
		// The three Local_Battle card requests and the support bonus request use the same
		// wait-then-assign pattern. They go through BBwww like every server call, so from this
		// method's point of view they are pending in the same way.
		case	eWWWReqID.Local_BattleGetcard_With_Level:	if( !BBwww.WaitForLocal_BattleGetcard_With_Level		( out rdLocal_BattleGetcard_With_Level	) )	return	true	;	rdBase	= rdLocal_BattleGetcard_With_Level	;	break	;
		// The Local_BattleGetcard case and its _With_Level sibling on the line above are separate
		// ids with separate wait methods. A reply for one is never taken as the other.
		case	eWWWReqID.Local_BattleGetcard		:	if( !BBwww.WaitForLocal_BattleGetcard		( out rdLocal_BattleGetcard			) )	return	true	;	rdBase	= rdLocal_BattleGetcard			;	break	;
		case	eWWWReqID.Local_BattleGetbattlecard	:	if( !BBwww.WaitForLocal_BattleGetbattlecard	( out rdLocal_BattleGetbattlecard	) )	return	true	;	rdBase	= rdLocal_BattleGetbattlecard	;	break	;
		case	eWWWReqID.Local_BattleSet_Support_Bonus	:	if( !BBwww.WaitForLocal_BattleSet_Support_Bonus	( out rdLocal_BattleSet_Support_Bonus	) )	return	true	;	rdBase	= rdLocal_BattleSet_Support_Bonus	;	break	;
		// The Like cases, like all cases here, read s_CurReq only through its id. They pass no
		// request data to the wait method, which receives nothing but the out local.
		case	eWWWReqID.LikeSend					:	if( !BBwww.WaitForLikeSend					( out rdLikeSend					) )	return	true	;	rdBase	= rdLikeSend					;	break	;
		case	eWWWReqID.LikeGet_List				:	if( !BBwww.WaitForLikeGet_List				( out rdLikeGet_List				) )	return	true	;	rdBase	= rdLikeGet_List				;	break	;
		// The store purchase cases do not check which platform is running. If s_CurReq.id names a
		// purchase, that wait method is polled whatever the device is.
		case	eWWWReqID.ShopPurchase_At_Google_Play	:	if( !BBwww.WaitForShopPurchase_At_Google_Play	( out rdShopPurchase_At_Google_Play	) )	return	true	;	rdBase	= rdShopPurchase_At_Google_Play	;	break	;
		case	eWWWReqID.ShopGet_List					:	if( !BBwww.WaitForShopGet_List					( out rdShopGet_List				) )	return	true	;	rdBase	= rdShopGet_List				;	break	;
		case	eWWWReqID.ShopConsume_Ryo_Start			:	if( !BBwww.WaitForShopConsume_Ryo_Start			( out rdShopConsume_Ryo_Start		) )	return	true	;	rdBase	= rdShopConsume_Ryo_Start		;	break	;
		// ShopFinish_Ryo_Consumption is dispatched on its own id. This method does not check that
		// ShopConsume_Ryo_Start was ever waited on first, since each call sees only the current
		// id.
		case	eWWWReqID.ShopFinish_Ryo_Consumption	:	if( !BBwww.WaitForShopFinish_Ryo_Consumption		( out rdShopFinish_Ryo_Consumption	) )	return	true	;	rdBase	= rdShopFinish_Ryo_Consumption	;	break	;
		case	eWWWReqID.ShopGet_Payload				:	if( !BBwww.WaitForShopGet_Payload				( out rdShopGet_Payload				) )	return	true	;	rdBase	= rdShopGet_Payload				;	break	;
		case	eWWWReqID.ShopPurchase_At_App_Store		:	if( !BBwww.WaitForShopPurchase_At_App_Store		( out rdShopPurchase_At_App_Store	) )	return	true	;	rdBase	= rdShopPurchase_At_App_Store	;	break	;
		case	eWWWReqID.ShopPrepare_Purchase			:	if( !BBwww.WaitForShopPrepare_Purchase			( out rdShopPrepare_Purchase		) )	return	true	;	rdBase	= rdShopPrepare_Purchase		;	break	;
		// The Notice cases return true on every poll until their reply arrives. A caller that
		// loops on this method keeps polling for as long as the reply is pending.
		case	eWWWReqID.NoticeGet_List				:	if( !BBwww.WaitForNoticeGet_List					( out rdNoticeGet_List				) )	return	true	;	rdBase	= rdNoticeGet_List				;	break	;
		case	eWWWReqID.NoticeSet_Read				:	if( !BBwww.WaitForNoticeSet_Read					( out rdNoticeSet_Read				) )	return	true	;	rdBase	= rdNoticeSet_Read				;	break	;
		// Several friend search cases differ only in id and reply type. rdBase afterwards holds
		// the specific search reply, seen through its base type.
		case	eWWWReqID.FriendSearch_By_Building		:	if( !BBwww.WaitForFriendSearch_By_Building		( out rdFriendSearch_By_Building	) )	return	true	;	rdBase	= rdFriendSearch_By_Building	;	break	;
		case	eWWWReqID.FriendGet_List				:	if( !BBwww.WaitForFriendGet_List					( out rdFriendGet_List				) )	return	true	;	rdBase	= rdFriendGet_List				;	break	;
		case	eWWWReqID.FriendWithdraw				:	if( !BBwww.WaitForFriendWithdraw					( out rdFriendWithdraw				) )	return	true	;	rdBase	= rdFriendWithdraw				;	break	;
		case	eWWWReqID.FriendPropose					:	if( !BBwww.WaitForFriendPropose					( out rdFriendPropose				) )	return	true	;	rdBase	= rdFriendPropose				;	break	;
		case	eWWWReqID.FriendDecline					:	if( !BBwww.WaitForFriendDecline					( out rdFriendDecline				) )	return	true	;	rdBase	= rdFriendDecline				;	break	;
		case	eWWWReqID.FriendSearch_By_Location		:	if( !BBwww.WaitForFriendSearch_By_Location		( out rdFriendSearch_By_Location	) )	return	true	;	rdBase	= rdFriendSearch_By_Location	;	break	;
		case	eWWWReqID.FriendSearch_By_Speciality	:	if( !BBwww.WaitForFriendSearch_By_Speciality		( out rdFriendSearch_By_Speciality	) )	return	true	;	rdBase	= rdFriendSearch_By_Speciality	;	break	;
		// FriendSearch, BattleSearch and the Search-prefixed ids are unrelated members despite
		// their similar names. Each case line has to use the matching WaitFor method, because the
		// compiler checks only types, not labels.
		case	eWWWReqID.FriendSearch					:	if( !BBwww.WaitForFriendSearch					( out rdFriendSearch				) )	return	true	;	rdBase	= rdFriendSearch				;	break	;
		case	eWWWReqID.FriendAccept					:	if( !BBwww.WaitForFriendAccept					( out rdFriendAccept				) )	return	true	;	rdBase	= rdFriendAccept				;	break	;
		case	eWWWReqID.FriendGet_Candidates			:	if( !BBwww.WaitForFriendGet_Candidates			( out rdFriendGet_Candidates		) )	return	true	;	rdBase	= rdFriendGet_Candidates		;	break	;
		case	eWWWReqID.FriendCancel					:	if( !BBwww.WaitForFriendCancel					( out rdFriendCancel				) )	return	true	;	rdBase	= rdFriendCancel				;	break	;
		case	eWWWReqID.FriendSearch_By_Recently_Logined:	if( !BBwww.WaitForFriendSearch_By_Recently_Logined	( out rdFriendSearch_By_Recently_Logined	) )	return	true	;	rdBase	= rdFriendSearch_By_Recently_Logined	;	break	;
		// The Coop_BuildingBuild case has the same shape as the rest. It has no link to the
		// Building_Storage cases beyond its name.
		case	eWWWReqID.Coop_BuildingBuild			:	if( !BBwww.WaitForCoop_BuildingBuild				( out rdCoop_BuildingBuild			) )	return	true	;	rdBase	= rdCoop_BuildingBuild			;	break	;
		// The battle cases make up a long run of lines with identical shape. When editing one,
		// check that the label, the WaitFor method and both uses of the local all carry the same
		// suffix.
		case	eWWWReqID.BattleRevive					:	if( !BBwww.WaitForBattleRevive					( out rdBattleRevive				) )	return	true	;	rdBase	= rdBattleRevive				;	break	;
		case	eWWWReqID.BattleConfig					:	if( !BBwww.WaitForBattleConfig					( out rdBattleConfig				) )	return	true	;	rdBase	= rdBattleConfig				;	break	;
		case	eWWWReqID.BattleGetlist					:	if( !BBwww.WaitForBattleGetlist					( out rdBattleGetlist				) )	return	true	;	rdBase	= rdBattleGetlist				;	break	;
		case	eWWWReqID.BattleHitenemy				:	if( !BBwww.WaitForBattleHitenemy					( out rdBattleHitenemy				) )	return	true	;	rdBase	= rdBattleHitenemy				;	break	;
		case	eWWWReqID.BattleSetact					:	if( !BBwww.WaitForBattleSetact					( out rdBattleSetact				) )	return	true	;	rdBase	= rdBattleSetact				;	break	;
		case	eWWWReqID.BattleEntryfield				:	if( !BBwww.WaitForBattleEntryfield				( out rdBattleEntryfield			) )	return	true	;	rdBase	= rdBattleEntryfield			;	break	;
		case	eWWWReqID.BattleGetmap					:	if( !BBwww.WaitForBattleGetmap					( out rdBattleGetmap				) )	return	true	;	rdBase	= rdBattleGetmap				;	break	;
		case	eWWWReqID.BattleGetfieldinfo			:	if( !BBwww.WaitForBattleGetfieldinfo				( out rdBattleGetfieldinfo			) )	return	true	;	rdBase	= rdBattleGetfieldinfo			;	break	;
		case	eWWWReqID.BattleGetfieldcondition		:	if( !BBwww.WaitForBattleGetfieldcondition		( out rdBattleGetfieldcondition		) )	return	true	;	rdBase	= rdBattleGetfieldcondition		;	break	;
		case	eWWWReqID.BattleCancel					:	if( !BBwww.WaitForBattleCancel					( out rdBattleCancel				) )	return	true	;	rdBase	= rdBattleCancel				;	break	;
		case	eWWWReqID.BattleGetfieldunits			:	if( !BBwww.WaitForBattleGetfieldunits			( out rdBattleGetfieldunits			) )	return	true	;	rdBase	= rdBattleGetfieldunits			;	break	;
		case	eWWWReqID.BattleGetconfig				:	if( !BBwww.WaitForBattleGetconfig				( out rdBattleGetconfig				) )	return	true	;	rdBase	= rdBattleGetconfig				;	break	;
		case	eWWWReqID.BattleGetresult				:	if( !BBwww.WaitForBattleGetresult				( out rdBattleGetresult				) )	return	true	;	rdBase	= rdBattleGetresult				;	break	;
		case	eWWWReqID.BattleGethistory				:	if( !BBwww.WaitForBattleGethistory				( out rdBattleGethistory			) )	return	true	;	rdBase	= rdBattleGethistory			;	break	;
		case	eWWWReqID.BattleSearch					:	if( !BBwww.WaitForBattleSearch					( out rdBattleSearch				) )	return	true	;	rdBase	= rdBattleSearch				;	break	;
		case	eWWWReqID.BattleGetturninfo				:	if( !BBwww.WaitForBattleGetturninfo				( out rdBattleGetturninfo			) )	return	true	;	rdBase	= rdBattleGetturninfo			;	break	;
		case	eWWWReqID.BattleGetentrystatus			:	if( !BBwww.WaitForBattleGetentrystatus			( out rdBattleGetentrystatus		) )	return	true	;	rdBase	= rdBattleGetentrystatus		;	break	;
		case	eWWWReqID.BattleSetmessage				:	if( !BBwww.WaitForBattleSetmessage				( out rdBattleSetmessage			) )	return	true	;	rdBase	= rdBattleSetmessage			;	break	;
		case	eWWWReqID.BattleGetrecord				:	if( !BBwww.WaitForBattleGetrecord				( out rdBattleGetrecord				) )	return	true	;	rdBase	= rdBattleGetrecord				;	break	;
		// The Merchant cases store their reply in rdBase and leave the switch. Any result handling
		// happens in the caller, not here.
		case	eWWWReqID.MerchantGetlist				:	if( !BBwww.WaitForMerchantGetlist				( out rdMerchantGetlist				) )	return	true	;	rdBase	= rdMerchantGetlist				;	break	;
		case	eWWWReqID.MerchantExchange				:	if( !BBwww.WaitForMerchantExchange				( out rdMerchantExchange			) )	return	true	;	rdBase	= rdMerchantExchange			;	break	;
		// The Player cases follow the same pattern, and rdBase is written only on the arrival
		// path.
		case	eWWWReqID.PlayerSet						:	if( !BBwww.WaitForPlayerSet						( out rdPlayerSet					) )	return	true	;	rdBase	= rdPlayerSet					;	break	;
		case	eWWWReqID.PlayerGet_Specialities		:	if( !BBwww.WaitForPlayerGet_Specialities			( out rdPlayerGet_Specialities		) )	return	true	;	rdBase	= rdPlayerGet_Specialities		;	break	;
		case	eWWWReqID.PlayerExchange				:	if( !BBwww.WaitForPlayerExchange					( out rdPlayerExchange				) )	return	true	;	rdBase	= rdPlayerExchange				;	break	;
		case	eWWWReqID.PlayerEnter_Invitation_Code	:	if( !BBwww.WaitForPlayerEnter_Invitation_Code	( out rdPlayerEnter_Invitation_Code	) )	return	true	;	rdBase	= rdPlayerEnter_Invitation_Code	;	break	;
		// For example, with s_CurReq.id set to PlayerLogin and rdBase null on entry: on the first
		// poll WaitForPlayerLogin returns false, this method returns true and rdBase is still
		// null. On a later poll the wait method returns true, rdBase receives rdPlayerLogin, break
		// runs and the method returns false.
		case	eWWWReqID.PlayerLogin					:	if( !BBwww.WaitForPlayerLogin					( out rdPlayerLogin					) )	return	true	;	rdBase	= rdPlayerLogin					;	break	;
		case	eWWWReqID.PlayerIncrease_Friend_Capacity:	if( !BBwww.WaitForPlayerIncrease_Friend_Capacity	( out rdPlayerIncrease_Friend_Capacity	) )	return	true	;	rdBase	= rdPlayerIncrease_Friend_Capacity	;	break	;
		case	eWWWReqID.PlayerGet_Items				:	if( !BBwww.WaitForPlayerGet_Items				( out rdPlayerGet_Items				) )	return	true	;	rdBase	= rdPlayerGet_Items				;	break	;
		case	eWWWReqID.PlayerGet						:	if( !BBwww.WaitForPlayerGet						( out rdPlayerGet					) )	return	true	;	rdBase	= rdPlayerGet					;	break	;
		case	eWWWReqID.PlayerIncrease_Deck_Capacity	:	if( !BBwww.WaitForPlayerIncrease_Deck_Capacity	( out rdPlayerIncrease_Deck_Capacity	) )	return	true	;	rdBase	= rdPlayerIncrease_Deck_Capacity	;	break	;
		case	eWWWReqID.PlayerTutorial_Progress		:	if( !BBwww.WaitForPlayerTutorial_Progress		( out rdPlayerTutorial_Progress		) )	return	true	;	rdBase	= rdPlayerTutorial_Progress		;	break	;
		case	eWWWReqID.PlayerGet_Buildings			:	if( !BBwww.WaitForPlayerGet_Buildings			( out rdPlayerGet_Buildings			) )	return	true	;	rdBase	= rdPlayerGet_Buildings			;	break	;
		case	eWWWReqID.PlayerIncrease_Commander_Capacity:	if( !BBwww.WaitForPlayerIncrease_Commander_Capacity	( out rdPlayerIncrease_Commander_Capacity	) )	return	true	;	rdBase	= rdPlayerIncrease_Commander_Capacity	;	break	;
		// The _Multi variant on a later line is a separate id with its own wait method. The plain
		// and _Multi storage capacity replies never share a case.
		case	eWWWReqID.PlayerIncrease_Building_Storage_Capacity	:	if( !BBwww.WaitForPlayerIncrease_Building_Storage_Capacity	( out rdPlayerIncrease_Building_Storage_Capacity	) )	return	true	;	rdBase	= rdPlayerIncrease_Building_Storage_Capacity	;	break	;
		case	eWWWReqID.PlayerSignup					:	if( !BBwww.WaitForPlayerSignup					( out rdPlayerSignup				) )	return	true	;	rdBase	= rdPlayerSignup				;	break	;
		case	eWWWReqID.PlayerGet_All					:	if( !BBwww.WaitForPlayerGet_All					( out rdPlayerGet_All				) )	return	true	;	rdBase	= rdPlayerGet_All				;	break	;
		case	eWWWReqID.PlayerChange_Side				:	if( !BBwww.WaitForPlayerChange_Side				( out rdPlayerChange_Side			) )	return	true	;	rdBase	= rdPlayerChange_Side			;	break	;
		case	eWWWReqID.PlayerSet_Push_Notification	:	if( !BBwww.WaitForPlayerSet_Push_Notification	( out rdPlayerSet_Push_Notification	) )	return	true	;	rdBase	= rdPlayerSet_Push_Notification	;	break	;
		case	eWWWReqID.PlayerSave					:	if( !BBwww.WaitForPlayerSave						( out rdPlayerSave					) )	return	true	;	rdBase	= rdPlayerSave					;	break	;
		case	eWWWReqID.PlayerSet_All					:	if( !BBwww.WaitForPlayerSet_All					( out rdPlayerSet_All				) )	return	true	;	rdBase	= rdPlayerSet_All				;	break	;
		case	eWWWReqID.PlayerIncrease_Town_Capacity	:	if( !BBwww.WaitForPlayerIncrease_Town_Capacity	( out rdPlayerIncrease_Town_Capacity	) )	return	true	;	rdBase	= rdPlayerIncrease_Town_Capacity	;	break	;
		case	eWWWReqID.PlayerLoad					:	if( !BBwww.WaitForPlayerLoad						( out rdPlayerLoad					) )	return	true	;	rdBase	= rdPlayerLoad					;	break	;
		case	eWWWReqID.PlayerIncrease_Building_Storage_Capacity_Multi	:	if( !BBwww.WaitForPlayerIncrease_Building_Storage_Capacity_Multi	( out rdPlayerIncrease_Building_Storage_Capacity_Multi	) )	return	true	;	rdBase	= rdPlayerIncrease_Building_Storage_Capacity_Multi	;	break	;
		case	eWWWReqID.PlayerChange_Kind				:	if( !BBwww.WaitForPlayerChange_Kind				( out rdPlayerChange_Kind			) )	return	true	;	rdBase	= rdPlayerChange_Kind			;	break	;
		// Some Ranking lines end with break; written without the usual tab before the semicolon.
		// This is spacing only and changes nothing.
		case	eWWWReqID.RankingGet_Daily_Visitor_Ranking	:	if( !BBwww.WaitForRankingGet_Daily_Visitor_Ranking	( out rdRankingGet_Daily_Visitor_Ranking	) )	return	true	;	rdBase	= rdRankingGet_Daily_Visitor_Ranking	;	break;
		case	eWWWReqID.RankingGet_Daily_Speciality_Ranking	:	if( !BBwww.WaitForRankingGet_Daily_Speciality_Ranking( out rdRankingGet_Daily_Speciality_Ranking	) )	return	true	;	rdBase	= rdRankingGet_Daily_Speciality_Ranking	;	break;
		case	eWWWReqID.RankingGet_Daily_Movement_Ranking	:	if( !BBwww.WaitForRankingGet_Daily_Movement_Ranking	( out rdRankingGet_Daily_Movement_Ranking	) )	return	true	;	rdBase	= rdRankingGet_Daily_Movement_Ranking	;	break;
		case	eWWWReqID.RankingGet_Total_Movement_Ranking	:	if( !BBwww.WaitForRankingGet_Total_Movement_Ranking	( out rdRankingGet_Total_Movement_Ranking	) )	return	true	;	rdBase	= rdRankingGet_Total_Movement_Ranking	;	break;
		case	eWWWReqID.RankingGet_Daily_Battle_Ranking	:	if( !BBwww.WaitForRankingGet_Daily_Battle_Ranking	( out rdRankingGet_Daily_Battle_Ranking	) )	return	true	;	rdBase	= rdRankingGet_Daily_Battle_Ranking		;	break;
		case	eWWWReqID.RankingGet_Daily_Like_Ranking		:	if( !BBwww.WaitForRankingGet_Daily_Like_Ranking		( out rdRankingGet_Daily_Like_Ranking		) )	return	true	;	rdBase	= rdRankingGet_Daily_Like_Ranking		;	break	;
		// The Commander cases are separate ids, so the deck replies Getdeck, Getdeckstatus,
		// Setdeck and Setdecks each arrive only in their own case.
		case	eWWWReqID.CommanderGetdeck				:	if( !BBwww.WaitForCommanderGetdeck				( out rdCommanderGetdeck				) )	return	true	;	rdBase	= rdCommanderGetdeck				;	break	;
		case	eWWWReqID.CommanderGetlist				:	if( !BBwww.WaitForCommanderGetlist				( out rdCommanderGetlist				) )	return	true	;	rdBase	= rdCommanderGetlist				;	break	;
		case	eWWWReqID.CommanderGetdeckstatus		:	if( !BBwww.WaitForCommanderGetdeckstatus			( out rdCommanderGetdeckstatus			) )	return	true	;	rdBase	= rdCommanderGetdeckstatus			;	break	;
		case	eWWWReqID.CommanderSell					:	if( !BBwww.WaitForCommanderSell					( out rdCommanderSell					) )	return	true	;	rdBase	= rdCommanderSell					;	break	;
		case	eWWWReqID.CommanderSetdeck				:	if( !BBwww.WaitForCommanderSetdeck				( out rdCommanderSetdeck				) )	return	true	;	rdBase	= rdCommanderSetdeck				;	break	;
		case	eWWWReqID.CommanderFavorite				:	if( !BBwww.WaitForCommanderFavorite				( out rdCommanderFavorite				) )	return	true	;	rdBase	= rdCommanderFavorite				;	break	;
		case	eWWWReqID.CommanderSetdecks				:	if( !BBwww.WaitForCommanderSetdecks				( out rdCommanderSetdecks				) )	return	true	;	rdBase	= rdCommanderSetdecks				;	break	;
		case	eWWWReqID.CommanderPowerup				:	if( !BBwww.WaitForCommanderPowerup				( out rdCommanderPowerup				) )	return	true	;	rdBase	= rdCommanderPowerup				;	break	;
		case	eWWWReqID.CommanderGetparam				:	if( !BBwww.WaitForCommanderGetparam				( out rdCommanderGetparam				) )	return	true	;	rdBase	= rdCommanderGetparam				;	break	;
		// The PromotionEnter_Code case is handled exactly like the others: poll, return true while
		// pending, otherwise assign and break.
		case	eWWWReqID.PromotionEnter_Code			:	if( !BBwww.WaitForPromotionEnter_Code			( out rdPromotionEnter_Code				) )	return	true	;	rdBase	= rdPromotionEnter_Code				;	break	;
		// The AppCheck_Version case gets no special priority here. It is polled only when it is
		// the current id, like every other request.
		case	eWWWReqID.AppCheck_Version				:	if( !BBwww.WaitForAppCheck_Version				( out rdAppCheck_Version				) )	return	true	;	rdBase	= rdAppCheck_Version				;	break	;
		// The Search cases are matched one by one. This method keeps no memory of earlier search
		// replies, because each call starts with fresh locals.
		case	eWWWReqID.SearchStart					:	if( !BBwww.WaitForSearchStart					( out rdSearchStart						) )	return	true	;	rdBase	= rdSearchStart						;	break	;
		case	eWWWReqID.SearchGet_Status				:	if( !BBwww.WaitForSearchGet_Status				( out rdSearchGet_Status				) )	return	true	;	rdBase	= rdSearchGet_Status				;	break	;
		case	eWWWReqID.SearchForce_Clear				:	if( !BBwww.WaitForSearchForce_Clear				( out rdSearchForce_Clear				) )	return	true	;	rdBase	= rdSearchForce_Clear				;	break	;
		case	eWWWReqID.SearchGet_Status_List			:	if( !BBwww.WaitForSearchGet_Status_List			( out rdSearchGet_Status_List			) )	return	true	;	rdBase	= rdSearchGet_Status_List			;	break	;
		case	eWWWReqID.SearchGet_Histories			:	if( !BBwww.WaitForSearchGet_Histories			( out rdSearchGet_Histories				) )	return	true	;	rdBase	= rdSearchGet_Histories				;	break	;
		case	eWWWReqID.SearchGet_Reward				:	if( !BBwww.WaitForSearchGet_Reward				( out rdSearchGet_Reward				) )	return	true	;	rdBase	= rdSearchGet_Reward				;	break	;
		case	eWWWReqID.SearchCont					:	if( !BBwww.WaitForSearchCont						( out rdSearchCont						) )	return	true	;	rdBase	= rdSearchCont						;	break	;
		case	eWWWReqID.SearchProceed					:	if( !BBwww.WaitForSearchProceed					( out rdSearchProceed					) )	return	true	;	rdBase	= rdSearchProceed					;	break	;
		case	eWWWReqID.SearchAbort					:	if( !BBwww.WaitForSearchAbort					( out rdSearchAbort						) )	return	true	;	rdBase	= rdSearchAbort						;	break	;
		case	eWWWReqID.SearchRetire					:	if( !BBwww.WaitForSearchRetire					( out rdSearchRetire					) )	return	true	;	rdBase	= rdSearchRetire					;	break	;
		case	eWWWReqID.SearchSkip					:	if( !BBwww.WaitForSearchSkip						( out rdSearchSkip						) )	return	true	;	rdBase	= rdSearchSkip						;	break	;
		case	eWWWReqID.SearchPost					:	if( !BBwww.WaitForSearchPost						( out rdSearchPost						) )	return	true	;	rdBase	= rdSearchPost						;	break	;
		// The Debug cases sit in the same switch with no guard. They are reachable whenever
		// s_CurReq.id holds a Debug member.
		case	eWWWReqID.DebugTurn_Advance				:	if( !BBwww.WaitForDebugTurn_Advance				( out rdDebugTurn_Advance				) )	return	true	;	rdBase	= rdDebugTurn_Advance				;	break	;
		case	eWWWReqID.DebugBattle_Add_Dummy_With_Deck	:	if( !BBwww.WaitForDebugBattle_Add_Dummy_With_Deck( out rdDebugBattle_Add_Dummy_With_Deck	) )	return	true	;	rdBase	= rdDebugBattle_Add_Dummy_With_Deck		;	break	;
		case	eWWWReqID.DebugAdd_Commanders			:	if( !BBwww.WaitForDebugAdd_Commanders			( out rdDebugAdd_Commanders				) )	return	true	;	rdBase	= rdDebugAdd_Commanders				;	break	;
		case	eWWWReqID.DebugAdd_Commander			:	if( !BBwww.WaitForDebugAdd_Commander				( out rdDebugAdd_Commander				) )	return	true	;	rdBase	= rdDebugAdd_Commander				;	break	;
		case	eWWWReqID.DebugBattle_Setact			:	if( !BBwww.WaitForDebugBattle_Setact				( out rdDebugBattle_Setact				) )	return	true	;	rdBase	= rdDebugBattle_Setact				;	break	;
		case	eWWWReqID.DebugBattle_Sync				:	if( !BBwww.WaitForDebugBattle_Sync				( out rdDebugBattle_Sync				) )	return	true	;	rdBase	= rdDebugBattle_Sync				;	break	;
		case	eWWWReqID.DebugAdd_Ryo					:	if( !BBwww.WaitForDebugAdd_Ryo					( out rdDebugAdd_Ryo					) )	return	true	;	rdBase	= rdDebugAdd_Ryo					;	break	;
		// DebugAdd_Commanders_With_Level is distinct from DebugAdd_Commanders and
		// DebugAdd_Commander. Each of the three has its own reply type and wait method.
		case	eWWWReqID.DebugAdd_Commanders_With_Level:	if( !BBwww.WaitForDebugAdd_Commanders_With_Level	( out rdDebugAdd_Commanders_With_Level	) )	return	true	;	rdBase	= rdDebugAdd_Commanders_With_Level		;	break	;
		case	eWWWReqID.DebugBattle_Add_Dummy			:	if( !BBwww.WaitForDebugBattle_Add_Dummy			( out rdDebugBattle_Add_Dummy			) )	return	true	;	rdBase	= rdDebugBattle_Add_Dummy			;	break	;
		case	eWWWReqID.DebugBattle_Add_Dummy_With_Decks:	if( !BBwww.WaitForDebugBattle_Add_Dummy_With_Decks( out rdDebugBattle_Add_Dummy_With_Decks	) )	return	true	;	rdBase	= rdDebugBattle_Add_Dummy_With_Decks	;	break	;
		case	eWWWReqID.DebugForce_Friend_Accept		:	if( !BBwww.WaitForDebugForce_Friend_Accept		( out rdDebugForce_Friend_Accept		) )	return	true	;	rdBase	= rdDebugForce_Friend_Accept		;	break	;
		case	eWWWReqID.DebugReset_Last_Checkin_At	:	if( !BBwww.WaitForDebugReset_Last_Checkin_At		( out rdDebugReset_Last_Checkin_At		) )	return	true	;	rdBase	= rdDebugReset_Last_Checkin_At		;	break	;
		case	eWWWReqID.DebugLevelup					:	if( !BBwww.WaitForDebugLevelup					( out rdDebugLevelup					) )	return	true	;	rdBase	= rdDebugLevelup					;	break	;
		case	eWWWReqID.DebugSearch_Skip				:	if( !BBwww.WaitForDebugSearch_Skip				( out rdDebugSearch_Skip				) )	return	true	;	rdBase	= rdDebugSearch_Skip				;	break	;
		case	eWWWReqID.DebugPut_Specialities			:	if( !BBwww.WaitForDebugPut_Specialities			( out rdDebugPut_Specialities			) )	return	true	;	rdBase	= rdDebugPut_Specialities			;	break	;
		case	eWWWReqID.DebugBattle_Getlist			:	if( !BBwww.WaitForDebugBattle_Getlist			( out rdDebugBattle_Getlist				) )	return	true	;	rdBase	= rdDebugBattle_Getlist				;	break	;
		// The Gacha cases, like all the others, take no action on the reply besides storing it in
		// rdBase.
		case	eWWWReqID.GachaFlyingget_List			:	if( !BBwww.WaitForGachaFlyingget_List			( out rdGachaFlyingget_List				) )	return	true	;	rdBase	= rdGachaFlyingget_List				;	break	;
		case	eWWWReqID.GachaPlay						:	if( !BBwww.WaitForGachaPlay						( out rdGachaPlay						) )	return	true	;	rdBase	= rdGachaPlay						;	break	;
		case	eWWWReqID.GachaGet_List					:	if( !BBwww.WaitForGachaGet_List					( out rdGachaGet_List					) )	return	true	;	rdBase	= rdGachaGet_List					;	break	;
		case	eWWWReqID.GachaFlyingget				:	if( !BBwww.WaitForGachaFlyingget					( out rdGachaFlyingget					) )	return	true	;	rdBase	= rdGachaFlyingget					;	break	;
		// The Location cases poll only their own wait method. A pending location reply does not
		// block the check of any other id, because only one id is examined per call.
		case	eWWWReqID.LocationGetrecords			:	if( !BBwww.WaitForLocationGetrecords				( out rdLocationGetrecords				) )	return	true	;	rdBase	= rdLocationGetrecords				;	break	;
		case	eWWWReqID.LocationPost					:	if( !BBwww.WaitForLocationPost					( out rdLocationPost					) )	return	true	;	rdBase	= rdLocationPost					;	break	;
		case	eWWWReqID.LocationGet_Area				:	if( !BBwww.WaitForLocationGet_Area				( out rdLocationGet_Area				) )	return	true	;	rdBase	= rdLocationGet_Area				;	break	;
		case	eWWWReqID.LocationCheckin				:	if( !BBwww.WaitForLocationCheckin				( out rdLocationCheckin					) )	return	true	;	rdBase	= rdLocationCheckin					;	break	;
		// Present_BoxGet_List, Take_Many and Take each have their own case. Whichever is current
		// decides which reply can land in rdBase.
		case	eWWWReqID.Present_BoxGet_List			:	if( !BBwww.WaitForPresent_BoxGet_List			( out rdPresent_BoxGet_List				) )	return	true	;	rdBase	= rdPresent_BoxGet_List				;	break	;
		case	eWWWReqID.Present_BoxTake_Many			:	if( !BBwww.WaitForPresent_BoxTake_Many			( out rdPresent_BoxTake_Many			) )	return	true	;	rdBase	= rdPresent_BoxTake_Many			;	break	;
		case	eWWWReqID.Present_BoxTake				:	if( !BBwww.WaitForPresent_BoxTake				( out rdPresent_BoxTake					) )	return	true	;	rdBase	= rdPresent_BoxTake					;	break	;
		// The Mission cases keep the same return convention: true means the reply is still
		// pending, and leaving through break means it arrived.
		case	eWWWReqID.MissionPost					:	if( !BBwww.WaitForMissionPost					( out rdMissionPost						) )	return	true	;	rdBase	= rdMissionPost						;	break	;
		case	eWWWReqID.MissionGetlist				:	if( !BBwww.WaitForMissionGetlist					( out rdMissionGetlist					) )	return	true	;	rdBase	= rdMissionGetlist					;	break	;
		case	eWWWReqID.MissionGetlimitedlist			:	if( !BBwww.WaitForMissionGetlimitedlist			( out rdMissionGetlimitedlist			) )	return	true	;	rdBase	= rdMissionGetlimitedlist			;	break	;
		case	eWWWReqID.MissionClear					:	if( !BBwww.WaitForMissionClear					( out rdMissionClear					) )	return	true	;	rdBase	= rdMissionClear					;	break	;
		case	eWWWReqID.MissionGetreward				:	if( !BBwww.WaitForMissionGetreward				( out rdMissionGetreward				) )	return	true	;	rdBase	= rdMissionGetreward				;	break	;
		// The Town cases are the last in the switch. A new request type can be added after them
		// with the same one-line shape.
		case	eWWWReqID.TownLoad						:	if( !BBwww.WaitForTownLoad						( out rdTownLoad						) )	return	true	;	rdBase	= rdTownLoad						;	break	;
		case	eWWWReqID.TownVisit						:	if( !BBwww.WaitForTownVisit						( out rdTownVisit						) )	return	true	;	rdBase	= rdTownVisit						;	break	;
		case	eWWWReqID.TownSave						:	if( !BBwww.WaitForTownSave						( out rdTownSave						) )	return	true	;	rdBase	= rdTownSave						;	break	;
		}
		// false comes back both when a reply was just stored and when the id matched no case. Only
		// rdBase tells the two apart: it changes on arrival and keeps its entry value otherwise.
		// This method only reads s_CurReq and never clears it, so moving on to the next request is
		// left to the caller.
		return	false;
	}
}
