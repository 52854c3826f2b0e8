/*
 * Reward tier for a rank position. Its rewards arrive as the string re and become the items field
 * when N_ShadowBattleRewards.ExtractRewards runs.
 */
using System;
using Enums;
using UnityEngine;

//------------------------------//

[Serializable()]
public class N_ShadowBattleReward : P_Inspector {

    //------------------------------//

    [SerializeField]int r;
    [SerializeField]string re;
    public N_Items items;

    //------------------------------//

    public int RankPosition { get { return r; } set { r = value; } }
    public string StrRewards { get { return re; } set { re = value; } }
}
