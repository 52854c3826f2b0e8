/*
 * Holds drop details; GetByID matches the detail's own ID, not DropHeaderID, and returns the first
 * match or null.
 */
using UnityEngine;
using System;

[Serializable]
public class B_StageDropDetails
{
    public B_StageDropDetail[] Collections { get => c; }
    public B_StageDropDetail GetByID(int id)
    {
        foreach (B_StageDropDetail b in c) if (b.ID == id) return b;
        return null;
    }
    [SerializeField] private B_StageDropDetail[] c;
}
