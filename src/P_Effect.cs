/*
 * Effect record with a string Value rather than the int Value of N_Effect, plus modifier, duration
 * and skill detail ID, each read-write.
 */
using System;
using UnityEngine;

[Serializable]
public class P_Effect : P_Inspector
{
    [SerializeField] private string v;
    [SerializeField] private Enums.EFFECT_MODIFIER s;
    [SerializeField] private float d;
    [SerializeField] private string sdi;

    public P_Effect() {}

    public string Value { get=>v; set => v = value; }
    public Enums.EFFECT_MODIFIER EffectModifier { get=>s; set => s = value; }
    public float Duration { get=>d; set => d = value; }
    public string SkillDetailID { get=>sdi; set => sdi = value; }
}
