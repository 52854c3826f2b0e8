using System;
using Enums;
using UnityEngine;

//------------------------------//

[Serializable()]
public class N_ShadowBattleInformations : P_Inspector {

    //------------------------------//
    [SerializeField]N_ShadowBattleInformation[] c;

    //------------------------------//
    public N_ShadowBattleInformation[] Collections { get { return c; } set { c = value; } }
}
