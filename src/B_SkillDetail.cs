/*
 * Skill detail row keyed by a string ID, pointing to a header by string and to an effect, a target
 * and a range by int IDs, with an int delay.
 */
using System;
using UnityEngine;

[Serializable]
public class B_SkillDetail
{
    public string ID {get=>id; set=>id = value;}
    public string HeaderID {get=>h; set=>h = value;}
    public int EffectID {get=> e; set=>e = value;}
    public int TargetID {get=>ta; set=>ta = value;}
    public int Delay {get=>de; set=>de = value;}
    public int RangeID {get=>ra;set=>ra=value;}

    [SerializeField] private string id;
    [SerializeField] private string h;
    [SerializeField] private int e;
    [SerializeField] private int ta;
    [SerializeField] private int de;
    [SerializeField] private int ra;
}
