using System.Collections.Generic;

/// <summary>
/// The player's saved progress; a new player starts with these values.
/// </summary>
public class DataSave {
	public int coin = 300;
	public int gem = 10;
	public int energy = 5;
	public int levelMax = 1;
	public Dictionary<int, StageData> stageDatas = new Dictionary<int, StageData>();
	public int numItemElectric;
	public int numItemBomb;
	public int numItemColor;
	public List<string> listPakagesInstalled = new List<string>();
	public int nextGiftBoxOpen;
	public int puzzlePiece;
	/// <summary>
	/// Ticks of the time infinite energy was given; 0 when never.
	/// </summary>
	public long infiniteEnergyStartTime;
	public List<ItemModule> itemInInventoryList = new List<ItemModule>();
	public int bestScoreEndlessMode;
	public bool isRemovedAds;
}
