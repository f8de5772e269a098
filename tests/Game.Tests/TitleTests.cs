using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The title's sign-up and the tutorial's saved progress, run through the game's own states on the
/// engine stand-in. The sign-up runs from the start (GameMaster) and talks to the server stand-in
/// (stubs/GameServer), started here on a free port in a background thread.
/// </summary>
public class TitleTests
{
	internal static T Make<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	internal static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// TitleMainManager and TutorialMainManager keep their state private.
	static readonly FieldInfo TitleState = typeof(TitleMainManager).GetField("m_State", BindingFlags.Instance | BindingFlags.NonPublic);
	static readonly FieldInfo TutorialState = typeof(TutorialMainManager).GetField("m_State", BindingFlags.Instance | BindingFlags.NonPublic);

	internal static void Forget(Type singleton, string field)
	{
		singleton.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}

	internal static void NewSaveData()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "TitleTests_" + Guid.NewGuid().ToString("N")));
		SystemDataManager.Create();
		UserDataManager.Create();
		LocalSaveDataManager.Create();
	}

	// A window of the scene: its open and close tween (group 90) calls OnTweenEnd when done.
	internal static T MakeWindow<T>(string name) where T : CommonWindowController
	{
		T window = Make<T>(name);
		TweenScale tween = window.gameObject.AddComponent<TweenScale>();
		tween.to = Vector3.one;
		tween.duration = 0.1f;
		tween.tweenGroup = 90;
		tween.eventReceiver = window.gameObject;
		tween.callWhenFinished = "OnTweenEnd";
		tween.enabled = false;
		return window;
	}

	[Fact]
	public void NameOfTwoLettersEnablesDecideAndOneLetterDoesNot()
	{
		PlayerLoop.Reset();
		TitleNameInputWindow window = MakeWindow<TitleNameInputWindow>("NameInputWindow");
		window.m_LabelInput = Child(window.gameObject, "Input").AddComponent<UIInput>();
		// An NGUI button is enabled through its collider, as in the scene.
		GameObject decide = Child(window.gameObject, "ButtonDecide");
		decide.AddComponent<BoxCollider>();
		window.m_ButtonDecide = decide.AddComponent<UIButton>();
		PlayerLoop.RunFrame();

		window.SetDefaultText("A");
		window.Open();
		PlayerLoop.RunFrames(3);
		Assert.False(window.m_ButtonDecide.isEnabled);

		window.m_LabelInput.text = "AB";
		PlayerLoop.RunFrame();
		Assert.True(window.m_ButtonDecide.isEnabled);

		window.m_LabelInput.text = "B";
		PlayerLoop.RunFrame();
		Assert.False(window.m_ButtonDecide.isEnabled);
	}

	[Fact]
	public void NewPlayerSignsUpAtTheServerStandIn()
	{
		PlayerLoop.Reset();
		GameServerStub.Store store = new GameServerStub.Store();
		int port = StartServer(store);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/api/");
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "TitleTests_" + Guid.NewGuid().ToString("N")));
		Version.IsApplying = false;
		Version.IsOutdated = false;
		// A new process: the common systems and the player login an earlier test left are not there.
		Forget(typeof(clsCommonSystem), "mInstance");
		GlobalData.GetInstance().playerLogin = null;

		TitleMainManager title = null;
		GameObject buttonNew = null, buttonMale = null, buttonAgree = null;
		Action<string, bool> build = TitleScenes(t =>
		{
			title = t;
			buttonAgree = Child(title.m_AgreementObject, "ButtonAgree");
			buttonNew = Child(title.m_TitleDispController.m_FirstSelectObject, "ButtonNew");
			title.m_SexSelectWindow = MakeWindow<TitleSexSelectWindow>("SexSelectWindow");
			buttonMale = Child(title.m_SexSelectWindow.gameObject, "ButtonMale");
		});
		PlayerLoop.LevelLoading += build;
		try
		{
			UnityPlayerProgram.Open();
			// The version check goes on by itself, past the device token and the caution, to the agreement.
			for (int i = 0; i < 1000 && (title == null || !TitleMainManager.eState.eAgreement.Equals(TitleState.GetValue(title))); i++)
			{
				PlayerLoop.RunFrame();
				Thread.Sleep(5);
			}
			Assert.Equal(0, PlayerLoop.ExceptionCount);
			Assert.Equal(TitleMainManager.eState.eAgreement, TitleState.GetValue(title));
			title.SendMessage("OnClickAgreementButton", buttonAgree);

			// The first master-data load, then new game or transfer.
			for (int i = 0; i < 100 && !buttonNew.activeInHierarchy; i++)
			{
				PlayerLoop.RunFrame();
			}
			Assert.Equal(TitleMainManager.eState.eTransferSelect, TitleState.GetValue(title));
			title.m_TitleDispController.SendMessage("OnClickButton", buttonNew);
			for (int i = 0; i < 60 && title.m_SexSelectWindow.GetWindowState() != CommonWindowController.eWindowState.eOpen; i++)
			{
				PlayerLoop.RunFrame();
			}
			title.m_SexSelectWindow.SendMessage("OnClickButton", buttonMale);

			// The sign-up and login replies come over HTTP in real time; then the title leaves for the castle.
			RunUntilTheCastle();
		}
		finally
		{
			PlayerLoop.LevelLoading -= build;
		}
		Assert.Equal(0, PlayerLoop.ExceptionCount);
		Assert.Equal(clsGameMaster.eGameMasterMode.Castle, clsGameMaster.GetMasterMode());
		Assert.Contains("CastleMaster", PlayerLoop.LevelsLoaded);
		Assert.Equal((int)GameServer.eGender.Male, UserDataManager.Instance.GetPlayerDataManager().gender);
		// The castle's first mission check (CastleMainManager's RegularJudge) runs on the list the title made at login.
		UserDataManager.Instance.GetMissionManager().RegularJudge();
		Assert.Equal(MissionManager.eSuccessState.eStarted, UserDataManager.Instance.GetMissionManager().GetSuccessState(MissionParam.eID.eMission_00002));

		// The server stand-in keeps the player the title signed up.
		lock (store)
		{
			string session;
			JsonObject login = store.Handle("player/login", new JsonObject { ["uuid"] = SystemDataManager.Instance.uuid }, null, out session);
			Assert.Equal(SystemDataManager.Instance.playerID, (int)login["playerId"]);
			JsonNode player = store.Handle("player/get", new JsonObject(), session, out session)["player"];
			Assert.Equal((int)GameServer.eGender.Male, (int)player["gender"]);
		}
	}

	[Fact]
	public void ReturningPlayerWithALaterPartyChosenLogsIn()
	{
		PlayerLoop.Reset();
		GameServerStub.Store store = new GameServerStub.Store();
		int port = StartServer(store);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/api/");
		Version.IsApplying = false;
		Version.IsOutdated = false;
		// A player signed up on an earlier run, whose save holds one party and the third party slot chosen.
		string uuid = Guid.NewGuid().ToString();
		string session;
		int playerId;
		lock (store)
		{
			playerId = (int)store.Handle("player/signup", new JsonObject { ["name"] = "城主", ["gender"] = (int)GameServer.eGender.Male, ["location"] = 13, ["uuid"] = uuid }, null, out session)["playerId"];
		}
		NewSaveData();
		SystemDataManager.Instance.uuid = uuid;
		SystemDataManager.Instance.playerID = playerId;
		UserDataManager.Instance.GetPlayerDataManager().unitDataArray = new CardData[1][];
		UserDataManager.Instance.GetPlayerDataManager().selectedUnitID = 2;
		LocalSaveDataManager.Instance.Save();
		Forget(typeof(clsCommonSystem), "mInstance");
		GlobalData.GetInstance().playerLogin = null;

		TitleMainManager title = null;
		GameObject tap = null;
		Action<string, bool> build = TitleScenes(t =>
		{
			title = t;
			tap = Child(title.m_TitleDispController.m_TapObject, "TouchSencer");
		});
		PlayerLoop.LevelLoading += build;
		try
		{
			UnityPlayerProgram.Open();
			// The version check and the caution lead a registered player to the title's tap.
			for (int i = 0; i < 1000 && (title == null || title.m_TitleDispController.GetDispState() != TitleDispController.eDispState.eTap); i++)
			{
				PlayerLoop.RunFrame();
				Thread.Sleep(5);
			}
			Assert.Equal(TitleMainManager.eState.eTitle, TitleState.GetValue(title));
			title.m_TitleDispController.SendMessage("OnClickButton", tap);

			// The master data, the login and the player's data over HTTP; then the title leaves for the castle.
			RunUntilTheCastle();
		}
		finally
		{
			PlayerLoop.LevelLoading -= build;
		}
		Assert.Equal(0, PlayerLoop.ExceptionCount);
		Assert.Equal(clsGameMaster.eGameMasterMode.Castle, clsGameMaster.GetMasterMode());
		// The chosen slot holds no party: the first party is chosen instead.
		Assert.Equal(0, UserDataManager.Instance.GetPlayerDataManager().selectedUnitID);
	}

	// Frames, while the server's replies come over HTTP in real time, until the title leaves for the castle.
	static void RunUntilTheCastle()
	{
		for (int i = 0; i < 2000 && clsGameMaster.GetMasterMode() != clsGameMaster.eGameMasterMode.Castle; i++)
		{
			PlayerLoop.RunFrame();
			Thread.Sleep(5);
		}
	}

	// The scenes the title loads, built when their load takes effect (no scene files exist); the title's manager
	// is handed to withTitle for the parts a test adds.
	static Action<string, bool> TitleScenes(Action<TitleMainManager> withTitle)
	{
		return (level, additive) =>
		{
			if (level == "CommonSet")
			{
				BuildCommonSet();
			}
			else if (level == "TitleMaster")
			{
				Make<TitleManager>("TitleManager");
			}
			else if (level == "AddTitle")
			{
				TitleMainManager title = Make<TitleMainManager>("TitleMainManager");
				title.gameObject.AddComponent<FirstAssetBundleManager>();
				title.m_CautionObject = Child(title.gameObject, "Caution");
				title.m_AgreementObject = Child(title.gameObject, "Agreement");
				title.m_TouchBlocker = Child(title.gameObject, "TouchBlocker");
				TitleDispController disp = Make<TitleDispController>("TitleDisp");
				disp.m_TapObject = Child(disp.gameObject, "Tap");
				disp.m_LoadingObject = Child(disp.gameObject, "Loading");
				disp.m_FirstSelectObject = Child(disp.gameObject, "FirstSelect");
				disp.m_ButtonTransfer = Child(disp.m_FirstSelectObject, "ButtonTransfer");
				disp.m_LabelVersion = Child(disp.gameObject, "LabelVersion").AddComponent<UILabel>();
				title.m_TitleDispController = disp;
				withTitle(title);
			}
		};
	}

	// The common scene's parts the title uses. BBwww, LobiAccess and LoadingIndicater keep their first
	// instance, which may be one an earlier test left behind.
	static void BuildCommonSet()
	{
		Forget(typeof(BBwww), "m_Instance");
		Make<BBwww>("BBwww");
		GameServer.ClearAllRequest();
		LobiAccess.mInstance = null;
		Make<LobiAccess>("LobiAccess");
		Make<SoundManager>("SoundManager");
		Make<ErrorWindow>("ErrorWindow");
		Make<ConfirmWindow>("ConfirmWindow");

		// CharaMessage's Awake reads its two panels: they are set while its object is inactive.
		GameObject chara = new GameObject("CharaMessage");
		chara.SetActive(false);
		chara.AddComponent<CharaMessage>().m_Panel = new[] { Child(chara, "Chara").AddComponent<UIPanel>(), Child(chara, "Window").AddComponent<UIPanel>() };
		chara.SetActive(true);

		Forget(typeof(LoadingIndicater), "mInstance");
		LoadingIndicater indicater = Make<LoadingIndicater>("LoadingIndicater");
		indicater.m_sprite = Child(indicater.gameObject, "Sprite").AddComponent<UISprite>();

		BlackBoard();
		LoadAnim();
	}

	// The common scene's blackboard: its three layers' panels, each faded by its tween.
	internal static void BlackBoard()
	{
		CommonBlackBoardController board = Make<CommonBlackBoardController>("BlackBoard");
		board.m_LowObject = Child(board.gameObject, "Low");
		board.m_HeightObject = Child(board.gameObject, "Height");
		board.m_FrontObject = Child(board.gameObject, "Front");
		foreach (GameObject go in new[] { board.m_LowObject, board.m_HeightObject, board.m_FrontObject })
		{
			go.AddComponent<UIPanel>();
			go.AddComponent<TweenAlpha>().enabled = false;
		}
	}

	// The common scene's load animation, whose clip runs past the point where FadeIn holds.
	internal static void LoadAnim()
	{
		LoadAnimManager loadAnim = Make<LoadAnimManager>("LoadAnim");
		loadAnim.m_AnimCamera = Child(loadAnim.gameObject, "AnimCamera");
		loadAnim.m_AnimCamera.AddComponent<Camera>();
		loadAnim.m_TouchBlocker = Child(loadAnim.gameObject, "TouchBlocker");
		loadAnim.m_Anim = Child(loadAnim.gameObject, "Anim").AddComponent<LoadAnimController>();
		AnimationClip clip = new AnimationClip();
		clip.length = 3.0f;
		Child(loadAnim.m_Anim.gameObject, "Model").AddComponent<Animation>().AddClip(clip, "00");
	}

	[Fact]
	public void TutorialProgressIsSavedAndReadBack()
	{
		PlayerLoop.Reset();
		NewSaveData();
		TutorialMainManager tutorial = Make<TutorialMainManager>("TutorialMainManager");
		Assert.Same(tutorial, TutorialMainManager.Instance);

		// The main tutorial, and the GPS tutorial in its own field.
		tutorial.startState = TutorialMainManager.eState.eLoad;
		TutorialState.SetValue(tutorial, TutorialMainManager.eState.eInputInfo_03_AskInviteID);
		tutorial.OnAppricationPauseProc(true);
		tutorial.startState = TutorialMainManager.eState.eGPS_01_Explanation;
		TutorialState.SetValue(tutorial, TutorialMainManager.eState.eGPS_031_Explanation);
		tutorial.OnAppricationPauseProc(true);

		// Read back from the save files into fresh user data.
		UserDataManager.Create();
		Assert.Equal(0, UserDataManager.Instance.GetPlayerDataManager().tutorialState);
		LocalSaveDataManager.Create();
		Assert.Equal((int)TutorialMainManager.eState.eInputInfo_03_AskInviteID, UserDataManager.Instance.GetPlayerDataManager().tutorialState);
		Assert.Equal(TutorialMainManager.eState.eGPS_031_Explanation, tutorial.GetPlayerDataState());
		tutorial.startState = TutorialMainManager.eState.eLoad;
		Assert.Equal(TutorialMainManager.eState.eInputInfo_03_AskInviteID, tutorial.GetPlayerDataState());
	}

	// The server stand-in on a free port.
	internal static int StartServer(GameServerStub.Store store)
	{
		int port = FreePort();
		StartServer(store, port);
		return port;
	}

	// A port nothing listens on: bound, then let go.
	internal static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	// The server stand-in on the given port, in a background thread; ready once the port listens. Nothing connects to
	// see that: a connection that reaches HttpListener while its Start is still setting up crashes the process.
	internal static void StartServer(GameServerStub.Store store, int port)
	{
		Thread thread = new Thread(() => GameServerStub.Program.Serve(port, store));
		thread.IsBackground = true;
		thread.Start();
		for (int i = 0; i < 100; i++)
		{
			Thread.Sleep(50);
			if (Array.Exists(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners(), listener => listener.Port == port))
			{
				return;
			}
		}
		throw new InvalidOperationException("server stand-in did not start");
	}
}
