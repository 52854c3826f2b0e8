/*
 * Rank array with GetByID, which returns the first entry with a matching ID, or null if none
 * matches.
 */
using System;
using UnityEngine;

[Serializable]
public class B_Ranks
{
    public B_Rank[] Collections {get{return c;}}
    public B_Rank GetByID(int id)
    {
        foreach (B_Rank b in c) if (b.ID == id) return b;
        return null;
    }
    [SerializeField] private B_Rank[] c;
}
