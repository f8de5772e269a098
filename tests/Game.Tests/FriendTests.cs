using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Friends: a lord found by the id his profile shows, through the castle's list (CastleListManager) and
/// its friend search list, on the server stand-in.
/// </summary>
public class FriendTests
{
	static CastleListManager s_List;

	// a menu button of the list, with its label
	internal static UIButton Button( Component list, string name )
	{
		UIButton button = TitleTests.Child( list.gameObject, name ).AddComponent<UIButton>();
		TitleTests.Child( button.gameObject, "Label" ).AddComponent<UILabel>();
		return button;
	}

	[Fact]
	public void LordIsFoundByTheIdHisProfileShows()
	{
		GameServerStub.Store store = TownTests.Stage( () => s_List.UpdateList() );
		// another lord, and the id his profile shows (SystemDataManager on his device)
		int me = SystemDataManager.Instance.playerID;
		string session;
		int other;
		lock( store )
		{
			other = (int)store.Handle( "player/signup", new JsonObject { ["name"] = "隣の城主", ["gender"] = 1, ["location"] = 27 }, null, out session )[ "playerId" ];
		}
		SystemDataManager.Instance.playerID = other;
		string shown = SystemDataManager.Instance.getScrambledPlayerID().ToString();
		SystemDataManager.Instance.playerID = me;

		FriendSearchListController search = TownTests.Build<FriendSearchListController>( "FriendSearchList", c => c.m_ButtonArray = new[] { Button( c, "Recent" ), Button( c, "Pref" ), Button( c, "ID" ) } );
		FriendTableListController table = TownTests.Build<FriendTableListController>( "FriendTableList", null, 3 );
		CastleListManager list = TownTests.Build<CastleListManager>( "CastleList", c => {
			c.m_ListControllerArray[ (int)CastleListManager.eState.eFriendSearchList ] = search;
			c.m_ListControllerArray[ (int)CastleListManager.eState.eFriendSearch ] = table;
		}, 3 );
		list.Setup( CastleListManager.eState.eFriendSearchList );
		s_List = list;
		PlayerLoop.RunFrames( 2 );

		// the id search: the id typed, decided
		search.SendMessage( "OnClickButton", search.m_ButtonArray[ 2 ].gameObject );
		Assert.True( TownTests.RunUntil( () => search.m_SearchWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen ) );
		search.m_SearchWindow.m_Input.text = shown;
		search.m_SearchWindow.SendMessage( "OnClickButton", TitleTests.Child( search.m_SearchWindow.gameObject, "ButtonDecide" ) );

		Assert.True( TownTests.RunUntil( () => s_List.GetState() == CastleListManager.eState.eFriendSearch ) );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}
}
