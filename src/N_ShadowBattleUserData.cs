/*
 * The player's own shadow-battle state: free count, rating it will get and deduct, refresh price,
 * and an embedded N_ShadowBattleInformation, all in serialized fields behind properties.
 */
using System;
using Enums;
using UnityEngine;

//------------------------------//

[Serializable()]
public class N_ShadowBattleUserData : P_Inspector {

    //------------------------------//

    [SerializeField]int fc;
    [SerializeField]int rat;
    [SerializeField]int rad;
    [SerializeField]int refp;
    /// <summary>
    /// N_ShadowBattleInformation is [Serializable], so Unity serializes it inline under the field
    /// name sbi.
    /// </summary>
    [SerializeField]N_ShadowBattleInformation sbi;

    //------------------------------//

    public int FreeCount { get { return fc; } set { fc = value; } }
    public int RatingWillGet { get { return rat; } set { rat = value; } }
    public int RatingWillDeduct { get { return rad; } set { rad = value; } }
    public int RefreshPrice { get { return refp; } set { refp = value; } }
    public N_ShadowBattleInformation Information { get { return sbi; } set { sbi = value; } }
}
