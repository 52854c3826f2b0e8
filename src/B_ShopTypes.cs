/*
 * Serializable wrapper for the shop type array, with no lookup method.
 */
using System;
using UnityEngine;

[Serializable]
public class B_ShopTypes
{
    public B_ShopType[] Collections {get{return c;}}
    [SerializeField] private B_ShopType[] c;
}
