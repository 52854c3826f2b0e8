/*
 * Describes an audio entry with a string id, a name and an int type. The wrapper class holds the
 * entries in array c, which Collections returns without a copy.
 */
using UnityEngine;

[System.Serializable]
public class B_Audio {

    [SerializeField]
    private string id;

    [SerializeField]
    private string n;

    [SerializeField]
    private int t;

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

}

[System.Serializable]
public class B_Audios {

    [SerializeField]
    private B_Audio[] c;

    public B_Audio[] Collections{
        get{ return c; }
    }
}
