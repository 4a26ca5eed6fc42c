// The start: does the host's part. It builds the scene that SceneManager.LoadScene names, runs
// frames, and plays from commands typed one a line, printing after each what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from a console. Main points SceneManager.sceneBuilder at SceneBuilder.Build,
/// loads the starting scene, then passes each input line to Run. The loop ends on quit, at end of
/// input, or when the engine's quitting event sets the static quit flag. Run splits a line into
/// words, and Command acts on them by faking mouse and key input through Input and advancing time
/// with Engine.Step and Engine.Run. Status then renders the scene, counters, open popups and board
/// as text. A bad number or missing word in a command comes back as a message with the help line.
/// </summary>
public static class Program
{
	const string Help = "commands: level N | home | shoot X Y | aim X Y | release | tap X Y | swap | slot N | press NAME | key NAME | wait SECONDS | board | help | quit";

	static bool quit;

	public static int Main(string[] args)
	{
		int seed;
		// Scans every --seed N pair and reseeds for each valid one, so the last valid seed wins; a
		// value that is not an int is skipped.
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--seed" && int.TryParse(args[i + 1], out seed)) {
				UnityEngine.Random.InitState(seed);
			}
		}
		SceneManager.sceneBuilder = SceneBuilder.Build;
		Application.quitting += () => quit = true;
		// A first argument that does not start with -- names the start: "home" or a level, so "7"
		// runs "level 7". With no arguments, or only options, the game opens at home.
		string start = args.Length > 0 && !args[0].StartsWith("--") ? args[0] : "home";
		Console.WriteLine(Run(start == "home" ? "home" : "level " + start));
		string line;
		// Stops on the quit flag or when input ends; blank lines are skipped and print nothing.
		while (!quit && (line = Console.ReadLine()) != null) {
			if (line.Trim() == "quit") {
				break;
			}
			if (line.Trim().Length > 0) {
				Console.WriteLine("> " + line.Trim());
				Console.WriteLine(Run(line));
			}
		}
		return 0;
	}

	/// <summary>Carries out one command and returns what the player sees after it.</summary>
	public static string Run(string line)
	{
		// Splitting on spaces and tabs with empty entries removed lets extra whitespace between
		// words pass.
		string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		try {
			string message = Command(words);
			return (message == null ? "" : message + "\n") + Status();
		} catch (FormatException) {
			return "bad numbers in: " + line.Trim() + "\n" + Help;
		} catch (IndexOutOfRangeException) {
			return "missing a value in: " + line.Trim() + "\n" + Help;
		}
	}

	static string Command(string[] w)
	{
		// An empty word list falls to the default case and prints the help line.
		switch (w.Length == 0 ? "" : w[0]) {
			case "level":
				int level = int.Parse(w[1]);
				// Game data is loaded on first use, because the level lookup below reads dataDic.
				if (GameManager.dataDic == null) {
					new LoadGameData();
				}
				if (!GameManager.dataDic.ContainsKey(level)) {
					return "there is no level " + level;
				}
				GameManager.curretnLevel = level;
				GameManager.gameMode = GameManager.GameModeType.STORY;
				SceneManager.LoadScene("scn_play");
				// Half a second of frames after loading lets the new scene start up before Status
				// reads it.
				Engine.Run(0.5f);
				return null;
			case "home":
				SceneManager.LoadScene("scn_home");
				Engine.Run(0.5f);
				return null;
			case "shoot":
				// The aim-line text from Aim is dropped, so shoot reports only the status after
				// the ball has flown.
				Aim(w);
				return Release();
			case "aim":
				return Aim(w);
			case "release":
				return Release();
			case "tap":
				// Coordinates are in world units; Point turns them into a screen position.
				Tap(new Vector3(Number(w[1]), Number(w[2]), 0));
				return null;
			case "swap":
				if (GameplayControl.instance == null || GameplayControl.instance.changeBallButton == null) {
					return "there is no change-ball button here";
				}
				// Taps the button's own world position, so the tap lands wherever the scene placed
				// it.
				Tap(GameplayControl.instance.changeBallButton.transform.position);
				return null;
			case "slot":
				// Matches the slot1 to slot5 buttons by name, so "slot 2" presses slot2.
				return PressButton("slot" + int.Parse(w[1]));
			case "press":
				return PressButton(w[1]);
			case "key":
				KeyCode key;
				// Names match case-insensitively, so "key escape" gives KeyCode.Escape.
				if (!Enum.TryParse(w[1], true, out key)) {
					return "no key " + w[1];
				}
				// The key is held for exactly one frame, then released, and then 0.6 seconds run.
				Input.SetKey(key, true);
				Engine.Step();
				Input.SetKey(key, false);
				Engine.Run(0.6f);
				return null;
			case "wait":
				Engine.Run(Number(w[1]));
				return null;
			case "board":
				return null;
			case "help":
				return Help;
			default:
				return "unknown command: " + string.Join(" ", w) + "\n" + Help;
		}
	}

	static float Number(string text)
	{
		// Invariant culture makes "1.5" parse the same way under every locale.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static void Point(Vector3 world)
	{
		// Without a main camera the mouse stays where it was, so the press lands at the previous
		// position.
		if (Camera.main != null) {
			Input.MoveMouse(Camera.main.WorldToScreenPoint(world));
		}
	}

	static string Aim(string[] w)
	{
		// The button stays down after Aim returns, until Release or a later command lets it go.
		// Two frames pass before the DirectDot-tagged objects are read; each dot is reported as
		// its position and ball code.
		Point(new Vector3(Number(w[1]), Number(w[2]), 0));
		Input.SetMouseButton(true);
		Engine.Step();
		Engine.Step();
		List<string> dots = new List<string>();
		foreach (GameObject dot in GameObject.FindGameObjectsWithTag("DirectDot")) {
			dots.Add(dot.transform.position.ToString() + " " + Code(dot.GetComponent<DirectDot>().type));
		}
		return dots.Count == 0 ? "no aim line" : "aim line: " + string.Join(" ", dots);
	}

	static string Release()
	{
		// One frame registers the release, then three seconds let the shot fly and the board
		// settle before Status runs.
		Input.SetMouseButton(false);
		Engine.Step();
		Engine.Run(3f);
		return null;
	}

	static void Tap(Vector3 world)
	{
		Point(world);
		Input.SetMouseButton(true);
		Engine.Step();
		Input.SetMouseButton(false);
		Engine.Step();
		Engine.Run(0.5f);
	}

	static string PressButton(string name)
	{
		GameObject go = GameObject.Find(name);
		Button button = go == null ? null : go.GetComponent<Button>();
		if (button == null) {
			return "no button " + name + " on screen";
		}
		EventSystem.current.SetSelectedGameObject(go);
		button.onClick.Invoke();
		// Long enough for a fade to end and the next scene to start.
		Engine.Run(0.6f);
		return null;
	}

	static string Code(BallSpriteDefine.BallSpriteType type)
	{
		// b_0 prints as a dot; any other type prints its name without the b_ prefix.
		return type == BallSpriteDefine.BallSpriteType.b_0 ? "." : type.ToString().Replace("b_", "");
	}

	/// <summary>The scene, the level's counters, the open popups and the board.</summary>
	public static string Status()
	{
		StringBuilder s = new StringBuilder();
		string scene = SceneManager.GetActiveScene().name;
		s.Append("scene " + scene);
		if (scene != "scn_play" && scene != "scn_home") {
			s.Append(" (not in this build: type level N or home)");
		}
		if (Time.timeScale == 0) {
			s.Append(" | paused");
		}
		if (scene == "scn_play" && LevelControl.instance != null) {
			LevelControl level = LevelControl.instance;
			// Math.Max shows a negative star count as 0.
			s.Append(" | level " + GameManager.curretnLevel + " | score " + level.score + " | stars " + Math.Max(level.star, 0)
				+ " | shots " + level.numBall + " | babies " + level.targetValue + "/" + level.targetNeed
				+ " | coins " + GameManager.dataSave.coin + " | gems " + GameManager.dataSave.gem);
		}
		s.AppendLine();
		List<string> open = new List<string>();
		foreach (KeyValuePair<string, GameObject> popup in SceneBuilder.popups) {
			// Only popups active in the hierarchy count, so a popup inside an inactive parent is
			// not listed.
			if (popup.Value != null && popup.Value.activeInHierarchy) {
				open.Add(popup.Key);
			}
		}
		s.AppendLine("popups: " + (open.Count == 0 ? "none" : string.Join(", ", open)));
		GameplayControl gameplay = GameplayControl.instance;
		if (scene == "scn_play" && gameplay != null && gameplay.listAllBalls.Count > 0) {
			s.AppendLine("shot " + (gameplay.currentBulletBall == null ? "-" : Code(gameplay.currentBulletBall.type))
				+ " | next " + Code(gameplay.nextBulletBallscr.type) + " | then " + Code(gameplay.nextOfNextBulletBallScr.type)
				+ " | power-ups " + Slots());
			for (int i = 0; i < gameplay.listAllBalls.Count; i++) {
				// Odd rows start two spaces in, half of a four-character cell, to show their
				// offset from the rows around them.
				StringBuilder row = new StringBuilder(i % 2 == 1 ? "  " : "");
				foreach (Ball ball in gameplay.listAllBalls[i]) {
					if (ball != null) {
						// Null entries are skipped, so cells after a gap shift left. A * marks
						// flag "1" and an s marks haveSpdr.
						row.Append((Code(ball.type) + (ball.flag == "1" ? "*" : "") + (ball.haveSpdr ? "s" : "")).PadRight(4));
					}
				}
				// The row's height is taken from its first entry.
				float y = gameplay.listAllBalls[i][0].transform.position.y;
				s.AppendLine("row " + i.ToString().PadLeft(2) + " y=" + y.ToString("F2", CultureInfo.InvariantCulture).PadLeft(5) + ": " + row.ToString().TrimEnd());
			}
		}
		// TrimEnd drops the newline after the last line.
		return s.ToString().TrimEnd();
	}

	static string Slots()
	{
		List<string> slots = new List<string>();
		// Lists only active slots that hold an item, numbered from 1 to match the slot command.
		// Substring(2) drops the first two characters of the item type's name.
		for (int i = 0; i < LevelControl.instance.ingamePowerUpList.Count; i++) {
			IngamePowerUp slot = LevelControl.instance.ingamePowerUpList[i];
			if (slot.gameObject.activeSelf && slot.item != null) {
				slots.Add((i + 1) + ":" + slot.item.type.ToString().Substring(2) + " x" + slot.qualtity);
			}
		}
		return string.Join(" ", slots);
	}
}
