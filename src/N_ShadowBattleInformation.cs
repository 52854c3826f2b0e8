/*
 * Shadow-battle entry for one player: user ID, rating, ranking position, equipped gyro ID,
 * nickname and avatar icon. Each value sits in a short serialized field behind a read-write
 * property.
 */
using System;
using Enums;
using UnityEngine;

//------------------------------//

[Serializable()]
public class N_ShadowBattleInformation : P_Inspector {

    //------------------------------//

    [SerializeField]int uid;
    [SerializeField]int r;
    [SerializeField]int rp;
    [SerializeField]string geid;
    [SerializeField]string n;
    [SerializeField]int ain;

    //------------------------------//

    public int UserID { get { return uid; } set { uid = value; } }
    /// <summary>
    /// AvatarIconName is an int here, while N_Social keeps its avatar icon name as a string.
    /// </summary>
    public int AvatarIconName { get { return ain; } set { ain = value; } }
    public int Rating { get { return r; } set { r = value; } }
    public int RankingPosition { get { return rp; } set { rp = value; } }
    public string GyroEquippedID { get { return geid; } set { geid = value; } }
    public string Nickname { get { return n; } set { n = value; } }
}
