/*
 * Five public strings, Items, ItemsE, Gyros, GyrosE and AugChipsE, with no logic.
 */
using UnityEngine;
using Enums;

public class N_PostLogin : P_Inspector {

    public string Items;
    public string ItemsE;
    public string Gyros;
    public string GyrosE;
    public string AugChipsE;
}
