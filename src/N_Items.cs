/*
 * Wraps an N_Item array in the serialized field c, which Collections reads and replaces.
 */
using System;
using Enums;
using UnityEngine;
//------------------------------//

[Serializable()]
public class N_Items :P_Inspector {

    //------------------------------//

    [SerializeField]N_Item[] c;
    public N_Item[] Collections { get { return c; } set { c = value; } }
}
