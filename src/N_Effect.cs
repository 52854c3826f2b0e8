/*
 * Serializable effect record that Unity fills through short private fields. Value, modifier,
 * duration, skill detail ID, lerp flag, summon data, trigger, end, collision and target index have
 * setters. Alpha, Interval, Distance, Total, both directions, Operator and LerpDuration are
 * read-only here, so their values come only from the serialized fields.
 */
using System;
using UnityEngine;

[Serializable]
public class N_Effect : P_Inspector
{
    [SerializeField] private int v;
    [SerializeField] private Enums.EFFECT_MODIFIER s;
    [SerializeField] private float d;
    [SerializeField] private string sdi; 
    [SerializeField] private bool b;
    [SerializeField] private string sumid;
    [SerializeField] private Enums.SUMMON_TYPE st;
    [SerializeField] private Enums.TRIGGERED_BY tb;
    [SerializeField] private Enums.ENDED_BY eb;
    [SerializeField] private Enums.IGNORE_COLLISION ic;
    /// <summary>
    /// One float backs Alpha, Interval and Distance alike, so a stored 0.5 reads as 0.5 through all
    /// three; a change to f changes every one of them.
    /// </summary>
    [SerializeField] private float f;
    [SerializeField] private int t;
    [SerializeField] private float ld;
    [SerializeField] private Enums.OPERATOR op;
    /// <summary>
    /// dh feeds DirectionHorizontal and dv feeds DirectionVertical; declared in that order,
    /// although the properties list vertical first.
    /// </summary>
    [SerializeField] private Enums.DIRECTION dh;
    [SerializeField] private Enums.DIRECTION dv;
    [SerializeField] private int it;

    public N_Effect() {}
    public int Value { get=>v; set =>v = value; }
    public Enums.EFFECT_MODIFIER EffectModifier { get=>s; set=>s = value; }
    public float Duration { get=>d; set=>d = value; }
    public string SkillDetailID { get=>sdi; set => sdi = value; }
    public bool IsLerp { get=>b; set => b = value; }
    public string SummonID { get=>sumid; set => sumid = value; }
    public Enums.SUMMON_TYPE SummonType { get=>st; set => st = value; }
    public Enums.TRIGGERED_BY TriggeredBy { get=>tb; set => tb = value; }
    public Enums.ENDED_BY EndedBy { get=>eb; set => eb = value; }
    public Enums.IGNORE_COLLISION IgnoreCollision { get=>ic; set => ic = value; }
    public float Alpha { get=>f; }
    public float Interval { get=>f; }
    public float Distance { get=>f; }
    public int Total { get=>t; }
    public Enums.DIRECTION DirectionVertical =>dv;
    public Enums.DIRECTION DirectionHorizontal =>dh;
    public Enums.OPERATOR Operator =>op;
    public float LerpDuration =>ld;
    public int IndexTarget { get=>it; set => it = value; }
}
