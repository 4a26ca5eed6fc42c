using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A power-up slot of the play scene: shows its item and how many the player has; tapping it uses
/// one, turning the current shot into the item's ball or switching on its protection.
/// </summary>
public class IngamePowerUp : MonoBehaviour {

	public Image icon;
	public Text tQuantity;

	ItemModule _item = new ItemModule();
	ItemModule inventory;

	public ItemModule item {
		get {
			return _item;
		}
		set {
			_item = value;
			icon.sprite = ItemsDefine.itemsSpriteDic[value.type];
			// The count lives in the player's inventory, so what is used or won here is saved with it.
			inventory = GameManager.dataSave.itemInInventoryList.Find(x => x.type == value.type);
			if (inventory == null) {
				inventory = new ItemModule { type = value.type };
				GameManager.dataSave.itemInInventoryList.Add(inventory);
			}
			qualtity = inventory.quantity;
		}
	}

	public int qualtity {
		get {
			return inventory.quantity;
		}
		set {
			inventory.quantity = value;
			tQuantity.text = value.ToString();
		}
	}

	public void Use() {
		GameplayControl gameplay = GameplayControl.instance;
		if (qualtity <= 0 || gameplay.endGame || gameplay.currentBulletBall == null) {
			return;
		}
		switch (item.type) {
			case ItemsDefine.ItemType.I_BOMB:
				gameplay.currentBulletBall.type = BallSpriteDefine.BallSpriteType.b_i_bomb;
				break;
			case ItemsDefine.ItemType.I_RAINBOW:
				gameplay.currentBulletBall.type = BallSpriteDefine.BallSpriteType.b_i_rainbow;
				break;
			case ItemsDefine.ItemType.I_FIREBOMB:
				gameplay.currentBulletBall.type = BallSpriteDefine.BallSpriteType.b_i_firebomb;
				break;
			case ItemsDefine.ItemType.I_EARTH_QUAKE:
				gameplay.currentBulletBall.type = BallSpriteDefine.BallSpriteType.b_i_earth_quake;
				break;
			case ItemsDefine.ItemType.I_BABY_BARRIER:
				gameplay.isUsingBabyBarrier = true;
				break;
			case ItemsDefine.ItemType.I_ANTI_TOXIN:
				gameplay.isUsingAntiToxin = true;
				break;
			case ItemsDefine.ItemType.I_DOOM_PROOF:
				gameplay.isUsingDoomProof = true;
				break;
			case ItemsDefine.ItemType.I_SUPER_SCORE:
				gameplay.isUsingSuperScore = true;
				break;
		}
		qualtity -= 1;
		GameManager.SaveData();
	}
}
