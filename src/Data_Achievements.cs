/*
 * Holds serializable achievement records and a wrapper holding them in array c. Unity serializes
 * the short private field names, not the property names, so renaming a field loses stored data.
 */
using UnityEngine;

[System.Serializable]
public class B_Achievement : P_Inspector {

	[SerializeField]
	private string id;

	[SerializeField]
	private string n;

	[SerializeField]
	private int tid;

	[SerializeField]
	private int q;

	[SerializeField]
	private string d;

    [SerializeField]
    private string r;

    [SerializeField]
    private string idgp;

    [SerializeField]
    private string idgc;

	public string ID{
		get{ return id; }
		set{ id = value; }
	}
	public string Name{
		get{ return n; }
		set{ n = value; }
	}
    public int Type
    {
		get{ return tid; }
		set{ tid = value; }
	}
    public int Quantity
    {
		get{ return q; }
		set{ q = value; }
	}
    public string Description
    {
		get{ return d; }
		set{ d = value; }
	}
    public string Rewards
    {
        get { return r; }
        set { r = value; }
    }

    /// <summary>
    /// The platform IDs have getters only, so only deserialization fills idgp and idgc.
    /// </summary>
    public string GooglePlayID
    {
        get { return idgp; }
    }

    public string GameCentreID
    {
        get { return idgc; }
    }

    /// <summary>
    /// Type stores a plain int. This enum names the values 0 to 12, and callers cast between the
    /// two.
    /// </summary>
    public enum TYPE
    {
        NONE = 0,
        DAILY_LOGIN = 1,
        CLEAR_BOSS_STAGE = 2,
        CLEAR_NORMAL_STAGE = 3,
        ACQUIRE_GYRO_KILO = 4,
        ACQUIRE_GYRO_MEGA = 5,
        ACQUIRE_GYRO_GIGA = 6,
        REACH_BRONZE_TIER = 7,
        REACH_SILVER_TIER = 8,
        REACH_GOLD_TIER = 9,
        ACQUIRE_GYRO = 10,
        DEFEAT_ENEMIES_PVP = 11,
        DEFEAT_ENEMIES_PVE = 12
    }

}

[System.Serializable]
public class B_Achievements : P_Inspector {

	[SerializeField]
	private B_Achievement[] c;

	public B_Achievement[] Collections{
		get{ return c; }
	}
}
