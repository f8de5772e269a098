using System;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The town's jobs through the castle's own parts on the shipped master data and the server stand-in:
/// check-ins at two areas, and the check-in with the device's location off. The scene's parts are
/// built here (Fill), the common ones as in TitleTests.
/// </summary>
public class TownTests
{
	/// <summary>What the castle main does each frame for the part it runs, and the common system for the server.</summary>
	public class Driver : MonoBehaviour
	{
		public Action m_Tick;
		void Update() { if( m_Tick != null ) m_Tick(); }
		void LateUpdate() { GameServer.Update(); }
	}

	/// <summary>A tween of the scene: its group plays on the object and calls the receiver when it ends.</summary>
	internal static void Tween( GameObject go, int group, GameObject receiver, string call )
	{
		TweenScale tween = go.AddComponent<TweenScale>();
		tween.to = Vector3.one;
		tween.duration = 0.1f;
		tween.tweenGroup = group;
		tween.eventReceiver = receiver;
		tween.callWhenFinished = call;
		tween.enabled = false;
	}

	/// <summary>
	/// The scene's parts of a component: each public object field left unset gets an object of its own
	/// (a window with its open and close tween; a list, none), `depth` levels down.
	/// </summary>
	internal static T Fill<T>( T component, int depth = 2 ) where T : Component
	{
		foreach( FieldInfo field in component.GetType().GetFields( BindingFlags.Public | BindingFlags.Instance ) )
		{
			Type type = field.FieldType;
			if( depth <= 0 || field.GetValue( component ) != null || type == typeof( Transform ) ) continue;
			if( type.IsArray && typeof( UnityEngine.Object ).IsAssignableFrom( type.GetElementType() ) )
			{
				field.SetValue( component, Array.CreateInstance( type.GetElementType(), 0 ) );
			}
			else if( type == typeof( GameObject ) )
			{
				field.SetValue( component, TitleTests.Child( component.gameObject, field.Name ) );
			}
			else if( typeof( Component ).IsAssignableFrom( type ) && !type.IsAbstract )
			{
				GameObject go = TitleTests.Child( component.gameObject, field.Name );
				Component part = go.AddComponent( type );
				if( part is CommonWindowController ) Tween( go, 90, go, "OnTweenEnd" );
				if( part is UIDraggablePanel ) go.AddComponent<UIPanel>();	// as NGUI asks of it
				field.SetValue( component, Fill( part, depth - 1 ) );
			}
		}
		return component;
	}

	/// <summary>A part of the scene filled before it is enabled, as a scene's object is.</summary>
	internal static T Build<T>( string name, Action<T> set = null, int depth = 2 ) where T : Component
	{
		GameObject go = new GameObject( name );
		go.SetActive( false );
		T component = go.AddComponent<T>();
		if( set != null ) set( component );
		Fill( component, depth );
		go.SetActive( true );
		return component;
	}

	/// <summary>The castle's character window, with the tweens its opening waits for.</summary>
	internal static CastleCharaWindowController CharaWindow()
	{
		CastleCharaWindowController chara = Fill( TitleTests.Make<CastleCharaWindowController>( "CharaWindow" ), 3 );
		Tween( chara.m_Chara.gameObject, 51, chara.gameObject, "OnTweenEndJiJi" );
		Tween( chara.m_ButtonLeft.gameObject, 51, chara.gameObject, "OnTweenEndLeftButton" );
		Tween( chara.m_ButtonRight.gameObject, 51, chara.gameObject, "OnTweenEndRightButton" );
		chara.m_ButtonLeft.gameObject.AddComponent<UIButtonSound>();
		chara.m_ButtonRight.gameObject.AddComponent<UIButtonSound>();
		return chara;
	}

	/// <summary>
	/// A new player signed up and logged in at a new server stand-in (also the asset server), the shipped master data, and the
	/// common scene's windows, indicator and blackboard; `tick` runs each frame.
	/// </summary>
	internal static GameServerStub.Store Stage( Action tick )
	{
		PlayerLoop.Reset();
		TitleTests.NewSaveData();
		DataBaseManager.instanse.Load();
		Frame.Create();
		GameServerStub.Store store = new GameServerStub.Store();
		string server = "http://127.0.0.1:" + TitleTests.StartServer( store );
		Environment.SetEnvironmentVariable( "GAME_SERVER_URL", server + "/api/" );
		Environment.SetEnvironmentVariable( "GAME_ASSET_URL", server + "/assets/" );
		Version.IsApplying = false;
		TitleTests.Forget( typeof( BBwww ), "m_Instance" );
		TitleTests.Make<BBwww>( "BBwww" );
		GameServer.ClearAllRequest();
		GameServer.ClearError();
		TitleTests.Forget( typeof( LoadingIndicater ), "mInstance" );
		LoadingIndicater indicater = Fill( TitleTests.Make<LoadingIndicater>( "LoadingIndicater" ) );
		Tween( indicater.gameObject, 70, indicater.gameObject, "OnTweenEnd" );
		Fill( TitleTests.MakeWindow<ErrorWindow>( "ErrorWindow" ) );
		Fill( TitleTests.MakeWindow<ConfirmWindow>( "ConfirmWindow" ) );
		TitleTests.Make<SoundManager>( "SoundManager" );
		TitleTests.BlackBoard();
		TitleTests.LoadAnim();
		Driver driver = TitleTests.Make<Driver>( "Driver" );

		string uuid = Guid.NewGuid().ToString();
		RDHBase login = null;
		GameServer.Player.Signup( rd => { }, "", "城主", 13, 0, uuid, "", "", "", (int)GameServer.eGender.Male );
		GameServer.Player.Login( rd => login = rd, uuid, "", "", "" );
		Assert.True( RunUntil( () => login != null ) );
		SystemDataManager.Instance.playerID = ( (RDHPlayerLogin)login ).playerId;
		GlobalData.GetInstance().playerLogin = (RDHPlayerLogin)login;
		// the tutorial's first card, and the player's data, cards and first deck, as the title takes them in after the login
		RDHBase card = null;
		GameServer.Gacha.Flyingget( rd => card = rd, new[] { 1000 } );
		RDHPlayerGet_All all = null;
		GameServer.Player.Get_All( rd => all = (RDHPlayerGet_All)rd );
		Assert.True( RunUntil( () => all != null ) );
		GlobalData.GetInstance().playerGet = all.player;
		UserDataManager.Instance.GetCardManager().Import( all );
		UserDataManager.Instance.GetPlayerDataManager().unitDataArray = new[] { new[] { new CardData( all.commanders[ 0 ] ) } };
		driver.m_Tick = tick;
		return store;
	}

	/// <summary>The common scene's asset loaders, which download the art from the asset server stand-in.</summary>
	internal static void AssetLoaders()
	{
		foreach( Type loader in new[] { typeof( CommonAssetBundle ), typeof( DynamicAssetMaker ), typeof( AtlasDynamicMaker ) } )
		{
			TitleTests.Forget( loader, "mInstance" );
			Fill( new GameObject( loader.Name ).AddComponent( loader ) );
		}
		AtlasDynamicMaker.Instance.m_DynamicSyaderMaterialZOff = new Material( Shader.Find( "Unlit/Transparent Colored" ) );	// the scene's material
	}

	/// <summary>Runs frames, in real time for the HTTP replies, until the condition holds.</summary>
	internal static bool RunUntil( Func<bool> done, int frames = 1000 )
	{
		for( int i = 0; i < frames && !done(); i++ )
		{
			PlayerLoop.RunFrame();
			Thread.Sleep( 2 );
		}
		return done();
	}

	internal static bool IsOpen( CommonWindowController window )
	{
		return window.GetWindowState() == CommonWindowController.eWindowState.eOpen;
	}

	// ---- the castle -----------------------------------------------------------------------------------------------------

	static CastleMainManager s_Castle;

	/// <summary>
	/// The castle scene, after the castle mode's loads (clsCastleManage: the building atlases) and the
	/// player's mission list (as the title lists it at login), set up as the castle mode sets it up; it runs
	/// each frame until its main.
	/// </summary>
	internal static CastleMainManager Castle( Action<CastleDataManager> town = null, bool staged = false )
	{
		s_Castle = null;
		Action tick = () => { if( s_Castle != null ) s_Castle.UpdateMain(); };
		if( staged ) GameObject.Find( "Driver" ).GetComponent<Driver>().m_Tick = tick;	// on the stage set before
		else Stage( tick );
		if( town != null ) town( UserDataManager.Instance.GetSelectedCastleDataManager() );
		AssetLoaders();
		BuildingAtlasLoader.m_Instance = null;
		BuildingAtlasLoader.GetInstance().Load( LocalClock.GetDayState() );
		Assert.True( RunUntil( BuildingAtlasLoader.GetInstance().IsEnd ) );
		for( int size = 1; size <= 4; size++ ) BuildingAtlasLoader.GetInstance().CreateAtlas( size );
		for( int size = 1; size <= 4; size++ ) BuildingAtlasLoader.GetInstance().CreateAtlasUI( size );
		SmallIconLoader.m_Instance = null;
		SmallIconLoader.GetInstance().LoadCastle();
		Assert.True( RunUntil( SmallIconLoader.GetInstance().IsEnd ) );
		SmallIconLoader.GetInstance().CreateAtlas();
		GlobalData.GetInstance().tempBattleEntryInfo = new GlobalData.TempBattleEntryInfo { regulation = new RDHTypes.BattleRegulation() };	// as the castle mode resets it
		UserDataManager.Instance.GetMissionManager().CreateMissionList();
		Build<CastleStorehouse>( "Storehouse", null, 3 );
		Build<BuildingColliderManager>( "Colliders" );
		CharaWindow();

		// the building prefab: its sprite's tweens and its touch object's listeners
		BuildingObject prefab = Build<BuildingObject>( "BuildingPrefab" );
		foreach( int group in new[] { 50, 55 } ) Tween( prefab.m_Sprite.gameObject, group, prefab.gameObject, "OnTweenEnd" );
		prefab.m_Sprite.gameObject.AddComponent<TweenColor>().tweenGroup = 51;
		GameObject touch = prefab.m_ColliderObject;
		touch.AddComponent<BoxCollider>();
		foreach( UIButtonMessage.Trigger trigger in new[] { UIButtonMessage.Trigger.OnClick, UIButtonMessage.Trigger.OnPress, UIButtonMessage.Trigger.OnRelease } )
		{
			UIButtonMessageLight message = touch.AddComponent<UIButtonMessageLight>();	// OnClickBuilding, OnPressBuilding, OnReleaseBuilding
			message.functionName = trigger + "Building";
			message.trigger = trigger;
		}
		touch.AddComponent<DragEventListener>().functionName = "OnDragBuilding";
		touch.AddComponent<UIDragPanelContents>();
		touch.AddComponent<PinchEventListner>();
		GameObject prefabs = new GameObject( "Prefabs" );	// a prefab, which no frame runs
		prefabs.SetActive( false );
		prefab.transform.parent = prefabs.transform;

		CastleMainManager castle = Build<CastleMainManager>( "CastleMainManager", c => {
			c.m_GridManager = Build<GridManager>( "GridManager", g => {
				GameObject panel = TitleTests.Child( g.gameObject, "RistrictPanel" );
				panel.AddComponent<BGPanelClipingSizeAdjuster>().m_Panel = panel.AddComponent<UIPanel>();
				panel.AddComponent<UIDraggablePanel>();
				g.m_RistrictPanel = panel.GetComponent<UIPanel>();
				g.m_BGSprite = Build<CastleBGManager>( "BG" ).gameObject;
				Build<BuildingObjectBuilder>( "Builder", b => {	// the grid's child
					b.m_Prefab = prefab.gameObject;
					b.m_GridDisp = TitleTests.Child( b.gameObject, "GridDisp" ).AddComponent<CastleGridDispController>();
					for( int i = 0; i < 30 * 30; i++ ) TitleTests.Child( b.m_GridDisp.gameObject, "Tile" ).AddComponent<UISprite>();	// a tile a cell
				}, 3 ).transform.parent = g.transform;
				g.m_LineController = Build<GridLineController>( "Lines", l => { for( int i = 0; i < 2 * ( GridManager.GRID_NUM_MAX + 1 ); i++ ) TitleTests.Child( l.gameObject, "Line" ).AddComponent<UISprite>(); } );
			} );
			c.m_BuildingObjectBuilder = (BuildingObjectBuilder)c.m_GridManager.m_ObjectBuilder;
			c.m_BuildingMenu = Build<CastleBuildingMenuController>( "BuildingMenu", m => m.m_ButtonArray = Array.ConvertAll( new int[ 5 ], i => Build<CastleBuildingMenuButtonController>( "MenuButton" ) ), 3 );
			c.m_BGBarrier = Build<BGBarrierController>( "BGBarrier", b => b.gameObject.AddComponent<BoxCollider>() );
			c.m_ButtonRanking = TitleTests.Child( c.gameObject, "ButtonRanking" );
			c.m_ButtonRanking.AddComponent<TweenPosition>().enabled = false;
		}, 4 );
		// the main buttons' fades (group 11), each group's end told to the castle
		Tween( castle.m_ButtonQuest, 11, castle.gameObject, "OnTweenEndLeftButton" );
		Tween( castle.m_ButtonOther, 11, castle.gameObject, "OnTweenEndRightButton" );
		Tween( castle.m_ButtonView, 11, castle.gameObject, "OnTweenEndViewButton" );
		Tween( castle.m_TeropObject, 11, castle.gameObject, "OnTweenEndBottomButton" );
		castle.m_BuildingRotationWindow.SetActive( false );	// shown only for a rotation
		castle.Setup();
		s_Castle = castle;
		Assert.True( RunUntil( () => castle.GetState() == CastleMainManager.eState.eMain ) );
		return castle;
	}

	[Fact]
	public void CastleSetsUpWithTheLevelsBuildingsOpenedAndItsPlacementList()
	{
		PlayerLoop.Reset();
		TitleTests.NewSaveData();
		Assert.False( UserDataManager.Instance.GetBuildingLockManager().IsOpend( (BuildingParam.eID)5001 ) );

		CastleMainManager castle = Castle();
		int level = UserDataManager.Instance.GetPlayerDataManager().level;
		foreach( BuildingParam.eID id in BuildingParam.GetIDList() )
		{
			BuildingParam.Element building = BuildingParam.Get( id );
			Assert.Equal( building.m_DispFlag && building.m_OpenLordLv >= 0 && building.m_OpenLordLv <= level, UserDataManager.Instance.GetBuildingLockManager().IsOpend( id ) );
		}
		Assert.True( castle.GetBuildingObjectList().IsBuildingListEmpty() );
		Assert.NotEmpty( castle.GetObjectManager().GetObjectArray() );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}

	[Fact]
	public void TapOnABuildingUnderConstructionOpensItsSpeedUpWhichPaysItsGemsAtTheServer()
	{
		// the new player's town, with a paddy whose building goes on, as it was saved; ten gems at the server
		CastleMainManager castle = Castle( town => {
			RDHBase added = null;
			GameServer.Debug.Add_Ryo( rd => added = rd, SystemDataManager.Instance.playerID, 10, 0 );
			Assert.True( RunUntil( () => added != null ) );
			UserDataManager.Instance.GetPlayerDataManager().ryo = 10;
			town.Initialize();
			BuildingData building = new BuildingData();
			building.Make( (BuildingParam.eID)5001 );
			building.SetPos( new Vector2( 6, 6 ) );
			building.state = (int)BuildingObject.eState.eWaitBuild;
			building.buildEndTime = LocalClock.now.AddHours( 1 );
			town.AddBuilding( building );
		} );
		BuildingObject paddy = (BuildingObject)Array.Find( castle.GetObjectManager().GetObjectArray(), b => ( (BuildingObject)b ).GetState() == BuildingObject.eState.eWaitBuild );

		// its touch object's message to the castle
		castle.SendMessage( "OnClickBuilding", paddy.m_ColliderObject );
		Assert.True( RunUntil( () => castle.GetState() == CastleMainManager.eState.eReduceTime ) );

		// its speed-up button, priced by the time left, and the question's OK: the gems are paid at the server
		int cost = int.Parse( castle.m_BuildingMenu.m_ButtonArray[ 0 ].m_LabelParam.text );
		Assert.InRange( cost, 1, 10 );
		castle.m_BuildingMenu.SendMessage( "OnClickButton", castle.m_BuildingMenu.m_ButtonArray[ 0 ].gameObject );
		Assert.True( RunUntil( () => IsOpen( castle.m_ReduceTimeConfirmWindow ) ) );
		castle.m_ReduceTimeConfirmWindow.SendMessage( "OnClickButton", TitleTests.Child( castle.m_ReduceTimeConfirmWindow.gameObject, "ButtonOk" ) );
		Assert.True( RunUntil( () => castle.GetState() == CastleMainManager.eState.eMain ) );
		Assert.Equal( BuildingObject.eState.eIdle, paddy.GetState() );
		Assert.Equal( 10 - cost, UserDataManager.Instance.GetPlayerDataManager().ryo );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}

	[Fact]
	public void LordFoundInTheFriendTableIsVisitedAndTheCastleReturns()
	{
		CastleMainManager castle = Castle();
		// one of the server's lords, with his town, found by the id his profile shows
		int me = SystemDataManager.Instance.playerID;
		SystemDataManager.Instance.playerID = 1001;
		string shown = SystemDataManager.Instance.getScrambledPlayerID().ToString();
		SystemDataManager.Instance.playerID = me;

		// the castle's friend lists: the top, the search and its table
		FriendTopMenuListController top = Build<FriendTopMenuListController>( "FriendTop", c => {
			c.m_ButtonArray = Array.ConvertAll( new int[ 7 ], i => FriendTests.Button( c, "Button" + i ) );
			c.m_LabelButtonInfoArray = Array.ConvertAll( c.m_ButtonArray, b => TitleTests.Child( b.gameObject, "Info" ).AddComponent<UILabel>() );
		} );
		LobiAccess.mInstance = null;
		TitleTests.Make<LobiAccess>( "LobiAccess" );
		FriendSearchListController search = Build<FriendSearchListController>( "FriendSearchList", c => c.m_ButtonArray = new[] { FriendTests.Button( c, "Recent" ), FriendTests.Button( c, "Pref" ), FriendTests.Button( c, "ID" ) } );
		FriendTableListController table = Build<FriendTableListController>( "FriendTableList", c => c.m_ButtonArray = new[] { Build<FriendTableCellController>( "Cell", null, 3 ) }, 3 );
		castle.m_List.m_ListControllerArray[ (int)CastleListManager.eState.eFriendTop ] = top;
		castle.m_List.m_ListControllerArray[ (int)CastleListManager.eState.eFriendSearchList ] = search;
		castle.m_List.m_ListControllerArray[ (int)CastleListManager.eState.eFriendSearch ] = table;

		castle.SendMessage( "OnClickLeftMenuButton", TitleTests.Child( castle.gameObject, "ButtonFriend" ) );
		Assert.True( RunUntil( () => castle.GetState() == CastleMainManager.eState.eList && castle.m_List.GetState() == CastleListManager.eState.eFriendTop ) );
		top.SendMessage( "OnClickButton", top.m_ButtonArray[ 2 ].gameObject );
		Assert.True( RunUntil( () => castle.m_List.GetState() == CastleListManager.eState.eFriendSearchList && !LoadAnimManager.Instance.IsPlaying() ) );
		search.SendMessage( "OnClickButton", search.m_ButtonArray[ 2 ].gameObject );
		Assert.True( RunUntil( () => IsOpen( search.m_SearchWindow ) ) );
		search.m_SearchWindow.m_Input.text = shown;
		search.m_SearchWindow.SendMessage( "OnClickButton", TitleTests.Child( search.m_SearchWindow.gameObject, "ButtonDecide" ) );
		Assert.True( RunUntil( () => castle.m_List.GetState() == CastleListManager.eState.eFriendSearch && table.GetFriendDispListCount() == 1 && !LoadAnimManager.Instance.IsPlaying() ) );

		// the lord's cell, then the visit button of its balloon: his town is shown
		table.SendMessage( "OnClickButton", table.m_ButtonArray[ 0 ].gameObject );
		Assert.True( RunUntil( () => IsOpen( table.m_Balloon ) ) );
		table.m_Balloon.SendMessage( "OnClickButton", TitleTests.Child( table.m_Balloon.gameObject, "Button2" ) );
		Assert.True( RunUntil( () => castle.GetState() == CastleMainManager.eState.eFriendMain ) );
		int mine = UserDataManager.Instance.GetSelectedCastleDataManager().GetBuildingDataArray().Length;
		Assert.NotEqual( mine, castle.GetObjectManager().GetObjectArray().Length );

		// its return button: the castle's own town, and the list it left
		castle.SendMessage( "OnClickReturnCastleButton" );
		Assert.True( RunUntil( () => castle.GetState() == CastleMainManager.eState.eList ) );
		Assert.Equal( mine, castle.GetObjectManager().GetObjectArray().Length );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}

	[Fact]
	public void BuildingBoughtInTheShopIsPlaced()
	{
		CastleMainManager castle = Castle( town => UserDataManager.Instance.GetPlayerDataManager().zeni = 1500 );	// as the tutorial leaves it
		// the castle's shop lists: the top, with its eleven menus, and the meal shop with its cells
		ShopAndBattleTopListController top = Build<ShopAndBattleTopListController>( "ShopTop", c => {
			c.m_ButtonArray = Array.ConvertAll( new int[ 11 ], i => FriendTests.Button( c, "Button" + i ) );
			c.m_SpriteIconArray = Array.ConvertAll( c.m_ButtonArray, b => TitleTests.Child( b.gameObject, "Icon" ).AddComponent<UISprite>() );
			c.m_SpriteNewIconArray = Array.ConvertAll( c.m_ButtonArray, b => TitleTests.Child( b.gameObject, "New" ).AddComponent<UISprite>() );
			c.m_SpriteLock = Array.ConvertAll( c.m_ButtonArray, b => TitleTests.Child( b.gameObject, "Lock" ).AddComponent<UISprite>() );
			c.m_LabelMenuNameArray = Array.ConvertAll( c.m_ButtonArray, b => TitleTests.Child( b.gameObject, "Name" ).AddComponent<UILabel>() );
			c.m_LabelMenuArray = Array.ConvertAll( c.m_ButtonArray, b => TitleTests.Child( b.gameObject, "Info" ).AddComponent<UILabel>() );
		} );
		ShopBuildingListControler shop = Build<ShopBuildingListControler>( "ShopMeal", c => c.m_ButtonArray = Array.ConvertAll( new int[ 3 ], i => Build<ShopBuildingCellController>( "Cell", null, 3 ) ), 3 );
		castle.m_List.m_ListControllerArray[ (int)CastleListManager.eState.eShopTop ] = top;
		castle.m_List.m_ListControllerArray[ (int)CastleListManager.eState.eShopMeal ] = shop;

		castle.SendMessage( "OnClickShopButton" );
		Assert.True( RunUntil( () => castle.GetState() == CastleMainManager.eState.eList && castle.m_List.GetState() == CastleListManager.eState.eShopTop ) );
		top.SendMessage( "OnClickButton", top.m_ButtonArray[ 0 ].gameObject );
		Assert.True( RunUntil( () => castle.m_List.GetState() == CastleListManager.eState.eShopMeal && !LoadAnimManager.Instance.IsPlaying() ) );
		shop.SendMessage( "OnClickButton", shop.m_ButtonArray[ 0 ].gameObject );
		Assert.True( RunUntil( () => castle.GetState() == CastleMainManager.eState.eBuildPosSelect ) );

		// the building menu's build button: the paddy is placed where it stands, for its cost
		castle.m_BuildingMenu.SendMessage( "OnClickButton", castle.m_BuildingMenu.m_ButtonArray[ 1 ].gameObject );
		Assert.True( RunUntil( () => UserDataManager.Instance.GetPlayerDataManager().zeni < 1500 && castle.GetState() == CastleMainManager.eState.eBuildPosSelect ) );
		// the next paddy offered, declined
		castle.m_BuildingMenu.SendMessage( "OnClickButton", castle.m_BuildingMenu.m_ButtonArray[ 0 ].gameObject );
		Assert.True( RunUntil( () => castle.GetState() == CastleMainManager.eState.eMain ) );
		BuildingData paddy = Array.Find( UserDataManager.Instance.GetSelectedCastleDataManager().GetBuildingDataArray(), b => b.GetID() == (BuildingParam.eID)5001 );
		Assert.NotNull( paddy );
		Assert.Equal( 1500 - BuildingParam.Get( (BuildingParam.eID)5001 ).m_Cost, UserDataManager.Instance.GetPlayerDataManager().zeni );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}

	// ---- the town's save ------------------------------------------------------------------------------------------------

	[Fact]
	public void TownWithABuildingIsSavedAndReadBack()
	{
		PlayerLoop.Reset();
		TitleTests.NewSaveData();
		DataBaseManager.instanse.Load();
		BuildingData building = new BuildingData();
		building.Make( (BuildingParam.eID)200001 );
		UserDataManager.Instance.GetSelectedCastleDataManager().AddBuilding( building );
		LocalSaveDataManager.Instance.Save();

		// the next start reads it back
		UserDataManager.Create();
		LocalSaveDataManager.Create();
		BuildingData kept = Assert.Single( UserDataManager.Instance.GetSelectedCastleDataManager().GetBuildingDataArray() );
		Assert.Equal( (BuildingParam.eID)200001, kept.GetID() );
	}

	// ---- check-in -----------------------------------------------------------------------------------------------------

	static LocationManager s_Location;

	static void MakeLocation()
	{
		s_Location = TitleTests.Make<LocationManager>( "LocationManager" );
		s_Location.m_CharaWindow = CharaWindow();
		s_Location.m_InfoWindow = Fill( TitleTests.MakeWindow<LocationInfoWindow>( "LocationInfoWindow" ) );
		PlayerLoop.RunFrames( 2 );
	}

	// The device's location service as the player left it: off until a position is set.
	static void LocationOff()
	{
		typeof( LocationService ).GetField( "m_fed", BindingFlags.Instance | BindingFlags.NonPublic ).SetValue( Input.location, false );
	}

	[Fact]
	public void TwoCheckInsEachGainTheirAreasSpeciality()
	{
		Stage( () => s_Location.UpdateMain() );
		MakeLocation();
		LocationInfoWindow info = s_Location.m_InfoWindow;
		CastleCharaWindowController chara = s_Location.m_CharaWindow;

		// area_points: Tokyo's and Osaka's positions; SpecialityParam: what each area gives
		float[][] places = { new[] { 35.681f, 139.767f }, new[] { 34.702f, 135.496f } };
		for( int i = 0; i < places.Length; i++ )
		{
			Input.location.SetLocation( places[ i ][ 0 ], places[ i ][ 1 ] );
			s_Location.Disp();
			Assert.True( RunUntil( () => s_Location.GetState() == LocationManager.eState.eConfirm && IsOpen( info ) ) );
			info.SendMessage( "OnClickOKButton" );

			// the money, then the speciality, each once the window before has closed
			Assert.True( RunUntil( () => s_Location.GetState() == LocationManager.eState.eMoney && IsOpen( info ) ) );
			info.SendMessage( "OnClickCloseButton" );
			Assert.True( RunUntil( () => s_Location.GetState() == LocationManager.eState.eSPItem && IsOpen( info ) ) );
			SpecialityParam.Element gained = SpecialityParam.Get( (SpecialityParam.eID)( i + 1 ) );
			Assert.Equal( gained.m_Name, info.m_LabelName.text );
			Assert.Contains( i + 1, UserDataManager.Instance.GetLocationManager().GetSpecialityIDList() );
			info.SendMessage( "OnClickOKButton" );

			// the reward, the tweet question, and the end
			Assert.True( RunUntil( () => s_Location.GetState() == LocationManager.eState.eRewardConfirm && chara.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen ) );
			chara.OnClickRightButton();
			Assert.True( RunUntil( () => s_Location.GetState() == LocationManager.eState.eTweetConfirm ) );
			chara.OnClickLeftButton();
			Assert.True( RunUntil( () => s_Location.GetState() == LocationManager.eState.eEnd ) );
		}

		// the castle's speciality button: the castle leaves for the collection's scene, whose part runs as clsCastleManage runs it
		SpecialityTableManager table = SpecialityTable();
		CastleMainManager castle = Castle( null, true );
		castle.SendMessage( "OnClickRightMenuButton", TitleTests.Child( castle.gameObject, "ButtonSpeciality" ) );
		Assert.True( RunUntil( () => castle.GetMoveState() == CastleMainManager.MOVE_STATE_SPECIALITY_TABLE ) );
		castle.Delete();
		castle.gameObject.SetActive( false );
		AddSpecialityTableManager part = new AddSpecialityTableManager();
		part.ManageInit();
		GameObject.Find( "Driver" ).GetComponent<Driver>().m_Tick = part.ManageUpdate;
		Assert.True( RunUntil( part.IsReturnTitleEnable ) );	// its main, the map atlas loaded

		// both specialities listed as the player's, with their icons; the first one's cell marks Tokyo on the map
		SpecialityCollectWindow collect = table.m_CollectFactory.m_CollectWindow;
		Assert.True( IsOpen( collect ) );
		Assert.Equal( "2/2", collect.m_LabelCollectNum.text );
		Assert.Equal( new[] { "sp_item_0001", "sp_item_0002" }, Array.ConvertAll( collect.m_List.m_ButtonIconArray, c => c.m_SpriteIcon.spriteName ) );
		collect.m_List.SendMessage( "OnClickListButton", collect.m_List.m_ButtonIconArray[ 0 ].gameObject );
		Assert.Equal( SpecialityParam.Get( (SpecialityParam.eID)1 ).m_Name, collect.m_LabelSpecialityName.text );
		UISprite tokyo = collect.m_SpecialityMap.m_JapanMap.m_PrefList[ (int)AreaParam.ePref.e_Tokyo ];
		Assert.True( tokyo.gameObject.activeSelf );
		Assert.NotNull( tokyo.GetAtlasSprite() );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}

	/// <summary>
	/// The speciality collection's scene (AddSpecialityTable): its tables, windows and tabs, and the prefabs of its two
	/// windows, each with its list and its map and zoomed map of the 47 prefectures.
	/// </summary>
	static SpecialityTableManager SpecialityTable()
	{
		GameObject prefabs = new GameObject( "Prefabs" );	// prefabs, which no frame runs
		prefabs.SetActive( false );
		SpecialityTableManager table = Build<SpecialityTableManager>( "SpecialityTable", t => {
			t.m_CollectFactory = Build<SpecialityCollectFactory>( "CollectFactory", f => f.m_CollectWindowPrefab = SpecialityWindow<SpecialityCollectWindow>( prefabs ), 0 );
			t.m_AreaPointFactory = Build<SpecialityAreaPointFactory>( "AreaPointFactory", f => f.m_AreaPointWindowPrefab = SpecialityWindow<SpecialityAreaPointWindow>( prefabs ), 0 );
			t.m_CollectFactory.transform.parent = t.m_AreaPointFactory.transform.parent = t.transform;
			t.m_Tab = new[] { Build<SpecialityTableTab>( "Collect" ), Build<SpecialityTableTab>( "AreaPoint" ) };
			t.m_TabText = Array.ConvertAll( t.m_Tab, tab => tab.m_Label );
			t.m_Badge = new[] { Build<CastleBadgeController>( "Badge" ), Build<CastleBadgeController>( "Badge" ) };
			t.m_SortSelect = Fill( TitleTests.MakeWindow<SpecialitySortSelectWindow>( "SortSelect" ) );
			t.m_SortSelect.m_SpriteButtonArray = new[] { TitleTests.Child( t.m_SortSelect.gameObject, "All" ).AddComponent<UISprite>() };
		}, 3 );
		return table;
	}

	/// <summary>A window's prefab: its fades, its list's cells and its maps, which tell the window.</summary>
	static GameObject SpecialityWindow<T>( GameObject prefabs ) where T : SpecialityCollectWindow
	{
		T window = TitleTests.Child( prefabs, typeof( T ).Name ).AddComponent<T>();
		Tween( window.gameObject, 90, window.gameObject, "OnTweenEnd" );
		foreach( int group in new[] { 91, 92 } ) window.gameObject.AddComponent<TweenAlpha>().tweenGroup = group;	// its fade in and out
		window.m_List = TitleTests.Child( window.gameObject, "List" ).AddComponent<SpecialityCollectListController>();
		window.m_List.m_CollectWindow = window;
		window.m_List.m_ButtonIconArray = Array.ConvertAll( new int[ 2 ], i => TitleTests.Child( window.m_List.gameObject, "Cell" ).AddComponent<SpecialityTableCellController>() );
		window.m_SpecialityMap = TitleTests.Child( window.gameObject, "Map" ).AddComponent<SpecialityMap>();
		window.m_SpecialityMap.m_CollectWindow = window;
		SpecialityAreaPointWindow area = window as SpecialityAreaPointWindow;
		if( area != null )
		{
			area.m_AreaPointList = TitleTests.Child( window.gameObject, "AreaPointList" ).AddComponent<SpecialityAreaPointListController>();
			area.m_AreaPointList.m_AreaPointWindow = area;
			Fill( area.m_AreaPointList );
		}
		foreach( SpecialityTableCellController cell in window.m_List.m_ButtonIconArray ) Fill( cell ).gameObject.AddComponent<UIButton>();
		Fill( window.m_List );
		Fill( window.m_SpecialityMap, 3 );
		Fill( window, 4 );
		foreach( SpecialityJapanMap map in window.GetComponentsInChildren<SpecialityJapanMap>( true ) )
		{
			map.m_PrefList = Array.ConvertAll( new int[ 47 ], i => TitleTests.Child( map.gameObject, "Pref" ).AddComponent<UISprite>() );
		}
		foreach( UIButton button in window.GetComponentsInChildren<UIButton>( true ) ) button.gameObject.AddComponent<TweenColor>();
		return window.gameObject;
	}

	[Fact]
	public void LocationOffShowsItsErrorWhichClosesOnItsButton()
	{
		Stage( () => s_Location.UpdateMain() );
		MakeLocation();
		LocationOff();
		s_Location.Disp();
		Assert.True( RunUntil( () => IsOpen( ErrorWindow.Instance ) ) );
		PlayerLoop.RunFrames( 5 );
		Assert.NotEqual( LocationManager.eState.eEnd, s_Location.GetState() );

		ErrorWindow.Instance.SendMessage( "OnClickButton" );
		Assert.True( RunUntil( () => s_Location.GetState() == LocationManager.eState.eEnd ) );
		Assert.Equal( CommonWindowController.eWindowState.eClose, ErrorWindow.Instance.GetWindowState() );

		// the server's replies are no longer held
		RDHBase got = null;
		GameServer.Player.Get( rd => got = rd, "0" );
		Assert.True( RunUntil( () => got != null ) );
		Assert.False( got.IsErrorHappened() );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}
}
