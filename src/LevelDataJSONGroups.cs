using System.Collections.Generic;

/// <summary>
/// A colour group: each bubble code with its weight, in order.
/// </summary>
public class LevelDataJSONGroups {
	public Dictionary<string, float> bubblesInGroup;
}
