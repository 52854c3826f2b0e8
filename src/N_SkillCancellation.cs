/*
 * Skill cancellation data: status, a skill ID, and an index that starts at 999.
 */
using UnityEngine;
using Enums;

public class N_SkillCancellation : P_Inspector {

    public int status;
    public int index = 999;
    public string skillId = string.Empty;
}
