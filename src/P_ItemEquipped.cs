/*
 * Wraps one equipped N_Item in obj, created empty at construction.
 */
using UnityEngine;

public class P_ItemEquipped : P_Inspector {

	public N_Item obj = new N_Item ();

	public P_ItemEquipped () {}
}
