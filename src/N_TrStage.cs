/*
 * Per-stage record of a stage ID with win and lose counts, held in the serialized fields sid, w
 * and l and exposed through read-write properties.
 */
using System;
using Enums;
using UnityEngine;

//------------------------------//

[Serializable()]
public class N_TrStage : P_Inspector {

    //------------------------------//

    [SerializeField]string sid;
    [SerializeField]int w;
    [SerializeField]int l;

    //------------------------------//

    public string StageID { get { return sid; } set { sid = value; } }
    public int Win { get { return w; } set { w = value; } }
    public int Lose { get { return l; } set { l = value; } }
}
