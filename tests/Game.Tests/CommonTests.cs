using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// The common code every screen rests on: the looped list (ListControler / ListControlerLight), the local save's
/// load of an unreadable user file (LocalSaveDataManager), and the battle entry kept across a restart (BattleEntryInfo).
/// </summary>
public class CommonTests
{
	/// <summary>A list screen of 8 cells, 2 to a row of 100, that only records which data each cell was given.</summary>
	public class RecordingList : ListControlerLight
	{
		public readonly Dictionary<int, int> shown = new Dictionary<int, int>();

		public void Setup( int dataNum )
		{
			SetupRoop( dataNum, 8, 100, 2, -50, new Vector4( 0f, 0f, 400f, 300f ), ScrollType.eVertical );
			UpdateCell();
		}

		public void Top()
		{
			ResetLoop();
			UpdateCell();
		}

		public int Loop { get { return GetCurrentLoopNum(); } }

		protected override void UpdateCell( int cellIndex, int dataIndex )
		{
			shown[ cellIndex ] = dataIndex;
		}
	}

	/// <summary>Fresh system and user data, saved under a new folder.</summary>
	static void NewSaveData()
	{
		string dir = Path.Combine( Path.GetTempPath(), "CommonTests_" + Guid.NewGuid().ToString( "N" ) );
		Directory.CreateDirectory( dir );
		Environment.SetEnvironmentVariable( "GAME_DATA_DIR", dir );
		SystemDataManager.Create();
		UserDataManager.Create();
		LocalSaveDataManager.Create();
	}

	/// <summary>A restart: fresh data read back from the saved files.</summary>
	static void Restart()
	{
		SystemDataManager.Create();
		UserDataManager.Create();
		LocalSaveDataManager.Create();
	}

	[Fact]
	public void LoopedListRecyclesItsCellsRowByRowAsThePanelScrollsAndStopsAtTheLastRow()
	{
		PlayerLoop.Reset();
		GameObject panelObj = new GameObject( "Panel" );
		UIPanel panel = panelObj.AddComponent<UIPanel>();
		panel.clipRange = new Vector4( 0f, 0f, 400f, 300f );
		UIDraggablePanel draggable = panelObj.AddComponent<UIDraggablePanel>();
		draggable.scale = new Vector3( 0f, 1f, 0f );
		GameObject gridObj = new GameObject( "Grid" );
		gridObj.transform.parent = panelObj.transform;
		UIGrid grid = gridObj.AddComponent<UIGrid>();
		grid.maxPerLine = 2;
		grid.cellHeight = 100f;
		for( int i = 0; i < 8; i++ )
		{
			new GameObject( "Cell" + i ).transform.parent = gridObj.transform;
		}
		RecordingList list = new GameObject( "List" ).AddComponent<RecordingList>();
		list.m_DraggablePanel = draggable;
		PlayerLoop.RunFrame();

		// 19 data in 10 rows, 4 rows of cells: the loop runs 0..6
		list.Setup( 19 );
		Assert.Equal( 0, list.Loop );
		Assert.Equal( 7, list.shown[ 7 ] );

		// a row is recycled once the list has scrolled a row plus the change offset (150), not before
		draggable.MoveRelative( new Vector3( 0f, 149f, 0f ) );
		PlayerLoop.RunFrame();
		Assert.Equal( 0, list.Loop );
		draggable.MoveRelative( new Vector3( 0f, 1f, 0f ) );
		PlayerLoop.RunFrame();
		Assert.Equal( 1, list.Loop );
		Assert.Equal( 2, list.shown[ 0 ] );
		Assert.Equal( 9, list.shown[ 7 ] );
		// the grid goes down a row, so the cells keep their place on screen and show the next row
		Assert.Equal( -100f, gridObj.transform.localPosition.y, 3 );

		// back up a little: the first row again
		draggable.MoveRelative( new Vector3( 0f, -1f, 0f ) );
		PlayerLoop.RunFrame();
		Assert.Equal( 0, list.Loop );
		Assert.Equal( 0, list.shown[ 0 ] );

		// far past the end: the last row (data 18) is in the last cells, and no further
		draggable.MoveRelative( new Vector3( 0f, 5000f, 0f ) );
		PlayerLoop.RunFrame();
		Assert.Equal( 6, list.Loop );
		Assert.Equal( 18, list.shown[ 6 ] );
		Assert.Equal( -600f, gridObj.transform.localPosition.y, 3 );

		// ResetLoop takes the panel, the grid and the cells back to the top, and scrolling counts from there
		list.Top();
		Assert.Equal( 0, list.Loop );
		Assert.Equal( 0, list.shown[ 0 ] );
		Assert.Equal( 0f, panel.clipRange.y, 3 );
		Assert.Equal( 0f, panelObj.transform.localPosition.y, 3 );
		Assert.Equal( 0f, gridObj.transform.localPosition.y, 3 );
		PlayerLoop.RunFrame();
		Assert.Equal( 0, list.Loop );
		draggable.MoveRelative( new Vector3( 0f, 150f, 0f ) );
		PlayerLoop.RunFrame();
		Assert.Equal( 1, list.Loop );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}

	[Fact]
	public void UnreadableUserFileStartsFreshUserDataAndIsReportedWhileTheSystemFileIsStillRead()
	{
		PlayerLoop.Reset();
		NewSaveData();
		GlobalData.GetInstance().loadFailed = false;
		SystemDataManager.Instance.playerID = 77;
		UserDataManager.Instance.GetPlayerDataManager().kome = 500;
		LocalSaveDataManager.Instance.Save();
		string userFile = Path.Combine( Application.persistentDataPath, "UserData0.json" );

		// a readable save comes back whole
		Restart();
		Assert.Equal( 500, UserDataManager.Instance.GetPlayerDataManager().kome );
		Assert.False( GlobalData.GetInstance().loadFailed );

		// the player part reads, the card part is broken: nothing of the half-read file is kept
		JsonObject save = JsonNode.Parse( File.ReadAllText( userFile ) ).AsObject();
		save[ "card" ] = "[{\"managementID\":";
		File.WriteAllText( userFile, save.ToJsonString() );
		Restart();
		Assert.True( GlobalData.GetInstance().loadFailed );
		Assert.Equal( 0, UserDataManager.Instance.GetPlayerDataManager().kome );
		Assert.Equal( 77, SystemDataManager.Instance.playerID );
		GlobalData.GetInstance().loadFailed = false;
	}

	[Fact]
	public void BattleEntryIsReadBackAfterARestartWithAVsCPUBattleKeptApartAndClearEndsIt()
	{
		PlayerLoop.Reset();
		NewSaveData();
		DateTime start = new DateTime( 2030, 4, 1, 12, 0, 0 );

		// a battle against players: the entry is stored; the progress of an earlier CPU battle is still in memory
		BattleEntryInfo.Clear( true );
		BattleEntryInfo.turnHistories = new BattleEntryInfo.TurnHistory[ BattleEntryInfo.TURN_HISTORY_NUM ];
		BattleEntryInfo.regulation = new RDHTypes.BattleRegulation { id = 5, battle_id = 50, turn_time = 600, battle_start_date = start };
		BattleEntryInfo.battleEntrySide = 2;
		BattleEntryInfo.localTurn = 3;
		BattleEntryInfo.isEntry = true;
		BattleEntryInfo.StoreToPlayerData();
		LocalSaveDataManager.Instance.Save();

		Restart();
		BattleEntryInfo.Clear( false );
		BattleEntryInfo.LoadFromPlayerData();
		Assert.True( BattleEntryInfo.isEntry );
		Assert.False( BattleEntryInfo.vsCPU );
		Assert.Equal( 5, BattleEntryInfo.battleFieldId );
		Assert.Equal( 2, BattleEntryInfo.battleEntrySide );
		Assert.Equal( 3, BattleEntryInfo.localTurn );
		Assert.Equal( start.AddSeconds( 1200 ), BattleEntryInfo.getTurnStartTime( 3 ) );
		Assert.Null( BattleEntryInfo.turnHistories );
		Assert.Equal( 10, BattleEntryInfo.playBGMnumber );

		// a CPU battle entered (SearchManager.SetupBattle) and played a turn: its own fields, the player battle's kept
		BattleEntryInfo.Clear( false );
		BattleEntryInfo.regulation = new RDHTypes.BattleRegulation { battle_id = 900 };
		BattleEntryInfo.vsCPU = true;
		BattleEntryInfo.battleEntrySide = 1;
		BattleEntryInfo.localTurn = 7;
		BattleEntryInfo.turnHistories = new BattleEntryInfo.TurnHistory[ BattleEntryInfo.TURN_HISTORY_NUM ];
		BattleEntryInfo.turnHistories[ 1 ] = new BattleEntryInfo.TurnHistory { east_hp = new[] { 100, 90 }, playedActionLengh = 2 };
		BattleEntryInfo.dropData_vsCPU[ 1 ] = new[] { new BattleEntryInfo.DropData_vsCPU { partyID = 1, kome = 30 } };
		BattleEntryInfo.StoreToPlayerData();
		LocalSaveDataManager.Instance.Save();

		Restart();
		BattleEntryInfo.Clear( true );
		BattleEntryInfo.LoadFromPlayerData();
		Assert.True( BattleEntryInfo.isEntry );
		Assert.True( BattleEntryInfo.vsCPU );
		Assert.Equal( 900, BattleEntryInfo.regulation.battle_id );
		Assert.Equal( 1, BattleEntryInfo.battleEntrySide );
		Assert.Equal( 7, BattleEntryInfo.localTurn );
		Assert.Equal( 90, BattleEntryInfo.turnHistories[ 1 ].east_hp[ 1 ] );
		Assert.Equal( 2, BattleEntryInfo.turnHistories[ 1 ].playedActionLengh );
		Assert.Equal( 30, BattleEntryInfo.dropData_vsCPU[ 1 ][ 0 ].kome );
		Assert.Equal( 0, BattleEntryInfo.playBGMnumber );
		PlayerDataManager player = UserDataManager.Instance.GetPlayerDataManager();
		Assert.Equal( 5, player.battleRegulation.id );
		Assert.Equal( 2, player.battleEntrySide );
		Assert.Equal( 3, player.localTurn );

		// the battle over: Clear and store, and after a restart there is no entry
		BattleEntryInfo.Clear( true );
		Assert.False( BattleEntryInfo.isEntry );
		BattleEntryInfo.StoreToPlayerData();
		LocalSaveDataManager.Instance.Save();
		Restart();
		BattleEntryInfo.LoadFromPlayerData();
		Assert.False( BattleEntryInfo.isEntry );
		Assert.False( BattleEntryInfo.vsCPU );
		Assert.Equal( 0, BattleEntryInfo.regulation.battle_id );
		BattleEntryInfo.Clear( true );
	}
}
