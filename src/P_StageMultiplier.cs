/*
 * P_StageMultiplier holds an index i, a gid string and an N_StatMultiplier. P_StageMultipliers
 * wraps an array of them in c for JSON.
 */
using UnityEngine;

[System.Serializable]
public class P_StageMultiplier: P_Inspector {
	public int i = -1;
	public string gid = string.Empty;
	public N_StatMultiplier nsm = new N_StatMultiplier();
	public P_StageMultiplier() {}
}

[System.Serializable]
public class P_StageMultipliers
{
	[SerializeField]
	private P_StageMultiplier[] c;

	public P_StageMultiplier[] Collections { get { return c; } }
}
