/*
 * Wraps the serialized effect type array; GetByID scans it in order and returns the first ID
 * match, or null.
 */
using System;
using UnityEngine;

[Serializable]
public class B_ItemEffectTypes
{
    public B_ItemEffectType[] Collections { get => c; }
    public B_ItemEffectType GetByID(int id)
    {
        foreach (B_ItemEffectType b in c) if (b.ID == id) return b;
        return null;
    }

    [SerializeField] private B_ItemEffectType[] c;
}
