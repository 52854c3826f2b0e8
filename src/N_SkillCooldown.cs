/*
 * Holds a status code and a skill ID that starts empty.
 */
using UnityEngine;
using Enums;

public class N_SkillCooldown : P_Inspector {
    public int status;
    public string skillId = string.Empty;
}
