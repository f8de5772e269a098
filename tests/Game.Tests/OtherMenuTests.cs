using UnityEngine;
using Xunit;

/// <summary>
/// The castle's "other" menu: a serial code entered from its button, on the server stand-in.
/// </summary>
public class OtherMenuTests
{
	static OtherTopListController s_List;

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
