using System.Collections.Generic;

/// <summary>
/// A gift box: the items it gives and the puzzle pieces that open it.
/// </summary>
public class PuzzlePiecePrizeItem {
	public List<ItemModule> itemInBoxList;
	public int puzzlePieceNeed;
}
