/*
 * Wraps the serialized N_TrStage array, exposed by a getter-only Collections property.
 */
using System;
using Enums;
using UnityEngine;

//------------------------------//

[Serializable()]
public class N_TrStages : P_Inspector {

    //------------------------------//

    [SerializeField]N_TrStage[] c;
    public N_TrStage[] Collections { get { return c; } }
}
