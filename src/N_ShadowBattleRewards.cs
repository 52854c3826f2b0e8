/*
 * Array of shadow-battle reward tiers. ExtractRewards must run after the array is filled, so that
 * each tier's items are built from its reward string.
 */
using System;
using Enums;
using UnityEngine;

//------------------------------//

[Serializable()]
public class N_ShadowBattleRewards : P_Inspector {

    //------------------------------//

    [SerializeField]N_ShadowBattleReward[] c;

    //------------------------------//

    public N_ShadowBattleReward[] Collections { get { return c; } set { c = value; } }

    public void ExtractRewards()
    {
        // A null array and null entries are skipped without error.
        if (c != null)
        {
            foreach (N_ShadowBattleReward sbi in c)
            {
                if (sbi != null)
                {
                    // Each call creates a fresh N_Items, so calling it again replaces earlier
                    // results instead of merging with them.
                    sbi.items = new N_Items();
                    sbi.items.Collections = X_Tractor.NItems(sbi.StrRewards);
                }
            }
        }
    }
}
