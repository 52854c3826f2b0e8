/*
 * Holds one N_Item, created fresh for each instance.
 */
using UnityEngine;

public class P_AugChipEquipped : P_Inspector
{
    public N_Item obj = new N_Item();
}
