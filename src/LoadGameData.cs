using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reads the data files shipped with the game into GameManager: the levels, the items and the gift
/// boxes.
/// </summary>
public class LoadGameData {
	public LoadGameData() {
		GameManager.dataDic = JsonConvert.DeserializeObject<Dictionary<int, LevelDataModule>>(Resources.Load<TextAsset>("levels").text);
		GameManager.itemsDic = JsonConvert.DeserializeObject<Dictionary<int, ItemModule>>(Resources.Load<TextAsset>("items").text);
		GameManager.puzzlePiecePrizeList = JsonConvert.DeserializeObject<List<PuzzlePiecePrizeItem>>(Resources.Load<TextAsset>("gift_boxes").text);
	}
}
