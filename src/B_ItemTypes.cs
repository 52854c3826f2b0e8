/*
 * Holds item types and returns the first one whose ID equals the argument, scanning in order; null
 * when none matches.
 */
using System;
using UnityEngine;

[Serializable]
public class B_ItemTypes
{
    public B_ItemType[] Collections {get{return c;}}
    public B_ItemType GetByID(int id)
    {
        foreach (B_ItemType b in c) if (b.ID == id) return b;
        return null;
    }
    [SerializeField] private B_ItemType[] c;
}
