/*
 * Serializable wrapper exposing the array of shop entries through Collections.
 */
using System;
using UnityEngine;

[Serializable]
public class B_Shops
{
    public B_Shop[] Collections {get{return c;}}
    [SerializeField] private B_Shop[] c;
}
