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
}
