using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The castle's building move, through its own parts on the shipped master data and the server stand-in: a
/// built building is tapped, its menu's move button pressed, and the player's finger drags it through the UI
/// camera (NGUI's press, drag and release) before the menu's OK or cancel.
/// </summary>
public class MoveTests
{
	/// <summary>The first finger put down, moved or lifted at a screen point for one frame.</summary>
	static void Finger( TouchPhase phase, Vector2 pos )
	{
		Input.SetTouches( new Touch { fingerId = 0, position = pos, phase = phase } );
		PlayerLoop.RunFrame();
		Input.SetTouches();
	}

	static CastleBuildingMenuButtonController Button( CastleMainManager castle, CastleBuildingMenuController.eAnswor answer )
	{
		return Array.Find( castle.m_BuildingMenu.m_ButtonArray, b => b.GetAnswer() == answer );
	}

	/// <summary>
	/// The seed town's gold store (not storable, so a new player meets no storehouse tutorial), at cells
	/// 10-11, 10-11, tapped, moved by its menu's button, and dragged by the finger cells along the grid.
	/// </summary>
	static BuildingObject DragGoldStore( CastleMainManager castle, Vector2 cells )
	{
		GridManager grid = castle.GetGridManager();
		// the scene's UI camera, over the ground at the grid's scale (this scene keeps the buildings out of the scaled panel)
		GameObject eye = new GameObject( "UICamera" );
		eye.transform.position = new Vector3( 0f, 0f, -10f );
		Camera camera = eye.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = Screen.height / 2 / grid.GetBGScale();
		eye.AddComponent<UICamera>();

		BuildingObject store = (BuildingObject)Array.Find( castle.GetObjectManager().GetObjectArray(), b => b.GetID() == (BuildingParam.eID)200001 );
		Assert.Equal( new Vector2( 10, 10 ), store.GetGridPos() );
		// the lower part of its touch area, which the moat's before it does not cover
		Vector2 at = grid.BGPosToScreenPos( store.transform.localPosition + store.m_ColliderObject.transform.localPosition - new Vector3( 0f, 20f ) );
		Finger( TouchPhase.Began, at );
		Finger( TouchPhase.Ended, at );
		Assert.True( TownTests.RunUntil( () => castle.GetState() == CastleMainManager.eState.eEditBuilding ) );
		castle.m_BuildingMenu.SendMessage( "OnClickButton", Button( castle, CastleBuildingMenuController.eAnswor.eMove ).gameObject );
		Assert.True( TownTests.RunUntil( () => castle.GetState() == CastleMainManager.eState.eMoveBuilding ) );

		// pressed, dragged a cell a step, and let go
		Vector2 origin = grid.BGPosToScreenPos( grid.GridPosToBGPos( Vector2.zero ) );
		Finger( TouchPhase.Began, at );
		for( int i = 1; i <= 4; i++ ) Finger( TouchPhase.Moved, at + ( grid.BGPosToScreenPos( grid.GridPosToBGPos( cells * i / 4 ) ) - origin ) );
		Finger( TouchPhase.Ended, at + ( grid.BGPosToScreenPos( grid.GridPosToBGPos( cells ) ) - origin ) );
		return store;
	}

	[Fact]
	public void BuiltBuildingDraggedToAFreePlaceIsKept()
	{
		CastleMainManager castle = TownTests.Castle();
		BuildingObject store = DragGoldStore( castle, new Vector2( -4, 0 ) );
		Assert.Equal( new Vector2( 6, 10 ), store.GetGridPos() );

		// the menu's OK: the store stands there, in the town's data and its save
		castle.m_BuildingMenu.SendMessage( "OnClickButton", Button( castle, CastleBuildingMenuController.eAnswor.eOK ).gameObject );
		Assert.True( TownTests.RunUntil( () => castle.GetState() == CastleMainManager.eState.eMain ) );
		Assert.Equal( BuildingObject.eState.eIdle, store.GetState() );
		Assert.Same( store, castle.GetObjectManager().GetObjectByGridPos( new Vector2( 7, 11 ) ) );
		Assert.Null( castle.GetObjectManager().GetObjectByGridPos( new Vector2( 10, 10 ) ) );
		LocalSaveDataManager.Instance.Save();
		UserDataManager.Create();
		LocalSaveDataManager.Create();
		BuildingData kept = Array.Find( UserDataManager.Instance.GetSelectedCastleDataManager().GetBuildingDataArray(), b => b.GetID() == (BuildingParam.eID)200001 );
		Assert.Equal( new Vector2( 6, 10 ), kept.GetPos() );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}

	[Fact]
	public void BuildingDraggedOntoTheCastleCannotBeDecidedAndGoesBackOnCancel()
	{
		CastleMainManager castle = TownTests.Castle();
		BuildingObject store = DragGoldStore( castle, new Vector2( 3, 3 ) );
		Assert.Equal( new Vector2( 13, 13 ), store.GetGridPos() );
		Assert.Equal( Color.gray, Button( castle, CastleBuildingMenuController.eAnswor.eOK ).m_SpriteIcon.color );	// OK greyed, its touch off

		castle.m_BuildingMenu.SendMessage( "OnClickButton", Button( castle, CastleBuildingMenuController.eAnswor.eCancel ).gameObject );
		Assert.True( TownTests.RunUntil( () => castle.GetState() == CastleMainManager.eState.eEditBuilding ) );
		Assert.Equal( new Vector2( 10, 10 ), store.GetBuildingData().GetPos() );
		Assert.Same( store, castle.GetObjectManager().GetObjectByGridPos( new Vector2( 10, 10 ) ) );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}
}
