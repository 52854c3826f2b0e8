/*
 * Rewarded-ad data: a counter, an item ID and a quantity, each in a short serialized field wrapped
 * by a read-write property.
 */
using Enums;
using UnityEngine;

public class N_RewardedAds : P_Inspector {

    //------------------------------//

    [SerializeField]int c;
    [SerializeField]string iid;
    [SerializeField]int q;

    //------------------------------//

    public int Counter { get { return c; } set { c = value; } }
    public string ItemID { get { return iid; } set { iid = value; } }
    public int Quantity { get { return q; } set { q = value; } }
}
