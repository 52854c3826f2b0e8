/*
 * Stores one rank's stats for an entry linked by HeaderID, with the short fields rk, hp, atk, amr,
 * mspd, wt and cr behind readable properties. Skills is kept as one unparsed string. The wrapper
 * holds all details in array c, which Unity serializes under that short name.
 */
using UnityEngine;

[System.Serializable]
public class B_GyroDetail {

    [SerializeField]
    private string id;

    [SerializeField]
    private string h;

    [SerializeField]
    private int rk;

    [SerializeField]
    private int hp;

    [SerializeField]
    private int atk;

    [SerializeField]
    private int amr;

    /// <summary>
    /// MSPD is passed through unchanged, so no unit or scale is applied here.
    /// </summary>
    [SerializeField]
    private int mspd;

    [SerializeField]
    private int wt;

    [SerializeField]
    private int cr;

    [SerializeField]
    private string s;

    public string ID{
        get{ return id; }
        set{ id = value; }
    }
    public string HeaderID{
        get{ return h; }
        set{ h = value; }
    }
    public int Rank{
        get{ return rk; }
        set{ rk = value; }
    }
    public int HP{
        get{ return hp; }
        set{ hp = value; }
    }
    public int Attack{
        get{ return atk; }
        set{ atk = value; }
    }
    public int Armor{
        get{ return amr; }
        set{ amr = value; }
    }
    public int MSPD{
        get { return mspd; }
        set{ mspd = value; }
    }
    public int Weight{
        get{ return wt; }
        set{ wt = value; }
    }
    public int ChargeRate{
        get { return cr; }
        set{ cr = value; }
    }
    public string Skills{
        get{ return s; }
        set{ s = value; }
    }
}

[System.Serializable]
public class B_GyroDetails {

    [SerializeField]
    private B_GyroDetail[] c;

    public B_GyroDetail[] Collections{
        get{ return c; }
    }
}
