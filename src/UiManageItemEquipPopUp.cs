/*
 * Runs the potion equip popup. Init creates three ItemList entries from the first three
 * DataViewManager potions, Start wires each entry's button to ClickBtn, and Show loads the
 * quantities and preselects the potions that are currently equipped. At most two can be selected,
 * equipOn is shown only once two are picked, and Equip sends the selected IDs to GameManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiManageItemEquipPopUp : MonoBehaviour
{
	[SerializeField] private UiWorkshopMenu workshop;
	[SerializeField] private GameObject equipOn;
	[SerializeField] private GameObject equipOff;

	[SerializeField] private ItemList itemListPrefab;
	[SerializeField] private RectTransform itemsContainer;

	[SerializeField] private Text clickedItemName;
	[SerializeField] private TextMeshProUGUI clickeditemDesc;

    private ItemList[] items;
	private ItemList clickedItem;
	[SerializeField] private GameObject frame;
	private bool inited = false;

	/// <summary>
	/// Reads items, so Init must have run before this object's Start, or items is still null.
	/// </summary>
	private void Start()
	{
		for (int i = 0; i < items.Length; i++)
		{
			// Copy of i for the closure; capturing the loop variable directly would make every
			// callback see its final value.
			int local_i = i;
			items[local_i].SetBtnCallback(() =>
			{
				ClickBtn(items[local_i]);
			});
		}
	}

	public void Init()
	{
		if (!inited) {
			var potions = DataViewManager.Instance.Potions;
			int potionCount = 3;
			items = new ItemList[potionCount];

			for (int i = 0; i < potionCount; i++)
			{
				items[i] = Instantiate(itemListPrefab, itemsContainer);
				items[i].SetData(potions[i], true);
			}

			inited = true;
		}
	}

	public void Show()
	{
		UpdateAmount();
		var itemsEquipped = UserDataManager.PotionEquipped;
		int potionCount = itemsEquipped.Length;
		string[] itemIds = new string[potionCount];

		for (int i = 0; i < potionCount; i++)
		{
			itemIds[i] = itemsEquipped[i].ItemID;
		}

		SetView(itemIds);
	}

	public void HideGameObject()
	{
	}

	public void Equip()
	{
		List<string> selectedItemIds = new List<string>();

		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].isBtnSelected)
			{
				selectedItemIds.Add(items[i].ID);
			}
		}

		GameManager.UpdateEquippedItem(selectedItemIds.ToArray());
		SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
	}

	/// <summary>
	/// Toggles the clicked entry, then clears it again if that makes three selected. The count
	/// passed on stays 3 in that case, which shows equipOn just as 2 does. The description panel
	/// updates 0.1 s later through Invoke by method name.
	/// </summary>
	private void ClickBtn(ItemList itemList)
	{
		itemList.SetAsSelected(!itemList.isBtnSelected);

		int selectedItem = 0;
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].isBtnSelected)
			{
				selectedItem++;
			}
		}

		if (selectedItem > 2)
		{
			itemList.SetAsSelected(false);
		}

		UpdateEquipBtn(selectedItem);
		clickedItem = itemList;
		Invoke ("UpdateClickedItem", 0.1f);
	}

	private void SetView(string[] selectedItemIds)
	{
		int selectedItem = 0;
		for (int i = 0; i < items.Length; i++)
		{
			items[i].SetAsSelected(false);
		}

		// Matches by ID, so an equipped ID that is not among the three entries is ignored.
		for (int i = 0; i < selectedItemIds.Length; i++)
		{
			for (int j = 0; j < items.Length; j++)
			{
				if (selectedItemIds[i] == items[j].ID)
				{
					selectedItem++;
					items[j].SetAsSelected(true);
				}
			}
		}

		UpdateEquipBtn(selectedItem);
	}

	private void UpdateEquipBtn(int selectedItem)
	{
		if (selectedItem >= 2)
		{
			equipOff.SetActive(false);
			equipOn.SetActive(true);
		}
		else
		{
			equipOff.SetActive(true);
			equipOn.SetActive(false);
		}
	}

	private void UpdateAmount()
	{
		var playerItems = UserDataManager.Potions;
		int potionCount = playerItems.Length;

		// Pairs entries and player potions by index, so UserDataManager.Potions must hold at least
		// items.Length entries in the same order.
		for (int i = items.Length, j = 0; j < i; j++)
		{
			items[j].SetAmount(0);
			items[j].SetAmount(playerItems[j].quantity);
		}
	}

	private void UpdateClickedItem () {
		clickedItemName.text = clickedItem.Name.ToUpper ();
		clickeditemDesc.text = clickedItem.Description;
	}
}
