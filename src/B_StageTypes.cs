/*
 * Stage type array; GetByID returns the first type with a matching ID, or null.
 */
using UnityEngine;
using System;

[Serializable]
public class B_StageTypes
{
    public B_StageType[] Collections { get => c; }
    public B_StageType GetByID(int id)
    {
        foreach (B_StageType b in c) if (b.ID == id) return b;
        return null;
    }
    [SerializeField] private B_StageType[] c;
}
