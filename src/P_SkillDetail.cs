/*
 * Builds a skill detail from a B_SkillDetail, copying ID, header ID and delay and looking up
 * effect, target and range. P_Skill gathers its details by comparing headerId with its own id.
 */
using UnityEngine;

public class P_SkillDetail : P_Inspector {

	public string id = string.Empty;
	public string headerId = string.Empty; // join to header
	public int duration = -1; // param | P_Skill
	public int delay = -1; // param | P_Skill

	public B_SkillEffect effect;
	public B_Target target;
	public B_SkillRange range;

	public P_SkillDetail (B_SkillDetail detail) {
		id = detail.ID;
		headerId = detail.HeaderID;
		delay = detail.Delay;
		effect = X_Client.Instance.DatabaseManager.skillEffects.GetByID (detail.EffectID);
		target = X_Client.Instance.DatabaseManager.targets.GetByID (detail.TargetID);
		range = X_Client.Instance.DatabaseManager.skillRanges.GetByID (detail.RangeID);
	}
}
