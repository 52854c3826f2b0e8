/*
 * Wraps the serialized N_Social array, read through Collections; unlike similar wrappers it does
 * not extend P_Inspector.
 */
using System;
using Enums;
using UnityEngine;

//------------------------------//

[Serializable()]
public class N_Socials {

    //------------------------------//

    [SerializeField]N_Social[] c;
    public N_Social[] Collections { get { return c; } }
}
