/*
 * Keeps a serialized int array c and a string r, and process() turns r into the items array
 * through X_Tractor.Items.
 */
using System;
using UnityEngine;
using Enums;

[Serializable()]
public class N_DailyLoginPostLogin : P_Inspector
{
    [SerializeField()] int[] c;
    [SerializeField()] string r = string.Empty;

    public P_Item[] items;

    //--------------------//
    public void process()
    {
        items = X_Tractor.Items(r);
    }
}
