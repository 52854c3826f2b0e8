/*
 * Serialized array of item effects with a lookup that scans in order and returns the first ID
 * match, or null.
 */
using UnityEngine;
using System;

[Serializable]
public class B_ItemEffects
{
    public B_ItemEffect[] Collections {get{return c;}}
    public B_ItemEffect GetByID(int id)
    {
        foreach (B_ItemEffect b in c) if (b.ID == id) return b;
        return null;
    }

    [SerializeField] private B_ItemEffect[] c;
}
