/*
 * Skill outcome that TestScript fills through JsonUtility: code, stat and effect arrays, and a
 * message.
 */
using System;
using UnityEngine;

[Serializable()]
public class N_SkillResult : P_Inspector {
    public int code;
    public N_Stat[] stats;
    public N_Effect[] effects;
    public string msg = string.Empty;
}
