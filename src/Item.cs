using UnityEngine;

/// <summary>
/// A coin-shop power-up's count, kept equal to the saved count by the shop.
/// </summary>
public class Item : MonoBehaviour {
	public int num;
}
