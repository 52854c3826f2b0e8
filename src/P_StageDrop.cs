/*
 * Builds a stage's drop table from a B_StageDropHeader. It copies ID, stage ID and the min/max
 * drop slots, then collects every stageDropDetails entry whose DropHeaderID equals this id.
 */
using UnityEngine;
using System.Collections.Generic;

public class P_StageDrop : P_Inspector {
	public int id = -1;
	public string stageID = string.Empty;

	public int min = -1;
	public int max = -1;

	public B_StageDropDetail[] details;

	public P_StageDrop (B_StageDropHeader header) {
		id = header.ID;
		stageID = header.StageID;
		min = header.MinimumDropSlot;
		max = header.MaximumDropSlot;
        // Runs last because SetDetails filters on id, which must already be assigned.
        SetDetails ();
	}

	/// <summary>
	/// When nothing matches, details ends up as an empty array, not null.
	/// </summary>
	void SetDetails (){
		var tempList = new List<B_StageDropDetail> ();
        foreach (var detail in X_Client.Instance.DatabaseManager.stageDropDetails.Collections)
            if (detail.DropHeaderID == id)
            {
                tempList.Add(detail);
            }

        details = new B_StageDropDetail[tempList.Count];
        details = tempList.ToArray();
	}
}
