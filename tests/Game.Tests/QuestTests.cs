using UnityEngine;
using Xunit;

/// <summary>
/// Missions: the reward of a started mission, shown from its detail through the quest list
/// (QuestTopListController) and the castle's character window, on the shipped master data.
/// </summary>
public class QuestTests
{
	static QuestTopListController s_Quest;

	[Fact]
	public void StartedMissionsRewardShowsFromItsDetail()
	{
		// the castle list runs the open list each frame
		s_Quest = null;
		TownTests.Stage( () => { if( s_Quest != null ) s_Quest.UpdateMain(); } );
		CastleCharaWindowController chara = TownTests.CharaWindow();
		QuestTopListController quest = TownTests.Build<QuestTopListController>( "QuestTopList", c => {
			c.m_CharaWindow = chara;
			c.m_ButtonArray = new[] { TownTests.Build<QuestTopCellController>( "Cell0" ), TownTests.Build<QuestTopCellController>( "Cell1" ) };
		}, 3 );
		PlayerLoop.RunFrames( 2 );
		quest.Setup( CastleListManager.eState.eQuestTop );
		s_Quest = quest;
		PlayerLoop.RunFrames( 2 );

		// the likes mission (MissionParam 2) is offered to a new player; its row opens its detail
		const MissionParam.eID LIKES = MissionParam.eID.eMission_00002;
		Assert.Equal( MissionManager.eSuccessState.eStarted, UserDataManager.Instance.GetMissionManager().GetSuccessState( LIKES ) );
		QuestTopCellController row = System.Array.Find( quest.m_ButtonArray, c => c.gameObject.activeSelf && c.m_LabelTitle.text == MissionParam.Get( LIKES ).m_Name );
		quest.SendMessage( "OnClickButton", row.gameObject );
		Assert.True( TownTests.RunUntil( () => quest.m_DetailWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen ) );

		// its reward button: the detail closes and the character window shows the reward
		quest.m_DetailWindow.SendMessage( "OnClickRewardButton" );
		Assert.True( TownTests.RunUntil( () => chara.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen ) );
		Assert.Equal( QuestTopListController.eState.eDetail, quest.state );
		Assert.Equal( "+" + MissionParam.Get( LIKES ).m_RewardZeni, chara.m_LabelMissionRyoAddNum.text );
		Assert.True( chara.m_MissionDetailObject.activeSelf );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}

	/// <summary>
	/// The app sent to the background and back, which reaches the start's GameMaster (put on an object here, as the start
	/// does, and taken away before it runs a frame): what the game logged meanwhile, its local notices among it.
	/// </summary>
	internal static string Background()
	{
		GameMaster master = TitleTests.Make<GameMaster>( "GameMaster" );
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetOut( log );
		PlayerLoop.Pause( true );
		System.Console.SetOut( console );
		PlayerLoop.Pause( false );
		Object.DestroyImmediate( master.gameObject );
		return log.ToString();
	}

	static BattleUnitSelectManager s_Select;

	[Fact]
	public void SearchStartsFromTheDeckChoiceWithItsDeck()
	{
		// the castle runs the deck choice each frame; the common systems made as the start makes them
		s_Select = null;
		clsCommonSystem.CreateInstance();
		TownTests.Stage( () => { if( s_Select != null ) s_Select.UpdateMain(); } );
		TownTests.AssetLoaders();
		CastleCharaWindowController chara = TownTests.CharaWindow();
		// the scroll's fade, roll and text tweens
		ScrollDirectionController scroll = TownTests.Build<ScrollDirectionController>( "ScrollDirection" );
		TownTests.Tween( scroll.gameObject, 40, scroll.gameObject, "OnFadeTweenEnd" );
		TownTests.Tween( scroll.gameObject, 41, scroll.gameObject, "OnRollTweenEnd" );
		TownTests.Tween( scroll.gameObject, 43, scroll.gameObject, "OnTextTweenEnd" );

		// the search chosen on the search list (SearchTableManager), and the first deck, chosen before
		const SearchParam.eID SEARCH = SearchParam.eID.eSearch_00024;
		SearchManager searches = UserDataManager.Instance.GetSearchManager();
		searches.CreateSearchDataList();
		searches.SetSelectedData( searches.GetData( SEARCH ) );
		UserDataManager.Instance.GetPlayerDataManager().selectedUnitIDArray = new[] { 0 };
		// no battle entry: the castle's reset on its way back to the main (clsCastleManage)
		GlobalData.GetInstance().tempBattleEntryInfo = new GlobalData.TempBattleEntryInfo();
		GlobalData.GetInstance().tempBattleEntryInfo.regulation = new RDHTypes.BattleRegulation();

		BattleUnitSelectManager select = TownTests.Build<BattleUnitSelectManager>( "BattleUnitSelect", c => c.m_List = TownTests.Build<BattleUnitSelectListController>( "List",
			l => l.m_ButtonArray = System.Array.ConvertAll( new int[ 8 ], i => TownTests.Build<BattleUnitSelectCommanderDispController>( "Deck", d => d.gameObject.AddComponent<BoxCollider>() ) ) ), 3 );
		PlayerLoop.RunFrames( 2 );
		select.Setup();
		s_Select = select;
		// the deck's portrait loads, then the list is set up and the loading indicator hidden
		Assert.True( TownTests.RunUntil( () => !LoadingIndicater.Instance.IsHide() ) );

		select.SendMessage( "OnClickSearchButton" );
		Assert.True( TownTests.RunUntil( () => chara.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen ) );
		chara.OnClickLeftButton();
		Assert.True( TownTests.RunUntil( () => searches.IsSearching( 0 ) ) );
		Assert.Equal( SearchData.State.Started, searches.GetData( SEARCH ).eState );
		// in the background, the notice of the party's return (the stand-in's search meets no battle)
		Assert.Contains( " : 捜索の部隊が帰還しました", Background() );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}
}
