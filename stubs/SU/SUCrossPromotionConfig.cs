// Stand-in for the SU cross-promotion remote settings: the level from which the rate prompt may
// show (a setting: BUBBLE_MIN_LEVEL_SHOW_RATE, else 1).
using System;

public class SUCrossPromotionConfig
{
	public int minLevelShowRate = int.Parse(Environment.GetEnvironmentVariable("BUBBLE_MIN_LEVEL_SHOW_RATE") ?? "1");
}
