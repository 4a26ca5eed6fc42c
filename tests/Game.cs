using System;
using System.Globalization;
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
		while (TutorialManager.instance != null && TutorialManager.instance.gameObject.activeSelf) {
			status = Program.Run("tap 0 0");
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

	/// <summary>Puts a ball of the type in the slot, as a level's bubble would stand there.</summary>
	public static Ball Put(int x, int y, BallSpriteDefine.BallSpriteType type)
	{
		Ball ball = At(x, y);
		ball.type = type;
		if (!Field.listEnabledBalls.Contains(ball)) {
			Field.listEnabledBalls.Add(ball);
		}
		return ball;
	}

	/// <summary>Loads a shot of the given type, shoots it at the slot's place and lets the seconds pass.</summary>
	public static void ShootAt(int x, int y, BallSpriteDefine.BallSpriteType type, float seconds = 3f)
	{
		Field.currentBulletBall.type = type;
		Vector3 p = At(x, y).transform.position;
		Do(string.Format(CultureInfo.InvariantCulture, "aim {0} {1}", p.x, p.y));
		Input.SetMouseButton(false);
		Engine.Run(seconds);
	}
}
