/*
 * Builds a skill view from a B_SkillHeader. It copies ID, name, description, cooldown and action
 * ID, gathers the P_SkillDetail objects whose headerId matches this skill from
 * DatabaseManager.pSkillDetails, and splits the header's comma-separated VFX names into skillVfx.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class P_Skill : P_Inspector {

	public string id = string.Empty;
	public string name = string.Empty;
	public string description = string.Empty;
	public int colldown; // param | P_skill
	public int action; // param | P_Skill
    public string[] skillVfx;  // param | P_Skill

	public P_SkillDetail[] skillDetails;

	public P_Skill (B_SkillHeader header) {
		id = header.ID;
		name = header.Name;
		description = header.Description;
		// Must run after id is assigned, because SetSkillDetails matches details by this.id.
		SetSkillDetails ();
		colldown = header.Cooldown;
		action = header.ActionID;
        SetSkillVfx(header);
	}

    void SetSkillVfx(B_SkillHeader header) {
        var listTemp = new List<string>();
        // Split always returns at least one element, so an empty SkillVfx gives one empty name
        // rather than a null skillVfx.
        var arrSkillVfx = header.SkillVfx.Split(',');
        if (arrSkillVfx.Length > 0)
            foreach(var d in arrSkillVfx) 
                listTemp.Add(d);

        if (listTemp.Count > 0)
            skillVfx = listTemp.ToArray();
    }

	void SetSkillDetails () {
		var listTemp = new List<P_SkillDetail> ();
		foreach (var d in X_Client.Instance.DatabaseManager.pSkillDetails) {
			if (d.headerId == this.id)
				listTemp.Add (d);
		}

		// skillDetails stays null when no detail matches.
		if(listTemp.Count > 0)
			skillDetails = listTemp.ToArray ();
	}
}
