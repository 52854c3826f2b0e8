/*
 * Describes one item record with a string id, name, int type and rank, description and sell price.
 * Unity serializes the short private field names, so saved data must use them.
 */
using UnityEngine;

[System.Serializable]
public class B_Item {

    [SerializeField]
    private string id;

    [SerializeField]
    private string n;

    [SerializeField]
    private int t;

    [SerializeField]
    private int rk;

    [SerializeField]
    private string d;

    [SerializeField]
    private int sp;

    public string ID{ 
        get{ return id; } 
        set{ id = value; } 
    }

    public string Name{
        get{ return n; }
        set{ n = value; }
    }

    public int Type{
        get{ return t; }
        set{ t = value; }
    }

    public int Rank{
        get{ return rk; }
        set{ rk = value; }
    }

    public string Description{
        get{ return d; }
        set{ d = value; }
    }

    public int SellPrice{
        get{ return sp; }
        set{ sp = value; }
    }

}
