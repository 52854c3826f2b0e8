/*
 * Builds a gyro view from a B_GyroDetail row. It copies the stats, looks up header and rank
 * through X_Client.Instance.DatabaseManager, and resolves the comma-separated skill IDs into
 * P_Skill objects. name, description and headerId read from the header and fall back to empty
 * strings when it is null.
 */
using UnityEngine;
using System.Collections.Generic;

public class P_Gyro : P_Inspector {

	public string id = string.Empty;
	public int hp = -1;
	public int attack = -1;
	public int armor = -1;
	public int movementSpeed = -1;
	public int weight = -1;
	public int chargeRate = -1;

	public B_GyroHeader header;
	public B_Rank rank;
	public P_Skill[] skills;

	public P_Gyro (B_GyroDetail detail) {
		id = detail.ID;
		header = X_Client.Instance.DatabaseManager.gyroHeaders.GetByID (detail.HeaderID);
		rank = X_Client.Instance.DatabaseManager.ranks.GetByID (detail.Rank);
		hp = detail.HP;
		attack = detail.Attack;
		armor = detail.Armor;
		movementSpeed = detail.MSPD;
		weight = detail.Weight;
		chargeRate = detail.ChargeRate;
		SetSkills (detail.Skills);
	}

	/// <summary>
	/// Split always returns at least one element, so an empty string yields one empty ID. IDs with
	/// no P_Skill are dropped, and if none remain, skills stays null.
	/// </summary>
	private void SetSkills (string skillIds) {
		var pSkillsHandler = new List<P_Skill>();
		var arrSkillIds = skillIds.Split (',');
		if(arrSkillIds.Length > 0){
			foreach(var s in arrSkillIds){
				var pSkill = X_Client.Instance.DatabaseManager.GetPSkillByID (s);
				if (pSkill != null) {
					pSkillsHandler.Add (pSkill);
				}
			}
		}

		if(pSkillsHandler.Count > 0) {
			skills = pSkillsHandler.ToArray ();
		}
	}

	public string name {
		get {
			return header != null ? header.Name : string.Empty;
		}
	}

	public string description {
		get {
			return header != null ? header.Description : string.Empty;
		}
	}

	public string headerId {
		get {
			return header != null ? header.ID : string.Empty;
		}
	}
}
