using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item types and their sprites, looked up by type once Awake has filled the dictionary.
/// </summary>
public class ItemsDefine : MonoBehaviour {

	public enum ItemType {
		I_GEM,
		I_INFINITE_ENERGY,
		I_BOMB,
		I_RAINBOW,
		I_FIREBOMB,
		I_EARTH_QUAKE,
		I_BABY_BARRIER,
		I_ANTI_TOXIN,
		I_DOOM_PROOF,
		I_SUPER_SCORE
	}

	[System.Serializable]
	public struct ItemSprite {
		public ItemType type;
		public Sprite sprite;
	}

	public ItemSprite[] itemSpriteList;

	public static Dictionary<ItemType, Sprite> itemsSpriteDic;

	void Awake() {
		itemsSpriteDic = new Dictionary<ItemType, Sprite>();
		foreach (ItemSprite item in itemSpriteList) {
			itemsSpriteDic[item.type] = item.sprite;
		}
	}
}
