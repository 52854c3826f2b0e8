/*
 * Float multiplier tied to a stat modifier that is stored as an int.
 */
using System;
using UnityEngine;

[Serializable]
public class N_StatMultiplier : P_Inspector
{
    [SerializeField] private float v;
    [SerializeField] private int s;

    public N_StatMultiplier() {}

    /// <summary>
    /// Casts to and from int, so an int with no matching member round-trips unchanged.
    /// </summary>
    public Enums.STAT_MODIFIER GetStatModifier { get=>(Enums.STAT_MODIFIER) s; set => s = (int) value; }
    public float Value { get=>v; set=>v=value; }
}
