/*
 * Serializable wrapper for the skill action array, exposed read-only.
 */
using System;
using UnityEngine;

[Serializable]
public class B_SkillActions
{
    public B_SkillAction[] Collections {get{return c;}}
    [SerializeField] private B_SkillAction[] c;
}
