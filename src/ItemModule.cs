/// <summary>
/// An item and how many of it: in the items list, in a gift box, or in the player's inventory.
/// </summary>
public class ItemModule {
	public ItemsDefine.ItemType type;
	public int quantity;
}
