/*
 * Serializable wrapper exposing the skill detail array through Collections.
 */
using System;
using UnityEngine;

[Serializable]
public class B_SkillDetails
{
    public B_SkillDetail[] Collections {get{return c;}}
    [SerializeField] private B_SkillDetail[] c;
}
