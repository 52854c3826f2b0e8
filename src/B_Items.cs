/*
 * Serializable wrapper exposing an array of B_Item through a read-only property.
 */
using System;
using UnityEngine;

[Serializable]
public class B_Items
{
    [SerializeField] private B_Item[] c;
    public B_Items() {}
    public B_Item[] Collections {get{return c;}}
}
