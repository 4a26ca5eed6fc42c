using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game for a test as the start does, with its own save folder and a seeded Random,
/// and plays it through the start's commands.
/// </summary>
static class Game
{
	public static string Start(string first, int seed = 1)
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "bubble-tests", Guid.NewGuid().ToString());
		Debug.console = TextWriter.Null;
		GameManager.dataSave = null;
		GameManager.gameplayCount = 0;
		Time.timeScale = 1;
		UnityEngine.Random.InitState(seed);
		SceneManager.sceneBuilder = SceneBuilder.Build;
		string status = Program.Run(first);
		if (TutorialManager.instance != null) {
			while (TutorialManager.instance.gameObject.activeSelf) {
				status = Program.Run("tap 0 0");
			}
		}
		return status;
	}

	public static string Do(string command)
	{
		return Program.Run(command);
	}

	public static LevelControl Level { get { return LevelControl.instance; } }

	public static GameplayControl Field { get { return GameplayControl.instance; } }

	public static Ball At(int x, int y)
	{
		return GameplayControl.instance.listAllBalls[y][x];
	}
}
