/*
 * Carries one battle result: a stage ID, a result code, an item array and a nested
 * N_BattleInformation, serialized by the short field names.
 */
using UnityEngine;

[System.Serializable]
public class N_BattleResult : P_Inspector {

	[SerializeField]
	private string sid;

	[SerializeField]
	private int r;

	[SerializeField]
	private int bt;

	[SerializeField]
	private N_Item[] its;

    /// <summary>
    /// nbi is private without SerializeField, so JsonUtility does not write or read it, and
    /// Information is absent from the JSON.
    /// </summary>
    private N_BattleInformation nbi = new N_BattleInformation ();

	/* getters and setters */
	public string StageID { get { return sid; } set { sid = value; } }
	public int Result { get { return r; } set { r = value; } }
	public N_Item[] Items { get { return its; } set { its = value; } }
    public N_BattleInformation Information { get { return nbi; } set { nbi = value; } }
	/// <summary>
	/// Type shares the r field with Result and casts between int and Enums.BATTLE_TYPE, so setting
	/// either one changes both.
	/// </summary>
	public Enums.BATTLE_TYPE Type { get { return (Enums.BATTLE_TYPE)r; } set { r = (int)value; } }
}
