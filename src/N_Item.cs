/*
 * One item entry, an ID and a quantity, kept in [SerializeField] fields so Unity serialization
 * fills them behind read-write properties.
 */
using System;
using Enums;
using UnityEngine;

[Serializable()]
public class N_Item : P_Inspector {

    //------------------------------//

    [SerializeField]string id;
    [SerializeField]int q;

    //------------------------------//

    public string ItemID { get { return id; } set { id = value; } }
    public int Quantity { get { return q; } set { q = value; } }
}
