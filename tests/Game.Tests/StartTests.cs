using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The start as the player program runs it: TitleMaster's root object with GameMaster, then frames.</summary>
public class StartTests
{
	[Fact]
	public void StartCreatesTheCommonSystemsWaitsForTheTitleSceneAndKeepsWhatItSavedOnQuit()
	{
		string dir = Path.Combine(Path.GetTempPath(), "StartTests_" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		PlayerLoop.Reset();
		// A new process: the common systems another test created are not there yet.
		typeof(clsCommonSystem).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

		UnityPlayerProgram.Open();
		PlayerLoop.RunFrames(300);

		Assert.NotNull(GameMaster.Instance);
		Assert.NotNull(clsCommonSystem.Instance);
		Assert.NotNull(InputTouch.Instance);
		Assert.NotNull(Frame.Instance);
		Assert.NotNull(LocalSaveDataManager.Instance);
		// GlobalParam's values come from Resources/xlsDB/GlobalParam.
		Assert.Equal(99999999, GlobalParam.komeMax);
		Assert.Equal(999999999, GlobalParam.zeniMax);
		// The title mode has asked for its scenes and waits: no scene file brings its TitleManager.
		Assert.Equal(clsGameMaster.eGameMasterMode.Title, clsGameMaster.GetMasterMode());
		Assert.Contains("CommonSet", PlayerLoop.LevelsLoaded);
		Assert.False(clsGameMaster.McManage[(int)clsGameMaster.eGameMasterMode.Title].IsInitialized());
		Assert.Equal(0, PlayerLoop.ExceptionCount);

		// InputTouch, updated each frame: a tap whose finger drifts a pixel is still a tap, and two make a double tap.
		Vector2 tapped;
		for (int tap = 0; tap < 2; tap++)
		{
			Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(100, 100), phase = TouchPhase.Began });
			PlayerLoop.RunFrame();
			Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(101, 101), phase = TouchPhase.Ended });
			PlayerLoop.RunFrame();
			Assert.True(InputTouch.Instance.DetectTriggerOfSingleTouch(out tapped, 0));
		}
		Assert.True(InputTouch.Instance.IsTriggerOfDoubleTouch(0));
		Input.SetTouches();

		// A setting changed in this run is written on quit, and the next start reads it back.
		SystemDataManager.Instance.battleTalkOn = false;
		PlayerLoop.Quit();
		Assert.True(File.Exists(Path.Combine(dir, "SystemData.json")));
		SystemDataManager.Create();
		Assert.True(SystemDataManager.Instance.battleTalkOn);
		LocalSaveDataManager.Create();
		Assert.False(SystemDataManager.Instance.battleTalkOn);
		PlayerLoop.Reset();
	}
}
