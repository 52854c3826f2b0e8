/*
 * P_Shop holds one offer: a from item ID and quantity, a to item ID and quantity, a type, open and
 * close times as longs, and a shop tab ID. P_Shops wraps an array of offers in c for JsonUtility.
 */
using UnityEngine;

[System.Serializable]
public class P_Shop : P_Inspector
{
	[SerializeField]
	private string id;

	[SerializeField]
	private string fid;

	[SerializeField]
	private int fiq;

	[SerializeField]
	private string tid;

	[SerializeField]
	private int tiq;

	[SerializeField]
	private int t;

	[SerializeField]
	private long dop;

	[SerializeField]
	private long dc;

    [SerializeField]
    private int st;


	/* getters and setter */
	public string ID { get { return id; } set { id = value; } }
	public string FromID { get { return fid; } set { fid = value; } }
	public int FromQuantity { get { return fiq; } set { fiq = value; } }
	public string ToID { get { return tid; } set { tid = value; } }
	public int ToQuantity { get { return tiq; } set { tiq = value; } }
	/// <summary>
	/// _Type is a raw int with no enum mapping in this class.
	/// </summary>
	public int _Type { get { return t; } set { t = value; } }
	public long DateOpen { get { return dop; } set { dop = value; } }
	public long DateClose { get { return dc; } set { dc = value; } }
    public int ShopTabID { get { return st; } set { st = value; } }
}

/// <summary>
/// P_Shops does not derive from P_Inspector, so it lacks print and the JSON ToString.
/// </summary>
[System.Serializable]
public class P_Shops
{
	[SerializeField]
	private P_Shop[] c;

	public P_Shop[] Collections { get { return c; } }
}
