using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Requests sent as the screens send them, GameServer.X.Y(callback, ...), with the game started as the player
/// program starts it: GameMaster's LateUpdate runs GameServer.Update each frame, and BBwww posts to the address
/// that GAME_SERVER_URL names (the server stand-in of stubs/GameServer, run here on a background thread).
/// </summary>
public class ServerTests
{
	static T Make<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// A window of the scene: its open and close tween (group 90) calls OnTweenEnd when done.
	static T MakeWindow<T>(string name) where T : CommonWindowController
	{
		T window = Make<T>(name);
		TweenScale tween = window.gameObject.AddComponent<TweenScale>();
		tween.from = Vector3.zero;
		tween.to = Vector3.one;
		tween.duration = 0.1f;
		tween.tweenGroup = 90;
		tween.eventReceiver = window.gameObject;
		tween.callWhenFinished = "OnTweenEnd";
		tween.enabled = false;
		return window;
	}

	/// <summary>
	/// Starts the game pointed at serverUrl, and builds the common scene's parts that the requests use (no scene
	/// file brings them): BBwww, the loading indicator and the error and confirm windows.
	/// </summary>
	static ConfirmWindow StartGame(string serverUrl)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "ServerTests_" + Guid.NewGuid().ToString("N")));
		UnityPlayerProgram.Open();
		PlayerLoop.RunFrames(2);
		Assert.NotNull(GameMaster.Instance);

		Make<BBwww>("BBwww");
		LoadingIndicater indicater = Make<LoadingIndicater>("LoadingIndicater");
		indicater.m_sprite = Child(indicater.gameObject, "Sprite").AddComponent<UISprite>();
		ErrorWindow error = MakeWindow<ErrorWindow>("ErrorWindow");
		error.m_LabelText = Child(error.gameObject, "Text").AddComponent<UILabel>();
		error.m_TouchBlocker = Child(error.gameObject, "TouchBlocker");
		ConfirmWindow confirm = MakeWindow<ConfirmWindow>("ConfirmWindow");
		confirm.m_ButtonYes = Child(confirm.gameObject, "ButtonYes");
		confirm.m_ButtonNo = Child(confirm.gameObject, "ButtonNo");
		confirm.m_Text = Child(confirm.gameObject, "Text").AddComponent<UILabel>();
		confirm.m_LabelSubTitle = Child(confirm.gameObject, "SubTitle").AddComponent<UILabel>();
		confirm.m_YesText = Child(confirm.gameObject, "YesText").AddComponent<UILabel>();
		confirm.m_NoText = Child(confirm.gameObject, "NoText").AddComponent<UILabel>();
		confirm.m_TouchBlocker = Child(confirm.gameObject, "TouchBlocker");
		PlayerLoop.RunFrame();
		GameServer.ClearAllRequest();
		GameServer.ClearError();
		return confirm;
	}

	// Requests go over HTTP in real time.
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
	public void RequestsReachTheServerAndTheirCallbacksGetTheRepliesParsed()
	{
		PlayerLoop.Reset();
		int port = FreePort();
		StartServer(port);
		StartGame("http://127.0.0.1:" + port + "/api/");
		int exceptions = PlayerLoop.ExceptionCount;
		string uuid = Guid.NewGuid().ToString();
		string name = "試験\"城主";

		// Queued together, as a screen may: each is sent once the one before has been answered.
		RDHPlayerSignup signup = null;
		RDHPlayerLogin login = null;
		RDHPlayerGet get = null;
		GameServer.Player.Signup(rd => signup = (RDHPlayerSignup)rd, "token", name, 13, 2, uuid, "", "", "", (int)GameServer.eGender.Female);
		GameServer.Player.Login(rd => login = (RDHPlayerLogin)rd, uuid, "token", "", "");
		GameServer.Player.Get(rd => get = (RDHPlayerGet)rd, "0");
		RunUntil(() => get != null);

		Assert.Equal(GameServer.eResult.SUCCESS, signup.GetResult());
		Assert.NotEqual(0, signup.playerId);
		Assert.Equal(signup.playerId, login.playerId);
		// The session the login reply's header carried is what the next request went with.
		Assert.False(string.IsNullOrEmpty(login.sessionId));
		Assert.Equal(login.sessionId, BBwww.Instance.sessionID);
		Assert.False(get.IsErrorHappened());
		Assert.Equal(signup.playerId, get.player.id);
		Assert.Equal(name, get.player.name);
		Assert.Equal((int)GameServer.eGender.Female, get.player.gender);
		Assert.False(GameServer.IsHasRequest());
		Assert.Equal(exceptions, PlayerLoop.ExceptionCount);
	}

	[Fact]
	public void FailedRequestAsksToRetryAndYesSendsItAgain()
	{
		PlayerLoop.Reset();
		int port = FreePort();
		ConfirmWindow confirm = StartGame("http://127.0.0.1:" + port + "/api/");
		int exceptions = PlayerLoop.ExceptionCount;
		int calls = 0;
		RDHAppCheck_Version reply = null;
		GameServer.App.Check_Version(rd => { calls++; reply = (RDHAppCheck_Version)rd; }, "2.7.1", 2, GameServer.eRetry.DialogCancel);

		// Nothing listens on the port: the retry question opens, the callback waits and the request stays queued.
		RunUntil(() => confirm.GetWindowState() == CommonWindowController.eWindowState.eOpen);
		Assert.Equal(0, calls);
		Assert.EndsWith("リトライしますか？", confirm.m_Text.text);
		Assert.Equal("エラー", confirm.m_LabelSubTitle.text);
		Assert.True(GameServer.CheckHasRequest(GameServer.eWWWReqID.AppCheck_Version));

		// The server comes up; Yes sends the same request again.
		StartServer(port);
		confirm.SendMessage("OnClickButton", confirm.m_ButtonYes);
		RunUntil(() => calls > 0);
		Assert.Equal(1, calls);
		Assert.Equal(GameServer.eResult.SUCCESS, reply.GetResult());
		Assert.Equal(1, reply.abVer);
		Assert.False(GameServer.IsHasRequest());
		Assert.Equal(exceptions, PlayerLoop.ExceptionCount);
	}

	[Fact]
	public void FailedRequestAnsweredNoGivesTheCallbackTheError()
	{
		PlayerLoop.Reset();
		int port = FreePort();
		ConfirmWindow confirm = StartGame("http://127.0.0.1:" + port + "/api/");
		int exceptions = PlayerLoop.ExceptionCount;
		RDHBase reply = null;
		GameServer.App.Check_Version(rd => reply = rd, "2.7.1", 2, GameServer.eRetry.DialogCancel);
		RunUntil(() => confirm.GetWindowState() == CommonWindowController.eWindowState.eOpen);

		confirm.SendMessage("OnClickButton", confirm.m_ButtonNo);
		RunUntil(() => reply != null);
		Assert.True(reply.IsErrorHappened());
		Assert.Equal(GameServer.eResult.ERROR, reply.GetResult());
		Assert.False(GameServer.IsHasRequest());
		Assert.Equal(exceptions, PlayerLoop.ExceptionCount);
	}

	// ---- the server stand-in --------------------------------------------------------------------------------------

	// A port nothing listens on: bound, then let go.
	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	static void StartServer(int port)
	{
		Thread thread = new Thread(() => GameServerStub.Program.Serve(port, new GameServerStub.Store()));
		thread.IsBackground = true;
		thread.Start();
		using (HttpClient http = new HttpClient())
		{
			for (int i = 0; i < 100; i++)
			{
				try
				{
					http.PostAsync("http://127.0.0.1:" + port + "/api/app/check_version", new StringContent("{}", Encoding.UTF8)).Result.Dispose();
					return;
				}
				catch (AggregateException)
				{
					Thread.Sleep(50);
				}
			}
		}
		throw new InvalidOperationException("server stand-in did not start");
	}
}
