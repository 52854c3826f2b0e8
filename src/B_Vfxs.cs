/*
 * Holds VFX entries and returns the sound name of the first entry whose ID matches, or an empty
 * string when none does.
 */
using System;
using UnityEngine;

[Serializable]
public class B_Vfxs
{
    public B_Vfx[] Collections {get{ return c;}}
    public string GetSfxByID(string id) 
    {
        foreach (B_Vfx v in c) { if (v.ID == id) { return v.SfxName; } }
        return string.Empty;
    }

    [SerializeField] private B_Vfx[] c;
}
