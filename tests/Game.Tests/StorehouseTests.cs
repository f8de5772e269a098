using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The castle's storehouse through its own parts on the shipped master data and the server stand-in:
/// a built building put in through the building menu (a new player meets the storehouse tutorial
/// first) and taken out of the storehouse list and placed again. The castle's scene is TownTests'.
/// </summary>
public class StorehouseTests
{
	static readonly BuildingParam.eID PADDY = (BuildingParam.eID)5001;

	/// <summary>The seed town with a built paddy, as saved.</summary>
	static void BuiltPaddy( CastleDataManager town )
	{
		town.Initialize();
		BuildingData building = new BuildingData();
		building.Make( PADDY );
		building.SetPos( new Vector2( 6, 6 ) );
		building.state = (int)BuildingObject.eState.eIdle;
		building.NextProductTime = LocalClock.now.AddHours( 1 );	// its next crop, as the building's end set it
		town.AddBuilding( building );
	}

	/// <summary>The paddy tapped (its touch object's message to the castle): the building menu's store button.</summary>
	static CastleBuildingMenuButtonController TapPaddy( CastleMainManager castle )
	{
		BuildingObject paddy = (BuildingObject)Array.Find( castle.GetObjectManager().GetObjectArray(), b => ( (BuildingObject)b ).GetID() == PADDY );
		castle.SendMessage( "OnClickBuilding", paddy.m_ColliderObject );
		return Array.Find( castle.m_BuildingMenu.m_ButtonArray, b => b.GetAnswer() == CastleBuildingMenuController.eAnswor.eAddStore );
	}

	[Fact]
	public void NewPlayersFirstStoringRunsTheStorehouseTutorialThenTheBuildingIsStoredTakenOutAndPlaced()
	{
		// a new player's town with a built paddy
		CastleMainManager castle = TownTests.Castle( BuiltPaddy );
		// the scene's tutorial, which the castle mode ends once loaded for a player with no main tutorial to resume,
		// and the character's message: its character and window panels, shown by their tweens
		TownTests.Build<TutorialMainManager>( "TutorialMainManager" );
		TutorialMainManager.EndTutorial();
		CharaMessage chara = TownTests.Build<CharaMessage>( "CharaMessage", c => {
			c.m_Panel = Array.ConvertAll( new[] { "Chara", "Window" }, name => {
				GameObject panel = TitleTests.Child( c.gameObject, name );
				panel.AddComponent<TweenPosition>().enabled = panel.AddComponent<TweenScale>().enabled = panel.AddComponent<TweenAlpha>().enabled = false;
				return panel.AddComponent<UIPanel>();
			} );
			c.m_Panel[ 1 ].GetComponent<TweenScale>().callWhenFinished = "OnTweenEnd_Chara";
			c.m_SpriteCharaArray = Array.ConvertAll( CharaMessage.JiiSpriteName, name => TitleTests.Child( c.gameObject, name ).AddComponent<UISprite>() );
		} );
		chara.m_LabelArrow.gameObject.AddComponent<TweenPosition>().enabled = false;
		TitleTests.Forget( typeof( ScrollDirectionController ), "mInstance" );
		TownTests.Fill( TitleTests.Make<ScrollDirectionController>( "ScrollDirection" ) );
		PlayerLoop.RunFrames( 2 );	// the scene's windows set themselves up, closed
		// the castle mode runs the tutorial before the castle each frame, and ends it when it is over
		TownTests.Driver driver = UnityEngine.Object.FindObjectOfType<TownTests.Driver>();
		Action castleTick = driver.m_Tick;
		driver.m_Tick = () => {
			if( TutorialMainManager.Instance != null ) {
				TutorialMainManager.Instance.UpdateMain();
				if( TutorialMainManager.Instance.IsEndTutorial() ) {
					TutorialMainManager.Instance.Delete();
					TutorialMainManager.EndTutorial();
				}
			}
			castleTick();
		};
		BuildingObject paddy = (BuildingObject)Array.Find( castle.GetObjectManager().GetObjectArray(), b => ( (BuildingObject)b ).GetID() == PADDY );

		// the paddy tapped: its menu, and the storehouse tutorial read through to its end
		CastleBuildingMenuButtonController store = TapPaddy( castle );
		Assert.True( TownTests.RunUntil( () => TutorialMainManager.Instance != null && chara.GetWindowState() == CommonWindowController.eWindowState.eOpen ) );
		Assert.True( TownTests.RunUntil( () => { chara.SendMessage( "OnClickCollider" ); return TutorialMainManager.Instance == null; } ) );
		Assert.Equal( (int)TutorialMainManager.eState.eEnd, UserDataManager.Instance.GetPlayerDataManager().warehouseTutorialState );

		// the menu's store button: the paddy leaves the town for the storehouse
		Assert.True( TownTests.RunUntil( () => castle.GetState() == CastleMainManager.eState.eEditBuilding ) );
		Assert.Equal( "0/8", store.m_LabelParam.text );
		castle.m_BuildingMenu.SendMessage( "OnClickButton", store.gameObject );
		Assert.True( TownTests.RunUntil( () => castle.GetState() == CastleMainManager.eState.eMain ) );
		Assert.DoesNotContain( paddy, castle.GetObjectManager().GetObjectArray() );
		Assert.Null( Array.Find( UserDataManager.Instance.GetSelectedCastleDataManager().GetBuildingDataArray(), b => b.GetID() == PADDY ) );

		// the storehouse button: its list shows the paddy; its cell, and the info window's set button
		BuildingStoreListControler list = TownTests.Build<BuildingStoreListControler>( "BuildingStoreList", c => c.m_ButtonArray = Array.ConvertAll( new int[ 20 ], i => TownTests.Build<BuildingStoreCellController>( "Cell", null, 3 ) ), 3 );
		castle.m_List.m_ListControllerArray[ (int)CastleListManager.eState.eBuildingStore ] = list;
		castle.SendMessage( "OnClickRightMenuButton", TitleTests.Child( castle.gameObject, "ButtonStore" ) );
		Assert.True( TownTests.RunUntil( () => castle.GetState() == CastleMainManager.eState.eList && castle.m_List.GetState() == CastleListManager.eState.eBuildingStore ) );
		Assert.Equal( "1/8", list.m_LabelBuildingNum.text );
		Assert.Equal( BuildingParam.Get( PADDY ).m_Name, list.m_ButtonArray[ 0 ].m_LabelBuildingName.text );
		list.SendMessage( "OnClickButton", list.m_ButtonArray[ 0 ].gameObject );
		Assert.True( TownTests.RunUntil( () => list.m_InfoWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen ) );
		list.m_InfoWindow.SendMessage( "OnClickButton", TitleTests.Child( list.m_InfoWindow.gameObject, "ButtonSet" ) );
		Assert.True( TownTests.RunUntil( () => castle.GetState() == CastleMainManager.eState.eBuildPosSelect ) );

		// the building menu's build button: placed again for nothing, and the storehouse is empty
		long zeni = UserDataManager.Instance.GetPlayerDataManager().zeni;
		castle.m_BuildingMenu.SendMessage( "OnClickButton", castle.m_BuildingMenu.m_ButtonArray[ 1 ].gameObject );
		Assert.True( TownTests.RunUntil( () => castle.GetState() == CastleMainManager.eState.eMain ) );
		BuildingObject placed = (BuildingObject)Array.Find( castle.GetObjectManager().GetObjectArray(), b => ( (BuildingObject)b ).GetID() == PADDY );
		Assert.Equal( BuildingObject.eState.eIdle, placed.GetState() );
		Assert.NotNull( Array.Find( UserDataManager.Instance.GetSelectedCastleDataManager().GetBuildingDataArray(), b => b.GetID() == PADDY ) );
		Assert.Equal( 0, UserDataManager.Instance.GetBuildingStoreManager().GetDataCount() );
		Assert.Equal( zeni, UserDataManager.Instance.GetPlayerDataManager().zeni );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}

	[Fact]
	public void FullStorehouseTakesTheBuildingOnceGemsBuyMorePlacesAtTheServer()
	{
		// a player past the storehouse tutorial, with a built paddy, eight merchants' houses filling the storehouse, and 100 gems at the server
		CastleMainManager castle = TownTests.Castle( town => {
			RDHBase added = null;
			GameServer.Debug.Add_Ryo( rd => added = rd, SystemDataManager.Instance.playerID, 100, 0 );
			Assert.True( TownTests.RunUntil( () => added != null ) );
			UserDataManager.Instance.GetPlayerDataManager().ryo = 100;
			UserDataManager.Instance.GetPlayerDataManager().warehouseTutorialState = (int)TutorialMainManager.eState.eEnd;
			BuildingStoreManager storehouse = UserDataManager.Instance.GetBuildingStoreManager();
			for( int i = 0; i < 8; i++ ) storehouse.Add( storehouse.CreateStorageData( (BuildingParam.eID)3001 ) );
			BuiltPaddy( town );
		} );
		UseGemConfirmWindow gem = TownTests.Fill( TitleTests.MakeWindow<UseGemConfirmWindow>( "UseGemConfirmWindow" ) );
		PlayerLoop.RunFrames( 2 );

		// its store button, red at 8/8, offers more places for gems; yes: the server sells ten
		CastleBuildingMenuButtonController store = TapPaddy( castle );
		Assert.True( TownTests.RunUntil( () => castle.GetState() == CastleMainManager.eState.eEditBuilding ) );
		Assert.Equal( "8/8", store.m_LabelParam.text );
		Assert.Equal( Color.red, store.m_LabelParam.color );
		castle.m_BuildingMenu.SendMessage( "OnClickButton", store.gameObject );
		Assert.True( TownTests.RunUntil( () => gem.GetWindowState() == CommonWindowController.eWindowState.eOpen ) );
		gem.SendMessage( "OnClickButton", TitleTests.Child( gem.gameObject, "ButtonYes" ) );
		Assert.True( TownTests.RunUntil( () => UserDataManager.Instance.GetBuildingStoreManager().GetCapacity() == 18 && castle.GetState() == CastleMainManager.eState.eEditBuilding ) );
		Assert.Equal( 0, UserDataManager.Instance.GetPlayerDataManager().ryo );

		// the store button again: the paddy goes in
		castle.m_BuildingMenu.SendMessage( "OnClickButton", store.gameObject );
		Assert.True( TownTests.RunUntil( () => castle.GetState() == CastleMainManager.eState.eMain ) );
		Assert.Equal( 9, UserDataManager.Instance.GetBuildingStoreManager().GetDataCount() );
		Assert.Null( Array.Find( UserDataManager.Instance.GetSelectedCastleDataManager().GetBuildingDataArray(), b => b.GetID() == PADDY ) );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}
}
