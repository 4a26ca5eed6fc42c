/// <summary>
/// A level's saved best score and stars.
/// </summary>
public class StageData {
	public int bestScore;
	public int star;
}
