/*
 * Mission record with a string ID, a name, an int type, a target quantity, a date string and a
 * reward string, plus a nested TYPE enum.
 */
using System;
using UnityEngine;

[Serializable]
public class B_Mission : P_Inspector
{
    public string ID { get => id; set=>id = value; }
    public string Name { get =>n; set=>n = value; }
    public int Type { get=>t; set=>t = value; }
    public int TargetQuantity { get=>q; set=>q = value; }
    public string Date { get=>d; set=>d = value; }
    public string StrRewards { get=>sr; set=>sr = value; }

    [SerializeField] private string id;
    [SerializeField] private string n;
    [SerializeField] private int t;
    [SerializeField] private int q;
    [SerializeField] private string d;
    [SerializeField] private string sr;

    /// <summary>
    /// Members take implicit values 0 to 7 in declared order, so NONE is 0, the default of any
    /// unset field of this enum.
    /// </summary>
    public enum TYPE
    {
        NONE,
        WIN_AGAINST_PLAYER,
        SPEND_ENERGY,
        CLEAR_NORMAL_MODE,
        PARTICIPATE_IN_PVP,
        CLEAR_BOSS_MODE,
        COLLECT_BITS,
        COLLECT_PARTS,
    }
}
