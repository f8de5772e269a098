using UnityEngine;
using Xunit;

// The castle town's own placement rules, through GridManager and BuildingObjectManager as
// CastleMainManager uses them: a spot is free when it is inside the grid (GridManager.IsInBounds)
// and no building covers it (BuildingObjectManager.IsPuttable); moving frees the building's cells
// first and fills them at the new spot; storing takes it off the grid into BuildingStoreManager.
public class CastleTests
{
	// A grid piece placed by hand. BuildingObject.SetGridPos also moves its sprite and looks at
	// the town scene; here only the cell position is kept.
	public class Piece : GridableObject
	{
		public override void SetGridPos( Vector2 gridPos ) { m_GridPos = gridPos; }
	}

	// The same for a building; its data comes from SetEmptyBuildingData as BuildingObjectBuilder gives it.
	public class Building : BuildingObject
	{
		public override void SetGridPos( Vector2 gridPos ) { m_GridPos = gridPos; }
	}

	static GridManager MakeGrid( int usableGridNum )
	{
		GameObject panelObj = new GameObject( "RistrictPanel" );
		UIPanel panel = panelObj.AddComponent<UIPanel>();
		BGPanelClipingSizeAdjuster adjuster = panelObj.AddComponent<BGPanelClipingSizeAdjuster>();
		adjuster.m_Panel = panel;

		GridManager grid = new GameObject( "GridManager" ).AddComponent<GridManager>();
		grid.m_RistrictPanel = panel;
		grid.Setup();
		grid.ChangeGridSize( usableGridNum );
		return grid;
	}

	static T Make<T>( Vector2 gridPos, Vector2 size ) where T : GridableObject
	{
		T obj = new GameObject( typeof( T ).Name ).AddComponent<T>();
		obj.SetSize( size );
		obj.SetGridPos( gridPos );
		return obj;
	}

	// A paddy and a merchant's house of the shipped building table, both 2x2 (m_GridNum 4)
	const int HOUSE_ID = 5001;
	const int SHOP_ID = 3001;

	// A built (idle) 2x2 building, its data made from the shipped building table
	static Building MakeBuilding( Vector2 gridPos )
	{
		Building building = Make<Building>( gridPos, new Vector2( 2, 2 ) );
		BuildingData data = new BuildingData();
		data.Make( (BuildingParam.eID)HOUSE_ID );
		data.state = (int)BuildingObject.eState.eIdle;
		building.SetEmptyBuildingData( data );
		return building;
	}

	static BuildingObjectManager MakeObjectManager()
	{
		DataBaseManager.instanse.Load();
		UserDataManager.Create();
		BuildingObjectManager manager = new GameObject( "BuildingObjectManager" ).AddComponent<BuildingObjectManager>();
		manager.Setup( GridManager.GRID_NUM_MAX );
		return manager;
	}

	// CastleMainManager.IsPuttable( pos, size, dir )
	static bool IsPuttable( GridManager grid, BuildingObjectManager manager, Vector2 pos, Vector2 size, GridableObject.eDirection dir )
	{
		return grid.IsInBounds( pos, size, dir ) && manager.IsPuttable( pos, size, dir );
	}

	// A new player's town (CastleDataManager.Initialize): the seed layout, each building a row of the shipped table,
	// its producers timed, its stores' capacity (CastleStorehouse.UpdateStoreMax) and background (CastleBGManager.Setup)
	// found in the shipped tables.
	[Fact]
	public void ANewPlayersTownIsSeededFromTheShippedTables()
	{
		PlayerLoop.Reset();
		DataBaseManager.instanse.Load();
		UserDataManager.Create();
		CastleDataManager town = UserDataManager.Instance.GetSelectedCastleDataManager();
		town.Initialize();

		BuildingData[] buildings = town.GetBuildingDataArray();
		Assert.Equal( 27, buildings.Length );
		foreach( BuildingData data in buildings )
		{
			BuildingParam.Element param = BuildingParam.Get( data.GetID() );
			Assert.NotNull( param );
			if( param.m_Meal > 0 || param.m_Commerce > 0 ) {
				Assert.Equal( LocalClock.now.AddSeconds( param.m_ProductTime ), data.NextProductTime );
			}
			if( param.m_Class == BuildingParam.eBuildingClass.eMoneyStore || param.m_Class == BuildingParam.eBuildingClass.eRiceStore ) {
				Assert.True( StoreParam.Get( param.m_BuildingLv, param.m_Class ).m_StoreMax > 0 );
			}
		}
		Assert.Contains( buildings, data => BuildingParam.Get( data.GetID() ).m_ProductTime > 0 );

		Assert.Equal( BGParam.eID.eBG_00000_001, town.bgID );
		Assert.NotNull( ABVersionParam.Get( BGParam.Get( town.bgID ).m_AtlasABID_Day ) );
	}

	[Fact]
	public void GridTakesAPieceWhereItFitsAndRefusesOverlapsAndTheBorder()
	{
		PlayerLoop.Reset();
		GridManager grid = MakeGrid( 20 );		// 30 - 20 = 10 cells of border: 0..4 and 25..29 are closed

		Piece a = Make<Piece>( new Vector2( 10, 10 ), new Vector2( 2, 2 ) );
		Assert.True( grid.IsPuttable( a ) );
		grid.AddObject( a );
		Assert.True( grid.IsExistObject( a ) );

		// overlapping one cell of a is refused, and AddObject drops it
		Piece b = Make<Piece>( new Vector2( 11, 11 ), new Vector2( 2, 2 ) );
		Assert.False( grid.IsPuttable( b ) );
		grid.AddObject( b );
		Assert.False( grid.IsExistObject( b ) );
		Assert.Single( grid.GetObjectArray() );

		// right beside a it fits
		Assert.True( grid.IsPuttable( new Vector2( 12, 10 ), new Vector2( 2, 2 ), GridableObject.eDirection.eRB ) );

		// the closed border and the outside of the grid refuse
		Assert.False( grid.IsInBounds( new Vector2( 4, 10 ) ) );
		Assert.True( grid.IsInBounds( new Vector2( 5, 10 ) ) );
		Assert.False( grid.IsPuttable( new Vector2( 24, 10 ), new Vector2( 2, 2 ), GridableObject.eDirection.eRB ) );
		Assert.False( grid.IsInBounds( new Vector2( 29, 29 ), new Vector2( 2, 2 ), GridableObject.eDirection.eRB ) );

		// a piece facing left lies across: 1x3 becomes 3x1
		Piece c = Make<Piece>( new Vector2( 12, 12 ), new Vector2( 1, 3 ) );
		c.SetDirection( GridableObject.eDirection.eLT );
		grid.AddObject( c );
		Assert.True( grid.IsExistObject( c ) );
		Assert.False( grid.IsPuttable( new Vector2( 14, 12 ), Vector2.one, GridableObject.eDirection.eRB ) );
		Assert.True( grid.IsPuttable( new Vector2( 12, 13 ), Vector2.one, GridableObject.eDirection.eRB ) );

		// removing a frees its cells
		grid.RemoveObject( a );
		Assert.True( grid.IsPuttable( new Vector2( 11, 11 ), Vector2.one, GridableObject.eDirection.eRB ) );
	}

	[Fact]
	public void PieceAddedAgainAfterAMoveToAFreeSpotFreesItsOldCells()
	{
		PlayerLoop.Reset();
		GridManager grid = MakeGrid( 20 );
		Piece a = Make<Piece>( new Vector2( 10, 10 ), new Vector2( 2, 2 ) );
		grid.AddObject( a );

		// moved clear of its cells and added again: listed once, on the new cells only
		a.SetGridPos( new Vector2( 14, 10 ) );
		grid.AddObject( a );
		Assert.Single( grid.GetObjectArray() );
		Assert.False( grid.IsPuttable( new Vector2( 15, 11 ), Vector2.one, GridableObject.eDirection.eRB ) );
		Assert.True( grid.IsPuttable( new Vector2( 10, 10 ), new Vector2( 2, 2 ), GridableObject.eDirection.eRB ) );
	}

	[Fact]
	public void BuildingIsPlacedWhereItFitsAndRefusedWhereItOverlaps()
	{
		PlayerLoop.Reset();
		GridManager grid = MakeGrid( 20 );
		BuildingObjectManager manager = MakeObjectManager();

		Building house = MakeBuilding( new Vector2( 8, 8 ) );
		Assert.True( IsPuttable( grid, manager, house.GetGridPos(), house.GetSize(), house.GetDirection() ) );
		Assert.True( manager.AddObject( house, true ) );
		Assert.Same( house, manager.GetObjectByGridPos( new Vector2( 9, 9 ) ) );
		Assert.Contains( house.GetBuildingData(), UserDataManager.Instance.GetSelectedCastleDataManager().GetBuildingDataArray() );
		Assert.Null( manager.GetObjectByGridPos( new Vector2( 10, 9 ) ) );

		Building shop = MakeBuilding( new Vector2( 9, 8 ) );
		Assert.False( IsPuttable( grid, manager, shop.GetGridPos(), shop.GetSize(), shop.GetDirection() ) );
		Assert.False( manager.AddObject( shop, true ) );
		Assert.False( manager.IsExistObject( shop ) );
		Assert.DoesNotContain( shop.GetBuildingData(), UserDataManager.Instance.GetSelectedCastleDataManager().GetBuildingDataArray() );

		shop.SetGridPos( new Vector2( 10, 8 ) );
		Assert.True( manager.AddObject( shop, true ) );
		Assert.Equal( 2, manager.GetObjectArray().Length );
		Assert.Equal( 2, UserDataManager.Instance.GetSelectedCastleDataManager().GetBuildingDataArray().Length );

		// free of buildings but in the closed border: the town refuses it
		Assert.True( manager.IsPuttable( new Vector2( 2, 2 ), Vector2.one, GridableObject.eDirection.eRB ) );
		Assert.False( IsPuttable( grid, manager, new Vector2( 2, 2 ), Vector2.one, GridableObject.eDirection.eRB ) );
	}

	[Fact]
	public void ALeftFacingBuildingIsFoundOnTheCellsItFills()
	{
		PlayerLoop.Reset();
		BuildingObjectManager manager = MakeObjectManager();

		// a 1x3 building facing left lies across, 3x1: a tap on its far end finds it, one beside it does not
		Building hall = MakeBuilding( new Vector2( 8, 8 ) );
		hall.SetSize( new Vector2( 1, 3 ) );
		hall.SetDirection( GridableObject.eDirection.eLT );
		Assert.True( manager.AddObject( hall, true ) );
		Assert.Same( hall, manager.GetObjectByGridPos( new Vector2( 10, 8 ) ) );
		Assert.Null( manager.GetObjectByGridPos( new Vector2( 8, 10 ) ) );
	}

	[Fact]
	public void MovingFreesTheOldCellsAndFillsTheNewOnesOrGoesBackOnCancel()
	{
		PlayerLoop.Reset();
		GridManager grid = MakeGrid( 20 );
		BuildingObjectManager manager = MakeObjectManager();

		Building house = MakeBuilding( new Vector2( 8, 8 ) );
		Building shop = MakeBuilding( new Vector2( 12, 8 ) );
		manager.AddObject( house );
		manager.AddObject( shop );

		// editBuildingMove: the building's own cells are freed while it is carried
		manager.ChangeGridFilledArray( house, false );
		Assert.True( manager.IsPuttable( house ) );
		Assert.True( manager.IsExistObject( house ) );
		Assert.Null( manager.GetObjectByGridPos( new Vector2( 8, 8 ) ) );

		// dragged onto the shop it does not fit
		house.SetGridPos( new Vector2( 11, 8 ) );
		Assert.False( IsPuttable( grid, manager, house.GetGridPos(), house.GetSize(), house.GetDirection() ) );

		// buildMoveDecide at a free spot fills the new cells only
		house.SetGridPos( new Vector2( 8, 12 ) );
		Assert.True( IsPuttable( grid, manager, house.GetGridPos(), house.GetSize(), house.GetDirection() ) );
		manager.ChangeGridFilledArray( house, true );
		Assert.Same( house, manager.GetObjectByGridPos( new Vector2( 9, 13 ) ) );
		Assert.True( manager.IsPuttable( new Vector2( 8, 8 ), new Vector2( 2, 2 ), GridableObject.eDirection.eRB ) );

		// a second move cancelled (buildMoveCancel): back at its old spot, which is filled again
		manager.ChangeGridFilledArray( house, false );
		house.SetGridPos( new Vector2( 15, 15 ) );
		house.SetGridPos( new Vector2( 8, 12 ) );
		manager.ChangeGridFilledArray( house, true );
		Assert.False( manager.IsPuttable( new Vector2( 8, 12 ), Vector2.one, GridableObject.eDirection.eRB ) );
		Assert.True( manager.IsPuttable( new Vector2( 15, 15 ), Vector2.one, GridableObject.eDirection.eRB ) );
	}

	[Fact]
	public void StoringTakesTheBuildingOffTheGridIntoTheStorehouseUntilItIsFull()
	{
		PlayerLoop.Reset();
		MakeGrid( 20 );
		BuildingObjectManager manager = MakeObjectManager();
		GlobalData.GetInstance().playerGet = new RDHTypes.Player();
		BuildingStoreManager store = UserDataManager.Instance.GetBuildingStoreManager();
		store.Clear();

		Building house = MakeBuilding( new Vector2( 8, 8 ) );
		manager.AddObject( house );

		// StartAddStore: the building leaves the object manager and the town's data; its cells are free
		manager.RemoveObject( house );
		Assert.False( manager.IsExistObject( house ) );
		Assert.Empty( UserDataManager.Instance.GetSelectedCastleDataManager().GetBuildingDataArray() );
		Assert.True( manager.IsPuttable( new Vector2( 8, 8 ), new Vector2( 2, 2 ), GridableObject.eDirection.eRB ) );

		// editBuildingStore: a storage entry with the next id
		RDHTypes.BuildingStorageData first = store.CreateStorageData( (BuildingParam.eID)HOUSE_ID );
		store.Add( first );
		Assert.Equal( 1, first.id );
		Assert.Equal( HOUSE_ID, first.buildingId );
		RDHTypes.BuildingStorageData second = store.CreateStorageData( (BuildingParam.eID)SHOP_ID );
		store.Add( second );
		Assert.Equal( 2, second.id );
		Assert.Equal( 2, store.GetDataCount() );

		// 8 places plus what the player bought; when full, editBuildingStore refuses
		Assert.Equal( 8, store.GetCapacity() );
		for( int i = store.GetDataCount(); i < store.GetCapacity(); i++ ) {
			store.Add( store.CreateStorageData( (BuildingParam.eID)HOUSE_ID ) );
		}
		Assert.True( store.GetDataCount() >= store.GetCapacity() );
		GlobalData.GetInstance().playerGet.extraBldgStorCapacity = 2;
		Assert.Equal( 10, store.GetCapacity() );

		// taking one out of the storehouse (building it back) frees its place; ids are not reused
		store.Delete( first );
		Assert.Equal( 7, store.GetDataCount() );
		Assert.Equal( 9, store.CreateStorageData( (BuildingParam.eID)HOUSE_ID ).id );
	}
}
