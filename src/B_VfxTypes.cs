/*
 * VFX type array; GetByID returns the first type with a matching ID, or null.
 */
using System;
using UnityEngine;

[Serializable]
public class B_VfxTypes
{
    public B_VfxType[] Collections {get{ return c;}}
    public B_VfxType GetByID(int id)
    {
        foreach (B_VfxType b in c) if (b.ID == id) return b;
        return null;
    }
    [SerializeField] private B_VfxType[] c;
}
