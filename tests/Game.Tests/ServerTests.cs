/*
 * Tests that send requests the way the screens do, through GameServer's methods, to a
 * GameServerStub server run in the same process, and check both the queue's handling and the
 * replies the server computes. StartGame points the game at a URL, opens it, builds by hand the
 * scene objects the requests need and empties the request queue and error state. RunUntil drives
 * the player loop with short real sleeps, because replies come over HTTP, and fails the test if
 * its condition never holds. Reply turns one request into a blocking call that returns the typed
 * reply, and the later tests chain such calls against one fresh server each.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Requests sent as the screens send them, GameServer.X.Y(callback, ...), with the game started as the player
/// program starts it: GameMaster's LateUpdate runs GameServer.Update each frame, and BBwww posts to the address
/// that GAME_SERVER_URL names (the server stand-in of stubs/GameServer, run here on a background thread).
/// </summary>
public class ServerTests
{
	static T Make<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Starts the game pointed at serverUrl, and builds the common scene's parts that the requests use (no scene
	/// file brings them): BBwww, the loading indicator and the error and confirm windows.
	/// </summary>
	static ConfirmWindow StartGame(string serverUrl)
	{
		// Both variables are set before the game is opened, and the data folder is a new
		// GUID-named one for each call, so no earlier test's save can be picked up.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "ServerTests_" + Guid.NewGuid().ToString("N")));
		UnityPlayerProgram.Open();
		// Two frames are run before GameMaster.Instance is checked, so its absence after start-up
		// fails here rather than in a later request.
		PlayerLoop.RunFrames(2);
		Assert.NotNull(GameMaster.Instance);

		// None of these objects comes from a scene, so each is created here, and every window
		// field the code writes to is given a child object or label.
		Make<BBwww>("BBwww");
		LoadingIndicater indicater = Make<LoadingIndicater>("LoadingIndicater");
		indicater.m_sprite = Child(indicater.gameObject, "Sprite").AddComponent<UISprite>();
		ErrorWindow error = TitleTests.MakeWindow<ErrorWindow>("ErrorWindow");
		error.m_LabelText = Child(error.gameObject, "Text").AddComponent<UILabel>();
		error.m_TouchBlocker = Child(error.gameObject, "TouchBlocker");
		ConfirmWindow confirm = TitleTests.MakeWindow<ConfirmWindow>("ConfirmWindow");
		// The Yes and No children are the objects the retry tests pass to OnClickButton to choose
		// an answer.
		confirm.m_ButtonYes = Child(confirm.gameObject, "ButtonYes");
		confirm.m_ButtonNo = Child(confirm.gameObject, "ButtonNo");
		confirm.m_Text = Child(confirm.gameObject, "Text").AddComponent<UILabel>();
		confirm.m_LabelSubTitle = Child(confirm.gameObject, "SubTitle").AddComponent<UILabel>();
		confirm.m_YesText = Child(confirm.gameObject, "YesText").AddComponent<UILabel>();
		confirm.m_NoText = Child(confirm.gameObject, "NoText").AddComponent<UILabel>();
		confirm.m_TouchBlocker = Child(confirm.gameObject, "TouchBlocker");
		// One frame lets the new components start. The queue and error are then cleared so that
		// IsHasRequest and CheckHasRequest see only the test's own requests.
		PlayerLoop.RunFrame();
		GameServer.ClearAllRequest();
		GameServer.ClearError();
		return confirm;
	}

	// Requests go over HTTP in real time.
	static void RunUntil(Func<bool> done)
	{
		// At most 2000 frames with a 5 ms sleep each, so a stuck request fails after roughly ten
		// seconds or more rather than hanging.
		for (int i = 0; i < 2000 && !done(); i++)
		{
			PlayerLoop.RunFrame();
			Thread.Sleep(5);
		}
		Assert.True(done());
	}

	[Fact]
	public void RequestsReachTheServerAndTheirCallbacksGetTheRepliesParsed()
	{
		PlayerLoop.Reset();
		int port = TitleTests.StartServer(new GameServerStub.Store());
		StartGame("http://127.0.0.1:" + port + "/api/");
		// Taken after start-up, so the final assertion counts only exceptions thrown in frames
		// during the test itself.
		int exceptions = PlayerLoop.ExceptionCount;
		string uuid = Guid.NewGuid().ToString();
		// The name holds a double quote, so the later name check also shows that it survives the
		// trip to the server and back.
		string name = "試験\"城主";

		// Queued together, as a screen may: each is sent once the one before has been answered.
		RDHPlayerSignup signup = null;
		RDHPlayerLogin login = null;
		RDHPlayerGet get = null;
		GameServer.Player.Signup(rd => signup = (RDHPlayerSignup)rd, "token", name, 13, 2, uuid, "", "", "", (int)GameServer.eGender.Female);
		GameServer.Player.Login(rd => login = (RDHPlayerLogin)rd, uuid, "token", "", "");
		GameServer.Player.Get(rd => get = (RDHPlayerGet)rd, "0");
		// Only the last callback is awaited. The signup and login replies are read afterwards,
		// which relies on the queue answering requests in the order they were sent.
		RunUntil(() => get != null);

		Assert.Equal(GameServer.eResult.SUCCESS, signup.GetResult());
		Assert.NotEqual(0, signup.playerId);
		Assert.Equal(signup.playerId, login.playerId);
		// The session the login reply's header carried is what the next request went with.
		Assert.False(string.IsNullOrEmpty(login.sessionId));
		// BBwww keeps the session id from the login, and the Get sent after it succeeds with it.
		Assert.Equal(login.sessionId, BBwww.Instance.sessionID);
		Assert.False(get.IsErrorHappened());
		Assert.Equal(signup.playerId, get.player.id);
		Assert.Equal(name, get.player.name);
		Assert.Equal((int)GameServer.eGender.Female, get.player.gender);
		// Every queued request has been answered and removed once its callback has run.
		Assert.False(GameServer.IsHasRequest());
		Assert.Equal(exceptions, PlayerLoop.ExceptionCount);
	}

	[Fact]
	public void FailedRequestAsksToRetryAndYesSendsItAgain()
	{
		PlayerLoop.Reset();
		// FreePort only picks a port. Nothing listens on it until the test starts a server there
		// later.
		int port = TitleTests.FreePort();
		ConfirmWindow confirm = StartGame("http://127.0.0.1:" + port + "/api/");
		int exceptions = PlayerLoop.ExceptionCount;
		int calls = 0;
		RDHAppCheck_Version reply = null;
		// calls counts callback runs, so the test can show the failed attempt never reached the
		// callback and the resend reached it once.
		GameServer.App.Check_Version(rd => { calls++; reply = (RDHAppCheck_Version)rd; }, "2.7.1", 2, GameServer.eRetry.DialogCancel);

		// Nothing listens on the port: the retry question opens, the callback waits and the request stays queued.
		RunUntil(() => confirm.GetWindowState() == CommonWindowController.eWindowState.eOpen);
		Assert.Equal(0, calls);
		// The message's ending and the subtitle are the game's own retry texts for a failed
		// request.
		Assert.EndsWith("リトライしますか？", confirm.m_Text.text);
		Assert.Equal("エラー", confirm.m_LabelSubTitle.text);
		Assert.True(GameServer.CheckHasRequest(GameServer.eWWWReqID.AppCheck_Version));

		// The server comes up; Yes sends the same request again.
		TitleTests.StartServer(new GameServerStub.Store(), port);
		confirm.SendMessage("OnClickButton", confirm.m_ButtonYes);
		RunUntil(() => calls > 0);
		// Exactly one call: the failed attempt was held back, and only the successful resend was
		// delivered.
		Assert.Equal(1, calls);
		Assert.Equal(GameServer.eResult.SUCCESS, reply.GetResult());
		Assert.Equal(1, reply.abVer);
		Assert.False(GameServer.IsHasRequest());
		Assert.Equal(exceptions, PlayerLoop.ExceptionCount);
	}

	[Fact]
	public void FailedRequestAnsweredNoGivesTheCallbackTheError()
	{
		PlayerLoop.Reset();
		int port = TitleTests.FreePort();
		ConfirmWindow confirm = StartGame("http://127.0.0.1:" + port + "/api/");
		int exceptions = PlayerLoop.ExceptionCount;
		RDHBase reply = null;
		GameServer.App.Check_Version(rd => reply = rd, "2.7.1", 2, GameServer.eRetry.DialogCancel);
		RunUntil(() => confirm.GetWindowState() == CommonWindowController.eWindowState.eOpen);

		// Answering No gives up on the request: the callback receives an error reply and the queue
		// is emptied instead of the request being sent again.
		confirm.SendMessage("OnClickButton", confirm.m_ButtonNo);
		RunUntil(() => reply != null);
		Assert.True(reply.IsErrorHappened());
		Assert.Equal(GameServer.eResult.ERROR, reply.GetResult());
		Assert.False(GameServer.IsHasRequest());
		Assert.Equal(exceptions, PlayerLoop.ExceptionCount);
	}

	// What the battle and castle screens ask before they send: busy while a request is queued, idle once answered.
	[Fact]
	public void CalcRequestIsBusyWhileARequestIsQueuedAndIdleOnceItIsAnswered()
	{
		PlayerLoop.Reset();
		int port = TitleTests.StartServer(new GameServerStub.Store());
		StartGame("http://127.0.0.1:" + port + "/api/");
		Assert.False(GameServer.IsCalcRequest());

		RDHBase reply = null;
		GameServer.App.Check_Version(rd => reply = rd, "2.7.1", 2, GameServer.eRetry.DialogCancel);
		// Busy straight after queueing, before any frame has run, so queueing the request alone is
		// enough to set the flag.
		Assert.True(GameServer.IsCalcRequest());
		RunUntil(() => reply != null);
		// One more frame runs after the callback before the idle check, and the check relies on
		// it.
		PlayerLoop.RunFrame();
		Assert.False(GameServer.IsCalcRequest());
	}

	// ---- what the stand-in computes, asked as the screens ask -----------------------------------------------------

	// A new game against a new stand-in: its first request makes a guest player, whom the later ones reach.
	static void StartAgainstNewServer()
	{
		PlayerLoop.Reset();
		int port = TitleTests.StartServer(new GameServerStub.Store());
		StartGame("http://127.0.0.1:" + port + "/api/");
	}

	// Signed up and logged in, as the title does; the login reply is kept as GlobalData keeps it.
	static void LogIn()
	{
		string uuid = Guid.NewGuid().ToString();
		// Signup and login use the same uuid and token, so the login finds the player the signup
		// made.
		Reply<RDHBase>(cb => GameServer.Player.Signup(cb, "token", "城主", 13, 2, uuid, "", "", "", 1));
		// The stored login reply is what IsOpenRanking and the search tests read later.
		GlobalData.GetInstance().playerLogin = Reply<RDHPlayerLogin>(cb => GameServer.Player.Login(cb, uuid, "token", "", ""));
	}

	static T Reply<T>(Action<GameServer.Callback> request) where T : RDHBase
	{
		RDHBase reply = null;
		// The callback only stores the reply. If the reply is not of type T, the cast below throws
		// InvalidCastException.
		request(rd => reply = rd);
		RunUntil(() => reply != null);
		return (T)reply;
	}

	[Fact]
	public void SpeedUpPaysTheGemsItCostsOrIsRefused()
	{
		StartAgainstNewServer();
		// CastleMainManager.KickPlayerExchangeForReduceTime: 60 s for 5 gems
		RDHPlayerExchange refused = Reply<RDHPlayerExchange>(cb => GameServer.Player.Exchange(cb, 0, 60, 0, 5));
		Assert.Equal(GameServer.eResult.RYO_SHORTAGE, refused.GetResult());
		Reply<RDHBase>(cb => GameServer.Debug.Add_Ryo(cb, 0, 8, 0));
		RDHPlayerExchange paid = Reply<RDHPlayerExchange>(cb => GameServer.Player.Exchange(cb, 0, 60, 0, 5));
		Assert.Equal(GameServer.eResult.SUCCESS, paid.GetResult());
		Assert.Equal(3, paid.limitedRyo + paid.unlimitedRyo);
	}

	[Fact]
	public void SerialCodeFillsThePresentBoxAndTakeHandsThePresentOver()
	{
		StartAgainstNewServer();
		// An unknown code is reported as not found and adds nothing to the box.
		RDHPromotionEnter_Code wrong = Reply<RDHPromotionEnter_Code>(cb => GameServer.Promotion.Enter_Code(cb, "NO-SUCH-CODE", GameServer.eRetry.None));
		Assert.Equal(GameServer.eResult.PROMOTION_CODE_NOT_FOUND, wrong.GetResult());
		RDHPromotionEnter_Code entered = Reply<RDHPromotionEnter_Code>(cb => GameServer.Promotion.Enter_Code(cb, GameServerStub.Store.SERIAL_CODE, GameServer.eRetry.None));
		RDHTypes.PresentBox present = Assert.Single(entered.players_present_box_entries);
		Assert.Equal((int)RDHTypes.PresentBox.eItemKind.Ryo, present.kind);
		Assert.Single(Reply<RDHPlayerGet_All>(cb => GameServer.Player.Get_All(cb)).presents);

		RDHPresent_BoxTake taken = Reply<RDHPresent_BoxTake>(cb => GameServer.Present_Box.Take(cb, present.id, GameServer.eRetry.None));
		Assert.Equal(GameServer.eResult.SUCCESS, taken.GetResult());
		// The player starts with no ryo here, so the total after taking equals the present's
		// amount.
		Assert.Equal(present.amount, taken.limitedRyo + taken.unlimitedRyo);
		// The entry is removed once taken, so a second take of the same id is not found.
		RDHPresent_BoxTake again = Reply<RDHPresent_BoxTake>(cb => GameServer.Present_Box.Take(cb, present.id, GameServer.eRetry.None));
		Assert.Equal(GameServer.eResult.PRESENT_BOX_ENTRY_NOT_FOUND, again.GetResult());
	}

	[Fact]
	public void LoginOpensTheRankingsTheServerComputesAndALikeCountsInIt()
	{
		StartAgainstNewServer();
		LogIn();
		Assert.True(GlobalData.GetInstance().IsOpenRanking());

		const int OTHER_LORD = 1001;
		Reply<RDHBase>(cb => GameServer.Like.Send(cb, OTHER_LORD, 1));
		RDHRankingGet_Daily_Like_Ranking ranking = Reply<RDHRankingGet_Daily_Like_Ranking>(cb => GameServer.Ranking.Get_Daily_Like_Ranking(cb, 10, 0));
		// The other lord leads the daily list with the one like sent. ranking.like is the sender's
		// own count, which stays 0.
		Assert.Equal(OTHER_LORD, ranking.rankings[0].playerId);
		Assert.Equal(1, ranking.rankings[0].like);
		Assert.Equal(0, ranking.like);
	}

	[Fact]
	public void StorehouseSentWithTheWholePlayerIsKept()
	{
		StartAgainstNewServer();
		int[] stored = { 2401001, 2402001 };
		Reply<RDHBase>(cb => GameServer.Player.Set_All(cb, 1, 1, 0, stored, 0, 13, new RDHTypes.TownData[0]));
		RDHPlayerGet_All all = Reply<RDHPlayerGet_All>(cb => GameServer.Player.Get_All(cb));
		// xUnit compares the arrays element by element, so the storage must come back in the order
		// it was sent.
		Assert.Equal(stored, Array.ConvertAll(all.bldgStorage, s => s.buildingId));
	}

	[Fact]
	public void GemShopOffersProductsForTheGamesPlatform()
	{
		StartAgainstNewServer();
		RDHShopGet_List list = Reply<RDHShopGet_List>(cb => GameServer.Shop.Get_List(cb));
		// ShopRyoListControler.SetItemList keeps platform 2 (Android)
		RDHTypes.ShopItem product = Array.Find(list.shopItems, i => i.platform == 2);
		Assert.NotNull(product);
		Assert.Equal(GameServer.eResult.SUCCESS, Reply<RDHBase>(cb => GameServer.Shop.Prepare_Purchase(cb, product.productId, 2)).GetResult());
	}

	[Fact]
	public void SalePaysTheCardsPriceAndEnhancingCostsRiceAndGivesTheBaseCardExp()
	{
		StartAgainstNewServer();
		// Master data is loaded because GetSellPrice, GetEnpowerCost and GetEnpowerExp read the
		// card tables.
		DataBaseManager.instanse.Load();
		int[] ids = Reply<RDHDebugAdd_Commanders_With_Level>(cb => GameServer.Debug.Add_Commanders_With_Level(cb, 0, new[] { 1000, 1003, 1000 }, new[] { 2, 3, 1 })).manageIds;
		RDHTypes.DeckCard[] cards = Reply<RDHCommanderGetlist>(cb => GameServer.Commander.Getlist(cb)).commanders;
		// cards[i] is paired with ids[i], so this relies on Getlist keeping the order in which the
		// commanders were added.
		CardData sold = new CardData(cards[0]), baseCard = new CardData(cards[1]), material = new CardData(cards[2]);

		// CardSaleManager sends the rice it holds; the sale pays CardData.GetSellPrice
		RDHCommanderSell sale = Reply<RDHCommanderSell>(cb => GameServer.Commander.Sell(cb, new[] { ids[0] }, 500, GameServer.eRetry.None));
		// The reply's total is the 500 sent plus the sale price, which must be positive for the
		// sale to change anything.
		Assert.Equal(500 + sold.GetSellPrice(), sale.foodTotal);
		Assert.True(sold.GetSellPrice() > 0);

		// CardEnpowerManager: the cost of CardData.GetEnpowerCost, refused when the rice sent is short
		int cost = baseCard.GetEnpowerCost(1);
		// One rice short of the cost is refused with FOOD_SHORTAGE.
		RDHCommanderPowerup shortOfRice = Reply<RDHCommanderPowerup>(cb => GameServer.Commander.Powerup(cb, cost - 1, ids[1], new[] { ids[2] }, GameServer.eRetry.None));
		Assert.Equal(GameServer.eResult.FOOD_SHORTAGE, shortOfRice.GetResult());
		RDHCommanderPowerup enhanced = Reply<RDHCommanderPowerup>(cb => GameServer.Commander.Powerup(cb, 1000, ids[1], new[] { ids[2] }, GameServer.eRetry.None));
		// Sending 1000 rice leaves 1000 minus the cost. The base card's exp rises by the
		// material's exp for the base card's job.
		Assert.Equal(1000 - cost, enhanced.foodTotal);
		Assert.Equal(baseCard.exp + material.GetEnpowerExp(CardParam.Get(baseCard.cardID).m_JobType), enhanced.card.exp);
		// Three added, one sold and one used as material leaves one commander: the base card.
		Assert.Single(Reply<RDHCommanderGetlist>(cb => GameServer.Commander.Getlist(cb)).commanders);
	}

	[Fact]
	public void AnotherLordsTownIsSentInTheFormTheCastleImports()
	{
		StartAgainstNewServer();
		DataBaseManager.instanse.Load();
		RDHTownVisit visit = Reply<RDHTownVisit>(cb => GameServer.Town.Visit(cb, 1001, 1));
		CastleDataManager town = new CastleDataManager();
		// The visit's gridData must load through the same import the castle uses, and every
		// building in it must have a BuildingParam row.
		town.ImportBinary(visit.gridData);
		BuildingData[] buildings = town.GetBuildingDataArray();
		Assert.NotEmpty(buildings);
		Assert.All(buildings, b => Assert.NotNull(BuildingParam.Get(b.GetID())));
	}

	[Fact]
	public void CheckInFindsTheAreaOfTheNearestPointAndKeepsItsSpeciality()
	{
		StartAgainstNewServer();
		DataBaseManager.instanse.Load();
		const int AREA = 1;
		AreaGPSParam.Element point = AreaGPSParam.Get(AREA);
		// The point is moved 0.01 in latitude and longitude, and the nearest point must still be
		// area 1's.
		RDHLocationCheckin checkin = Reply<RDHLocationCheckin>(cb => GameServer.Location.Checkin(cb, point.m_Latitude + 0.01f, point.m_Longitude - 0.01f));
		Assert.Equal(AREA, checkin.areaId);
		Assert.Equal(AreaParam.Get((AreaParam.eID)AREA).m_Name, checkin.areaName);
		int speciality = (int)AreaParam.Get((AreaParam.eID)AREA).m_SpecialityID;
		Assert.Equal(new[] { speciality }, checkin.specialityIds);
		// The speciality is also kept on the server, so the player's speciality list includes it.
		Assert.Contains(speciality, Reply<RDHPlayerGet_Specialities>(cb => GameServer.Player.Get_Specialities(cb, 0)).specialityIds);
	}

	[Fact]
	public void SearchCountsStagesFromOneChargesItsSkipAndPaysTheStagesReward()
	{
		StartAgainstNewServer();
		DataBaseManager.instanse.Load();
		LogIn();
		int[] ids = Reply<RDHDebugAdd_Commanders>(cb => GameServer.Debug.Add_Commanders(cb, 0, new[] { 1000 })).manageIds;
		// The search is started with deck 0, so that deck is first given the one commander added.
		Reply<RDHBase>(cb => GameServer.Commander.Setdecks(cb, new[] { new RDHTypes.Deck { id = 0, name = "", manageIds = ids } }));
		RDHTypes.SearchStartData start = new RDHTypes.SearchStartData { search_id = 24, deck_id = 0 };
		RDHSearchStart started = Reply<RDHSearchStart>(cb => GameServer.Search.Start(cb, start));
		// Stages are counted from 1, so count 1 is the first stage, m_RootDataList[0] below.
		Assert.Equal(1, started.startResult.count);
		// The returned string is not used. The call only has to complete for the count the server
		// sent.
		UserDataManager.Instance.GetSearchManager().GetReturnStr((SearchParam.eID)start.search_id, started.startResult.count);

		// Without gems the skip is refused. After 100 are added, the skip leaves 100 minus
		// GlobalData's skip cost.
		Assert.Equal(GameServer.eResult.RYO_SHORTAGE, Reply<RDHBase>(cb => GameServer.Search.Skip(cb, start)).GetResult());
		Reply<RDHBase>(cb => GameServer.Debug.Add_Ryo(cb, 0, 100, 0));
		RDHSearchSkip skipped = Reply<RDHSearchSkip>(cb => GameServer.Search.Skip(cb, start));
		Assert.Equal(100 - GlobalData.GetInstance().GetSearchSkipCost(), skipped.limitedRyo + skipped.unlimitedRyo);

		// the first stage's reward (SearchParam's first reward columns), and the player's real totals
		RDHTypes.SearchRewardData reward = Reply<RDHSearchGet_Reward>(cb => GameServer.Search.Get_Reward(cb, start)).rewardData;
		SearchParam.RootData stage = SearchParam.Get((SearchParam.eID)start.search_id).m_RootDataList[0];
		Assert.Equal(stage.m_RewardZeni, reward.zeni);
		Assert.Equal(stage.m_RewardEXP, reward.exp_total);
		// The ryo total is what the skip left plus the stage's ryo reward. The single deck card
		// receives the stage's card exp.
		Assert.Equal(skipped.limitedRyo + skipped.unlimitedRyo + stage.m_RewardRyo, reward.ryo_total);
		Assert.Equal(stage.m_CardExp, Assert.Single(reward.deckcards).exp);
	}

	[Fact]
	public void MissionRewardIsTheMissionsRow()
	{
		StartAgainstNewServer();
		DataBaseManager.instanse.Load();
		const MissionParam.eID MISSION = (MissionParam.eID)1;
		// The mission is cleared before its reward is asked for.
		Reply<RDHBase>(cb => GameServer.Mission.Clear(cb, (int)MISSION));
		RDHMissionGetreward reward = Reply<RDHMissionGetreward>(cb => GameServer.Mission.Getreward(cb, (int)MISSION));
		Assert.Equal(MissionParam.Get(MISSION).m_RewardZeni, reward.gainedZeni);
		Assert.Equal(MissionParam.Get(MISSION).m_RewardRice, reward.gainedKome);
		Assert.True(reward.gainedZeni > 0);
		// A new player starts with no zeni, so the player's zeni equals the reward just gained.
		Assert.Equal(reward.gainedZeni, Reply<RDHPlayerGet>(cb => GameServer.Player.Get(cb, "0")).player.zeni);
	}

	[Fact]
	public void TheGamesOwnApisAreAnsweredAndAnUnknownOneIsAnError()
	{
		StartAgainstNewServer();
		Assert.Equal(GameServer.eResult.SUCCESS, Reply<RDHBase>(cb => GameServer.Player.Tutorial_Progress(cb, 1, 0, 0, 0, 0, 0, 0, 0)).GetResult());
		Assert.Equal(GameServer.eResult.SUCCESS, Reply<RDHBase>(cb => GameServer.Player.Set_Push_Notification(cb, "push-id")).GetResult());
		// The unknown path is posted directly with HttpClient, outside GameServer. A resultCode of
		// 999 in the body marks it as an error.
		using (HttpClient http = new HttpClient())
		{
			string reply = http.PostAsync(Environment.GetEnvironmentVariable("GAME_SERVER_URL") + "no/such_api", new StringContent("{}", Encoding.UTF8)).Result.Content.ReadAsStringAsync().Result;
			Assert.Contains("\"resultCode\":999", reply);
		}
	}
}
