/// <summary>
/// One bubble of a level's board: its slot (column x, row y), its code, and the state it starts in.
/// </summary>
public class LevelDataJSONBubble {
	public int x;
	public int y;
	public string type;
	public string flag = string.Empty;
	public int crackState;
	public bool snow;
	public bool isSwitch;
	public bool light;
	public bool spider;
	public int itemId;
}
