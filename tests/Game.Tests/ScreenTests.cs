using System;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Each screen's own rules, through the screen's manager or the data class it works on: a card
/// enhancement, a deck edit, a gacha draw, a mail, a mission, a search, a speciality. Master data
/// is the shipped tables (missions, searches, specialities) or a few rows loaded from text; the server
/// is the stand-in (stubs/GameServer), started here.
/// </summary>
public class ScreenTests
{
	/// <summary>What the common system does each frame for the server requests.</summary>
	public class ServerDriver : MonoBehaviour
	{
		void LateUpdate() { GameServer.Update(); }
	}

	// ---- scene and data helpers -------------------------------------------------------------------------------------

	static T Make<T>( string name ) where T : Component
	{
		return new GameObject( name ).AddComponent<T>();
	}

	static GameObject Child( Component parent, string name )
	{
		GameObject go = new GameObject( name );
		go.transform.parent = parent.transform;
		return go;
	}

	const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

	static object Get( object o, string name ) { return o.GetType().GetField( name, ANY ).GetValue( o ); }
	static void Set( object o, string name, object value ) { o.GetType().GetField( name, ANY ).SetValue( o, value ); }
	static void Call( object o, string name, params object[] args ) { o.GetType().GetMethod( name, ANY ).Invoke( o, args ); }
	static void Forget( Type type, string name ) { type.GetField( name, ANY ).SetValue( null, null ); }

	/// <summary>One master-data row: the named columns of the table's eColumn, the rest blank.</summary>
	static string Row( Type table, params object[] columnsAndValues )
	{
		Type columns = table.GetNestedType( "eColumn", ANY );
		string[] cells = new string[ 200 ];
		int last = 0;
		for( int i = 0; i < columnsAndValues.Length; i += 2 )
		{
			int index = (int)Enum.Parse( columns, (string)columnsAndValues[ i ] );
			cells[ index ] = columnsAndValues[ i + 1 ].ToString();
			last = Math.Max( last, index );
		}
		Array.Resize( ref cells, last + 1 );
		return string.Join( "\t", cells );
	}

	/// <summary>Fresh system and user data, saved under a new folder.</summary>
	static void NewSaveData()
	{
		string dir = Path.Combine( Path.GetTempPath(), "ScreenTests_" + Guid.NewGuid().ToString( "N" ) );
		Directory.CreateDirectory( dir );
		Environment.SetEnvironmentVariable( "GAME_DATA_DIR", dir );
		SystemDataManager.Create();
		UserDataManager.Create();
		LocalSaveDataManager.Create();
		GlobalData.GetInstance().playerLogin = null;
	}

	/// <summary>Reads the saved files back into fresh user data.</summary>
	static void Reload()
	{
		UserDataManager.Create();
		LocalSaveDataManager.Create();
	}

	/// <summary>The common scene's windows, indicator and blackboard that the screens and GameServer use.</summary>
	static void MakeCommonScene()
	{
		ErrorWindow error = TitleTests.MakeWindow<ErrorWindow>( "ErrorWindow" );
		error.m_LabelText = Child( error, "Text" ).AddComponent<UILabel>();
		error.m_TouchBlocker = Child( error, "TouchBlocker" );
		TitleTests.MakeWindow<ConfirmWindow>( "ConfirmWindow" );
		TitleTests.MakeWindow<CharaMessage>( "CharaMessage" );

		Forget( typeof( LoadingIndicater ), "mInstance" );
		LoadingIndicater indicater = Make<LoadingIndicater>( "LoadingIndicater" );
		indicater.m_sprite = Child( indicater, "Sprite" ).AddComponent<UISprite>();

		TitleTests.BlackBoard();
		Make<SoundManager>( "SoundManager" );
		PlayerLoop.RunFrames( 2 );
	}

	/// <summary>Runs frames, in real time for the HTTP replies, until the condition holds.</summary>
	static bool RunUntil( Func<bool> done )
	{
		for( int i = 0; i < 1000 && !done(); i++ )
		{
			PlayerLoop.RunFrame();
			Thread.Sleep( 5 );
		}
		return done();
	}

	// ---- the server stand-in ------------------------------------------------------------------------------------------

	/// <summary>A new server stand-in on a free port, and the game's BBwww pointed at it.</summary>
	static GameServerStub.Store Connect()
	{
		GameServerStub.Store store = new GameServerStub.Store();
		int port = TitleTests.StartServer( store );
		Environment.SetEnvironmentVariable( "GAME_SERVER_URL", "http://127.0.0.1:" + port + "/api/" );
		Version.IsApplying = false;
		Forget( typeof( BBwww ), "m_Instance" );
		Make<BBwww>( "BBwww" );
		Make<ServerDriver>( "ServerDriver" );
		GameServer.ClearAllRequest();
		GameServer.ClearError();
		return store;
	}

	/// <summary>A call straight to the stand-in, for what a test sets up on the server's side.</summary>
	static JsonObject Server( GameServerStub.Store store, string api, string json )
	{
		string session;
		lock( store )
		{
			return store.Handle( api, JsonNode.Parse( json ).AsObject(), null, out session );
		}
	}

	// ---- the jobs -------------------------------------------------------------------------------------------------------

	[Fact]
	public void EnhancementMaterialsGiveExpAndCostRiceAndTooLittleRiceIsRefused()
	{
		PlayerLoop.Reset();
		NewSaveData();
		MakeCommonScene();
		// the shipped cards: a spearman base (rarity 0, evolution row 1, up to level 10) and two level-5 materials,
		// a spearman (10 exp a level) and an archer (20 exp a level)
		DataBaseManager.instanse.Load();
		CardData baseCard = new CardData( (CardParam.eID)1000, 6, 1, 0 );
		CardData same = new CardData( (CardParam.eID)6000, 5, 2, 0 );
		CardData other = new CardData( (CardParam.eID)5001, 5, 3, 0 );

		// what CardEnpowerManager.UpdateMaterialDisp sums and charges: 10 x lv 5, a tenth more for the same job,
		// 20 x lv 5 for the other; rice 100 per material, a fifth more for each base level above 1
		CardParam.eJobType job = CardParam.Get( baseCard.cardID ).m_JobType;
		Assert.Equal( 55, same.GetEnpowerExp( job ) );
		Assert.Equal( 100, other.GetEnpowerExp( job ) );
		Assert.Equal( 400, baseCard.GetEnpowerCost( 2 ) );
		Assert.False( CardUtil.JudgeMaxLevel( baseCard ) );
		Assert.True( CardUtil.JudgeMaxLevel( new CardData( (CardParam.eID)1000, 10, 4, 0 ) ) );

		// deciding with less rice than the cost: the screen says so and sends nothing
		CardEnpowerManager screen = Make<CardEnpowerManager>( "CardEnpowerManager" );
		screen.m_TouchBlocker = Child( screen, "TouchBlocker" ).AddComponent<BoxCollider>();
		Set( screen, "m_BaseCardData", baseCard );
		Set( screen, "m_MaterialCardDataArray", new CardData[] { same, other, null, null, null } );
		Set( screen, "m_Cost", baseCard.GetEnpowerCost( 2 ) );
		UserDataManager.Instance.GetPlayerDataManager().kome = 399;
		screen.SendMessage( "OnClickDecideButton" );
		Assert.Equal( CardEnpowerManager.eState.eErrorShortKome, screen.state );
		Assert.NotEqual( CommonWindowController.eWindowState.eClose, ErrorWindow.Instance.GetWindowState() );
		Assert.False( GameServer.CheckHasRequest( GameServer.eWWWReqID.CommanderPowerup ) );
	}

	[Fact]
	public void DeckEditIsKeptOnlyWithALeaderWithinTheCostLimit()
	{
		PlayerLoop.Reset();
		NewSaveData();
		MakeCommonScene();
		DataBaseManager.instanse.Load();
		int costMax = LevelParam.Get( 1 ).cost_max;		// the deck cost allowed at level 1
		UserDataManager.Instance.GetPlayerDataManager().level = 1;
		UnitEditManager.SetFriendUnitArray( null );
		UnitEditManager screen = Make<UnitEditManager>( "UnitEditManager" );
		screen.m_TouchBlocker = Child( screen, "TouchBlocker" ).AddComponent<BoxCollider>();
		CardData leader = new CardData( new CardDataStructure { managementID = 7, cardID = (CardParam.eID)1000, lv = 3, cost = 4 } );
		CardData second = new CardData( new CardDataStructure { managementID = 8, cardID = (CardParam.eID)2001, lv = 2, cost = 5 } );
		CardData[][] deck = { new CardData[ 5 ] };
		Set( screen, "m_UnitFilledArray", deck );
		Set( screen, "m_UnitFilledBackup", new CardData[][] { new CardData[ 5 ] } );
		Set( screen, "m_MoveState", -1 );

		// no leader in the first deck: refused, nothing kept
		deck[ 0 ][ 1 ] = second;
		screen.SendMessage( "OnClickReturnButton" );
		Assert.Equal( -1, screen.GetMoveState() );
		Assert.NotEqual( CommonWindowController.eWindowState.eClose, ErrorWindow.Instance.GetWindowState() );
		Assert.Null( UserDataManager.Instance.GetPlayerDataManager().unitDataArray );
		ErrorWindow.Instance.CloseImmediate();

		// over the level's cost limit: refused
		deck[ 0 ][ 0 ] = new CardData( new CardDataStructure { managementID = 9, cardID = (CardParam.eID)3001, lv = 1, cost = costMax - second.cost + 1 } );
		screen.SendMessage( "OnClickReturnButton" );
		Assert.Equal( -1, screen.GetMoveState() );
		Assert.Null( UserDataManager.Instance.GetPlayerDataManager().unitDataArray );
		ErrorWindow.Instance.CloseImmediate();

		// a leader and cost 9: the screen closes and the deck is saved
		deck[ 0 ][ 0 ] = leader;
		screen.SendMessage( "OnClickReturnButton" );
		Assert.Equal( 101, screen.GetMoveState() );
		Reload();
		CardData[][] kept = UserDataManager.Instance.GetPlayerDataManager().unitDataArray;
		Assert.Equal( 7, kept[ 0 ][ 0 ].managementID );
		Assert.Equal( 4, kept[ 0 ][ 0 ].cost );
		Assert.Equal( 8, kept[ 0 ][ 1 ].managementID );
		Assert.Equal( (CardParam.eID)2001, kept[ 0 ][ 1 ].cardID );
	}

	[Fact]
	public void GachaDrawWithoutRyoAddsNothingAndADrawAddsTheCardsAndTakesTheRyo()
	{
		PlayerLoop.Reset();
		NewSaveData();
		MakeCommonScene();
		GameServerStub.Store store = Connect();
		DataBaseManager.instanse.Load();		// the cards the stand-in's gacha deals, and the estate display's limits at level 1
		UserDataManager.Instance.GetPlayerDataManager().level = 1;

		ShopGachaManager screen = Make<ShopGachaManager>( "ShopGachaManager" );
		screen.m_EditObject = Child( screen, "Edit" );
		screen.m_FooterObject = Child( screen, "Footer" );
		screen.m_TouchBlocker = Child( screen, "TouchBlocker" );
		screen.m_EstateDisp = Child( screen, "Estate" ).AddComponent<CastleEstateDispController>();
		screen.m_EstateDisp.enabled = false;
		Make<ShopGachaAnimManager>( "ShopGachaAnim" ).enabled = false;		// its direction is not played here
		Make<GetCardTableManager>( "GetCardTable" ).enabled = false;
		PlayerLoop.RunFrame();
		int before = UserDataManager.Instance.GetCardManager().GetCardNum();

		// a draw with no ryo: the server refuses, the error is shown, then the screen goes back with nothing added
		Set( screen, "m_State", Enum.Parse( Get( screen, "m_State" ).GetType(), "eWaitGachaPlay" ) );
		Call( screen, "KickPlayGacha", 1, 1 );
		Assert.True( RunUntil( () => ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen ) );
		ErrorWindow.Instance.SendMessage( "OnClickButton" );
		Assert.True( RunUntil( () => Get( screen, "m_State" ).ToString() != "eWaitGachaPlay" ) );
		Assert.Equal( "eMain", Get( screen, "m_State" ).ToString() );
		Assert.Equal( before, UserDataManager.Instance.GetCardManager().GetCardNum() );

		// two draws at 50 ryo out of 120: two new cards, 20 ryo left. The draw's direction (ShopGachaAnim) is not
		// built here, so the frames stop at the reply and the request is dropped.
		Server( store, "debug/add_ryo", "{\"unlimited_ryo\":120}" );
		Call( screen, "KickPlayGacha", 1, 2 );
		Assert.True( RunUntil( () => UserDataManager.Instance.GetCardManager().GetCardNum() != before ) );
		GameServer.ClearAllRequest();
		Assert.Equal( before + 2, UserDataManager.Instance.GetCardManager().GetCardNum() );
		Assert.Equal( 20, UserDataManager.Instance.GetPlayerDataManager().ryo );
		Assert.Equal( 2, ( (System.Collections.Generic.List<CardData>)Get( screen, "m_GetCardList" ) ).Count );
	}

	[Fact]
	public void MailIsSentFromTheSendScreenAndListedWithItsBody()
	{
		PlayerLoop.Reset();
		NewSaveData();
		MakeCommonScene();
		GameServerStub.Store store = Connect();
		int me = (int)Server( store, "player/signup", "{\"name\":\"城主丙\",\"gender\":1,\"location\":13}" )[ "playerId" ];

		MailSendManager.SetFriendCastle( false );
		MailSendManager.SetSortie( false );
		// a mail from one of the server's lords is also set; the letter goes to the friend whom the screen shows
		MailSendManager.SetMailData( new RDHTypes.Mail { playerId = 1001, name = "城主甲" } );
		MailSendManager.SetFriendData( new RDHTypes.Friendship { playerId = me, name = "城主丙" } );
		MailSendManager screen = Make<MailSendManager>( "MailSendManager" );
		screen.m_LabelText = Child( screen, "Text" ).AddComponent<UILabel>();
		screen.m_TouchBlocker = Child( screen, "TouchBlocker" );
		Set( screen, "m_MoveState", -1 );

		// a letter with a body is sent; the screen then goes back (101)
		screen.m_LabelText.text = "城に来られたし";
		screen.SendMessage( "OnClickSendButton" );
		Assert.True( RunUntil( () => screen.GetMoveState() != -1 ) );
		Assert.Equal( 101, screen.GetMoveState() );
		Assert.False( screen.m_TouchBlocker.activeSelf );

		// the mail list (as CastleListManager asks for it) holds it, and opening it gives the body
		RDHMailGet_List list = null;
		GameServer.Mail.Get_List( rd => list = (RDHMailGet_List)rd, 50, 0, GameServer.eRetry.DialogCancel );
		Assert.True( RunUntil( () => list != null ) );
		Assert.Equal( GameServer.eResult.SUCCESS, list.GetResult() );
		RDHTypes.Mail mail = Assert.Single( list.mails );
		Assert.Equal( me, mail.playerId );
		Assert.Equal( "城主丙", mail.name );
		Assert.False( mail.isRead );
		RDHMailGet opened = null;
		GameServer.Mail.Get( rd => opened = (RDHMailGet)rd, mail.id, GameServer.eRetry.DialogCancel );
		Assert.True( RunUntil( () => opened != null ) );
		Assert.Equal( "城に来られたし", opened.body );

		// an empty letter is refused on the screen and never sent
		screen.m_LabelText.text = "";
		screen.SendMessage( "OnClickSendButton" );
		Assert.Equal( "eErrorBodyEmpty", Get( screen, "m_State" ).ToString() );
		Assert.False( GameServer.CheckHasRequest( GameServer.eWWWReqID.MailSend ) );
		MailSendManager.SetMailData( null );
	}

	[Fact]
	public void MissionIsOfferedClearedByLikesThenRewardedAndKept()
	{
		PlayerLoop.Reset();
		NewSaveData();
		// the shipped likes mission: two likes in all, from level 1, shown in the list, no time limit
		DataBaseManager.instanse.Load();
		const MissionParam.eID LIKES = MissionParam.eID.eMission_00002;
		Assert.Equal( (int)MissionParam.eCondition.eID_totalFriendNum, MissionParam.Get( LIKES ).m_ConditionID );
		UserDataManager.Instance.GetPlayerDataManager().level = 1;
		MissionManager missions = UserDataManager.Instance.GetMissionManager();

		missions.CreateMissionList();		// as the title lists them after the login
		Assert.Equal( MissionManager.eSuccessState.eStarted, missions.GetSuccessState( LIKES ) );
		int listed = missions.GetListedMissionNum();

		missions.OnUseIIneButton();
		Assert.Equal( MissionManager.eSuccessState.eStarted, missions.GetSuccessState( LIKES ) );
		missions.OnUseIIneButton();
		Assert.Equal( MissionManager.eSuccessState.eWaitComplete, missions.GetSuccessState( LIKES ) );
		Assert.Equal( LIKES, missions.GetCleardMissionID() );		// announced once
		Assert.Equal( MissionParam.eID.eInvalid, missions.GetCleardMissionID() );

		// the quest screen's clear and reward replies, then both shares end it
		missions.Compleate( LIKES );
		Assert.Equal( MissionManager.eSuccessState.eConplete, missions.GetSuccessState( LIKES ) );
		missions.GetReward( LIKES );
		Assert.Equal( MissionManager.eSuccessState.eWaitSNS, missions.GetSuccessState( LIKES ) );
		Assert.Equal( listed - 1, missions.GetListedMissionNum() );
		missions.UseTwitter( LIKES );
		Assert.Equal( MissionManager.eSuccessState.eWaitFaceBook, missions.GetSuccessState( LIKES ) );
		missions.UseFaceBook( LIKES );
		Assert.Equal( MissionManager.eSuccessState.eEnd, missions.GetSuccessState( LIKES ) );

		// kept in the save, and not offered again
		LocalSaveDataManager.Instance.Save( 0 );
		Reload();
		UserDataManager.Instance.GetMissionManager().CreateMissionList();		// and the next login lists them again
		Assert.Equal( MissionManager.eSuccessState.eEnd, UserDataManager.Instance.GetMissionManager().GetSuccessState( LIKES ) );
	}

	[Fact]
	public void SearchIsStartedAtTheServerAndFinishedWhenItsTimeIsUp()
	{
		PlayerLoop.Reset();
		NewSaveData();
		MakeCommonScene();
		Connect();
		DataBaseManager.instanse.Load();
		const SearchParam.eID SEARCH = SearchParam.eID.eSearch_00024;
		GlobalData.GetInstance().playerLogin = new RDHPlayerLogin( "{\"resultCode\":0,\"flag\":1024}", null );	// search opened at login
		SearchManager searches = UserDataManager.Instance.GetSearchManager();
		searches.CreateSearchDataList();
		Assert.True( searches.IsOpenSearch( SEARCH ) );
		Assert.False( searches.IsSearching( 0 ) );

		// started with deck 0 (BattleUnitSelectManager.callbackSearchStart)
		RDHTypes.SearchStartData start = new RDHTypes.SearchStartData { search_id = (int)SEARCH, deck_id = 0 };
		RDHSearchStart started = null;
		GameServer.Search.Start( rd => started = (RDHSearchStart)rd, start, GameServer.eRetry.None );
		Assert.True( RunUntil( () => started != null ) );
		Assert.Equal( GameServer.eResult.SUCCESS, started.GetResult() );
		searches.Start( started.startResult );
		Assert.True( searches.IsSearching( 0 ) );
		LocalClock.UpdateNowTime();
		searches.UpdateCastle();
		Assert.Equal( SearchData.State.Started, searches.GetData( SEARCH ).eState );

		// skipped to its end, the status list (SearchTableManager) brings the return time; the castle sees it back
		RDHBase skipped = null;
		GameServer.Debug.Add_Ryo( rd => { }, 0, 100, 0 );	// gems to pay the skip
		GameServer.Search.Skip( rd => skipped = rd, start, GameServer.eRetry.None );
		RDHSearchGet_Status_List status = null;
		GameServer.Search.Get_Status_List( rd => status = (RDHSearchGet_Status_List)rd );
		Assert.True( RunUntil( () => status != null ) );
		Assert.Equal( GameServer.eResult.SUCCESS, skipped.GetResult() );
		searches.SyncSearchData( status );
		for( int i = 0; i < 40 && searches.GetData( SEARCH ).eState != SearchData.State.End; i++ )
		{
			Thread.Sleep( 50 );
			LocalClock.UpdateNowTime();
			searches.UpdateCastle();
		}
		Assert.Equal( SearchData.State.End, searches.GetData( SEARCH ).eState );
		Assert.Equal( 1, searches.GetBadgeNum() );

		// the reward (SearchReward.callbackGetReward) frees the deck
		RDHSearchGet_Reward reward = null;
		GameServer.Search.Get_Reward( rd => reward = (RDHSearchGet_Reward)rd, start );
		Assert.True( RunUntil( () => reward != null ) );
		Assert.Equal( GameServer.eResult.SUCCESS, reward.GetResult() );
		searches.Clear( reward.rewardData );
		Assert.Equal( SearchData.State.None, searches.GetData( SEARCH ).eState );
		Assert.False( searches.IsSearching( 0 ) );
		Assert.Equal( 0, searches.GetBadgeNum() );
	}

	[Fact]
	public void SpecialityIsCollectedOnceMarkedNewUntilSeenAndKept()
	{
		PlayerLoop.Reset();
		NewSaveData();
		// the shipped first area's speciality, which a check-in there brings
		DataBaseManager.instanse.Load();
		SpecialityParam.eID speciality = AreaParam.Get( AreaParam.eID.eArea_000001 ).m_SpecialityID;
		Assert.NotNull( SpecialityParam.Get( speciality ) );
		LocationSaveManager location = UserDataManager.Instance.GetLocationManager();
		Assert.False( location.IsGotSpeciality( speciality ) );

		location.AddSpecialityID( speciality );
		location.AddSpecialityID( speciality );
		Assert.True( location.IsGotSpeciality( speciality ) );
		Assert.Single( location.GetSpecialityIDList() );
		Assert.Equal( 1, location.GetNewSpecialityNum() );
		Assert.False( location.IsOldSpeciality( speciality ) );

		// seen in the collection list (SpecialityCollectListController)
		location.MarkOldSpeciality( speciality );
		Assert.True( location.IsOldSpeciality( speciality ) );
		Assert.Equal( 0, location.GetNewSpecialityNum() );

		LocalSaveDataManager.Instance.Save( 0 );
		Reload();
		Assert.True( UserDataManager.Instance.GetLocationManager().IsGotSpeciality( speciality ) );
		Assert.Equal( 0, UserDataManager.Instance.GetLocationManager().GetNewSpecialityNum() );
	}
}
