/*
 * Holds header records with an id, name, description and blueprint ID. The wrapper can find a
 * header by ID.
 */
using UnityEngine;

[System.Serializable]
public class B_GyroHeader {

    [SerializeField]
    private string id;

    [SerializeField]
    private string n;

    [SerializeField]
    private string d;

    [SerializeField]
    private string b;

    public string ID{
        get{ return id; }
        set{ id = value; }
    }
    public string Name{
        get{ return n; }
        set{ n = value; }
    }
    public string Description{
        get{ return d; }
        set{ d = value; }
    }
    public string BlueprintID{
        get{ return b; }
        set{ b = value; }
    }

}

[System.Serializable]
public class B_GyroHeaders {

    [SerializeField]
    private B_GyroHeader[] c;

    public B_GyroHeader[] Collections{
        get{ return c; }
    }

    /// <summary>
    /// Scans in array order and returns the first header whose ID equals id, or null if none does.
    /// A duplicate ID is never reached.
    /// </summary>
    public B_GyroHeader GetByID(string id)
    {
        foreach(B_GyroHeader c in c)
        {
            if(c.ID == id)
                return c;
        }
        return null;
    }

}
