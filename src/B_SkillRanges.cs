/*
 * Skill range array; GetByID returns the first entry whose ID matches, or null.
 */
using System;
using UnityEngine;

[Serializable]
public class B_SkillRanges
{
    public B_SkillRange[] Collections {get{return c;}}
    public B_SkillRange GetByID(int id)
    {
        foreach (B_SkillRange b in c) if (b.ID == id) return b;
        return null;
    }
    [SerializeField] private B_SkillRange[] c;
}
