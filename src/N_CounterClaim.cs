/*
 * Records one claim: a string ID and a long ClaimedAt. N_CounterClaims wraps an array of claims in
 * c, read-only through Collections.
 */
using UnityEngine;

[System.Serializable]
public class N_CounterClaim : P_Inspector {

	[SerializeField]
	private string id;

	[SerializeField]
	private long ca;

	/* getter and setter */
	public string ID { get { return id; } set { id = value; } }
	public long ClaimedAt { get { return ca; } set { ca = value; } }
}

[System.Serializable]
public class N_CounterClaims : P_Inspector {

	[SerializeField]
	private N_CounterClaim[] c;

	public N_CounterClaims () {}

	/* getter */
	public N_CounterClaim[] Collections { get { return c; } }
}
