/*
 * Carries an old and a new item ID string, both starting empty.
 */
using System;
using UnityEngine;

[Serializable]
public class P_ChangeItemEquipped : P_Inspector
{ 
    public string oldItem = string.Empty, newItem = string.Empty;

    public P_ChangeItemEquipped() { }
}
