using System.Collections.Generic;

/// <summary>
/// A level's board and rules: its bubbles, shots, score thresholds (the third is a full score bar),
/// colour groups, first shot's colour, and coins by stars 0 to 3.
/// </summary>
public class LevelDataJSON {
	public List<LevelDataJSONBubble> bubbles;
	public int bubbleCount;
	public int[] targetScore;
	public Dictionary<string, LevelDataJSONGroups> groups = new Dictionary<string, LevelDataJSONGroups>();
	public string startBubble = string.Empty;
	public int[] coinsAwarded;
	public int levelMasteryGemAwared;
}
