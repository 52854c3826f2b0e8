/*
 * Purchase data: a status code plus JSON, SKU and order ID strings that start empty.
 */
using UnityEngine;
using Enums;

public class N_IAP : P_Inspector {
    public int status;
	public string strJson = string.Empty;
    public string sku = string.Empty;
	public string orderId = string.Empty;
}
