/*
 * Opens the next puzzle-piece gift box each time it is enabled. It shows up to three rewards,
 * credits them to the save data at once, advances the box counter and saves. It plays the open
 * animation after five real seconds, or sooner if OpenGiftBox is called. Two real seconds after
 * opening, the panel hides once the screen is pressed. Real-time waits keep it working while the
 * game is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GiftBoxControl : MonoBehaviour {

	public List<Image> rewardItemList;
	public List<Text> rewardItemTextList;
	public RectTransform itemGroup;


	public Animator ani;

	public Text tTapToOpen;

	Vector2 itemGroupPosition;

	void Awake(){
		// Keeps the starting position so each enable begins from it; without this reset, the
		// 100-unit shifts for empty slots would add up across openings.
		itemGroupPosition = itemGroup.anchoredPosition;
	}

	void OnEnable(){
		tTapToOpen.text = LanguageManager.GetText("tap_to_open");
		itemGroup.anchoredPosition = itemGroupPosition;
		int index = GameManager.dataSave.nextGiftBoxOpen;

		PuzzlePiecePrizeItem giftBox = GameManager.puzzlePiecePrizeList[index];
		// Has three reward slots; empty ones are hidden and the group moves 100 to the right of
		// where it stands with three to stay centred.
		for (int i = 0; i < 3; i++){
			if (i < giftBox.itemInBoxList.Count){
				rewardItemList[i].transform.parent.gameObject.SetActive(true);
				rewardItemList[i].sprite = ItemsDefine.itemsSpriteDic[giftBox.itemInBoxList[i].type];
				rewardItemTextList[i].text = "x" + giftBox.itemInBoxList[i].quantity;

				// Gems are added to the balance. Infinite energy starts now, ends two hours later
				// and sets energy to 5.
				if (giftBox.itemInBoxList[i].type == ItemsDefine.ItemType.I_GEM){
					GameManager.dataSave.gem += giftBox.itemInBoxList[i].quantity;
				} else if (giftBox.itemInBoxList[i].type == ItemsDefine.ItemType.I_INFINITE_ENERGY){
					GameManager.dataSave.infiniteEnergyStartTime = System.DateTime.Now.Ticks;
					GameManager.infiniteEnergyStartTime = System.DateTime.Now;
					GameManager.infiniteEnergyEndTime = System.DateTime.Now.AddHours(2);
					GameManager.dataSave.energy = 5;
				} else {
					// An item that is not in the inventory yet is added to it.
					ItemModule inventory = GameManager.dataSave.itemInInventoryList.Find(x => x.type == giftBox.itemInBoxList[i].type);
					if (inventory == null){
						inventory = new ItemModule { type = giftBox.itemInBoxList[i].type };
						GameManager.dataSave.itemInInventoryList.Add(inventory);
					}
					inventory.quantity += giftBox.itemInBoxList[i].quantity;
				}
			} else {
				rewardItemList[i].transform.parent.gameObject.SetActive(false);
				itemGroup.anchoredPosition += new Vector2(100, 0);
			}
		}
		// The counter cycles 0 to 4. Opening box 4 wraps it to 0 and also resets puzzlePiece to 0.
		if (GameManager.dataSave.nextGiftBoxOpen < 4){
			GameManager.dataSave.nextGiftBoxOpen += 1;
		} else {
			GameManager.dataSave.nextGiftBoxOpen = 0;
			GameManager.dataSave.puzzlePiece = 0;
		}
		GameManager.SaveData();
		StartCoroutine(OpenGiftCoroutine(5));
	}

	IEnumerator OpenGiftCoroutine(float time){
		yield return new WaitForSecondsRealtime(time);
		OpenGiftBox();
	}

	public void OpenGiftBox(){
		ani.SetBool("isOpen", true);
		tTapToOpen.gameObject.SetActive(false);
		Close();
	}

	public void Close(){
		StartCoroutine(CloseCoroutine());
	}

	IEnumerator CloseCoroutine(){
		yield return new WaitForSecondsRealtime(2);

		bool isTouched = false;
		// Polls each frame, so a button already held down counts as well as a fresh tap.
		while(!isTouched){
			if (Input.GetMouseButton(0)){
				isTouched = true;
			}
			yield return null;
		}

		gameObject.SetActive(false);
	}
}
