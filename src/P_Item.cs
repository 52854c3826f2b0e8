/*
 * Builds an item view from a B_Item, copying text fields and sell price and looking up type and
 * rank. Quantity is not set here and stays -1.
 */
using UnityEngine;

public class P_Item : P_Inspector {

	public string id = string.Empty;
	public string name = string.Empty;
	public string description = string.Empty;
	public int sellPrice = -1;
	public int quantity = -1;

	public B_ItemType type;
	public B_Rank rank;

	public P_Item (B_Item item) {
		id = item.ID;
		name = item.Name;
		description = item.Description;
		sellPrice = item.SellPrice;
		type = X_Client.Instance.DatabaseManager.itemTypes.GetByID (item.Type);
		rank = X_Client.Instance.DatabaseManager.ranks.GetByID (item.Rank);
	}
}
