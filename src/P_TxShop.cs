/*
 * Holds a shop transaction quantity and a txId string.
 */
using UnityEngine;

[System.Serializable]
public class P_TxShop : P_Inspector {

	public int quantity;
	public string txId = string.Empty;
	public P_TxShop () {}
}
