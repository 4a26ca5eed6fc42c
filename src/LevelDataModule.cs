using System.Collections.Generic;

/// <summary>
/// One level as the levels file holds it: its board and rules, the babies to free, the power-ups
/// it offers and the tutorial steps shown at its start.
/// </summary>
public class LevelDataModule {
	public LevelDataJSON levelDataJSON;
	public int targetNeed;
	public int[] inGamePowerUps;
	public List<string> levelStartStep;
}
