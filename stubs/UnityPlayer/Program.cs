// Stand-in for the Unity player executable: it does what the player does at launch and no more. It opens the first
// scene, TitleMaster, whose root object carries GameMaster (no scene files exist, so the root object is built here),
// and runs frames: `--frames N`, or until Application.Quit.
using System;
using UnityEngine;

public static class UnityPlayerProgram
{
	public const string FirstScene = "TitleMaster";

	public static int Main(string[] args)
	{
		int frames = -1;
		for (int i = 0; i < args.Length - 1; i++)
		{
			if (args[i] == "--frames")
			{
				frames = int.Parse(args[i + 1]);
			}
		}
		Open();
		for (int i = 0; frames < 0 || i < frames; i++)
		{
			PlayerLoop.RunFrame();
			if (PlayerLoop.IsQuitting)
			{
				return 0;
			}
		}
		PlayerLoop.Quit();
		return 0;
	}

	// Loads the first scene and builds its root object when the load takes effect.
	public static void Open()
	{
		PlayerLoop.LevelLoading += (level, additive) =>
		{
			if (level == FirstScene && GameMaster.Instance == null)
			{
				new GameObject("GameMaster").AddComponent<GameMaster>();
			}
		};
		Application.LoadLevel(FirstScene);
	}
}
