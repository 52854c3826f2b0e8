/*
 * N_Counter holds one counter record: ID, type, count and counter type. N_Counters wraps an array
 * of records in field c, exposed only through a getter, so both map to JSON by their short field
 * names.
 */
using UnityEngine;

[System.Serializable]
public class N_Counter : P_Inspector {
	[SerializeField]
	private int id;

	[SerializeField]
	private int t;

	[SerializeField]
	private int c;

	[SerializeField]
	private int ct;

	/* getters and setter */
	public int ID { get { return id; } set { id = value; } }
	public int Type { get { return t; } set { t = value; } }
	public int Counter { get { return c; } set { c = value; } }
	public int CounterType { get { return ct; } set { ct = value; } }
}

[System.Serializable]
public class N_Counters : P_Inspector {
	[SerializeField]
	private N_Counter[] c;

    	public N_Counters () {}

	/* getter */
	public N_Counter[] Collections { get { return c; } }
}
