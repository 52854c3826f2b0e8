/*
 * Enemy record whose serialized index and base HP fields are exposed as read-write properties.
 */
using UnityEngine;
using Enums;
using System;

public class N_Enemy : P_Inspector {

	[SerializeField] int i;
    [SerializeField]int bhp;
    
    //--------------------//
    public int Index { get { return i; } set { i = value; } }
    public int BaseHP { get { return bhp; } set { bhp = value; } }
}
