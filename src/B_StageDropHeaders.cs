/*
 * Drop header array with GetByID, a linear scan that returns the first header whose ID matches, or
 * null.
 */
using System;
using UnityEngine;

[Serializable]
public class B_StageDropHeaders
{
    public B_StageDropHeader[] Collections { get => c; }
    public B_StageDropHeader GetByID(int id)
    {
        foreach (B_StageDropHeader b in c) if (b.ID == id) return b;
        return null;
    }
    [SerializeField] private B_StageDropHeader[] c;
}
