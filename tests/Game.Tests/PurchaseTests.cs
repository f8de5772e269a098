using System;
using System.Collections;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// A ryo purchase as the ryo shop makes it (ShopRyoListControler: IABAccess.Instance.PurchaseProduct), with the game
/// started as the player program starts it and the server stand-in (stubs/GameServer) on a background thread.
/// </summary>
public class PurchaseTests
{
	static GameObject Child(Component parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 2000 && !done(); i++)
		{
			PlayerLoop.RunFrame();
			Thread.Sleep(5);
		}
		Assert.True(done());
	}

	[Fact]
	public void UnpaidPurchaseFailsUnreportedAndARefusedReceiptGivesNoRyoAndStaysInTheStore()
	{
		PlayerLoop.Reset();
		int port = TitleTests.StartServer(new GameServerStub.Store());
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/api/");
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "PurchaseTests_" + Guid.NewGuid().ToString("N")));
		UnityPlayerProgram.Open();
		PlayerLoop.RunFrames(2);
		new GameObject("BBwww").AddComponent<BBwww>();
		LoadingIndicater indicater = new GameObject("LoadingIndicater").AddComponent<LoadingIndicater>();
		indicater.m_sprite = Child(indicater, "Sprite").AddComponent<UISprite>();
		ErrorWindow error = TitleTests.MakeWindow<ErrorWindow>("ErrorWindow");
		error.m_LabelText = Child(error, "Text").AddComponent<UILabel>();
		error.m_TouchBlocker = Child(error, "TouchBlocker");
		TitleTests.MakeWindow<ConfirmWindow>("ConfirmWindow");
		TitleTests.MakeWindow<CharaMessage>("CharaMessage");
		PlayerLoop.RunFrame();
		GameServer.ClearAllRequest();
		GameServer.ClearError();
		int exceptions = PlayerLoop.ExceptionCount;
		PlayerDataManager player = UserDataManager.Instance.GetPlayerDataManager();
		player.ryo = 30;

		// (a) The store as it is: unpaid. Billing is unavailable, so nothing is reported and no ryo comes.
		IABAccess.Instance.PurchaseProduct("ryo_100", "payload");
		PlayerLoop.RunFrames(3);
		Assert.True(IABAccess.Instance.IsPurchaseNotSupported);
		Assert.False(GameServer.IsHasRequest());
		Assert.Equal(30, player.ryo);

		// (b) The store sells (set by this test only): the purchase is reported, the server refuses the receipt
		// (606, shown in the error window as DialogRetry asks), no ryo comes, and the purchase is not consumed:
		// the next checkPurchaseQuery (as the title makes it) finds it and reports it again.
		Prime31.GoogleIAB.TestPurchaseResponse = Prime31.GoogleIAB.RESPONSE_OK;
		try
		{
			IABAccess.Instance.PurchaseProduct("ryo_100", "payload");
			Assert.True(IABAccess.Instance.IsWaitingPurchase);
			Assert.True(GameServer.CheckHasRequest(GameServer.eWWWReqID.ShopPurchase_At_Google_Play));
			for (int report = 0; report < 2; report++)
			{
				RunUntil(() => error.GetWindowState() == CommonWindowController.eWindowState.eOpen);
				Assert.Contains("606", error.m_LabelText.text);
				Assert.True(IABAccess.Instance.IsWaitingPurchase);
				error.SendMessage("OnClickButton");
				RunUntil(() => !IABAccess.Instance.IsWaitingPurchase);
				Assert.True(IABAccess.Instance.IsPurchaseFailed);
				Assert.Equal(30, player.ryo);
				if (report == 0)
				{
					IABAccess.Instance.checkPurchaseQuery(new ArrayList { "ryo_100" });
					Assert.True(GameServer.CheckHasRequest(GameServer.eWWWReqID.ShopPurchase_At_Google_Play));
				}
			}
			Assert.False(GameServer.IsHasRequest());
			Assert.Equal(exceptions, PlayerLoop.ExceptionCount);
		}
		finally
		{
			Prime31.GoogleIAB.TestPurchaseResponse = Prime31.GoogleIAB.RESPONSE_BILLING_UNAVAILABLE;
		}
	}
}
