/*
 * Serializable stat change record: an int value, a stat modifier, a float duration, a skill detail
 * ID and a target index, each exposed through a read-write property.
 */
using System;
using UnityEngine;

[Serializable]
public class N_Stat : P_Inspector
{
    [SerializeField] private int v;
    [SerializeField] private Enums.STAT_MODIFIER s;
    [SerializeField] private float d;
    [SerializeField] private string sdi;
    [SerializeField] private int it;

    private Enums.STAT_MODIFIER mod;

    public N_Stat() {}

    public int Value { get=>v; set => v = value;}
    public Enums.STAT_MODIFIER StatModifier { get=>s; set=>s= value;}
    public float Duration { get=>d; set=>d = value;}
    public string SkillDetailID { get => sdi; set => sdi = value; }
    public int IndexTarget { get=>it; set=> it = value; }
}
