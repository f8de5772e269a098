using UnityEngine;
using Xunit;

/// <summary>
/// The castle's "other" menu: a serial code entered from its button, and the present box's list where its present
/// is claimed, on the server stand-in.
/// </summary>
public class OtherMenuTests
{
	static OtherTopListController s_List;
	static PresentTopListController s_Presents;

	/// <summary>
	/// The serial code's present in the box (as the serial code screen puts it there), and the present box's list
	/// opened on it, run each frame.
	/// </summary>
	static RDHTypes.PresentBox PresentBox()
	{
		s_Presents = null;
		TownTests.Stage( () => { if( s_Presents != null ) s_Presents.UpdateMain(); } );
		RDHPromotionEnter_Code entered = null;
		GameServer.Promotion.Enter_Code( rd => entered = (RDHPromotionEnter_Code)rd, GameServerStub.Store.SERIAL_CODE, GameServer.eRetry.DialogCancel );
		Assert.True( TownTests.RunUntil( () => entered != null ) );
		RDHTypes.PresentBox present = Assert.Single( entered.players_present_box_entries );
		GlobalData.GetInstance().presentList.Clear();
		GlobalData.GetInstance().presentList.Add( present );
		s_Presents = TownTests.Build<PresentTopListController>( "PresentTopList", c => c.m_ButtonArray = new[] { TownTests.Build<PresentTopCellController>( "Cell" ) }, 4 );
		s_Presents.Setup( CastleListManager.eState.ePresentTop );
		PlayerLoop.RunFrames( 2 );
		return present;
	}

	/// <summary>The present's cell, then the decide button of its window.</summary>
	static void Claim()
	{
		s_Presents.SendMessage( "OnClickButton", s_Presents.m_ButtonArray[ 0 ].gameObject );
		Assert.True( TownTests.RunUntil( () => TownTests.IsOpen( s_Presents.m_InfoWindow ) ) );
		s_Presents.m_InfoWindow.SendMessage( "OnClickButton", TitleTests.Child( s_Presents.m_InfoWindow.gameObject, "ButtonDecide" ) );
		PlayerLoop.RunFrame();
	}

	[Fact]
	public void PresentIsClaimedWithTheListWaitingForTheServer()
	{
		RDHTypes.PresentBox present = PresentBox();
		Claim();

		// while the claim is at the server the list stays blocked, and its reply shows the result
		Assert.True( GameServer.CheckHasRequest( GameServer.eWWWReqID.Present_BoxTake ) );
		for( int i = 0; i < 1000 && GameServer.CheckHasRequest( GameServer.eWWWReqID.Present_BoxTake ); i++ )
		{
			Assert.False( s_Presents.IsReturnTitleEnable() );
			Assert.True( s_Presents.m_TouchBlocker.activeSelf );
			PlayerLoop.RunFrame();
			System.Threading.Thread.Sleep( 2 );
		}
		Assert.True( TownTests.RunUntil( () => TownTests.IsOpen( s_Presents.m_ResultWindow ) ) );
		Assert.Equal( present.amount, UserDataManager.Instance.GetPlayerDataManager().ryo );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}

	[Fact]
	public void PresentAlreadyTakenEndsItsClaimWithTheLoadingIndicatorHidden()
	{
		RDHTypes.PresentBox present = PresentBox();
		// taken meanwhile (as on another device): the list still shows it
		RDHBase taken = null;
		GameServer.Present_Box.Take( rd => taken = rd, present.id, GameServer.eRetry.None );
		Assert.True( TownTests.RunUntil( () => taken != null ) );
		Claim();

		// the server refuses the claim: its error is shown and, once closed, the list is back with the indicator hidden
		Assert.True( TownTests.RunUntil( () => TownTests.IsOpen( ErrorWindow.Instance ) ) );
		ErrorWindow.Instance.SendMessage( "OnClickButton" );
		Assert.True( TownTests.RunUntil( () => !GameServer.CheckHasRequest( GameServer.eWWWReqID.Present_BoxTake ) ) );
		Assert.True( s_Presents.IsReturnTitleEnable() );
		Assert.True( TownTests.RunUntil( () => !LoadingIndicater.Instance.IsHide() ) );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}

	[Fact]
	public void SerialCodeIsEnteredFromItsButtonAndItsPresentShown()
	{
		// the list manager runs the open list each frame
		TownTests.Stage( () => s_List.UpdateMain() );
		s_List = TitleTests.Make<OtherTopListController>( "OtherTopList" );
		OtherSerialCodeController serial = TownTests.Fill( TitleTests.Make<OtherSerialCodeController>( "SerialCode" ) );
		s_List.m_SerialCodeController = serial;
		serial.m_InputWindow.m_DecideButton.gameObject.AddComponent<BoxCollider>();
		GlobalData.GetInstance().presentList.Clear();
		PlayerLoop.RunFrames( 2 );

		s_List.SendMessage( "OnClickButton", TitleTests.Child( s_List.gameObject, "Button7" ) );
		Assert.True( TownTests.RunUntil( () => TownTests.IsOpen( serial.m_InputWindow ) ) );
		serial.m_InputWindow.m_Input.text = GameServerStub.Store.SERIAL_CODE;
		PlayerLoop.RunFrame();
		Assert.True( serial.m_InputWindow.m_DecideButton.isEnabled );
		serial.m_InputWindow.SendMessage( "OnClickButton", TitleTests.Child( serial.m_InputWindow.gameObject, "ButtonConfirm" ) );

		// the code's present is put in the box and shown; confirming it ends the entry
		Assert.True( TownTests.RunUntil( () => TownTests.IsOpen( serial.m_RewardWindow ) ) );
		RDHTypes.PresentBox present = Assert.Single( GlobalData.GetInstance().presentList );
		Assert.Equal( present.title, serial.m_RewardWindow.m_LabelTitle.text );
		serial.m_RewardWindow.SendMessage( "OnClickButton", TitleTests.Child( serial.m_RewardWindow.gameObject, "ButtonConfirm" ) );
		Assert.True( TownTests.RunUntil( () => serial.GetState() == OtherSerialCodeController.eState.eIdle ) );
		Assert.Equal( CommonWindowController.eWindowState.eClose, serial.m_RewardWindow.GetWindowState() );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}

	[Fact]
	public void WrongSerialCodeEndsTheEntryWithTheLoadingIndicatorHidden()
	{
		TownTests.Stage( () => s_List.UpdateMain() );
		s_List = TitleTests.Make<OtherTopListController>( "OtherTopList" );
		OtherSerialCodeController serial = TownTests.Fill( TitleTests.Make<OtherSerialCodeController>( "SerialCode" ) );
		s_List.m_SerialCodeController = serial;
		serial.m_InputWindow.m_DecideButton.gameObject.AddComponent<BoxCollider>();
		// the character's message, which a server error closes
		TownTests.Build<CharaMessage>( "CharaMessage", c => c.m_Panel = System.Array.ConvertAll( new[] { "Chara", "Window" }, name => TitleTests.Child( c.gameObject, name ).AddComponent<UIPanel>() ) );
		PlayerLoop.RunFrames( 2 );

		s_List.SendMessage( "OnClickButton", TitleTests.Child( s_List.gameObject, "Button7" ) );
		Assert.True( TownTests.RunUntil( () => TownTests.IsOpen( serial.m_InputWindow ) ) );
		serial.m_InputWindow.m_Input.text = "STANDIN-99999999";
		PlayerLoop.RunFrame();
		serial.m_InputWindow.SendMessage( "OnClickButton", TitleTests.Child( serial.m_InputWindow.gameObject, "ButtonConfirm" ) );

		// the server refuses the code: its error is shown and, once closed, the entry ends with the loading indicator hidden
		Assert.True( TownTests.RunUntil( () => TownTests.IsOpen( ErrorWindow.Instance ) ) );
		ErrorWindow.Instance.SendMessage( "OnClickButton" );
		Assert.True( TownTests.RunUntil( () => serial.GetState() == OtherSerialCodeController.eState.eIdle ) );
		Assert.True( TownTests.RunUntil( () => !LoadingIndicater.Instance.IsHide() ) );
		Assert.Equal( 0, PlayerLoop.ExceptionCount );
	}
}
