using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// What lasts across scenes: the game's data, the level being played and how, and the player's
/// saved progress, written to and read from Application.persistentDataPath.
/// </summary>
public static class GameManager {

	public enum GameModeType {
		NORMAL,
		STORY,
		ENDLESS
	}

	public static Dictionary<int, LevelDataModule> dataDic;
	public static Dictionary<int, ItemModule> itemsDic;
	public static List<PuzzlePiecePrizeItem> puzzlePiecePrizeList;
	public static DataSave dataSave;
	public static int curretnLevel = 1;
	public static GameModeType gameMode = GameModeType.STORY;
	/// <summary>
	/// Levels started since the game started; the rate prompt counts on it.
	/// </summary>
	public static int gameplayCount;
	public static List<int> listPowerUpAddToGameplayScene = new List<int>();
	public static DateTime infiniteEnergyStartTime;
	public static DateTime infiniteEnergyEndTime;

	static string SavePath {
		get { return Path.Combine(Application.persistentDataPath, "save.json"); }
	}

	public static void SaveData() {
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(SavePath, JsonConvert.SerializeObject(dataSave, Formatting.Indented));
	}

	/// <summary>
	/// Reads the saved progress, or starts a new player: level 1 unlocked, a stage entry for every
	/// level, and one of each power-up the items list holds.
	/// </summary>
	public static void LoadSavedData() {
		if (File.Exists(SavePath)) {
			dataSave = JsonConvert.DeserializeObject<DataSave>(File.ReadAllText(SavePath));
		} else {
			dataSave = new DataSave();
			foreach (int level in dataDic.Keys) {
				dataSave.stageDatas[level] = new StageData();
			}
			foreach (ItemModule item in itemsDic.Values) {
				if (item.type != ItemsDefine.ItemType.I_GEM && item.type != ItemsDefine.ItemType.I_INFINITE_ENERGY && !dataSave.itemInInventoryList.Exists(x => x.type == item.type)) {
					dataSave.itemInInventoryList.Add(new ItemModule { type = item.type, quantity = 1 });
				}
			}
		}
		if (dataSave.infiniteEnergyStartTime > 0) {
			infiniteEnergyStartTime = new DateTime(dataSave.infiniteEnergyStartTime);
			infiniteEnergyEndTime = infiniteEnergyStartTime.AddHours(2);
		}
	}
}
