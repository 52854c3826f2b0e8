/*
 * Holds skill effects; GetByID scans in order and returns the first ID match, or null when none
 * exists.
 */
using System;
using UnityEngine;

[Serializable]
public class B_SkillEffects
{
    public B_SkillEffect[] Collections {get{return c;}}
    public B_SkillEffect GetByID(int id)
    {
        foreach (B_SkillEffect b in c) if (b.ID == id) return b;
        return null;
    }
    [SerializeField] private B_SkillEffect[] c;
}
