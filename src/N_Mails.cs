/*
 * Wraps the serialized N_Mail array c, exposed by the getter-only Collections property.
 */
using System;
using Enums;
using UnityEngine;

//------------------------------//

[Serializable()]
public class N_Mails : P_Inspector {

    //------------------------------//

    [SerializeField]N_Mail[] c;
    public N_Mail[] Collections { get { return c; } }
}
