/*
 * Holds a skill result: an int code, the affected P_Stat values and a message.
 */
using UnityEngine;

[System.Serializable]
public class P_SkillResult : P_Inspector {

	public int code;
	public P_Stat[] stats;
	public string msg = string.Empty;

    public P_SkillResult() { }
}
