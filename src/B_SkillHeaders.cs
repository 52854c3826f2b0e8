/*
 * Serializable wrapper for the skill header array, read through Collections.
 */
using UnityEngine;
using System;

[Serializable]
public class B_SkillHeaders
{
    public B_SkillHeader[] Collections { get => c; }

    [SerializeField] private B_SkillHeader[] c;
}
